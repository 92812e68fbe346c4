/*
 * A control whose buttons navigate its inner frame to the relative page URI held in their Tag;
 * NavigationService exposes that frame's navigation to other code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ModConflictDetector.Controls
{
    /// <summary>
    /// Меню страниц и рамка, в которой открываются все страницы программы.
    /// </summary>
    public partial class MenuList : UserControl
    {
        public MenuList()
        {
            InitializeComponent();
        }

        public NavigationService NavigationService => MainFrame.NavigationService;

        private void Menu_Click(object sender, RoutedEventArgs e)
        {
            // Clicks that do not come from a Button with a string Tag are ignored.
            if ((e.OriginalSource as Button)?.Tag is string page)
                MainFrame.Navigate(new Uri(page, UriKind.Relative));
        }
    }
}
