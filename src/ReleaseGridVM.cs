using System.IO;
using System.Net.Http;

using MetadataExtractor;

using EldaTro.Shared;

using Directories = System.IO.Directory;

namespace EldaTro
{
	#region GridVMs
	public class ReleaseGridVM : GridVM<Release>
  {
    public override void UpdateContent()
		{}

		protected override void OnContextMenuRowAction(int tag)
		{}

    /// <summary>
    /// Double-click reveals the release in Finder instead of opening the file.
    /// </summary>
    protected override void DoubleAction(Release selectedItem) => selectedItem.URL.AsURL().RevealInFinder();

    public override void Reload()
		{}

		public override void Unload()
		{}
	}
	#endregion GridVMs
}
