/*
 * Member profile returned inside a response wrapper's d field.
 */
namespace EldaTro.Shared
{
	public class CONT_Member : CONT_Response
	{
		public bool Exclusive;
		public int CreativeSubmissions;
		public int CustomSubmissions;
		public int RewardLevel;
		public int FutureLevel;
		public int ExtraPoints;
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
		public string Email;
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword
		public string FirstName;
		public string LastName;
		public string ReportUrl;
		public string TierDesc;
		public string VendorId;
	}

	public class CONT_MemberData : CONT_Response
	{
		public CONT_Member d;
	}
}
