/*
 * Shows the registered name and takes a serial for the TrialMaker that opened it. A serial it
 * accepts closes the dialog with OK, a refused one shows a message and keeps the dialog open, and
 * Cancel or Escape closes it with Cancel.
 */
using System;
using System.Windows.Forms;

namespace SolbeVio.SoftwareLocker
{
	/// <summary>
	/// The registration dialog of TrialMaker.ShowDialog: the name the product is registered to and
	/// a box for its serial. OK when the serial was registered, Cancel otherwise.
	/// </summary>
	internal class RegisterForm : System.Windows.Forms.Form
	{
		#region Fields
		private TrialMaker trialMaker;
		#endregion

		#region Windows Designer Fields
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.TextBox tbSerial;
		private System.Windows.Forms.Button btnRegister;
		private System.Windows.Forms.Button btnCancel;
		#endregion

		#region Constructors
		public RegisterForm(TrialMaker _trialMaker, string name, string title)
		{
			trialMaker = _trialMaker;
			InitializeComponent();
			lbName.Text = name;
			Text = title;
		}
		#endregion

		#region Windows Designer Events
		private void btnRegister_Click(object sender, EventArgs e)
		{
			// Register writes nothing when it refuses, so the user may try again.
			if (trialMaker.Register(tbSerial.Text))
			{
				DialogResult = DialogResult.OK;
			}
			else
			{
				MessageBox.Show("The serial is not valid for " + lbName.Text, Text);
			}
		}
		#endregion

		#region Windows Designer generated code
		private void InitializeComponent()
		{
			this.lbName = new System.Windows.Forms.Label();
			this.tbSerial = new System.Windows.Forms.TextBox();
			this.btnRegister = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lbName
			// 
			this.lbName.Location = new System.Drawing.Point(8, 8);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(224, 18);
			// 
			// tbSerial
			// 
			this.tbSerial.Location = new System.Drawing.Point(8, 32);
			this.tbSerial.Name = "tbSerial";
			this.tbSerial.Size = new System.Drawing.Size(224, 21);
			this.tbSerial.TabIndex = 0;
			// 
			// btnRegister
			// 
			this.btnRegister.Location = new System.Drawing.Point(8, 62);
			this.btnRegister.Name = "btnRegister";
			this.btnRegister.Size = new System.Drawing.Size(108, 23);
			this.btnRegister.TabIndex = 1;
			this.btnRegister.Text = "Register";
			this.btnRegister.Click += new System.EventHandler(this.btnRegister_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(124, 62);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(108, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = "Cancel";
			// 
			// RegisterForm
			// 
			this.AcceptButton = this.btnRegister;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(240, 93);
			this.Controls.Add(this.lbName);
			this.Controls.Add(this.tbSerial);
			this.Controls.Add(this.btnRegister);
			this.Controls.Add(this.btnCancel);
			this.Name = "RegisterForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
