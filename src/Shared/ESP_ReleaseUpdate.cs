/*
 * Carries a release update as an id plus a sequence of AWS_ETag values, like
 * ESP_ContributionUpdate but without its raster_file flag. Both properties stay null until set.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class ESP_ReleaseUpdate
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
		#endregion

		#region Constructors
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ESP_ReleaseUpdate()
			{
			}
		#endregion
		}
	}
