using System;

namespace FENLAVIA.Extensions.System
{
    /// <summary>
    /// Краткие сведения о машине для отчетов об ошибках.
    /// </summary>
    public static class SystemInfo
    {
        public static new string ToString()
        {
            return string.Format("OS: {0}; 64-bit OS: {1}; 64-bit process: {2}; CPUs: {3}; CLR: {4}",
                Environment.OSVersion, Environment.Is64BitOperatingSystem, Environment.Is64BitProcess,
                Environment.ProcessorCount, Environment.Version);
        }
    }
}
