/*
 * Returns the localized text for a key from the merged language dictionary, or the key followed by
 * its arguments when that key is missing.
 */
using System.Linq;
using System.Windows;

namespace ModConflictDetector.Translation
{
    public class Translation
    {
        public static string GetInLine_string(string s, params object[] f)
        {
            // For example, the missing key "Err" with arguments 1 and "a" gives "Err: 1 | a".
            if (Application.Current.Resources.MergedDictionaries.Where(d => d.Source != null && d.Source.OriginalString.StartsWith("Resources/Languages/lang.")).First().Contains(s) == false)
                return s + ": " + string.Join(" | ", f);
            var resource = Application.Current.Resources[s].ToString().Replace("{nl}", "\n");
            return (f.Length==0)? resource: string.Format(resource, f);
        }
    }
}
