/*
 * A collapsed, half-transparent overlay grid: ShowDialog puts the page in a centered white border,
 * shows the overlay and awaits the page's Result task, then removes all children, collapses again
 * and returns the result.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ModConflictDetector.Controls.PopupDialog
{
    /// <summary>
    /// Показывает DialogPage поверх окна, пока диалог не закроется.
    /// </summary>
    public class DialogFrame : Grid
    {
        public DialogFrame()
        {
            Visibility = Visibility.Collapsed;
            // Alpha 0x80 is 128 of 255, so the black is about half opaque.
            Background = new SolidColorBrush(Color.FromArgb(0x80, 0, 0, 0));
        }

        public async Task<object> ShowDialog(DialogPage page)
        {
            Children.Add(new Border
            {
                Background = Brushes.White,
                Padding = new Thickness(16),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Child = page
            });
            Visibility = Visibility.Visible;
            var result = await page.Result.Task;
            Children.Clear();
            Visibility = Visibility.Collapsed;
            return result;
        }
    }
}
