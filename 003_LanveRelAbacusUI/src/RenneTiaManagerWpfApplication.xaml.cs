/*
 * The top-level WPF application object for the Abacus UI; its XAML part supplies the markup, and
 * the constructor only loads it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


using Microsoft.Win32;

using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.Packages;

using Prism.Runtime.Common.Controls;

using Prism.Dravovex;
using Prism.Runtime.Base.Exceptions;


using LanveRel.Abacus.UI.Window;
using LanveRel.Abacus.UI;
using LanveRel.Abacus.UI.Browser;
using LanveRel.Abacus.UI.Browser.Data;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;

using LanveRel.RepositoryServices;
using LanveRel.Visualization;


using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;


namespace LanveRel.Abacus.UI
{
    /// <summary>
    /// An top level ECM application.
    /// </summary>
    public partial class AbacusWpfApplication : AppBase
    {
        public AbacusWpfApplication()
        {
            // Loads the application's XAML, building the resources and settings that markup
            // declares before the constructor returns.
            InitializeComponent();
        }
    }
}
