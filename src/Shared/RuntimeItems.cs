namespace EldaTro.Shared
{
	using System.Collections.Generic;
	using System.IO;
	using System.Runtime.CompilerServices;
	using AzureRequests;
	using UtilityPack;

	/// <summary>
	/// Index of runtime resources by key, checked against the AZU index and the runtime folder.
	/// </summary>
	public class RuntimeItems
	{
		public Dictionary<string, RuntimeItem> ItemIndex;
		protected Dictionary<string, string> RscKeys;

		protected AZU_RuntimeItems AzuIndex;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ScanFolder()
		{
		}

		/// <summary>
		/// Looks for an item's files among those given; paths to drop are collected in the list
		/// rather than deleted here.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void FindInRuntimeFolder(RuntimeItem item, FileInfo[] files, List<string> pathsToBeDeleted)
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RuntimeItems()
		{
		}

	}
}
