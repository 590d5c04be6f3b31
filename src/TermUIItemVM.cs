/*
 * Holds one row of a term list: the term, its container view and its label, all filled by object
 * initialisers.
 */
using Foundation;
using ColorMine.ColorSpaces;
using AppKit;
using ColorMine.ColorSpaces.Conversions;
using CoreGraphics;
using EldaTro.Shared;
using System.Runtime.CompilerServices;

namespace EldaTro
{
	public class TermUIItemVM
	{
		public Shared.Term Term;
		public NSView OuterBox;
		public NSDMTextField Label;

		[MethodImpl(MethodImplOptions.AggressiveInlining)] public TermUIItemVM()
		{
		}
	}
}
