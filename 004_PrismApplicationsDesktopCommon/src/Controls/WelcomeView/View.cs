/*
 * A fixed-size, borderless floating welcome view. The environment constructor sets a branded title
 * and pins the size before building the designer controls. The parameterless constructor only
 * builds the controls.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Views;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Common.Resources.Licensing;
using Prism.Dravovex.Windows;


namespace Prism.Applications.Desktop.Common.Controls.WelcomeView
{
    public partial class View : FloatingView
    {
        public View()
        {
            this.InitializeComponent();
        }

        public View(Prism.Runtime.AES.Host.Environment env) : base(env)
        {
            Title = BrandStringFormatter.Convert(@"Welcome to {0}", Brand.Brand_prism);

            // Equal minimum and maximum pin the view to its size at this point, before
            // InitializeComponent runs.
            this.MaxSize = this.MinSize = Size;
            this.FloatingFrameType = FloatingFrameType.BorderlessScreen;

            InitializeComponent();
        }

    }
}
