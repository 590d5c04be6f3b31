/*
 * A legacy collection of ratings; reading passes the reader to the base and adds no fields of its
 * own.
 */
using SkiaSharp;
using System.IO;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using MetadataExtractor;
using MetadataExtractor.Formats.Exif.Makernotes;
using MetadataExtractor.Formats.Exif;
using MetadataExtractor.Formats.Xmp;
using MetadataExtractor.Formats.Iptc;

namespace EldaTro.Shared
{
	public class V2Ratings : V2PersistableObject
	{
		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			base.UnpersistData(reader,persistID);
		}

		#endregion
	}
}
