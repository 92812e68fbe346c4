/*
 * Convert reads the text line by line, keeping the last Priority value in force, and turns each
 * PackedFile path into a ResourceCFG. ConvertBack writes the items in collection order and adds a
 * Priority line only when an item's priority differs from the one before it. The round trip is not
 * exact: lines come back with CRLF endings, and folder segments after the first that are not * are
 * dropped.
 */
using FENLAVIA.Extensions.System.Collections.ObjectModel;
using ModConflictDetector.Model;
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ModConflictDetector.Converters
{
    /// <summary>
    /// Текст Resource.cfg в перечень записей ResourceCFG и обратно. Строка "Priority N" задает
    /// приоритет следующих строк "PackedFile шаблон"; прочие строки не переносятся. Вызывается
    /// напрямую из CfgEditorViewModel.
    /// </summary>
    public class CfgConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var list = new TrulyObservableCollection<ResourceCFG>();
            int priority = 0;
            // A null value yields an empty collection; splitting on newline leaves a trailing
            // carriage return, which Trim removes.
            foreach (var raw in ((string)value ?? string.Empty).Split('\n'))
            {
                var parts = raw.Trim().Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                // Blank lines, and a keyword with nothing after it, are skipped.
                if (parts.Length < 2) continue;
                if (parts[0].Equals("Priority", StringComparison.OrdinalIgnoreCase))
                {
                    // A value that does not parse sets priority to 0 for the lines that follow,
                    // since TryParse writes 0 on failure.
                    int.TryParse(parts[1].Trim(), out priority);
                }
                else if (parts[0].Equals("PackedFile", StringComparison.OrdinalIgnoreCase))
                {
                    // "Папка/*/*/*.package": папка, глубина вложения 2, имя "*" и тип "package".
                    var path = parts[1].Trim().Split('/');
                    var name = path[path.Length - 1];
                    // The last dot splits name from type: a.b.package gives name a.b and type
                    // package, and a name with no dot gets an empty type.
                    int dot = name.LastIndexOf('.');
                    var folders = path.Take(path.Length - 1).ToList();
                    string baseDirectory = folders.Count > 0 && folders[0] != "*" ? folders[0] : string.Empty;
                    list.Add(new ResourceCFG
                    {
                        Priority = priority,
                        BaseDirectory = baseDirectory,
                        DepthNesting = folders.Count(x => x == "*"),
                        FileName = dot < 0 ? name : name.Substring(0, dot),
                        FileType = dot < 0 ? string.Empty : name.Substring(dot + 1)
                    });
                }
            }
            return list;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var text = new StringBuilder();
            int? priority = null;
            // Priorities must be grouped: items with priorities 1, 2, 1 produce three Priority
            // lines.
            foreach (var item in (TrulyObservableCollection<ResourceCFG>)value)
            {
                if (priority != item.Priority)
                {
                    priority = item.Priority;
                    text.Append("Priority ").Append(item.Priority).Append("\r\n");
                }
                text.Append("PackedFile ");
                if (!string.IsNullOrEmpty(item.BaseDirectory)) text.Append(item.BaseDirectory).Append('/');
                for (int i = 0; i < item.DepthNesting; i++) text.Append("*/");
                text.Append(item.FileName);
                if (!string.IsNullOrEmpty(item.FileType)) text.Append('.').Append(item.FileType);
                text.Append("\r\n");
            }
            return text.ToString();
        }
    }
}
