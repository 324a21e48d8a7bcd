/*
 * Shows a borderless, always-on-top radio instrument whose knobs and mode button send UDP commands
 * and whose displayed frequencies follow shared data packets. The constructor picks the
 * per-instrument or test-panel ini and points UdpCommandSender at the configured endpoint. On load
 * the form binds named instrument elements, applies calibration and saved placement, opens the
 * data packets and only then starts the read timer. Each timer tick reads the packets to update
 * frequencies, avionics power, queued button presses and night lighting. Mouse, wheel and key
 * handlers drag, resize and lock the window, and position, lock and scale are saved to the
 * instrument ini.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PerpetuumSoft.Instrumentation.Model;
using PerpetuumSoft.Instrumentation.Windows.Forms;
using PerpetuumSoft.Framework.Model;
using MemoryMap;
using Utility;

public sealed class InstrumentPanelForm : Form
{
    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    public static extern int SendMessage(nint hWnd, int msg, int wParam, int lParam);

    [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
    public static extern bool ReleaseCapture();

    /// <summary>
    /// When true, wheel and key scaling and left-button dragging are ignored; it is set from the
    /// menu, the ini or the lock-instrument setting.
    /// </summary>
    private bool windowLocked;

    public string[] commandLineArgs = Environment.GetCommandLineArgs();

    /// <summary>
    /// Multiplier on the 200 by 200 pixel base size; changed in steps by the wheel and keys and
    /// saved as Scale.
    /// </summary>
    private double scale = 1.0;

    private Slider activeFrequencySlider;

    private Slider standbyFrequencySlider;

    private Joint leftKnob;

    private Slider leftSlider;

    private Joint rightKnob;

    private Slider rightSlider;

    private Group bezelGroup;

    private Group tapesGroup;

    private Group nightGroup;

    private Group night2Group;

    /// <summary>
    /// Mirrors AvionicsPowerOn from the last tick; frequency updates, the mode button and
    /// HandleButtonPress act only while it is true.
    /// </summary>
    private bool avionicsPowered;

    /// <summary>
    /// Read back from the ILS_MAIN Fixed scale in LoadCalibration and used by both knob handlers to
    /// recognise a wrap between 0 and the top of the range.
    /// </summary>
    private double scaleMaximum;

    /// <summary>
    /// Last slider value seen by the left knob handler, compared with each new value to find the
    /// turn direction.
    /// </summary>
    private double leftKnobValue = 0;

    private double rightKnobValue = 0;

    /// <summary>
    /// Exactly "COM1" selects the COM1 commands and frequency fields; any other value selects the
    /// Nav commands and the _833 fields.
    /// </summary>
    private string comMode = "COM1";
    private int calibrationMaximum = 4;

    private IContainer components;

    private IndicatorWidget instrumentWidget;

    private System.Windows.Forms.Timer readTimer;

    private ContextMenuStrip contextMenu;

    private ToolStripMenuItem radioMenuItem;

    private ToolStripMenuItem lockLocationMenuItem;

    private ToolStripMenuItem showHideBezelMenuItem;

    private ToolStripSeparator toolStripSeparator2;

    private ToolStripMenuItem resetPanelSizeMenuItem;

    private ToolStripSeparator toolStripSeparator1;

    private ToolStripMenuItem closeInstrumentMenuItem;

    public InstrumentPanelForm() {
        // Runs first because the branches below change menu items and the widget that it creates.
        this.InitializeComponent();
        // check the started process only has all needed arguments
        if (this.commandLineArgs.Length >= 12)
        {

            // set and save command line argumentes to custom ini
            StartUp.parseCommandLine(this.commandLineArgs);

            // get the ini file path and name for this particular instrument
            ApplicationSettings.iniPathInstrument = ApplicationSettings.dataFilePath + "Instruments\\" + InstrumentSettings.panelName + "_" + InstrumentSettings.instrumentNumber + ".ini";

            // hide the menu item to close the instrument
            this.closeInstrumentMenuItem.Visible = false;

            // remove the line above the close menu strip item
            this.toolStripSeparator1.Visible = false;

            // set the ip address used to send messages to update an instrument
            UdpCommandSender.address = IPAddress.Parse(InstrumentSettings.interfaceIPAddress.Trim());

            // set the port number used to send messages to update an instrument
            UdpCommandSender.port = InstrumentSettings.interfacePortNumber;

            // set the ip endpont used to send messages to update an instrument
            UdpCommandSender.endPoint = new IPEndPoint(UdpCommandSender.address, UdpCommandSender.port);

            // remove the context menu if the lock instrument setting is true
            if (InstrumentSettings.lockInstrument) {
                this.instrumentWidget.ContextMenu = null;
            }

        }

        // if there are not enough arguments passed to the instrument assume started by the test panel
        else {

            // get the ini file path and name for the test panel
            ApplicationSettings.iniPathInstrument = ApplicationSettings.dataFilePath + "Instruments\\" + "test_panel.ini";

            // set the ip endpont used to send messages to update an instrument
            UdpCommandSender.endPoint = new IPEndPoint(UdpCommandSender.address, UdpCommandSender.port);
        }

        // Unlicensed instruments get a repeating timer that hides the widget after 600000 ms,
        // which is ten minutes, and again on each later tick.
        if (!InstrumentSettings.instrumentLicensed) {
            System.Windows.Forms.Timer licenseTimer = new System.Windows.Forms.Timer();
            licenseTimer.Tick += new EventHandler(this.OnLicenseTimeout);
            licenseTimer.Interval = 600000;
            licenseTimer.Enabled = true;
        }

        this.instrumentWidget.MouseWheel += new MouseEventHandler(this.OnMouseWheelScale);
    }

    // forces an instrument to not display on a license time out
    private void OnLicenseTimeout(object sender, EventArgs e)
    {
        this.instrumentWidget.Visible = false;
    }

    // Handle the setting of the scale for the form and the instrument widget
    private void SetScale(double newScale)
    {
        // Form and widget stay square at 200 times the scale, rounded; e.g. a scale of 1.25 gives
        // 250 by 250.
        base.Size = new Size((int)Math.Round(200.0 * newScale), (int)Math.Round(200.0 * newScale));
        this.instrumentWidget.Size = base.Size;
        this.instrumentWidget.ZoomScale = newScale;


    }

    // Handle mouse wheel scrolling to resize the instrument
    private void OnMouseWheelScale(object sender, MouseEventArgs e) {

        if (!this.windowLocked) {

            // fine tune the mouse wheel movements

            double step = e.Delta / 1000.0 / 16.0;

            // A standard wheel notch reports a Delta of 120, so one notch changes the scale by 120
            // / 1000 / 16 = 0.0075, the same step as the plus and minus keys; scrolling down gives
            // a negative Delta and shrinks the panel.
            this.scale += step;

            // set the form and widget sizes
            this.SetScale(this.scale);

            // write the config settings
            this.SaveSettings();
        }
    }

    // handle the application auto resizing using the plus and minus keys
    private void OnKeyDownScale(object sender, KeyEventArgs e) {
        // a locked window keeps its size, as with the mouse wheel
        if (this.windowLocked) {
            return;
        }
        // Keys other than the numeric-keypad plus and minus leave the step at 0, so the size is
        // reapplied unchanged and the settings are still saved.
        double step = 0;

        // equates to a + key
        if (e.KeyCode == Keys.Add) {
            step = 0.0075;
        }
        // equates to a - key
        else if (e.KeyCode == Keys.Subtract) {
            step = -0.0075;
        }

        this.scale += step;
        // set the form and widget sizes
        this.SetScale(this.scale);

        this.SaveSettings();
    }

    /// <summary>
    /// Stores the position relative to the top-left of the screen holding the form, plus that
    /// screen's index, so LoadSettings can restore it on the same monitor; e.g. a form at X 2020 on
    /// a screen starting at X 1920 is saved as LocationX 100.
    /// </summary>
    private void SaveSettings() {

        Screen screen = Screen.FromControl(this);
        int screenIndex = Array.IndexOf(Screen.AllScreens, screen);

        int screenX = screen.Bounds.X;
        int screenY = screen.Bounds.Y;

        int offsetX = this.Location.X - screenX;
        int offsetY = this.Location.Y - screenY;

        IniFiles.WriteInstrumentIni("TopSettings", "ScreenNumber", screenIndex.ToString());
        IniFiles.WriteInstrumentIni("TopSettings", "LocationX", offsetX.ToString());
        IniFiles.WriteInstrumentIni("TopSettings", "LocationY", offsetY.ToString());
        IniFiles.WriteInstrumentIni("TopSettings", "WindowLocked", this.lockLocationMenuItem.Checked.ToString());
        IniFiles.WriteInstrumentIni("BottomSettings", "Scale", this.scale.ToString());
    }

    // restore the form position, lock state and scale
    private void LoadSettings() {
        // With no saved LocationX the whole block is skipped, leaving the initial position,
        // windowLocked false and scale 1.0.
        if (IniFiles.ReadInstrumentIni("TopSettings", "LocationX") != null) {
            int screenIndex = 0;
            if (IniFiles.ReadInstrumentIni("TopSettings", "ScreenNumber") != null) {
                screenIndex = Int32.Parse(IniFiles.ReadInstrumentIni("TopSettings", "ScreenNumber"));
            }
            // A saved screen index beyond the current monitors, such as 2 with only two screens,
            // falls back to the first screen, index 0.
            if (screenIndex > (Screen.AllScreens.Count() - 1)) {
                screenIndex = 0;
            }
            Screen screen = Screen.AllScreens[screenIndex];

            int screenX = screen.Bounds.X;
            int screenY = screen.Bounds.Y;

            int locationX = Int32.Parse(IniFiles.ReadInstrumentIni("TopSettings", "LocationX")) + screenX;
            int locationY = Int32.Parse(IniFiles.ReadInstrumentIni("TopSettings", "LocationY")) + screenY;

            this.Location = new Point(locationX, locationY);

            // window locked or flash instrument lock read
            if (IniFiles.ReadInstrumentIni("TopSettings", "WindowLocked") != null) {
                // The lock-instrument setting forces the lock even when the ini holds False.
                this.windowLocked = Boolean.Parse(IniFiles.ReadInstrumentIni("TopSettings", "WindowLocked")) || InstrumentSettings.lockInstrument;
            } else {
                this.windowLocked = false;
            }

            // Setting Checked raises CheckedChanged when the value differs, which enables or
            // disables the reset size item to match the loaded lock.
            this.lockLocationMenuItem.Checked = this.windowLocked;
            if (IniFiles.ReadInstrumentIni("BottomSettings", "Scale") != null) {
                this.scale = Double.Parse(IniFiles.ReadInstrumentIni("BottomSettings", "Scale"));
            }
        }
        this.SetScale(this.scale);
    }

    // initialise the instrument with calibration settings
    private void LoadCalibration() {
        // Any exception ends the remaining steps and is ignored; values assigned before it stay in
        // effect.
        try
        {
            // check the calibration ini for calibration settings
            if (IniFiles.ReadInstrumentIni("Calibration", "COMMode") != null)
            {
                this.comMode = IniFiles.ReadInstrumentIni("Calibration", "COMMode");
            }

            if (IniFiles.ReadInstrumentIni("Calibration", "ScaleMaximum") != null)
            {
                this.calibrationMaximum = Convert.ToInt32(IniFiles.ReadInstrumentIni("Calibration", "ScaleMaximum"));
            }

            (this.instrumentWidget.Instrument.GetObject("GMeter_") as Scale).Maximum = this.calibrationMaximum;
            (this.instrumentWidget.Instrument.GetObject("ILS_MAIN Fixed scale") as Scale).Maximum = this.calibrationMaximum;

            // Read back after the assignment, so the knob wrap test uses the value the scale
            // actually holds.
            this.scaleMaximum = (this.instrumentWidget.Instrument.GetObject("ILS_MAIN Fixed scale") as Scale).Maximum;

            // Last, so a mode that is not a number only leaves Slider_01 as it is.
            ((Slider)this.instrumentWidget.Instrument.GetObject("Slider_01")).Value = Convert.ToDouble(this.comMode);

        }
        catch { }
    }

    // on instrument load
    private void OnFormLoad(object sender, EventArgs e) {
        this.activeFrequencySlider = this.instrumentWidget.Instrument.GetObject("COM1Stby") as Slider;
        this.standbyFrequencySlider = this.instrumentWidget.Instrument.GetObject("COM1Selector") as Slider;
        this.leftKnob = this.instrumentWidget.Instrument.GetObject("LeftKnob") as Joint;
        this.leftSlider = this.instrumentWidget.Instrument.GetObject("LeftSlider") as Slider;
        this.rightKnob = this.instrumentWidget.Instrument.GetObject("RightKnob") as Joint;
        this.rightSlider = this.instrumentWidget.Instrument.GetObject("RightSlider") as Slider;
        // Knob turns are observed through the sliders' ValueChanged events, not the joints; the
        // joints are only resized in the mouse handlers.
        this.leftSlider.ValueChanged += new PropertyEventHandler(this.OnLeftKnobValueChanged);
        this.rightSlider.ValueChanged += new PropertyEventHandler(this.OnRightKnobValueChanged);
        this.bezelGroup = this.instrumentWidget.Instrument.GetObject("BZC-422_") as Group;
        this.tapesGroup = this.instrumentWidget.Instrument.GetObject("Tapes") as Group;
        this.nightGroup = this.instrumentWidget.Instrument.GetObject("Night") as Group;
        this.night2Group = this.instrumentWidget.Instrument.GetObject("Night2") as Group;
        this.nightGroup.Visible = false;
        this.night2Group.Visible = false;
        this.UpdateBezelVisibility();

        // calibration settings for auto tested functions
        this.LoadCalibration();

        this.LoadSettings();

        // Packets are opened before the timer starts, because every tick reads them.
        this.OpenDataPackets();

        // lock instrument locks the position and size, whatever the ini says, and removes the menu
        if (InstrumentSettings.lockInstrument) {
            this.instrumentWidget.ContextMenuStrip = null;
            // Applied after LoadSettings so the ini's WindowLocked cannot unlock a locked
            // instrument; the menu check mark is left as loaded.
            this.windowLocked = true;
        }

        // Enabled last, so the first tick runs only after elements, calibration and packets are
        // ready.
        this.readTimer.Interval = InstrumentSettings.valueReadInterval;
        this.readTimer.Enabled = true;
    }

    // handle left knob changes
    private void OnLeftKnobValueChanged(object sender, EventArgs e) {
        double value = this.leftSlider.Value;
        string direction = "";
        // Direction comes from the old and new slider values; with scaleMaximum 4, going from 0 to
        // 4 counts as Right (a downward wrap), 4 to 0 as Left (an upward wrap), 3 to 2 as Right, 2
        // to 3 as Left, and an unchanged value sends nothing.
        if (value == this.scaleMaximum && this.leftKnobValue == 0.0)
        {
            direction = "Right";
        }
        else if (value == 0.0 && this.leftKnobValue == this.scaleMaximum)
        {
            direction = "Left";
        }
        else if (this.leftKnobValue > value)
        {
            direction = "Right";
        }
        else if (this.leftKnobValue < value)
        {
            direction = "Left";
        }
        // Stored before sending, so the next change is compared with this value.
        this.leftKnobValue = value;

        // Right sends the LeftRight command and Left the RightLeft command, prefixed with COM1 or
        // Nav according to comMode.
        if (direction == "Right") {
            if (this.comMode == "COM1")
            {
                UdpCommandSender.SendCommand("COM1LeftRight");
            }
            else
            {
                UdpCommandSender.SendCommand("NavLeftRight");
            }
        }
        else if (direction == "Left") {
            if (this.comMode == "COM1")
            {
                UdpCommandSender.SendCommand("COM1RightLeft");
            }
            else
            {
                UdpCommandSender.SendCommand("NavRightLeft");
            }
        }
    }

    // handle right knob changes
    private void OnRightKnobValueChanged(object sender, EventArgs e)
    {
        double value = this.rightSlider.Value;

        string direction = "";
        // Uses the same direction rules as the left knob, against rightKnobValue, but sends the
        // Inner commands.
        if (value == this.scaleMaximum && this.rightKnobValue == 0.0)
        {
            direction = "Right";
        }
        else if (value == 0.0 && this.rightKnobValue == this.scaleMaximum)
        {
            direction = "Left";
        }
        else if (this.rightKnobValue > value)
        {
            direction = "Right";
        }
        else if (this.rightKnobValue < value)
        {
            direction = "Left";
        }
        this.rightKnobValue = value;

        if (direction == "Right")
        {
            if (this.comMode == "COM1")
            {
                UdpCommandSender.SendCommand("COM1InnerLeftRight");
            }
            else
            {
                UdpCommandSender.SendCommand("NavInnerLeftRight");
            }
        }
        else if (direction == "Left")
        {
            if (this.comMode == "COM1")
            {
                UdpCommandSender.SendCommand("COM1InnerRightLeft");
            }
            else
            {
                UdpCommandSender.SendCommand("NavInnerRightLeft");
            }
        }
    }

    /// <summary>
    /// An Enable entry under PushButton_Setup overrides showBezel and marks the item checked; in
    /// that case the label reads "Hide Radio Module" while the bezel is hidden, the inverse of the
    /// default branch, and OnShowHideBezelClick relies on this pairing.
    /// </summary>
    private void UpdateBezelVisibility() {
        

        if (IniFiles.ReadInstrumentIni("PushButton_Setup", "Enable") != null) {
            this.bezelGroup.Visible = Convert.ToBoolean(IniFiles.ReadInstrumentIni("PushButton_Setup", "Enable"));

            if (!this.bezelGroup.Visible)
            {
                this.showHideBezelMenuItem.Text = "Hide Radio Module";
            }
            else
            {
                this.showHideBezelMenuItem.Text = "Show Radio Module";
            }
            this.showHideBezelMenuItem.Checked = true;
        }
        else {
            
            // Without the entry, the label offers the opposite of the current state and the item
            // stays unchecked.
            this.bezelGroup.Visible = InstrumentSettings.showBezel;
            if (this.bezelGroup.Visible)
            {
                this.showHideBezelMenuItem.Text = "Hide Radio Module";
            }
            else
            {
                this.showHideBezelMenuItem.Text = "Show Radio Module";
            }
            this.showHideBezelMenuItem.Checked = false;

        }
        this.instrumentWidget.Instrument.Recalculate();
    }

    /// <summary>
    /// Each packet is opened or created and then initialized, before OnReadTimerTick or
    /// getButtonPress use it.
    /// </summary>
    private void OpenDataPackets() {
        AcfSystemsData.openOrCreate();
        AcfSystemsData.initialize();

        EnviroData.openOrCreate();
        EnviroData.initialize();

        RadioData.openOrCreate();
        RadioData.initialize();

        ButtonData.openOrCreate();
        ButtonData.initialize();
    }

    // handle mouse buttons down on widget to determine what is being clicked on (knobs)
    private void OnWidgetMouseDown(object sender, MouseEventArgs e) {
        Element widgetElement = this.instrumentWidget.GetElementAt(e.X, e.Y);

        // Left-clicks outside both knobs and the mode button drag the window unless it is locked;
        // clicks on those elements are handled below.
        if (string.Compare(widgetElement.Name, "LeftKnob") != 0 &&
            string.Compare(widgetElement.Name, "RightKnob") != 0 &&
            string.Compare(widgetElement.Name, "PushButton_Mode") != 0)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                if (this.windowLocked)
                {
                    System.Windows.Forms.Cursor.Current = Cursors.No;
                }
                else
                {
                    System.Windows.Forms.Cursor.Current = Cursors.Hand;
                    InstrumentPanelForm.ReleaseCapture();
                    // 161 is WM_NCLBUTTONDOWN and 2 is HTCAPTION: after capture is released, this
                    // makes Windows move the borderless form as if its title bar were being
                    // dragged.
                    InstrumentPanelForm.SendMessage(this.Handle, 161, 2, 0);
                }
            }
        }
        else if (string.Compare(widgetElement.Name, "LeftKnob") == 0)
        {
            // If the left joint's radius is 20 or the right one's is 15, pressing it sets 64;
            // OnWidgetMouseUp puts back 20 and 15.
            if (this.leftKnob.Radius == 20)
            {
                this.leftKnob.Radius = 64;
            }
        }
        else if (string.Compare(widgetElement.Name, "RightKnob") == 0)
        {
            if (this.rightKnob.Radius == 15)
            {
                this.rightKnob.Radius = 64;
            }
        }
        else if (string.Compare(widgetElement.Name, "PushButton_Mode") == 0 && this.avionicsPowered)
        {
            // HandleButtonPress checks avionics power again, so the transfer command is sent only
            // while powered.
            this.HandleButtonPress("PushButton_Mode");
        }
    }

    // save the settings when the form loses focus
    private void OnFormDeactivate(object sender, EventArgs e)
    {
        // Writes position, lock and scale, including changes such as a size reset that were not
        // saved when they were made.
        this.SaveSettings();
    }

    // return a string value of the made value
    private string FormatValue(double value)
    {
        return value.ToString();
    }

    private void OnWidgetMouseUp(object sender, MouseEventArgs e) {

        if (this.leftKnob.Radius != 20)
        {
            this.leftKnob.Radius = 20;
        }
        if (this.rightKnob.Radius != 15)
        {
            this.rightKnob.Radius = 15;
        }

        // Resets the form cursor; the drag and lock cursors were set through Cursor.Current in
        // OnWidgetMouseDown.
        this.Cursor = Cursors.Default;
    }

    // set the locked value of the widget to false or true
    private void OnLockLocationClick(object sender, EventArgs e) {

        // CheckOnClick has already toggled Checked before Click runs, so the new lock state is
        // written and applied at once.
        IniFiles.WriteInstrumentIni("TopSettings", "WindowLocked", this.lockLocationMenuItem.Checked.ToString());

        this.windowLocked = this.lockLocationMenuItem.Checked;
    }
    private void HandleButtonPress(string value)
    {
        // Only PushButton_Mode is handled, and it sends COM1Transfer whatever comMode holds.
        if (this.avionicsPowered && value == "PushButton_Mode") {
            UdpCommandSender.SendCommand("COM1Transfer");
        }

    }

    // reset the app size back to one
    private void OnResetPanelSizeClick(object sender, EventArgs e)
    {
        // The reset size is not written here; the next SaveSettings call, e.g. on deactivation,
        // stores it.
        this.scale = 1.0;
        this.SetScale(this.scale);
    }

    // enable the reset size menu item only while the position is not locked
    private void OnLockLocationCheckedChanged(object sender, EventArgs e) {

        this.resetPanelSizeMenuItem.Enabled = !this.lockLocationMenuItem.Checked;
    }

    // get the values of interim data packets 
    private void OnReadTimerTick(object sender, EventArgs e) {

        string[] buttonNames = new string[] { "PushButton_Mode" };

        try {

            // Any exception anywhere in the tick is ignored and the rest of the tick is skipped;
            // the next tick tries again.
            EnviroData.read();
            AcfSystemsData.read();
            RadioData.read();

            // Avionics on
            if (this.avionicsPowered) {
                // Uses the power state from before this tick's check below, so frequencies start
                // updating one tick after power comes on.
                if (this.comMode == "COM1")
                {
                    // COM1 fields are divided by 100 and the _833 fields by 1000; e.g. a stored
                    // 12345 shows as 123.45.
                    this.activeFrequencySlider.Value = RadioData.data.COM1 / 100d;
                    this.standbyFrequencySlider.Value = RadioData.data.COM1STBY / 100d;
                }
                else
                {
                    this.activeFrequencySlider.Value = RadioData.data.COM1_833 / 1000d;
                    this.standbyFrequencySlider.Value = RadioData.data.COM1STBY_833 / 1000d;
                }
                
            }
            

            // if avionics power state has changed
            if (this.avionicsPowered != AcfSystemsData.data.AvionicsPowerOn > 0) {
                // Called only when the state changes, so tapes visibility is not reassigned on
                // every tick.
                this.SetAvionicsPower(AcfSystemsData.data.AvionicsPowerOn > 0);
            }


            // read the button press data packet to determine if a mode button has been clicked
            ButtonData.getButtonPress();

            // handle the mode buttons being clicked
            if (buttonNames.Contains(ButtonData.data.ButtonPressed))
            {
                // The press is cleared only when its name is in buttonNames, so presses for other
                // buttons stay in ButtonData.
                this.HandleButtonPress(ButtonData.data.ButtonPressed);

                // clear the button press ready for a new value or an reset
                ButtonData.removeButtonPress();
            }

            // "v3" drives the Night group and "v1" drives the Night2 group; any other value leaves
            // both as they are.
            if (InstrumentSettings.instrumentLighting == "v3")
            {
                this.nightGroup.Visible = EnviroData.data.IsDark > 0.0 && InstrumentSettings.enableNightMode;
            }
            else if (InstrumentSettings.instrumentLighting == "v1")
            {
                this.night2Group.Visible = EnviroData.data.IsDark > 0.0 && InstrumentSettings.enableNightMode;
            }

        }
        catch { }
    }

    // handle the avionics power state and visibility of the tape elements
    private void SetAvionicsPower(bool status) {

        this.tapesGroup.Visible = !status;
        this.avionicsPowered = status;
    }

    // close the application
    private void OnCloseClick(object sender, EventArgs e) {
        // This item is hidden when the instrument was launched with the full set of command-line
        // arguments.
        this.Close();
    }

    // bezel visiblity menu item control
    private void OnShowHideBezelClick(object sender, EventArgs e) {
        // Checked has already been toggled by CheckOnClick. When checked, Enable is written as the
        // label offers: "Hide Radio Module" writes False, "Show Radio Module" writes True.
        if (this.showHideBezelMenuItem.Checked && this.showHideBezelMenuItem.Text == "Hide Radio Module") {
            // E.g. with showBezel true and no Enable entry, the label reads "Hide Radio Module"
            // and the item is unchecked; a click checks it, False is written, and
            // UpdateBezelVisibility hides the bezel while keeping that label and the check.
            IniFiles.WriteInstrumentIni("PushButton_Setup", "Enable", false.ToString());
        }
        else if (this.showHideBezelMenuItem.Checked && this.showHideBezelMenuItem.Text == "Show Radio Module") {
            IniFiles.WriteInstrumentIni("PushButton_Setup", "Enable", true.ToString());
        }
        else {
            // Unchecking passes a null key and value for the PushButton_Setup section;
            // UpdateBezelVisibility then reads Enable again.
            IniFiles.WriteInstrumentIni("PushButton_Setup", null, null);
        }
        this.UpdateBezelVisibility();
    }

    // change mouse cursor based on the parts of the widget the mouse is over
    private void OnWidgetMouseMove(object sender, MouseEventArgs e) {

        Element widgetElement = this.instrumentWidget.GetElementAt(e.X, e.Y);

        if (string.Compare(widgetElement.Name, "LeftKnob") == 0 ||
            string.Compare(widgetElement.Name, "RightKnob") == 0 ||
            string.Compare(widgetElement.Name, "PushButton_Mode") == 0)
        {
            this.Cursor = Cursors.Hand;
            // Removing the context menu over the knobs and the mode button stops right-clicks
            // there from opening it.
            this.instrumentWidget.ContextMenuStrip = null;
        }
        else
        {
            // lock instrument keeps the menu removed
            this.instrumentWidget.ContextMenuStrip = InstrumentSettings.lockInstrument ? null : this.contextMenu;
            this.Cursor = Cursors.Default;
        }
    }


    // show the radio frequency input form
    private void OnRadioMenuClick(object sender, EventArgs e) {
        // Shown modally; afterwards LoadCalibration rereads the ini so that a comMode or scale
        // maximum changed in the meantime takes effect.
        SettingsDialog dialog = new SettingsDialog();
        _ = dialog.ShowDialog();
        dialog.Dispose();

        this.LoadCalibration();
    }

    protected override void Dispose(bool disposing) {
        // components owns the context menu and the read timer, which were created with it in
        // InitializeComponent.
        if (disposing && this.components != null) {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the widget from a resource stream, the context menu items and the read timer, and
    /// styles the form; the timer stays disabled until OnFormLoad. TransparencyKey equals
    /// BackColor, so uncovered form area is transparent, and KeyDown and MouseDown go to the same
    /// handlers on both the widget and the form.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(InstrumentPanelForm));
        instrumentWidget = new IndicatorWidget();
        contextMenu = new ContextMenuStrip(components);
        radioMenuItem = new ToolStripMenuItem();
        lockLocationMenuItem = new ToolStripMenuItem();
        showHideBezelMenuItem = new ToolStripMenuItem();
        toolStripSeparator2 = new ToolStripSeparator();
        resetPanelSizeMenuItem = new ToolStripMenuItem();
        toolStripSeparator1 = new ToolStripSeparator();
        closeInstrumentMenuItem = new ToolStripMenuItem();
        readTimer = new System.Windows.Forms.Timer(components);
        contextMenu.SuspendLayout();
        SuspendLayout();
        //
        // instrumentWidget
        //
        this.instrumentWidget.AutoValidate = AutoValidate.EnablePreventFocusChange;
        this.instrumentWidget.ContextMenuStrip = this.contextMenu;
        this.instrumentWidget.Cursor = Cursors.Default;
        this.instrumentWidget.HideFocusRectangle = true;
        this.instrumentWidget.InstrumentationStream = resources.GetString("da.InstrumentationStream");
        this.instrumentWidget.Location = new Point(0, 0);
        this.instrumentWidget.Maximum = 0.0;
        this.instrumentWidget.Minimum = 0.0;
        this.instrumentWidget.Name = "IAF_02";
        this.instrumentWidget.Size = new Size(200, 200);
        this.instrumentWidget.TabIndex = 2;
        this.instrumentWidget.KeyDown += new KeyEventHandler(this.OnKeyDownScale);
        this.instrumentWidget.MouseDown += new MouseEventHandler(OnWidgetMouseDown);
        this.instrumentWidget.MouseMove += new MouseEventHandler(OnWidgetMouseMove);
        this.instrumentWidget.MouseUp += new MouseEventHandler(OnWidgetMouseUp);
        //
        // contextMenu
        //
        this.contextMenu.Font = new Font("Microsoft Sans Serif", 9f);
        this.contextMenu.Items.AddRange(new ToolStripItem[] { radioMenuItem, lockLocationMenuItem, showHideBezelMenuItem, toolStripSeparator2, resetPanelSizeMenuItem, toolStripSeparator1, closeInstrumentMenuItem });
        this.contextMenu.Name = "ContextMenuStrip1";
        this.contextMenu.Size = new Size(186, 126);
        //
        // radioMenuItem
        //
        this.radioMenuItem.Image = (Image)resources.GetObject("resource.Image");
        this.radioMenuItem.Name = "RadioMenuItem";
        this.radioMenuItem.Size = new Size(185, 22);
        this.radioMenuItem.Text = "Radio";
        this.radioMenuItem.ToolTipText = "Manually input a frequency";
        this.radioMenuItem.Click += new EventHandler(this.OnRadioMenuClick);
        //
        // lockLocationMenuItem
        //
        this.lockLocationMenuItem.CheckOnClick = true;
        this.lockLocationMenuItem.Image = (Image)resources.GetObject("resource.Image1");
        this.lockLocationMenuItem.ImageAlign = ContentAlignment.MiddleLeft;
        this.lockLocationMenuItem.Name = "LockLocation";
        this.lockLocationMenuItem.Size = new Size(185, 22);
        this.lockLocationMenuItem.Text = "Lock panel position";
        this.lockLocationMenuItem.ToolTipText = "Lock current panel position";
        this.lockLocationMenuItem.CheckedChanged += new EventHandler(this.OnLockLocationCheckedChanged);
        this.lockLocationMenuItem.Click += new EventHandler(this.OnLockLocationClick);
        //
        // showHideBezelMenuItem
        //
        this.showHideBezelMenuItem.CheckOnClick = true;
        this.showHideBezelMenuItem.Image = (Image)resources.GetObject("resource.Image2");
        this.showHideBezelMenuItem.Name = "ShowHideBezel";
        this.showHideBezelMenuItem.Size = new Size(185, 22);
        this.showHideBezelMenuItem.Text = "Hide Radio Module";
        this.showHideBezelMenuItem.Click += new EventHandler(this.OnShowHideBezelClick);
        //
        // toolStripSeparator2
        //
        this.toolStripSeparator2.Name = "ToolStripSeparator2";
        this.toolStripSeparator2.Size = new Size(182, 6);
        //
        // resetPanelSizeMenuItem
        //
        this.resetPanelSizeMenuItem.Image = (Image)resources.GetObject("resource.Image3");
        this.resetPanelSizeMenuItem.Name = "ResetPanelSize";
        this.resetPanelSizeMenuItem.Size = new Size(185, 22);
        this.resetPanelSizeMenuItem.Text = "Reset panel size";
        this.resetPanelSizeMenuItem.Click += new EventHandler(this.OnResetPanelSizeClick);
        //
        // toolStripSeparator1
        //
        this.toolStripSeparator1.Name = "ToolStripSeparator1";
        this.toolStripSeparator1.Size = new Size(182, 6);
        //
        // closeInstrumentMenuItem
        //
        this.closeInstrumentMenuItem.Image = (Image)resources.GetObject("resource.Image4");
        this.closeInstrumentMenuItem.Name = "CloseApplication";
        this.closeInstrumentMenuItem.Size = new Size(185, 22);
        this.closeInstrumentMenuItem.Text = "Close Instrument";
        this.closeInstrumentMenuItem.ToolTipText = "Close the application";
        this.closeInstrumentMenuItem.Click += new EventHandler(this.OnCloseClick);
        //
        // readTimer
        //
        this.readTimer.Tick += new EventHandler(this.OnReadTimerTick);
        //
        // InstrumentPanelForm
        //
        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = Color.DarkSlateGray;
        ClientSize = new Size(200, 200);
        ControlBox = false;
        Controls.Add(instrumentWidget);
        DoubleBuffered = true;
        Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
        ForeColor = SystemColors.ControlText;
        FormBorderStyle = FormBorderStyle.None;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "FormPanel";
        ShowIcon = false;
        ShowInTaskbar = false;
        StartPosition = FormStartPosition.Manual;
        TopMost = true;
        TransparencyKey = Color.DarkSlateGray;
        Deactivate += new EventHandler(this.OnFormDeactivate);
        Load += new EventHandler(this.OnFormLoad);
        KeyDown += new KeyEventHandler(this.OnKeyDownScale);
        MouseDown += new MouseEventHandler(this.OnWidgetMouseDown);
        contextMenu.ResumeLayout(false);
        ResumeLayout(false);
    }
}
