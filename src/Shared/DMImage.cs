/*
 * An abstract image holder. A subclass loads the image data by overriding LoadFromStream, and the
 * result is kept in Instance, so callers never touch the image library's types.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using SkiaSharp;

namespace EldaTro.Shared
{
	public abstract class DMImage		// Abstract class for Images to hide the SKBitmap class
	{
		/// <summary>
		/// It is typed as object, so a reader must cast it back to the type the subclass stored.
		/// </summary>
		public Object Instance;
		protected MemoryStream MemoryStream;

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public abstract void LoadFromStream (Stream stream);

        [MethodImpl (MethodImplOptions.NoInlining)] 
	public DMImage () { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public void PersistData (BinaryWriter writer) { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public void UnpersistData (BinaryReader reader) { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	public void LoadFromFile (string filePath) { }
	}
}
