// Stand-in for the Android platform as Xamarin exposes it: Java.Lang.String.Format, Java's
// java.util.Formatter syntax (%[index$][flags][width][.precision]conversion) as Android formats
// resource strings, with the US-style number format.
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace Java.Lang
{
    public sealed partial class String
    {
        /// <summary>
        /// Flags ' ', '(', '#' and '&lt;' match but do nothing below; in Java they put a space
        /// before positives, bracket negatives, pick the alternate form and reuse the previous
        /// argument.
        /// </summary>
        static readonly Regex Spec = new Regex(@"%(\d+\$)?([-#+ 0,(<]*)(\d+)?(\.\d+)?([a-zA-Z%])");

        public static string Format(string format, params Object[] args)
        {
            var culture = CultureInfo.InvariantCulture;
            int next = 0;
            return Spec.Replace(format, m =>
            {
                char conv = m.Groups[5].Value[0];
                if (conv == '%')
                    return "%";
                if (conv == 'n')
                    return "\n";
                string flags = m.Groups[2].Value;
                int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value.TrimEnd('$')) - 1 : next++;
                if (args == null || index >= args.Length)
                    throw new IllegalArgumentException("MissingFormatArgumentException: Format specifier '" + m.Value + "'");
                object arg = Object.Unwrap(args[index]);
                int precision = m.Groups[4].Success ? int.Parse(m.Groups[4].Value.Substring(1)) : -1;
                string s;
                switch (char.ToLowerInvariant(conv))
                {
                    case 'd':
                        if (!(arg is int || arg is long || arg is sbyte || arg is short || arg is byte))
                            throw new IllegalArgumentException("IllegalFormatConversionException: d != " + JavaTypeName(arg));
                        s = Convert.ToInt64(arg).ToString(flags.Contains(",") ? "#,0" : "0", culture);
                        break;
                    // A negative int is widened to long, giving 16 hex digits; Java gives an int 8
                    // (ffffffff for -1).
                    case 'x':
                        s = Convert.ToInt64(arg).ToString("x", culture);
                        break;
                    case 'f':
                    case 'e':
                    case 'g':
                        if (!(arg is double || arg is float || arg is decimal))
                            throw new IllegalArgumentException("IllegalFormatConversionException: " + conv + " != " + JavaTypeName(arg));
                        double d = Convert.ToDouble(arg);
                        int p = precision < 0 ? 6 : precision;
                        // Exponents get three digits here (1.000000e+000) where Java prints two,
                        // and %g is formatted as %f instead of in Java's general form.
                        s = char.ToLowerInvariant(conv) == 'e' ? d.ToString((conv == 'E' ? "E" : "e") + p, culture)
                            : d.ToString((flags.Contains(",") ? "#,0." : "0.") + new string('0', p), culture).TrimEnd('.');
                        break;
                    // An int gives its number here; Java prints the character with that code
                    // point.
                    case 'c':
                        s = Convert.ToString(arg, culture);
                        break;
                    case 'b':
                        s = arg == null ? "false" : arg is bool ? ((bool)arg ? "true" : "false") : "true";
                        break;
                    default:
                        s = ToJavaString(arg);
                        if (precision >= 0 && s.Length > precision)
                            s = s.Substring(0, precision);
                        break;
                }
                if (flags.Contains("+") && "df".IndexOf(char.ToLowerInvariant(conv)) >= 0 && !s.StartsWith("-"))
                    s = "+" + s;
                if (char.IsUpper(conv))
                    s = s.ToUpperInvariant();
                if (m.Groups[3].Success)
                {
                    int width = int.Parse(m.Groups[3].Value);
                    if (flags.Contains("-"))
                        s = s.PadRight(width);
                    else if (flags.Contains("0"))
                        s = s.StartsWith("-") ? "-" + s.Substring(1).PadLeft(width - 1, '0') : s.PadLeft(width, '0');
                    else
                        s = s.PadLeft(width);
                }
                return s;
            });
        }

        static string JavaTypeName(object arg)
        {
            return arg == null ? "null" : arg is double ? "java.lang.Double" : arg is float ? "java.lang.Float" : arg is string ? "java.lang.String" : arg.GetType().Name;
        }

        /// <summary>A value as Java's toString would print it (1.0 for a whole double, true/false).</summary>
        internal static string ToJavaString(object arg)
        {
            if (arg == null)
                return "null";
            if (arg is bool)
                return (bool)arg ? "true" : "false";
            if (arg is double || arg is float)
            {
                double d = Convert.ToDouble(arg);
                if (double.IsNaN(d)) return "NaN";
                if (double.IsInfinity(d)) return d > 0 ? "Infinity" : "-Infinity";
                double a = Math.Abs(d);
                if (a != 0 && (a < 1e-3 || a >= 1e7))
                    return d.ToString("0.0################E0", CultureInfo.InvariantCulture);
                var s = arg is float ? ((float)arg).ToString("R", CultureInfo.InvariantCulture) : d.ToString("R", CultureInfo.InvariantCulture);
                return s.Contains(".") ? s : s + ".0";
            }
            return Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
    }
}
