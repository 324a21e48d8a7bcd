using System;

namespace Utility
{
    /// <summary>
    /// Where the instrument keeps its files: the data folder (ending with its separator) and the
    /// ini file chosen at start.
    /// </summary>
    public static class ApplicationSettings
    {
        public static string dataFilePath = AppDomain.CurrentDomain.BaseDirectory;

        public static string iniPathInstrument;
    }
}
