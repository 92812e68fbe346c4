using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Navigation;

using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using GalaSoft.MvvmLight.Views;

namespace ModConflictDetector.Model.Navigator
{
    public class NavigationMessage
    {
        public Uri NavigationSource { get; set; }
    }

    public class MCDNavigationService : INavigationService
	{
        /// <summary>
        /// Получение текущего ключа страницы
        /// </summary>
        public string CurrentPageKey { get; private set; }

        /// <summary>
        /// Реализуем возврат на предыдущую страницу
        /// </summary>
        public void GoBack()
        {
            GetFrame(f => f.GoBack());
        }

        /// <summary>
        /// Регистрируем ссылку для перехода
        /// </summary>
        /// <param name="pageKey">Ключ</param>
        /// <param name="link">ссылка на страницу</param>
        public void Registration(string pageKey, Uri link)
        {
            // A key that is already registered throws ArgumentException. Unregister it first to
            // replace its link.
            regdata.Add(pageKey, link);
        }

        public void Unregistration(string pageKey)
        {
            // Removing a key that was never registered returns false and does not throw.
            regdata.Remove(pageKey);
        }

        /// <summary>
        /// Метод Навигации
        /// </summary>
        /// <param name="pageKey">Ключ, которым мы именовали страницу</param>
        public void NavigateTo(string pageKey)
        {
            // CurrentPageKey is set before the lookup. For an unregistered key it keeps the new
            // value even though the indexer throws KeyNotFoundException.
            GetFrame(f =>
            f.Navigate(regdata[CurrentPageKey=pageKey]));
        }

        public async Task NavigateToAsync(string pageKey)
        {
            var tcsNavigation = new TaskCompletionSource<bool>();
            GetFrame(async f =>
            {
                NavigatedEventHandler navigated = null;
                f.Navigated += navigated = (s, ee) =>
                {
                    // Unsubscribed at once, so later navigations on this frame do not fire it again.
                    f.Navigated -= navigated;
                    if (tcsNavigation.Task.IsCompleted) return;

                    tcsNavigation.SetResult(true);
                };
                await DispatcherHelper.RunAsync(() =>
                f.Navigate(regdata[CurrentPageKey=pageKey]));
                
                
            });
            // Completes only when the frame raises Navigated. If no recipient handles the message,
            // this await never finishes.
            await tcsNavigation.Task;
        }

        /// <summary>
        /// Метод Навигации
        /// </summary>
        /// <param name="pageKey">Ключ, которым мы именовали страницу</param>
        /// <param name="parameter">Необязательный параметр, который можно передовать через него</param>  
        public void NavigateTo(string pageKey, object parameter)
        {
            // Starts at 0 with a maximum of 1, so Wait blocks until the Navigated handler releases
            // once.
            var signal = new SemaphoreSlim(0,1);
            GetFrame(f => 
            {
                NavigatedEventHandler navigated = null;
                navigated=(s,ee)=> 
                {
                    // Unsubscribe before releasing. Otherwise a later navigation would release
                    // again past the maximum of 1 and throw SemaphoreFullException.
                    f.Navigated -=	navigated;
					signal.Release();
                };
				f.Navigated +=	navigated;
                f.Navigate(regdata[CurrentPageKey = pageKey], parameter);
            });
			// Blocks the calling thread until Navigated has fired for this navigation. The UI thread
			// raises Navigated itself, so it returns at once there instead of waiting for ever.
			if (!DispatcherHelper.UIDispatcher.CheckAccess()) signal.Wait();
        }

        /// <summary>
        /// Метод поиска Frame
        /// </summary>
        /// <param name="action">Какое действие проводить с ним</param>
        /// // https://stackoverflow.com/questions/31473773/demystifying-iprogressactionsend-and-delegates-that-take-parameters 
        private void GetFrame(Action<NavigationService> action)
        {
            // The frame comes from whichever recipient listens for this token. With no recipient,
            // the action never runs.
            Messenger.Default.Send(new NotificationMessageAction<NavigationService>(
                MessageNavigationService, action));
        }

        public const string MessageNavigationService = "NavigationService";

        /// <summary>
        /// Регистрационные данные
        /// </summary>
        Dictionary<string, Uri> regdata = new Dictionary<string, Uri>();

        /// <summary>
        /// Реакционные данные
        /// </summary>
        Dictionary<string, object> data = new Dictionary<string, object>();

	}
}
