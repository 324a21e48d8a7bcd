/*
 * Edits two Calibration values in the instrument ini and can forward one standby frequency. On
 * load the mode and scale fields come from the ini, falling back to COM1 and 4. OK writes both
 * values back, sends any typed frequency through UdpCommandSender as a COM1STBY command, and
 * closes; Cancel closes without writing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Utility;

/// <summary>
/// Modal dialog behind the "Radio" menu item: a standby frequency to send, and the COM mode and
/// knob scale maximum kept under Calibration in the instrument ini.
/// </summary>
public sealed class SettingsDialog : Form
{
    private Label frequencyLabel;

    private TextBox frequencyTextBox;

    private Label modeLabel;

    private ComboBox modeComboBox;

    private Label scaleMaximumLabel;

    private TextBox scaleMaximumTextBox;

    private Button okButton;

    private Button cancelButton;

    public SettingsDialog() {
        this.InitializeComponent();
    }

    // show the stored calibration, or the defaults
    private void OnDialogLoad(object sender, EventArgs e) {
        this.modeComboBox.SelectedItem = IniFiles.ReadInstrumentIni("Calibration", "COMMode") ?? "COM1";
        this.scaleMaximumTextBox.Text = IniFiles.ReadInstrumentIni("Calibration", "ScaleMaximum") ?? "4";
    }

    // store the calibration and send a typed standby frequency
    private void OnOkClick(object sender, EventArgs e) {
        // Each call rereads and rewrites the whole ini file.
        IniFiles.WriteInstrumentIni("Calibration", "COMMode", this.modeComboBox.Text);
        IniFiles.WriteInstrumentIni("Calibration", "ScaleMaximum", this.scaleMaximumTextBox.Text);

        // The trimmed text is sent as it stands, so typing 118.30 sends COM1STBY=118.30; a blank
        // box sends nothing.
        if (this.frequencyTextBox.Text.Trim() != "") {
            UdpCommandSender.SendCommand("COM1STBY=" + this.frequencyTextBox.Text.Trim());
        }
        this.Close();
    }

    private void OnCancelClick(object sender, EventArgs e) {
        this.Close();
    }

    private void InitializeComponent()
    {
        this.frequencyLabel = new Label();
        this.frequencyTextBox = new TextBox();
        this.modeLabel = new Label();
        this.modeComboBox = new ComboBox();
        this.scaleMaximumLabel = new Label();
        this.scaleMaximumTextBox = new TextBox();
        this.okButton = new Button();
        this.cancelButton = new Button();
        this.SuspendLayout();
        //
        // frequencyLabel
        //
        this.frequencyLabel.AutoSize = true;
        this.frequencyLabel.Location = new Point(12, 15);
        this.frequencyLabel.Name = "frequencyLabel";
        this.frequencyLabel.Size = new Size(110, 13);
        this.frequencyLabel.Text = "Standby frequency";
        //
        // frequencyTextBox
        //
        this.frequencyTextBox.Location = new Point(128, 12);
        this.frequencyTextBox.Name = "frequencyTextBox";
        this.frequencyTextBox.Size = new Size(80, 20);
        this.frequencyTextBox.TabIndex = 0;
        //
        // modeLabel
        //
        this.modeLabel.AutoSize = true;
        this.modeLabel.Location = new Point(12, 43);
        this.modeLabel.Name = "modeLabel";
        this.modeLabel.Size = new Size(110, 13);
        this.modeLabel.Text = "Mode";
        //
        // modeComboBox
        //
        this.modeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.modeComboBox.Items.AddRange(new object[] { "COM1", "NAV1" });
        this.modeComboBox.Location = new Point(128, 40);
        this.modeComboBox.Name = "modeComboBox";
        this.modeComboBox.Size = new Size(80, 21);
        this.modeComboBox.TabIndex = 1;
        //
        // scaleMaximumLabel
        //
        this.scaleMaximumLabel.AutoSize = true;
        this.scaleMaximumLabel.Location = new Point(12, 71);
        this.scaleMaximumLabel.Name = "scaleMaximumLabel";
        this.scaleMaximumLabel.Size = new Size(110, 13);
        this.scaleMaximumLabel.Text = "Scale maximum";
        //
        // scaleMaximumTextBox
        //
        this.scaleMaximumTextBox.Location = new Point(128, 68);
        this.scaleMaximumTextBox.Name = "scaleMaximumTextBox";
        this.scaleMaximumTextBox.Size = new Size(80, 20);
        this.scaleMaximumTextBox.TabIndex = 2;
        //
        // okButton
        //
        this.okButton.Location = new Point(52, 102);
        this.okButton.Name = "okButton";
        this.okButton.Size = new Size(75, 23);
        this.okButton.TabIndex = 3;
        this.okButton.Text = "OK";
        this.okButton.Click += new EventHandler(this.OnOkClick);
        //
        // cancelButton
        //
        this.cancelButton.Location = new Point(133, 102);
        this.cancelButton.Name = "cancelButton";
        this.cancelButton.Size = new Size(75, 23);
        this.cancelButton.TabIndex = 4;
        this.cancelButton.Text = "Cancel";
        this.cancelButton.Click += new EventHandler(this.OnCancelClick);
        //
        // SettingsDialog
        //
        this.AcceptButton = this.okButton;
        this.CancelButton = this.cancelButton;
        this.ClientSize = new Size(220, 137);
        this.Controls.Add(this.frequencyLabel);
        this.Controls.Add(this.frequencyTextBox);
        this.Controls.Add(this.modeLabel);
        this.Controls.Add(this.modeComboBox);
        this.Controls.Add(this.scaleMaximumLabel);
        this.Controls.Add(this.scaleMaximumTextBox);
        this.Controls.Add(this.okButton);
        this.Controls.Add(this.cancelButton);
        this.FormBorderStyle = FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SettingsDialog";
        this.ShowInTaskbar = false;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "Radio";
        this.TopMost = true;
        this.Load += new EventHandler(this.OnDialogLoad);
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
