using System;

namespace EldaTro.Shared
{
	public abstract class PersistableIndexedObject : PersistableObject
	{
		/// <summary>
		/// The ID is the key undo entries use to find the records they changed.
		/// </summary>
		public abstract Guid ID { get; set; }

		/// <summary>
		/// Keyed collections use the ID directly, without the base class's lookup.
		/// </summary>
		public override Guid id => ID;

		protected PersistableIndexedObject()
		{ }
	}
}
