// Stand-in for the ColorMine colour-space library (ColorMine, ColorMineStandard), which no
// package registry serves. Only the types the program uses.
namespace ColorMine
{
	public static class ColorMineInfo
	{
	}
}

namespace ColorMine.ColorSpaces
{
	public class Rgb
	{
		public double R;
		public double G;
		public double B;
	}
}

namespace ColorMine.ColorSpaces.Conversions
{
	public static class ConversionsInfo
	{
	}
}

namespace ColorMine.ColorSpaces.Comparisons
{
	public static class ComparisonsInfo
	{
	}
}

namespace ColorMineStandard.Colors
{
	public static class ColorsInfo
	{
	}
}

namespace ColorMineStandard.Comparisons
{
	public static class ComparisonsInfo
	{
	}
}

namespace ColorMineStandard.Models
{
	public static class ModelsInfo
	{
	}
}
