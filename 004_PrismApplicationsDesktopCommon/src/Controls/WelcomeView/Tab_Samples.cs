/*
 * Lists three sample entries: two open web pages through OnlineServices.BrowseTo, and the Sakila
 * entry opens a sample document installed beside the assembly. The Sakila entry is hidden at
 * construction when that file is missing. Clicking it closes the parent WelcomePicture and then
 * runs OpenPrismDocumentCommand in the parent's environment.
 */
using System;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.IO;
using Prism.Runtime.Common.Resources.Branding;
using Prod = global::Prodige;
using Prism.Runtime.Base.Branding;
using System.Resources;
using Prism.Runtime.Base.Online;
using System.Reflection;
using Prism.Runtime.Common;
using Microsoft.Win32;
using Prism.Runtime.Common.Controls;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES.Host;
using System.Windows.Forms;
using Rectangle = Prodige.Drawing.Rectangle;
using Path = System.IO.Path;
namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
	public class Tab_Samples : Prod::Drawing.Picture
	{
		private Rectangle _back;
		private SimpleItem _backgroundSample;
		private SimpleItem _seqilaSample;
		private SimpleItem _sampleTutorial;

		public Tab_Samples()
			: base()
		{
			InitializeComponent();
			// Checked only once, here; the same path is rebuilt in _seqilaSample_Click, so both
			// must change together.
			_seqilaSample.Visible = File.Exists(Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), @"Samples\sakila.psm"));

		}

		private void InitializeComponent()
		{
			_back = new Prod::Drawing.Rectangle();
			_sampleTutorial = new SimpleItem();
			_backgroundSample = new SimpleItem();
			_seqilaSample = new SimpleItem();
			((System.ComponentModel.ISupportInitialize)(_sampleTutorial)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_backgroundSample)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_seqilaSample)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// _back
			// 
			_back.DrawAction = Prod::Drawing.ShapeDrawAction.Draw;
			_back.Fill = new Prod::Drawing.Styles.SolidFill(Color.FromArgb(255, 192, 192));
			_back.Location = new Prod::Drawing.Vector(0f, 0f);
			_back.Size = new Prod::Drawing.FSize(410f, 220f);
			_back.Stroke = new Prod::Drawing.Styles.Stroke(new Prod::Drawing.Styles.SolidFill(0f));
			// 
			// _sampleTutorial
			// 
			_sampleTutorial.Description = "Learn how to build dazzling and informative reports with Prism ";
			_sampleTutorial.Location = new Prod::Drawing.Vector(12f, 58f);
			_sampleTutorial.Text = "Quick Start Tutorial";
			_sampleTutorial.Click += new Prod::Drawing.InputEventHandler(_sampleTutorial_Click);
			// 
			// _backgroundSample
			// 
			_backgroundSample.Description = "Learn how to apply widget selection on other widgets";
			_backgroundSample.Location = new Prod::Drawing.Vector(12f, 112f);
			_backgroundSample.Text = "Widget Background Sample";
			_backgroundSample.Click += new Prod::Drawing.InputEventHandler(_backgroundSample_Click);
			// 
			// _seqilaSample
			// 
			_seqilaSample.Description = "Movie rental statistics";
			_seqilaSample.Location = new Prod::Drawing.Vector(12f, 8f);
			_seqilaSample.Text = "Sakila";
			_seqilaSample.Click += new Prod::Drawing.InputEventHandler(_seqilaSample_Click);
			// 
			// Tab_Samples
			// 
			this.Elements.AddRange(new Prod::Drawing.Element[] {
            _back,
            _sampleTutorial,
            _backgroundSample,
            _seqilaSample});
			((System.ComponentModel.ISupportInitialize)(_sampleTutorial)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_backgroundSample)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_seqilaSample)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		void _sampleTutorial_Click(object sender, Prod::Drawing.InputEventArgs e)
		{
			Prism.Runtime.Base.Online.OnlineServices.BrowseTo("http://data.vendor.example/Tutorials/PSM_DEMOS/Prism_quick_start_tutorial.psm");
		}

		void _backgroundSample_Click(object sender, Prod::Drawing.InputEventArgs e)
		{
			Prism.Runtime.Base.Online.OnlineServices.BrowseTo("http://community.vendor.example/blogs/blog/archive/2008/05/08/93.aspx");
		}

		void _seqilaSample_Click(object sender, Prod::Drawing.InputEventArgs e)
		{
			// The environment is taken from the parent before CloseWindow, and only this local is
			// used afterwards.
			Prism.Runtime.AES.Host.Environment env = (Parent as WelcomePicture).Environment;
			
			(Parent as WelcomePicture).CloseWindow();

			// Processes pending window messages, such as those from closing the window, before the
			// document is opened.
			System.Windows.Forms.Application.DoEvents();
			 
			string uri = Path.Combine(Path.GetDirectoryName(this.GetType().Assembly.Location), @"Samples\sakila.psm");
			var command = OpenPrismDocumentCommand.GetCommand(env);
			command.Uri = OpenPrismDocumentCommand.TryGetUri(uri);
			// Opens the sample in an environment of the same type as the welcome window's.
			command.RequestedEnvironmentType = env.Type;
			command.Execute();
		}

		
	}
}
