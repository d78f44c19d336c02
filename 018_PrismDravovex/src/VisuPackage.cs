/*
 * Declares a Package subclass whose attributes give its name and version, mark it as primary and
 * allow every host application type; it adds no members beyond calling the base constructor.
 */
using System;
using System.Linq;
using System.Windows;
using LanveRel.Visualization;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Base.Exceptions;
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
        public VisuPackage()
            : base()
        {            
        }
    }
}
