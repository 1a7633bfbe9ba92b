using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>The DPI modes that ApplicationConfiguration asks for.</summary>
internal enum HighDpiMode { SystemAware }

/// <summary>
/// Members of newer .NET that net48 and Mono lack, for the calls the program makes.
/// </summary>
internal static class FrameworkExtensions
{
    extension(Array)
    {
        /// <summary>Clears every element of the array.</summary>
        public static void Clear(Array array) => Array.Clear(array, 0, array.Length);
    }

    extension(nint)
    {
        /// <summary>Gets the null handle.</summary>
        public static nint Zero => 0;
    }

    extension(Application)
    {
        /// <summary>
        /// Makes the process system DPI-aware on Windows; elsewhere there is no such setting, so it returns false.
        /// </summary>
        public static bool SetHighDpiMode(HighDpiMode highDpiMode) => Environment.OSVersion.Platform == PlatformID.Win32NT && SetProcessDPIAware();
    }

    [DllImport("user32.dll")] private static extern bool SetProcessDPIAware();
}
