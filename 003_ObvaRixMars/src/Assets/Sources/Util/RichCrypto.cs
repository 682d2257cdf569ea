/*
 * MD5-hashes a list: each value becomes text via ToString, null as "empty", they are joined with
 * ", ", and the digest of the UTF-8 key returns as lowercase hex, so [1, null] hashes "1, empty".
 */
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Assets.Sources.Util
{
  public static class RichCrypto
  {
    public static string Md5(List<object> values)
    {
      string key = values.Select(v => v ?? "empty").AsString(v => v.ToString());

      byte[] data;
      using (var md5 = MD5.Create())
      {
        data = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
      }

      return data.ToHex();
    }
  }
}
