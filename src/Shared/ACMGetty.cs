/*
 * Data shapes for statement lookups: the period and contract choices offered as text and value
 * pairs, and a response carrying the list of contracts available.
 */
using System;
using System.Collections.Generic;

namespace EldaTro.Shared
{
	public class ACM_StatementPeriodOptions
	{
		public List<ACM_StatementPeriodEntry> AvailableStatementPeriods = new List<ACM_StatementPeriodEntry>();
		public List<ACM_StatementContractEntry> AvailableContracts = new List<ACM_StatementContractEntry>();
	}

	public class ACM_StatementPeriodEntry
	{
		public string Text;
		public string Value;

		/// <summary>
		/// Parsed from Value on every read through the ToStatementPeriodDate extension.
		/// </summary>
		public DateTime ValueAsDate => Value.ToStatementPeriodDate();
	}

	public class ACM_StatementContractEntry
	{
		public string Text;
		public string Value;
		
		/// <summary>
		/// The part before the first hyphen: "12-A" gives "12". A null value, or one without a
		/// hyphen, gives an empty string.
		/// </summary>
		public string ContractID => Value != null && Value.Contains("-") ? Value.Split('-')[0] : string.Empty;
	}

	public class ACM_AvailableContracts : ACM_Response
	{
		public List<ACM_AvailableContract> Contracts;
	}

	public class ACM_AvailableContract
	{
		public string ContractDescription;
		public string ContractID;
		public bool HasConnectSales;
	}
}
