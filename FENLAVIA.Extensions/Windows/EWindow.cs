using System.Windows;

namespace FENLAVIA.Extensions.Windows
{
    /// <summary>
    /// Базовое окно программ.
    /// </summary>
    public class EWindow : Window
    {
    }
}
