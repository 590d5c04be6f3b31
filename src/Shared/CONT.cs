/*
 * Part of the singleton CONT. It holds the HTTP client, a base address that only CONT can change,
 * a cookie domain and a content buffer cap of 32,000,000 bytes.
 */
using System.Net.Http;
using System.Net.Cache;
using System.Text.Json;
using SkiaSharp;

using EldaTro;

namespace EldaTro.Shared {
    public partial class CONT : Singleton<CONT> {
        private const long MaxContentBufferSize = 32000000L;

        protected const string CultureCookieDomain = ".gettyimages.com";

        private bool WindowLag { get; set; }

        public string BaseUrl { get; private set; } = "https://hub.images.com";
        public HttpClient Client;
        public CONT() {}
    }
}
