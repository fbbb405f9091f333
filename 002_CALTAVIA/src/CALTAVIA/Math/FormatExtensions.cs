using UnityEngine;

namespace CALTAVIA.Math
{
    public static class FormatExtensions
    {
        public static string Currency(this int value)
        {
            return NumberFormatter.Currency(value);
        }

        public static string Currency(this long value)
        {
            return NumberFormatter.Currency(value);
        }

        public static string Number(this int value)
        {
            return NumberFormatter.Number(value);
        }

        public static string Number(this long value)
        {
            return NumberFormatter.Number(value);
        }

        public static string BBCodeColorize(this string text, Color color)
        {
            Color32 c = color;
            return string.Format("[{0:x2}{1:x2}{2:x2}]{3}[-]", c.r, c.g, c.b, text);
        }
    }
}
