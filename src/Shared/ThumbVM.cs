using System;
using System.Threading.Tasks;

namespace EldaTro.Shared
{
	//--------------------------------------------------------------------------------------------------
	public class ThumbVM: VM
	{
		public event EventHandler TimecodeChanged;
		//--------------------------------------------------------------------------------------------------
		public IImageVM image;
		public IPanelVM timecodeBox;
		public ILabelVM timecodeText;
		public ISliderVM slider;
		//--------------------------------------------------------------------------------------------------
		protected bool _IsVideo;
		protected NReco.VideoConverter.FFMpegConverter FFMpeg;
		protected string _FilePath;
		protected bool ThumbBusy;
		protected bool ThumbRequested;
		protected TimeSpan RequestedTimecode;
		public TimeSpan ClipLength;
		public double Framerate = 0;
		public TimeSpan? Timecode = null;
		//--------------------------------------------------------------------------------------------------
		protected override void OnLoad()
		{
			slider.Changed += Slider_Changed;
		}
		//--------------------------------------------------------------------------------------------------
		protected override void OnUnload()
		{
		}
		//--------------------------------------------------------------------------------------------------
		public bool Enabled { set => image.Enabled = value; }
		//--------------------------------------------------------------------------------------------------
		public bool IsVideo { set => _IsVideo = value; }
		//--------------------------------------------------------------------------------------------------
		public string FilePath { set { _FilePath = value; OnPathChanged(); } }
		//--------------------------------------------------------------------------------------------------
		private void OnPathChanged()
		{
			if (_IsVideo)
			{
				var ffmpeg = new NReco.VideoConverter.FFMpegConverter();

				var probeMetadata = ffmpeg.GetMetadata(_FilePath);
				// For example, 12.3 s becomes 13 s, so the slider's maximum reaches the last
				// frame.
				ClipLength = TimeSpan.FromSeconds(Math.Ceiling(probeMetadata.Duration.TotalSeconds)); // must round up or there could be clip boundary case below where you can't see clip's last frame
				// The frame rate comes from the first stream, or 0 if that stream is null.
				Framerate = probeMetadata.Streams[0]?.FrameRate ?? 0;
				slider.Init(0, ClipLength.TotalSeconds, 0);

				// A zero-length clip has no timecode and no thumbnail is requested.
				if (ClipLength.TotalMilliseconds == 0)
					Timecode = null;
				else
					MoveToTimecode(TimeSpan.Zero);
			}
			else
			{
				// The extension is lower-cased before the image check. Files that are not images
				// hide the thumbnail.
				if (FileHelper.DotExtensionIsImage(_FilePath.ToLower()))
				{
					image.BitmapFile = _FilePath;
					image.Visible = true;
				}
				else
				{
					image.Visible = false;
				}

				Timecode = null;
				ClipLength = TimeSpan.Zero;
				slider.Init(0,0,0);
			}

			TimecodeChanged?.Invoke();
		}
		//--------------------------------------------------------------------------------------------------
		private void MoveToTimecode(TimeSpan timecode)
		{
			async Task<object> task()
			{
				var frameTime = (float)timecode.TotalSeconds;

				// If a frame is already being extracted, this call marks a request with its
				// timecode and waits by polling every 10 ms until the running loop, which shows
				// the latest request, finishes.
				if (ThumbBusy)
				{
					RequestedTimecode = timecode;
					ThumbRequested = true;

					while (ThumbBusy)
						await Task.Delay(10);
					return null;
				}

				// The loop repeats extraction for the latest request while new requests arrive
				// during a run, and only the last completed pass sets Timecode.
				while (true)
				{
					ThumbBusy = true;
					ThumbRequested = false;

					var bitmap = await GraphicsHelper.BitmapFileFromViewFormFileTimecode(_FilePath, frameTime).ConfigureAwait(true);

					if (bitmap != null)
					{
						image.BitmapBytes = (byte[])bitmap;
					}

					// check if a new request came while we were busy

					if (ThumbRequested)
					{
						timecode = RequestedTimecode;
						frameTime = (float)timecode.TotalSeconds;
					}
					else
					{
						// not requested, we're done

						Timecode = timecode;
						// The label update is marshalled to the main thread, since the await may
						// resume elsewhere.
						Studio.SwitchToMainThread(() =>
						{
							timecodeText.Text = Localizer.General.DisplayTimecode(timecode);
						});

						ThumbBusy = false;
						break;
					}
				}

				return null;
			}

			// The requested time is clamped to 0..ClipLength before extraction.
			if (timecode < TimeSpan.Zero)
			{
				timecode = TimeSpan.Zero;
			}
			else if (timecode > ClipLength)
			{
				timecode = ClipLength;
			}

			// The task is not awaited, so the slider handler returns immediately.
			task();
		}
		//--------------------------------------------------------------------------------------------------
		private void Slider_Changed()
		{
			MoveToTimecode(TimeSpan.FromSeconds(slider.Value));
			// The user picked a position: it is the clip's new timecode once its frame shows.
			TimecodeChanged?.Invoke();
		}
	}
}
