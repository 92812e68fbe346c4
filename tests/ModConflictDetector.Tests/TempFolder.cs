/*
 * Gives each test a uniquely named folder under the system temp path, created on construction and
 * deleted recursively on Dispose.
 */
using System;
using System.IO;

namespace ModConflictDetector.Tests
{
    /// <summary>
    /// A folder of its own for each test, removed afterwards.
    /// </summary>
    public class TempFolder : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "mcd-" + Guid.NewGuid().ToString("N"));

        public TempFolder() => Directory.CreateDirectory(Path);

        public string File(string name) => System.IO.Path.Combine(Path, name);

        public void Dispose()
        {
            // Both exceptions are swallowed so these cleanup failures do not fail the test.
            try { Directory.Delete(Path, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
