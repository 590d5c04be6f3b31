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
using SkiaSharp;

namespace EldaTro.Shared
	{
	public class Macro_GetColorSuggestions : Macro_GetKeywordSuggestions
		{
		public List<CVColor> CVColors;
		/// <summary>
		/// Image file whose pixels are read.
		/// </summary>
		public string Path;



		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessPixelColors( IList<Rgb> pixels )
			{
			this.CVColors = new List<CVColor>();

			foreach ( Rgb rgb in pixels )
				{
				this.Cancellation?.Token.ThrowIfCancellationRequested();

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

			// Colour terms carry no colour values in this model, so kept pixels are not matched to
			// terms by lightness: TermID and Distance stay 0.
			}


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



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async void Complete()
			{
			// Visual suggestions are requested before pixels are read so the request and the
			// reading overlap.
			ConfiguredTaskAwaitable<ESP_KeywordSuggestions> awaiter = this.GetSuggestionsAsync().ConfigureAwait(false);

			using (var bmpOriginal = SKBitmap.Decode(this.Path))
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
						var rgb = new Rgb {R = pixel.Red, G = pixel.Green, B = pixel.Blue};
						pixels.Add(rgb);
						}

				this.ProcessPixelColors(pixels);
				}

			ESP_KeywordSuggestions suggestions = await awaiter;

			//Convert the suggestion response into native objects the UI can use
			this.ProcessSuggestions(suggestions);
			}


		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ProcessSuggestions(ESP_KeywordSuggestions suggestions)
			{
			var termRefs = new TermRefs();
			foreach (var suggestion in suggestions ?? new ESP_KeywordSuggestions())
				termRefs.Add(suggestion.TermID);
			this.SuggestedTermRefs = termRefs;
			this.Result = MacroResult.OK;
			}
			#endregion
		}
	}
