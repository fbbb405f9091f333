// Stand-in for the Java class java.util.Locale: the default locale is the current culture; its country is the
// culture's region ("" when the culture names none, as Java answers).
using System;
using System.Globalization;

namespace Java.java.util
{
    public class Locale
    {
        private readonly CultureInfo culture;

        private Locale(CultureInfo culture) { this.culture = culture; }

        public static Locale getDefault() { return new Locale(CultureInfo.CurrentCulture); }

        public string getCountry()
        {
            try
            {
                return culture.IsNeutralCulture || culture.Name == "" ? "" : new RegionInfo(culture.Name).TwoLetterISORegionName;
            }
            catch (ArgumentException)
            {
                return "";
            }
        }
    }
}
