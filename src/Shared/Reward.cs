/*
 * A Reward is one persistable snapshot of a member's reward standing: its level, future level and
 * three point counts, plus an ID and the time it was read. Every public property reads and writes
 * a field of the inner RewardFields object, and persistence also goes through that object, so all
 * state lives in one place. ReadFromESP fills a reward from a CONT_Member, and the copy
 * constructor gives the new reward its own set of fields.
 */
namespace EldaTro.Shared
{
	using System;
	using System.Runtime.CompilerServices;
	using CSharp2Json;

	public class Reward : PersistableObject
	{
		/// <summary>
		/// Holds every value of the reward; both constructors set it, so it is not null afterwards.
		/// </summary>
		protected RewardFields _this;

		public Guid ID { get => _this.ID; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.ID = value; }
		public DateTime Date { get => _this.Date; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.Date = value; }

		public int RewardLevel { get => _this.RewardLevel; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.RewardLevel = value; }
		public int FutureLevel { get => _this.FutureLevel; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.FutureLevel = value; }
		public int CreativeBriefPoints { get => _this.CreativeBriefPoints; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.CreativeBriefPoints = value; }
		public int CustomBriefPoints { get => _this.CustomBriefPoints; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.CustomBriefPoints = value; }
		public int ExtraPoints { get => _this.ExtraPoints; [MethodImpl(MethodImplOptions.NoInlining)] set => _this.ExtraPoints = value; }

		protected override int SuggestedRecordBufferSize
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Reward()
		{
			_this = new RewardFields();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Reward(Reward srcReward)
		{
			// The copy gets a separate RewardFields, so later changes to one reward leave the
			// other as it was.
			_this = new RewardFields(srcReward._this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReadFromESP(CONT_Member member)
		{
			// A new reward gets its own ID; the reward is dated when it is read.
			if (ID == Guid.Empty)
				ID = Guid.NewGuid();
			Date = DateTime.UtcNow;
			// The brief points come from the member's submission counts: CreativeSubmissions feeds
			// CreativeBriefPoints, and CustomSubmissions feeds CustomBriefPoints.
			RewardLevel = member.RewardLevel;
			FutureLevel = member.FutureLevel;
			CreativeBriefPoints = member.CreativeSubmissions;
			CustomBriefPoints = member.CustomSubmissions;
			ExtraPoints = member.ExtraPoints;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void PersistData(System.IO.BinaryWriter writer)
		{
			_this.PersistData(writer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool UnpersistData(System.IO.BinaryReader reader, int persistID)
		{
			// persistID is passed on unchanged, and RewardFields reads the same layout whatever
			// its value.
			return _this.UnpersistData(reader, persistID);
		}

		protected class RewardFields
		{
			public Guid ID;
			public DateTime Date;
			public int RewardLevel;
			public int FutureLevel;
			public int CreativeBriefPoints;
			public int CustomBriefPoints;
			public int ExtraPoints;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public RewardFields()
			{
			}

			/// <summary>
			/// All seven fields are value types, so this field-by-field copy shares nothing with
			/// the source.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public RewardFields(RewardFields fields)
			{
				ID = fields.ID;
				Date = fields.Date;
				RewardLevel = fields.RewardLevel;
				FutureLevel = fields.FutureLevel;
				CreativeBriefPoints = fields.CreativeBriefPoints;
				CustomBriefPoints = fields.CustomBriefPoints;
				ExtraPoints = fields.ExtraPoints;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void PersistData(System.IO.BinaryWriter writer)
			{
				// The layout is fixed: ID, Date, then the five integers in declaration order.
				// UnpersistData reads them back in the same sequence, so reordering one side makes
				// stored records read wrongly.
				writer.Write(ID);
				writer.Write(Date);
				writer.Write(RewardLevel);
				writer.Write(FutureLevel);
				writer.Write(CreativeBriefPoints);
				writer.Write(CustomBriefPoints);
				writer.Write(ExtraPoints);
			}

			/// <summary>
			/// Reads what PersistData wrote, in the same order.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool UnpersistData(System.IO.BinaryReader reader, int persistID)
			{
				ID = reader.ReadGuid();
				Date = reader.ReadDateTime();
				RewardLevel = reader.ReadInt32();
				FutureLevel = reader.ReadInt32();
				CreativeBriefPoints = reader.ReadInt32();
				CustomBriefPoints = reader.ReadInt32();
				ExtraPoints = reader.ReadInt32();
				// Returns true in every case, because this method has no path that reports
				// failure.
				return true;
			}
		}
	}
}
