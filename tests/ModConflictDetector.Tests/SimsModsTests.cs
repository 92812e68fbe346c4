/*
 * Builds packages with PackageWriter and script archives with ZipFile, opens them through
 * SimsModBase.FileOpen, and checks what the library reports. The checks cover categories, resource
 * keys in index order, and resource bytes for raw, zlib and RefPack storage. They also cover both
 * index flags, damaged or foreign files, script archive sorting, renaming to and from .disabled,
 * and parsing of CASP and CWAL bodies from hand-written streams.
 */
using FENLAVIA.SimsMods.PackedFile.Enums;
using FENLAVIA.SimsMods.PackedFile.Types;
using PribeTo.SimsMods;
using PribeTo.SimsMods.Enums;
using PribeTo.SimsMods.Exceptions;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;

namespace ModConflictDetector.Tests
{
    public class SimsModsTests
    {
        /// <summary>
        /// Stored with compression code 0, so reading the resource must give these exact bytes
        /// back.
        /// </summary>
        private static readonly byte[] Plain = Encoding.ASCII.GetBytes("stored as is");
        private static readonly byte[] Zipped = Encoding.ASCII.GetBytes("zlib zlib zlib zlib zlib resource");
        // RefPack: 3 literals "ABC" and a copy of 6 from 3 back, then the end code with 1 literal "X".
        private static readonly byte[] RefPack = { 0x10, 0xFB, 0x00, 0x00, 0x0A, 0x0F, 0x02, 0x41, 0x42, 0x43, 0xFD, 0x58 };

        /// <summary>
        /// Copies a whole resource stream into an array so the content can be compared.
        /// </summary>
        private static byte[] Read(Stream s) { var ms = new MemoryStream(); s.CopyTo(ms); return ms.ToArray(); }

        [Fact]
        public void Ts4PackageGivesItsResourcesBack()
        {
            using (var dir = new TempFolder())
            {
                // One entry per storage kind: raw, zlib (code 0x5A42) and RefPack (code 0xFFFF).
                // The RefPack MemSize of 10 equals the length of ABCABCABCX. Group 0x80000000 and
                // a full 64-bit instance check that the high bit and both instance halves come
                // back.
                new PackageWriter()
                    .Add(0x034AEECB, 0x80000000, 0x0123456789ABCDEF, Plain)
                    .AddZlib(0x0333406C, 0, 2, Zipped)
                    .AddStored(0x00B2D882, 7, 3, RefPack, 10, 0xFFFF)
                    .Save(dir.File("mod.package"));

                using (var mod = SimsModBase.FileOpen(dir.File("mod.package")))
                {
                    var package = mod.ToSimsModPackage();
                    // Major 2 with the default Minor of 1 gives TS4.
                    Assert.Equal(PackageCategoriesEnum.TS4, package.Categories);
                    // ResourceList follows the order of the index records, and ToString uses the
                    // type-group-instance hex form.
                    Assert.Equal(new[] { "0x034AEECB-0x80000000-0x0123456789ABCDEF", "0x0333406C-0x00000000-0x0000000000000002", "0x00B2D882-0x00000007-0x0000000000000003" },
                        package.ResourceList.Select(r => r.ToString()));
                    Assert.Equal(Plain, Read(package.GetStreamResource(package.ResourceList[0])));
                    Assert.Equal(Zipped, Read(package.GetStreamResource(package.ResourceList[1])));
                    Assert.Equal("ABCABCABCX", Encoding.ASCII.GetString(Read(package.GetStreamResource(package.ResourceList[2]))));
                }
            }
        }

        [Fact]
        public void IndexWithTypeHeldOnceAndRefPackLongCodes()
        {
            // RefPack: 4 literals, a 3-byte code copying 8 from 4 back, a 4-byte code copying 10 from 12 back, end.
            byte[] refPack = { 0x10, 0xFB, 0x00, 0x00, 0x16, 0xE0, 0x41, 0x42, 0x43, 0x44, 0x84, 0x00, 0x03, 0xC0, 0x00, 0x0B, 0x05, 0xFC };
            // MemSize 22 matches the output: ABCD five times is 20 characters, plus AB makes 22.
            using (var dir = new TempFolder())
            {
                // With SameType, the type appears once in the index. Both records then lack a type
                // field, yet the reader must still report 0x00B2D882 for each.
                new PackageWriter { SameType = true }
                    .AddStored(0x00B2D882, 1, 10, refPack, 22, 0xFFFF)
                    .Add(0x00B2D882, 2, 20, Plain)
                    .Save(dir.File("same.package"));

                using (var mod = SimsModBase.FileOpen(dir.File("same.package")))
                {
                    var package = mod.ToSimsModPackage();
                    Assert.Equal(new[] { "0x00B2D882-0x00000001-0x000000000000000A", "0x00B2D882-0x00000002-0x0000000000000014" },
                        package.ResourceList.Select(r => r.ToString()));
                    Assert.Equal("ABCDABCDABCDABCDABCDAB", Encoding.ASCII.GetString(Read(package.GetStreamResource(package.ResourceList[0]))));
                    Assert.Equal(Plain, Read(package.GetStreamResource(package.ResourceList[1])));
                }

                // Both instances share low word 7 and differ only in their high words 5 and 6. The
                // reader must rebuild each full instance from the shared low word and its own high
                // word.
                new PackageWriter { SameInstanceLow = true }
                    .Add(0x00B2D882, 1, 0x500000007, Plain)
                    .AddZlib(0x0333406C, 2, 0x600000007, Zipped)
                    .Save(dir.File("low.package"));
                using (var mod = SimsModBase.FileOpen(dir.File("low.package")))
                {
                    var package = mod.ToSimsModPackage();
                    Assert.Equal(new[] { "0x00B2D882-0x00000001-0x0000000500000007", "0x0333406C-0x00000002-0x0000000600000007" },
                        package.ResourceList.Select(r => r.ToString()));
                    // The zlib entry comes second, so its offset depends on the 12-byte entry
                    // before it being read correctly.
                    Assert.Equal(Zipped, Read(package.GetStreamResource(package.ResourceList[1])));
                }
            }
        }

        [Fact]
        public void Sims3PackagesAreTs3()
        {
            using (var dir = new TempFolder())
            {
                // Minor 0 gives the older format. The two files are identical except for their
                // timestamps.
                new PackageWriter { Minor = 0 }.Add(1, 2, 3, Plain).Save(dir.File("old.package"));
                var info = new FileInfo(dir.File("old.package"));
                // All three file times are set to an older value. That alone makes this file TS3
                // with no resource list, while the fresh copy is TS3New with its one resource.
                info.CreationTime = info.LastWriteTime = info.LastAccessTime = new System.DateTime(2012, 1, 1);
                new PackageWriter { Minor = 0 }.Add(1, 2, 3, Plain).Save(dir.File("new.package"));

                using (var mod = SimsModBase.FileOpen(dir.File("old.package")))
                {
                    Assert.Equal(PackageCategoriesEnum.TS3, mod.ToSimsModPackage().Categories);
                    Assert.Null(mod.ToSimsModPackage().ResourceList);
                }
                using (var mod = SimsModBase.FileOpen(dir.File("new.package")))
                {
                    Assert.Equal(PackageCategoriesEnum.TS3New, mod.ToSimsModPackage().Categories);
                    Assert.Single(mod.ToSimsModPackage().ResourceList);
                }
            }
        }

        [Fact]
        public void BrokenPackagesAreErorPackage()
        {
            using (var dir = new TempFolder())
            {
                // extraOffset 100000 points the only entry far past the end of the file. The
                // header is still valid, so the file first reads as TS4.
                new PackageWriter().Add(1, 2, 3, Plain).Save(dir.File("past.package"), 100000);
                File.WriteAllText(dir.File("text.package"), "this is not a package");

                using (var mod = SimsModBase.FileOpen(dir.File("past.package")))
                {
                    var package = mod.ToSimsModPackage();
                    Assert.Equal(PackageCategoriesEnum.TS4, package.Categories);
                    package.CheckIntegrityResources();
                    Assert.Equal(PackageCategoriesEnum.ErorPackage, package.Categories);
                }
                using (var mod = SimsModBase.FileOpen(dir.File("text.package")))
                    Assert.Equal(PackageCategoriesEnum.ErorPackage, mod.ToSimsModPackage().Categories);
            }
        }

        /// <summary>
        /// Each entry holds "content of " plus its own name, so extracted files can be matched to
        /// their entries.
        /// </summary>
        private static void Zip(string path, params string[] names)
        {
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
                foreach (var name in names)
                    using (var w = new StreamWriter(zip.CreateEntry(name).Open())) w.Write("content of " + name);
        }

        [Fact]
        public void ScriptArchivesAreSortedByContents()
        {
            using (var dir = new TempFolder())
            {
                // Python files plus a readme make NormalScript. Extracting with "py" keeps a.py
                // but not b.pyo, as the file listing shows.
                Zip(dir.File("normal.ts4script"), "a.py", "b.pyo", "readme.txt");
                // A package inside the archive makes it RequiresExtraction, even though a.py is
                // also present.
                Zip(dir.File("inner.ts4script"), "inner.package", "a.py");
                // An archive with no script files is IncorrectContents.
                Zip(dir.File("empty.ts4script"), "readme.txt");
                Directory.CreateDirectory(dir.File("out"));

                using (var mod = SimsModBase.FileOpen(dir.File("normal.ts4script")))
                {
                    // Categories is an int here, so the enum value is cast before comparing.
                    Assert.Equal((int)ScriptCategoriesEnum.NormalScript, mod.Categories);
                    mod.ToSimsModScript().SaveExtract(dir.File("out"), "py");
                }
                Assert.Equal(new[] { "a.py" }, Directory.GetFiles(dir.File("out")).Select(Path.GetFileName));
                Assert.Equal("content of a.py", File.ReadAllText(Path.Combine(dir.File("out"), "a.py")));
                using (var mod = SimsModBase.FileOpen(dir.File("inner.ts4script")))
                    Assert.Equal(ScriptCategoriesEnum.RequiresExtraction, mod.ToSimsModScript().Categories);
                using (var mod = SimsModBase.FileOpen(dir.File("empty.ts4script")))
                    Assert.Equal(ScriptCategoriesEnum.IncorrectContents, mod.ToSimsModScript().Categories);
            }
        }

        [Fact]
        public void OtherFilesAndDisabling()
        {
            using (var dir = new TempFolder())
            {
                File.WriteAllText(dir.File("Resource.cfg"), "Priority 500");
                File.WriteAllText(dir.File("notes.txt"), "x");
                // The folder name itself ends in .disabled. Disabling and undisabling must change
                // only the file name, never the folder.
                Directory.CreateDirectory(dir.File("Old.disabled"));
                new PackageWriter().Add(1, 2, 3, Plain).Save(dir.File("Old.disabled/mod.package"));

                using (var mod = SimsModBase.FileOpen(dir.File("Resource.cfg")))
                {
                    // The category is compared as a raw int. Converting this file to a package
                    // throws SimsModBaseCanNotConvert.
                    Assert.Equal(1024, mod.Categories);
                    Assert.Throws<SimsModBaseCanNotConvert>(() => mod.ToSimsModPackage());
                }
                using (var mod = SimsModBase.FileOpen(dir.File("notes.txt")))
                    Assert.Equal(OtherCategoriesEnum.Unknown, mod.ToSimsModOther().Categories);

                using (var mod = SimsModBase.FileOpen(dir.File("Old.disabled/mod.package")))
                    mod.Disabling();
                // Disabling appends .disabled to the file name and leaves no file under the old
                // name.
                Assert.True(File.Exists(dir.File("Old.disabled/mod.package.disabled")));
                Assert.False(File.Exists(dir.File("Old.disabled/mod.package")));

                using (var mod = SimsModBase.FileOpen(dir.File("Old.disabled/mod.package.disabled")))
                {
                    Assert.Equal(TypeISimsModEnum.Disabled, mod.TypeISimsMod);
                    Assert.NotEmpty(mod.ToString());
                    // UnDisabling strips the suffix again, bringing back the original file name.
                    mod.ToSimsModDisabled().UnDisabling();
                }
                Assert.True(File.Exists(dir.File("Old.disabled/mod.package")));
                Assert.False(File.Exists(dir.File("Old.disabled/mod.package.disabled")));
            }
        }

        [Fact]
        public void CaspAndCwalResourcesAreRead()
        {
            // A CASP body written by hand with little-endian BinaryWriter values. The name is
            // stored as a byte count followed by big-endian UTF-16 text: 12 characters become 24
            // bytes. The flag byte is written last.
            var casp = new MemoryStream();
            var bw = new BinaryWriter(casp);
            bw.Write(0x2Cu); bw.Write(100u); bw.Write(0u);
            byte[] name = Encoding.BigEndianUnicode.GetBytes("yfTop_Blouse");
            bw.Write((byte)name.Length); bw.Write(name);
            bw.Write(1.5f); bw.Write((ushort)2); bw.Write(3u); bw.Write(4u);
            bw.Write((byte)ParmFlag.Package);
            casp.Position = 0;
            var part = new CASPType(casp);
            Assert.Equal("yfTop_Blouse", part.Name);
            Assert.Equal(ParmFlag.Package, part.ParameterFlags);

            var cwal = new MemoryStream();
            bw = new BinaryWriter(cwal);
            // Five uints. The third one must come back as NameHash.
            bw.Write(7u); bw.Write(9u); bw.Write(0xDEADBEEFu); bw.Write(0u); bw.Write(100u);
            cwal.Position = 0;
            Assert.Equal(0xDEADBEEFu, new CWALType(cwal).NameHash);
        }
    }
}
