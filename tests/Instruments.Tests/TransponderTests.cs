/*
 * Exercises the transponder form the same way as the radio panel: in process, and once as a child
 * program with panel arguments. It is fed through the map files and checked through UDP commands,
 * slider and group states and ini keys. Beyond power and lighting, it covers the code knob's digit
 * arithmetic, the VFR and test switches, and the options dialog.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using MemoryMap;
using PerpetuumSoft.Instrumentation.Model;
using Utility;
using Xunit;

public class TransponderTests : Harness
{
    private InstrumentForm Start() => this.Show(new InstrumentForm());

    [Fact]
    public void StartsOnTheTestPanelIniOrWithThePanelArguments()
    {
        // Here a mapped COWL_ID press proves that the child reads its maps, and the + key lands as
        // Zoom in Panel/3.ini.
        this.StartInPanel("Transponder.exe", "COWL_ID", "XPNDR=IDENTPRESS");
        Assert.Contains("Zoom=1.0075", File.ReadAllText(this.folder + "Panel/3.ini"));

        InstrumentForm form = this.Start();
        // The in-process fallback ini sits directly in the data folder, joined with a slash.
        Assert.Equal(this.folder + "/CoPilotSimRoom_1.ini", ApplicationSettings.iniPathInstrument);
        Assert.True(Item(form, "closeToolStripMenuItem").Available);

        InstrumentSettings.lockInstrument = true;
        Assert.Null(Widget(this.Start()).ContextMenuStrip);
    }

    [Fact]
    public void ShowsCodeAltitudeIdentAndIlluminationFromTheSimulator()
    {
        Map(new AcfSystemsData.Fields { AvionicsPowerOn = 1 });
        // With XIDNT set the IDENT lamp blinks, so ten samples taken 100 ms apart see both 0 and
        // 1.
        Map(new RadioData.Fields { XPNDR = 4567, XIDNT = 1 });
        Map(new FlightData.Fields { AltitudePilot = 3500 });
        InstrumentForm form = this.Start();
        Pump();
        Assert.Equal(4567, Part<Slider>(form, "Adjust_Code_Digit4").Value);
        Assert.Equal(3500, Part<Slider>(form, "ALTITUDE_DISPLAY").Value);
        Assert.True(Part<Group>(form, "Illumination").Visible);
        HashSet<double> lamp = new HashSet<double>();
        for (int i = 0; i < 10; i++)
        {
            Pump(100);
            lamp.Add(Part<Slider>(form, "IDENT").Value);
        }
        Assert.Equal(new HashSet<double> { 0, 1 }, lamp);

        // With ident cleared and power off, the lamp rests at 0 and the illumination hides.
        Map(new RadioData.Fields { XPNDR = 4567 });
        Map(new AcfSystemsData.Fields());
        Pump();
        Assert.Equal(0, Part<Slider>(form, "IDENT").Value);
        Assert.False(Part<Group>(form, "Illumination").Visible);
    }

    [Fact]
    public void KnobTurnsTheSelectedDigitWithBothWrapRules()
    {
        InstrumentForm form = this.Start();
        Slider knob = Part<Slider>(form, "Scale"), code = Part<Slider>(form, "Code_Display");
        // 0 to 1 raises, 1 to 0 lowers; 0 to 6 wraps and lowers (1 to 0, the lost zero restored
        // next time); 6 to 0 wraps and raises; 0 to 9 and 9 to 0 wrap the digit itself
        double[] turns = { 1, 0, 6, 0, 6, 5, 6 };
        // The code starts at 1234 with the thousands digit selected, as the first rise to 2234
        // shows; 6 to 5 is a plain lower, but it takes that digit from 0 to 9.
        double[] codes = { 2234, 1234, 234, 1234, 234, 9234, 234 };
        for (int i = 0; i < turns.Length; i++)
        {
            knob.Value = turns[i];
            Assert.Equal(codes[i], code.Value);
        }
    }

    [Fact]
    public void SwitchesActOnlyWhilePowered()
    {
        InstrumentForm form = this.Start();
        // Unpowered, neither the VFR click nor a test press sends anything.
        Click(form, 100, 174);
        form.PressButton("ID_TST2");
        Assert.Empty(this.Received());

        Map(new AcfSystemsData.Fields { AvionicsPowerOn = 1 });
        Map(new RadioData.Fields { XPNDR = 4567 });
        Pump();
        // The VFR click sends 1200 and leaves the displayed code unchanged.
        Click(form, 100, 174);
        Assert.Equal(4567, Part<Slider>(form, "Code_Display").Value);
        Assert.Equal(new[] { "XPNDR=1200" }, this.Received());

        Map(new RadioData.Fields { XPNDR = 3000 });
        Map(new ButtonData.Fields { ButtonPressed = "ID_TST2" });
        // The test press sends back 4567, the code shown before the VFR click, rather than the
        // 3000 now in the map, and clears the press.
        Assert.Equal(new[] { "XPNDR=4567" }, this.Received());
        Assert.Equal("", Pressed());

        form.PressButton("COWL_KNB");
        // After COWL_KNB, ADJ_INC raises the hundreds digit from 3000 to 3100; two lowers go to
        // 3000 and then wrap to 3900.
        form.PressButton("ADJ_INC");
        Assert.Equal(3100, Part<Slider>(form, "Code_Display").Value);
        form.PressButton("ADJ_DEC");
        form.PressButton("ADJ_DEC");
        Assert.Equal(3900, Part<Slider>(form, "Code_Display").Value);
        // This spot sends the ident command.
        Click(form, 40, 122);
        Assert.Equal(new[] { "XPNDR=IDENTPRESS" }, this.Received());

        Map(new ButtonData.Fields { ButtonPressed = "COWL_KNB" });
        Pump();
        // A COWL_KNB press from the map is not cleared, unlike ID_TST2.
        Assert.Equal("COWL_KNB", Pressed());
    }

    [Fact]
    public void IlluminationGroupsFollowTheLightingWhenDark()
    {
        InstrumentSettings.enableNightMode = true;
        InstrumentSettings.instrumentLighting = "Red";
        // Dark with night mode on, Red shows the first illumination group and White the second
        // once the timer runs.
        Map(new EnviroData.Fields { IsDark = 1 });
        InstrumentForm form = this.Start();
        Pump();
        Assert.True(Part<Group>(form, "Illumination_Grp1").Visible);
        Assert.False(Part<Group>(form, "Illumination_Grp2").Visible);

        InstrumentSettings.instrumentLighting = "White";
        Pump();
        Assert.True(Part<Group>(form, "Illumination_Grp2").Visible);
    }

    [Fact]
    public void WheelAndKeysResizeUntilThePositionIsLocked()
    {
        AssertResizing(this.Start(), "resetMeterPositionToolStripMenuItem", "lockPositionToolStripMenuItem", new[] { "WindowProperties", "Zoom" }, new[] { "DisplayProperties", "Locked" });
    }

    [Fact]
    public void PositionIsSavedOnDeactivateAndRestoredAtStart()
    {
        AssertPositionKept(this.Start, "DisplayProperties", "Display_X");
    }

    [Fact]
    public void BezelMenuHidesTheBezelThenClearsTheOverride()
    {
        AssertOverrideToggles(this.Start(), "toggleIndicatorBezelToolStripMenuItem", "Hide Indicator Bezel", "Bezel", "Settings", "Bezel");
    }

    [Fact]
    public void OptionsDialogSetsVfrCodeTestSwitchAndScaleMaximum()
    {
        InstrumentForm form = this.Start();
        // The menu item of this name opens the options dialog.
        Modal(Item(form, "resetPositionToolStripMenuItem").PerformClick, dialog =>
        {
            Find(dialog, "vfrCodeTextBox").Text = "7000";
            ((CheckBox)Find(dialog, "testSwitchCheckBox")).Checked = true;
            Find(dialog, "scaleMaximumTextBox").Text = "8";
            Press(dialog, "okButton");
        });
        // OK applies the test switch and the scale maximum to the gauge at once.
        Assert.Equal(1, Part<Slider>(form, "TestSwitch").Value);
        Assert.Equal(8, Part<Scale>(form, "INDICATOR.G1").Maximum);

        Modal(Item(form, "resetPositionToolStripMenuItem").PerformClick, dialog =>
        {
            Find(dialog, "vfrCodeTextBox").Text = "5000";
            Press(dialog, "cancelButton");
        });
        // The cancelled 5000 is dropped, so a later VFR click sends the 7000 set earlier.
        Map(new AcfSystemsData.Fields { AvionicsPowerOn = 1 });
        Map(new RadioData.Fields { XPNDR = 4567 });
        Pump();
        Click(form, 100, 174);
        Assert.Equal(new[] { "XPNDR=7000" }, this.Received());
    }

    [Fact]
    public void CloseClosesIt()
    {
        InstrumentForm form = this.Start();
        Item(form, "closeToolStripMenuItem").PerformClick();
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void UnlicensedGaugeHidesWhenTheLicenceTimerRunsOut()
    {
        InstrumentForm form = this.Start();
        Assert.False(InstrumentSettings.instrumentLicensed);
        // Calling the demo timer's handler directly hides an unlicensed gauge.
        Call(form, "DemoTimer_Tick");
        Assert.False(Widget(form).Visible);
    }
}
