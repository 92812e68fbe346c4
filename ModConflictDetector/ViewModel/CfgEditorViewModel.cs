using System;
using System.Collections.Specialized;
using System.IO;
using System.Windows;
using System.Windows.Input;
using AsyncMvvmMessenger;
using FENLAVIA.Extensions;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using ModConflictDetector.Converters;
using ModConflictDetector.Model;
using GalaSoft.MvvmLight.Messaging;

namespace ModConflictDetector.ViewModel
{
    public class CfgEditorViewModel : ViewModelBase
    {
        /// <summary>
        /// Tracks unsaved edits; the save and new-file prompts depend on it.
        /// </summary>
        private bool ChangesMade = false;
        /// <summary>
        /// The opened configuration file stays open for read and write so a later save can
        /// overwrite it in place.
        /// </summary>
        private FileStream fs;
        private string DefaultCfgValue
        {
            get
            {
                var uri = new Uri("Resources\\data\\Resource.cfg", UriKind.Relative);
                var resourceInfo = System.Windows.Application.GetResourceStream(uri);

                using (StreamReader reader = new StreamReader(resourceInfo.Stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
        /// <summary>
        /// Конвертер данных в дерево значений файл резурса
        /// </summary>
        private CfgConverter Conv = new CfgConverter();
        private string _CfgText;
        private FENLAVIA.Extensions.System.Collections.ObjectModel.TrulyObservableCollection<ResourceCFG> _CfgData;


        /// <summary>
        /// Загрузка данных в дерево
        /// </summary>
        public FENLAVIA.Extensions.System.Collections.ObjectModel.TrulyObservableCollection<ResourceCFG> CfgData 
        {
            get
            {
                return _CfgData;
            }
            set
            {
                Set(ref _CfgData, value);
            }
        }
        /// <summary>
        /// Исходный текст файла
        /// </summary>
        public string CfgText
        {
            get
            {
                return _CfgText;
            }
            set
            {

                if (Set(ref _CfgText, value))
                {

                    ChangesMade = true;
                }
                // CfgData is rebuilt from the new text on every assignment, and a new change
                // handler is attached to each new collection.
                RaisePropertyChanged(() => CfgData);
                CfgData = (FENLAVIA.Extensions.System.Collections.ObjectModel.TrulyObservableCollection<ResourceCFG>)Conv.Convert(value, null, null, null);

                CfgData.CollectionChanged += (object x, NotifyCollectionChangedEventArgs ee) =>
                {
                    // Edits in the tree are written back to the backing field directly, which
                    // bypasses the setter and so avoids rebuilding the tree from its own output.
                    _CfgText = (string)Conv.ConvertBack(CfgData, null, null, null);
                    ChangesMade = true;
                    RaisePropertyChanged(() => CfgText);
                };
            }
        }

        private string _CfgFile;
        /// <summary>
        /// Конструктор модели
        /// </summary>
        public CfgEditorViewModel()
        {
            // Any string sent through the default messenger is treated as a configuration file
            // path to open.
            Messenger.Default.Register<string>(this, (obj) => OpenCFGModInfo(obj));
        }

        private void OpenCFGModInfo(string obj)
        {
            CfgFile = obj;
        }
        /// <summary>
        /// Полное имя файла ресурса
        /// </summary>
        public string CfgFile
        {
            get 
            { 
                return _CfgFile; 
            }
            set 
            { 
                SetCfgFile(value); 
            }
        }
        public async void SetCfgFile(string value)
        {
            
            // When there are unsaved changes, the user is asked whether to save before the new
            // file replaces them; the new file is loaded whatever the answer.
            if (ChangesMade)
            {
                // The reply is cast to bool, so the receiver must answer with a boolean.
                bool answer = (bool)await Messenger.Default.SendAsync<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>, object>(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(null, "CFGFileNotSaved"));
                if (answer)
                {
                    SaveCfgFileAction();
                }

                LoadText(value);
                // The path is stored even when loading failed, because LoadText only reports the
                // error.
                Set(ref _CfgFile, value);
            }
            else
            {
                LoadText(value);
                Set(ref _CfgFile, value);
            }

        }
        /// <summary>
        /// Команда для заргузки файла ресурса из диалога
        /// </summary>
        public ICommand OpenCfgFile
        {
            get
            {
                return new RelayCommand(OpenCfgFileAction);
            }
        }
        /// <summary>
        /// Команда для сохранения файла ресурса на диск любой директории или сохранение  загруженного из мода или диалога
        /// </summary>
        public ICommand SaveCfgFile
        {
            get
            {
                return new RelayCommand(SaveCfgFileAction);
            }
        }
        /// <summary>
        /// Команда для заргузки файла ресурса из директории мода
        /// </summary>
        public ICommand OpenCfgFileFromMods
        {
            get
            {
                return new RelayCommand(OpenCfgFileFromModsAction);
            }
        }
        /// <summary>
        /// Команда для загрузки дефолтного файла ресурса
        /// </summary>
        public ICommand LoadDefaultCfgValue
        {
            get
            {
                return new RelayCommand(LoadDefaultCfgValueAction);
            }
        }
        /// <summary>
        /// Команда для создания нового файла
        /// </summary>
        public ICommand CreateCfgFile
        {
            get
            {
                return new RelayCommand(CreateCfgFileAction);
            }
        }
        /// <summary>
        /// команда для создания нового файла
        /// </summary>
        private async void CreateCfgFileAction()
        {
            if (ChangesMade)
            {
                bool answer = (bool)await Messenger.Default.SendAsync<GalaSoft.MvvmLight.Messaging.NotificationMessage<object>, object>(new GalaSoft.MvvmLight.Messaging.NotificationMessage<object>(null, "CFGFileNotSaved"));
                if (answer)
                {
                    SaveCfgFileAction();
                }
                fs?.Close();
                fs = null;
                // The question has been answered, so clearing the path below does not ask again.
                ChangesMade = false;
                // Clearing the path runs SetCfgFile, which closes the stream and loads nothing for
                // an empty path.
                CfgFile = string.Empty;
                LoadDefaultCfgValueAction();
                // A new document always counts as unsaved, so a later save asks for a file name.
                ChangesMade = true;
            }
            else
            {
                fs?.Close();
                fs = null;
                CfgFile = string.Empty;
                LoadDefaultCfgValueAction();
                ChangesMade = true;
            }
        }
        /// <summary>
        /// команда для закгрузки дефолтного значения ресурсов
        /// </summary>
        private void LoadDefaultCfgValueAction()
        {
            CfgText = DefaultCfgValue;
            ChangesMade = true;
        }
        /// <summary>
        /// метод для загрузки текста
        /// </summary>
        /// <param name="value"></param>
        private void LoadText(string value)
        {
            try
            {
                // The previous stream is closed first so its file handle is released even if the
                // new open fails.
                fs?.Close();
                fs = null;
                if (!string.IsNullOrWhiteSpace(value))
                {
                    fs = new System.IO.FileStream(value, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
                    StreamReader reader = new System.IO.StreamReader(fs);
                    CfgText = reader.ReadToEnd();
                    // A freshly loaded file counts as unchanged, which undoes the flag the CfgText
                    // setter just set.
                    ChangesMade = false;
                }
            }
            catch (Exception)
            {
                ErrorManager.SendError(ErrorMessageEnum.Cannot_open_at_file, value);
            }
        }
        /// <summary>
        /// команда для загрузки ресурса из домашней директории модов
        /// </summary>
        private void OpenCfgFileFromModsAction()
        {
            // HomeDir is the mods folder chosen in settings; the file name there is fixed.
            CfgFile = System.IO.Path.Combine(AppSettings.Default.HomeDir, "Resource.cfg");
        }
        /// <summary>
        /// команда для загрузки любого ресурса с обычного диалога
        /// </summary>
        public void OpenCfgFileAction()
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            if (openFileDialog.ShowDialog() == true)
            {
                CfgFile = openFileDialog.FileName;
            }
        }
        /// <summary>
        /// Комманда для сохранения ресурсов в любую директорию и файл
        /// </summary>
        public void SaveCfgFileAction()
        {
            // With no open stream, a save dialog is shown only when there are changes; with an
            // open stream, it is overwritten in place.
            if (fs == null && ChangesMade)
            {
                SaveCfgFileAs();
            }
            else if (fs != null)
            {
                // The file is truncated first so a shorter text leaves no old bytes at the end.
                fs.SetLength(0);
                // The writer is left open because disposing it would also close the shared stream.
                StreamWriter streamWriter = new StreamWriter(fs);
                streamWriter.Write(CfgText);
                streamWriter.Flush();
                ChangesMade = false;
            }
        }
        /// <summary>
        /// Сохранение в файл, выбранный в диалоге
        /// </summary>
        private void SaveCfgFileAs()
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog();
            saveFileDialog.FileName = "Resource.cfg";

            if (saveFileDialog.ShowDialog() == true)
            {
                using (StreamWriter streamWriter = new StreamWriter(saveFileDialog.FileName))
                {
                    streamWriter.Write(CfgText);
                    streamWriter.Flush();
                }
                // Cleared first, so reopening the saved file below does not ask to save again.
                ChangesMade = false;
                // Assigning the path reopens the saved file, so the next save writes through
                // the stream.
                CfgFile = saveFileDialog.FileName;
            }
        }
    }
}
