using System;
using System.Runtime.CompilerServices;
using AppKit;
using EldaTro.Shared;

namespace EldaTro
{
    //Brief Grid ViewModel
    public class BriefGridVM : GridVM<Brief>
    {
        //----------------------------------------------------------------- UpdateContent()
        #region Event Handlers
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void UpdateContent()
        {
            //---------------------------------------------------- pre
            grid.RowHeight = Model.p.RowHeight;

            // The scroll view and headers stay hidden while columns are torn down and rebuilt, so
            // the old header row never flashes; both are shown again at the end.
            grid.EnclosingScrollView.Hidden = true; //avoid flashing headers
            grid.HeaderView.Hidden = true;
            grid.ReloadData();
            long i = 0;

            //---------------------------------------------------- columns
            foreach (NSTableColumn col in grid.TableColumns())
            {
                // Every existing column is removed before the list below is added, so calling this
                // again rebuilds the same set instead of appending duplicates.
                grid.RemoveColumn(col);
            }

            // ----- File Name
            var ci = TextColumn(Source.Phrases.FileName, "FileNameE", "FileNameE");
            // The identifier must match the key used in Model.p.sizes just below, or the stored
            // width will not apply to this column.
            ci.Identifier = "FileNameE";
            ci.Editable = false;
            grid.AddColumn(ci);
            // The file name column is fixed at 320 on every rebuild, overwriting any width stored
            // before.
            Model.p.sizes["FileNameE"] = 320;

            // ----- Type
            _ = TypeColumn(EldaTro.Properties.Resources.ProcessIdentification6_24x24,
                "Type", "##IsVideoReal,^$#$Is_Video_type,,T,DynamicRange",
                Models.participants["Type"].CType);

            // ----- ImageWidth
            _ = TextColumn(Source.Phrases.Width, "ImageWidth", "",
                Models.participants["ImageWidth"].CType);
            // ----- ImageHeight
            _ = TextColumn(Source.Phrases.Height, "ImageHeight", "",
                Models.participants["ImageHeight"].CType);
            // ----- Duration
            _ = TextColumn(Source.Phrases.Duration, "Duration", "##IsVideo,^$#$Is_Video_type,,?*,Duration",
                Models.participants["Duration"].CType);
            // ----- FrameRate
            _ = TextColumn(Source.Phrases.FrameRate, "FrameRate", "##IsVideo,^$#$Is_Video_type,,?*,FrameRate",
                Models.participants["FrameRate"].CType);
            // ----- TitleMain "Title"
            _ = TextColumn(Source.Phrases.Title, "TitleMain", "",
                Models.participants["TitleMain"].CType);
            // ----- TitleMainAlt
            _ = TextColumn(Phrases.AlternateTitle, "TitleMainAlt", "",
                Models.participants["TitleMainAlt"].CType);
            // ----- TitleJobOnly
            _ = TextColumn(Phrases.PromptTitleInJob, "TitleJobOnly", "",
                Models.participants["TitleJobOnly"].CType);
            // ----- TagsMain
            _ = TextColumn(Source.Phrases.Keywords, "TagsMain", "",
                Models.participants["TagsMain"].CType);
            // ----- TagsAlt
            _ = TextColumn(Phrases.AlternateKeywords, "TagsAlt", "",
                Models.participants["TagsAlt"].CType);
            // ----- TitleAlt
            _ = TextColumn(Phrases.PromptTitleAlt, "TitleAlt", "",
                Models.participants["TitleAlt"].CType);
            // ----- TitleJobAny
            _ = TextColumn(Phrases.PromptTitleJobAny, "TitleJobAny", "",
                Models.participants["TitleJobAny"].CType);
            // ----- ColorsList
            _ = TextColumn(Phrases.DominantColors, "DominantColors", "",
                Models.participants["DominantColors"].CType);
            // ----- Date Created
            _ = TextColumn(Phrases.DateCreated, "DateCreated", "",
                Models.participants["DateCreated"].CType);
            // ----- Job
            _ = TextColumn(Phrases.Job, "Job", "",
                Models.participants["Job"].CType);
            // ----- Client
            _ = TextColumn(Phrases.Client, "Client", "",
                Models.participants["Client"].CType);
            // ----- Release Count
            _ = TextColumn(Source.Phrases.Releases, "ReleaseCount", "",
                Models.participants["ReleaseCount"].CType);
            // ----- CAT
            _ = TextColumn(Phrases.CategoryCode, "CategoryCode", "",
                Models.participants["CategoryCode"].CType);
            // ----- SUP1
            _ = TextColumn(Phrases.Supplemental, "Supplemental1", "",
                Models.participants["Supplemental1"].CType);
            // ----- ET
            _ = IntColumn(" #", "##EditTags,,,,", -20);

            //---------------------------------------------------- Data Source
            if (grid.DataSource.IsNull())
            {
                // An existing data source is kept, so repeated reloads reuse the one bound to this
                // view model.
                grid.DataSource = new DataSource(this);
            }
            // The loop runs once per row the grid is missing; with 3 rows shown and 10 in
            // Model.dtC it reloads seven times. When the grid already has as many rows, the body
            // never runs.
            for (i = grid.RowCount; i < Model.dtC.Rows.Count; i++)
            {
                grid.ReloadData();
                grid.Refresh();
            }

            //---------------------------------------------------- post
            grid.SetCurrentCellAsFirstResponder(0);
            // Headers and scroll view come back only after columns and data are in place.
            grid.HeaderView.Hidden = false; //show headers now
            grid.EnclosingScrollView.Hidden = false; //allow grid view
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Reload()
        {
            // A reload always rebuilds all columns and data rather than refreshing only the rows.
            UpdateContent();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnContextMenuRowAction(int tag)
        {
            // A negative index means no row is selected, and every action is skipped, including
            // ones that do not use the row.
            int sr = DoGetSelectedRow(0);
            if (sr < 0) return;
            int fc = Model.dtC.Rows.Count;
            // The path is read before the switch, so a selected row must have a FilePath column
            // even for tags that ignore it.
            string fp = Model.dtC.Rows[sr]["FilePath"].ToStringT();
            switch (tag)
            {
                case 1: CopyObjectsToClipboard(Brief.DiscoverAssociates(fc, fp)); break;
                case 2: BatchRerunRows_Click(); break;
                case 3: frm.BriefDetails(Model.dtC.Rows[sr]); break;
                case 4: frm.OpenInEditorJson(); break;
                case 5: frm.OpenInTerminalAtFolder(); break;
                case 6: frm.OpenInFinder(); break;
                case 7: OpenInBridge(); break;
                case 8: OpenInPhoto(); break;
                case 9: OpenInPreview(); break;
                case 10: OpenCurrentFile(); break;
                case 11: ListAsXml(); break;

                // Unknown tags are ignored without error.
                default:break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Unload()
        {
        }
    }
}
