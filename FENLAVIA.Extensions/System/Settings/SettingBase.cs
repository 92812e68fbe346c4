/*
 * Lets subclasses raise PropertyChanged for a given property name through one public helper.
 */
using System.ComponentModel;

namespace FENLAVIA.Extensions.System.Settings
{
    public class SettingBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string PropertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName));
        }
    }
}
