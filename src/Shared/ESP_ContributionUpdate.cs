/*
 * Carries a contribution update as an id, a sequence of AWS_ETag values and a raster_file flag.
 * Every accessor is marked NoInlining, so each get and set stays a real method call.
 */
using System.Collections.Generic;

using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace EldaTro.Shared
{
	public class ESP_ContributionUpdate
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
		private IEnumerable<AWS_ETag>? _etags;
		public IEnumerable<AWS_ETag>? etags
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _etags; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _etags = value; }
			}
		/// <summary>
		/// raster_file is a plain bool, so a new instance reports false until it is set; unlike the
		/// nullable id and etags, it has no unset state.
		/// </summary>
		private bool _raster_file;
		public bool raster_file
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _raster_file; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _raster_file = value; }
			}
		#endregion

		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ESP_ContributionUpdate()
			{
			}
		#endregion
		}
	}
