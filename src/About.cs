/*
 * Shows an About screen for a Windows Mobile product: the product's name, image, support links and
 * license state. The constructor stores the product name, version, key bytes, key string and
 * license path, and the Load handler uses them to build a TrialMaker and ask it whether the
 * product is registered. The result sets the license labels and decides whether the registration
 * button stays. The button opens the TrialMaker dialog and updates the same labels on a Full
 * result. Other handlers check the published version over HTTP, compose a support email or open
 * pages in the device browser.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.IO;
using SolbeVio.SoftwareLocker;
using Microsoft.WindowsMobile.Status;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Diagnostics;

namespace SolbeVio.Tiers
{
	public class About : System.Windows.Forms.Form
	{
		#region Fields

		string productName = string.Empty;
		string productVersion = string.Empty;
		string productCab = string.Empty;
		/// <summary>
		/// Holds the text last given to ProductLicenseComment. It starts as the trial wording that
		/// the designer also puts on the label.
		/// </summary>
		string productLicenseComment = ">>>This is an unregistred version<<<";
		string tripleDESKey = "928";
		string licensePath = string.Empty;
		/// <summary>
		/// Rebuilt by both About_Load and btnRegistration_Click. Each build uses the same owner
		/// name, license path, key and title, so both calls see the same license.
		/// </summary>
		private SolbeVio.SoftwareLocker.TrialMaker t;
		/// <summary>
		/// Byte key handed to each TrialMaker through its TripleDESKey property, separate from the
		/// string key passed to its constructor.
		/// </summary>
		private byte[] myOwnKeys;
		/// <summary>
		/// Public and placed in front of the device owner name to form the name given to
		/// TrialMaker. Set it before the form loads, because Load reads it.
		/// </summary>
		public string prefix = string.Empty;
		#endregion

		#region Windows Designer Fields
		private System.ComponentModel.IContainer components;

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pbProduct;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.LinkLabel linkLabel1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.LinkLabel linkLbEmail;
		private System.Windows.Forms.Label tbProduct;
		private System.Windows.Forms.Label tbLicenseComment;
		private SolbeVio.Tiers.Controls.PictureButton picBtnFacebook;
		private SolbeVio.Tiers.Controls.PictureButton picBtnEmail;
		private SolbeVio.Tiers.Controls.PictureButton picBtnHome;
		private SolbeVio.Tiers.Controls.PictureButton picBtnDownload;
        private MenuItem menuItem1;
        private Panel panel3;
        private Label lbLicenseState;
        private Button btnRegistration;
		#endregion


		#region Constructors
		/// <summary>
		/// The fields are set before InitializeComponent. About_Load reads them later, when the
		/// form is first shown.
		/// </summary>
		public About(string strProductName, string version, byte[] _key, string _tripleDESKey, string _licensePath)
		{
			productName = strProductName;
			productVersion = version;
			myOwnKeys = _key;
			tripleDESKey = _tripleDESKey;
			licensePath = _licensePath;
			InitializeComponent();
		}

		public string TripleDESKey { set { tripleDESKey = value; } }

		/// <summary>
		/// Appended to the download URL. If it is never set, the query ends in an empty "file="
		/// value.
		/// </summary>
		public string ProductCAB { set { productCab = value; } }

		public Image ProductImage { set { pbProduct.Image = value; } }

		public string ProductTitle { set { tbProduct.Text = value; } }

		public string ProductLicenseComment 
		{ 
			set 
			{ 
				// Updates the stored field and the visible label together so they stay the same.
				tbLicenseComment.Text = productLicenseComment = value; 
			} 
		}

		public string ProductLicenseState
		{
			set
			{
				lbLicenseState.Text = value;
			}
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Makes a blocking HTTP request and reports the result in a message box. Any exception
		/// during the request or read clears the result, so the failure message appears.
		/// </summary>
		private void CheckProductVersion(string _productName, string _version)
		{
			string versionFromSite = string.Empty;
			try
			{
				string site = @"http://www.vendor.example/version/CurrentVersion.php?product=" + _productName;
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(site);
				request.Credentials = CredentialCache.DefaultCredentials;
				using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
				{
					StreamReader reader = new StreamReader(response.GetResponseStream());
					// Trimming drops a trailing newline from the response, so "1.2\n" can match a
					// local "1.2".
					versionFromSite = reader.ReadToEnd().Trim();
					reader.Close();
				}
			}
			catch
			{
				versionFromSite = string.Empty;
			}

			if (!string.IsNullOrEmpty(versionFromSite))
			{
				// Versions that parse are ordered, so only a newer one on the site is reported as a
				// new release; others are compared as plain strings.
				Version siteVersion, localVersion;
				// For example, site "1.10" against local "1.9" parses on both sides and 1.10 >
				// 1.9, so a new release is shown. Site "1.2" against local "1.3" shows the
				// current-version message. An unparseable site value such as "beta" differs from
				// "1.3" as a string, so it is reported as a new release.
				if (Version.TryParse(versionFromSite, out siteVersion) && Version.TryParse(_version, out localVersion) ? siteVersion > localVersion : !versionFromSite.Equals(_version))
				{
					MessageBox.Show("New release v" + versionFromSite + " is available", "SolbeVioSofts");
				}
				else
				{
					MessageBox.Show("You have the last version " + _version, "SolbeVioSofts");
				}
			}
			else
			{
				MessageBox.Show("Failed update application version from SolbeVioSoft site", "SolbeVioSofts");
			}
		}
		#endregion

		#region Windows Designer Events

		private void menuItem1_Click(object sender, System.EventArgs e)
		{
			// With no product name there is nothing to query, so the menu item does nothing.
			if(!string.IsNullOrEmpty(productName))
			{
				CheckProductVersion(productName, productVersion);
			}
		}

		private void picBtnEmail_Click(object sender, System.EventArgs e)
		{
			OutlookSession outlookSession = new OutlookSession();
			// Uses the first configured account as the sender. Without any account it shows a
			// warning instead.
			if (outlookSession.EmailAccounts.Count > 0)
            {
				EmailMessage eMail = new EmailMessage();
				eMail.To.Add(new Recipient("support@vendor.example"));
				eMail.Subject = "SolbeVioSofts - " + productName + "-" + productVersion;
				eMail.BodyText = productName + "-" + productVersion;
                MessagingApplication.DisplayComposeForm(outlookSession.EmailAccounts[0], eMail);
			}
			else
			{
				MessageBox.Show("You have not a valid mail account", "SolbeVioSofts");
			}
			// Called on both branches, after the compose form has been handed the message.
			outlookSession.Dispose();
		}

		/// <summary>
		/// The designer sets this button invisible and disabled, so this handler cannot be reached
		/// from the screen as built.
		/// </summary>
		private void picBtnFacebook_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = @"\Windows\iexplore.exe";
			p.StartInfo.Arguments = "http://www.facebook.com/pages/Example-Page/000000000000";
            p.Start();
		}

		private void picBtnDownload_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
            p.StartInfo.FileName = @"\Windows\iexplore.exe";
			p.StartInfo.Arguments = "http://www.vendor.example/tiers/download.php?file=" + productCab;
            p.Start();
		}

		private void linkLbEmail_Click(object sender, System.EventArgs e)
		{
			OutlookSession outlookSession = new OutlookSession();
			if (outlookSession.EmailAccounts.Count > 0)
			{
				EmailMessage eMail = new EmailMessage();
				eMail.To.Add(new Recipient("support@vendor.example"));
				eMail.Subject = "SolbeVioSofts - " + productName + "-" + productVersion;
				eMail.BodyText = productName + "-" + productVersion;
                MessagingApplication.DisplayComposeForm(outlookSession.EmailAccounts[0], eMail);
			}
			else
			{
				MessageBox.Show("You have not a valid mail account", "SolbeVioSofts");
			}
			outlookSession.Dispose();
		}

		private void picBtnHome_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.FileName = @"\Windows\iexplore.exe";
			p.StartInfo.Arguments = "http://www.vendor.example";
			p.Start();
		}

		private void linkLabel1_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process p = new System.Diagnostics.Process();
			p.StartInfo.FileName = @"\Windows\iexplore.exe";
			p.StartInfo.Arguments = "http://www.vendor.example";
			p.Start();
		}

        private void panel3_Paint(object sender, PaintEventArgs e)
        {
            // Draws a one-pixel border inset by one pixel on each side, so it stays inside the
            // panel's edges.
            e.Graphics.DrawRectangle(Pens.Black, 1, 1, panel3.Width - 2, panel3.Height - 2);
        }

        /// <summary>
        /// Registration needs the device owner name, because it is part of the name TrialMaker is
        /// built with.
        /// </summary>
        private void btnRegistration_Click(object sender, EventArgs e)
        {
            // An empty owner name shows a warning and opens no dialog.
            if (string.IsNullOrEmpty((SystemState.OwnerName).ToString()))
            {
                MessageBox.Show("Owner name is empty. Please open Start Menu/Settings and set the Owner information.", "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                return;
            }
            // Leading CR/LF characters are stripped from the title, so a title set with leading
            // line breaks still gives the same product name here as in About_Load.
            t = new SolbeVio.SoftwareLocker.TrialMaker(prefix + SystemState.OwnerName, licensePath, tripleDESKey, tbProduct.Text.TrimStart(new char[] { '\r', '\n' }));
            t.TripleDESKey = myOwnKeys;
            SolbeVio.SoftwareLocker.TrialMaker.RunTypes theType = t.ShowDialog();
            // Only a Full result changes the display. Any other result leaves the trial labels and
            // the button as they were.
            if (theType == SolbeVio.SoftwareLocker.TrialMaker.RunTypes.Full)
            {
                tbLicenseComment.ForeColor = Color.Blue;
                ProductLicenseComment = ">>>This is a registred version<<<";
                ProductLicenseState = "Licensed to " + SystemState.OwnerName;
                // Removing the button means the dialog cannot be opened again while this form is
                // shown.
                panel3.Controls.Remove(btnRegistration);
            }
        }

        /// <summary>
        /// Builds the TrialMaker the same way as the registration handler. CheckRegister then picks
        /// one of two label sets: blue and licensed text with the button removed, or red "TRIAL
        /// VERSION" text.
        /// </summary>
        private void About_Load(object sender, EventArgs e)
        {
            t = new SolbeVio.SoftwareLocker.TrialMaker(prefix + SystemState.OwnerName, licensePath, tripleDESKey, tbProduct.Text.TrimStart(new char[] { '\r', '\n' }));
            t.TripleDESKey = myOwnKeys;
            if (t.CheckRegister())
            {
                tbLicenseComment.ForeColor = Color.Blue;
                ProductLicenseComment = ">>>This is an registred version<<<";
                ProductLicenseState = "Licensed to " + SystemState.OwnerName;
                panel3.Controls.Remove(btnRegistration);
            }
            else
            {
                tbLicenseComment.ForeColor = Color.Red;
                ProductLicenseComment = ">>>This is an unregistred version<<<";
                ProductLicenseState = "TRIAL VERSION";
            }
        }
		#endregion

        #region Windows Designer generated code

		/// <summary>
		/// Releases the designer container when disposing, before the base form cleans up its own
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(About));
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tbProduct = new System.Windows.Forms.Label();
            this.pbProduct = new System.Windows.Forms.PictureBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.picBtnDownload = new SolbeVio.Tiers.Controls.PictureButton();
            this.picBtnHome = new SolbeVio.Tiers.Controls.PictureButton();
            this.picBtnEmail = new SolbeVio.Tiers.Controls.PictureButton();
            this.picBtnFacebook = new SolbeVio.Tiers.Controls.PictureButton();
            this.linkLbEmail = new System.Windows.Forms.LinkLabel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tbLicenseComment = new System.Windows.Forms.Label();
            this.panel3 = new System.Windows.Forms.Panel();
            this.btnRegistration = new System.Windows.Forms.Button();
            this.lbLicenseState = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "Check Version";
            this.menuItem1.Click += new System.EventHandler(this.menuItem1_Click);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.tbProduct);
            this.panel1.Controls.Add(this.pbProduct);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 48);
            // 
            // tbProduct
            // 
            this.tbProduct.Dock = System.Windows.Forms.DockStyle.Right;
            this.tbProduct.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.tbProduct.Location = new System.Drawing.Point(48, 0);
            this.tbProduct.Name = "tbProduct";
            this.tbProduct.Size = new System.Drawing.Size(192, 48);
            this.tbProduct.Text = "Product";
            this.tbProduct.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // pbProduct
            // 
            this.pbProduct.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbProduct.Location = new System.Drawing.Point(0, 0);
            this.pbProduct.Name = "pbProduct";
            this.pbProduct.Size = new System.Drawing.Size(48, 48);
            this.pbProduct.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.picBtnDownload);
            this.panel2.Controls.Add(this.picBtnHome);
            this.panel2.Controls.Add(this.picBtnEmail);
            this.panel2.Controls.Add(this.picBtnFacebook);
            this.panel2.Controls.Add(this.linkLbEmail);
            this.panel2.Controls.Add(this.linkLabel1);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel2.Location = new System.Drawing.Point(0, 174);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(240, 94);
            // 
            // picBtnDownload
            // 
            this.picBtnDownload.Image = ((System.Drawing.Image)(resources.GetObject("picBtnDownload.Image")));
            this.picBtnDownload.Location = new System.Drawing.Point(174, 56);
            this.picBtnDownload.Name = "picBtnDownload";
            this.picBtnDownload.Size = new System.Drawing.Size(32, 32);
            this.picBtnDownload.TabIndex = 14;
            this.picBtnDownload.Click += new System.EventHandler(this.picBtnDownload_Click);
            // 
            // picBtnHome
            // 
            this.picBtnHome.Image = ((System.Drawing.Image)(resources.GetObject("picBtnHome.Image")));
            this.picBtnHome.Location = new System.Drawing.Point(128, 56);
            this.picBtnHome.Name = "picBtnHome";
            this.picBtnHome.Size = new System.Drawing.Size(32, 32);
            this.picBtnHome.TabIndex = 11;
            this.picBtnHome.Click += new System.EventHandler(this.picBtnHome_Click);
            // 
            // picBtnEmail
            // 
            this.picBtnEmail.Image = ((System.Drawing.Image)(resources.GetObject("picBtnEmail.Image")));
            this.picBtnEmail.Location = new System.Drawing.Point(82, 56);
            this.picBtnEmail.Name = "picBtnEmail";
            this.picBtnEmail.Size = new System.Drawing.Size(32, 32);
            this.picBtnEmail.TabIndex = 8;
            this.picBtnEmail.Text = "pictureButton2";
            this.picBtnEmail.Click += new System.EventHandler(this.picBtnEmail_Click);
            // 
            // picBtnFacebook
            // 
            this.picBtnFacebook.Enabled = false;
            this.picBtnFacebook.Image = ((System.Drawing.Image)(resources.GetObject("picBtnFacebook.Image")));
            this.picBtnFacebook.Location = new System.Drawing.Point(36, 56);
            this.picBtnFacebook.Name = "picBtnFacebook";
            this.picBtnFacebook.Size = new System.Drawing.Size(32, 32);
            this.picBtnFacebook.TabIndex = 7;
            this.picBtnFacebook.Text = "pictureButton1";
            this.picBtnFacebook.Visible = false;
            this.picBtnFacebook.Click += new System.EventHandler(this.picBtnFacebook_Click);
            // 
            // linkLbEmail
            // 
            this.linkLbEmail.Location = new System.Drawing.Point(88, 28);
            this.linkLbEmail.Name = "linkLbEmail";
            this.linkLbEmail.Size = new System.Drawing.Size(149, 16);
            this.linkLbEmail.TabIndex = 4;
            this.linkLbEmail.TabStop = false;
            this.linkLbEmail.Text = "support@vendor.example";
            this.linkLbEmail.Click += new System.EventHandler(this.linkLbEmail_Click);
            // 
            // linkLabel1
            // 
            this.linkLabel1.Location = new System.Drawing.Point(88, 10);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(149, 16);
            this.linkLabel1.TabIndex = 3;
            this.linkLabel1.TabStop = false;
            this.linkLabel1.Text = "http://www.vendor.example";
            this.linkLabel1.Click += new System.EventHandler(this.linkLabel1_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(79, 16);
            this.label3.Text = "Support:";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 10);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(79, 16);
            this.label2.Text = "Home page:";
            // 
            // tbLicenseComment
            // 
            this.tbLicenseComment.Dock = System.Windows.Forms.DockStyle.Top;
            this.tbLicenseComment.ForeColor = System.Drawing.Color.Red;
            this.tbLicenseComment.Location = new System.Drawing.Point(0, 48);
            this.tbLicenseComment.Name = "tbLicenseComment";
            this.tbLicenseComment.Size = new System.Drawing.Size(240, 18);
            this.tbLicenseComment.Text = ">>>This is an unregistred version<<<";
            this.tbLicenseComment.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btnRegistration);
            this.panel3.Controls.Add(this.lbLicenseState);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 66);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(240, 108);
            this.panel3.Paint += new System.Windows.Forms.PaintEventHandler(this.panel3_Paint);
            // 
            // btnRegistration
            // 
            this.btnRegistration.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular);
            this.btnRegistration.Location = new System.Drawing.Point(16, 50);
            this.btnRegistration.Name = "btnRegistration";
            this.btnRegistration.Size = new System.Drawing.Size(206, 23);
            this.btnRegistration.TabIndex = 1;
            this.btnRegistration.Text = "Register now ...";
            this.btnRegistration.Click += new System.EventHandler(this.btnRegistration_Click);
            // 
            // lbLicenseState
            // 
            this.lbLicenseState.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold);
            this.lbLicenseState.Location = new System.Drawing.Point(3, 6);
            this.lbLicenseState.Name = "lbLicenseState";
            this.lbLicenseState.Size = new System.Drawing.Size(234, 18);
            this.lbLicenseState.Text = "label1";
            this.lbLicenseState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // About
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.tbLicenseComment);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.Menu = this.mainMenu1;
            this.Name = "About";
            this.Text = "About";
            this.Load += new System.EventHandler(this.About_Load);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

	}
}
