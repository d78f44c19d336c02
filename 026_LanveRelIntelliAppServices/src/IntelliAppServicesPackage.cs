/*
 * Declares a package class whose attributes give its name, version, supported Intelli host type,
 * primary-package flag, document type and floating view type, while its constructor adds nothing
 * beyond the base constructor.
 */
using LanveRel.IntelliAppServices.Views.EditActionView;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Packages;
using Prism.Runtime.Common;
using System;

namespace LanveRel.IntelliAppServices
{
    [Name("LanveRel.IntelliAppServices")]
    [Version("1.0.0")]
    [SupportedHostType(HostApplicationType.Intelli)]
    [PrimaryPackage]
    [DocumentType(typeof(IntelliAppManagerDocument))]
    [FloatingViewType(typeof(EditActionView))]
    public class IntelliAppServicesPackage : Package
    {
        public IntelliAppServicesPackage()
            : base()
        {
        }
    }
}
