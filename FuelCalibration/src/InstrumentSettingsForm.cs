/*
 * A dialog that edits four fuel-calibration settings kept in the FuelCallibrate section of the
 * instrument INI through IniFiles. On load, getInfos fills the controls from the stored values and
 * uses a built-in default for any key that reads as null. OK writes all four back as text and
 * closes the form, while Cancel closes it without writing anything.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Utility;
// ReSharper disable InconsistentNaming

public sealed class InstrumentSettingsForm : Form
{
	private IContainer components;
	private Button btnAccept;
	private Button btnCancel;
	private GroupBox grpType;
	private Label lblType;
	private ComboBox cmbType;
	private GroupBox grpRatio;
	private Label lblRatio;
	private TextBox txtRatio;
	private Button btnCalList;
	private Label lblRatioUnit;
	private GroupBox grpB;
	private TextBox txtB;
	private Label lblB;
	private GroupBox grpRenew;
	private CheckBox chkIsRenew;

	public InstrumentSettingsForm()
	{
		InitializeComponent();
	}

	private void btnAccept_Click(object sender, EventArgs e)
	{
		//保存
		IniFiles.WriteInstrumentIni("FuelCallibrate", "Type", cmbType.Text);
		IniFiles.WriteInstrumentIni("FuelCallibrate", "Ratio", txtRatio.Text);
		IniFiles.WriteInstrumentIni("FuelCallibrate", "のb型", txtB.Text);
		// The flag is stored as bool.ToString text ("True" or "False"), which getInfos parses back
		// with Convert.ToBoolean.
		IniFiles.WriteInstrumentIni("FuelCallibrate", "Renew", chkIsRenew.Checked.ToString());

		Close();
	}

	private void btnCancel_Click(object sender, EventArgs e)
	{
		Close();

	}

	/// <summary>
	/// Load fires once, when the form is first shown, so edits survive the form losing and
	/// regaining focus.
	/// </summary>
	private void InstrumentSettingsForm_Load(object sender, EventArgs e)
	{

		//情報の取得
		getInfos();
	}

	/// <summary>
	/// Each key is read twice, once for the null test and once for the value. A stored empty string
	/// is not null, so it is shown as it is instead of being replaced by the default.
	/// </summary>
	private void getInfos()
	{
		//Get Type
		if (IniFiles.ReadInstrumentIni("FuelCallibrate", "Type") != null)
		{
			cmbType.Text = IniFiles.ReadInstrumentIni("FuelCallibrate", "Type");
		}
		else
		{
			cmbType.Text = "1";
		}

		//Get B
		if (IniFiles.ReadInstrumentIni("FuelCallibrate", "のb型") != null)
		{
			txtB.Text = IniFiles.ReadInstrumentIni("FuelCallibrate", "のb型");
		}
		else
		{
			txtB.Text = "0";
		}

		//Get Ratio
		if (IniFiles.ReadInstrumentIni("FuelCallibrate", "Ratio") != null)
		{
			txtRatio.Text = IniFiles.ReadInstrumentIni("FuelCallibrate", "Ratio");
		}
		else
		{
			// This is the same default that InitializeComponent sets, so a missing key leaves the
			// shown value unchanged.
			txtRatio.Text = "1.00795";
		}

		//Get Is Renew
		if (IniFiles.ReadInstrumentIni("FuelCallibrate", "Renew") != null)
		{
			// Convert.ToBoolean accepts "True" or "False" in any letter case, but any other stored
			// text throws FormatException during Load.
			chkIsRenew.Checked = Convert.ToBoolean(IniFiles.ReadInstrumentIni("FuelCallibrate", "Renew"));
		}
		else
		{
			chkIsRenew.Checked = false;
		}


	}

	private void btnCalList_Click(object sender, EventArgs e)
	{
		ModalDialog dialog = new ModalDialog();
		// OK in the list stores the chosen type, which alone is shown here; other edits stay.
		if (dialog.ShowDialog() == DialogResult.OK)
		{
			// The Type key is read again from the INI file, not taken from the dialog.
			cmbType.Text = IniFiles.ReadInstrumentIni("FuelCallibrate", "Type");
		}
		dialog.Dispose();

	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	private void InitializeComponent()
	{
		btnAccept = new Button();
		btnCancel = new Button();
		grpType = new GroupBox();
		btnCalList = new Button();
		cmbType = new ComboBox();
		lblType = new Label();
		grpRatio = new GroupBox();
		lblRatioUnit = new Label();
		lblRatio = new Label();
		txtRatio = new TextBox();
		grpB = new GroupBox();
		txtB = new TextBox();
		lblB = new Label();
		grpRenew = new GroupBox();
		chkIsRenew = new CheckBox();
		grpType.SuspendLayout();
		grpRatio.SuspendLayout();
		grpB.SuspendLayout();
		grpRenew.SuspendLayout();
		SuspendLayout();
		//
		// btnAccept
		//
		btnAccept.ImageAlign = ContentAlignment.MiddleLeft;
		btnAccept.Location = new Point(18, 278);
		btnAccept.Name = "btnAccept";
		btnAccept.Size = new Size(79, 27);
		btnAccept.TabIndex = 0;
		btnAccept.Text = "OK";
		btnAccept.UseVisualStyleBackColor = true;
		btnAccept.Click += new EventHandler(btnAccept_Click);
		//
		// btnCancel
		//
		btnCancel.DialogResult = DialogResult.Cancel;
		btnCancel.Location = new Point(178, 276);
		btnCancel.Name = "btnCancel";
		btnCancel.Size = new Size(81, 29);
		btnCancel.TabIndex = 1;
		btnCancel.Text = "Cancel";
		btnCancel.UseVisualStyleBackColor = true;
		btnCancel.Click += new EventHandler(btnCancel_Click);
		//
		// grpType
		//
		grpType.Controls.Add(btnCalList);
		grpType.Controls.Add(cmbType);
		grpType.Controls.Add(lblType);
		grpType.Location = new Point(18, 12);
		grpType.Name = "grpType";
		grpType.Size = new Size(244, 62);
		grpType.TabIndex = 3;
		grpType.TabStop = false;
		grpType.Text = "Tank";
		//
		// btnCalList
		//
		btnCalList.FlatStyle = FlatStyle.Popup;
		btnCalList.Location = new Point(135, 21);
		btnCalList.Name = "btnCalList";
		btnCalList.Size = new Size(28, 23);
		btnCalList.TabIndex = 2;
		btnCalList.Text = "...";
		btnCalList.UseVisualStyleBackColor = true;
		btnCalList.Click += new EventHandler(btnCalList_Click);
		//
		// cmbType
		//
		cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
		cmbType.FormattingEnabled = true;
		cmbType.Items.AddRange(new object[] { "1", "2", "3", "4", "5", "6", "7", "8" });
		cmbType.Location = new Point(68, 22);
		cmbType.MaxDropDownItems = 2;
		cmbType.Name = "cmbType";
		cmbType.Size = new Size(52, 21);
		cmbType.TabIndex = 6;
		//
		// lblType
		//
		lblType.AutoSize = true;
		lblType.Location = new Point(7, 25);
		lblType.Name = "lblType";
		lblType.Size = new Size(55, 13);
		lblType.TabIndex = 2;
		lblType.Text = "Type";
		//
		// grpRatio
		//
		grpRatio.Controls.Add(lblRatioUnit);
		grpRatio.Controls.Add(lblRatio);
		grpRatio.Controls.Add(txtRatio);
		grpRatio.Location = new Point(18, 147);
		grpRatio.Name = "grpRatio";
		grpRatio.Size = new Size(244, 48);
		grpRatio.TabIndex = 4;
		grpRatio.TabStop = false;
		grpRatio.Text = "Ratio";
		//
		// lblRatioUnit
		//
		lblRatioUnit.AutoSize = true;
		lblRatioUnit.Location = new Point(169, 23);
		lblRatioUnit.Name = "lblRatioUnit";
		lblRatioUnit.Size = new Size(40, 13);
		lblRatioUnit.TabIndex = 2;
		lblRatioUnit.Text = "times";
		//
		// lblRatio
		//
		lblRatio.AutoSize = true;
		lblRatio.Location = new Point(12, 23);
		lblRatio.Name = "lblRatio";
		lblRatio.Size = new Size(83, 13);
		lblRatio.TabIndex = 1;
		lblRatio.Text = "Correction ratio";
		//
		// txtRatio
		//
		txtRatio.Location = new Point(106, 20);
		txtRatio.Name = "txtRatio";
		txtRatio.Size = new Size(57, 20);
		txtRatio.TabIndex = 0;
		txtRatio.Text = "1.00795";
		txtRatio.TextAlign = HorizontalAlignment.Right;
		//
		// grpB
		//
		grpB.Controls.Add(txtB);
		grpB.Controls.Add(lblB);
		grpB.Location = new Point(18, 83);
		grpB.Name = "grpB";
		grpB.Size = new Size(244, 52);
		grpB.TabIndex = 11;
		grpB.TabStop = false;
		grpB.Text = "Offset";
		//
		// txtB
		//
		txtB.Location = new Point(183, 20);
		txtB.Name = "txtB";
		txtB.Size = new Size(39, 20);
		txtB.TabIndex = 3;
		txtB.Text = "0";
		txtB.TextAlign = HorizontalAlignment.Right;
		//
		// lblB
		//
		lblB.AutoSize = true;
		lblB.Location = new Point(6, 23);
		lblB.Name = "lblB";
		lblB.Size = new Size(171, 13);
		lblB.TabIndex = 2;
		lblB.Text = "Offset value (B)";
		//
		// grpRenew
		//
		grpRenew.Controls.Add(chkIsRenew);
		grpRenew.Location = new Point(18, 206);
		grpRenew.Name = "grpRenew";
		grpRenew.Size = new Size(241, 50);
		grpRenew.TabIndex = 30;
		grpRenew.TabStop = false;
		grpRenew.Text = "Renew";
		//
		// chkIsRenew
		//
		chkIsRenew.AutoSize = true;
		chkIsRenew.Location = new Point(10, 21);
		chkIsRenew.Name = "chkIsRenew";
		chkIsRenew.Size = new Size(109, 17);
		chkIsRenew.TabIndex = 1;
		chkIsRenew.Text = "Renew readings";
		chkIsRenew.UseVisualStyleBackColor = true;
		//
		// InstrumentSettingsForm
		//
		AcceptButton = btnAccept;
		AutoScaleDimensions = new SizeF(6f, 13f);
		AutoScaleMode = AutoScaleMode.Font;
		CancelButton = btnCancel;
		ClientSize = new Size(277, 321);
		ControlBox = false;
		Controls.Add(grpRenew);
		Controls.Add(grpB);
		Controls.Add(grpRatio);
		Controls.Add(grpType);
		Controls.Add(btnCancel);
		Controls.Add(btnAccept);
		FormBorderStyle = FormBorderStyle.FixedToolWindow;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "FuelCallibrate";
		ShowIcon = false;
		ShowInTaskbar = false;
		SizeGripStyle = SizeGripStyle.Hide;
		StartPosition = FormStartPosition.CenterParent;
		Text = "Settings";
		TopMost = true;
		Load += new EventHandler(InstrumentSettingsForm_Load);
		grpType.ResumeLayout(false);
		grpType.PerformLayout();
		grpRatio.ResumeLayout(false);
		grpRatio.PerformLayout();
		grpB.ResumeLayout(false);
		grpB.PerformLayout();
		grpRenew.ResumeLayout(false);
		grpRenew.PerformLayout();
		ResumeLayout(false);
	}
}
