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

		/// <summary>
		/// Base buffer size a subclass can scale its SuggestedRecordBufferSize from.
		/// </summary>
		protected const int DefaultRecordBufferSize = 512;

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
        public virtual void Persist(BinaryWriter writer)
        {
            // Each record goes out as an int byte length followed by the bytes PersistData wrote,
            // plus any trailing bytes an earlier read did not understand (BlackData), so a reader
            // can always find the start of the next record.
            using (var stream = new MemoryStream(SuggestedRecordBufferSize))
            {
                using (var recordWriter = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
                {
                    PersistData(recordWriter);
                    if (BlackData != null && BlackData.Length > 0)
                        recordWriter.Write(BlackData);
                    recordWriter.Flush();
                }
                writer.Write((int)stream.Length);
                writer.Write(stream.GetBuffer(), 0, (int)stream.Length);
            }
        }

		/// <summary>
		/// Reads back one record written by Persist: the byte length, then the bytes, which are
		/// handed to UnpersistData. Bytes UnpersistData leaves unread are kept in BlackData and
		/// written again by the next Persist.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
        public virtual bool Unpersist(BinaryReader reader, int persistID)
        {
            int length = reader.ReadInt32();
            if (length < 0)
                return false;
            byte[] record = reader.ReadBytes(length);
            if (record.Length != length)
                return false;
            using (var stream = new MemoryStream(record, false))
            using (var recordReader = new BinaryReader(stream, System.Text.Encoding.UTF8))
            {
                BlackData = null;
                if (!UnpersistData(recordReader, persistID))
                    return false;
                if (stream.Position < stream.Length)
                    BlackData = recordReader.ReadBytes((int)(stream.Length - stream.Position));
            }
            return true;
        }

		/// <summary>
		/// Lets a parent read a child's fields in place, without the record length Persist adds;
		/// the counterpart of a parent calling the child's PersistData through PersistFields.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
        internal bool UnpersistFields(BinaryReader reader, int persistID) => UnpersistData(reader, persistID);

		[MethodImpl (MethodImplOptions.NoInlining)] 
        internal void PersistFields(BinaryWriter writer) => PersistData(writer);

		/// <summary>
		/// Key used by keyed collections: the public Guid ID field or property of the subclass, or
		/// Guid.Empty when it has none. PersistableIndexedObject answers from its ID directly.
		/// </summary>
		/// <summary>
		/// The file or folder the item stands for, or null when it has none.
		/// </summary>
		public virtual string URL => null;

		/// <summary>
		/// The item's name as the user sees it: its public Name property, or null.
		/// </summary>
		public string Name => System.Linq.Enumerable.FirstOrDefault(GetType().GetProperties(), p => p.Name == "Name" && p.DeclaringType != typeof(PersistableObject))?.GetValue(this) as string;

		public virtual Guid id
		{
			[MethodImpl (MethodImplOptions.NoInlining)] 
			get
			{
				var type = GetType();
				var property = type.GetProperty("ID", typeof(Guid));
				if (property != null && property.CanRead)
					return (Guid)property.GetValue(this);
				var idField = type.GetField("ID");
				if (idField != null && idField.FieldType == typeof(Guid))
					return (Guid)idField.GetValue(this);
				return Guid.Empty;
			}
		}

		/// <summary>
		/// Constrained to PersistableObject so that each element can persist itself.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
        protected void PersistCollection<T>(BinaryWriter writer) where T : PersistableObject
        {
            // The collection is this object itself: a count, then one record per element.
            var items = new System.Collections.Generic.List<T>();
            if (this is System.Collections.Generic.IEnumerable<T> enumerable)
                items.AddRange(enumerable);
            writer.Write(items.Count);
            foreach (T item in items)
                item.Persist(writer);
        }

		/// <summary>
		/// Reads what PersistCollection wrote, adding each element through this object's
		/// IPersistableCollection&lt;T&gt;.Add.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
        protected bool UnpersistCollection<T>(BinaryReader reader, int persistID) where T : PersistableObject, new()
        {
            var collection = this as IPersistableCollection<T>;
            int count = reader.ReadInt32();
            if (count < 0)
                return false;
            for (int ii = 0; ii < count; ++ii)
            {
                var item = new T();
                if (!item.Unpersist(reader, persistID))
                    return false;
                collection?.Add(item);
            }
            return true;
        }

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public void TriggerPropertyChanged () { OnChanged(); }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteVersion(BinaryWriter writer, Version version)
        {
            // A presence byte, then the four parts; missing Build/Revision parts are kept as -1.
            writer.Write(version != null);
            if (version != null)
            {
                writer.Write(version.Major);
                writer.Write(version.Minor);
                writer.Write(version.Build);
                writer.Write(version.Revision);
            }
        }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static Version ReadVersion(BinaryReader reader)
        {
            if (!reader.ReadBoolean())
                return null;
            int major = reader.ReadInt32();
            int minor = reader.ReadInt32();
            int build = reader.ReadInt32();
            int revision = reader.ReadInt32();
            if (build < 0)
                return new Version(major, minor);
            if (revision < 0)
                return new Version(major, minor, build);
            return new Version(major, minor, build, revision);
        }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteGuid(BinaryWriter writer, Guid guid) { writer.Write(guid.ToByteArray()); }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static Guid ReadGuid(BinaryReader reader) { return new Guid(reader.ReadBytes(16)); }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteDateTime(BinaryWriter writer, DateTime dateTime) { writer.Write(dateTime.ToBinary()); }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static DateTime ReadDateTime(BinaryReader reader) { return DateTime.FromBinary(reader.ReadInt64()); }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteDate(BinaryWriter writer, DateTime dateTime)
        {
            // Only the calendar date is kept, as year, month and day.
            writer.Write((short)dateTime.Year);
            writer.Write((byte)dateTime.Month);
            writer.Write((byte)dateTime.Day);
        }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static DateTime ReadDate(BinaryReader reader)
        {
            int year = reader.ReadInt16();
            int month = reader.ReadByte();
            int day = reader.ReadByte();
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// Public and nullable, unlike the other Write helpers, so the reading side must be able to
        /// tell a missing value from a present one.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
        public static void WriteNullableDateTime(BinaryWriter writer, DateTime? dateTime)
        {
            writer.Write(dateTime.HasValue);
            if (dateTime.HasValue)
                writer.Write(dateTime.Value.ToBinary());
        }

[MethodImpl (MethodImplOptions.NoInlining)] 
        public static DateTime? ReadNullableDateTime(BinaryReader reader)
        {
            if (!reader.ReadBoolean())
                return null;
            return DateTime.FromBinary(reader.ReadInt64());
        }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteBytes(BinaryWriter writer, byte[] bytes)
        {
            // -1 marks a null array, so null and empty stay distinct.
            if (bytes == null)
            {
                writer.Write(-1);
                return;
            }
            writer.Write(bytes.Length);
            writer.Write(bytes);
        }

[MethodImpl (MethodImplOptions.NoInlining)] 
        protected static byte[] ReadBytes(BinaryReader reader)
        {
            int length = reader.ReadInt32();
            if (length < 0)
                return null;
            return reader.ReadBytes(length);
        }

        /// <summary>
        /// Writes a label int that frames a run of PersistSimpleField values; the reader checks it
        /// with UnpersistSimpleLabel to catch a layout that has drifted.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void PersistSimpleLabel(BinaryWriter writer, int label) { writer.Write(label); }

        [MethodImpl (MethodImplOptions.NoInlining)] 
        protected static bool UnpersistSimpleLabel(BinaryReader reader, int label) { return reader.ReadInt32() == label; }

        /// <summary>
        /// Writes one field by its declared type (see WriteSimpleValue); ref so that the call
        /// reads the same as its UnpersistSimpleField counterpart.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void PersistSimpleField<T>(BinaryWriter writer, ref T field) { WriteSimpleValue(writer, typeof(T), field); }

        [MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void UnpersistSimpleField<T>(BinaryReader reader, ref T field, int persistID) { field = (T)ReadSimpleValue(reader, typeof(T), persistID); }

        /// <summary>
        /// Layout by type: reference types and Nullable&lt;T&gt; start with a presence bool;
        /// enums go as a long; Guid as 16 bytes; DateTime as ToBinary; TimeSpan as ticks; arrays
        /// and lists as an int count and their elements; dictionaries as an int count and
        /// key/value pairs; a Country as its five fields; a Language as its index, locale and name; a PersistableObject as its own record
        /// (Persist).
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
        protected static void WriteSimpleValue(BinaryWriter writer, Type type, object value)
        {
            Type nullableOf = Nullable.GetUnderlyingType(type);
            if (!type.IsValueType || nullableOf != null)
            {
                writer.Write(value != null);
                if (value == null)
                    return;
                if (nullableOf != null)
                    type = nullableOf;
            }

            if (type.IsEnum) writer.Write(Convert.ToInt64(value));
            else if (type == typeof(bool)) writer.Write((bool)value);
            else if (type == typeof(byte)) writer.Write((byte)value);
            else if (type == typeof(short)) writer.Write((short)value);
            else if (type == typeof(int)) writer.Write((int)value);
            else if (type == typeof(long)) writer.Write((long)value);
            else if (type == typeof(float)) writer.Write((float)value);
            else if (type == typeof(double)) writer.Write((double)value);
            else if (type == typeof(decimal)) writer.Write((decimal)value);
            else if (type == typeof(char)) writer.Write((char)value);
            else if (type == typeof(string)) writer.Write((string)value);
            else if (type == typeof(Guid)) writer.Write(((Guid)value).ToByteArray());
            else if (type == typeof(DateTime)) writer.Write(((DateTime)value).ToBinary());
            else if (type == typeof(TimeSpan)) writer.Write(((TimeSpan)value).Ticks);
            else if (type == typeof(byte[])) { var bytes = (byte[])value; writer.Write(bytes.Length); writer.Write(bytes); }
            else if (type.IsArray)
            {
                var array = (Array)value;
                writer.Write(array.Length);
                foreach (object element in array)
                    WriteSimpleValue(writer, type.GetElementType(), element);
            }
            else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.Dictionary<,>))
            {
                var dictionary = (System.Collections.IDictionary)value;
                Type[] args = type.GetGenericArguments();
                writer.Write(dictionary.Count);
                foreach (System.Collections.DictionaryEntry entry in dictionary)
                {
                    WriteSimpleValue(writer, args[0], entry.Key);
                    WriteSimpleValue(writer, args[1], entry.Value);
                }
            }
            else if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) || type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.HashSet<>)))
            {
                var items = (System.Collections.IEnumerable)value;
                Type elementType = type.GetGenericArguments()[0];
                int count = 0;
                foreach (object item in items)
                    ++count;
                writer.Write(count);
                foreach (object item in items)
                    WriteSimpleValue(writer, elementType, item);
            }
            else if (type == typeof(Country))
            {
                var country = (Country)value;
                writer.Write(country.Index);
                writer.Write(country.IsoCode ?? string.Empty);
                writer.Write(country.ESPCode ?? string.Empty);
                writer.Write(country.GettyCode ?? string.Empty);
                writer.Write(country.Name ?? string.Empty);
            }
            else if (type == typeof(Language))
            {
                var language = (Language)value;
                writer.Write(language.Index);
                writer.Write(language.Locale ?? string.Empty);
                writer.Write(language.Name ?? string.Empty);
            }
            else if (typeof(PersistableObject).IsAssignableFrom(type))
                ((PersistableObject)value).Persist(writer);
            else
                throw new NotSupportedException($"PersistSimpleField: type {type} is not supported");
        }

        /// <summary>
        /// Reads what WriteSimpleValue wrote for the same declared type.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
        protected static object ReadSimpleValue(BinaryReader reader, Type type, int persistID)
        {
            Type nullableOf = Nullable.GetUnderlyingType(type);
            if (!type.IsValueType || nullableOf != null)
            {
                if (!reader.ReadBoolean())
                    return null;
                if (nullableOf != null)
                    type = nullableOf;
            }

            if (type.IsEnum) return Enum.ToObject(type, reader.ReadInt64());
            if (type == typeof(bool)) return reader.ReadBoolean();
            if (type == typeof(byte)) return reader.ReadByte();
            if (type == typeof(short)) return reader.ReadInt16();
            if (type == typeof(int)) return reader.ReadInt32();
            if (type == typeof(long)) return reader.ReadInt64();
            if (type == typeof(float)) return reader.ReadSingle();
            if (type == typeof(double)) return reader.ReadDouble();
            if (type == typeof(decimal)) return reader.ReadDecimal();
            if (type == typeof(char)) return reader.ReadChar();
            if (type == typeof(string)) return reader.ReadString();
            if (type == typeof(Guid)) return new Guid(reader.ReadBytes(16));
            if (type == typeof(DateTime)) return DateTime.FromBinary(reader.ReadInt64());
            if (type == typeof(TimeSpan)) return new TimeSpan(reader.ReadInt64());
            if (type == typeof(byte[])) return reader.ReadBytes(reader.ReadInt32());
            if (type.IsArray)
            {
                int length = reader.ReadInt32();
                Type elementType = type.GetElementType();
                var array = Array.CreateInstance(elementType, length);
                for (int ii = 0; ii < length; ++ii)
                    array.SetValue(ReadSimpleValue(reader, elementType, persistID), ii);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.Dictionary<,>))
            {
                var dictionary = (System.Collections.IDictionary)Activator.CreateInstance(type);
                Type[] args = type.GetGenericArguments();
                int count = reader.ReadInt32();
                for (int ii = 0; ii < count; ++ii)
                {
                    object key = ReadSimpleValue(reader, args[0], persistID);
                    dictionary[key] = ReadSimpleValue(reader, args[1], persistID);
                }
                return dictionary;
            }
            if (type.IsGenericType && (type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>) || type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.HashSet<>)))
            {
                object collection = Activator.CreateInstance(type);
                Type elementType = type.GetGenericArguments()[0];
                var add = type.GetMethod("Add", new Type[] { elementType });
                int count = reader.ReadInt32();
                for (int ii = 0; ii < count; ++ii)
                    add.Invoke(collection, new object[] { ReadSimpleValue(reader, elementType, persistID) });
                return collection;
            }
            if (type == typeof(Country))
            {
                int index = reader.ReadInt32();
                string isoCode = reader.ReadString();
                string espCode = reader.ReadString();
                string gettyCode = reader.ReadString();
                string name = reader.ReadString();
                return new Country(index, isoCode, espCode, gettyCode, name);
            }
            if (type == typeof(Language))
                return new Language(reader.ReadInt32(), reader.ReadString(), reader.ReadString());
            if (typeof(PersistableObject).IsAssignableFrom(type))
            {
                var child = CreateForUnpersist(type);
                if (!child.Unpersist(reader, persistID))
                    throw new InvalidDataException($"UnpersistSimpleField: could not read a {type.Name} record");
                return child;
            }
            throw new NotSupportedException($"UnpersistSimpleField: type {type} is not supported");
        }

        /// <summary>
        /// A new instance to read a record into: through the parameterless constructor when there
        /// is one (public or not), else uninitialised, since UnpersistData sets the fields.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)] 
        protected static PersistableObject CreateForUnpersist(Type type)
        {
            if (type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return (PersistableObject)Activator.CreateInstance(type, true);
            return (PersistableObject)RuntimeHelpers.GetUninitializedObject(type);
        }

        [MethodImpl (MethodImplOptions.NoInlining)] 
	protected PersistableObject () { }

		[MethodImpl (MethodImplOptions.NoInlining)] 
	private void OnChanged() { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty)); }
	}

	/// <summary>
	/// Reader and writer helpers shared by the persisted classes. Each Write has a Read that takes
	/// back exactly the bytes it wrote.
	/// </summary>
	public static class BinaryExtension
	{
		/// <summary>
		/// How WriteCollection frames each element after the int count: Record writes each element
		/// through Persist (with its byte length), Guid writes each element's 16-byte ID record
		/// with no length, since its size is fixed.
		/// </summary>
		public enum PersistLengthEncoding
		{
			Record = 0,
			Guid = 1,
		}

		/// <summary>
		/// A presence byte, then the string when there is one, so null and "" stay distinct.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static void WriteString(this BinaryWriter writer, string value)
		{
			writer.Write(value != null);
			if (value != null)
				writer.Write(value);
		}

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static string ReadNullableString(this BinaryReader reader)
		{
			return reader.ReadBoolean() ? reader.ReadString() : null;
		}

		/// <summary>
		/// An int length (-1 for null), then the bytes.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static void WriteByteArray(this BinaryWriter writer, byte[] bytes)
		{
			if (bytes == null)
			{
				writer.Write(-1);
				return;
			}
			writer.Write(bytes.Length);
			writer.Write(bytes);
		}

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static byte[] ReadByteArray(this BinaryReader reader)
		{
			int length = reader.ReadInt32();
			if (length < 0)
				return null;
			return reader.ReadBytes(length);
		}

		/// <summary>
		/// An int count, then each string. A null collection is written as an empty one.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static void Write(this BinaryWriter writer, System.Collections.Generic.ICollection<string> strings)
		{
			writer.Write(strings == null ? 0 : strings.Count);
			if (strings != null)
				foreach (string str in strings)
					writer.Write(str ?? string.Empty);
		}

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static System.Collections.Generic.List<string> ReadStringList(this BinaryReader reader)
		{
			int count = reader.ReadInt32();
			var list = new System.Collections.Generic.List<string>(Math.Max(count, 0));
			for (int ii = 0; ii < count; ++ii)
				list.Add(reader.ReadString());
			return list;
		}

		/// <summary>
		/// Reads an int count, then one int position per entry, as a table that writes only its
		/// entries' positions stores them; each must name the entry of a table of tableCount
		/// entries at that same position.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static bool ReadTablePositions(this BinaryReader reader, int tableCount)
		{
			int count = reader.ReadInt32();
			if (count < 0)
				return false;
			for (int ii = 0; ii < count; ++ii)
			{
				int index = reader.ReadInt32();
				if (index != ii || index >= tableCount)
					return false;
			}
			return true;
		}

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static System.Collections.Generic.HashSet<string> ReadStringHashSet(this BinaryReader reader)
		{
			return new System.Collections.Generic.HashSet<string>(reader.ReadStringList());
		}

		/// <summary>
		/// An int count, then one int per entry. A null list is written as an empty one.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static void WriteIntList(this BinaryWriter writer, System.Collections.Generic.ICollection<int> ints)
		{
			writer.Write(ints == null ? 0 : ints.Count);
			if (ints != null)
				foreach (int value in ints)
					writer.Write(value);
		}

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static System.Collections.Generic.List<int> ReadIntList(this BinaryReader reader)
		{
			int count = reader.ReadInt32();
			var list = new System.Collections.Generic.List<int>(Math.Max(count, 0));
			for (int ii = 0; ii < count; ++ii)
				list.Add(reader.ReadInt32());
			return list;
		}

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static void WriteCollection<T>(this BinaryWriter writer, System.Collections.Generic.ICollection<T> items, PersistLengthEncoding encoding) where T : PersistableObject
		{
			writer.Write(items == null ? 0 : items.Count);
			if (items == null)
				return;
			foreach (T item in items)
			{
				if (encoding == PersistLengthEncoding.Guid)
					item.PersistFields(writer);
				else
					item.Persist(writer);
			}
		}

		/// <summary>
		/// Reads what WriteCollection wrote with the same encoding; returns null when an element
		/// fails to read.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static System.Collections.Generic.List<T> ReadCollection<T>(this BinaryReader reader, PersistLengthEncoding encoding, int persistID) where T : PersistableObject, new()
		{
			int count = reader.ReadInt32();
			if (count < 0)
				return null;
			var items = new System.Collections.Generic.List<T>(count);
			for (int ii = 0; ii < count; ++ii)
			{
				var item = new T();
				bool ok = encoding == PersistLengthEncoding.Guid ? item.UnpersistFields(reader, persistID) : item.Unpersist(reader, persistID);
				if (!ok)
					return null;
				items.Add(item);
			}
			return items;
		}

		/// <summary>
		/// A Guid as its 16 raw bytes.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static void Write(this BinaryWriter writer, Guid guid) { writer.Write(guid.ToByteArray()); }

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static Guid ReadGuid(this BinaryReader reader) { return new Guid(reader.ReadBytes(16)); }

		/// <summary>
		/// A DateTime as its ToBinary long, which keeps the Kind.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static void Write(this BinaryWriter writer, DateTime dateTime) { writer.Write(dateTime.ToBinary()); }

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static DateTime ReadDateTime(this BinaryReader reader) { return DateTime.FromBinary(reader.ReadInt64()); }

		/// <summary>
		/// Reads a date that was written as DateTime.MinValue for null.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static DateTime? ReadMinValueNullableDateTime(this BinaryReader reader)
		{
			DateTime dateTime = reader.ReadDateTime();
			return dateTime == DateTime.MinValue ? (DateTime?)null : dateTime;
		}

		/// <summary>
		/// Nullable dates as ToBinary longs with 0 standing for null, the layout several records
		/// use.
		/// </summary>
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static DateTime? ReadZeroNullableDateTime(this BinaryReader reader)
		{
			long binary = reader.ReadInt64();
			return binary == 0 ? (DateTime?)null : DateTime.FromBinary(binary);
		}
	}

	/// <summary>
	/// Static helpers for records written outside a PersistableObject subclass's own helpers.
	/// </summary>
	public static class PersistHelper
	{
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static void WriteGuid(BinaryWriter writer, Guid guid) { writer.Write(guid.ToByteArray()); }

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static Guid ReadGuid(BinaryReader reader) { return new Guid(reader.ReadBytes(16)); }
	}

	/// <summary>
	/// Byte array helpers with the same layout as BinaryExtension.WriteByteArray.
	/// </summary>
	public static class DeepBinaryReaderWriter
	{
		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static void WriteByteArray(BinaryWriter writer, byte[] bytes) { writer.WriteByteArray(bytes); }

		[MethodImpl (MethodImplOptions.NoInlining)] 
		public static byte[] ReadByteArray(BinaryReader reader) { return reader.ReadByteArray(); }
	}
}
