/*
 * Defines commands and messages, each tagged with a CommandSettings key that its Key constant
 * repeats. They show the license reactivation screen, open a document or a new environment in
 * viewer mode, switch the studio color scheme, and provide a sharing command for Prism documents.
 * The environment and document commands override Clone to build a fresh instance bound to the same
 * environment or document.
 */
using System;
using System.Windows.Forms;

using LanveRel.RepositoryServices;
using Prism.Runtime.AES;   
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Dialogs;
using LanveRel.InformationSharing.Views.SlicerView;
using LanveRel.InformationSharing.Views;
using Prism.Applications.Desktop.Common.AppWindow.Floating;
using Environment = Prism.Runtime.AES.Host.Environment;
using Message = Prism.Runtime.AES.Commands.Message;


namespace Prism.Applications.Desktop.Common.Commands
{
    [CommandSettings("SyncLicense")]
    public class SyncLicenseMessage : Message
    {
        public const string Key = "SyncLicense";

        /// <summary>
        /// The null is cast to Messenger to select the base constructor. Only the constructor that
        /// takes a messenger sets SaveExecutingEnvironment.
        /// </summary>
        public SyncLicenseMessage() : base((Messenger)null){}
        public SyncLicenseMessage(Messenger doc):base(doc)
        {
            this.SaveExecutingEnvironment = true;
        }
        /// <summary>
        /// Arguments are ignored; the message needs no data.
        /// </summary>
        protected override void SetData(params object[] args){}

        public override void ExecutionBody()
        {
            // Only shows the reactivation screen of the OxygenLicense singleton.
            OxygenLicense.Instance.Info.ShowReactivateLicenseScreen();
        }

    }

    [CommandSettings("ENV_OpenInViewer", true, true)]
    public class OpenInViewer : EnvCommand
    {
        public const string Key = "ENV_OpenInViewer";

        public OpenInViewer(Environment env) : base(env)
        {
            SupportUI = true;
            base.SupportUndo = false;
        }

        public override void ExecutionBody()
        {
            // Gets the OpenPrismDocument command from the PrismDocumentTemplate and runs it with
            // the requested environment type set to Viewer.
            OpenPrismDocumentCommand cmd = _env.RDT.GetDocumentTemplate(typeof (PrismDocumentTemplate)).CreateCommand("OpenPrismDocument") as OpenPrismDocumentCommand;
            cmd.RequestedEnvironmentType = PrismEnvironmentType.Viewer;
            cmd.Execute();
        }

        public override object Clone()
        {
            return new OpenInViewer(base.Environment);
        }
    }


    [CommandSettings("ENV_OpenViewerEnv", true, true)]
    public class OpenViewerEnv : EnvCommand
    {
        public const string Key = "ENV_OpenViewerEnv";

        public OpenViewerEnv(Environment env) : base(env)
        {
            this.SupportUI = true;
            this.SupportUndo = false;
            this.ShowHourGlass = true;
        }

        public override void ExecutionBody()
        {
            // Creates a separate Viewer environment; the welcome view command is created on that
            // new environment, not on the current one.
            Environment viewerEnv = ApplicationInstance.Instance.CreateEnvironment(PrismEnvironmentType.Viewer);

            if (Settings__StudioWindow.Instance.ShowWelcomeViewAtStartup)
            {
                viewerEnv.CreateCommand("WelcomeView_Show").Execute();
            }
        }
        public override object Clone()
        {
            return new OpenViewerEnv(base.Environment);
        }
    }

    /// <summary>
    /// Base for the scheme messages: each subclass sets _scheme in both constructors, and
    /// ExecutionBody writes it to the studio window setting.
    /// </summary>
    public abstract class SetAppScheme : Message
    {
        protected ThemeColor _scheme;

        public SetAppScheme():this(null){}
        public SetAppScheme(Messenger doc):base(doc){ }
        protected override void SetData(params object[] args) {}

        public override void ExecutionBody()
        {
            Settings__StudioWindow.Instance.ColorScheme = _scheme;
        }
    }

    [CommandSettings("App_SetBlackScheme")]
    public class SetBlackScheme : SetAppScheme
    {
        public const string Key = "App_SetBlackScheme";

        public SetBlackScheme()
        {
            _scheme = ThemeColor.Black;
        }

        public SetBlackScheme(Messenger doc) : base(doc)
        {
            _scheme = ThemeColor.Black;
        }

        /// <summary>
        /// The clone keeps the same Document, so it targets the same messenger with the same
        /// scheme.
        /// </summary>
        public override object Clone()
        {
            return new SetBlackScheme(base.Document);
        }
    }

    [CommandSettings("App_SetBlueScheme")]
    public class SetBlueScheme : SetAppScheme
    {
        public const string Key = "App_SetBlueScheme";

        public SetBlueScheme()
        {
            _scheme = ThemeColor.Blue;
        }

        public SetBlueScheme(Messenger doc)
            : base(doc)
        {
            _scheme = ThemeColor.Blue;
        }

        public override object Clone()
        {
            return new SetBlueScheme(base.Document);
        }
    }

    [CommandSettings("App_SetSilverScheme")]
    public class SetSilverScheme : SetAppScheme
    {
        public const string Key = "App_SetSilverScheme";

        public SetSilverScheme()
        {
            _scheme = ThemeColor.Silver;
        }

        public SetSilverScheme(Messenger doc)
            : base(doc)
        {
            _scheme = ThemeColor.Silver;
        }

        public override object Clone()
        {
            return new SetSilverScheme(base.Document);
        }
    }

    [CommandSettings("PDOC_ShareDocument", true, true)]
    public class ShareDocumentCommand : DocCommand
    {
        public const string Key = "PDOC_ShareDocument";

        /// <summary>
        /// Marked as not changing the document, with no hourglass and no undo.
        /// </summary>
        public ShareDocumentCommand(PrismDocument document) : base(document)
        {
            this._isChangingDocument = false;
            base.ShowHourGlass = false;
            base.SupportUndo = false;
        }

        /// <summary>
        /// Narrows the base Document to PrismDocument; the as-cast yields null for any other
        /// document type.
        /// </summary>
        public PrismDocument Document
        {
            get
            {
                return base.Document as PrismDocument;
            }
        }
        
        protected override void BeforeExecution(ref bool continueExecution)
        {
            base.BeforeExecution(ref continueExecution);
        }

        public override void ExecutionBody()
        {  
        }
        
        public override object Clone()
        {  
            // Rebuilt from the same document, so the clone acts on that document.
            return new ShareDocumentCommand(base.Document as PrismDocument);
        }
    }

}
