/*
 * Help tab that lays out six Help_Item entries in two columns at x 8 and 212, on rows at y 30, 84
 * and 138. Each entry gets its title, description, and default and mouse-over images from the
 * resource manager, and each click calls one OnlineServices method. The pink background rectangle
 * is created but never visible.
 */
#region Using directives

using System.ComponentModel;
using System.Windows.Forms;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;

using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Drawing;
using static Prism.Runtime.Common.Drawing.ThemedDrawing;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Controls.Forms;

#endregion

namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
    public class Tab_Help : Picture
    {
        #region Private internals

        private Prodige.Drawing.Rectangle _back;
        private Help_Item _onlineHelp;
        private Help_Item _email;
        private Help_Item _blog;
        private Help_Item _forums;
        private Help_Item _basics;
        private Help_Item _video;
        
        #endregion

        #region Constructor & initialization

        public Tab_Help()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Image resources are looked up by "&lt;field&gt;.Image_Default" and
        /// "&lt;field&gt;.Image_MouseOver" keys, so renaming a field means renaming its resources
        /// too. The items run BeginInit before they are configured and EndInit only after all of
        /// them are added.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Tab_Help));
            this._back = new Prodige.Drawing.Rectangle();
            this._video = new Help_Item();
            this._onlineHelp = new Help_Item();
            this._email = new Help_Item();
            this._blog = new Help_Item();
            this._forums = new Help_Item();
            this._basics = new Help_Item();
            ((System.ComponentModel.ISupportInitialize)(this._video)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._onlineHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._email)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._blog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._forums)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._basics)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // _back
            // 
            this._back.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this._back.Fill = new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(255, 192, 192));
            this._back.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._back.Size = new Prodige.Drawing.FSize(410F, 220F);
            this._back.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            this._back.Visible = false;
            // 
            // _video
            // 
            this._video.Description = "Video & Textual tutorials";
            this._video.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this._video.Image_Default = ((System.Drawing.Image)(resources.GetObject("_video.Image_Default")));
            this._video.Image_MouseOver = ((System.Drawing.Image)(resources.GetObject("_video.Image_MouseOver")));
            this._video.Location = new Prodige.Drawing.Vector(8F, 84F);
            this._video.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            this._video.Text = "Tutorials";
            this._video.Click += new Prodige.Drawing.InputEventHandler(this._video_Click);
            // 
            // _onlineHelp
            // 
            this._onlineHelp.Description = "Prism user guide";
            this._onlineHelp.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this._onlineHelp.Image_Default = ((System.Drawing.Image)(resources.GetObject("_onlineHelp.Image_Default")));
            this._onlineHelp.Image_MouseOver = ((System.Drawing.Image)(resources.GetObject("_onlineHelp.Image_MouseOver")));
            this._onlineHelp.Location = new Prodige.Drawing.Vector(8F, 138F);
            this._onlineHelp.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            this._onlineHelp.Text = "User Guide";
            this._onlineHelp.Click += new Prodige.Drawing.InputEventHandler(this._onlineHelp_Click);
            // 
            // _email
            // 
            this._email.Description = "Contact us via Email";
            this._email.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this._email.Image_Default = ((System.Drawing.Image)(resources.GetObject("_email.Image_Default")));
            this._email.Image_MouseOver = ((System.Drawing.Image)(resources.GetObject("_email.Image_MouseOver")));
            this._email.Location = new Prodige.Drawing.Vector(212F, 138F);
            this._email.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            this._email.Text = "Email Support";
            this._email.Click += new Prodige.Drawing.InputEventHandler(this._email_Click);
            // 
            // _blog
            // 
            this._blog.Description = "Our Blog";
            this._blog.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this._blog.Image_Default = ((System.Drawing.Image)(resources.GetObject("_blog.Image_Default")));
            this._blog.Image_MouseOver = ((System.Drawing.Image)(resources.GetObject("_blog.Image_MouseOver")));
            this._blog.Location = new Prodige.Drawing.Vector(212F, 84F);
            this._blog.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            this._blog.Text = "Blog";
            this._blog.Click += new Prodige.Drawing.InputEventHandler(this._blog_Click);
            // 
            // _forums
            // 
            this._forums.Description = "FenbeNo online support";
            this._forums.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this._forums.Image_Default = ((System.Drawing.Image)(resources.GetObject("_forums.Image_Default")));
            this._forums.Image_MouseOver = ((System.Drawing.Image)(resources.GetObject("_forums.Image_MouseOver")));
            this._forums.Location = new Prodige.Drawing.Vector(212F, 30F);
            this._forums.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            this._forums.Text = "Support";
            this._forums.Click += new Prodige.Drawing.InputEventHandler(this._forums_Click);
            // 
            // _basics
            // 
            this._basics.Description = "Request a free 1-on-1 demo";
            this._basics.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this._basics.Image_Default = ((System.Drawing.Image)(resources.GetObject("_basics.Image_Default")));
            this._basics.Image_MouseOver = ((System.Drawing.Image)(resources.GetObject("_basics.Image_MouseOver")));
            this._basics.Location = new Prodige.Drawing.Vector(8F, 30F);
            this._basics.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            this._basics.Text = "Free Demo";
            this._basics.Click += new Prodige.Drawing.InputEventHandler(this._basics_Click);
            // 
            // Tab_Help
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this._back,
            this._video,
            this._onlineHelp,
            this._email,
            this._blog,
            this._forums,
            this._basics});
            ((System.ComponentModel.ISupportInitialize)(this._video)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._onlineHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._email)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._blog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._forums)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._basics)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Each click handler ignores its sender and arguments and calls a single OnlineServices
        /// method.
        /// </summary>
        private void _onlineHelp_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            OnlineServices.GotoPrismUserGuide();
        }

        private void _video_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            OnlineServices.GotoSupportTutorials();
        }

        private void _email_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            OnlineServices.ContactSupport();
        }

        private void _blog_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            OnlineServices.GotoFenbenoBlog();
        }

        private void _forums_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            OnlineServices.GotoSupport();
        }

        private void _basics_Click(object sender, Prodige.Drawing.InputEventArgs e)
        {
            OnlineServices.RequestDemo();
        }
        
        #endregion
    }
}
