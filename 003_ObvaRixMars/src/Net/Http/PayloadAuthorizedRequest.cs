/*
 * Authorized request that also sends a body, given as bytes or as a string encoded to UTF-8.
 * Constructors without an account use the parameterless base constructor, which takes the current
 * account. The Unity builder attaches the body with its MIME type only when the body is non-empty.
 * The HttpWebRequest builder always sets the content type and writes any body to the request
 * stream while building.
 */
using System;
using UnityEngine.Networking;
using System.Net;
using System.Text;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Util;
using Account = ObvaRix.Mars.Accounts.Account;

namespace ObvaRix.Mars.Net.Http {
    public abstract class PayloadAuthorizedRequest : BaseAuthorizedRequest {
        private readonly byte[] payload;

        protected PayloadAuthorizedRequest(byte[] payloadBytes) {
            payload = payloadBytes;
        }
        protected PayloadAuthorizedRequest(string payloadJson) {
            payload = Encoding.UTF8.GetBytes(payloadJson);
        }
        protected PayloadAuthorizedRequest(byte[] payload, Account account) : base(account) {
            this.payload = payload;
        }
        protected PayloadAuthorizedRequest(string payloadJson, Account account) : base(account) {
            payload = Encoding.UTF8.GetBytes(payloadJson);
        }
        protected virtual string MimeType => "application/octet-stream";

        public override UnityWebRequest ToUnityWebRequest(string locale = null, string rootUrl = null){
            var result = base.ToUnityWebRequest(locale, rootUrl);
            if (payload != null && payload.Length > 0) {
                result.uploadHandler = 
                    new UploadHandlerRaw(payload) {
                        contentType = MimeType,
                    };
            }
            return result;
        }

        public override HttpWebRequest ToWebRequest(string locale = null, string forceRoot = null) {
            var result = base.ToWebRequest(locale, forceRoot);
            result.ContentType = MimeType;
            if (payload != null && payload.Length > 0) {
                result.ContentLength = payload.Length;
                // The body is written during building. A failure while writing is logged, and the
                // request is returned anyway.
                try {
                    var strm = result.GetRequestStream();
                    strm.Write(payload, 0, payload.Length);
                    strm.Close();
                }
                catch (Exception e) {
                    WxLogger.Err(e);
                }
            }
            return result;
        }

        /// <summary>
        /// Debug output appends the body decoded as UTF-8, or nothing when the body is null.
        /// </summary>
        public override string GetDebugInfo() {
            var result = base.GetDebugInfo();
            result += "\n Payload:\n" + (payload != null ? Encoding.UTF8.GetString(payload) : string.Empty) + "\n";
            return result;
        }
    }
}
