using System;
using System.Linq;
using System.Windows;
using LanveRel.Visualization;
using LanveRel.Affordances;
using Prism.Services.Controls;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Xml;
using Prism.Runtime.Base.Utilities;
using Prism.Runtime.Common.Xml;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources.Drawing;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Integrations.VisualStudio;
using Prism.Runtime.AES.Packages;

namespace Prism.Dravovex
{
    /// <summary>
    /// The Visualization package
    /// </summary>
    [Name("Prism.Dravovex")]
    [Version("1.0.0")]
    [PrimaryPackage()]
    [SupportedHostType(HostApplicationType.All)]    
    public class VisuPackage : Package
    {
        /// <summary>
        /// The package adds no setup of its own. Its name, version and supported host types come
        /// only from the attributes on the class.
        /// </summary>
        public VisuPackage()
            : base()
        {            
        }
    }
}
