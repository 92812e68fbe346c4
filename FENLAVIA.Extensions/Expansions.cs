using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;

namespace FENLAVIA.Extensions
{
    /// <summary>
    /// Методы расширения для коллекций, строк, изображений и приложения.
    /// </summary>
    public static class Expansions
    {
        /// <summary>
        /// Выполняет действие для каждого элемента снимка коллекции, по порядку, в текущем потоке,
        /// поэтому действие может менять саму коллекцию.
        /// </summary>
        public static void For<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items.ToList()) action(item);
        }

        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items) collection.Add(item);
        }

        /// <summary>
        /// Узлы и все их потомки.
        /// </summary>
        public static IEnumerable<T> Traverse<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector)
        {
            var stack = new Stack<T>(items.Reverse());
            while (stack.Count > 0)
            {
                var next = stack.Pop();
                yield return next;
                foreach (var child in childSelector(next).Reverse()) stack.Push(child);
            }
        }

        public static Stream ToStream(this string text)
        {
            return new MemoryStream(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Изображение как файл PNG в тексте base64.
        /// </summary>
        public static string ToStringArray(this Bitmap bitmap)
        {
            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static BitmapImage BitmapToImageSource(this Bitmap bitmap)
        {
            var ms = new MemoryStream();
            bitmap.Save(ms, ImageFormat.Png);
            ms.Position = 0;
            var image = new BitmapImage();
            image.BeginInit();
            image.StreamSource = ms;
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.EndInit();
            image.Freeze();
            return image;
        }

        /// <summary>
        /// Запускает программу заново и закрывает текущий экземпляр.
        /// </summary>
        public static void Restart(this Application application)
        {
            Process.Start(Application.ResourceAssembly.Location);
            application.Shutdown();
        }
    }
}
