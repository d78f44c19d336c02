using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


using Microsoft.Win32;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Compression;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.AsyncOperations;
using Prism.Runtime.Base.Xml;
using Prism.Runtime.Base.IO;
using Prism.Runtime.Base.Tools;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.AES.EnvironmentTypes;
using Prism.Runtime.AES.Extensions;
using Prism.Runtime.AES.Extensions.Windows.Menus;
using Prism.Runtime.AES.Extensions.Windows.Menus.UI;
using Prism.Runtime.AES.Extensions.Windows.Toolbars;

using Prism.Runtime.Common.Specialized;
using Prism.Runtime.Common.Controls;

using Prism.Dravovex;
using Prism.Runtime.Base.Security;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Controls.Dialogs;
using Prism.Dravovex.Windows.Dialogs;
using Prism.Runtime.Base.Types;
using Prism.Runtime.Common.Controls.TypeEditors;
using Prism.Runtime.Common.Controls.XPropertyGrids;
using Prism.Runtime.Common.Controls.PropertyGrid;
using Prism.Runtime.Common.Controls.Message;

using LanveRel.Abacus.Control;
using LanveRel.Abacus.Control.Indicators;

using LanveRel.Abacus.UI.Window;
using LanveRel.Abacus.UI;
using LanveRel.Abacus.UI.Browser;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.Control.Navigation;
using LanveRel.Abacus.Control.Visualisations;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;

using LanveRel.RepositoryServices;
using LanveRel.Visualization;

using LanveRel.Visualization.QuestionComposition;
using LanveRel.Visualization.QuestionComposition.Client;
using LanveRel.Visualization.QuestionComposition.Model;
using LanveRel.Visualization.QuestionComposition.Server;

using Prism.Runtime.Base.Online;
using Prism.Aspects;
using Prism.Aspects.Tracking;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;


namespace LanveRel.Abacus.UI
{
    /// <summary>
    /// An top level ECM application.
    /// </summary>
    public partial class AbacusWpfApplication : AppBase
    {
        /// <summary>
        /// A code-behind constructor that only loads the XAML markup. The markup declares no
        /// resources or content, so all behaviour comes from AppBase.
        /// </summary>
        public AbacusWpfApplication()
        {
            InitializeComponent();
        }
    }
}
