// Stand-in for UnityEngine.Networking (Unity engine): UnityWebRequest with its download and upload handlers. The
// request is real HTTP through HttpClient; its result is filled in, and the operation completes, on the player
// loop's main thread in the frame after the response arrived.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using UnityPlayer;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        private readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public UploadHandler uploadHandler { get; set; }

        /// <summary>Seconds; 0 waits for ever.</summary>
        public int timeout { get; set; }

        public long responseCode { get; private set; }

        public bool isNetworkError { get; private set; }

        public string error { get; private set; }

        public void SetRequestHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Calling this a second time on the same request sends it again in this stub, whereas
        /// Unity throws an InvalidOperationException once a request has been sent.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation(this);
            var message = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                message.Content.Headers.TryAddWithoutValidation("Content-Type",
                    uploadHandler.contentType ?? "application/octet-stream");
            }

            foreach (var header in headers)
            {
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            Send(message, operation);
            return operation;
        }

        private async void Send(HttpRequestMessage message, UnityWebRequestAsyncOperation operation)
        {
            long code = 0;
            byte[] body = null;
            string failure = null;
            string reason = null;
            using (var cancel = timeout > 0
                       ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout))
                       : new CancellationTokenSource())
            {
                try
                {
                    using (var response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                    {
                        code = (long) response.StatusCode;
                        reason = response.ReasonPhrase;
                        body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException)
                {
                    failure = "Request timeout";
                }
                catch (Exception e) when (e is HttpRequestException || e is InvalidOperationException)
                {
                    failure = "Cannot connect to destination host: " + e.Message;
                }
            }

            PlayerLoop.Post(() =>
            {
                isNetworkError = failure != null;
                responseCode = failure != null ? 0 : code;
                error = failure ?? (code >= 400 ? "HTTP/1.1 " + code + " " + reason : null);
                if (downloadHandler != null)
                {
                    downloadHandler.data = failure != null ? new byte[0] : body;
                }

                operation.Complete();
            });
        }

        /// <summary>
        /// Dispose does nothing in this stub, while Unity releases the request and by default
        /// disposes its attached download and upload handlers as well.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest webRequest)
        {
            this.webRequest = webRequest;
        }

        public UnityWebRequest webRequest { get; private set; }
    }

    public class DownloadHandler : IDisposable
    {
        public byte[] data { get; internal set; }

        public string text
        {
            // The bytes are always decoded as UTF-8 in this stub, whereas Unity takes the charset
            // from the response's Content-Type header when there is one.
            get { return data == null ? null : Encoding.UTF8.GetString(data); }
        }

        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }

        public string contentType { get; set; }

        public void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
