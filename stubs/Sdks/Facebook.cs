// Stand-in for the Facebook SDK (Facebook.Unity): the SDK is initialised and nobody is ever logged in; a login
// reports an error, a graph call reports "not logged in".
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }

        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public class AccessToken
    {
        /// <summary>Null: nobody is logged in.</summary>
        public static AccessToken CurrentAccessToken
        {
            get { return null; }
        }

        public string TokenString { get; private set; }
    }

    public static class FB
    {
        public static bool IsInitialized
        {
            // Always true here, even without FB.Init, whereas the SDK reports false until FB.Init
            // has finished.
            get { return true; }
        }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions,
            FacebookDelegate<ILoginResult> callback)
        {
            // The callback runs at once, before this method returns, whereas the SDK answers only
            // after its login dialog closes.
            callback(new Result("Facebook login is not available"));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback,
            IDictionary<string, string> formData)
        {
            // The query, method and form data are ignored here, whereas the SDK sends them as a
            // Graph API request and answers later.
            callback(new Result("Not logged in"));
        }

        private sealed class Result : ILoginResult, IGraphResult
        {
            public Result(string error)
            {
                Error = error;
            }

            public string Error { get; private set; }

            public IDictionary<string, object> ResultDictionary
            {
                get { return new Dictionary<string, object>(); }
            }
        }
    }
}
