/*
 * Checks the application layer on real files in a TempFolder. It covers duplicate and conflict
 * search over mods and game files, read-only detection, the Resource.cfg editor and converter, and
 * JSON-backed settings and storage. It also covers awaitable messenger replies, the folder filter
 * tree and the result page's commands. The editor test drives CfgEditorViewModel only by sending
 * strings through the default messenger, as the application does.
 */
using AsyncMvvmMessenger;
using FENLAVIA.Extensions.System.Settings;
using GalaSoft.MvvmLight.Messaging;
using ModConflictDetector.Converters;
using ModConflictDetector.Model;
using ModConflictDetector.Model.Analyzer;
using ModConflictDetector.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace ModConflictDetector.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// ASCII payloads. Differing text makes same-key resources differ in content while keeping
        /// their keys equal.
        /// </summary>
        private static byte[] Data(string text) => Encoding.ASCII.GetBytes(text);

        [Fact]
        public void ScanFindsConflictsAndDuplicates()
        {
            using (var dir = new TempFolder())
            {
                // Instance 1 is also in b.package with other content, so it conflicts. Instance 2
                // exists only here.
                new PackageWriter().Add(0x0333406C, 0, 1, Data("shared tuning")).Add(0x0333406C, 0, 2, Data("own")).Save(dir.File("a.package"));
                // A byte-identical copy. The asserts expect it to be flagged as a duplicate, not
                // listed as a conflict partner of a.
                File.Copy(dir.File("a.package"), dir.File("a copy.package"));
                new PackageWriter().Add(0x0333406C, 0, 1, Data("other tuning")).Save(dir.File("b.package"));
                // e shares type, group 5 and instance 9 with the game file at 127, which makes it
                // ConflictGame. f shares no key and stays None.
                new PackageWriter().Add(0x034AEECB, 5, 9, Data("user part")).Save(dir.File("e.package"));
                new PackageWriter().Add(0x034AEECB, 7, 7, Data("lone part")).Save(dir.File("f.package"));
                Directory.CreateDirectory(dir.File("game"));
                new PackageWriter().Add(0x034AEECB, 5, 9, Data("game part")).Save(dir.File("game/g.package"));

                var files = new FilesList();
                // With two listeners every setter must still work.
                files.PropertyChanged += (s, e) => { };
                files.PropertyChanged += (s, e) => { };
                // Keyed by file name for the asserts below. The false argument marks user mods,
                // and only g.package is added with true.
                var mods = new[] { "a.package", "a copy.package", "b.package", "e.package", "f.package" }
                    .ToDictionary(x => x, x => new ModInfo(dir.File(x), false));
                foreach (var mod in mods.Values) files.Add(mod);
                files.Add(new ModInfo(dir.File("game/g.package"), true));

                // Both passes run before any assert. a's ConflictType shows that flags from both
                // are combined.
                files.FindDuplicates();
                files.ConflictSearch();

                ModInfo a = mods["a.package"], copy = mods["a copy.package"], b = mods["b.package"];
                Assert.Equal(ConflictTypeModEnum.Duplicates | ConflictTypeModEnum.ConflictMod, a.ConflictType);
                Assert.Equal(ConflictTypeModEnum.Duplicates | ConflictTypeModEnum.ConflictMod, copy.ConflictType);
                Assert.DoesNotContain(copy, a.FilesConflictsResource.Keys);
                Assert.Equal(new[] { b }, a.FilesConflictsResource.Keys);
                // Key text is type (8 hex digits), group (8) and instance (16), joined by dashes.
                // Instance 1 becomes 0x0000000000000001.
                Assert.Equal("0x0333406C-0x00000000-0x0000000000000001", a.FilesConflictsResource[b].Single().GetResourceString());
                Assert.Equal("_XML", a.FilesConflictsResource[b].Single().Tag);
                Assert.Equal(ConflictTypeModEnum.ConflictMod, b.ConflictType);
                Assert.Contains(a, b.FilesConflictsResource.Keys);
                // e's only partner is a game file, so it gets ConflictGame rather than
                // ConflictMod.
                Assert.Equal(ConflictTypeModEnum.ConflictGame, mods["e.package"].ConflictType);
                Assert.Equal(ConflictTypeModEnum.None, mods["f.package"].ConflictType);
                // The cfg file exists only for the IsReadOnly check below. Game files and
                // Resource.cfg are read-only, while a user mod is not.
                File.WriteAllText(dir.File("Resource.cfg"), "Priority 500");
                Assert.False(a.IsReadOnly);
                Assert.True(files.Single(x => x.IsGameFile).IsReadOnly);
                Assert.True(new ModInfo(dir.File("Resource.cfg"), false).IsReadOnly);
                Assert.Equal(StatusAnalysis.Ready, files.StatusAnalysis);
                Assert.Equal(Status.NotStarted, files.Status);
            }
        }

        [Fact]
        public void CfgEditorListsEditsAndSavesEntries()
        {
            using (var dir = new TempFolder())
            {
                var path = dir.File("Resource.cfg");
                // One Priority line and two PackedFile lines yield two entries, so Priority is not
                // an entry of its own.
                File.WriteAllText(path, "Priority 500\r\nPackedFile *.package\r\nPackedFile Folder/*/*.package\r\n");
                var editor = new CfgEditorViewModel();
                // The editor loads the file when its path is sent as a plain string on the default
                // messenger.
                Messenger.Default.Send(path);

                Assert.Equal(2, editor.CfgData.Count);
                Assert.Equal("Folder", editor.CfgData[1].BaseDirectory);
                Assert.Equal(1, editor.CfgData[1].DepthNesting);
                Assert.Equal("package", editor.CfgData[1].FileType);

                // Changing one entry's priority inserts a Priority 1000 line just before its
                // PackedFile line. The first entry still inherits 500 from the top line.
                editor.CfgData[1].Priority = 1000;
                var edited = "Priority 500\r\nPackedFile *.package\r\nPriority 1000\r\nPackedFile Folder/*/*.package\r\n";
                Assert.Equal(edited, editor.CfgText);

                // Opening another file after a grid edit asks once; the answer "save" writes the edit.
                File.WriteAllText(dir.File("Other.cfg"), "Priority 100\r\n");
                int asked = 0;
                // The handler counts calls and always answers true, since asked starts at 0. The
                // using scope limits the handler to this one Send.
                using (Messenger.Default.RegisterAsyncMessage<NotificationMessage<object>, object>(m => Task.FromResult<object>(++asked > 0)))
                    Messenger.Default.Send(dir.File("Other.cfg"));
                Assert.Equal(1, asked);
                // The pending edit reaches the first file before Other.cfg replaces the editor
                // text.
                Assert.Equal(edited, File.ReadAllText(path));
                Assert.Equal("Priority 100\r\n", editor.CfgText);
            }
        }

        [Fact]
        public void DefaultResourceCfgConvertsBothWays()
        {
            // The assembly's compiled resource set, where the default resource.cfg is stored under
            // a lower-case path.
            var resources = new ResourceManager("ModConflictDetector.g", typeof(CfgConverter).Assembly);
            string text;
            using (var reader = new StreamReader(resources.GetStream("resources/data/resource.cfg"))) text = reader.ReadToEnd();
            var converter = new CfgConverter();
            // Convert returns object, so the result is cast to the collection type it builds.
            var entries = (FENLAVIA.Extensions.System.Collections.ObjectModel.TrulyObservableCollection<ResourceCFG>)converter.Convert(text, null, null, null);
            Assert.Equal(6, entries.Count);
            // Six entries with nesting depths 0 to 5 in order, all at priority 500. ConvertBack
            // must then rebuild the exact original text.
            Assert.Equal(Enumerable.Range(0, 6), entries.Select(x => x.DepthNesting));
            Assert.All(entries, x => Assert.Equal(500, x.Priority));
            Assert.Equal(text, converter.ConvertBack(entries, null, null, null));
        }

        [Fact]
        public void VirtualStorageAndSettingsComeBack()
        {
            using (var dir = new TempFolder())
            {
                // Four collections are filled under the same id, saved once, and read back through
                // a second, independent open.
                var data = JsonSettingsBase.OpenJsonSettings<VirtualStorageData>(dir.Path, "Data");
                var when = new DateTime(2024, 1, 2, 3, 4, 5);
                data.MoveDateFilesInformation["id"] = when;
                data.NameFilesInformation["id"] = @"C:\Mods\a.package";
                data.IconFilesInformation["id"] = "iVBORw0KGgo=";
                data.FilesInformation.Add("id");
                data.Save();

                var stored = JsonSettingsBase.OpenJsonSettings<VirtualStorageData>(dir.Path, "Data");
                Assert.Equal(new[] { "id" }, stored.FilesInformation);
                Assert.Equal(when, stored.MoveDateFilesInformation["id"]);
                Assert.Equal(@"C:\Mods\a.package", stored.NameFilesInformation["id"]);
                Assert.Equal("iVBORw0KGgo=", stored.IconFilesInformation["id"]);

                // No Save call follows: the reopen at 228 reads HomeDir and IsGameLoad back, so
                // each setter stores its value at once.
                var settings = JsonSettingsBase.OpenJsonSettings<AppSettings>(dir.Path, "Settings");
                Assert.Equal("*.package", settings.GameMask);
                settings.HomeDir = dir.Path;
                settings.IsGameLoad = false;
                var again = JsonSettingsBase.OpenJsonSettings<AppSettings>(dir.Path, "Settings");
                Assert.Equal(dir.Path, again.HomeDir);
                Assert.False(again.IsGameLoad);
                // The handler cancels only HomeDir changes. The next assignment is dropped, while
                // the GameDir change still persists.
                again.SettingChanging += (s, e) => e.Cancel = e.SettingName == nameof(AppSettings.HomeDir);
                again.HomeDir = "elsewhere";
                Assert.Equal(dir.Path, again.HomeDir);
                again.GameDir = null;
                Assert.Null(JsonSettingsBase.OpenJsonSettings<AppSettings>(dir.Path, "Settings").GameDir);
                // Reset returns the defaults: an empty HomeDir and IsGameLoad true.
                again.Reset();
                Assert.Equal(string.Empty, again.HomeDir);
                Assert.True(again.IsGameLoad);
            }
        }

        [Fact]
        public async Task AwaitableMessagesReturnTheHandlersResult()
        {
            // A private Messenger rather than Default, so these registrations cannot reach other
            // tests.
            var messenger = new Messenger();
            int calls = 0;
            // The handler yields before answering, so results and exceptions both travel back
            // through the awaited SendAsync task.
            var registration = messenger.RegisterAsyncMessage<NotificationMessage<object>, object>(async m =>
            {
                calls++;
                await Task.Yield();
                if (m.Notification == "Fail") throw new InvalidOperationException("no");
                return m.Notification + " done";
            });

            Assert.Equal("Ask done", await messenger.SendAsync<NotificationMessage<object>, object>(new NotificationMessage<object>(null, "Ask")));
            await Assert.ThrowsAsync<InvalidOperationException>(() => messenger.SendAsync<NotificationMessage<object>, object>(new NotificationMessage<object>(null, "Fail")));

            // After Dispose nothing answers. The task stays incomplete rather than faulting, and
            // calls stays at 2 because the removed handler is not run.
            registration.Dispose();
            var unanswered = messenger.SendAsync<NotificationMessage<object>, object>(new NotificationMessage<object>(null, "Ask"));
            await Task.Delay(50);
            Assert.False(unanswered.IsCompleted);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void FolderTreeListsTheFolderThenItsSubfolders()
        {
            using (var dir = new TempFolder())
            {
                Directory.CreateDirectory(dir.File("CAS/Hair"));
                Directory.CreateDirectory(dir.File("Build"));
                var tree = new FolderTreeFilter(dir.Path);

                // Every node with subfolders starts with a "*" child that shows everything under
                // the node's own Path. Sibling order is not checked, so "*" is sorted first with
                // an empty key.
                Assert.Equal(new[] { "*", "Build", "CAS" }, tree.Children.Select(x => x.Name).OrderBy(x => x == "*" ? "" : x));
                Assert.Equal("*", tree.Children[0].Name);
                Assert.True(tree.Children[0].ShowAll);
                Assert.Equal(tree.Path, tree.Children[0].Path);
                var cas = tree.Children.Single(x => x.Name == "CAS");
                Assert.Equal(new[] { "*", "Hair" }, cas.Children.Select(x => x.Name));
                // Build has no subfolders, so it gets no children at all, not even "*".
                Assert.Empty(tree.Children.Single(x => x.Name == "Build").Children);
            }
        }

        [Fact]
        public void ResultsPageFileCommandsAreOffBeforeAScan()
        {
            var page = new ScanResultViewModel();
            var commands = new[] { page.DisabledFileCommand, page.ActivationFileCommand, page.DeleteFileCommand, page.ToVirtualStorageCommand, page.OpenFileCommand, page.OpenFileInExplorerCommand };
            // Before any scan, every file command refuses an empty parameter array.
            Assert.All(commands, x => Assert.False(x.CanExecute(new object[0])));
            page.Cleanup();
        }
    }
}
