/*
 * Base for typed WebAPI clients. Derived classes build a service base address from configured
 * server URLs plus a route, then call the Base* helpers with a method name. These send requests
 * through the injected IHttpHelper and deserialize the JSON reply into T, with an empty reply
 * giving default(T). Get and GetAll depend on FullService being set first.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Threading.Tasks;
using Newtonsoft.Json;
using VELRINIX.Infrastructure.Common.NLog;

namespace VELRINIX.Infrastructure.Common.Http
{
    /// <summary>
    /// 客户端服务基类：拼接 WebAPI 地址，发送请求，把应答 JSON 转为调用方要的类型
    /// 地址：{服务地址}/api/{服务名}/{方法名}（TJ 服务为 {服务地址}/TJ/api/...，体检接口为 {服务地址}/PEInterface/api/...）
    /// 异步方法不回到调用方的同步上下文（界面线程等待 .Result 时不会互相等待）
    /// </summary>
    public abstract class InterfaceBase
    {
        /// <summary>
        /// 无参数地址格式：{0} 服务完整地址，{1} 方法名
        /// </summary>
        protected const string NoParamStringFormat = "{0}{1}";

        protected InterfaceBase(IHttpHelper httpHelper, ILogUtil logUtil)
        {
            HttpHelper = httpHelper;
            LogUtil = logUtil;
        }

        protected IHttpHelper HttpHelper { get; }

        protected ILogUtil LogUtil { get; }

        /// <summary>
        /// 接口路由，{0} 为服务名
        /// </summary>
        protected string ApiRouted { get; set; } = "api/{0}/";

        /// <summary>
        /// 服务完整地址（以 / 结尾）
        /// </summary>
        protected string FullService { get; set; }

        /// <summary>
        /// 系统服务地址（配置项 SystemUrl）
        /// </summary>
        protected string SystemUrl => ConfigurationManager.AppSettings["SystemUrl"];

        /// <summary>
        /// 业务服务地址（配置项 BusinessApi，未配置时用 SystemUrl）
        /// </summary>
        protected string BusinessApi => ConfigurationManager.AppSettings["BusinessApi"] ?? SystemUrl;

        /// <summary>
        /// 体检接口服务地址（配置项 PEInterface，未配置时用 SystemUrl）
        /// </summary>
        protected string PEInterface => ConfigurationManager.AppSettings["PEInterface"] ?? SystemUrl;

        /// <summary>
        /// Joins a server URL and route with exactly one slash, e.g. url "X/" and route "api/Foo/"
        /// give "X/api/Foo/".
        /// </summary>
        protected string GetFullServiceName(string url, string apiRouted)
        {
            return JoinUrl(url, apiRouted);
        }

        protected string GetTJFullServiceName(string url, string apiRouted)
        {
            // Same join with "TJ/" put before the route, e.g. "X/TJ/api/Foo/".
            return JoinUrl(url, "TJ/" + apiRouted);
        }

        protected string GetPEInterfaceFullServiceName(string url, string apiRouted)
        {
            return JoinUrl(url, "PEInterface/" + apiRouted);
        }

        private static string JoinUrl(string url, string path)
        {
            // A null url yields a path starting with "/".
            return (url ?? string.Empty).TrimEnd('/') + "/" + path;
        }

        protected string ToJsonStr(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        protected T ToObj<T>(string json)
        {
            // A null or empty reply gives default(T) instead of a deserialization error.
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        private static string Query(string methodName, string paramName, object paramValue)
        {
            // Both name and value are percent-escaped and a null value becomes empty, e.g. ("Get",
            // "id", "a b") gives "Get?id=a%20b"; Convert.ToString formats numbers and dates with
            // the current culture.
            return methodName + "?" + Uri.EscapeDataString(paramName) + "=" + Uri.EscapeDataString(Convert.ToString(paramValue) ?? string.Empty);
        }

        protected T BaseGetInfoByNoParam<T>(string fullService, string methodName)
        {
            // The format just concatenates, so fullService must end with "/" for the method name
            // to form its own path segment.
            return ToObj<T>(HttpHelper.HttpGet(string.Format(NoParamStringFormat, fullService, methodName)));
        }

        protected async Task<T> BaseGetInfoByNoParamAsync<T>(string fullService, string methodName)
        {
            return ToObj<T>(await HttpHelper.HttpGetAsync(string.Format(NoParamStringFormat, fullService, methodName)).ConfigureAwait(false));
        }

        protected T BaseGetInfo<T>(string fullService, string methodName, string paramName, object paramValue)
        {
            return ToObj<T>(HttpHelper.HttpGet(fullService + Query(methodName, paramName, paramValue)));
        }

        protected async Task<T> BaseGetInfoAsync<T>(string fullService, string methodName, string paramName, object paramValue)
        {
            return ToObj<T>(await HttpHelper.HttpGetAsync(fullService + Query(methodName, paramName, paramValue)).ConfigureAwait(false));
        }

        protected T BasePostInfo<T>(string fullService, string methodName, string json)
        {
            // The body goes out with HttpHelper's default content type, application/json.
            return ToObj<T>(HttpHelper.HttpPost(string.Format(NoParamStringFormat, fullService, methodName), json));
        }

        protected async Task<T> BasePostInfoAsync<T>(string fullService, string methodName, string json)
        {
            return ToObj<T>(await HttpHelper.HttpPostAsync(string.Format(NoParamStringFormat, fullService, methodName), json).ConfigureAwait(false));
        }

        protected Task<T> BasePostInfoJsonAsync<T>(string fullService, string methodName, string json)
        {
            return BasePostInfoAsync<T>(fullService, methodName, json);
        }

        /// <summary>
        /// 按 id 取一条：GET {服务}/Get?id=
        /// </summary>
        protected T Get<T>(string id)
        {
            // Uses FullService, which the derived class must set before calling Get or GetAll.
            return BaseGetInfo<T>(FullService, "Get", "id", id);
        }

        /// <summary>
        /// 取全部：GET {服务}/GetAll
        /// </summary>
        protected List<T> GetAll<T>()
        {
            return BaseGetInfoByNoParam<List<T>>(FullService, "GetAll");
        }

        /// <summary>
        /// 以表单参数（name=value&amp;...）POST
        /// </summary>
        protected async Task<T> BasePostInfoByParamAsync<T>(string fullService, string methodName, string formParams)
        {
            // formParams is sent as is, so the caller must URL-encode names and values. The class
            // name is qualified because the HttpHelper property hides it here.
            return ToObj<T>(await HttpHelper.HttpPostAsync(string.Format(NoParamStringFormat, fullService, methodName), formParams, Http.HttpHelper.FormContentType).ConfigureAwait(false));
        }
    }
}
