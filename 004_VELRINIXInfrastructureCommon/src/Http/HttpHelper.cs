/*
 * Sends GET and POST requests through one shared HttpClient and returns the response body as a
 * string. Synchronous methods block on their async counterparts. A non-success status code throws
 * instead of returning a body.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace VELRINIX.Infrastructure.Common.Http
{
    /// <summary>
    /// HTTP 请求帮助类
    /// </summary>
    public class HttpHelper : IHttpHelper
    {
        /// <summary>
        /// JSON 正文
        /// </summary>
        public const string JsonContentType = "application/json";

        /// <summary>
        /// 表单参数正文
        /// </summary>
        public const string FormContentType = "application/x-www-form-urlencoded";

        /// <summary>
        /// Static, so every instance shares one client and its connection pool; a request that runs
        /// past 100 seconds fails with TaskCanceledException.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient { Timeout = TimeSpan.FromSeconds(100) };

        public string HttpGet(string url)
        {
            // GetAwaiter().GetResult() rethrows the original exception rather than an
            // AggregateException. Because the async methods use ConfigureAwait(false), blocking
            // here on a UI thread does not deadlock.
            return HttpGetAsync(url).GetAwaiter().GetResult();
        }

        public async Task<string> HttpGetAsync(string url)
        {
            using (var response = await Client.GetAsync(url).ConfigureAwait(false))
            {
                // Any non-2xx status throws HttpRequestException before the body is read.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }

        public string HttpPost(string url, string postData, string contentType = JsonContentType)
        {
            return HttpPostAsync(url, postData, contentType).GetAwaiter().GetResult();
        }

        public async Task<string> HttpPostAsync(string url, string postData, string contentType = JsonContentType)
        {
            // A null postData is sent as an empty body; the content type gets a UTF-8 charset.
            using (var content = new StringContent(postData ?? string.Empty, Encoding.UTF8, contentType))
            using (var response = await Client.PostAsync(url, content).ConfigureAwait(false))
            {
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }
}
