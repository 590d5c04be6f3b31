namespace EldaTro.Shared
{
	/// <summary>
	/// A view model that shows an image.
	/// </summary>
	public interface IImageVM
	{
		bool Visible { set; }
		bool Enabled { set; }

		/// <summary>
		/// The image's view, to hide or show it.
		/// </summary>
		ImageVMView View => new ImageVMView(this);

		/// <summary>
		/// Shows the image file at this path; the image's encoded bytes.
		/// </summary>
		string BitmapFile { set { } }
		byte[] BitmapBytes { set { } }

		/// <summary>
		/// Shows the theme's image at this path.
		/// </summary>
		string Path { set { } }

		/// <summary>
		/// Shows the image; images that have none ignore it.
		/// </summary>
		object Image { set { } }
	}
}
