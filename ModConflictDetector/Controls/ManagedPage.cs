using System.Windows.Controls;

namespace ModConflictDetector.Controls
{
    /// <summary>
    /// Страница программы, открываемая в рамке MenuList.
    /// </summary>
    public class ManagedPage : Page
    {
    }
}
