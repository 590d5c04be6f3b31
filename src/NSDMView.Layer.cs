namespace EldaTro
{
	public partial class NSDMView
	{
		/// <summary>
		/// Every constructor calls this: the view is layer-backed, which hover highlighting needs.
		/// </summary>
		void Initialize()
		{
			WantsLayer = true;
		}
	}
}
