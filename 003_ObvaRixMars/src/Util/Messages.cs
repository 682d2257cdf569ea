/*
 * Holds the single translation catalog used by the _ helper. Initialize loads a gettext .mo file
 * from a Resources text asset named after the culture and builds a Catalog for that culture. If
 * the asset is missing or loading throws, an empty Catalog is used and the error is logged.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using NGettext;
using NGettext.Loaders;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
    public class Messages
    {
        private const string ResourceFmt = "Messages.{0}";

        private static Messages instance;

        private Messages(ICatalog catalog)
        {
            Catalog = catalog;
        }

        public static Messages UnsafeInstance(ICatalog catalog = null)
        {
            // The first call wins, and later catalogs are ignored. Initialize must therefore run
            // before any GetString lookup, or the first lookup fixes an empty Catalog for good.
            return instance ?? (instance = new Messages(catalog ?? new Catalog()));
        }

        public static Messages Initialize(CultureInfo info)
        {
            try
            {
                // Builds the resource name from the culture name with its first letter passed
                // through FirstToUpper.
                var resource = string.Format(ResourceFmt, info.Name.FirstToUpper());
                var ta = Resources.Load(resource) as TextAsset;
                if (null != ta)
                {
                    var ms = new MemoryStream(ta.bytes);
                    var loader = new MoLoader(ms, new MoFileParser(Encoding.UTF8, false));
                    var catalog = new Catalog(loader, info);
                    return UnsafeInstance(catalog);
                }
                var _Catalog = new Catalog();
                return UnsafeInstance(_Catalog);
            }
            catch (Exception e)
            {
                WxLogger.Err(e);
                var _Catalog = new Catalog();
                return UnsafeInstance(_Catalog);
            }
        }

        public ICatalog Catalog { get; private set; }

    }
}
