using System.Globalization;

namespace Win32.Instruments
{
    public static class NativeSystemParameters
    {
        /// <summary>
        /// Язык, с которым установлена система.
        /// </summary>
        public static CultureInfo SystemDefaultCultureInfo => CultureInfo.InstalledUICulture;
    }
}
