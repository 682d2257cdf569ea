/*
 * Request without authorization that sends a body, given directly or as a UTF-8 encoded string,
 * with a MIME type subclasses can override. Both builders are extended the same way as in the
 * authorized payload request. The difference is that exceptions while writing the body to an
 * HttpWebRequest are not caught here.
 */
using UnityEngine.Networking;
using System.Net;
using System.Text;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Net.Http {
    public abstract class PayloadHttpRequest : BaseHttpRequest {
        /// <summary>
        /// Content-type constants; other request classes also pick from these.
        /// </summary>
        public static class MimeTypes {
            public const string Default = "application/octet-stream";
            public const string Json = "application/json";
            public const string TextPlain = "text/plain";
        }

        private readonly byte[] payload;

        protected PayloadHttpRequest(byte[] payload) {
            this.payload = payload;
        }
        protected PayloadHttpRequest(string payloadJson) {
            payload = Encoding.UTF8.GetBytes(payloadJson);
        }
        protected virtual string MimeType => "application/octet-stream";

        /// <summary>
        /// A null or empty body attaches no upload handler.
        /// </summary>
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
        /// <summary>
        /// The content type is set even without a body, and any body is written to the request
        /// stream during building.
        /// </summary>
        public override HttpWebRequest ToWebRequest(string locale = null, string forceRoot = null) {
            var result = base.ToWebRequest(locale, forceRoot);
            result.ContentType = MimeType;
            if (payload != null && payload.Length > 0) {
                result.ContentLength = payload.Length;
                var strm = result.GetRequestStream();
                strm.Write(payload, 0, payload.Length);
                strm.Close();
            }
            return result;
        }

        public override string GetDebugInfo() {
            return base.GetDebugInfo() + "\nPayload:\n" + (payload != null ? Encoding.UTF8.GetString(payload) : string.Empty) + "\n";
        }
    }
}
