/*
 * Stands in for the HTTP helper in tests: every GET or POST, plain or async, appends its verb,
 * URL, body and content type to Requests and returns Answer. A test can set the reply first and
 * inspect the calls afterwards. The async methods wrap the plain ones, so both record alike.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VELRINIX.Infrastructure.Common.Http;

namespace VELRINIX.PEIS.Tests.Support
{
    /// <summary>
    /// Test double of the HTTP helper: records each request and answers with the given body.
    /// </summary>
    public class RecordingHttpHelper : IHttpHelper
    {
        /// <summary>
        /// Returned unchanged by every call, so set it before the call under test.
        /// </summary>
        public string Answer { get; set; } = "null";

        public List<(string Verb, string Url, string Body, string ContentType)> Requests { get; } = new List<(string, string, string, string)>();

        public string HttpGet(string url)
        {
            // A GET has no body or content type, so both are recorded as null.
            Requests.Add(("GET", url, null, null));
            return Answer;
        }

        public Task<string> HttpGetAsync(string url)
        {
            // Returns an already completed task, so the request is recorded before this method
            // returns.
            return Task.FromResult(HttpGet(url));
        }

        public string HttpPost(string url, string postData, string contentType = HttpHelper.JsonContentType)
        {
            Requests.Add(("POST", url, postData, contentType));
            return Answer;
        }

        public Task<string> HttpPostAsync(string url, string postData, string contentType = HttpHelper.JsonContentType)
        {
            return Task.FromResult(HttpPost(url, postData, contentType));
        }
    }
}
