/*
 * Holds loaded mod and game files and runs the analysis stages over them. UploadingFiles builds a
 * ModInfo for each path in parallel. Each one goes through Add, which groups files by category in
 * SimsModFiles and indexes every resource of readable TS4 packages by Type in Resources.
 * FindDuplicates marks identical files within each category. ConflictSearch then matches each
 * analyzed file's resources against the index by TGI, skipping files recorded as its copies, so
 * duplicate results affect it. Status is shared: Pause, Resume and Canceled set it, and workers
 * poll it after each item. Position, MaxPosition and CurrentFile report progress.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using ModConflictDetector.Properties;
using FENLAVIA.Extensions.System.IO;

namespace ModConflictDetector.Model.Analyzer
{
    public class FilesList : ConcurrentBag<ModInfo>, IDisposable, INotifyPropertyChanged, System.Collections.Specialized.INotifyCollectionChanged
    {
        /// <summary>
        /// _Position is incremented with Interlocked from worker threads, which bypasses the
        /// setter, so the workers raise the Position notification themselves.
        /// </summary>
        int _MaxPosition = 0;
        int _Position = 0;
        ModInfo _CurrentFile;
        /// <summary>
        /// Without a dispatcher (the parameterless constructor), NotifyCollectionChanged raises
        /// nothing.
        /// </summary>
        Dispatcher d;
        public ModInfo CurrentFile { get { return _CurrentFile; } set { _CurrentFile = value; NotifyPropertyChanged("CurrentFile"); } }
        public int MaxPosition { get { return _MaxPosition; } set { _MaxPosition = value; NotifyPropertyChanged("MaxPosition"); } }
        public int Position { get { return _Position; } set { _Position = value; NotifyPropertyChanged("Position"); } }
        /// <summary>
        /// Written by the control methods and the stage methods, and read by parallel workers to
        /// pause or stop.
        /// </summary>
        public Status Status {get; private set;} = Status.NotStarted;
        public StatusAnalysis StatusAnalysis { get { return _StatusAnalysis; } private set { _StatusAnalysis = value;  NotifyPropertyChanged("StatusAnalysis"); } }
        StatusAnalysis _StatusAnalysis = StatusAnalysis.RequiresFileUploading;
        /// <summary>
        /// Each bag holds every indexed resource of one Type together with its owning file, so
        /// ConflictSearch only scans resources of the matching Type.
        /// </summary>
        ConcurrentDictionary<UInt32, ConcurrentBag<ResourceInfo>> Resources = new ConcurrentDictionary<uint, ConcurrentBag<ResourceInfo>>();
        /// <summary>
        /// Only non-game The Sims 4 packages go here, and only these are checked in ConflictSearch.
        /// Game files contribute resources but are never analyzed themselves.
        /// </summary>
        ConcurrentBag<ModInfo> AnalyzedFiles = new ConcurrentBag<ModInfo>();
        /// <summary>
        /// Every file, including game files and files that are not TS4 packages, is grouped here by
        /// SimsMod.Categories. FindDuplicates filters out game files itself.
        /// </summary>
        ConcurrentDictionary<int, ConcurrentBag<ModInfo>> SimsModFiles = new ConcurrentDictionary<Int32, ConcurrentBag<ModInfo>>();
        public FilesList() { }

        public FilesList(Dispatcher d) { this.d = d; }

        /// <summary>
        /// Uses ProcessorCount + 1 workers. A thrown exception is reported with code 9 and sets
        /// Error and Canceled. Iterations that check Status afterwards break and set result to
        /// false. Break still lets lower-index iterations finish.
        /// </summary>
        public async Task UploadingFiles (string[] files, bool IsGame)
        {
            Status = Status.Started;
            var completed = await Task.Run(() => {
                StatusAnalysis = StatusAnalysis.UploadingIsInProgress;
                var numProcs = Environment.ProcessorCount + 1;
                MaxPosition = files.Length;
                Position = 0;
                var result = true;
                Parallel.For(0, files.Length, new ParallelOptions { MaxDegreeOfParallelism = numProcs }, 
                (i, state) => {
                    try
                    {
                        // CurrentFile only shows the most recently started file across all
                        // threads.
                        var file = CurrentFile = new ModInfo(files[i], IsGame);
                        Add(file);
                        Interlocked.Increment(ref _Position);
                        NotifyPropertyChanged("Position");
                        while (Status == Status.Pause) Thread.Sleep(1000);
                        // A false result keeps Status at Canceled after the run instead of
                        // resetting it to NotStarted.
                        if (Status == Status.Canceled) { state.Break(); result = false; }
                    }
                    catch (Exception ex)
                    {
                        ErrorManager.SendError(9, files[i], ex);
                        StatusAnalysis = StatusAnalysis.Error;
                        Status = Status.Canceled;

                    }
                });
                // A file that failed to load leaves the Error state in view.
                if (StatusAnalysis != StatusAnalysis.Error) StatusAnalysis = StatusAnalysis.RequiresFileAnalysis;
                return result;
            });
            CurrentFile = null;
            if (completed) Status = Status.NotStarted;
            // A Reset notification tells bound views to reread the whole bag.
            NotifyCollectionChanged();
        }

        /// <summary>
        /// These only change Status. Workers notice the change after their current item and sleep
        /// in one-second steps while paused.
        /// </summary>
        public void Pause() { Status = Status.Pause; }

        public void Resume() { Status = Status.Started; }
        
        public void Canceled() { Status = Status.Canceled; }

        public async Task ConflictSearchAsync() { await Task.Run(() => { ConflictSearch(); }); }

        public async Task FindDuplicatesAsync() { await Task.Run(() => { FindDuplicates(); }); }

        /// <summary>
        /// Game files and non-TS4 files are still grouped by category, but only TS4 packages feed
        /// the resource index.
        /// </summary>
        public void LoadResourse(ModInfo item)
        {
            SimsModFiles.GetOrAdd(item.SimsMod.Categories, x => new ConcurrentBag<ModInfo>()).Add(item);

            // Only readable The Sims 4 packages have their resources indexed. Every file is still
            // grouped by category above.
            if ((item.SimsMod.TypeISimsMod == PribeTo.SimsMods.Enums.TypeISimsModEnum.Package) && 
                item.SimsMod.ToSimsModPackage().Categories == PribeTo.SimsMods.Enums.PackageCategoriesEnum.TS4)
            {
                // The local shadows the field. Both refer to item.
                var CurrentFile = this.CurrentFile = item;
                var simsmod = CurrentFile.SimsMod.ToSimsModPackage();
                if (!CurrentFile.IsGameFile) AnalyzedFiles.Add(CurrentFile);
                var mainres = simsmod.ResourceList;
                for (int i1 = 0; i1 < mainres.Count; i1++)
                {
                    var Resource = mainres[i1];
                    // Each resource is stored with its owner, so a match found later can be
                    // attributed to a file.
                    Resources.GetOrAdd(Resource.Type, x => new ConcurrentBag<ResourceInfo>()).Add(new ResourceInfo() { File = CurrentFile, Resource = Resource });
                }
            }
        }

        /// <summary>
        /// Within each category, non-game files are sorted by stream length. Each file is compared
        /// only with later files of equal length. For lengths 10, 10, 12, file 0 is compared with
        /// file 1, then stops at 12; file 1 stops at once. MaxPosition and Position restart for
        /// every category.
        /// </summary>
        public void FindDuplicates()
        {
            Status = Status.Started;
            StatusAnalysis = StatusAnalysis.FindDuplicates;
            var numProcs = Environment.ProcessorCount + 1;
            Position = 0;
            for (var i = 0; i < SimsModFiles.Count; i++)
            {
                // col is a deferred query, so Count and each ElementAt run the filter and sort
                // again.
                var col = SimsModFiles.ElementAt(i).Value.Where(x => !x.IsGameFile).OrderBy(x => x.SimsMod.StreamFile.Length);
                var count = MaxPosition = col.Count();
                Position = 0;
                Parallel.For(0, count, new ParallelOptions { MaxDegreeOfParallelism = numProcs }, 
                (i1, state) => { 
                    var file = CurrentFile = col.ElementAt(i1);
                    for (var i2 = i1+1; i2 < count; i2++)
                    {
                        if (file.SimsMod.StreamFile.Length == col.ElementAt(i2).SimsMod.StreamFile.Length) 
                        {
                            var file2 = col.ElementAt(i2);
                            if (File.CompareFiles(file.SimsMod.StreamFile, file2.SimsMod.StreamFile))
                            {
                                // Several iterations can touch the same FilesCopys list at once,
                                // so each list is locked. The pair is recorded in both directions.
                                lock (file.FilesCopys) file.FilesCopys.Add(file2);
                                lock (file2.FilesCopys) file2.FilesCopys.Add(file);
                                // The later file's own iteration may already have run, so it is
                                // flagged here as well.
                                file2.ConflictType |= ConflictTypeModEnum.Duplicates;
                            }
                        }
                        else break;
                    }
                    Interlocked.Increment(ref _Position);
                    NotifyPropertyChanged("Position");
                    if (file.IsFilesCopys) file.ConflictType |= ConflictTypeModEnum.Duplicates;
                    while (Status == Status.Pause) Thread.Sleep(1000);
                    if (Status == Status.Canceled) state.Break();
                });
            }
            CurrentFile = null;
            // Ready is set even when the run was stopped.
            StatusAnalysis = StatusAnalysis.Ready;
            // A stop leaves Canceled, so the next stage is skipped.
            if (Status != Status.Canceled) Status = Status.NotStarted;
        }

        /// <summary>
        /// For every analyzed file, earlier results are cleared. Each of the file's resources is
        /// then looked up in the index, and matches are grouped by owning file in
        /// FilesConflictsResource.
        /// </summary>
        public void ConflictSearch()
        {
            Status = Status.Started;
            StatusAnalysis = StatusAnalysis.ConflictSearch;
            ConcurrentBag<ModInfo> col = AnalyzedFiles;
            // The loops are nested. With 8 processors there are 4 outer workers, and each runs an
            // inner loop with up to 5 workers.
            var numProcs = Math.Max(1, Environment.ProcessorCount / 2);
            MaxPosition = col.Count();
            Position = 0;
            Parallel.For(0, col.Count(), new ParallelOptions { MaxDegreeOfParallelism = numProcs }, 
            (i1, state) => {
                var CurrentFile = this.CurrentFile = col.ElementAt(i1);
                CurrentFile.FilesConflictsResource.Clear();
                var mainres = CurrentFile.SimsMod.ToSimsModPackage().ResourceList;
                Parallel.For(0, mainres.Count, new ParallelOptions { MaxDegreeOfParallelism = numProcs + 1 }, 
                (i2) => {
                    var Resource = mainres[i2];
                    // The key exists because LoadResourse indexed every resource of an analyzed
                    // file, and AddRange only adds keys or merges into existing ones. The file
                    // itself and its recorded copies are excluded, so identical copies are not
                    // reported as conflicts.
                    var source = Resources[Resource.Type].Where(x => (x.File != CurrentFile) && (!CurrentFile.FilesCopys.Contains(x.File)) && x.EqualsTGI(Resource));
                    for (int i3 = 0; i3 < source.Count(); i3++)
                    {
                        ResourceInfo sourceres = source.ElementAt(i3);
                        ModInfo modinfo = sourceres.File;
                        CurrentFile.FilesConflictsResource.GetOrAdd(modinfo, x => new ConcurrentBag<ResourceInfo>()).Add(sourceres);
                    }

                });
                Interlocked.Increment(ref _Position);
                NotifyPropertyChanged("Position");
                // Any conflicting file that is not read-only adds ConflictMod, and any conflicting
                // game file adds ConflictGame. Both flags can be set.
                if (CurrentFile.IsFilesConflicts)
                {
                    var mod = CurrentFile.FilesConflictsResource.FirstOrDefault(x => !x.Key.IsReadOnly);
                    var game = CurrentFile.FilesConflictsResource.FirstOrDefault(x => x.Key.IsGameFile);
                    if (mod.Value != null) CurrentFile.ConflictType |= ConflictTypeModEnum.ConflictMod;
                    if (game.Value != null) CurrentFile.ConflictType |= ConflictTypeModEnum.ConflictGame;
                }
                if (CurrentFile.ConflictType == ConflictTypeModEnum.None) CurrentFile.ConflictType = ConflictTypeModEnum.None;
                while (Status == Status.Pause) Thread.Sleep(1000);
                if (Status == Status.Canceled) state.Break();
            });
            this.CurrentFile = null;
            StatusAnalysis = StatusAnalysis.Ready;
            if (Status != Status.Canceled) Status = Status.NotStarted;
        }

        internal async Task AddRangeAsync(FilesList gameFile)
        {
            await Task.Run(()=> { AddRange(gameFile); });
        } 
        
        /// <summary>
        /// Merges another list, such as loaded game files, into this one. Each iteration handles a
        /// distinct key, so no two iterations write the same key. An existing key gets a new bag
        /// holding the Union of both bags. A new key takes the other list's bag itself.
        /// </summary>
        internal void AddRange(FilesList gameFile)
        {
            var numProcs = Environment.ProcessorCount;
            Parallel.For(0, gameFile.Resources.Count(), new ParallelOptions { MaxDegreeOfParallelism = numProcs }, 
            (i) => {
                var item = gameFile.Resources.ElementAt(i);
                if (Resources.ContainsKey(item.Key)) 
                    Resources[item.Key] = new ConcurrentBag<ResourceInfo>(Resources[item.Key].Union(item.Value));
                else
                    Resources[item.Key] = item.Value;
            });

            // base.Add bypasses LoadResourse. These files' resources were already merged above,
            // and they never enter AnalyzedFiles.
            Parallel.For(0, gameFile.Count, new ParallelOptions { MaxDegreeOfParallelism = numProcs }, 
            (i) => {
                var item = gameFile.ElementAt(i);
                SimsModFiles.GetOrAdd(item.SimsMod.Categories, x => new ConcurrentBag<ModInfo>()).Add(item);
                base.Add(item);
            });
            NotifyCollectionChanged();
        }

        /// <summary>
        /// This hides the bag's Add for calls made through a FilesList reference. Calls through a
        /// ConcurrentBag reference skip the indexing.
        /// </summary>
        internal void Add(ModInfo item)
        {
            LoadResourse(item);
            base.Add(item);
        }

        /// <summary>
        /// Rebuilds one file's flags from its stored results using the same rules as
        /// ConflictSearch, plus Duplicates. Flags are only added, never cleared.
        /// </summary>
        public void GetTypeFile(ModInfo file)
        {
            if (file.IsFilesConflicts)
            {
                var mod = file.FilesConflictsResource.FirstOrDefault(x => !x.Key.IsReadOnly);
                var game = file.FilesConflictsResource.FirstOrDefault(x => x.Key.IsGameFile);
                if (mod.Value != null) file.ConflictType |= ConflictTypeModEnum.ConflictMod;
                if (game.Value != null) file.ConflictType |= ConflictTypeModEnum.ConflictGame;
            }
            if (file.IsFilesCopys) file.ConflictType |= ConflictTypeModEnum.Duplicates;
            if (file.ConflictType == ConflictTypeModEnum.None) file.ConflictType = ConflictTypeModEnum.None;
        }

        public void Update()
        {
            NotifyCollectionChanged();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Each notification runs as a separate task, so two notifications may reach handlers out
        /// of order.
        /// </summary>
        public void NotifyPropertyChanged(string PropertyName)
        {
            // The event is raised on a pool thread, so parallel workers never wait for handlers.
            Task.Run(() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(PropertyName)));
        }

        #endregion

        #region INotifyCollectionChanged Members

        public event System.Collections.Specialized.NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Raises the notification on the dispatcher's thread. The method is async void, so callers
        /// cannot await it.
        /// </summary>
        public async void NotifyCollectionChanged()
        {
            if (d != null)
                await d.InvokeAsync(() =>
                {
                    CollectionChanged?.Invoke(this, new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
                });
        }
        #endregion

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only records disposal; no resources are released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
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
