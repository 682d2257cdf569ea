/*
 * Class-level attribute holding one model Type, set on request classes alongside their Path.
 */
using System;

namespace ObvaRix.Mars.Net.Http.Attributes {
    [AttributeUsage(AttributeTargets.Class)]
    public class EmitsAttribute : Attribute {
        public readonly Type Model;

        public EmitsAttribute(Type model) {
            Model = model;
        }
    }
}
