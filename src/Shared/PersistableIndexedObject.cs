using System;

namespace EldaTro.Shared
{
	public abstract class PersistableIndexedObject : PersistableObject
	{
		/// <summary>
		/// The ID is the key undo entries use to find the records they changed.
		/// </summary>
		public abstract Guid ID { get; set; }

		protected PersistableIndexedObject()
		{ }
	}
}
