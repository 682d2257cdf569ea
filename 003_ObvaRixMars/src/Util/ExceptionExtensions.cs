/*
 * Builds a localized header and body for an error popup from an exception. Exceptions that are not
 * HttpException keep the generic text. For HttpException, a network error or no reachability takes
 * priority. Otherwise the status code picks server-unavailable text for 5xx or server-error text
 * for 4xx, and a failure id from the error body is appended to the header.
 */
using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Net.Http;

namespace ObvaRix.Mars.Util
{
    public static class ExceptionExtensions
    {
        public static Tuple<string, string> GetTextForPopup(this Exception exception, string message = null)
        {
            var header = _.GetString("An unexpected error occurred").ToUpper();
            var details = _.GetString("An unexpected error occurred in the app, try again later");
            
            if (exception is HttpException)
            {
                var e = (HttpException)exception;

                if (e.IsNetworkError || Application.internetReachability == NetworkReachability.NotReachable)
                {
                    header = _.GetString("Connection is lost").ToUpper();
                    details = _.GetString("A connection error occurred, check your Internet connection and try again");
                }
                else
                {
                    if (e.Code >= 500)
                    {
                        header = _.GetString("Server is unavailable").ToUpper();
                        details = _.GetString("Server is unavailable, try again later");
                    }
                    if (e.Code >= 400 && e.Code < 500)
                    {
                        header = _.GetString("Server error").ToUpper();
                        details = _.GetString("Server error occurred, try again later");
                    }

                    HttpErrorMessage errorMessage = e.GetErrorMessage();
                    if (errorMessage != null && errorMessage.FailureId != null)
                    {
                        header = String.Format("{0} ({1})", header, errorMessage.FailureId);

                    }
                    // Applies only on the non-network HTTP path. A null message leaves an empty
                    // first line. Codes below 400 keep the generic text but still get the message
                    // and any failure id.
                    details = String.Format("{0}\n{1}", message, details);
                }
            }

            return new Tuple<string, string>(header, details);
        }
    }
}
