using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	/// <summary>
	/// Base for records of the catalogue files of the program's earlier versions (2.x). They are
	/// only read, so that Macro_ImportV2Data and Macro_ImportV2Dates can import them; nothing
	/// writes this format any more.
	/// A record is its own fields, read by UnpersistData, followed, for a collection class, by its
	/// elements: an int count, then one element record after another, each read the same way.
	/// A collection class is named after its element class plus "s" (V2Terms holds V2Term, see
	/// ElementTypes). Each element read is kept here, so the object enumerates its elements, and is
	/// then handed to OnChildUnpersist. Elements that are root objects themselves (V2Asset,
	/// V2Release) have files of their own and are not read inline.
	/// </summary>
	public abstract class V2PersistableObject : IEnumerable<V2PersistableObject>
	{
		/// <summary>
		/// The element class of each collection class.
		/// </summary>
		private static readonly Dictionary<Type, Type> ElementTypes = new Dictionary<Type, Type>
		{
			{ typeof(V2Assets), typeof(V2Asset) },
			{ typeof(V2AssetDates), typeof(V2AssetDate) },
			{ typeof(V2Releases), typeof(V2Release) },
			{ typeof(V2ReleaseRefs), typeof(V2ReleaseRef) },
			{ typeof(V2Terms), typeof(V2Term) },
			{ typeof(V2TermRefs), typeof(V2TermRef) },
			{ typeof(V2Tags), typeof(V2Tag) },
			{ typeof(V2TagRefs), typeof(V2TagRef) },
			{ typeof(V2CatRefs), typeof(V2CatRef) },
			{ typeof(V2Ratings), typeof(V2Rating) },
		};

		/// <summary>
		/// The elements read so far, in file order.
		/// </summary>
		private readonly List<V2PersistableObject> Children = new List<V2PersistableObject>();

		/// <summary>
		/// The class of this collection's elements, or null when this is no collection.
		/// </summary>
		protected Type ElementType => ElementTypes.TryGetValue(GetType(), out Type type) ? type : null;

		public int Count
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { lock (Children) return Children.Count; }
		}

		/// <summary>
		/// Reads this object's own fields; the base has none. persistID is the ID found at the
		/// start of the file the record comes from.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void UnpersistData(BinaryReader reader, int persistID) { }

		/// <summary>
		/// Called for each element once it is read and kept; the base does nothing more.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void OnChildUnpersist<T>(T item) where T : V2PersistableObject { }

		/// <summary>
		/// Reads one record: the own fields, then the inline elements of a collection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Unpersist(BinaryReader reader, int persistID)
		{
			lock (Children)
				Children.Clear();

			UnpersistData(reader, persistID);

			Type elementType = ElementType;
			if (elementType == null || typeof(V2PersistableRootObject).IsAssignableFrom(elementType))
				return;

			int count = reader.ReadInt32();
			if (count < 0)
				throw new InvalidDataException($"{GetType().Name}: negative element count {count}");
			for (int ii = 0; ii < count; ++ii)
			{
				var child = NewElement();
				child.Unpersist(reader, persistID);
				AddChild(child);
			}
		}

		/// <summary>
		/// A new, empty element of this collection's element class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected V2PersistableObject NewElement()
		{
			Type elementType = ElementType ?? throw new InvalidOperationException($"{GetType().Name} is no collection");
			return (V2PersistableObject)Activator.CreateInstance(elementType, true);
		}

		/// <summary>
		/// Keeps an element read (safe to call from several threads), then calls OnChildUnpersist.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void AddChild(V2PersistableObject child)
		{
			lock (Children)
				Children.Add(child);
			OnChildUnpersist(child);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerator<V2PersistableObject> GetEnumerator()
		{
			lock (Children)
				return new List<V2PersistableObject>(Children).GetEnumerator();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

		/// <summary>
		/// Traces the entry of the calling method, with its arguments formatted by format.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void LogTraceArgMethodDef(string format, params object[] args)
		{
			Trace.WriteLine($"{GetType().Name}.{CallerName()}({Format(format, args)})");
		}

		/// <summary>
		/// Traces the end of the calling method with its result and a message.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void LogTraceArgMethodEnd(bool result, string format, params object[] args)
		{
			Trace.WriteLine($"{GetType().Name}.{CallerName()} = {result}: {Format(format, args)}");
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string CallerName() => new StackFrame(2).GetMethod()?.Name ?? "?";

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string Format(string format, object[] args)
			=> args == null || args.Length == 0 ? format ?? "" : string.Format(format ?? "", args);
	}
}
