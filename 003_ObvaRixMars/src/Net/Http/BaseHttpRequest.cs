/*
 * Base for HTTP request descriptions that build either a UnityWebRequest or an HttpWebRequest from
 * attributes on the concrete class. The URL is the rootUrl argument or else the Root attribute,
 * followed by the Path pattern with PathVariables filled in, followed by a query string joined
 * from QueryVariables. Subclasses supply Method and may extend Headers, PathVariables and
 * QueryVariables. The locale passed to either builder is stored in a field that Headers reads, so
 * a builder must run first for Accept-Language to appear.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using JetBrains.Annotations;
using UnityEngine.Networking;
using ObvaRix.Mars.Net.Http.Attributes;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;
using Object = System.Object;

namespace ObvaRix.Mars.Net.Http {
    public abstract class BaseHttpRequest {
        public static class Methods {
            public const string Get = "GET";
            public const string Post = "POST";
            public const string Put = "PUT";
            public const string Delete = "DELETE";
        }

        private bool authorized;
        private bool secured;

        protected BaseHttpRequest() {
        }

        public virtual bool Authorized {
            get { return authorized; }
            [UsedImplicitly]
            protected set { authorized = value; }
        }

        public virtual bool Secured {
            get { return secured; }
            [UsedImplicitly]
            protected set { secured = value; }
        }
        /// <summary>
        /// Set by each builder call and read by Headers. It keeps its value after the call, so
        /// GetDebugInfo shows the last locale used.
        /// </summary>
        private string locale;
        
        /// <summary>
        /// Example: root R, pattern "items/{id}", PathVariables {id: 5} and QueryVariables {a: 1,
        /// b: 2} give R + "/items/5?a=1&amp;b=2".
        /// </summary>
        public virtual UnityWebRequest ToUnityWebRequest(string locale = null, string rootUrl = null){
            this.locale = locale;
            var urlString = string.IsNullOrEmpty(rootUrl) ? ExtractUrl() : rootUrl;
            var pathString = ExtractPath();
            var queryString = ExtractQuery();
            
            var requestString = urlString + pathString;
            if(!string.IsNullOrEmpty(queryString)){
                requestString += "?" + queryString;
            }
            // UnityWebRequest timeout is in seconds. The buffer handler keeps the whole response
            // body in memory for reading afterwards.
            var result = new UnityWebRequest(requestString, Method){
                downloadHandler = new DownloadHandlerBuffer(),
                timeout = 32,
            };
            var headers = Headers;
            if (headers != null && headers.Count > 0){
                foreach(var header in headers){
                    result.SetRequestHeader(header.Key, header.Value);
                }
            }
            
            return result;
        }

        /// <summary>
        /// Builds the URL the same way as ToUnityWebRequest, but for a blocking HttpWebRequest.
        /// </summary>
        public virtual HttpWebRequest ToWebRequest(string locale = null, string rootUrl = null) {
            this.locale = locale;
            var urlString = string.IsNullOrEmpty(rootUrl) ? ExtractUrl() : rootUrl;
            var pathString = ExtractPath();
            var queryString = ExtractQuery();
            
            var requestString = urlString + pathString;
            if(!string.IsNullOrEmpty(queryString)){
                requestString += "?" + queryString;
            }
            var result = (HttpWebRequest)WebRequest.Create(requestString);
            result.Method = this.Method;
            // Both HttpWebRequest timeouts are in milliseconds, so each is 8 seconds.
            result.Timeout = 8 * 1000;
            result.ReadWriteTimeout = 8 * 1000;

            var headers = Headers;
            if (headers != null && headers.Count > 0) {
                foreach (var header in headers) {
                    result.Headers[header.Key] = header.Value;
                }
            }
            
            return result;
        }
        protected abstract string Method { get; }
        /// <summary>
        /// Returns a new dictionary on each read, so subclasses can add entries to the base result
        /// without affecting other calls.
        /// </summary>
        protected virtual Dictionary<string, string> Headers {
            get {
                var result = new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(locale)) {
                    result.Add("Accept-Language", locale);
                }
                return result;
            }
        }
        /// <summary>
        /// Null by default; the extractors treat null and empty alike and add nothing.
        /// </summary>
        protected virtual Dictionary<string, string> PathVariables => null;
        protected virtual Dictionary<string, string> QueryVariables => null;

        /// <summary>
        /// The attribute lookup includes inherited attributes. Without a Root attribute, a request
        /// can only be built when a root URL is passed in.
        /// </summary>
        private string ExtractUrl() {
            var type = GetType();
            var path = type.GetCustomAttributes(typeof(RootAttribute), true);
            if (path.Length > 0 && path[0] is RootAttribute myAttribute) {
                var url = myAttribute.Url;
                return url;
            }
            throw new ArgumentException("class must contain " + typeof(RootAttribute).Name + " attribute");
        }

        /// <summary>
        /// Placeholders are replaced by plain text substitution, without escaping. A missing Path
        /// attribute yields an empty path, and a leading slash is added when absent. Example:
        /// "user/{id}" with id=7 gives "/user/7".
        /// </summary>
        private string ExtractPath() {
            var type = GetType();
            var path = type.GetCustomAttributes(typeof(PathAttribute), true);
            if (path.Length > 0 && path[0] is PathAttribute myAttribute) {
                var pathStr = myAttribute.Pattern;
                var queryVariable = PathVariables;
                var result = pathStr;
                if (queryVariable != null && queryVariable.Count > 0) {
                    result = queryVariable.Aggregate(
                        result,
                        (current, kv)
                        => current.Replace("{" + kv.Key + "}", kv.Value));
                }

                if (!result.StartsWith("/")) {
                    result = "/" + result;
                }
                return result;
            }
            return string.Empty;
        }
        /// <summary>
        /// Keys and values are joined as given, without URL encoding, in dictionary enumeration
        /// order, and the trailing '&amp;' is trimmed. Example: {a: 1, b: 2} gives "a=1&amp;b=2".
        /// </summary>
        private string ExtractQuery() {
            var qureryVariable = QueryVariables;
            var result = new StringBuilder();
            if (qureryVariable != null && qureryVariable.Count > 0) {
                foreach (var kv in qureryVariable) {
                    result.Append(kv.Key + "=" + kv.Value + "&");
                }
                return result.ToString().TrimEnd('&');
            }
            return string.Empty;
        }
        /// <summary>
        /// Method and path, then query lines, then header lines. QueryVariables and Headers are
        /// re-read on each access, and a locale set by an earlier build appears in the header
        /// lines.
        /// </summary>
        public virtual string GetDebugInfo() {
            var result = $"{Method}  {ExtractPath()}\n";
            {
                if (QueryVariables != null && QueryVariables.Count > 0) {
                    result += "\n";
                    result = QueryVariables.Aggregate(result, (current, queryVariable) => current + $"qw {queryVariable.Key} : {queryVariable.Value}\n");
                }

                if (Headers != null && Headers.Count > 0) {
                    result += "\n";
                    result = Headers.Aggregate(result, (current, header) => current + $"he {header.Key} : {header.Value}\n");
                }
            }
            result += "\n";
            return result;
        }
    }
}
