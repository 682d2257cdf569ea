/*
 * Sends request descriptions to the meta endpoint and exposes the response as an observable. The
 * public path builds a UnityWebRequest with the endpoint from Servers as root URL and no locale.
 * Status 200, 202 and 304 count as success; anything else raises an HttpException carrying the
 * body and status. A second path runs a blocking HttpWebRequest via Observable.Start and returns
 * to the main thread, mapping failures to HttpException the same way. On both paths, errors can
 * optionally be logged to analytics and shown as a popup in the current scene.
 */
using System;
using System.Net;
using System.Text;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;
using Object = System.Object;
using RxSharedUIPresenter = ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;

namespace ObvaRix.Mars.Net.Http {
    public static partial class Executor {
        #region raw
        /// <summary>
        /// Yields a ResultWrapper on success; failures arrive through OnError as HttpException.
        /// </summary>
        public static IObservable<ResultWrapper> Execute(BaseHttpRequest request, bool errorWithPopup = true) {
            return ExecuteRawImpl(request, errorWithPopup);
        }
        #endregion raw

        #region conversion
        /// <summary>
        /// Deserializes the raw body into T. A parse failure reaches subscribers as an error
        /// without any popup, because the popup hook sits before this Select.
        /// </summary>
        public static IObservable<T> Execute<T>(this BaseHttpRequest request, bool errorWithPopup = true) where T : IJsonSerializable {
            return Execute(request, errorWithPopup).Select(
                wrapper => {
                    var result = Json.FromJson<T>(wrapper.Bytes);
                    return result;
                }
            );
        }
        #endregion conversion

        #region executors
        /// <summary>
        /// Sending starts here, when SendWebRequest is called, not at subscription. The Select runs
        /// once the operation completes.
        /// </summary>
        private static IObservable<ResultWrapper> ExecuteRawImpl(BaseHttpRequest request, bool errorWithPopup) {
            var req = request.ToUnityWebRequest(locale: null, rootUrl:Servers.Instance.MetaEndpoint);
            var result = req.SendWebRequest().AsObservable().Select(
                r => {
                    // A network error, or any status other than 200, 202 or 304, is a failure. The
                    // exception keeps the body text for GetErrorMessage, plus the raw bytes and
                    // the status code.
                    if (req.isNetworkError || !IsSuccess(req.responseCode)) {
                        var exception = new HttpException(req.error + " : " + req.downloadHandler.text, req.isNetworkError, req.downloadHandler.text) {
                            Bytes = req.downloadHandler.data,
                            Code = (int)req.responseCode
                        };
                        WxLogger.Warn(request.GetType().Name + ":" + req.responseCode + ":" + req.url + "\n" + request.GetDebugInfo()+":" + req.downloadHandler.text);
                        throw exception;
                    }

                    // Clone copies the body array before it goes to the wrapper, which also keeps
                    // the request itself.
                    var bytes = (byte[])req.downloadHandler.data.Clone();
                    var wrapper = new ResultWrapper(bytes, req);
                    return wrapper;
                }
            );
            
            // DoOnError shows the popup as a side effect; the error still reaches subscribers.
            if (errorWithPopup) {
                result = result.DoOnError(
                    ex => {
                        ShowErrorPopup(request, ex);
                    }
                );
            }

            return result;
        }
        /// <summary>
        /// Runs the blocking call in the background via Observable.Start, then moves the result to
        /// the main thread with ObserveOnMainThread.
        /// </summary>
        private static IObservable<ResultWrapper> ExecuteRawWebRequestImpl(BaseHttpRequest request, bool errorWithPopup) {
            var result =
                Observable.Start(() => {
                        var req = request.ToWebRequest(locale:null, rootUrl:Servers.Instance.MetaEndpoint);
                        try {
                            var rsp = (HttpWebResponse)req.GetResponse();
                            // A status that GetResponse returns without throwing but that is not
                            // 200, 202 or 304 becomes an HttpException with the body text.
                            if (rsp.StatusCode != HttpStatusCode.OK 
                                && rsp.StatusCode != HttpStatusCode.Accepted 
                                && rsp.StatusCode != HttpStatusCode.NotModified
                            ) {
                                var content = Encoding.UTF8.GetString(rsp.GetBytes());
                                var exception = new HttpException(content, false, content) {
                                    Code = (int)rsp.StatusCode, 
                                    Bytes = rsp.GetBytes()
                                };
                                WxLogger.Warn(request.GetType().Name + ":" + rsp.StatusCode + ":" + req.RequestUri + "\n" + request.GetDebugInfo()+":" + content);
                                throw exception;
                            } else {
                                var wrapper = new ResultWrapper(rsp.GetBytes(), null);
                                return wrapper;
                            }
                        } catch (WebException ex) {
                            // HttpWebRequest reports error statuses as WebException. When a
                            // response is present, it supplies the body and status code, and a 304
                            // arriving this way counts as success with an empty body.
                            var rsp = (HttpWebResponse) ex.Response;
                            var content = string.Empty;
                            var code = 0;
                            var bytes = new byte[0];
                            var status = ex.Status;
                            // unsafeVal, passed as the network-error flag, is true when no
                            // response arrived, except when name resolution failed.
                            var unsafeVal = rsp == null && status != WebExceptionStatus.NameResolutionFailure;
                            
                            if (rsp != null) {
                                    bytes = rsp.GetBytes(); 
                                    content = Encoding.UTF8.GetString(bytes);
                                    code = (int)rsp.StatusCode;
                                    if (rsp.StatusCode == HttpStatusCode.NotModified)
                                        return new ResultWrapper(new byte[0], null);
                                    
                            }
                            WxLogger.Warn(request.GetType().Name + ":" + code + ":" + req.RequestUri + "\n" + request.GetDebugInfo()+":" + content); 
                                throw new HttpException(ex.Message + " : " + content, unsafeVal, content) {
                                    Code = code,
                                    Bytes = bytes
                                };
                        } catch (HttpException) {
                            // Rethrown as is, so the generic handler below does not rewrap it.
                            throw;
                        } catch (Exception) {
                            // Any other failure becomes an HttpException with code 0, an empty
                            // body and the network-error flag set.
                            throw new HttpException(string.Empty, true, string.Empty) {
                                Code = 0, Bytes = new byte[0]
                            };
                        }
                    }
                ).ObserveOnMainThread();
            
            if (errorWithPopup) {
                result = result.DoOnError(
                    ex => {
                        ShowErrorPopup(request, ex);
                    }
                );
            }
            return result;
        }

        /// <summary>
        /// Logs the error with the request's debug info to analytics, then shows an error popup in
        /// the current scene with the first text upper-cased. Errors from the popup itself go to
        /// the error log.
        /// </summary>
        private static void ShowErrorPopup(BaseHttpRequest request, Exception ex) {
            AnalyticsWrapper.LogError(ex.Message, request.GetDebugInfo());
            var text = ex.GetTextForPopup(null);
            var sceneName = NavigationManager.Instance.CurrentWxScene;
            RxSharedUIPresenter.PopupObservable
                .ShowError(sceneName, text.Item1.ToUpper(), text.Item2)
                .Subscribe(_ => { }, WxLogger.Err);
        }

        #endregion executors
        #region helpers

        /// <summary>
        /// 200, 202 and 304 count as success, the same set the HttpWebRequest path accepts.
        /// </summary>
        private static bool IsSuccess(long httpCode) {
            return httpCode == (long)HttpStatusCode.OK || httpCode == 202L || httpCode == (long)HttpStatusCode.NotModified;
        }

        #endregion helpers
    }
}
