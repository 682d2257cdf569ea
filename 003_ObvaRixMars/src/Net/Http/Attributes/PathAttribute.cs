/*
 * Class-level attribute holding a request's path pattern; BaseHttpRequest reads it and fills
 * {name} placeholders.
 */
using System;
using JetBrains.Annotations;

namespace ObvaRix.Mars.Net.Http.Attributes {
	[AttributeUsage(AttributeTargets.Class)]
	public class PathAttribute : Attribute {
		public readonly string Pattern;

		public PathAttribute(string pattern) {
			Pattern = pattern;
		}
	}
}
