/*
 * Supplies a view model whose only value is the executing assembly's version, read through
 * reflection each time it is accessed.
 */
using System.Reflection;
using GalaSoft.MvvmLight;
using ModConflictDetector.Model.Navigator;
using GalaSoft.MvvmLight.Ioc;

namespace ModConflictDetector.ViewModel
{
    public class AboutViewModel : ViewModelBase
    {
        private MCDNavigationService Nav => SimpleIoc.Default.GetInstance<MCDNavigationService>();

        public string Version => Assembly.GetExecutingAssembly().GetName().Version.ToString();
    }
}
