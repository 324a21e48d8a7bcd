/*
 * Checks the Utility helpers apart from any form: the UDP sender against the harness listener, the
 * instrument ini reader and writer, and the command-line parser that fills the static settings.
 */
using System.IO;
using System.Net;
using Utility;
using Xunit;

public class CommonTests : Harness
{
    [Fact]
    public void UdpCommandSenderReturnsTheBytesSentOrZeroWhenTheSendFails()
    {
        UdpCommandSender.endPoint = new IPEndPoint(IPAddress.Loopback, this.Port);
        // 12 is the ASCII byte count of COM1Transfer.
        Assert.Equal(12, UdpCommandSender.SendCommand("COM1Transfer"));
        Assert.Equal(new[] { "COM1Transfer" }, this.Received());
        UdpCommandSender.endPoint = new IPEndPoint(IPAddress.IPv6Loopback, this.Port);
        // The same port on the IPv6 loopback is the failing case; the sender returns 0 rather than
        // throwing.
        Assert.Equal(0, UdpCommandSender.SendCommand("COM1Transfer"));
    }

    [Fact]
    public void IniFilesReadsWritesAndDeletesKeysAndSections()
    {
        // The new subfolder does not exist yet, so reads give null and the first write must create
        // it.
        ApplicationSettings.iniPathInstrument = this.folder + "new/x.ini";
        Assert.Null(IniFiles.ReadInstrumentIni("A", "k"));
        IniFiles.WriteInstrumentIni("A", "k", "1");
        IniFiles.WriteInstrumentIni("B", "k", "2");
        IniFiles.WriteInstrumentIni("A", "j", "3");
        IniFiles.WriteInstrumentIni("A", "k", "4");
        // Sections and keys keep the order of their first write, and rewriting k replaces its line
        // in place.
        Assert.Equal(new[] { "[A]", "k=4", "j=3", "[B]", "k=2" }, File.ReadAllLines(ApplicationSettings.iniPathInstrument));
        // A null value drops only that key.
        IniFiles.WriteInstrumentIni("A", "k", null);
        Assert.Null(IniFiles.ReadInstrumentIni("A", "k"));
        Assert.Equal("3", IniFiles.ReadInstrumentIni("A", "j"));
        // A null key drops the whole section with its keys.
        IniFiles.WriteInstrumentIni("A", null, null);
        Assert.Equal(new[] { "[B]", "k=2" }, File.ReadAllLines(ApplicationSettings.iniPathInstrument));
    }

    [Fact]
    public void ParseCommandLineReadsTheElevenArgumentsInOrder()
    {
        // Element 0 is skipped as the program name, and the eleventh argument is not among the
        // checked settings.
        StartUp.parseCommandLine(new[] { "program", "Cockpit", "2", "127.0.0.2", "50300", "250", "True", "False", "Red", "True", "/data/", "True" });
        Assert.Equal(new object[] { "Cockpit", "2", "127.0.0.2", 50300, 250, true, false, "Red", true, "/data/" }, new object[]
        {
            InstrumentSettings.panelName, InstrumentSettings.instrumentNumber, InstrumentSettings.interfaceIPAddress,
            InstrumentSettings.interfacePortNumber, InstrumentSettings.valueReadInterval, InstrumentSettings.lockInstrument,
            InstrumentSettings.showBezel, InstrumentSettings.instrumentLighting, InstrumentSettings.enableNightMode,
            ApplicationSettings.dataFilePath,
        });
    }
}
