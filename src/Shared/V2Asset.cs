/*
 * A legacy asset record read from a binary file in the Assets folder under the data path. The ID
 * names both the record and its companion files. UnpersistData reads the base data, then a flags
 * integer, the file name and an MD5 string. The flag masks split that integer into a type field in
 * its high bits and single-bit flags below it.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace EldaTro.Shared
{
	public class V2Asset : V2PersistableRootObject
	{
		#region DATA

		/// <summary>
		/// Bits 27 to 30, a four-bit field; the sign bit is outside it.
		/// </summary>
		protected const int cst_Type_Mask					= 0b01111000000000000000000000000000;

		/// <summary>
		/// Covers bits 0 to 26, which include the flag bits below; for example, IsNominated is bit
		/// 26.
		/// </summary>
		protected const int cst_SubID_Mask					= 0b00000111111111111111111111111111;
		protected const int cst_UploadedFile_Mask			= 0b00000000000000000000000000000000;
		/// <summary>
		/// The flags take one bit each, from bit 26 (IsNominated) down to bit 18 (IsSignature).
		/// </summary>
		protected const int cst_Flag_IsNominated			= 0b00000100000000000000000000000000;
		protected const int cst_Flag_IsVetta				= 0b00000010000000000000000000000000;
		protected const int cst_Flag_HasRelease				= 0b00000001000000000000000000000000;
		protected const int cst_Flag_IsDollarBin			= 0b00000000100000000000000000000000;
		protected const int cst_Flag_IsExclusivePlus		= 0b00000000010000000000000000000000;
		protected const int cst_Flag_IsAgency				= 0b00000000001000000000000000000000;
		protected const int cst_Flag_IsEditorial			= 0b00000000000100000000000000000000;
		protected const int cst_Flag_IsPlus					= 0b00000000000010000000000000000000;
		protected const int cst_Flag_IsSignature			= 0b00000000000001000000000000000000;

		protected int Flags;

		/// <summary>
		/// The asset's ID, which names its files; taken from the name of the file it is read from.
		/// </summary>
		public int ID;
		public string FileName;
		public string MD5;

		/// <summary>
		/// Group 1 takes a trailing "OR" plus four capitals, an underscore and the rest. In
		/// "abc_ORABCD_X1" it captures "ORABCD_X1".
		/// </summary>
		protected static readonly Regex regex1Remove=new Regex(@"^.*?((OR[A-Z]{4}_)[A-Z0-9_-]+)$",RegexOptions.ECMAScript);
		/// <summary>
		/// Splits a trailing "-OR" plus four capitals from the stem, so "name-ORABCD" gives "name"
		/// and "-ORABCD".
		/// </summary>
		protected static readonly Regex regex2Remove=new Regex(@"^(.*?)(-OR[A-Z]{4})$",RegexOptions.ECMAScript);

		/// <summary>
		/// Matches an underscore followed by six or more digits that no letter follows, such as
		/// "_123456".
		/// </summary>
		protected static readonly Regex regex1Replace=new Regex(@"_\d{6,}(?![A-Za-z])",RegexOptions.ECMAScript);
		/// <summary>
		/// Matches a trailing "(2)"-style counter, including any dashes, underscores or spaces in
		/// front of it.
		/// </summary>
		protected static readonly Regex regex2Replace=new Regex(@"[-_ ]*\(\d+\)$",RegexOptions.ECMAScript);
		/// <summary>
		/// Matches a trailing size suffix such as "_640x480".
		/// </summary>
		protected static readonly Regex regex3Replace=new Regex(@"_\d+x\d+$",RegexOptions.ECMAScript);
		/// <summary>
		/// Matches runs of underscores, dashes, parentheses and spaces.
		/// </summary>
		protected static readonly Regex regex4Replace=new Regex(@"[_\-\(\) ]+",RegexOptions.ECMAScript);
		/// <summary>
		/// Matches two commas with only whitespace between them.
		/// </summary>
		protected static readonly Regex regex5Replace=new Regex(@",\s*,",RegexOptions.ECMAScript);

		protected override int PersistID => Defs.ObjID_Asset;
		protected override string NameForFile => ID.ToString();

		/// <summary>
		/// For ID 42 the files are Assets/42.jpeg, Assets/42.eps and Assets/42_t.jpg.
		/// </summary>
		public override string PathForFile => Path.Combine(DataFilesPath,"Assets");
		public string FullResPath => Path.Combine(PathForFile,NameForFile+".jpeg");
		public string FullResEPSPath => Path.Combine(PathForFile,NameForFile+".eps");
		public string ThumbPath => Path.Combine(PathForFile,NameForFile+"_t.jpg");

		#endregion

		#region PERSISTENCE

		// Overrides

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnpersistData(BinaryReader reader,int persistID)
		{
			// The read order is fixed: base record, then a 4-byte flags value, then the file name
			// and MD5 as length-prefixed strings.
			base.UnpersistData(reader,persistID);
			Flags=reader.ReadInt32();
			FileName=reader.ReadString();
			MD5=reader.ReadString();
		}

		#endregion
	}
}
