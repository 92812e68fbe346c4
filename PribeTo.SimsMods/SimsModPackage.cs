/*
 * Wraps a package file and reads its header and resource index lazily from the shared StreamFile.
 * Categories works out the game version from the header on first read. ResourceList parses the
 * index only for versions whose layout it reads, and falls back to an empty list and the
 * ErorPackage category when parsing fails. GetStreamResource and CheckIntegrityResources then use
 * the parsed entries to read or check resource data in that same stream.
 */
using PribeTo.SimsMods.Enums;
using PribeTo.SimsMods.Methods;
using System;
using System.IO;
using System.Threading.Tasks;

namespace PribeTo.SimsMods
{
    public class SimsModPackage : SimsModBase
    {
        private ReadHeader _HeaderFile;
        /// <summary>
        /// Created on first access, so the header is read from StreamFile only when a category or
        /// the index is first needed.
        /// </summary>
        private ReadHeader HeaderFile
        {
            get
            {
                if (_HeaderFile == null) _HeaderFile = new ReadHeader(StreamFile);
                return _HeaderFile;
            }
            set { _HeaderFile = value; }
        }

        private TheSims4PackageIndexResourceList _ResourceList;
        public TheSims4PackageIndexResourceList ResourceList
        {
            get
            {
                if (_ResourceList == null)
                {
                    // Only TS4, TS3New and TS4Convert packages get an index; for any other
                    // category the getter returns null and repeats this check on every call, since
                    // nothing is cached.
                    if (Categories == PackageCategoriesEnum.TS4 ||
                        Categories == PackageCategoriesEnum.TS3New ||
                        Categories == PackageCategoriesEnum.TS4Convert)
                        try
                        {
                            _ResourceList = new TheSims4PackageIndexResourceList(StreamFile, HeaderFile);
                        }
                        catch
                        {
                            // Marking the package as broken and caching an empty list means a
                            // failed parse is not retried, and callers iterate nothing instead of
                            // meeting null.
                            Categories = PackageCategoriesEnum.ErorPackage;
                            _ResourceList = new TheSims4PackageIndexResourceList();
                        }
                }
                return _ResourceList;
            }
            private set { _ResourceList = value; }
        }

        private PackageCategoriesEnum _Categories;
        public PackageCategoriesEnum Categories
        {
            get
            {
                if (IsIndefined) return PackageCategoriesEnum.Indefined;

                // Zero, the enum default, means the category is not yet computed; if
                // GetPackageGame itself returns the zero value, the header is asked again on every
                // read.
                if (_Categories == 0)
                {
                    _Categories = HeaderFile.GetPackageGame();

                    // A TS3 result is promoted to TS3New only when the creation, last-write and
                    // last-access times of the file are all on or after a fixed cutoff; a single
                    // older timestamp keeps it TS3.
                    if (_Categories == PackageCategoriesEnum.TS3 &&
                        AboutFile.CreationTime >= new DateTime(2014, 9, 1) &&
                        AboutFile.LastWriteTime >= new DateTime(2014, 9, 1) &&
                        AboutFile.LastAccessTime >= new DateTime(2014, 9, 1))
                        _Categories = PackageCategoriesEnum.TS3New;
                }
                return _Categories;
            }
            set { _Categories = value; }
        }

        internal SimsModPackage(string file) : base(file) { }

        public Stream GetStreamResource(TheSims4PackageIndexResource rs)
        {
            // Seeks the shared StreamFile, so two calls must not overlap and any other reader of
            // StreamFile sees its position moved.
            StreamFile.Position = rs.StreamOffset;
            byte[] Data = null;
            // Equal sizes mean the data is stored raw; otherwise it goes to the decompressor with
            // both lengths. The BinaryReader is never disposed, and disposing it would also close
            // StreamFile for later reads.
            if (rs.FileSize == rs.FileSizeCompressed)
                Data = new BinaryReader(StreamFile).ReadBytes((int)rs.FileSize);
            else
                Data = Decompressor.UncompressStream(StreamFile, (int)rs.FileSize, (int)rs.FileSizeCompressed);

            // The bytes are copied into a new MemoryStream rewound to the start, so the caller
            // gets an independent stream that does not move with StreamFile.
            MemoryStream streamResource = new MemoryStream();
            streamResource.Write(Data, 0, Data.Length);
            streamResource.Position = 0;
            return streamResource;
        }


        public void CheckIntegrityResources()
        {
            Parallel.For(0, ResourceList.Count, new ParallelOptions { MaxDegreeOfParallelism = Environment.ProcessorCount }, u =>
            {
                // Flags the package when an entry's offset plus its FileSize reaches past the end
                // of the file, e.g. offset 1000 with size 500 in a 1400-byte file. One bad entry
                // is enough, and nothing here resets the category afterwards.
                if (ResourceList[u].StreamOffset + ResourceList[u].FileSize > StreamFile.Length)
                    Categories = PackageCategoriesEnum.ErorPackage;
            });
        }

        internal void Dispose()
        {
            // Reading ResourceList runs its lazy getter, so disposing a package whose index was
            // never loaded parses it first; for categories without an index the getter returns
            // null and nothing is done.
            if (ResourceList != null)
            {
                ResourceList.Dispose();
                ResourceList = null;
            }
        }
    }
}
