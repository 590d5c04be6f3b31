using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;


namespace EldaTro.Shared
	{
	/// <summary>
	/// Keeps tag refs keyed by TermID, so a term can appear at most once across both saved and
	/// pending refs.
	/// </summary>
	public class V36TagRefs : PersistableObject, IPersistableCollection<V36TagRef>
		{
		protected Dictionary<long,V36TagRef> Refs = new Dictionary<long,V36TagRef>();
		protected Dictionary<long,V36TagRef> MarkedForAddition;

		/// <summary>
		/// Counts pending additions too; PersistData writes them with the saved refs.
		/// </summary>
		public int Count { get { return this.Refs.Count + (this.MarkedForAddition?.Count ?? 0); } }

		public void Add( V36TagRef item )
			{
			if ( this.MarkedForAddition == null)
				this.MarkedForAddition = new Dictionary<long,V36TagRef>();

			// Duplicates by TermID are dropped silently; the first ref added for a term wins.
			if ( this.Refs.ContainsKey(item.TermID) || this.MarkedForAddition.ContainsKey(item.TermID) )
				return;

			this.MarkedForAddition.Add(item.TermID, item);
			}


		protected override void PersistData( BinaryWriter writer )
			{
			// Pending additions are written after the saved refs.
			writer.Write(this.Count);
			foreach ( var tag in this.Refs.Values.Concat(this.MarkedForAddition?.Values ?? Enumerable.Empty<V36TagRef>()) )
				tag.Persist(writer);
			}


		protected override bool UnpersistData( BinaryReader reader, int persistID )
			{
			// Reads what PersistData wrote.
			this.Refs = new Dictionary<long,V36TagRef>();
			this.MarkedForAddition = null;
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
				{
				var tag = new V36TagRef();
				if ( !tag.Unpersist(reader, persistID) )
					return false;
				this.Refs[tag.TermID] = tag;
				}
			return true;
			}


		public static void Unpersist( BinaryReader reader, TermRefs termRefs, Keywords keywords )
			{
			//This doesn't return anything.  It populates the TermRefs and Keywords lists passed in
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
				{
				// The tag ID is stored as a string and parsed, so a non-numeric value throws
				// FormatException.
				long tagID = long.Parse(reader.ReadString());

				Guid guid = new Guid(reader.ReadBytes(16));

				bool isParent = reader.ReadBoolean() == true ? true : false;

				// The tag is looked up among those V36Tags.AddTag registered: a tag that maps onto
				// a term adds that term's ID (once) to termRefs, any other its text to keywords.
				// Tags that were never registered are skipped.
				if ( !V36Tags.TryGetTag(guid, out string txt, out Term term) )
					continue;
				if ( term != null )
					{
					if ( !termRefs.Contains(term.ID) )
						termRefs.Add(term.ID);
					}
				else
					keywords.Add(txt);
				}
			}
		}
	}
