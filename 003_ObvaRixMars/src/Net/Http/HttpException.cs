/*
 * Exception for failed HTTP calls, carrying the status code, raw body bytes, a text field and a
 * network-error flag. The executors fill the text field with the response body. CastUnsafe and
 * GetCode convert any exception: an HttpException passes through, a WebException is rebuilt from
 * its response, and anything else gives null and code 0. GetErrorMessage parses the stored text as
 * an HttpErrorMessage.
 */
using System;
using System.Net;
using UnityEngine.Networking;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Net.Http {
    public class HttpException : Exception {
        public readonly string HeaderText;
        public readonly bool IsNetworkError;

        public byte[] Bytes { get; set; }
        public int Code { get; set; }

        public HttpException(string message, bool isNetworkError, string headerText) : base(message) {
            IsNetworkError = isNetworkError;
            HeaderText = headerText;
        }
        public static bool IsHttpException(Exception ex) {
            return ex is HttpException;
        }
        public static HttpException CastUnsafe(Exception ex) {
            var cast = ex as HttpException;
            if (cast != null) {
                return cast;
            }
            {
#pragma warning disable 618
                var webException = ex as WebException;
                if (webException != null) {
                    var rsp = (HttpWebResponse)webException.Response;
                    // Reads the whole response body into Bytes. The rebuilt exception has no text
                    // and its network-error flag is off.
                    var bytes = InputOutput.ToArray(rsp.GetResponseStream(), 16384);
                    var result = new HttpException(webException.Message, false, null) {
                        Bytes = bytes,
                        Code = (int)rsp.StatusCode,
                    };
                    return result;
                }
#pragma warning restore 618
            }
            return null;
        }

        public static int GetCode(Exception ex) {
            var cast = CastUnsafe(ex);
            return cast != null ? cast.Code : 0;
        }
        
        /// <summary>
        /// Returns null and logs a warning when the text does not parse.
        /// </summary>
        public HttpErrorMessage GetErrorMessage() {
            HttpErrorMessage result = null;
            try {
                result = Json.FromJson<HttpErrorMessage>(HeaderText);
            } catch (Exception) {
                WxLogger.Warn($"Cant serealize header to HttpErrorMessage: '{HeaderText}'");
            }
            return result;
        }
    }
}
