/*
 * Class-level attribute holding the base URL that BaseHttpRequest falls back to without an
 * explicit root.
 */
using System;
using JetBrains.Annotations;

namespace ObvaRix.Mars.Net.Http.Attributes {
    [AttributeUsage(AttributeTargets.Class)]
    public class RootAttribute : Attribute {
        public readonly string Url;
        
        public RootAttribute(string url) {
            Url = url;
        }
    }
}
