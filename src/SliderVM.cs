/*
 * Adapts an NSSlider to the slider view-model. The control's Activated action raises Changed. The
 * double setters write the slider, and the int members of ISliderVM read it back rounded. Value
 * marshals its write to the main thread, while SilentValue, Minimum and Maximum write directly.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using System.Timers;
using EldaTro.Shared;

namespace EldaTro
{
	public class SliderVM : VM, ISliderVM
	{
		protected NSSlider Slider;

		public event EventHandler Changed = delegate { };

		public event VM.EventHandler LostFocus = delegate { };

		public SliderVM (NSSlider slider)
		{
			this.Slider = slider;

			this.Slider.Activated += Slider_Changed;
		}

		void Slider_Changed(object s, EventArgs e)
		{
			this.Changed();
		}

		public bool Enabled { set{
				this.Slider.Enabled = value;
				} 
		}
		public bool Visible { set { this.Slider.Hidden = !value; } }
		public double Value { set {
				this.Slider.InvokeOnMainThread(() => this.Slider.DoubleValue = value);
			} 
		}
		public double Minimum { set { 
				this.Slider.MinValue = value;
			} 
		}
		public double Maximum { set { 
				this.Slider.MaxValue = value;
			} 
		}
		public double SilentValue { set {
				this.Slider.DoubleValue = value;
			} 
		}

		public string BackgroundColor { set {
			} 
		}

		public string Placeholder { set {
			} 
		}

		/// <summary>
		/// The slider's position, rounded to a whole number.
		/// </summary>
		int ISliderVM.Value
		{
			// Math.Round rounds halves to even, so a position of 2.5 reads as 2 and 3.5 reads as
			// 4.
			get => (int)Math.Round(this.Slider.DoubleValue);
			// The write goes through Value, so it lands on the main thread whichever thread calls
			// it.
			set => this.Value = value;
		}

		/// <summary>
		/// The lowest position, rounded to a whole number.
		/// </summary>
		public int MinValue
		{
			get => (int)Math.Round(this.Slider.MinValue);
			// Unlike Value, the bounds are written on the calling thread.
			set => this.Minimum = value;
		}

		/// <summary>
		/// The highest position, rounded to a whole number.
		/// </summary>
		public int MaxValue
		{
			get => (int)Math.Round(this.Slider.MaxValue);
			set => this.Maximum = value;
		}
	}
}
