/*
 * Builds the nodes of a folder filter tree from directories on disk. A node whose folder has
 * subfolders gets a first child named "*" with ShowAll set, which stands for the folder itself,
 * followed by one recursively built child per subfolder. GetVirtual creates a node that has no
 * children and is not read from disk. IsSelected raises change notifications so a tree view can
 * bind to it.
 */
using System.Collections.ObjectModel;
using System.IO;
using GalaSoft.MvvmLight;
using FENLAVIA.Extensions.Windows.Interfaces;

namespace ModConflictDetector.ViewModel
{
    public class FolderTreeFilter : ViewModelBase, ITreeViewItemModel<FolderTreeFilter>
    { 
        public static FolderTreeFilter GetVirtual(string name)
        {
            return new FolderTreeFilter() { Path = name, Name = name, ShowAll = true };
        }
        private bool _isSelected = false;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                Set(ref _isSelected, value);
            }
        }
        public string Name { get; private set; }
        public string Path { get; private set; }
        public bool ShowAll { get; private set; }
        public ObservableCollection<FolderTreeFilter> Children { get; private set; } = new ObservableCollection<FolderTreeFilter>();

        public FolderTreeFilter(string path)
        {
            GetFolderTree(new DirectoryInfo(path), true);
        }
        public FolderTreeFilter(string path,bool issub)
        {
            GetFolderTree(new DirectoryInfo(path),issub);
        }
        private FolderTreeFilter()
        {

        }
        public FolderTreeFilter(DirectoryInfo dirInfo, bool issub)
        {
            GetFolderTree(dirInfo, issub);
        }
        /// <summary>
        /// With issub false, only the name and path are recorded and no children are built.
        /// </summary>
        private void GetFolderTree(DirectoryInfo dirInfo,bool issub)
        {
            Name = dirInfo.Name;
            Path = dirInfo.FullName;

            if (issub)
            {
                // A folder that cannot be read is shown without subfolders.
                DirectoryInfo[] subDirLst;
                // Only access-denied errors are caught; other directory errors propagate to the
                // caller.
                try { subDirLst = dirInfo.GetDirectories(); } catch (System.UnauthorizedAccessException) { subDirLst = new DirectoryInfo[0]; }
                if (subDirLst.Length != 0)
                {
                    // The "*" node is built with issub false, so it has the parent's path and no
                    // children. Its initializer runs after the constructor and replaces the folder
                    // name with "*". For example, C:\Mods with subfolders A and B yields the
                    // children "*", A and B.
                    Children.Add(new FolderTreeFilter(dirInfo, false) { Name = "*", ShowAll = true });
                    for (int i = 0; i < subDirLst.Length; i++)
                    {
                        // The one-argument constructor recurses with issub true, so deep folder
                        // trees are read in full.
                        Children.Add(new FolderTreeFilter(subDirLst[i].FullName));
                    }
                }
            }
        }


        public FolderTreeFilter(DirectoryInfo dirInfo)
        {
            GetFolderTree(dirInfo, true);
        }
    }
}
