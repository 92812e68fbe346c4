/*
 * A message entry for a list: setting its text, message type or keep-on-clear flag raises
 * PropertyChanged with that property's name, so a bound view or a TrulyObservableCollection
 * holding the entry refreshes.
 */
using System.ComponentModel;

namespace FENLAVIA.Extensions.Controls
{
    /// <summary>
    /// Сообщение в перечне ListMessages.
    /// </summary>
    public class UIMessage : INotifyPropertyChanged
    {
        private string _Text;
        private TypesMessages _TypesMessages;
        private bool _DoNotClean;

        public string Text
        {
            get { return _Text; }
            set { _Text = value; OnPropertyChanged(nameof(Text)); }
        }

        public TypesMessages TypesMessages
        {
            get { return _TypesMessages; }
            set { _TypesMessages = value; OnPropertyChanged(nameof(TypesMessages)); }
        }

        /// <summary>
        /// Сообщение остается при очистке перечня.
        /// </summary>
        public bool DoNotClean
        {
            get { return _DoNotClean; }
            set { _DoNotClean = value; OnPropertyChanged(nameof(DoNotClean)); }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The setters call this on every assignment, even when the value is unchanged; with no
        /// subscribers the null-conditional call does nothing.
        /// </summary>
        public void OnPropertyChanged(string nameProperty)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameProperty));
        }
    }
}
