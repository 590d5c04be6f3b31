using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;

using ColorMine;
using ColorMine.ColorSpaces;
using ColorMine.ColorSpaces.Comparisons;

using System.Collections;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace EldaTro.Shared
	{
	public class Macro_GetColorSuggestions : Macro_GetKeywordSuggestions
		{
#if CVCOLOR // CVColor.cs is not in the build: it needs ColorMine's Lab, which the ColorMine stand-in lacks.
		public List<CVColor> CVColors;



		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessPixelColors( IList<Rgb> pixels )
			{
			this.CVColors = new List<CVColor>();

			foreach ( Rgb rgb in pixels )
				{
				Session.Cancel.ThrowIfCancelRequested();

				CVColor cvc = new CVColor()
					{
					Rgb = rgb,
					};

				this.CVColors.Add(cvc);
				}


			// Drops the first and last 10% of pixels in scan order; for example, 100 pixels keeps
			// the middle 80.
			int count = this.CVColors.Count/10;
			this.CVColors = this.CVColors.Skip(count).Take(this.CVColors.Count-2*count).ToList();

			// The query is deferred, so it is sorted by lightness when it is enumerated below.
			var sortedColors = from color in this.CVColors orderby color.AsLab.L select color;

			// There are nine lightness targets from 10 to 90; each takes the next-darkest kept
			// pixel and the term nearest in L.
			double[] lValues = CollectionUtils.Range(10.0, 90.0, 10.0);
			IEnumerator en = sortedColors.GetEnumerator();

			en.MoveNext();
			foreach ( double lTarget in lValues )
				{
				double min = double.MaxValue;
				TermRef bestTerm = null;
				foreach ( TermRef termRef in Session.Data.TermRefs )
					{
					TermData td = Session.Data.TermData[termRef.TermID];
					double distance = Math.Pow(td.AsLab.L - lTarget, 2.0);

					if (distance < min)
						{
						min = distance;
						bestTerm = termRef;
						}
					}

				// This needs at least nine kept pixels; with fewer, Current is invalid once the
				// enumerator is exhausted.
				CVColor cvc = (CVColor)en.Current;

				cvc.TermID = bestTerm.TermID;
				cvc.Distance = min;
				en.MoveNext();

				if (en.Current == null)
					en.MoveNext();
				}

			// Pixels not assigned a term keep Distance 0, so they sort ahead of the matched ones.
			this.CVColors.Sort((c1, c2) => c1.Distance.CompareTo(c2.Distance));
			}
#endif


		#region Main

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Macro_GetColorSuggestions()
			{
			}


		/// <summary>
		/// The visual suggestion service is not wired, so no request goes out and there are no
		/// suggestions.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override Task<ESP_KeywordSuggestions> GetSuggestionsAsync()
			{
			return Task.FromResult<ESP_KeywordSuggestions>(null);
			}



#if CVCOLOR // Also needs term colours (Session.Data.TermRefs/TermData), which the core terms do not have.
		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void Complete()
			{
			// Visual suggestions are requested before pixels are read so the request and the
			// reading overlap.
			ConfiguredTaskAwaitable<ESP_KeywordSuggestions> awaiter = Session.DataSource.GetVisualSuggestions(this.ReleaseID, this.AssetID).ConfigureAwait(false);

			using (var bmpOriginal = new Bitmap(this.Path))
				{
				int height = bmpOriginal.Height;
				int width = bmpOriginal.Width;
				var pixels = new List<Rgb>(width*height);
				for (int row = 0; row < height; row++)
					for (int col = 0; col < width; col++)
						{
						// GetPixel is called once per pixel, so processing time grows with the
						// image area.
						var pixel = bmpOriginal.GetPixel(col, row);
						var rgb = new Rgb {R = pixel.R, G = pixel.G, B = pixel.B};
						pixels.Add(rgb);
						}

				this.ProcessPixelColors(pixels);
				}

			ESP_KeywordSuggestions suggestions = await awaiter;

			// Only the ten closest colors are used for the term lookup.
			this.Results = await Session.TermData.Find(this.Cancel, this.CVColors.Take(10));

			//Convert the suggestion response into native objects the UI can use
			this.ProcessSuggestions();
			}
#endif
			#endregion
		}
	}
