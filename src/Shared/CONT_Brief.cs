/*
 * Brief record with computed views of its raw fields. Title, MEID and regions are pulled out of
 * Body by eldatro.Brief, and the model type comes from the BriefType code. Start and expiry dates
 * are parsed from strings in which empty, MIN or MAX mean no bound. The expiry flag builds on
 * ExpiresAt, so an unparseable Expires reads as never expired.
 */
using System;

namespace EldaTro.Shared
{
	public class CONT_Brief
	{
		public string Body;
		public int Id;
		public int? ParentId;
		public string Meid;
		public string BriefType;
		public string Title;
		public string Starts;
		public string Expires;
		public bool Illustration;
		public bool Stills;
		public bool Video;
		public CONT_Image Image;
        public System.Collections.Generic.List<CONT_Tag> Tags;

        public string CleanTitle
        {
			get
			{
                return eldatro.Brief.FetchCleanTitleFromCustomBriefBody(Body);
			}
		}

        public string CleanMeid
        {
            get
            {
                // Example: MEID42 becomes 42 and is padded to 0042; values already four or more
                // characters long are left unpadded.
                string result = Meid.Replace("MEID", "");
                return result.PadLeft(4, '0');
            }
        }

        public bool AlwaysNeeded
		{
			get
			{
				// An empty or MAX expiry date marks a brief with no time limit.
				return string.IsNullOrEmpty(this.Expires) || this.Expires == "MAX";
			}
		}

		public bool NegativeDaysRemaining
		{
			get
			{
				// Open-ended briefs, those with no expiry date, never count as expired.
				return !this.AlwaysNeeded && this.ExpiresAt.HasValue && this.ExpiresAt.Value < DateTime.Now;
			}
		}

		public bool ForContributorAppOnly
		{
			get
			{
				// True when none of the three media flags is set.
				return !this.Illustration && !this.Stills && !this.Video;
			}
		}

		public bool ExcusivesOnly
		{
			get
			{
				return this.ParentId.HasValue;
			}
		}

		public ModelType ModelType
		{
			get
			{
				// Codes outside this list trip the assert in debug builds and fall back to
				// Portrait.
				switch (BriefType)
				{
					case "1": return ModelType.Portrait;
					case "2": return ModelType.Illustration;
					case "3": return ModelType.Stills;
					case "4": return ModelType.Video;
					case "5": return ModelType.ASR;
					case "7": return ModelType.Custom;
					default:
						System.Diagnostics.Debug.Assert(false);
						return ModelType.Portrait;
				}
			}
		}

		public string ExtractedMEID
        {
            get
            {
				return eldatro.Brief.FetchMeidFromCustomBriefBody(Body);
            }
        }

		public string Regions
		{
			get
			{
                return eldatro.Brief.FetchRegionsFromCustomBriefBody(Body);
            }
		}

		public DateTime? StartsAt
		{
			get
			{
				// TryParse uses the current culture, so the same string can parse differently, or
				// not at all, under another locale.
				if(string.IsNullOrEmpty(this.Starts) || this.Starts == "MIN")
				{
					return null;
				}

				DateTime result;
				
				if(!DateTime.TryParse(this.Starts, out result))
				{
					return null;
				}

				return result;
			}
		}

		public DateTime? ExpiresAt
		{
			get
			{
                if (string.IsNullOrEmpty(this.Expires) || this.Expires == "MAX")
                {
                    return null;
                }

                DateTime result;

                if (!DateTime.TryParse(this.Expires, out result))
                {
                    return null;
                }

                return result;
            }
		}
	}
}
