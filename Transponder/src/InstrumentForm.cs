/*
 * Shows a transponder gauge in a borderless, topmost window drawn by a PerpetuumSoft
 * IndicatorWidget, and keeps it in step with shared memory maps. On load, named sliders and groups
 * are looked up in the widget's instrument model. Meter, bezel and window settings are then read
 * from the instrument ini, and updateTimer starts polling. Each tick copies the active code, ident
 * state, altitude, avionics power and lighting from the maps, and hands queued button presses to
 * HandleButton. Mouse clicks, the knob and PressButton edit a four-digit standby code held in
 * codeDisplaySlider, and swapping codes sends the active code over UDP as an XPNDR command.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Linq;
using System.Runtime.InteropServices;
using Utility;
using System.IO.Ports;
using PerpetuumSoft.Instrumentation.Model;
using PerpetuumSoft.Instrumentation.Windows.Forms;

public sealed class InstrumentForm : System.Windows.Forms.Form
{
	/// <summary>
	/// Used with ReleaseCapture in InstrumentWidget_MouseDown to start a window drag on this
	/// borderless form.
	/// </summary>
	[DllImport("user32.dll", EntryPoint = "SendMessage")]
	public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

	[DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
	public static extern bool ReleaseCapture();

	/// <summary>
	/// The constructor counts these arguments: twelve or more select the panel launch path.
	/// </summary>
	public string[] CommandLineArgs = Environment.GetCommandLineArgs();

	/// <summary>
	/// When true, left-drag, wheel zoom and key zoom are all ignored. It is loaded from the ini and
	/// forced on by lockInstrument.
	/// </summary>
	private bool positionLocked = false;

	/// <summary>
	/// Scale applied to the 200×200 base size. It changes in steps of 0.0075 and is persisted as
	/// WindowProperties/Zoom.
	/// </summary>
	private double zoomFactor = 1;

	/// <summary>
	/// Cycles 1–4 via COWL_KNB and is copied to digitSelectSlider. The digit edits read the
	/// slider's value, not this field.
	/// </summary>
	public int SelectedDigit = 1;

	/// <summary>
	/// Bound to the model element "Adjust_Code_Digit4". It holds the active code that
	/// SendActiveCode transmits and that each timer tick refreshes from RadioData while powered.
	/// </summary>
	private PerpetuumSoft.Instrumentation.Model.Slider activeCodeSlider;

	private PerpetuumSoft.Instrumentation.Model.Slider codeDisplaySlider;

	private PerpetuumSoft.Instrumentation.Model.Slider identSlider;

	private PerpetuumSoft.Instrumentation.Model.Slider altitudeSlider;

	private PerpetuumSoft.Instrumentation.Model.Slider digitSelectSlider;

	private PerpetuumSoft.Instrumentation.Model.Slider knobSlider;

	private PerpetuumSoft.Instrumentation.Model.Slider testSwitchSlider;

	/// <summary>
	/// Code loaded into the active slot by the test switch. It is read from
	/// MeterProperties/Latitude, defaulting to 1200.
	/// </summary>
	private double vfrCode = 1200;

	/// <summary>
	/// Mirrors codeDisplaySlider.Value after every edit or swap, and seeds the slider on load.
	/// </summary>
	private double displayCode = 1234;

	private PerpetuumSoft.Instrumentation.Model.Joint leverJoint;

	private PerpetuumSoft.Instrumentation.Model.Group bezelGroup;

	private PerpetuumSoft.Instrumentation.Model.Group redIlluminationGroup;

	private PerpetuumSoft.Instrumentation.Model.Group whiteIlluminationGroup;

	private PerpetuumSoft.Instrumentation.Model.Group illuminationGroup;

	/// <summary>
	/// Gate for every button action and for sending codes. It is set only through SetPower.
	/// </summary>
	private bool avionicsPowered = false;

	private bool codeEditing = false;

	/// <summary>
	/// Scratch digits, rebuilt by SplitCode before every edit.
	/// </summary>
	private string[] codeDigits = new string[4];

	/// <summary>
	/// The scale maximum from LoadMeterSettings. It lets the knob handler detect a wrap between 0
	/// and the top of the scale.
	/// </summary>
	private double knobMaximum;

	/// <summary>
	/// Knob value from the previous change event, compared against the new value to decide the
	/// direction.
	/// </summary>
	private double previousKnobValue;

	private IContainer components;

	private IndicatorWidget instrumentWidget;

	private Timer updateTimer;

	private ContextMenuStrip contextMenuStrip;

	private ToolStripMenuItem resetPositionToolStripMenuItem;

	private ToolStripMenuItem lockPositionToolStripMenuItem;

	private ToolStripMenuItem toggleIndicatorBezelToolStripMenuItem;

	private ToolStripSeparator toolStripSeparator1;

	private ToolStripMenuItem resetMeterPositionToolStripMenuItem;

	private ToolStripSeparator toolStripSeparator2;

	private ToolStripMenuItem closeToolStripMenuItem;

	private Timer identTimer;

	public InstrumentForm()
	{
		InitializeComponent();
		// Twelve or more arguments mean the instrument was launched with panel settings. The ini
		// is then dataFilePath/panelName/instrumentNumber.ini, and the Close item is hidden.
		if ((CommandLineArgs.Length >= 12))
		{
			Utility.StartUp.parseCommandLine(CommandLineArgs);
			Utility.ApplicationSettings.iniPathInstrument = ((Utility.ApplicationSettings.dataFilePath + "/")
						+ (Utility.InstrumentSettings.panelName + ("/" + (Utility.InstrumentSettings.instrumentNumber + ".ini"))));
			closeToolStripMenuItem.Visible = false;
			toolStripSeparator2.Visible = false;
			// IPAddress.Parse throws on a malformed address string, so a bad interfaceIPAddress
			// stops the form from being constructed.
			UdpCommandSender.address = IPAddress.Parse(Utility.InstrumentSettings.interfaceIPAddress.Trim());
			UdpCommandSender.port = Utility.InstrumentSettings.interfacePortNumber;
			UdpCommandSender.endPoint = new System.Net.IPEndPoint(UdpCommandSender.address, UdpCommandSender.port);
			if (Utility.InstrumentSettings.lockInstrument)
			{
				instrumentWidget.ContextMenu = null;
			}
		}
		else
		{
			Utility.ApplicationSettings.iniPathInstrument = (Utility.ApplicationSettings.dataFilePath + "/CoPilotSimRoom_1.ini");
			// Uses whatever address and port UdpCommandSender already holds.
			UdpCommandSender.endPoint = new System.Net.IPEndPoint(UdpCommandSender.address, UdpCommandSender.port);
		}
		// Without a license, demoTimer hides the widget after 600000 ms (ten minutes). The timer
		// keeps running, and each later tick just hides the widget again.
		if (!Utility.InstrumentSettings.instrumentLicensed)
		{
			Timer demoTimer = new System.Windows.Forms.Timer();
			demoTimer.Tick += new System.EventHandler(this.DemoTimer_Tick);
			demoTimer.Interval = 600000;
			demoTimer.Enabled = true;
		}
		// The wheel is wired here rather than in InitializeComponent, alongside the designer's
		// mouse and key events.
		instrumentWidget.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.InstrumentWidget_MouseWheel);
	}

	private void DemoTimer_Tick(object sender, EventArgs e)
	{
		instrumentWidget.Visible = false;
	}

	private void ApplyZoom(double value)
	{
		// The form and the widget are both square. Zoom 1.25 gives Round(250) = 250, so the window
		// is 250×250 pixels.
		Size = new System.Drawing.Size(((int)(System.Math.Round((200 * value)))), ((int)(System.Math.Round((200 * value)))));
		instrumentWidget.Size = Size;
		instrumentWidget.ZoomScale = value;
	}

	private void InstrumentWidget_MouseWheel(object sender, MouseEventArgs e)
	{
		if (!positionLocked)
		{
			// One standard wheel notch reports 120, so 120 / 1000 / 16 = 0.0075. That matches the
			// step used by the + and − keys.
			double delta = e.Delta / 1000.0 / 16.0;
			zoomFactor = (zoomFactor + delta);
			ApplyZoom(zoomFactor);
			SaveWindowSettings();
		}
	}

	private void Instrument_KeyDown(object sender, KeyEventArgs e)
	{
		// A locked gauge keeps its size, as with the wheel.
		if (positionLocked)
		{
			return;
		}
		// Any key other than Add or Subtract leaves delta at 0. The current zoom is still
		// reapplied and saved.
		double delta = 0;
		if ((e.KeyCode == Keys.Add))
		{
			delta = 0.00750;
		}
		else if ((e.KeyCode == Keys.Subtract))
		{
			delta = -0.00750;
		}
		zoomFactor = (zoomFactor + delta);
		ApplyZoom(zoomFactor);
		SaveWindowSettings();
	}

	/// <summary>
	/// Position is stored relative to the current screen's origin, together with that screen's
	/// index. For example, a form at X=2000 on a screen starting at X=1920 is saved as
	/// Display_X=80.
	/// </summary>
	private void SaveWindowSettings()
	{
		Screen screen = Screen.FromControl(this);
		int displayNo = Array.IndexOf(Screen.AllScreens, screen);
		var screenX = screen.Bounds.X;
		var screenY = screen.Bounds.Y;
		int currentDisplayX = ((Location.X - screenX));
		int currentDisplayY = ((Location.Y - screenY));
		Utility.IniFiles.WriteInstrumentIni("DisplayProperties", "Display", displayNo.ToString());
		Utility.IniFiles.WriteInstrumentIni("DisplayProperties", "Display_X", currentDisplayX.ToString());
		Utility.IniFiles.WriteInstrumentIni("DisplayProperties", "Display_Y", currentDisplayY.ToString());
		Utility.IniFiles.WriteInstrumentIni("DisplayProperties", "Locked", lockPositionToolStripMenuItem.Checked.ToString());
		Utility.IniFiles.WriteInstrumentIni("WindowProperties", "Zoom", zoomFactor.ToString());
	}

	private void LoadWindowSettings()
	{
		// Nothing is restored unless Display_X exists. Once it does, Display_Y is parsed as well,
		// so both keys are expected together.
		if ((Utility.IniFiles.ReadInstrumentIni("DisplayProperties", "Display_X") != null))
		{
			int displayNo = 0;
			if ((Utility.IniFiles.ReadInstrumentIni("DisplayProperties", "Display") != null))
			{
				displayNo = int.Parse(Utility.IniFiles.ReadInstrumentIni("DisplayProperties", "Display"));
			}
			// A saved index beyond the attached screens falls back to screen 0, so the offset is
			// applied to the primary bounds.
			if ((displayNo > (Screen.AllScreens.Count() - 1)))
			{
				displayNo = 0;
			}
			Screen screen = Screen.AllScreens[displayNo];
			int screenX = screen.Bounds.X;
			int screenY = screen.Bounds.Y;
			int X = (int.Parse(Utility.IniFiles.ReadInstrumentIni("DisplayProperties", "Display_X")) + screenX);
			int Y = (int.Parse(Utility.IniFiles.ReadInstrumentIni("DisplayProperties", "Display_Y")) + screenY);
			Location = new System.Drawing.Point(X, Y);
			if ((Utility.IniFiles.ReadInstrumentIni("DisplayProperties", "Locked") != null))
			{
				// A saved Locked=False is still overridden by lockInstrument.
				positionLocked = ((bool.Parse(Utility.IniFiles.ReadInstrumentIni("DisplayProperties", "Locked")) || Utility.InstrumentSettings.lockInstrument));
			}
			else
			{
				positionLocked = false;
			}
			lockPositionToolStripMenuItem.Checked = positionLocked;
			if ((Utility.IniFiles.ReadInstrumentIni("WindowProperties", "Zoom") != null))
			{
				zoomFactor = double.Parse(Utility.IniFiles.ReadInstrumentIni("WindowProperties", "Zoom"));
			}
		}
		// This runs even without saved settings, so the default zoom of 1 yields 200×200.
		ApplyZoom(zoomFactor);
	}

	private void LoadMeterSettings()
	{
		if ((Utility.IniFiles.ReadInstrumentIni("MeterProperties", "Latitude") != null))
		{
			vfrCode = System.Convert.ToDouble(Utility.IniFiles.ReadInstrumentIni("MeterProperties", "Latitude"));
		}
		else
		{
			vfrCode = 1200;
		}
		if ((Utility.IniFiles.ReadInstrumentIni("MeterProperties", "TestSwitch") != null))
		{
			testSwitchSlider.Value = System.Convert.ToDouble(Utility.IniFiles.ReadInstrumentIni("MeterProperties", "TestSwitch"));
		}
		else
		{
			testSwitchSlider.Value = 0;
		}
		// The maximum of "INDICATOR.G1", defaulting to 6, is also copied to knobMaximum for wrap
		// detection in KnobSlider_ValueChanged.
		PerpetuumSoft.Instrumentation.Model.Scale scale = (instrumentWidget.Instrument.GetObject("INDICATOR.G1") as PerpetuumSoft.Instrumentation.Model.Scale);
		if ((Utility.IniFiles.ReadInstrumentIni("ScaleProperties", "Value_Max") != null))
		{
			scale.Maximum = double.Parse(Utility.IniFiles.ReadInstrumentIni("ScaleProperties", "Value_Max"));
		}
		else
		{
			scale.Maximum = 6;
		}
		knobMaximum = scale.Maximum;
		instrumentWidget.Instrument.Recalculate();
	}

	private void InstrumentForm_Load(object sender, EventArgs e)
	{
		// These lookups must come first, because ApplyBezelSetting, LoadMeterSettings and SetPower
		// all dereference the fields assigned here.
		identSlider = (instrumentWidget.Instrument.GetObject("IDENT") as PerpetuumSoft.Instrumentation.Model.Slider);
		activeCodeSlider = (instrumentWidget.Instrument.GetObject("Adjust_Code_Digit4") as PerpetuumSoft.Instrumentation.Model.Slider);
		codeDisplaySlider = (instrumentWidget.Instrument.GetObject("Code_Display") as PerpetuumSoft.Instrumentation.Model.Slider);
		altitudeSlider = (instrumentWidget.Instrument.GetObject("ALTITUDE_DISPLAY") as PerpetuumSoft.Instrumentation.Model.Slider);
		digitSelectSlider = (instrumentWidget.Instrument.GetObject("CodeHighlight") as PerpetuumSoft.Instrumentation.Model.Slider);
		knobSlider = (instrumentWidget.Instrument.GetObject("Scale") as PerpetuumSoft.Instrumentation.Model.Slider);
		testSwitchSlider = (instrumentWidget.Instrument.GetObject("TestSwitch") as PerpetuumSoft.Instrumentation.Model.Slider);
		knobSlider.ValueChanged += new PerpetuumSoft.Framework.Model.PropertyEventHandler(this.KnobSlider_ValueChanged);
		leverJoint = (instrumentWidget.Instrument.GetObject("JOINT.01") as PerpetuumSoft.Instrumentation.Model.Joint);
		illuminationGroup = (instrumentWidget.Instrument.GetObject("Illumination") as PerpetuumSoft.Instrumentation.Model.Group);
		bezelGroup = (instrumentWidget.Instrument.GetObject("Bezel") as PerpetuumSoft.Instrumentation.Model.Group);
		redIlluminationGroup = (instrumentWidget.Instrument.GetObject("Illumination_Grp1") as PerpetuumSoft.Instrumentation.Model.Group);
		whiteIlluminationGroup = (instrumentWidget.Instrument.GetObject("Illumination_Grp2") as PerpetuumSoft.Instrumentation.Model.Group);
		redIlluminationGroup.Visible = false;
		whiteIlluminationGroup.Visible = false;
		ApplyBezelSetting();
		LoadMeterSettings();
		LoadWindowSettings();
		OpenMemoryMaps();
		if (Utility.InstrumentSettings.lockInstrument)
		{
			// With lockInstrument set, the position and size are locked, whatever the ini says,
			// and the menu is removed, so they cannot be unlocked from it.
			instrumentWidget.ContextMenuStrip = null;
			positionLocked = true;
		}
		// The polling rate comes from valueReadInterval. The first tick cannot run until this Load
		// handler returns, since both run on the UI thread.
		updateTimer.Interval = Utility.InstrumentSettings.valueReadInterval;
		updateTimer.Enabled = true;
		codeDisplaySlider.Value = displayCode;
		digitSelectSlider.Value = 1;
		// The gauge starts unpowered, so buttons do nothing until a tick reads AvionicsPowerOn >
		// 0.
		SetPower(false);
	}

	/// <summary>
	/// A Bezel key in the ini overrides showBezel, and the menu item's Checked flag records whether
	/// such an override is present. The item's Text is later compared in ToggleBezel_Click to
	/// decide what to write.
	/// </summary>
	private void ApplyBezelSetting()
	{
		if ((Utility.IniFiles.ReadInstrumentIni("Settings", "Bezel") != null))
		{
			bezelGroup.Visible = System.Convert.ToBoolean(Utility.IniFiles.ReadInstrumentIni("Settings", "Bezel"));
			if (!bezelGroup.Visible)
			{
				toggleIndicatorBezelToolStripMenuItem.Text = "Hide Indicator Bezel";
			}
			else
			{
				toggleIndicatorBezelToolStripMenuItem.Text = "Show Indicator Bezel";
			}
			toggleIndicatorBezelToolStripMenuItem.Checked = true;
		}
		else
		{
			bezelGroup.Visible = Utility.InstrumentSettings.showBezel;
			if (bezelGroup.Visible)
			{
				toggleIndicatorBezelToolStripMenuItem.Text = "Hide Indicator Bezel";
			}
			else
			{
				toggleIndicatorBezelToolStripMenuItem.Text = "Show Indicator Bezel";
			}
			toggleIndicatorBezelToolStripMenuItem.Checked = false;
		}
		instrumentWidget.Instrument.Recalculate();
	}

	private void OpenMemoryMaps()
	{
		// Each map is opened and then initialized before UpdateTimer_Tick first reads it.
		MemoryMap.AcfSystemsData.openOrCreate();
		MemoryMap.AcfSystemsData.initialize();
		MemoryMap.EnviroData.openOrCreate();
		MemoryMap.EnviroData.initialize();
		MemoryMap.RadioData.openOrCreate();
		MemoryMap.RadioData.initialize();
		MemoryMap.FlightData.openOrCreate();
		MemoryMap.FlightData.initialize();
		MemoryMap.ButtonData.openOrCreate();
		MemoryMap.ButtonData.initialize();
	}

	/// <summary>
	/// Pads the code's decimal text to four digits. For example, 42 gives "42", which becomes
	/// {"0","0","4","2"}. Any other text length leaves all four entries null.
	/// </summary>
	private string[] SplitCode(double value)
	{
		string[] strings = new string[4];
		string squawk = value.ToString();
		try
		{
			if ((squawk.Length == 4))
			{
				strings[0] = squawk.Substring(0, 1);
				strings[1] = squawk.Substring(1, 1);
				strings[2] = squawk.Substring(2, 1);
				strings[3] = squawk.Substring(3, 1);
			}
			else if ((squawk.Length == 3))
			{
				strings[0] = "0";
				strings[1] = squawk.Substring(0, 1);
				strings[2] = squawk.Substring(1, 1);
				strings[3] = squawk.Substring(2, 1);
			}
			else if ((squawk.Length == 2))
			{
				strings[0] = "0";
				strings[1] = "0";
				strings[2] = squawk.Substring(0, 1);
				strings[3] = squawk.Substring(1, 1);
			}
			else if ((squawk.Length == 1))
			{
				strings[0] = "0";
				strings[1] = "0";
				strings[2] = "0";
				strings[3] = squawk.Substring(0, 1);
			}
		}
		catch { }
		return strings;
	}

	/// <summary>
	/// Concatenates the digits and parses them, so {"0","0","4","2"} becomes 42. A parse failure is
	/// swallowed and returns 0.
	/// </summary>
	private double JoinCode(string[] digits)
	{
		double code = 0;
		try
		{
			code = double.Parse(digits[0] + digits[1] + digits[2] + digits[3]);
		}
		catch { }
		return code;
	}

	/// <summary>
	/// Turns knob movement into a one-step change of the selected digit. Digits wrap, so 9 goes to
	/// 0 and 0 goes to 9.
	/// </summary>
	private void KnobSlider_ValueChanged(object sender, EventArgs e)
	{
		double currScale = knobSlider.Value;
		string scaleDirection = "";
		codeDigits = SplitCode(codeDisplaySlider.Value);
		// A jump between the two ends counts as continuing the rotation. With a maximum of 6,
		// going from 0 to 6 counts as "up" and going from 6 to 0 counts as "down".
		if ((currScale == knobMaximum) && (previousKnobValue == 0))
		{
			scaleDirection = "up";
		}
		else if ((currScale == 0) && (previousKnobValue == knobMaximum))
		{
			scaleDirection = "down";
		}
		else if ((previousKnobValue > currScale))
		{
			scaleDirection = "up";
		}
		else if ((previousKnobValue < currScale))
		{
			scaleDirection = "down";
		}
		previousKnobValue = currScale;
		// "down" (value rising) increments the digit and "up" decrements it. For example, code
		// 1275 with digit 3 selected becomes 1285 on "down".
		if ((scaleDirection == "down"))
		{
			if ((digitSelectSlider.Value == 1))
			{
				int val = int.Parse(codeDigits[0]);
				if ((val == 9))
				{
					val = 0;
				}
				else
				{
					val = (val + 1);
				}
				codeDigits[0] = val.ToString();
			}
			else if ((digitSelectSlider.Value == 2))
			{
				int val = int.Parse(codeDigits[1]);
				if ((val == 9))
				{
					val = 0;
				}
				else
				{
					val = (val + 1);
				}
				codeDigits[1] = val.ToString();
			}
			else if ((digitSelectSlider.Value == 3))
			{
				int val = int.Parse(codeDigits[2]);
				if ((val == 9))
				{
					val = 0;
				}
				else
				{
					val = (val + 1);
				}
				codeDigits[2] = val.ToString();
			}
			else if ((digitSelectSlider.Value == 4))
			{
				int val = int.Parse(codeDigits[3]);
				if ((val == 9))
				{
					val = 0;
				}
				else
				{
					val = (val + 1);
				}
				codeDigits[3] = val.ToString();
			}
		}
		else if ((scaleDirection == "up"))
		{
			if ((digitSelectSlider.Value == 1))
			{
				int val = int.Parse(codeDigits[0]);
				if ((val == 0))
				{
					val = 9;
				}
				else
				{
					val = (val - 1);
				}
				codeDigits[0] = val.ToString();
			}
			else if ((digitSelectSlider.Value == 2))
			{
				int val = int.Parse(codeDigits[1]);
				if ((val == 0))
				{
					val = 9;
				}
				else
				{
					val = (val - 1);
				}
				codeDigits[1] = val.ToString();
			}
			else if ((digitSelectSlider.Value == 3))
			{
				int val = int.Parse(codeDigits[2]);
				if ((val == 0))
				{
					val = 9;
				}
				else
				{
					val = (val - 1);
				}
				codeDigits[2] = val.ToString();
			}
			else if ((digitSelectSlider.Value == 4))
			{
				int val = int.Parse(codeDigits[3]);
				if ((val == 0))
				{
					val = 9;
				}
				else
				{
					val = (val - 1);
				}
				codeDigits[3] = val.ToString();
			}
		}
		// Zeros added by SplitCode vanish when the digits are rejoined, so 0042 is stored as 42.
		codeDisplaySlider.Value = JoinCode(codeDigits);
		displayCode = codeDisplaySlider.Value;
	}

	/// <summary>
	/// The six switch and lever names act as controls. Any other element, or the background, drags
	/// the window with the left button unless the position is locked.
	/// </summary>
	private void InstrumentWidget_MouseDown(object sender, MouseEventArgs e)
	{
		PerpetuumSoft.Instrumentation.Model.Element el = instrumentWidget.GetElementAt(e.X, e.Y);
		if ((string.Compare(el.Name, "Switch_COIdent") != 0) && (string.Compare(el.Name, "Switch_COstd") != 0) && (string.Compare(el.Name, "Switch_Brightness") != 0) && (string.Compare(el.Name, "Lever_DimUp") != 0) && (string.Compare(el.Name, "Lever_DimDn") != 0) && (string.Compare(el.Name, "SwitchTest") != 0))
		{
			if ((e.Button == MouseButtons.Left))
			{
				if (positionLocked)
				{
					System.Windows.Forms.Cursor.Current = Cursors.No;
					return;
				}
				else
				{
					System.Windows.Forms.Cursor.Current = Cursors.Hand;
					ReleaseCapture();
					// 0xA1 with wParam 2 is the Win32 non-client left-button-down on the caption.
					// Windows then moves the captionless form as if its title bar were dragged.
					SendMessage(Handle, 0xA1, 2, 0);
				}
			}
		}
		else if ((string.Compare(el.Name, "Lever_DimUp") == 0) || (string.Compare(el.Name, "Lever_DimDn") == 0))
		{
			// Pressing the dim lever enlarges its joint radius from 87.5 to 113.75. MouseUp
			// divides by 1.3 to restore it.
			if ((leverJoint.Radius == 87.5))
			{
				leverJoint.Radius = (leverJoint.Radius * 1.3);
			}
		}
		else
		{
			HandleButton(el.Name, string.Empty);
		}
	}

	private void InstrumentForm_Deactivate(object sender, EventArgs e)
	{
		SaveWindowSettings();
	}

	private string FormatValue(double val)
	{
		return val.ToString();
	}

	private void InstrumentWidget_MouseUp(object sender, MouseEventArgs e)
	{
		// Any radius other than 87.5 is treated as pressed and scaled back down.
		if ((leverJoint.Radius != 87.5))
		{
			leverJoint.Radius = (leverJoint.Radius / 1.3);
		}
		this.Cursor = Cursors.Default;
	}

	private void LockPosition_Click(object sender, EventArgs e)
	{
		Utility.IniFiles.WriteInstrumentIni("DisplayProperties", "Locked", lockPositionToolStripMenuItem.Checked.ToString());
		positionLocked = lockPositionToolStripMenuItem.Checked;
	}

	/// <summary>
	/// For example, an active value of 1200 is sent as "XPNDR=1200". Nothing is sent while avionics
	/// are off.
	/// </summary>
	private void SendActiveCode()
	{
		if (avionicsPowered)
		{
			string code = activeCodeSlider.Value.ToString();
			UdpCommandSender.SendCommand("XPNDR=" + code);
		}
	}

	/// <summary>
	/// The name goes into the idStr slot, so callers use ID codes such as ADJ_INC, ADJ_DEC or
	/// COWL_KNB.
	/// </summary>
	public void PressButton(string name)
	{
		HandleButton("", name);
	}

	/// <summary>
	/// Element names from mouse clicks arrive in name, and ID codes from PressButton or the button
	/// memory map arrive in idStr. Nothing happens without avionics power.
	/// </summary>
	private void HandleButton(string name, string idStr)
	{
		if (avionicsPowered)
		{
			if ((idStr == "ID_TST1") || (name == "SwitchTest"))
			{
				// For example, with active code 4521 the standby display becomes 4521 and the
				// active slot becomes vfrCode, then the new code is sent. If the active code
				// already equals vfrCode, nothing changes.
				if ((activeCodeSlider.Value != vfrCode))
				{
					codeDisplaySlider.Value = activeCodeSlider.Value;
					activeCodeSlider.Value = vfrCode;
					SendActiveCode();
					displayCode = codeDisplaySlider.Value;
				}
			}

			// Exchanges the standby and active codes, so 1200 active and 4521 standby become 4521
			// active and 1200 standby. The new active code is then sent.
			if ((idStr == "ID_TST2") || (name == "Switch_COstd"))
			{
				double standbyCode = codeDisplaySlider.Value;
				codeDisplaySlider.Value = activeCodeSlider.Value;
				activeCodeSlider.Value = standbyCode;
				SendActiveCode();
				displayCode = codeDisplaySlider.Value;
			}

			// Advances the selected digit 1→2→3→4→1 and returns, so no later branch runs on the
			// same press.
			if ((idStr == "COWL_KNB") || (name == "Switch_Brightness"))
			{
				if ((SelectedDigit == 4))
				{
					SelectedDigit = 1;
				}
				else
				{
					SelectedDigit = (SelectedDigit + 1);
				}
				digitSelectSlider.Value = SelectedDigit;
				return;
			}

			if (((idStr == "COWL_ID") || (name == "Switch_COIdent")))
			{
				UdpCommandSender.SendCommand("XPNDR=IDENTPRESS");
				return;
			}

			// Decrements the selected standby digit with wrap, matching the knob's "up" direction.
			if ((idStr == "ADJ_DEC"))
			{
				codeDigits = SplitCode(codeDisplaySlider.Value);
				if ((digitSelectSlider.Value == 1))
				{
					int val = int.Parse(codeDigits[0]);
					if ((val == 0))
					{
						val = 9;
					}
					else
					{
						val = (val - 1);
					}
					codeDigits[0] = val.ToString();
				}
				else if ((digitSelectSlider.Value == 2))
				{
					int val = int.Parse(codeDigits[1]);
					if ((val == 0))
					{
						val = 9;
					}
					else
					{
						val = (val - 1);
					}
					codeDigits[1] = val.ToString();
				}
				else if ((digitSelectSlider.Value == 3))
				{
					int val = int.Parse(codeDigits[2]);
					if ((val == 0))
					{
						val = 9;
					}
					else
					{
						val = (val - 1);
					}
					codeDigits[2] = val.ToString();
				}
				else if ((digitSelectSlider.Value == 4))
				{
					int val = int.Parse(codeDigits[3]);
					if ((val == 0))
					{
						val = 9;
					}
					else
					{
						val = (val - 1);
					}
					codeDigits[3] = val.ToString();
				}
				codeDisplaySlider.Value = JoinCode(codeDigits);
				displayCode = codeDisplaySlider.Value;
				return;
			}

			// Increments the selected standby digit with wrap, matching the knob's "down"
			// direction.
			if ((idStr == "ADJ_INC"))
			{
				codeDigits = SplitCode(codeDisplaySlider.Value);
				if ((digitSelectSlider.Value == 1))
				{
					int val = int.Parse(codeDigits[0]);
					if ((val == 9))
					{
						val = 0;
					}
					else
					{
						val = (val + 1);
					}
					codeDigits[0] = val.ToString();
				}
				else if ((digitSelectSlider.Value == 2))
				{
					int val = int.Parse(codeDigits[1]);
					if ((val == 9))
					{
						val = 0;
					}
					else
					{
						val = (val + 1);
					}
					codeDigits[1] = val.ToString();
				}
				else if ((digitSelectSlider.Value == 3))
				{
					int val = int.Parse(codeDigits[2]);
					if ((val == 9))
					{
						val = 0;
					}
					else
					{
						val = (val + 1);
					}
					codeDigits[2] = val.ToString();
				}
				else if ((digitSelectSlider.Value == 4))
				{
					int val = int.Parse(codeDigits[3]);
					if ((val == 9))
					{
						val = 0;
					}
					else
					{
						val = (val + 1);
					}
					codeDigits[3] = val.ToString();
				}
				codeDisplaySlider.Value = JoinCode(codeDigits);
				displayCode = codeDisplaySlider.Value;
			}
		}
	}

	/// <summary>
	/// Restores 200×200 without writing the ini. The next save records zoom 1.
	/// </summary>
	private void ResetMeterPosition_Click(object sender, EventArgs e)
	{
		zoomFactor = 1;
		ApplyZoom(zoomFactor);
	}

	/// <summary>
	/// Disables resetting the size while the lock is checked.
	/// </summary>
	private void LockPosition_CheckedChanged(object sender, EventArgs e)
	{
		resetMeterPositionToolStripMenuItem.Enabled = !lockPositionToolStripMenuItem.Checked;
	}

	/// <summary>
	/// Only the six listed IDs are taken from the button map, so ADJ_INC, ADJ_DEC, ID_TST2-style
	/// swaps aside, COWL_KNB and the adjust codes must come through PressButton. An exception
	/// anywhere skips the rest of this tick.
	/// </summary>
	private void UpdateTimer_Tick(object sender, EventArgs e)
	{
		string[] switchNames = new string[] {
					"COWL_ID",
					"ID_TST1",
					"ID_TST2",
					"Lever_DimUp",
					"Lever_DimDn",
					"SwitchTest"};
		try
		{
			MemoryMap.EnviroData.read();
			MemoryMap.AcfSystemsData.read();
			MemoryMap.RadioData.read();
			MemoryMap.FlightData.read();
			// avionicsPowered still reflects the previous tick here, because SetPower runs further
			// down.
			if (avionicsPowered && !codeEditing)
			{
				activeCodeSlider.Value = MemoryMap.RadioData.data.XPNDR;
			}
			// While XIDNT is positive, identTimer toggles identSlider every 300 ms. Otherwise the
			// ident indicator is cleared.
			if ((MemoryMap.RadioData.data.XIDNT > 0))
			{
				identTimer.Start();
			}
			else
			{
				identTimer.Stop();
				identSlider.Value = 0;
			}
			altitudeSlider.Value = MemoryMap.FlightData.data.AltitudePilot;
			SetPower((MemoryMap.AcfSystemsData.data.AvionicsPowerOn > 0));
			MemoryMap.ButtonData.getButtonPress();
			// A handled press is removed from the map so it is not repeated on the next tick.
			if (switchNames.Contains(MemoryMap.ButtonData.data.ButtonPressed))
			{
				this.HandleButton(string.Empty, MemoryMap.ButtonData.data.ButtonPressed);
				MemoryMap.ButtonData.removeButtonPress();
			}
			// Only the group matching instrumentLighting is updated, and it is shown only when it
			// is dark and night mode is enabled.
			if ((Utility.InstrumentSettings.instrumentLighting == "Red"))
			{
				redIlluminationGroup.Visible = (((MemoryMap.EnviroData.data.IsDark > 0) && Utility.InstrumentSettings.enableNightMode));
			}
			else if ((Utility.InstrumentSettings.instrumentLighting == "White"))
			{
				whiteIlluminationGroup.Visible = (((MemoryMap.EnviroData.data.IsDark > 0) && Utility.InstrumentSettings.enableNightMode));
			}
		}
		catch { }
	}

	/// <summary>
	/// Power both gates button handling and shows or hides the illumination group.
	/// </summary>
	private void SetPower(bool power)
	{
		illuminationGroup.Visible = power;
		avionicsPowered = power;
	}

	private void Close_Click(object sender, EventArgs e)
	{
		Close();
	}

	/// <summary>
	/// Writes the opposite of the state named by the item's text, or passes nulls when the item is
	/// unchecked. ApplyBezelSetting then rebuilds the bezel and menu from the ini.
	/// </summary>
	private void ToggleBezel_Click(object sender, EventArgs e)
	{
		if (toggleIndicatorBezelToolStripMenuItem.Checked
						&& (string.Compare(toggleIndicatorBezelToolStripMenuItem.Text, "Hide Indicator Bezel") == 0))
		{
			Utility.IniFiles.WriteInstrumentIni("Settings", "Bezel", false.ToString());
		}
		else if (toggleIndicatorBezelToolStripMenuItem.Checked
						&& (string.Compare(toggleIndicatorBezelToolStripMenuItem.Text, "Show Indicator Bezel") == 0))
		{
			Utility.IniFiles.WriteInstrumentIni("Settings", "Bezel", true.ToString());
		}
		else
		{
			Utility.IniFiles.WriteInstrumentIni("Settings", null, null);
		}
		ApplyBezelSetting();
	}

	private void InstrumentWidget_MouseMove(object sender, MouseEventArgs e)
	{
		Element el = instrumentWidget.GetElementAt(e.X, e.Y);
		if ((string.Compare(el.Name, "Switch_COIdent") == 0) || (string.Compare(el.Name, "Switch_COstd") == 0) || (string.Compare(el.Name, "Switch_Brightness") == 0) || (string.Compare(el.Name, "Lever_DimUp") == 0) || (string.Compare(el.Name, "Lever_DimDn") == 0) || (string.Compare(el.Name, "SwitchTest") == 0))
		{
			this.Cursor = Cursors.Hand;
			// Removing the widget's menu over a switch keeps a right-click there from opening it.
			instrumentWidget.ContextMenuStrip = null;
		}
		else
		{
			// lockInstrument keeps the menu removed.
			instrumentWidget.ContextMenuStrip = (Utility.InstrumentSettings.lockInstrument ? null : contextMenuStrip);
			this.Cursor = Cursors.Default;
		}
	}

	/// <summary>
	/// Opens OptionsDialog modally, then reloads meter settings so a changed scale maximum or vfr
	/// code takes effect.
	/// </summary>
	private void ResetPosition_Click(object sender, EventArgs e)
	{
		OptionsDialog dialog = new OptionsDialog();
		dialog.ShowDialog();
		dialog.Dispose();
		LoadMeterSettings();
	}

	/// <summary>
	/// Alternates identSlider between 0 and 1 on each tick, making the ident indicator blink.
	/// </summary>
	private void IdentTimer_Tick(object sender, EventArgs e)
	{
		if ((identSlider.Value == 0))
		{
			identSlider.Value = 1;
		}
		else
		{
			identSlider.Value = 0;
		}
	}

	protected override void Dispose(bool disposing)
	{
		if ((disposing && (components != null)))
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds a 200×200 borderless, topmost form that stays out of the taskbar. Its DarkSlateGray
	/// background is also the transparency key, so only the gauge drawing is visible. KeyDown and
	/// MouseDown are wired on both the form and the widget.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstrumentForm));
		this.instrumentWidget = new PerpetuumSoft.Instrumentation.Windows.Forms.IndicatorWidget();
		this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
		this.resetPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.lockPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.toggleIndicatorBezelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
		this.resetMeterPositionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
		this.closeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
		this.updateTimer = new System.Windows.Forms.Timer(this.components);
		this.identTimer = new System.Windows.Forms.Timer(this.components);
		this.contextMenuStrip.SuspendLayout();
		this.SuspendLayout();
		//
		// instrumentWidget
		//
		this.instrumentWidget.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
		this.instrumentWidget.ContextMenuStrip = this.contextMenuStrip;
		this.instrumentWidget.Cursor = System.Windows.Forms.Cursors.Default;
		this.instrumentWidget.HideFocusRectangle = true;
		this.instrumentWidget.InstrumentationStream = resources.GetString("indicatorWidget1.InstrumentationStream");
		this.instrumentWidget.Location = new System.Drawing.Point(0, 0);
		this.instrumentWidget.Maximum = 0;
		this.instrumentWidget.Minimum = 0;
		this.instrumentWidget.Name = "instrumentWidget";
		this.instrumentWidget.Size = new System.Drawing.Size(200, 200);
		this.instrumentWidget.TabIndex = 2;
		this.instrumentWidget.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Instrument_KeyDown);
		this.instrumentWidget.MouseDown += new System.Windows.Forms.MouseEventHandler(this.InstrumentWidget_MouseDown);
		this.instrumentWidget.MouseMove += new System.Windows.Forms.MouseEventHandler(this.InstrumentWidget_MouseMove);
		this.instrumentWidget.MouseUp += new System.Windows.Forms.MouseEventHandler(this.InstrumentWidget_MouseUp);
		//
		// contextMenuStrip
		//
		this.contextMenuStrip.Font = new System.Drawing.Font("Segoe UI", 9F);
		this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
					this.resetPositionToolStripMenuItem,
					this.lockPositionToolStripMenuItem,
					this.toggleIndicatorBezelToolStripMenuItem,
					this.toolStripSeparator1,
					this.resetMeterPositionToolStripMenuItem,
					this.toolStripSeparator2,
					this.closeToolStripMenuItem});
		this.contextMenuStrip.Name = "contextMenuStrip";
		this.contextMenuStrip.Size = new System.Drawing.Size(186, 126);
		//
		// resetPositionToolStripMenuItem
		//
		this.resetPositionToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("resetPositionToolStripMenuItem.Image")));
		this.resetPositionToolStripMenuItem.Name = "resetPositionToolStripMenuItem";
		this.resetPositionToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.resetPositionToolStripMenuItem.Text = "Reset Position and size";
		this.resetPositionToolStripMenuItem.ToolTipText = "Resets the window to the default location and size";
		this.resetPositionToolStripMenuItem.Click += new System.EventHandler(this.ResetPosition_Click);
		//
		// lockPositionToolStripMenuItem
		//
		this.lockPositionToolStripMenuItem.CheckOnClick = true;
		this.lockPositionToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("lockPositionToolStripMenuItem.Image")));
		this.lockPositionToolStripMenuItem.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.lockPositionToolStripMenuItem.Name = "lockPositionToolStripMenuItem";
		this.lockPositionToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.lockPositionToolStripMenuItem.Text = "Lock Position and Size";
		this.lockPositionToolStripMenuItem.ToolTipText = "Locks the panel window in place";
		this.lockPositionToolStripMenuItem.CheckedChanged += new System.EventHandler(this.LockPosition_CheckedChanged);
		this.lockPositionToolStripMenuItem.Click += new System.EventHandler(this.LockPosition_Click);
		//
		// toggleIndicatorBezelToolStripMenuItem
		//
		this.toggleIndicatorBezelToolStripMenuItem.CheckOnClick = true;
		this.toggleIndicatorBezelToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("toggleIndicatorBezelToolStripMenuItem.Image")));
		this.toggleIndicatorBezelToolStripMenuItem.Name = "toggleIndicatorBezelToolStripMenuItem";
		this.toggleIndicatorBezelToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.toggleIndicatorBezelToolStripMenuItem.Text = "Hide Indicator Bezel";
		this.toggleIndicatorBezelToolStripMenuItem.Click += new System.EventHandler(this.ToggleBezel_Click);
		//
		// toolStripSeparator1
		//
		this.toolStripSeparator1.Name = "toolStripSeparator1";
		this.toolStripSeparator1.Size = new System.Drawing.Size(182, 6);
		//
		// resetMeterPositionToolStripMenuItem
		//
		this.resetMeterPositionToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("resetMeterPositionToolStripMenuItem.Image")));
		this.resetMeterPositionToolStripMenuItem.Name = "resetMeterPositionToolStripMenuItem";
		this.resetMeterPositionToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.resetMeterPositionToolStripMenuItem.Text = "Reset Meter Position";
		this.resetMeterPositionToolStripMenuItem.Click += new System.EventHandler(this.ResetMeterPosition_Click);
		//
		// toolStripSeparator2
		//
		this.toolStripSeparator2.Name = "toolStripSeparator2";
		this.toolStripSeparator2.Size = new System.Drawing.Size(182, 6);
		//
		// closeToolStripMenuItem
		//
		this.closeToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("closeToolStripMenuItem.Image")));
		this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
		this.closeToolStripMenuItem.Size = new System.Drawing.Size(185, 22);
		this.closeToolStripMenuItem.Text = "Close";
		this.closeToolStripMenuItem.ToolTipText = "Close the instrument application";
		this.closeToolStripMenuItem.Click += new System.EventHandler(this.Close_Click);
		//
		// updateTimer
		//
		this.updateTimer.Tick += new System.EventHandler(this.UpdateTimer_Tick);
		//
		// identTimer
		//
		this.identTimer.Interval = 300;
		this.identTimer.Tick += new System.EventHandler(this.IdentTimer_Tick);
		//
		// Form1
		//
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.BackColor = System.Drawing.Color.DarkSlateGray;
		this.ClientSize = new System.Drawing.Size(200, 200);
		this.ControlBox = false;
		this.Controls.Add(this.instrumentWidget);
		this.DoubleBuffered = true;
		this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.ForeColor = System.Drawing.SystemColors.ControlText;
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "Form1";
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
		this.TopMost = true;
		this.TransparencyKey = System.Drawing.Color.DarkSlateGray;
		this.Deactivate += new System.EventHandler(this.InstrumentForm_Deactivate);
		this.Load += new System.EventHandler(this.InstrumentForm_Load);
		this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Instrument_KeyDown);
		this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.InstrumentWidget_MouseDown);
		this.contextMenuStrip.ResumeLayout(false);
		this.ResumeLayout(false);
	}
}
