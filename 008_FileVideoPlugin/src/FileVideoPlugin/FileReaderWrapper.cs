using System.Runtime.InteropServices;

namespace FileVideoPlugin
{
    /// <summary>
    /// The native file reader that finds the file an agent recorded at a time and the offset into
    /// it. Returns 0, or -1 (no file for the time), -2 (INI file) or -3 (file cannot be opened).
    /// </summary>
    internal static class FileReaderWrapper
    {
        [DllImport("FileReader.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int QueryVideoPosition(uint ampPort, uint epochSeconds, uint milliseconds,
            string historyFile, byte[] filePath, ref uint filePathLength, ref uint offsetMs);
    }
}
