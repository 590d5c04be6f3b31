// Stand-in for the ColorMine colour-space library (ColorMine, ColorMineStandard), which no
// package registry serves. Only the types the program uses.
namespace ColorMine.ColorSpaces
{
	/// <summary>
	/// A colour space that can be filled from an sRGB colour.
	/// </summary>
	public interface IColorSpace
	{
		void FromRgb(Rgb rgb);
	}

	/// <summary>
	/// sRGB colour with 8-bit channel values (0..255).
	/// </summary>
	public class Rgb
	{
		public double R;
		public double G;
		public double B;

		/// <summary>
		/// Converts this colour to another colour space, e.g. rgb.To&lt;Lab&gt;().
		/// </summary>
		public T To<T>() where T : IColorSpace, new()
		{
			T result = new T();
			result.FromRgb(this);
			return result;
		}
	}

	/// <summary>
	/// A colour by hue (0..360 degrees), saturation and lightness (0..100), as ColorMine keeps it;
	/// ToRgb hands the conversion on to ColorHelper.
	/// </summary>
	public class Hsl
	{
		public double H;
		public double S;
		public double L;

		public Rgb ToRgb()
		{
			var rgb = ColorHelper.ColorConverter.HslToRgb(new ColorHelper.HSL(
				(int)System.Math.Round(((H % 360) + 360) % 360), Percent(S), Percent(L)));
			return new Rgb { R = rgb.R, G = rgb.G, B = rgb.B };
		}

		static byte Percent(double value) => (byte)System.Math.Round(System.Math.Clamp(value, 0, 100));
	}

	/// <summary>
	/// CIE 1931 XYZ tristimulus values for the D65 illuminant, scaled so that white has Y = 100.
	/// </summary>
	public class Xyz : IColorSpace
	{
		// D65 reference white (2 degree observer), Y normalised to 100.
		public const double WhiteX = 95.047;
		public const double WhiteY = 100.0;
		public const double WhiteZ = 108.883;

		public double X;
		public double Y;
		public double Z;

		public void FromRgb(Rgb rgb)
		{
			// sRGB companding is undone first, giving linear-light channels in 0..1.
			double r = Linear(rgb.R / 255.0);
			double g = Linear(rgb.G / 255.0);
			double b = Linear(rgb.B / 255.0);

			// Linear sRGB -> XYZ, matrix of the sRGB primaries with the D65 white point.
			X = 100.0 * (0.4124564 * r + 0.3575761 * g + 0.1804375 * b);
			Y = 100.0 * (0.2126729 * r + 0.7151522 * g + 0.0721750 * b);
			Z = 100.0 * (0.0193339 * r + 0.1191920 * g + 0.9503041 * b);
		}

		private static double Linear(double c)
		{
			return c <= 0.04045 ? c / 12.92 : System.Math.Pow((c + 0.055) / 1.055, 2.4);
		}
	}

	/// <summary>
	/// CIE 1976 L*a*b* relative to the D65 white: L in 0..100, a and b signed.
	/// </summary>
	public class Lab : IColorSpace
	{
		public double L;
		public double A;
		public double B;

		public void FromRgb(Rgb rgb)
		{
			Xyz xyz = rgb.To<Xyz>();
			double fx = F(xyz.X / Xyz.WhiteX);
			double fy = F(xyz.Y / Xyz.WhiteY);
			double fz = F(xyz.Z / Xyz.WhiteZ);

			L = 116.0 * fy - 16.0;
			A = 500.0 * (fx - fy);
			B = 200.0 * (fy - fz);
		}

		// f(t) = t^(1/3) above (6/29)^3, else the linear segment t / (3 (6/29)^2) + 4/29.
		private static double F(double t)
		{
			const double delta = 6.0 / 29.0;
			return t > delta * delta * delta ? System.Math.Cbrt(t) : t / (3.0 * delta * delta) + 4.0 / 29.0;
		}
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
