using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace EldaTro.Shared
{
	/// <summary>
	/// Base for records written to and read back from binary streams. A subclass writes its fields
	/// in PersistData and reads them in UnpersistData, which must read them in the same order.
	/// </summary>
	public abstract class PersistableObject : INotifyPropertyChanged
	{
		protected byte[] BlackData;

		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected abstract void PersistData (BinaryWriter writer);
		/// <summary>
		/// Takes the PersistID found in the stream so older layouts can still be read; the bool
		/// reports whether reading succeeded.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
	protected abstract bool UnpersistData (BinaryReader reader, int persistID);

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// 1024 * 1024 = 1048576 bytes (1 MiB). A subclass with larger records can override this.
		/// </summary>
		protected virtual int SuggestedRecordBufferSize 
		{ [MethodImpl (MethodImplOptions.NoInlining)] 
	get { return ((1024 * 1024)); } } 

		[MethodImpl (MethodImplOptions.NoInlining)] 
        public virtual void Persist(BinaryWriter writer) { }

		/// <summary>
		/// Constrained to PersistableObject so that each element can persist itself.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
        protected void PersistCollection<T>(BinaryWriter writer) where T : PersistableObject { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public void TriggerPropertyChanged () { }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteVersion(BinaryWriter writer, Version version) { }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteGuid(BinaryWriter writer, Guid guid) { }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteDateTime(BinaryWriter writer, DateTime dateTime) { }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteDate(BinaryWriter writer, DateTime dateTime) { }

        /// <summary>
        /// Public and nullable, unlike the other Write helpers, so the reading side must be able to
        /// tell a missing value from a present one.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
        public static void WriteNullableDateTime(BinaryWriter writer, DateTime? dateTime) { }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteBytes(BinaryWriter writer, byte[] bytes) { }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected PersistableObject () { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	private void OnChanged() { }
	}
}
