using System.Threading.Tasks;

namespace VELRINIX.Infrastructure.Common.Http
{
    /// <summary>
    /// HTTP 请求帮助接口
    /// </summary>
    public interface IHttpHelper
    {
        /// <summary>
        /// GET 请求，返回应答正文
        /// </summary>
        string HttpGet(string url);

        /// <summary>
        /// GET 请求（异步），返回应答正文
        /// </summary>
        Task<string> HttpGetAsync(string url);

        /// <summary>
        /// POST 请求，返回应答正文
        /// </summary>
        string HttpPost(string url, string postData, string contentType = HttpHelper.JsonContentType);

        /// <summary>
        /// POST 请求（异步），返回应答正文
        /// </summary>
        Task<string> HttpPostAsync(string url, string postData, string contentType = HttpHelper.JsonContentType);
    }
}
