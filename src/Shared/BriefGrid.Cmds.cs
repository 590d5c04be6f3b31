using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;


#if ELDATRO_EXCHANGE
using EldaTro.Exchange;
#endif

namespace EldaTro.Shared
	{
	public static partial class BriefGrid
		{
		public static IEnumerable<GridCommand> ContextMenu												{ [MethodImpl(MethodImplOptions.NoInlining)] get
			{
			yield return GridCommand.Create(Cmd_CreateBatch, Cmd_CreateBatch, ModelLink);
			yield return GridCommand.Create(Cmd_Delete, Cmd_Delete, RemoveLink);
			yield return GridCommand.Create(Cmd_Interested, Cmd_Interested, OKLink);
			yield return GridCommand.Create(Cmd_NotInterested, Cmd_NotInterested, CancelLink);
			} }

		#region Command handling

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void				CommandExec(BriefGridCommand command, IList<Brief> briefs, string param = "", IDataGridVM<Brief> dataGridVM = null)
			{
		Debug.Log("BriefGrid.CommandExec", command, briefs, param, dataGridVM);

			switch (command)
				{
				case BriefGridCommand.ViewOnESPSite:
					ExecViewOnESPSite(briefs);
					break;
				case BriefGridCommand.CreateBatch:
					MediaType mediaType = "still".Equals(param) ? MediaType.Image : "video".Equals(param) ? MediaType.Video : MediaType.Undefined;

					ExecCreateBatch(briefs, mediaType);
					break;
				case BriefGridCommand.Delete:
					(new MsgBoxVM()
						{
						Header					= LocStr.Confirm,
						Message					= LocStr.DeleteBriefConfirm,
						Ok						= LocStr.Yes,
						Cancel					= LocStr.No,
						OkCancel				= true,
						CanceledDelegate		= null,
						OKDelegate				=	delegate {
															ExecDelete(briefs);
															}
						}).Launch();

					break;
				case BriefGridCommand.Interested:
					ExecInterested(briefs);
					break;
				case BriefGridCommand.NotInterested:
					ExecNotInterested(briefs);
					break;
				}

			if (Ctx.Briefs is IDataRow row)
				{
				if (row.IsNewOrUpdated)
					Ctx.ReloadWhatsNewASAP();
				row.Publish(true);
				}
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void				ExecViewOnESPSite(IList<Brief> briefs)
			{
			briefs.DoIfHasItems(delegate {
				foreach (Brief brief in briefs)
					Env.Platform.ShowInBrowser(Ctx.ESP.Path_Detail(brief.ESPID));
				});
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void				ExecCreateBatch(IList<Brief> briefs, MediaType mediaType = MediaType.Undefined)
			{
			briefs.DoIfHasItems(delegate {
				MediaType initialMediaType;
				// if single brief: preset media type based on this brief
				if (briefs.Count == 1)
					initialMediaType = briefs[0].IsVideo ? MediaType.Video : MediaType.Image;
				else	// if multiple: preset media type based on support (or none)
					initialMediaType = (!briefs.All(possible => !possible.IsVideo)) ? MediaType.Video : ((!briefs.All(possible => possible.IsVideo || possible.AlwaysNeeded)) ? MediaType.Image : MediaType.Undefined);

                BriefPackCarrier carrier = new BriefPackCarrier(briefs);
                foreach (UploadBlock uploadBlock in carrier.UploadBlocks)
					{
					if (uploadBlock.BriefPacks.Count == 1)
						{
						if (uploadBlock.HasModels && (uploadBlock.BriefPacks[0].Models.Count > 0))
							{
							Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks, null);

							continue;
							}


						List<Brief> briefsForSearch = new List<Brief>();
                        briefsForSearch.Add(uploadBlock.BriefPacks[0].Brief);
                        if (!briefsForSearch.Any(firstBrief => firstBrief.IsVideo))
                            {
							uploadBlock.MediaTypesToSearch = MediaType.Image.BitMask;
							}

						Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks, null);
						}
					else
						{
						switch (mediaType != MediaType.Undefined ? mediaType : initialMediaType)
							{
							case MediaType.Video:
								uploadBlock.MediaTypesToSearch = MediaType.AllMediaCustomOnly.BitMask;
								Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks[uploadBlock.FirstVideoIdx], null);
								foreach (int idx in uploadBlock.OtherBriefsIdx)
									Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks[idx], null);
								break;
							case MediaType.Image:
								uploadBlock.MediaTypesToSearch = MediaType.AllMediaCustomOnly.BitMask;
								if (uploadBlock.FirstImageIdx != -1)
									Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks[uploadBlock.FirstImageIdx], null);
								foreach (int idx in uploadBlock.VideoBriefsIdx)
									Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks[idx], null);
								break;
							case MediaType.Illustration:
								uploadBlock.MediaTypesToSearch = MediaType.AllMediaCustomOnly.BitMask;
								Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks[uploadBlock.FirstIllustrationIdx], null);
								foreach (int idx in uploadBlock.VideoBriefsIdx)
									Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks[idx], null);
								break;
							case MediaType.ImageAndIllustration:
								uploadBlock.MediaTypesToSearch = MediaType.AllMediaCustomOnly.BitMask;
								if (uploadBlock.FirstImageIdx != -1)
									{
									Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks[uploadBlock.FirstImageIdx], null);
									foreach (int idx in uploadBlock.VideoBriefsIdx)
										Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks[idx], null);
									}
								else
									{
									Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks[uploadBlock.FirstIllustrationIdx], null);
									foreach (int idx in uploadBlock.VideoBriefsIdx)
										Ctx.CreateNewUploadBatchCommand.Execute(uploadBlock.BriefPacks[idx], null);
									}
								break;
							}
						}
					}

				Ctx.Notifications.Post("updateDashboard");
				});
			}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void				ExecDelete(IList<Brief> briefs)
			{
			briefs.DoIfHasItems(delegate {
				for (int idx = briefs.Count; --idx >= 0; )
					{
					Brief brief = briefs[idx];

					brief.Delete();

					if (brief.ToBatch() is Batch batch) Ctx.Batches.Remove(batch);
					}

				Ctx.Briefs.Persist();
				});
			}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void				ExecInterested(IList<Brief> briefs)
			{
			briefs.DoIfHasItems(delegate {
				Dictionary<string,ChangeItem> changeItems = new Dictionary<string, ChangeItem>();

				for (int idx = briefs.Count; --idx >= 0; )
					{
					Brief brief = briefs[idx];

					changeItems[((int)BriefChangeType.InterestedChanged).ToString()] = new BriefChangeItem(BriefChangeType.InterestedChanged, brief)
						{
						OldInterested = brief.Interested,
						NewInterested = true,

						OldCoreInterested = brief.CoreInterested,
						NewCoreInterested = true
						};

					if (brief.NotInPast)
						{
						brief.Interested = true;

						if (!brief.AlwaysNeeded)
							brief.ExclusivesOnly = false;

						brief.CoreInterested = brief.Interested || brief.ExclusivesOnly;

						Ctx.ReloadWhatsNewASAP();
						}
					}

				Ctx.Logs.Items.Add(new BriefChangesLog(changeItems));
				Ctx.Briefs.Publish(true);
				});
			}

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void				ExecNotInterested(IList<Brief> briefs)
			{
			briefs.DoIfHasItems(delegate {
				Dictionary<string,ChangeItem> changeItems = new Dictionary<string, ChangeItem>();

				for (int idx = briefs.Count; --idx >= 0; )
					{
					Brief brief = briefs[idx];

					changeItems[((int)BriefChangeType.InterestedChanged).ToString()] = new BriefChangeItem(BriefChangeType.InterestedChanged, brief)
						{
						OldInterested = brief.Interested,
						NewInterested = false,

						OldCoreInterested = brief.CoreInterested,
						NewCoreInterested = false
						};

					if (brief.NotInPast)
						{
						brief.Interested = false;

						if (!brief.AlwaysNeeded)
							brief.ExclusivesOnly = false;

						brief.CoreInterested = brief.Interested || brief.ExclusivesOnly;

						Ctx.ReloadWhatsNewASAP();
						}
					}

				Ctx.Logs.Items.Add(new BriefChangesLog(changeItems));
				Ctx.Briefs.Publish(true);
				});
			}
		#endregion
		}
	}
