/*
 * Pairs the raw response body with the UnityWebRequest that produced it, so callers can test it
 * for emptiness and log it.
 */
using System.Text;
using UnityEngine.Networking;

namespace ObvaRix.Mars.Net.Http
{
    public class ResultWrapper
    {
        private readonly byte[] bytes;
        private readonly UnityWebRequest response;

        public ResultWrapper(byte[] bytes, UnityWebRequest response)
        {
            this.bytes = bytes;
            this.response = response;
        }

        public byte[] Bytes
        {
            get { return bytes; }
        }

        public UnityWebRequest Response
        {
            get { return response; }
        }

        public bool IsEmpty()
        {
            // A null array and a zero-length array both count as empty.
            return bytes == null || bytes.Length == 0;
        }

        public override string ToString()
        {
            // With code 404 this gives "(404) [url] " followed by the body as UTF-8 text. With no
            // response the text starts with "Header is null".
            var prefixString = (response != null) ? "(" + response.responseCode + ") [" + response.url + "]" : "Header is null";
            var resultString = (bytes == null || bytes.Length == 0) ? string.Empty : Encoding.UTF8.GetString(bytes);
            return prefixString + " " + resultString;
        }
    }
}
