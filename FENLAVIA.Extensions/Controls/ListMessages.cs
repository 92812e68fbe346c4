using FENLAVIA.Extensions.System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FENLAVIA.Extensions.Controls
{
    /// <summary>
    /// Отображает перечень сообщений.
    /// </summary>
    public class ListMessages : UserControl
    {
        /// <summary>
        /// Команда Delete с сообщением в параметре убирает это сообщение из перечня.
        /// </summary>
        public ListMessages()
        {
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete, (s, e) => RemoveMessage((UIMessage)e.Parameter)));
            // Each control gets its own list; a collection in the metadata would be shared by all of them.
            SetCurrentValue(MessagesProperty, new TrulyObservableCollection<UIMessage>());
        }

        #region Зависимые свойства
        /// <summary>
        /// Регистрация зависимого свойства.
        /// </summary>
        public static readonly DependencyProperty MessagesProperty =
            DependencyProperty.Register("Messages", typeof(TrulyObservableCollection<UIMessage>), typeof(ListMessages), new PropertyMetadata(null));

        /// <summary>
        /// Получает или задает значение, указывающее список сообщений.
        /// </summary>
        public TrulyObservableCollection<UIMessage> Messages
        {
            get { return (TrulyObservableCollection<UIMessage>)this.GetValue(MessagesProperty); }
            set { this.SetValue(MessagesProperty, value); }
        }

        #endregion


        /// <summary>
        /// Добавляет сообщение.
        /// </summary>
        public void AddMessage(UIMessage mes)
        {
            // New messages go to the front, so the list reads newest first.
            Messages.Insert(0, mes);
        }

        /// <summary>
        /// Удаляет сообщение.
        /// </summary>
        public void RemoveMessage(UIMessage mes)
        {
            Messages.Remove(mes);
        }

        /// <summary>
        /// Удаляет сообщение по индексу.
        /// </summary>
        public void RemoveAtMessage(int idmes)
        {
            Messages.RemoveAt(idmes);
        }
        
        /// <summary>
        /// Очищает перечень сообщений.
        /// </summary>
        public void Clear()
        {
            // Items are removed while being iterated; this works only if Expansions.For does not
            // enumerate the live collection. Messages marked DoNotClean always stay.
            Expansions.For(Messages, (item)=>
            {
                if (!item.DoNotClean)
                {
                    Messages.Remove(item);
                }
            });
        }
    }
}
