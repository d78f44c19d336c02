/*
 * Lists the files in Logger.LogsFolder as a scrollable panel, one group per file with a button per
 * logged message. FillErrors rebuilds the panel on each call. It reads each file through
 * GetElementsFromFile, which first rewrites a .log file into an .xml copy through RefineFile and
 * deletes the original. Each entry button keeps its file's path in its Tag, and its two
 * sub-buttons read that Tag from their parent to open or send the file. Refresh and Clear All Logs
 * both end by calling FillErrors, so the panel follows the folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Text;
using System.Xml;
using DevComponents.DotNetBar;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base;


namespace LanveRel.InformationSharing.Views
{
	public class PrismLogsViewer : Form
	{
		private Button button1;
		private Button DoneButton;
		private LabelX TitleLabel;
		private Button RefreshButton;
		private bool oHasItems;
		private Button ClearLogsButton;
        private ItemPanel ErrorListPanel;
        private ItemContainer itemContainer9;
        private LabelItem labelItem8;
        private ItemContainer itemContainer4;
        private ItemContainer itemContainer3;
        private ItemContainer itemContainer1;
        private ItemContainer itemContainer2;
        private LabelItem labelItem1;
        private ButtonItem buttonItem1;
		private System.ComponentModel.Container components;

		public PrismLogsViewer()
		{
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null ) 
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
            this.DoneButton = new System.Windows.Forms.Button();
            this.TitleLabel = new LabelX();
            this.RefreshButton = new System.Windows.Forms.Button();
            this.ClearLogsButton = new System.Windows.Forms.Button();
            this.ErrorListPanel = new DevComponents.DotNetBar.ItemPanel();
            this.itemContainer9 = new DevComponents.DotNetBar.ItemContainer();
            this.labelItem8 = new DevComponents.DotNetBar.LabelItem();
            this.itemContainer4 = new DevComponents.DotNetBar.ItemContainer();
            this.itemContainer3 = new DevComponents.DotNetBar.ItemContainer();
            this.itemContainer1 = new DevComponents.DotNetBar.ItemContainer();
            this.itemContainer2 = new DevComponents.DotNetBar.ItemContainer();
            this.labelItem1 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.SuspendLayout();
            // 
            // DoneButton
            // 
            this.DoneButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.DoneButton.DialogResult = DialogResult.OK;
            this.DoneButton.Location = new System.Drawing.Point(354, 314);
            this.DoneButton.Name = "DoneButton";
            this.DoneButton.Size = new System.Drawing.Size(75, 23);
            this.DoneButton.TabIndex = 1;
            this.DoneButton.Text = "Done";
            this.DoneButton.UseVisualStyleBackColor = true;
            // 
            // TitleLabel
            // 
            this.TitleLabel.Location = new System.Drawing.Point(16, 6);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Size = new System.Drawing.Size(248, 23);
            this.TitleLabel.TabIndex = 2;
            this.TitleLabel.Text = "Click on item to read its content";
            // 
            // RefreshButton
            // 
            this.RefreshButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.RefreshButton.Location = new System.Drawing.Point(273, 314);
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Size = new System.Drawing.Size(75, 23);
            this.RefreshButton.TabIndex = 3;
            this.RefreshButton.Text = "Refresh";
            this.RefreshButton.UseVisualStyleBackColor = true;
            this.RefreshButton.Click += new System.EventHandler(this.RefreshButton_Click);
            // 
            // ClearLogsButton
            // 
            this.ClearLogsButton.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.ClearLogsButton.Location = new System.Drawing.Point(12, 314);
            this.ClearLogsButton.Name = "ClearLogsButton";
            this.ClearLogsButton.Size = new System.Drawing.Size(89, 23);
            this.ClearLogsButton.TabIndex = 4;
            this.ClearLogsButton.Text = "Clear All Logs";
            this.ClearLogsButton.UseVisualStyleBackColor = true;
            this.ClearLogsButton.Click += new System.EventHandler(this.ClearLogsButton_Click);
            // 
            // ErrorListPanel
            // 
            this.ErrorListPanel.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            this.ErrorListPanel.AutoScroll = true;
            this.ErrorListPanel.BackgroundStyle.BackColor = System.Drawing.Color.White;
            this.ErrorListPanel.BackgroundStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ErrorListPanel.BackgroundStyle.BorderBottomWidth = 1;
            this.ErrorListPanel.BackgroundStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(157)))), ((int)(((byte)(185)))));
            this.ErrorListPanel.BackgroundStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ErrorListPanel.BackgroundStyle.BorderLeftWidth = 1;
            this.ErrorListPanel.BackgroundStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ErrorListPanel.BackgroundStyle.BorderRightWidth = 1;
            this.ErrorListPanel.BackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.ErrorListPanel.BackgroundStyle.BorderTopWidth = 1;
            this.ErrorListPanel.BackgroundStyle.PaddingBottom = 1;
            this.ErrorListPanel.BackgroundStyle.PaddingLeft = 1;
            this.ErrorListPanel.BackgroundStyle.PaddingRight = 1;
            this.ErrorListPanel.BackgroundStyle.PaddingTop = 1;
            this.ErrorListPanel.ItemSpacing = 5;
            this.ErrorListPanel.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.ErrorListPanel.LicenseKey = "<DOTNETBAR-LICENSE-KEY>";
            this.ErrorListPanel.Location = new System.Drawing.Point(12, 31);
            this.ErrorListPanel.MultiLine = true;
            this.ErrorListPanel.Name = "ErrorListPanel";
            this.ErrorListPanel.Size = new System.Drawing.Size(417, 277);
            this.ErrorListPanel.TabIndex = 0;
            this.ErrorListPanel.Text = "itemPanel1";
            // 
            // itemContainer9
            // 
            this.itemContainer9.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer9.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer9.Name = "itemContainer9";
            this.itemContainer9.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem8});
            // 
            // labelItem8
            // 
            this.labelItem8.Name = "labelItem8";
            this.labelItem8.Text = "labelItem2";
            // 
            // itemContainer4
            // 
            this.itemContainer4.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer4.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer4.Name = "itemContainer4";
            // 
            // itemContainer3
            // 
            this.itemContainer3.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer3.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer3.Name = "itemContainer3";
            // 
            // itemContainer1
            // 
            this.itemContainer1.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer1.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer1.Name = "itemContainer1";
            this.itemContainer1.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.itemContainer2});
            // 
            // itemContainer2
            // 
            this.itemContainer2.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
            this.itemContainer2.MinimumSize = new System.Drawing.Size(0, 0);
            this.itemContainer2.Name = "itemContainer2";
            this.itemContainer2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.labelItem1,
            this.buttonItem1});
            // 
            // labelItem1
            // 
            this.labelItem1.Name = "labelItem1";
            this.labelItem1.Text = "labelItem1";
            // 
            // buttonItem1
            // 
            this.buttonItem1.FixedSize = new System.Drawing.Size(410, 40);
            this.buttonItem1.ImagePaddingHorizontal = 8;
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Stretch = true;
            this.buttonItem1.Text = "dsfffffffffffffffff fsdfsdfffffffffffffffffffffffjlsjdfsddddddddddddddddddddfddfs" +
                "dfsdf sdf sdfsdf sdf sdfsdfsdfd";
            // 
            // PrismLogsViewer
            // 
            this.ClientSize = new System.Drawing.Size(441, 344);
            this.Controls.Add(this.ClearLogsButton);
            this.Controls.Add(this.RefreshButton);
            this.Controls.Add(this.TitleLabel);
            this.Controls.Add(this.DoneButton);
            this.Controls.Add(this.ErrorListPanel);
            this.KeyPreview = true;
            this.Name = "PrismLogsViewer";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = BrandStringFormatter.Convert( "{0} Error Logs", Brand.Brand_prism );
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// True when the last FillErrors call that found the logs folder saw at least one file; a
		/// missing folder leaves the previous value.
		/// </summary>
		internal bool HasItems
		{
			get{return oHasItems;}
		}

		internal void FillErrors()
		{
			ErrorListPanel.Items.Clear();

			DirectoryInfo dir = new DirectoryInfo( Logger.LogsFolder );
			if (!dir.Exists)
			{
                return;
            }
			FileInfo[] files = dir.GetFiles();
			if(files.Length>0)
			{
				oHasItems = true;
				ItemContainer cont = new ItemContainer();
				cont.LayoutOrientation = eOrientation.Vertical;
				cont.ItemSpacing = 5;
				cont.Name = "PrismVerticleItem";
				ErrorListPanel.Items.Add(cont);
				// j numbers item names across all files: one file with one message gives
				// itemContainer1, Label1, Button1 and sub-buttons Button1 and Button2, and j ends
				// at 5.
				int j = 1;

				for (int i=0; i<files.Length; i++)
				{
					FileInfo file = files[i];
					ItemContainer fileContainer = new ItemContainer();
					fileContainer.Name = "itemContainer"+j;
					fileContainer.LayoutOrientation = eOrientation.Vertical;
					cont.SubItems.Add(fileContainer);
				
					LabelItem label = new LabelItem("Label"+j,file.Name);
					label.BackColor = System.Drawing.Color.LightBlue;
					fileContainer.SubItems.Add(label);
					
					// Passed by ref because a .log file is replaced by its converted .xml copy, so
					// the Tag set below names the file that still exists.
					List<LogElement> elements = GetElementsFromFile(ref file);
					foreach(LogElement ele in elements)
					{
						// Button text is cut to at most 200 characters; the full message stays in
						// the tooltip.
						ButtonItem btn = new ButtonItem("Button"+j, ele.Message.Substring(0,Math.Min(ele.Message.Length,200)));
						fileContainer.SubItems.Add(btn);
						btn.Tag = file.FullName;
						if(ele.Level == LogLevel.Exception)
						{
							btn.Image = ResourceExtractor.GetImage("StatusElements.exception_flag.png");
						}
						else
						{
							btn.Image = ResourceExtractor.GetImage("StatusElements.information_flag.png");
						}
						
						btn.Tooltip = ele.Message;
						btn.RibbonWordWrap = false;
						btn.ButtonStyle = eButtonStyle.ImageAndText;
						btn.FixedSize = new Size(410,30);
						btn.ImagePosition = eImagePosition.Left;
						btn.Click += new EventHandler(btn_Click);

						// These drop-down choices find the file through their parent's Tag, not
						// their own.
						int i1 = btn.SubItems.Add(new ButtonItem("Button"+j++, "Open File in Text Editor"));
						int i2 = btn.SubItems.Add(new ButtonItem("Button"+j++, "Send To FenbeNo.com"));
						
						btn.SubItems[i1].Click += new EventHandler(OpenInEditor);
						btn.SubItems[i2].Click += new EventHandler(PrismLogsViewer_Click);
						j++;
					}
					j++;
				}
			}
			else
			{
				oHasItems = false;
			}

		}

		/// <summary>
		/// Reads the whole file named by the parent entry's Tag and passes it to the
		/// support-sending helper, with the license email or a fixed fallback when that email is
		/// empty; the reader is closed even if sending throws.
		/// </summary>
		private void PrismLogsViewer_Click(object sender, EventArgs e)
		{
			ButtonItem btnClicked = sender as ButtonItem;
			TextReader txtReader = new StreamReader(btnClicked.Parent.Tag.ToString());

			try
			{
                string email = OxygenLicense.Instance.Info.Email;

                if (string.IsNullOrEmpty(email))
                {
                    CommonFunctions.SendToFenbenoSupport("noMail@mail.com", "Prism Error Log", txtReader.ReadToEnd());
                }
                else
                {
                    CommonFunctions.SendToFenbenoSupport(email, "Prism Error Log", txtReader.ReadToEnd());
                }
			}
			finally
			{
				txtReader.Close();
			}
		}

		
		/// <summary>
		/// The shell opens the path with the program associated with its extension.
		/// </summary>
		private void OpenInEditor(object sender, EventArgs e)
		{
			ButtonItem btnClicked = sender as ButtonItem;
			string name = btnClicked.Parent.Tag.ToString();
			Process.Start(name);
		}
		private void btn_Click(object sender, EventArgs e)
		{
			ButtonItem btnClicked = sender as ButtonItem;
			string name = btnClicked.Tag.ToString();
			Process.Start(name);
		}
		
		/// <summary>
		/// Reads the file as an XML fragment. Each event element sets the level for the text
		/// elements after it, and each text element yields one LogElement from its inner text node.
		/// The level attribute must be present; only the value exception maps to Exception.
		/// </summary>
		private List<LogElement> GetElementsFromFile(ref FileInfo file)
		{
			if(file.Extension.Contains(".log"))
			{
				file = RefineFile(file);
			}
			List<LogElement> elements = new List<LogElement>();
			XmlReaderSettings set = new XmlReaderSettings();
			set.ConformanceLevel = ConformanceLevel.Fragment;
			XmlReader xr = XmlReader.Create(file.FullName, set);
			try
			{
				string time="";
				string msg = "";
				LogLevel level = LogLevel.Information;
				while(!xr.EOF && xr.Read())
				{
					if(xr.Name.ToLower().Equals("event") && xr.IsStartElement())
					{
						time = xr.GetAttribute("time");
						DateTime timeValue = DateTime.Now;
						DateTime.TryParse(time, out timeValue);

						string url = xr.GetAttribute("level");

						if(url.Equals("exception"))
						{
							level = LogLevel.Exception;
						}
						else
						{
							level = LogLevel.Information;
						}

						string i = xr.GetAttribute("id");
                    
                    
					}
					else if(xr.Name.ToLower().Equals("text") && xr.IsStartElement())
					{
						xr.Read();
						msg = xr.Value;
						LogElement ele = new LogElement();
						ele.Level = level;
						ele.Message = msg;
						elements.Add(ele);
					}
				}
			}
			finally
			{
				if(xr!=null)
					xr.Close();
			}
			return elements;
		}

		/// <summary>
		/// Writes a copy at the full path with .log replaced by .xml, strips &lt;/events&gt; from
		/// every line after the first, and appends one closing &lt;/events&gt;. The finally block
		/// deletes the source .log file, so afterwards only the copy remains; an .xml file is
		/// returned unchanged and kept.
		/// </summary>
		private FileInfo RefineFile(FileInfo file)
		{
			StreamReader sr = null;
			TextWriter tw = null;
			try
			{
				if(file.Extension.Contains(".xml"))
				{
					return file;
				}
				string s = file.FullName;
				sr = file.OpenText();
				string path = s.Replace(".log", ".xml");
				tw = new StreamWriter(path);
				int  i=0;
				while(true)
				{
					if(sr.EndOfStream)
					{
                        break;
                    }

					var line = sr.ReadLine();
					// Only the lowercase spelling is removed, though the check ignores case.
					if(i > 0)
					{
						if(line.ToLower().Contains("</events>"))
						{
							line = line.Replace("</events>", "");
						}
						
					}
					i++;
					
					tw.WriteLine(line);
				}
				tw.WriteLine("</events>");
				return new FileInfo(path);
			}
			finally
			{
				if(sr!=null)
				{
					sr.Close();
					sr.Dispose();
				}
				if(file.Exists && !file.Extension.Contains(".xml"))
				{
					file.Delete();
				}
				if(tw!=null)
				{
					tw.Close();
					tw.Dispose();
				}
			}
		}
	
		private void RefreshButton_Click(object sender, EventArgs e)
		{
			FillErrors();
			ErrorListPanel.Refresh();
		}

		/// <summary>
		/// After confirmation deletes every file in the folder, converted copies included, then
		/// rebuilds the now empty panel.
		/// </summary>
		private void ClearLogsButton_Click(object sender, EventArgs e)
		{
			if (DialogResult.Yes == MessageBox.Show( "Are you sure you want to delete all logs?",
				"Confirm Delete Logs",
				MessageBoxButtons.YesNo, MessageBoxIcon.Question ) )
			{
				DirectoryInfo dir = new DirectoryInfo( Logger.LogsFolder );
				FileInfo[] infos = dir.GetFiles();
				foreach (FileInfo fi in infos)
				{
					fi.Delete();
				}
                FillErrors();
                ErrorListPanel.Refresh();
			}
		}

	}
    
    /// <summary>
    /// One parsed message: its level picks the flag icon and its text fills the entry button.
    /// </summary>
    internal class LogElement
    {
        public LogLevel Level;
        public string Message;
    }	
	
}
