/*
 * Describes a release to create: batch id, file name, MIME type, release type, enhanced flag and
 * model gender, birth date and ethnicities. The only constructor takes a batch and a release, so
 * there is no parameterless way to build one.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
{
	public class ESP_ReleaseCreate
		{
		#region Properties
		private string _submission_batch_id;
		public string submission_batch_id
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _submission_batch_id; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _submission_batch_id = value; }
			}

		private string _file_name;
		public string file_name
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _file_name; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _file_name = value; }
			}

		private string _mime_type;
		public string mime_type
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _mime_type; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _mime_type = value; }
			}

		private string _release_type;
		public string release_type
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _release_type; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _release_type = value; }
			}

		/// <summary>
		/// enhanced is a nullable bool and stays null, not false, until a caller sets it.
		/// </summary>
		private bool? _enhanced;
		public bool? enhanced
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _enhanced; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _enhanced = value; }
			}

		private string _model_gender;
		public string model_gender
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _model_gender; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _model_gender = value; }
			}

		private string _model_date_of_birth;
		public string model_date_of_birth
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _model_date_of_birth; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _model_date_of_birth = value; }
			}

		/// <summary>
		/// model_ethnicities holds raw strings, the same form that ESP_Release keeps before its
		/// Ethnicities property converts them to numbers.
		/// </summary>
		private List<string> _model_ethnicities;
		public List<string> model_ethnicities
			{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _model_ethnicities; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _model_ethnicities = value; }
			}
		#endregion

		#region Constructors
		/// <summary>
		/// Copies batch.id as text into submission_batch_id; a null batch throws
		/// NullReferenceException here. Every other property keeps its default until a caller sets
		/// it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ESP_ReleaseCreate(Batch batch, Release release)
			{
			submission_batch_id = batch.id.ToString();
			}
		#endregion
		}
	}
