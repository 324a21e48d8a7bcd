/*
 * Exercises the radio panel form in process, and once as a child program started with panel
 * arguments. Power, radio, darkness and button data are written with Map before or while the form
 * runs, and Pump lets its timers read them. Knob turns and presses come back as UDP commands
 * gathered by Received, and menu items and dialogs are checked through the ini keys they store.
 */
using System.IO;
using System.Windows.Forms;
using MemoryMap;
using PerpetuumSoft.Instrumentation.Model;
using Utility;
using Xunit;

public class RadioPanelTests : Harness
{
    private InstrumentPanelForm Start() => this.Show(new InstrumentPanelForm());

    [Fact]
    public void StartsOnTheTestPanelIniOrWithThePanelArguments()
    {
        // The child gets panel 3 and this test folder, so its + key press lands in
        // Instruments/Panel_3.ini, where one step stores 1.0075.
        this.StartInPanel("RadioPanel.exe", "PushButton_Mode", "COM1Transfer");
        Assert.Contains("Scale=1.0075", File.ReadAllText(this.folder + "Instruments/Panel_3.ini"));

        InstrumentPanelForm form = this.Start();
        // Without panel arguments the form falls back to this ini path, backslash included, and
        // offers its close item.
        Assert.Equal(this.folder + "Instruments\\test_panel.ini", ApplicationSettings.iniPathInstrument);
        Assert.True(Item(form, "CloseApplication").Available);

        InstrumentSettings.lockInstrument = true;
        // A locked instrument gets no context menu at all.
        Assert.Null(Widget(this.Start()).ContextMenuStrip);
    }

    [Fact]
    public void ShowsTheFrequenciesWhilePoweredAndTheTapesWhileOff()
    {
        Map(new AcfSystemsData.Fields { AvionicsPowerOn = 1 });
        // COM1 and COM1STBY are divided by 100, so 11830 shows as 118.3; COM1 lands on the
        // COM1Stby slider and COM1STBY on COM1Selector.
        Map(new RadioData.Fields { COM1 = 11830, COM1STBY = 12150, COM1_833 = 118005, COM1STBY_833 = 121505 });
        InstrumentPanelForm form = this.Start();
        Pump();
        Assert.Equal(118.3, Part<Slider>(form, "COM1Stby").Value);
        Assert.Equal(121.5, Part<Slider>(form, "COM1Selector").Value);
        Assert.False(Part<Group>(form, "Tapes").Visible);

        // COMMode NAV1 makes a new form read the _833 fields instead, divided by 1000, so 118005
        // shows as 118.005.
        IniFiles.WriteInstrumentIni("Calibration", "COMMode", "NAV1");
        InstrumentPanelForm nav = this.Start();
        Pump();
        Assert.Equal(118.005, Part<Slider>(nav, "COM1Stby").Value);
        Assert.Equal(121.505, Part<Slider>(nav, "COM1Selector").Value);

        // Turning power off under the first form, which is still running, brings its tapes back.
        Map(new AcfSystemsData.Fields());
        Pump();
        Assert.True(Part<Group>(form, "Tapes").Visible);
    }

    [Fact]
    public void KnobsSendTheirTurnsWithTheWrapRule()
    {
        InstrumentPanelForm form = this.Start();
        Slider left = Part<Slider>(form, "LeftSlider"), right = Part<Slider>(form, "RightSlider");
        // One step up sends COM1RightLeft and one step down COM1LeftRight; 0 to 4 wraps across the
        // knob's ends and counts as a step down, and 4 to 0 as a step up.
        foreach (double value in new double[] { 1, 0, 4, 0 })
        {
            left.Value = value;
        }
        // The inner knob keeps the same rule with its own pair of commands.
        right.Value = 4;
        right.Value = 0;
        Assert.Equal(new[] { "COM1RightLeft", "COM1LeftRight", "COM1LeftRight", "COM1RightLeft", "COM1InnerLeftRight", "COM1InnerRightLeft" }, this.Received());
    }

    [Fact]
    public void ModeButtonTransfersOnlyWhilePoweredAndClearsItsPress()
    {
        InstrumentPanelForm form = this.Start();
        // Unpowered, neither the mapped press nor the click sends anything.
        Map(new ButtonData.Fields { ButtonPressed = "PushButton_Mode" });
        Click(form, 100, 132);
        Assert.Empty(this.Received());

        Map(new AcfSystemsData.Fields { AvionicsPowerOn = 1 });
        Pump();
        Map(new ButtonData.Fields { ButtonPressed = "PushButton_Mode" });
        Assert.Equal(new[] { "COM1Transfer" }, this.Received());
        // The form clears a mode press it has acted on, leaving ButtonData empty.
        Assert.Equal("", Pressed());
        Click(form, 100, 132);
        Assert.Equal(new[] { "COM1Transfer" }, this.Received());

        // A press name the panel does not handle stays in the file.
        Map(new ButtonData.Fields { ButtonPressed = "SwitchTest" });
        Pump();
        Assert.Equal("SwitchTest", Pressed());
    }

    [Fact]
    public void NightGroupsFollowTheLightingWhenDark()
    {
        InstrumentSettings.enableNightMode = true;
        InstrumentSettings.instrumentLighting = "v3";
        // Dark with night mode on, lighting v3 shows Night and v1 shows Night2, and a change of
        // lighting or darkness applies on the next timer ticks without a restart.
        Map(new EnviroData.Fields { IsDark = 1 });
        InstrumentPanelForm form = this.Start();
        Pump();
        Assert.True(Part<Group>(form, "Night").Visible);
        Assert.False(Part<Group>(form, "Night2").Visible);

        InstrumentSettings.instrumentLighting = "v1";
        Pump();
        Assert.True(Part<Group>(form, "Night2").Visible);
        Map(new EnviroData.Fields());
        Pump();
        Assert.False(Part<Group>(form, "Night2").Visible);
    }

    [Fact]
    public void WheelAndKeysResizeUntilThePositionIsLocked()
    {
        AssertResizing(this.Start(), "ResetPanelSize", "LockLocation", new[] { "BottomSettings", "Scale" }, new[] { "TopSettings", "WindowLocked" });
    }

    [Fact]
    public void PositionIsSavedOnDeactivateAndRestoredAtStart()
    {
        AssertPositionKept(this.Start, "TopSettings", "LocationX");
    }

    [Fact]
    public void ModuleMenuHidesTheModuleThenClearsTheOverride()
    {
        AssertOverrideToggles(this.Start(), "ShowHideBezel", "Hide Radio Module", "BZC-422_", "PushButton_Setup", "Enable");

        InstrumentSettings.showBezel = false;
        InstrumentPanelForm form = this.Start();
        Assert.Equal("Show Radio Module", Item(form, "ShowHideBezel").Text);
        Item(form, "ShowHideBezel").PerformClick();
        Assert.True(Part<Group>(form, "BZC-422_").Visible);
        Assert.Equal("True", IniFiles.ReadInstrumentIni("PushButton_Setup", "Enable"));
    }

    [Fact]
    public void RadioDialogSendsTheFrequencyAndSetsModeAndScaleMaximum()
    {
        InstrumentPanelForm form = this.Start();
        // The frequency is sent as typed, and NAV1 with maximum 6 moves the wrap point to 6 and
        // switches to the Nav commands.
        Modal(Item(form, "RadioMenuItem").PerformClick, dialog =>
        {
            Find(dialog, "frequencyTextBox").Text = "118.50";
            ((ComboBox)Find(dialog, "modeComboBox")).SelectedItem = "NAV1";
            Find(dialog, "scaleMaximumTextBox").Text = "6";
            Press(dialog, "okButton");
        });
        Assert.Equal(new[] { "COM1STBY=118.50" }, this.Received());
        Slider left = Part<Slider>(form, "LeftSlider");
        left.Value = 6;
        left.Value = 0;
        Assert.Equal(new[] { "NavLeftRight", "NavRightLeft" }, this.Received());

        // OK with nothing changed sends no frequency.
        Modal(Item(form, "RadioMenuItem").PerformClick, dialog => Press(dialog, "okButton"));
        Assert.Empty(this.Received());
        Modal(Item(form, "RadioMenuItem").PerformClick, dialog =>
        {
            Find(dialog, "scaleMaximumTextBox").Text = "9";
            // Cancel keeps the stored maximum of 6.
            Press(dialog, "cancelButton");
        });
        Assert.Equal("6", IniFiles.ReadInstrumentIni("Calibration", "ScaleMaximum"));
    }

    [Fact]
    public void CloseInstrumentClosesIt()
    {
        InstrumentPanelForm form = this.Start();
        Item(form, "CloseApplication").PerformClick();
        Assert.True(form.IsDisposed);
    }

    [Fact]
    public void UnlicensedGaugeHidesWhenTheLicenceTimerRunsOut()
    {
        InstrumentPanelForm form = this.Start();
        Assert.False(InstrumentSettings.instrumentLicensed);
        // Tests run unlicensed, so calling the timer's handler directly hides the widget.
        Call(form, "OnLicenseTimeout");
        Assert.False(Widget(form).Visible);
    }
}
