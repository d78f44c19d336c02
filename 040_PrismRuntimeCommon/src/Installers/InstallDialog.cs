/*
 * Runs an embedded database installer on a BackgroundWorker while the modal dialog spins a logo,
 * then reports the result. Clicking Install disables both buttons and starts the timer and the
 * worker. The worker runs each matching executable in the application folder and waits for it to
 * finish. Failures are stored in oException and oInstallProblem instead of being thrown. On
 * completion, oInstallProcess_Exited runs on the UI thread, stops the animation and sets the label
 * and CancelBtn, whose DialogResult decides what InstallEmbeddedDB returns.
 */
using System;
using System.ComponentModel;
using Prism.Runtime.Common.Drawing;
using System.Windows.Forms;
using Prodige.Drawing;
using Rectangle = System.Drawing.Rectangle;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.IO;
using Prism.Runtime.Base;
using DevComponents.DotNetBar;
using Prism.Runtime.Common.Resources.Branding;
using DevComponents.DotNetBar.Layout;

namespace Prism.Runtime.Common.Installers
{
	public class InstallDialog : DevComponents.DotNetBar.Office2007Form
	{

		#region Locals
		const string MSDE_INSTALL_FILE = "sqlrun01.msi";
		/// <summary>
		/// Matched case-insensitively as a substring of each file's full path, so any file whose
		/// path contains this name is run.
		/// </summary>
		const string INSTALL_FILE = "SQLEXPR32.EXE"; // 32 bit for now

		/// <summary>
		/// Passed unchanged as the command line of each matched executable; the inner quotes are
		/// escaped so each account value stays a single argument.
		/// </summary>
		const string SQLEXP_SP2_ARGS = "-q /norebootchk /qn reboot=ReallySuppress addlocal=SQL_Data_Files SQLBROWSERACCOUNT=\"NT AUTHORITY\\SYSTEM\" SQLACCOUNT=\"NT AUTHORITY\\SYSTEM\" AGTACCOUNT=\"NT AUTHORITY\\SYSTEM\" instancename=Prism securitymode=SQL sapwd=SA_PASSWORD_PLACEHOLDER SQLAUTOSTART=1";

		string oApplicationPath;

		System.Diagnostics.Process oInstallProcess;

		DialogBackgroundPicture oPic = new DialogBackgroundPicture();
		bool oOnInstall;

		Timer oTimer;
		System.ComponentModel.BackgroundWorker oBackgroundWorker;
		Exception oException;
		bool oInstallProblem;

		Rectangle oLogoRectangle;

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button InstallButton;
		private System.Windows.Forms.Button CancelBtn;
		private System.Windows.Forms.Label InstallingLabel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.PictureBox DonePictureBox;
		private FenbenoLogo fenbenoLogo1;
		private Prism.Runtime.Common.Controls.DialogBackground dialogBackground1;

		#endregion

		#region Constructors

		public InstallDialog(string applicationLocation)
		{
			DirectoryInfo info = new DirectoryInfo(applicationLocation); 
			InitializeComponent();

			this.Text = this.Text.Replace("Prism", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);
			label2.Text = label2.Text.Replace("Prism", Prism.Runtime.Common.Resources.Branding.Brand.Brand_prism);

			oBackgroundWorker = new BackgroundWorker();
			oBackgroundWorker.DoWork += new DoWorkEventHandler(oBackgroundWorker_DoWork);
			oBackgroundWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(oBackgroundWorker_RunWorkerCompleted);
		   
			oApplicationPath = applicationLocation;

			oTimer = new Timer();
			// Each tick adds 10 to the logo's rotation, so it turns about 400 per second at this
			// interval.
			oTimer.Interval = 25;
			oTimer.Tick += new EventHandler(oTimer_Tick);

			// The logo lives in oPic rather than among the form's controls, so it only appears
			// when Form1_Paint draws it.
			oPic.Elements.Add(fenbenoLogo1);
			fenbenoLogo1.Visible = false;
			fenbenoLogo1.TransformationReference = new TransformationReference(TransformationReferenceType.TopCenter, 0, 0);
			fenbenoLogo1.Translation = new Vector(this.Width / 2 - fenbenoLogo1.Width / 2, 105);

			// This is the area redrawn on each tick. It reaches 20 pixels above and to the left of
			// the logo, so the rest of the form is not repainted.
			oLogoRectangle = new Rectangle((int)fenbenoLogo1.Translation.X - 20, (int)fenbenoLogo1.Translation.Y - 20, (int)fenbenoLogo1.Width + 20, (int)fenbenoLogo1.Height + 20);

			InstallingLabel.Visible = false;
			DonePictureBox.Visible = false;

			this.TopLevel = true;
		}

		void oTimer_Tick(object sender, EventArgs e)
		{
			fenbenoLogo1.Rotation += 10;
			this.Invalidate(oLogoRectangle);
		}
		void oBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Raised on the thread that called RunWorkerAsync, which is the UI thread here, so the
			// handler can update controls directly.
			oInstallProcess_Exited(this, EventArgs.Empty);
		}
		void oBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				DirectoryInfo info = new DirectoryInfo(oApplicationPath);
				FileInfo[] files = info.GetFiles();
				foreach (FileInfo file in files)
				{
					// When several files match, each runs in turn and oInstallProcess keeps the
					// last one; when none match, it stays null.
					if (file.FullName.ToLower().Contains(INSTALL_FILE.ToLower()))
					{
						oInstallProcess = System.Diagnostics.Process.Start(file.FullName, SQLEXP_SP2_ARGS);
						// Blocks the worker thread, not the UI, until the installer exits, so its
						// ExitCode can be read afterwards.
						oInstallProcess.WaitForExit();
					}
				}
			}
			catch (Exception ex)
			{
				// Caught here instead of reaching the completion event, so oInstallProcess_Exited
				// reports the error through these fields.
				oException = ex;
				oInstallProblem = true;
			}
		}

		#endregion

		#region Methods
		void Form1_Paint(object sender, PaintEventArgs e)
		{
			oPic.RenderTo(e.Graphics);
		}

		private void InstallButton_Click(object sender, EventArgs e)
		{

			fenbenoLogo1.Visible = true;
			InstallingLabel.Visible=true;
			oTimer.Start();
			oOnInstall = true;
			// With ControlBox off, disabling both buttons leaves no way to close the dialog until
			// the worker finishes.
			InstallButton.Enabled = false;
			CancelBtn.Enabled = false;

			fenbenoLogo1.Visible = true;

			oBackgroundWorker.RunWorkerAsync();
		   

		}

		private void oInstallProcess_Exited(object sender, EventArgs e)
		{
			oTimer.Stop();
			fenbenoLogo1.Visible = false;
			Invalidate();

			// Checked in this order: first a caught exception, then no matching file (the process
			// is still null), then the installer's exit code.
			if (oInstallProblem)
			{
				if (oException != null)
				{
					InstallingLabel.Text = "Installation Problem\n" + oException.Message + ",\nplease contact support";
				}
				else
				{
					InstallingLabel.Text = "Can't preform install,\nplease contact support";
				}
				InstallingLabel.Location = new System.Drawing.Point(InstallingLabel.Location.X, InstallingLabel.Location.Y + 20);
				CancelBtn.Enabled = true;
				CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				CancelBtn.Text = "Exit";
				return;
			}
			else if (oInstallProcess == null)
			{
				InstallingLabel.Text = "Can't preform install \nFile SQLEXPR32.EXE not found,\nplease contact support";
				InstallingLabel.Location = new System.Drawing.Point(InstallingLabel.Location.X, InstallingLabel.Location.Y + 20);
				CancelBtn.Enabled = true;
				CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
				CancelBtn.Text = "Exit";
				return;
			}
			switch (oInstallProcess.ExitCode)
			{
				// Codes 0, 1 and 4 give CancelBtn DialogResult.OK, and these are the only outcomes
				// for which InstallEmbeddedDB returns true.
				case 0:
				case 1:
					CancelBtn.Enabled = true;
					CancelBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
					CancelBtn.Text = "Done";
					InstallingLabel.Text = "Database Installed Successfully";
					DonePictureBox.Visible = true;
					break;
				case 2:
					
					// Install is re-enabled for another attempt, and CancelBtn keeps the
					// DialogResult it already had.
					InstallButton.Enabled = true;
					CancelBtn.Enabled = true;
					CancelBtn.Text = "Cancel";
					InstallingLabel.Text = "Installation Canceled";
					break;
				case 3:
					InstallingLabel.Text = "Installation Error";
					CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					CancelBtn.Text = "Done";
					CancelBtn.Enabled = true;
					break;
				case 4:
					InstallingLabel.Text = "Install Suspended, Waiting for Reboot";
					CancelBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
					CancelBtn.Text = "Done";
					CancelBtn.Enabled = true;
					break;
				default:
					InstallingLabel.Text = "Install Problem, Exit code: " + oInstallProcess.ExitCode.ToString() + "\nContact Support";
					CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
					CancelBtn.Text = "Done";
					CancelBtn.Enabled = true;
					break;
			}    
		}

		private void CancelBtn_Click(object sender, EventArgs e)
		{
			// A button's DialogResult is applied to the form before its Click event, so the value
			// set in oInstallProcess_Exited is what ShowDialog returns.
			this.Close();
		}

		public static bool InstallEmbeddedDB()
		{
			InstallDialog oDialog = new InstallDialog(CommonConstants.ApplicationPath);
			if (oDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				return true;
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (oTimer!=null)
				{
					oTimer.Tick-=new EventHandler(oTimer_Tick);
					oTimer.Dispose();
					oTimer = null;
				}
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InstallDialog));
			Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(144, 128, 128, 128));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
			this.InstallButton = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.InstallingLabel = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.DonePictureBox = new System.Windows.Forms.PictureBox();
			this.fenbenoLogo1 = new FenbenoLogo();
			this.dialogBackground1 = new Prism.Runtime.Common.Controls.DialogBackground();
			((System.ComponentModel.ISupportInitialize)(this.DonePictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.fenbenoLogo1)).BeginInit();
			this.SuspendLayout();
			// 
			// InstallButton
			// 
			this.InstallButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.InstallButton.Location = new System.Drawing.Point(197, 142);
			this.InstallButton.Name = "InstallButton";
			this.InstallButton.Size = new System.Drawing.Size(75, 23);
			this.InstallButton.TabIndex = 0;
			this.InstallButton.Text = "Install";
			this.InstallButton.UseVisualStyleBackColor = true;
			this.InstallButton.Click += new System.EventHandler(this.InstallButton_Click);
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point(278, 142);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size(75, 23);
			this.CancelBtn.TabIndex = 1;
			this.CancelBtn.Text = "Cancel";
			this.CancelBtn.UseVisualStyleBackColor = true;
			this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
			// 
			// InstallingLabel
			// 
			this.InstallingLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.InstallingLabel.BackColor = System.Drawing.Color.Transparent;
			this.InstallingLabel.Location = new System.Drawing.Point(69, 70);
			this.InstallingLabel.Name = "InstallingLabel";
			this.InstallingLabel.Size = new System.Drawing.Size(216, 62);
			this.InstallingLabel.TabIndex = 3;
			this.InstallingLabel.Text = "Installing...";
			this.InstallingLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.Color.Transparent;
			this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label2.Location = new System.Drawing.Point(9, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(342, 57);
			this.label2.TabIndex = 4;
			this.label2.Text = "Prism Embedded data base is required in order to work with excel and offlne documents, The installation will  take 10 min aprox.";
			// 
			// DonePictureBox
			// 
			this.DonePictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.DonePictureBox.BackColor = System.Drawing.Color.Transparent;
			this.DonePictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.DonePictureBox.Image = ((System.Drawing.Image)(resources.GetObject("DonePictureBox.Image")));
			this.DonePictureBox.Location = new System.Drawing.Point(153, 84);
			this.DonePictureBox.Name = "DonePictureBox";
			this.DonePictureBox.Size = new System.Drawing.Size(40, 33);
			this.DonePictureBox.TabIndex = 6;
			this.DonePictureBox.TabStop = false;
			this.DonePictureBox.Visible = false;
			// 
			// fenbenoLogo1
			// 
			this.fenbenoLogo1.Location = new Prodige.Drawing.Vector(-12.65676F, -13.28724F);
			this.fenbenoLogo1.Name = "fenbenoLogo1";
			this.fenbenoLogo1.Size = new Prodige.Drawing.FSize(25.16843F, 20.87235F);
			stroke1.TransformWidth = false;
			stroke1.Width = 0F;
			linearGradientFill1.EndColor = System.Drawing.Color.White;
			linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(192, 192, 192);
			this.fenbenoLogo1.Styles.Add(new Prodige.Drawing.Styles.Style("Borders", stroke1, linearGradientFill1, ((Prodige.Drawing.Styles.TextAppearance)(null)), ((Prodige.Drawing.Styles.RenderAppearance)(null))));
			// 
			// dialogBackground1
			// 
			this.dialogBackground1.BackColor = System.Drawing.Color.White;
			this.dialogBackground1.DrawPrismTriangles = true;
			this.dialogBackground1.Location = new System.Drawing.Point(158, 33);
			this.dialogBackground1.Name = "dialogBackground1";
			this.dialogBackground1.Size = new System.Drawing.Size(522, 332);
			this.dialogBackground1.TabIndex = 7;
			// 
			// InstallDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(365, 175);
			this.ControlBox = false;
			this.Controls.Add(this.dialogBackground1);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.InstallButton);
			this.Controls.Add(this.DonePictureBox);
			this.Controls.Add(this.InstallingLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InstallDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Prism Embedded Install";
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.Form1_Paint);
			((System.ComponentModel.ISupportInitialize)(this.DonePictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.fenbenoLogo1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

	}        
}
