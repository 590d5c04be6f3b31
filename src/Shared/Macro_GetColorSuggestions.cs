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
using TermData = EldaTro.Shared.Terms.TermData;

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


		#region Main

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Macro_GetColorSuggestions()
			{
			}


		/// <summary>
		/// The suggestions for the asset whose ID is the phrase: the colour terms its image's
		/// pixels match, then the service's visual suggestions for it once it is uploaded. No
		/// colour terms known, no colours matched.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override async Task<ESP_KeywordSuggestions> GetSuggestionsAsync()
			{
			Asset asset = App.CUR.Assets.FirstOrDefault(a => a.ID.ToString() == this.NextPhrase);
			(this.Path, this.ContributionID) = (asset?.SourceFilePath, asset?.ESPID);
			if (!File.Exists(this.Path) || !Session.Data.TermRefs.Any())
				return null;
			await this.Complete().ConfigureAwait(false);
			return this.Results;
			}

		/// <summary>
		/// The suggestions Complete found last, and the uploaded asset's contribution id it asks the service with.
		/// </summary>
		protected ESP_KeywordSuggestions Results;
		protected string ContributionID;



		[MethodImpl(MethodImplOptions.NoInlining)]
		private async Task Complete()
			{
			// Visual suggestions are requested before pixels are read so the request and the
			// reading overlap.
			ConfiguredTaskAwaitable<ESP_KeywordSuggestions> awaiter = (this.ContributionID == null ? Task.FromResult<ESP_KeywordSuggestions>(null) : ESPCmd.GetVisualSuggestions(this.ContributionID, this.Cancellation.Token)).ConfigureAwait(false);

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

			// Only the ten closest colors are used for the term lookup: the matched pixels' colour
			// terms, then the service's visual suggestions.
			this.Results = new ESP_KeywordSuggestions();
			this.Results.AddRange(this.CVColors.Where(c => c.TermID != 0).Take(10).Select(c => c.TermID).Distinct()
				.Select(id => new ESP_KeywordSuggestion { term_id = id.ToString(), term = Session.Data.TermData[id].Text }));
			this.Results.AddRange(suggestions ?? new ESP_KeywordSuggestions());
			SuggestionTexts.Keep(this.Results);

			//Convert the suggestion response into native objects the UI can use
			this.ProcessSuggestions(this.Results);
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
