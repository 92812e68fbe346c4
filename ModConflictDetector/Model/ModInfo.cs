/*
 * Wraps one opened Sims mod file for the conflict views. The file is opened at construction, and
 * the constructor decides whether the UI may change it. It also holds lists of the other mods that
 * copy this file or share resources with it. Both collections start empty and nothing in this
 * class adds to them. Property change events let bound views refresh when the conflict type is
 * set, or when SimsModUpdate signals that the wrapped mod changed in place.
 */
using PribeTo.SimsMods;
using PribeTo.SimsMods.Enums;
using ModConflictDetector.ViewModel;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;

namespace ModConflictDetector.Model
{
    public class ModInfo : IDisposable, INotifyPropertyChanged
    {
        #region state
        /// <summary>
        /// Starts from the constructor's decision and can afterwards only be switched to true,
        /// through SetReadOnly.
        /// </summary>
        public bool IsReadOnly { get; private set; }
        public SimsModBase SimsMod { get; private set; }
        public bool IsGameFile { get; private set; }
        public bool IsThisTS4 { get; private set; }
        /// <summary>
        /// True as soon as any other mod has an entry, even one whose bag of resources is still
        /// empty.
        /// </summary>
        public bool IsFilesConflicts { get { return FilesConflictsResource.Count > 0; } }
        private ConflictTypeModEnum _ConflictType;
        public ConflictTypeModEnum ConflictType
        {
            get { return _ConflictType; }
            set
            {
                // Notifies on every assignment, including one that repeats the current value.
                _ConflictType = value;
                NotifyPropertyChanged(nameof(ConflictType));
            }
        }
        public List<ModInfo> FilesCopys { get; set; }=new List<ModInfo>();
        public bool IsFilesCopys { get { return FilesCopys.Count > 0; } }
        /// <summary>
        /// Keys are the other mods, and each bag holds the resources shared with that mod. The
        /// concurrent types let entries be added from several threads at once.
        /// </summary>
        public ConcurrentDictionary<ModInfo, ConcurrentBag<ResourceInfo>> FilesConflictsResource { get; set; }=new ConcurrentDictionary<ModInfo, ConcurrentBag<ResourceInfo>>();
        #endregion state
        #region constructor
        /// <summary>
        /// Opens the file immediately. Game files and other files are read-only, user packages whose
        /// resources can be read are writable; a CASTSim2k pose package is writable only in one of the
        /// listed categories, and only if its category is not SingleCustomFiles after the integrity
        /// check.
        /// </summary>
        public ModInfo(string file, bool isGame)
        {
            SimsMod = SimsModBase.FileOpen(file);
            // The resource preview and conflict marks need a package whose resources can be read.
            IsReadOnly = isGame || SimsMod.TypeISimsMod != TypeISimsModEnum.Package || SimsMod.ToSimsModPackage().ResourceList == null;
           
            // Game files stay read-only from the line above; the only extra step for them is the
            // integrity check of their resources.
            if (isGame)
            {
                IsGameFile = true;
                SimsMod.ToSimsModPackage().CheckIntegrityResources();
            }
            else
            {
                // A CASTSim2k file is not of type Package, so the line above has already made it
                // read-only; only the category test below can make it writable.
                if (SimsMod.TypeISimsMod == TypeISimsModEnum.CASTSim2k)
                {
                    if (SimsMod.Categories == (int)CategoryModEnum.teenposes
                        || SimsMod.Categories == (int)CategoryModEnum.youngadultposes
                        || (SimsMod.Categories == (int)CategoryModEnum.childposes && IsThisTS4))
                    {
                        var mod = SimsMod.ToSimsModPackage();
                        mod.CheckIntegrityResources();
                        // The category is read after the integrity check, so the outcome depends
                        // on what the check leaves in Categories.
                        if ((int)mod.Categories != (int)CategoryModEnum.SingleCustomFiles)
                            IsReadOnly = false;

                    }
                    else
                    {
                        // Pose files in any other category stay read-only.
                        IsReadOnly = true;
                        return;
                    }
                }
                else if (SimsMod.TypeISimsMod == TypeISimsModEnum.JAsimsCas
                    || SimsMod.TypeISimsMod == TypeISimsModEnum.JAworlds
                    || SimsMod.TypeISimsMod == TypeISimsModEnum.JAsimwalls)
                {
                    IsReadOnly = true;
                }
            } 
           
        }
        #endregion
        #region Methodes Public
        public void SetReadOnly()
        {
            IsReadOnly = true;
        }
        public void StartFile()
        {
            // Hands the full path to Process.Start so the system opens the file itself.
            Process.Start(SimsMod.AboutFile.FullName);
        }
        public void StartFileInExplorer()
        {
            // The /select switch makes Explorer open the containing folder with the file
            // highlighted; the quotes keep a path with spaces as one argument.
            ProcessStartInfo startInfo
                = new ProcessStartInfo("explorer.exe", " /select, " + '"' + SimsMod.AboutFile.FullName + '"');
            Process.Start(startInfo);
        }
        public void SimsModUpdate()
        {
            // Raises a change for SimsMod without replacing it, so bindings reread a mod that was
            // changed in place.
            NotifyPropertyChanged(nameof(SimsMod));
        }

        #endregion
        #region NotifyPropertyChanged

        /// <summary>
        /// Событие уведомления привязки
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Метод уведомления привязки
        /// </summary>
        /// <param name="PropertyName">Другое свойство</param>
        public void NotifyPropertyChanged(string PropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(PropertyName));
        }
        #endregion
        #region IDisposable Support
        private bool disposedValue = false; // Для определения избыточных вызовов

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes every call after the first do nothing.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

   
        void IDisposable.Dispose()
        {
            Dispose(true);
        }

  
        #endregion
    }
}
