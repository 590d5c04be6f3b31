/*
 * An undoable change of a video's poster-frame timecode; the same nullable value is set on do and
 * on undo.
 */
using System;

namespace EldaTro.Shared
{
	public partial class UndoAssetPosterTimecode : UndoAssetField<TimeSpan?>
	{
		protected override int FieldNameRscID { get { return 7520; } }

		protected override TimeSpan? GetValue(Asset record) { return record.PosterFrame; }

		protected override void SetValue(Asset record, TimeSpan? value) { record.PosterFrame = value; }
	}
}
