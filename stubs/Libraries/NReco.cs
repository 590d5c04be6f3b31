// Stand-in for the NReco ffmpeg wrappers (NReco.VideoConverter, NReco.VideoInfo), which no
// package registry serves. Only the types the program names; no member of them is called by
// the files in the build yet.
namespace NReco.VideoConverter
{
	public class FFMpegConverter
	{
	}
}

namespace NReco.VideoInfo
{
	// Only imported by the program: this placeholder makes the namespace exist.
	internal static class VideoInfoPlaceholder
	{
	}
}
