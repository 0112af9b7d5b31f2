/*
 * Converts boxed .NET primitives and strings to Java.Lang.Object through the binding's implicit
 * conversions, either one value at a time or lazily over a sequence.
 */
using Java.Lang;
using System;

// ReSharper disable once CheckNamespace
namespace Com.TorsaRex.Android.Utils
{
	public static class JavaConverter
	{
		public static Java.Lang.Object FromPrimitiveType(object value)
		{
			// Null passes through as a null Java object.
			if (value == null)
			{
				return null;
			}

			// Unboxing needs the exact boxed type, so each branch casts back to the type it just
			// tested.
			if (value is bool)
			{
				return (bool) value;
			}

			if (value is double)
			{
				return (double) value;
			}

			if (value is float)
			{
				return (float) value;
			}

			if (value is char)
			{
				return (char) value;
			}
			if (value is int)
			{
				return (int) value;
			}
			if (value is long)
			{
				return (long) value;
			}
			if (value is sbyte)
			{
				return (sbyte) value;
			}
			if (value is string)
			{
				return (string) value;
			}

			// Any other type, such as byte, short or decimal, is rejected.
			throw new InvalidCastException("Can't convert from " + value.GetType().FullName + " to " + typeof(Java.Lang.Object).FullName);
		}

		/// <summary>
		/// Lazy: an unsupported item throws only when enumeration reaches it.
		/// </summary>
		public static System.Collections.Generic.IEnumerable<Java.Lang.Object> CastFromPrimitiveToJava(this System.Collections.IEnumerable source)
		{
			foreach (var item in source)
			{
				yield return FromPrimitiveType(item);
			}
		}
	}

}
