using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;

namespace Microsoft.Shell
{
    /// <summary>
    /// Приложение, которому передаются аргументы повторного запуска.
    /// </summary>
    public interface ISingleInstanceApp
    {
        bool SignalExternalCommandLineArgs(IList<string> args);
    }

    /// <summary>
    /// Оконные сообщения, которые получает NativeMethods.MessageHandler.
    /// </summary>
    public enum WM
    {
        NULL = 0x0000
    }

    /// <summary>
    /// Разрешает одну копию программы на пользователя с помощью именованного мьютекса.
    /// </summary>
    public static class SingleInstance<TApplication> where TApplication : Application, ISingleInstanceApp
    {
        private static Mutex singleInstanceMutex;

        /// <summary>
        /// true, если это первая запущенная копия.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName)
        {
            singleInstanceMutex = new Mutex(true, uniqueName + Environment.UserName, out bool firstInstance);
            return firstInstance;
        }

        public static void Cleanup()
        {
            singleInstanceMutex?.Close();
            singleInstanceMutex = null;
        }
    }
}
