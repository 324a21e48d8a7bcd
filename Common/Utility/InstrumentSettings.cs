namespace Utility
{
    /// <summary>
    /// The settings a panel manager passes on the command line, with the values a test-panel start
    /// uses.
    /// </summary>
    public static class InstrumentSettings
    {
        public static string panelName;

        public static string instrumentNumber;

        public static string interfaceIPAddress = "127.0.0.1";

        public static int interfacePortNumber = 50210;

        public static int valueReadInterval = 100;

        public static bool lockInstrument = false;

        public static bool showBezel = true;

        public static string instrumentLighting = "";

        public static bool enableNightMode = false;

        // Nothing sets this: an unlicensed instrument hides its gauge after ten minutes.
        public static readonly bool instrumentLicensed = false;
    }
}
