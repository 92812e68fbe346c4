/*
 * Shows the files recorded in VirtualStorageData on the virtual storage page. Each time the page
 * loads, Files is emptied and rebuilt. For every key in FilesInformation, the name, move date and
 * icon are read from separate collections under that same key. Icons are stored as Base64 image
 * data and decoded into WPF BitmapImages.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using FENLAVIA.Extensions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using ModConflictDetector.Converters;
using ModConflictDetector.Model;
using ModConflictDetector.Model.Navigator;
using Color = System.Windows.Media.Color;
using Image = System.Drawing.Image;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace ModConflictDetector.ViewModel
{
    public class VirtualStorageViewModel : ViewModelBase
    {
        private MCDNavigationService Nav 
        {
            get
            {
                return GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<MCDNavigationService>();
            }
        }
        private ObservableCollection<FileInformation> _Files = new ObservableCollection<FileInformation>();
        public ObservableCollection<FileInformation> Files
        {
            get
            {
                return _Files;
            }
            set
            {
                // The same collection instance is not assigned again, so no change notification is
                // raised for it.
                if (_Files != value)
                {
                    Set(ref _Files, value);
                }
            }
        }


        public ICommand PageLoaded
        {
            get
            {
                return new RelayCommand(PageLoadedAction);
            }
        }
        private void PageLoadedAction()
        {
            // Clearing first keeps repeated page loads from adding duplicate entries.
            Files.Clear();
            VirtualStorageData.Default.FilesInformation.For(item =>
            {
                var file = new FileInformation();

                // Each key must also be present in the name, move date and icon collections, since
                // all three are indexed by it.
                file.FullName = VirtualStorageData.Default.NameFilesInformation[item];
                file.MoveDate= VirtualStorageData.Default.MoveDateFilesInformation[item];
                file.Icon = ToBitmapImage(VirtualStorageData.Default.IconFilesInformation[item]);
                file.Key = item;
                Files.Add(file);
            });
        }


        /// <summary>
        /// The Base64 text is decoded to bytes, loaded as a System.Drawing image, cast to Bitmap
        /// and converted for WPF by the BitmapToImageSource extension.
        /// </summary>
        BitmapImage ToBitmapImage(string data)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(data)))
            using (var img = Image.FromStream(stream))
                return ((Bitmap)img).BitmapToImageSource();
        }
    }
}
