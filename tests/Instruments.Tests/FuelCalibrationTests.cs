/*
 * Drives the fuel calibration settings form against an ini in the test folder. Opening it reads
 * the FuelCallibrate section into a type list, two text boxes and a check box. Accept writes them
 * back, Cancel leaves the file alone, and a type picked in a separate list dialog reaches the form
 * when it is activated again.
 */
using System;
using System.Windows.Forms;
using Utility;
using Xunit;

public class FuelCalibrationTests : Harness
{
    private InstrumentSettingsForm Open()
    {
        // Every form opened in one test shares this file, so values saved through one Open are
        // read by the next.
        ApplicationSettings.iniPathInstrument = this.folder + "fuel.ini";
        InstrumentSettingsForm form = this.Show(new InstrumentSettingsForm());
        // what a window manager raises when the form is shown
        Raise(form, "OnActivated", EventArgs.Empty);
        return form;
    }

    private static string[] Shown(Form form) => new[] { Find(form, "cmbType").Text, Find(form, "txtB").Text, Find(form, "txtRatio").Text, ((CheckBox)Find(form, "chkIsRenew")).Checked.ToString() };

    [Fact]
    public void OpeningShowsTheStoredValuesOrTheDefaults()
    {
        // An empty ini gives these defaults.
        Assert.Equal(new[] { "1", "0", "1.00795", "False" }, Shown(this.Open()));
        IniFiles.WriteInstrumentIni("FuelCallibrate", "Type", "4");
        IniFiles.WriteInstrumentIni("FuelCallibrate", "のb型", "2");
        IniFiles.WriteInstrumentIni("FuelCallibrate", "Ratio", "1.5");
        IniFiles.WriteInstrumentIni("FuelCallibrate", "Renew", "True");
        Assert.Equal(new[] { "4", "2", "1.5", "True" }, Shown(this.Open()));
    }

    [Fact]
    public void OkStoresTheValuesAndCancelStoresNothing()
    {
        InstrumentSettingsForm form = this.Open();
        ((ComboBox)Find(form, "cmbType")).SelectedItem = "3";
        Find(form, "txtB").Text = "2";
        Find(form, "txtRatio").Text = "1.5";
        ((CheckBox)Find(form, "chkIsRenew")).Checked = true;
        Press(form, "btnAccept");
        Assert.Equal(new[] { "3", "2", "1.5", "True" }, Shown(this.Open()));

        form = this.Open();
        Find(form, "txtRatio").Text = "9";
        Press(form, "btnCancel");
        Assert.Equal("1.5", IniFiles.ReadInstrumentIni("FuelCallibrate", "Ratio"));
    }

    [Fact]
    public void TypeChosenInTheListShowsAndOtherEditsStayWhenTheFormIsActiveAgain()
    {
        InstrumentSettingsForm form = this.Open();
        Find(form, "txtRatio").Text = "1.5";
        // The list dialog is modal, so the harness timer picks 5 and accepts it while the click
        // that opened the dialog still waits.
        Modal(() => Press(form, "btnCalList"), dialog =>
        {
            ((ListBox)Find(dialog, "lstType")).SelectedItem = "5";
            Press(dialog, "btnAccept");
        });
        // Activation brings in the chosen type and leaves the unsaved ratio edit as it was.
        Raise(form, "OnActivated", EventArgs.Empty);
        Assert.Equal("5", Find(form, "cmbType").Text);
        Assert.Equal("1.5", Find(form, "txtRatio").Text);
    }
}
