/*
 * Registers a window class named Preferences with the Objective-C runtime; when it is loaded from
 * a nib, AwakeFromNib does no setup of its own.
 */
using System.IO;
using System.Threading;
using AppKit;
using CoreGraphics;
using Foundation;
using MetadataExtractor;
using ObjCRuntime;
using SkiaSharp;
using EldaTro.Shared;
using Directory = System.IO.Directory;
using Timer = System.Timers.Timer;

namespace EldaTro
{
	[Foundation.Register("Preferences")]
	public class Preferences: AppKit.NSWindow
	{
		public override void AwakeFromNib() {
		}
	}
}
