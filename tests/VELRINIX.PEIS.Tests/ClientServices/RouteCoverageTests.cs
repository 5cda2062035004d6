/*
 * Calls every public method declared directly on every non-abstract type assignable to
 * InterfaceBase in RegisterInterface's assembly. Each service is resolved from a SimpleIoc
 * container whose HTTP helper records every request. Sample builds the arguments from the
 * parameter types, and exceptions from the services are swallowed, so only CheckingHttpHelper's
 * records decide the outcome. The fact passes only if no request failed with an
 * HttpRequestException and at least 240 distinct paths answered.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Ioc;
using VELRINIX.Infrastructure.Common.Http;
using VELRINIX.Infrastructure.Common.NLog;
using VELRINIX.PEIS.ClientInfrastructure.Extensions;
using VELRINIX.PEIS.Tests.Support;
using Xunit;

namespace VELRINIX.PEIS.Tests.ClientServices
{
    [Collection("AppSettings")]
    public class RouteCoverageTests : IClassFixture<ServerFixture>
    {
        private readonly ServerFixture _server;

        public RouteCoverageTests(ServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// Every client service, taken from the container as RegisterInterface registers it, calls only routes that the stand-in serves.
        /// </summary>
        [Fact]
        public async Task EveryMethodOfEveryRegisteredClientService_IsServed()
        {
            // Set inside the fact rather than a constructor, just before the container is built.
            AppSettings.Set("SystemUrl", _server.Url);
            // A fresh container keeps these registrations, including the recording helper, out of
            // every other test.
            var ioc = new SimpleIoc();
            ioc.Register<IHttpHelper, CheckingHttpHelper>();
            ioc.Register<ILogUtil, NlogUtil>();
            RegisterInterface.RegisterInterfaceHandle(ioc);
            // Types are found by reflection, not taken from the container. Resolution below runs
            // outside the try block, so a type the container cannot build fails the fact.
            var serviceTypes = typeof(RegisterInterface).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(InterfaceBase).IsAssignableFrom(t)).ToList();

            foreach (var type in serviceTypes)
            {
                // The generic GetInstanceWithoutCaching is closed over a type known only at run
                // time; each call yields a new instance.
                var service = typeof(SimpleIoc).GetMethod(nameof(SimpleIoc.GetInstanceWithoutCaching)).MakeGenericMethod(type).Invoke(ioc, null);
                // The DeclaringType filter skips inherited members, including those from
                // InterfaceBase and object.
                foreach (var method in type.GetMethods().Where(m => m.DeclaringType == type))
                {
                    try
                    {
                        // A synchronous method's exception arrives wrapped by Invoke; an async
                        // method's fault surfaces at the await. The catch below absorbs both.
                        var result = method.Invoke(service, method.GetParameters().Select(p => Sample(p.ParameterType)).ToArray());
                        // Awaiting a returned Task lets each request finish before the next method
                        // starts; other results are ignored.
                        if (result is Task task)
                        {
                            await task;
                        }
                    }
                    catch (Exception)
                    {
                        // the services' own error handling; what counts is what the server answered
                    }
                }
            }

            Assert.Empty(CheckingHttpHelper.Failures);
            // The message reports the actual count of distinct paths when the assertion fails.
            Assert.True(CheckingHttpHelper.Served.Count >= 240, CheckingHttpHelper.Served.Count + " routes served");
        }

        /// <summary>
        /// Supplies one argument per parameter type. Value types get 1 through Convert.ChangeType;
        /// a type it cannot convert throws inside the caller's try, so that method is skipped.
        /// </summary>
        private static object Sample(Type type)
        {
            if (type == typeof(string)) return "1";
            if (type == typeof(DateTime)) return DateTime.Now;
            if (type.IsValueType) return Convert.ChangeType(1, type);
            // A generic enumerable parameter, such as IEnumerable<string>, receives a List of its
            // first type argument holding one sample element, here "1".
            if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(type.GetGenericArguments()[0]));
                list.Add(Sample(type.GetGenericArguments()[0]));
                return list;
            }
            // Any other type gets an instance from its parameterless constructor, or null if it
            // has none.
            return type.GetConstructor(Type.EmptyTypes)?.Invoke(null);
        }

        /// <summary>
        /// Forwards every request to a real HttpHelper, recording its outcome.
        /// </summary>
        private sealed class CheckingHttpHelper : IHttpHelper
        {
            private readonly HttpHelper _inner = new HttpHelper();

            /// <summary>
            /// Both collections are static, so they gather results from every service instance the
            /// container creates during the fact.
            /// </summary>
            public static List<string> Failures { get; } = new List<string>();

            public static HashSet<string> Served { get; } = new HashSet<string>();

            /// <summary>
            /// The synchronous forms go through the async ones, so they are recorded too.
            /// </summary>
            public string HttpGet(string url) => HttpGetAsync(url).GetAwaiter().GetResult();

            public Task<string> HttpGetAsync(string url) => Check(url, () => _inner.HttpGetAsync(url));

            public string HttpPost(string url, string postData, string contentType = HttpHelper.JsonContentType) => HttpPostAsync(url, postData, contentType).GetAwaiter().GetResult();

            public Task<string> HttpPostAsync(string url, string postData, string contentType = HttpHelper.JsonContentType) => Check(url, () => _inner.HttpPostAsync(url, postData, contentType));

            /// <summary>
            /// On success the path without its query string is added, so "api/x?id=1" and
            /// "api/x?id=2" count once as "api/x". On an HttpRequestException the full URL and
            /// status code are logged, then the exception is rethrown so the service sees the same
            /// failure. The locks guard the shared collections.
            /// </summary>
            private static async Task<string> Check(string url, Func<Task<string>> send)
            {
                try
                {
                    var answer = await send();
                    lock (Served)
                    {
                        Served.Add(url.Split('?')[0]);
                    }
                    return answer;
                }
                catch (HttpRequestException e)
                {
                    lock (Failures)
                    {
                        Failures.Add(url + " " + e.StatusCode);
                    }
                    throw;
                }
            }
        }
    }
}
