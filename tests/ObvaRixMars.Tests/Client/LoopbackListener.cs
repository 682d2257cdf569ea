/*
 * Tests set it to a fixed reply, point the client at Address, make a call and then read
 * LastRequest and LastBody. Status and Body can be changed between calls.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ObvaRix.Mars.Tests.Client
{
    /// <summary>
    /// A tiny HTTP server on loopback that answers every request with one status and body, and
    /// keeps the last request it got.
    /// </summary>
    public sealed class LoopbackListener : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public LoopbackListener(int status, string body = "")
        {
            // Port 0 lets the system pick a free port. The probe is stopped again so that
            // HttpListener can bind that same port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = "http://127.0.0.1:" + ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add(Address + "/");
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
            Status = status;
            Body = body;
        }

        public string Address { get; private set; }

        public int Status { get; set; }

        public string Body { get; set; }

        public HttpListenerRequest LastRequest { get; private set; }

        public string LastBody { get; private set; }

        private void OnRequest(IAsyncResult result)
        {
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(result);
                // The next wait is started before this request is handled, so a following request
                // is accepted while this one is still being answered.
                listener.BeginGetContext(OnRequest, null);
            }
            catch (Exception)
            {
                // After Dispose closes the listener, the pending wait ends with an exception, and
                // the callback just returns.
                return;
            }

            using (var reader = new StreamReader(context.Request.InputStream))
            {
                // The body is read fully before the reply is sent, so LastBody is complete once
                // the client has its response.
                LastBody = reader.ReadToEnd();
            }
            LastRequest = context.Request;
            context.Response.StatusCode = Status;
            var bytes = Encoding.UTF8.GetBytes(Body);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            // Close sends the status and body and ends this exchange. No content type is set.
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
