using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.AES.Views;

namespace LanveRel.Abacus.UI
{
    [Name("LanveRel.Abacus.UI.Package")]
    [Version("1.0.0")]
    [PrimaryPackage]
    [SupportedHostType(HostApplicationType.RenneTiaManager)]

    [Prism.Runtime.AES.Packages.MessageType(typeof(LanveRel.Abacus.UI.NewCloudEnvironmentMessage))]
    [Prism.Runtime.AES.Packages.MessageType(typeof(LanveRel.Abacus.UI.EditCloudMessage))]

    public class Package : Prism.Runtime.AES.Packages.Package
    {
        /// <summary>
        /// Messages load only in the RenneTiaManager host; the only view this package accepts is
        /// the connection floating view, and every other part is rejected.
        /// </summary>
        protected override bool IsSupportedPart(ApplicationInstance application, PackageTypesAttributes att, Type baseType)
        {
            if(baseType == typeof(Message))
                return application is RenneTiaManagerApplication;

            if (baseType == typeof(IFloatingView) && att.Type == typeof(LanveRel.Abacus.UI.Wizard.Views.Connectivity.AbacusConnectionView))
                return true;

            return false;
         }
    }
}
