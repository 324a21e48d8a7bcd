namespace Utility
{
    public static class StartUp
    {
        /// <summary>
        /// Reads the panel manager's arguments. args[0] is the program's path; the eleventh
        /// argument, the panel's licence flag, is not read.
        /// </summary>
        public static void parseCommandLine(string[] args)
        {
            InstrumentSettings.panelName = args[1];
            InstrumentSettings.instrumentNumber = args[2];
            InstrumentSettings.interfaceIPAddress = args[3];
            InstrumentSettings.interfacePortNumber = int.Parse(args[4]);
            InstrumentSettings.valueReadInterval = int.Parse(args[5]);
            InstrumentSettings.lockInstrument = bool.Parse(args[6]);
            InstrumentSettings.showBezel = bool.Parse(args[7]);
            InstrumentSettings.instrumentLighting = args[8];
            InstrumentSettings.enableNightMode = bool.Parse(args[9]);
            ApplicationSettings.dataFilePath = args[10];
        }
    }
}
