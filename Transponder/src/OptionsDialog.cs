/*
 * Edits three instrument ini values. The VFR code is kept as Latitude under MeterProperties, with
 * 1200 as its default. The test switch is kept as TestSwitch, 1 or 0. The scale maximum is kept as
 * Value_Max under ScaleProperties, with 6 as its default. OK writes all three and closes; Cancel
 * closes without writing.
 */
using System;
using System.Windows.Forms;

/// <summary>
/// Modal dialog behind the first menu item: the VFR code, the test switch and the knob scale
/// maximum, kept in the instrument ini and reread by LoadMeterSettings.
/// </summary>
public sealed class OptionsDialog : System.Windows.Forms.Form
{
	private Label vfrCodeLabel;

	private TextBox vfrCodeTextBox;

	private CheckBox testSwitchCheckBox;

	private Label scaleMaximumLabel;

	private TextBox scaleMaximumTextBox;

	private Button okButton;

	private Button cancelButton;

	public OptionsDialog()
	{
		InitializeComponent();
	}

	private void OptionsDialog_Load(object sender, EventArgs e)
	{
		vfrCodeTextBox.Text = (Utility.IniFiles.ReadInstrumentIni("MeterProperties", "Latitude") ?? "1200");
		// Only a stored 1 checks the box; a missing key or any other value leaves it clear.
		testSwitchCheckBox.Checked = (Utility.IniFiles.ReadInstrumentIni("MeterProperties", "TestSwitch") == "1");
		scaleMaximumTextBox.Text = (Utility.IniFiles.ReadInstrumentIni("ScaleProperties", "Value_Max") ?? "6");
	}

	private void OkButton_Click(object sender, EventArgs e)
	{
		Utility.IniFiles.WriteInstrumentIni("MeterProperties", "Latitude", vfrCodeTextBox.Text);
		Utility.IniFiles.WriteInstrumentIni("MeterProperties", "TestSwitch", (testSwitchCheckBox.Checked ? "1" : "0"));
		Utility.IniFiles.WriteInstrumentIni("ScaleProperties", "Value_Max", scaleMaximumTextBox.Text);
		Close();
	}

	private void CancelButton_Click(object sender, EventArgs e)
	{
		Close();
	}

	private void InitializeComponent()
	{
		this.vfrCodeLabel = new System.Windows.Forms.Label();
		this.vfrCodeTextBox = new System.Windows.Forms.TextBox();
		this.testSwitchCheckBox = new System.Windows.Forms.CheckBox();
		this.scaleMaximumLabel = new System.Windows.Forms.Label();
		this.scaleMaximumTextBox = new System.Windows.Forms.TextBox();
		this.okButton = new System.Windows.Forms.Button();
		this.cancelButton = new System.Windows.Forms.Button();
		this.SuspendLayout();
		//
		// vfrCodeLabel
		//
		this.vfrCodeLabel.AutoSize = true;
		this.vfrCodeLabel.Location = new System.Drawing.Point(12, 15);
		this.vfrCodeLabel.Name = "vfrCodeLabel";
		this.vfrCodeLabel.Size = new System.Drawing.Size(110, 13);
		this.vfrCodeLabel.Text = "VFR code";
		//
		// vfrCodeTextBox
		//
		this.vfrCodeTextBox.Location = new System.Drawing.Point(128, 12);
		this.vfrCodeTextBox.Name = "vfrCodeTextBox";
		this.vfrCodeTextBox.Size = new System.Drawing.Size(80, 20);
		this.vfrCodeTextBox.TabIndex = 0;
		//
		// testSwitchCheckBox
		//
		this.testSwitchCheckBox.Location = new System.Drawing.Point(12, 40);
		this.testSwitchCheckBox.Name = "testSwitchCheckBox";
		this.testSwitchCheckBox.Size = new System.Drawing.Size(196, 20);
		this.testSwitchCheckBox.TabIndex = 1;
		this.testSwitchCheckBox.Text = "Test switch on";
		//
		// scaleMaximumLabel
		//
		this.scaleMaximumLabel.AutoSize = true;
		this.scaleMaximumLabel.Location = new System.Drawing.Point(12, 71);
		this.scaleMaximumLabel.Name = "scaleMaximumLabel";
		this.scaleMaximumLabel.Size = new System.Drawing.Size(110, 13);
		this.scaleMaximumLabel.Text = "Scale maximum";
		//
		// scaleMaximumTextBox
		//
		this.scaleMaximumTextBox.Location = new System.Drawing.Point(128, 68);
		this.scaleMaximumTextBox.Name = "scaleMaximumTextBox";
		this.scaleMaximumTextBox.Size = new System.Drawing.Size(80, 20);
		this.scaleMaximumTextBox.TabIndex = 2;
		//
		// okButton
		//
		this.okButton.Location = new System.Drawing.Point(52, 102);
		this.okButton.Name = "okButton";
		this.okButton.Size = new System.Drawing.Size(75, 23);
		this.okButton.TabIndex = 3;
		this.okButton.Text = "OK";
		this.okButton.Click += new System.EventHandler(this.OkButton_Click);
		//
		// cancelButton
		//
		this.cancelButton.Location = new System.Drawing.Point(133, 102);
		this.cancelButton.Name = "cancelButton";
		this.cancelButton.Size = new System.Drawing.Size(75, 23);
		this.cancelButton.TabIndex = 4;
		this.cancelButton.Text = "Cancel";
		this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
		//
		// OptionsDialog
		//
		this.AcceptButton = this.okButton;
		this.CancelButton = this.cancelButton;
		this.ClientSize = new System.Drawing.Size(220, 137);
		this.Controls.Add(this.vfrCodeLabel);
		this.Controls.Add(this.vfrCodeTextBox);
		this.Controls.Add(this.testSwitchCheckBox);
		this.Controls.Add(this.scaleMaximumLabel);
		this.Controls.Add(this.scaleMaximumTextBox);
		this.Controls.Add(this.okButton);
		this.Controls.Add(this.cancelButton);
		this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = "OptionsDialog";
		this.ShowInTaskbar = false;
		this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
		this.Text = "Transponder settings";
		this.TopMost = true;
		this.Load += new System.EventHandler(this.OptionsDialog_Load);
		this.ResumeLayout(false);
		this.PerformLayout();
	}
}
