/*
 * Caption text, bubble text and large and small URL strings for a brief's image.
 */
namespace EldaTro.Shared
{
	public class CONT_Image
	{
		public string Bubble;
		public string Caption;
		public string LargeUrl;
		public string SmallUrl;
	}
}
