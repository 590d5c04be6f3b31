using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using MetadataExtractor;
using System.Net;
using System.Net.Http.Json;

namespace EldaTro.Shared {
  public partial class ESPUI : Singleton<ESPUI> {
    public CookieContainer Cookies;
    private const long MaxContentBufferSize = 256000;
    protected const string CultureCookieDomain = ".gettyimages.com";

    private int InvokeCnt;

    public string BaseUrl {
      get {
        // Client and its BaseAddress must be set before this is read, or it throws.
        return Client.BaseAddress.ToString();
      }
    }
    public HttpClient Client;

    public ESPUI() {
      _logger?.Verbose($"Starting new instance of ESP_Connector");

      InvokeCnt = Backend.Instance.InvokeCounter;
      DisplayVersionSummary();
      CreateHttpHandlers();
    }
    
    class UiData {
      private string _username;
      private Version _softVersion;
      private string _id;
      private int _type;
      private int _gSeq;
      private int _uSeq;
      private int _eSeq;
      private string _osVersion;
      private string _domain;
      private string _e240054;
      public string Username {
        set {
          _username = value;
        }
      }
      public Version SoftVersion {
        set {
          _softVersion = value;
        }
      }
      public string Id {
        set {
          _id = value;
        }
      }
      public int Type {
        set {
          _type = value;
        }
      }
      public int GSeq {
        set {
          _gSeq = value;
        }
      }
      public int USeq {
        set {
          _uSeq = value;
        }
      }
      public int ESeq {
        set {
          _eSeq = value;
        }
      }
      public string OsVersion {
        set {
          _osVersion = value;
        }
      }
      public string Domain {
        set {
          _domain = value;
        }
      }
      public string E240054 {
        set {
          _e240054 = value;
        }
      }
    }

    #region HTTP Support

    /// <summary>
    /// Helper function to cleanly send HTTP requests to a remote endpoint.
    /// </summary>
    /// <typeparam name="T">The model to deserialize the HTTP response INTO</typeparam>
    /// <param name="method">The HTTP verb</param>
    /// <param name="uri">The URI being requested</param>
    /// <param name="content">Optional content to send with the request, when applicable</param>
    /// <returns>An awaitable task with the deserialized return value from the HTTP response</returns>
    public Task<T> Invoke<T>(HttpMethod method, string uri, HttpContent content=null, CancellationToken cancellationToken=default, bool forceENLocale=false) where T : IESPUI_Response {
      // Every Invoke raises the shared counter and InvokeIntern lowers it in its finally block, so
      // a value above 1 means another request is still in flight. The count starts from Backend's
      // counter, not from zero.
      if (Interlocked.Increment(ref InvokeCnt) > 1) {
        Backend.Instance.Five9.LogError("Concurrent invokes occurred");
      }
      return InvokeIntern<T>(method, uri, content, cancellationToken, forceENLocale);
    }

    public async Task<T> InvokeIntern<T>(HttpMethod method, string uri, HttpContent content, CancellationToken cancellationToken, bool forceENLocale) where T : IESPUI_Response {
      try {
        var res = await SendUncheckedAsync(method, uri, content, cancellationToken).ConfigureAwait(false);
        if (res.StatusCode < HttpStatusCode.BadRequest) {
          res.EnsureSuccessStatusCode();
        }
        // The error body is read only for status 400 and above. It is parsed as ESP_Error and
        // thrown as ESP_RequestFailed instead of being deserialized as T.
        var error = res.StatusCode >= HttpStatusCode.BadRequest ? JsonSerializer.Deserialize<ESP_Error>(await res.Content.ReadAsStringAsync().ConfigureAwait(false)) : null;
        // A successful body is deserialized from raw bytes. System.Text.Json reads UTF-8 directly,
        // so no string is built first; the reply models' public fields are read too.
        return error != null ? throw new ESP_RequestFailed(error) : JsonSerializer.Deserialize<T>(await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false), Steward.Json);
      } finally {
        Interlocked.Decrement(ref InvokeCnt);
      }
    }

    private async Task<HttpResponseMessage> SendUncheckedAsync(HttpMethod method, string uri, HttpContent content, CancellationToken cancellationToken) {
      using (var req = new HttpRequestMessage(method, uri) { Content = content }) {
        return await Client.SendAsync(req, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);
      }
    }

    /// <summary>
    /// Helper variant of <see cref="PerformRequestAsync"/> but with less configuration options
    /// </summary>
    /// <param name="method">The HTTP verb to use: GET, POST etc. </param>
    /// <param name="uri">The address to send the HTTP request to</param>
    /// <returns></returns>
    public Task<HttpResponseMessage> CallAsync(HttpMethod method, string uri) {
      return PerformRequestAsync(method, uri, null, default, false);
    }

    /// <summary>
    /// Perform an HTTP request with more configurable options
    /// </summary>
    /// <param name="method">The HTTP verb to use: GET, POST etc. </param>
    /// <param name="uri">The address to send the HTTP request to</param>
    /// <param name="content">The content payload to send with the HTTP request</param>
    /// <param name="cancellationToken"><see cref="System.Threading.CancellationToken"/></param>
    /// <param name="forceENLocale">Force the EN culture header value to be sent with the request</param>
    /// <returns>The awaited value of the endpoint after it has completed processing the request.</returns>
    public async Task<HttpResponseMessage> PerformRequestAsync(HttpMethod method, string uri, HttpContent content=null, CancellationToken cancellationToken=default, bool forceENLocale=false) {
      // The request message is disposed when this block exits. The response is returned
      // undisposed, so the caller owns it and its content.
      using (var req = new HttpRequestMessage(method, uri) { Content = content }) {
        // ResponseContentRead buffers the whole body before the task completes, so later reads of
        // the content do not touch the network.
        var res = await Client.SendAsync(req, HttpCompletionOption.ResponseContentRead, cancellationToken).ConfigureAwait(false);

        // Any non-success status throws HttpRequestException here, before the response reaches the
        // caller.
        res.EnsureSuccessStatusCode();
      
        return res;
      }
    }
    #endregion
  }
}
