/*
 * Opens a URL either on the app's built-in browser page or with the system's default handler. When
 * the external launch throws, it reports error 10 and copies the URL to the clipboard so the user
 * can paste it.
 */
using ModConflictDetector.Model;
using ModConflictDetector.Model.Navigator;
using System;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;

namespace ModConflictDetector.Network
{
    public class Url
    {
        public static async void StartUrl(string url, bool BuiltInBrowser = false)
        {
            var navigationService = SimpleIoc.Default.GetInstance<MCDNavigationService>();
            // Passing BuiltInBrowser as true forces the external launch even when the setting
            // prefers the built-in browser.
            if (AppSettings.Default.BuiltInBrowser && !BuiltInBrowser)
            {
                await navigationService.NavigateToAsync("WebBrowser");
                // The address is sent only after navigation completes, tagged "OpenUrl" so the
                // browser page can tell it apart from other string notifications.
                Messenger.Default.Send(new NotificationMessage<string>(url, "OpenUrl"));
            }
            else
                try
                {
                    System.Diagnostics.Process.Start(url);
                }
                catch (Exception)
                {
                    ErrorManager.SendError(10, string.Empty, null);
                    Clipboard.SetText(url);
                }
        }

    }
}
