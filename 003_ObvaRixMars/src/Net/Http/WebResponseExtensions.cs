/*
 * Reads a web response's whole body into a byte array and disposes the response stream afterwards.
 */
using System.IO;
using System.Net;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Net.Http {
    internal static class WebResponseExtensions {
        public static byte[] GetBytes(this WebResponse res) {
            using (Stream stream = res.GetResponseStream()) {
                return InputOutput.ToArray(stream, 16384);
            }
        }
    }
}
