/*
 * Reads d as a date; empty gives null, and an unparseable value throws.
 */
using System;

namespace EldaTro.Shared
{
	public class CONT_LastRewardsUpdate : CONT_Response
	{
		public string d;

		public DateTime? Date
		{
			get
			{
				return !string.IsNullOrEmpty(d) ? DateTime.Parse(d) as DateTime? : null;
			}
		}
	}
}
