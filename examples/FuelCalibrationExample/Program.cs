// Opens the fuel calibration settings dialog on the ini file given as the first argument.
using System;
using Utility;

public static class Program
{
	[STAThread]
	public static void Main(string[] args)
	{
		ApplicationSettings.iniPathInstrument = args[0];
		new InstrumentSettingsForm().ShowDialog();
	}
}
