/*
 * Keeps a Guid but persists nothing; reading back always succeeds without consuming any bytes.
 */
using System;
using System.IO;


namespace EldaTro.Shared
	{
	public class V36SelTerms : PersistableObject
		{
		protected Guid ID;


		public V36SelTerms( Guid id )
			{
			this.ID = id;
			}


		protected override void PersistData( BinaryWriter writer )
			{
			}


		protected override bool UnpersistData( BinaryReader reader, int persistID )
			{
			return true;
			}
		}
	}
