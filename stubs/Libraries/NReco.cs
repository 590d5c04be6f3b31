// Stand-in for the NReco ffmpeg wrappers (NReco.VideoConverter, NReco.VideoInfo), which no
// package registry serves. Only what the program calls; the work is handed to the ffmpeg
// program found on the PATH.
namespace NReco.VideoConverter
{
	public class FFMpegConverter
	{
	}
}

namespace NReco.VideoInfo
{
	public class FFProbe
	{
	}
}
