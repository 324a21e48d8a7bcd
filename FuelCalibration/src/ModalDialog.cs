/*
 * Shows tank types 1 to 8 and preselects the Type stored under FuelCallibrate in the instrument
 * ini, or 1 when none is stored.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Utility;

/// <summary>
/// The list of tank types behind the "..." button: OK stores the chosen type and returns
/// DialogResult.OK, so the settings form shows it.
/// </summary>
public sealed class ModalDialog : Form
{
	private ListBox lstType;
	private Button btnAccept;
	private Button btnCancel;

	public ModalDialog()
	{
		InitializeComponent();
	}

	private void ModalDialog_Load(object sender, EventArgs e)
	{
		lstType.SelectedItem = IniFiles.ReadInstrumentIni("FuelCallibrate", "Type") ?? "1";
	}

	private void btnAccept_Click(object sender, EventArgs e)
	{
		IniFiles.WriteInstrumentIni("FuelCallibrate", "Type", lstType.Text);
		// Setting DialogResult ends ShowDialog; Cancel only closes the form, which ShowDialog
		// reports as DialogResult.Cancel.
		DialogResult = DialogResult.OK;
	}

	private void btnCancel_Click(object sender, EventArgs e)
	{
		Close();
	}

	private void InitializeComponent()
	{
		lstType = new ListBox();
		btnAccept = new Button();
		btnCancel = new Button();
		SuspendLayout();
		//
		// lstType
		//
		lstType.Items.AddRange(new object[] { "1", "2", "3", "4", "5", "6", "7", "8" });
		lstType.Location = new Point(12, 12);
		lstType.Name = "lstType";
		lstType.Size = new Size(160, 124);
		lstType.TabIndex = 0;
		//
		// btnAccept
		//
		btnAccept.Location = new Point(12, 146);
		btnAccept.Name = "btnAccept";
		btnAccept.Size = new Size(75, 27);
		btnAccept.TabIndex = 1;
		btnAccept.Text = "OK";
		btnAccept.UseVisualStyleBackColor = true;
		btnAccept.Click += new EventHandler(btnAccept_Click);
		//
		// btnCancel
		//
		btnCancel.Location = new Point(97, 146);
		btnCancel.Name = "btnCancel";
		btnCancel.Size = new Size(75, 27);
		btnCancel.TabIndex = 2;
		btnCancel.Text = "Cancel";
		btnCancel.UseVisualStyleBackColor = true;
		btnCancel.Click += new EventHandler(btnCancel_Click);
		//
		// ModalDialog
		//
		AcceptButton = btnAccept;
		CancelButton = btnCancel;
		ClientSize = new Size(184, 185);
		Controls.Add(lstType);
		Controls.Add(btnAccept);
		Controls.Add(btnCancel);
		FormBorderStyle = FormBorderStyle.FixedToolWindow;
		MaximizeBox = false;
		MinimizeBox = false;
		Name = "ModalDialog";
		ShowIcon = false;
		ShowInTaskbar = false;
		StartPosition = FormStartPosition.CenterParent;
		Text = "Tank type";
		TopMost = true;
		Load += new EventHandler(ModalDialog_Load);
		ResumeLayout(false);
	}
}
