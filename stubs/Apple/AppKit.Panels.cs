// Stand-in for AppKit's open panel (NSOpenPanel), the dragging pasteboard's file list and the
// Foundation array it comes in. Headless: a panel prints "open panel shown: <title>" and answers
// with the files queued in NSOpenPanel.Choices (as the user would pick them), else Cancel.
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;

namespace Foundation
{
    /// <summary>An immutable array of objects.</summary>
    public class NSArray : NSObject
    {
        readonly NSObject[] items;

        public NSArray(params NSObject[] items) { this.items = items ?? new NSObject[0]; }

        public static NSArray FromStrings(params string[] strings) => new NSArray(strings.Select(s => (NSObject)new NSString(s)).ToArray());

        public nuint Count => (nuint)items.Length;

        public T GetItem<T>(nuint index) where T : NSObject => items[(int)index] as T;
    }
}

namespace AppKit
{

    [Flags]
    public enum NSDragOperation : ulong { None = 0, Copy = 1, Link = 2, Generic = 4, Move = 16 }

    /// <summary>The panel that lets the user choose files or folders to open.</summary>
    public class NSOpenPanel : NSObject
    {
        /// <summary>The files the next panels answer with, one set per panel (test hook).</summary>
        public static Queue<string[]> Choices { get; } = new Queue<string[]>();

        public static NSOpenPanel OpenPanel => new NSOpenPanel();

        public string Title { get; set; } = "";
        public bool CanChooseFiles { get; set; } = true;
        public bool CanChooseDirectories { get; set; }
        public bool AllowsMultipleSelection { get; set; }
        public string[] AllowedFileTypes { get; set; }
        public NSUrl DirectoryUrl { get; set; }
        public NSUrl[] Urls { get; private set; } = new NSUrl[0];
        public NSUrl Url => Urls.FirstOrDefault();

        /// <summary>Headless: prints a line and answers at once.</summary>
        public nint RunModal()
        {
            Console.Out.WriteLine($"open panel shown: {Title}");
            Console.Out.Flush();
            string[] chosen;
            lock (Choices) chosen = Choices.Count > 0 ? Choices.Dequeue() : null;
            if (chosen == null || chosen.Length == 0)
                return (nint)(long)NSModalResponse.Cancel;
            Urls = (AllowsMultipleSelection ? chosen : chosen.Take(1)).Select(NSUrl.FromFilename).ToArray();
            return (nint)(long)NSModalResponse.OK;
        }
    }
}
