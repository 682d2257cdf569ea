/*
 * Requests /player/config for a given account with an authorized GET, and declares ConfigDataDef
 * as the response. Every request asks for cache-control: no-cache. When a hash is known, the
 * request also sends it in an if-match header.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Players;
using ObvaRix.Mars.Net.Http.Attributes;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Net.Http.Requests.Players
{
    [Path("/player/config"), Emits(typeof(ConfigDataDef))]
    public class GetPlayerConfig : BaseAuthorizedRequest
    {
        const string CacheControl    = "cache-control";
        const string IfMatch         = "if-match";
        const string CacheControlValue = "no-cache";
        
        readonly string hash;

        public GetPlayerConfig(Account account, string hash) : base(account)
        {
            this.hash = hash;
        }

        protected override string Method => "GET";

        protected override Dictionary<string, string> Headers
        {
            get
            {
                // Entries are added to the dictionary the base returns, so a key already present
                // there, such as cache-control, makes Add throw ArgumentException.
                var headers = base.Headers;
                
                headers.Add(CacheControl, CacheControlValue);

                // A hash for which IsNullOrEmpty is true sends no if-match header at all.
                if (!hash.IsNullOrEmpty())
                {
                    headers.Add(IfMatch, hash);
                }
                
                return headers;
            }
        }
    }
}
