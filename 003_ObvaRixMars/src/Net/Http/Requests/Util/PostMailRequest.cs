/*
 * Sends a mail with a JSON POST whose body is the Mail serialized by AsJson at construction.
 * Unlike the other requests here, it carries a Root attribute naming its own host and derives from
 * PayloadHttpRequest.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Util;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Util
{
    [Root("https://api.sendgrid.com")]
    [Path("/v3/mail/send")]
    public class PostMailRequest : PayloadHttpRequest
    {
        public PostMailRequest(Mail mail) : base(mail.AsJson())
        {
        }

        protected override Dictionary<string, string> Headers
        {
            get
            {
                // Builds a new header dictionary with a bearer Authorization entry on every read
                // of Headers.
                var headers = new Dictionary<string, string>();
                headers.Add("Authorization", "Bearer <SENDGRID_API_KEY>");
                return headers;
            }
        }

        protected override string Method
        {
            get { return "POST"; }
        }

        protected override string MimeType
        {
            get { return "application/json"; }
        }
    }
}
