using System;
using System.Runtime.InteropServices;

namespace EldaTro
{
	public class IOKitBindings
	{
		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOPMAssertionCreateWithName")]
		public static extern int IOPMAssertionCreateWithName(IntPtr assertionType, int assertionLevel, IntPtr assertionName, out int assertionID);
		[DllImport("/System/Library/Frameworks/IOKit.framework/IOKit", EntryPoint = "IOPMAssertionRelease")]
		public static extern int IOPMAssertionRelease(int assertionID);

		/// <summary>
		/// Only one assertion ID is kept, so a second Prevent call overwrites the first and only
		/// the latest is released.
		/// </summary>
		static int AssertionID = 0;

		public static void PreventOSSystemSleep(string reason)
		{
			// Level 255 (on) is passed as the assertion level; the reason string is what the system
			// shows for the sleep block.
			IOPMAssertionCreateWithName(Foundation.NSString.CreateNative("PreventUserIdleSystemSleep"), 255, Foundation.NSString.CreateNative(reason), out AssertionID);
		}

		public static void AllowOSSystemSleep()
		{
			IOPMAssertionRelease(AssertionID);
		}
	}
}
