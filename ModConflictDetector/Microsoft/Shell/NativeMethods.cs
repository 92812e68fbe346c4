using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security;

namespace Microsoft.Shell
{
    /// <summary>
    /// Helpful native Windows methods and declarations that are useful
    /// in the context of .Net applications.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    static class NativeMethods
    {
        /// <summary>
        /// The CommandLineToArgvW function parses a Unicode command line string and returns an array of pointers to the command line arguments,
        /// along with a count of such arguments, in a way that is similar to the standard C run-time argv and argc values.
        /// </summary>
        /// <param name="cmdLine">The command line to be parsed.</param>
        /// <param name="numArgs">Outputs the number of arguments on the given command line</param>
        [DllImport("shell32.dll", EntryPoint = "CommandLineToArgvW", CharSet = CharSet.Unicode)]
        private static extern IntPtr _CommandLineToArgvW([MarshalAs(UnmanagedType.LPWStr)] string cmdLine, out int numArgs);

        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        private static extern IntPtr _LocalFree(IntPtr hMem);

        /// <summary>
        /// The CommandLineToArgvW function parses a Unicode command line string and returns an array of pointers to the command line arguments, along with a count of such arguments, in a way that is similar to the standard C run-time argv and argc values.
        /// </summary>
        /// <param name="cmdLine">The command line to be parsed.</param>
        /// <returns>A native array of parameters</returns>
        public static string[] CommandLineToArgvW(string cmdLine)
        {
            // argv starts at zero so the finally block has a defined value to pass to LocalFree
            // even when the native call fails.
            var argv = IntPtr.Zero;
            try
            {
                int numArgs = 0;
                argv = _CommandLineToArgvW(cmdLine, out numArgs);
                if (argv == IntPtr.Zero)
                {
                    // A zero pointer means parsing failed and no array was allocated, so nothing
                    // is read.
                    throw new Win32Exception();
                }
                var result = new string[numArgs];
                for (int i = 0; i < numArgs; i++)
                {
                    // The native result is a contiguous array of numArgs string pointers; entry i
                    // sits at byte i times pointer size, e.g. entry 2 on 64-bit is at byte 16.
                    IntPtr currArg = Marshal.ReadIntPtr(argv, i * Marshal.SizeOf(typeof(IntPtr)));
                    // Each string is copied into managed memory here, before the finally block
                    // frees the block it points into.
                    result[i] = Marshal.PtrToStringUni(currArg);
                }
                return result;
            }
            finally
            {
                // Runs on both the return path and the throw path.
                _LocalFree(argv);
            }
        }

        public delegate IntPtr MessageHandler(WM uMsg, IntPtr wParam, IntPtr lParam, out bool handled);

    }
}
