/*
 * Models a release record with raw string, bool and list fields, and adds read-only properties
 * that convert them to ReleaseType, a nullable DateTime, ReleaseGender, ReleaseEnhanced and a list
 * of ethnicity numbers through ESP_Extensions and DeepTools. Each converted property reads its raw
 * field on every call and has its own rule for a missing value: Type throws, BirthDate gives null,
 * Gender gives Other, Enhanced gives No and Ethnicities gives an empty list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class ESP_Release : ESP_Response
		{
		#region Properties
		private string? _id;
		public string? id
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _id; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _id = value; }
			}
		private string? _release_id;
		public string? release_id
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _release_id; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _release_id = value; }
			}
		private string? _release_type;
		public string? release_type
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _release_type; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _release_type = value; }
			}

		private string? _file_name;
		public string? file_name
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _file_name; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _file_name = value; }
			}

		private string? _storage_url;
		public string? storage_url
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _storage_url; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _storage_url = value; }
			}

		private string? _model_gender;
		public string? model_gender
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _model_gender; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _model_gender = value; }
			}

		private string? _model_date_of_birth;
		public string? model_date_of_birth
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _model_date_of_birth; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _model_date_of_birth = value; }
			}

		private bool? _enhanced;
		public bool? enhanced
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _enhanced; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _enhanced = value; }
			}

		private List<string>? _model_ethnicities;
		public List<string>? model_ethnicities
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _model_ethnicities; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _model_ethnicities = value; }
			}

		/// <summary>
		/// Type treats null and an empty string alike and throws NullReferenceException for both;
		/// any other text goes to ESP_Extensions.ToReleaseType.
		/// </summary>
		public ReleaseType Type
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
				string? raw=release_type;
				if(string.IsNullOrEmpty(raw))
					throw new NullReferenceException();

				ReleaseType res=ESP_Extensions.ToReleaseType(raw);
				return res;
				}
			}

		/// <summary>
		/// BirthDate returns null for a missing date string and otherwise returns whatever
		/// DeepTools.ParseTimestampOrDefault_API yields for the text, which may itself be null.
		/// </summary>
		public DateTime? BirthDate
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
				string? raw=this.model_date_of_birth;
				if(string.IsNullOrEmpty(raw))
					return null;

				DateTime? res=DeepTools.ParseTimestampOrDefault_API(raw);
				return res;
				}
			}

		/// <summary>
		/// A null or empty gender maps to ReleaseGender.Other without calling the converter.
		/// </summary>
		public ReleaseGender Gender
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
				string? raw=this.model_gender;
				if(string.IsNullOrEmpty(raw))
					return ReleaseGender.Other;

				ReleaseGender res=ESP_Extensions.ToReleaseGender(raw);
				return res;
				}
			}

		/// <summary>
		/// null and false both give No, so Enhanced cannot tell an unset flag from a false one.
		/// </summary>
		public ReleaseEnhanced Enhanced
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
				bool? raw=this.enhanced;
				if(raw == null)
					return ReleaseEnhanced.No;

				switch(raw)
					{
					case true:
						return ReleaseEnhanced.Yes;
					case false:
						return ReleaseEnhanced.No;
					default:
						throw new InvalidDataException($"{raw}");
					}
				}
			}

		/// <summary>
		/// Ethnicities builds a new list on each read, keeping the raw order and any duplicates,
		/// and stores each converted enum as its int value. For example, two raw strings give two
		/// ints in the same order. Changes to the returned list do not reach model_ethnicities.
		/// </summary>
		public List<int> Ethnicities
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
				{
				List<string>? raw=this.model_ethnicities;
				if(raw == null || raw.Count == 0)
					return new List<int>();

				List<int> list = new List<int>();
				foreach(var item in raw)
					{
					ReleaseEthnicity eth=ESP_Extensions.ToReleaseEthnicity(item);
					int i=(int)eth;
					list.Add(i);
					}
				return list;
				}
			}
		#endregion

		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ESP_Release()
			{
			}
		#endregion
		}
	}
