/*
 * A sheet document for service use that keeps the base SheetDocument state but turns off its
 * interactive side. The command, context, theme, sizing, context-update and view or listener
 * unregistration overrides are all empty. Its only active behaviour is InitPage, which registers
 * the document with the environment's RDT. ServiceSheetDocumentReader creates instances of it
 * while reading a Sheet element.
 */
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.AES.Views;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.InformationSharing.Views;
using LanveRel.IntelliAppServices.Data.Panels;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;

using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Resources;

namespace Prism.Service
{
    public class ServiceSheetDocument : SheetDocument
    {
        public ServiceSheetDocument(PrismDocument psm, string did)
            : base(psm, did)
        {

        }


        protected override void OnContextDocumentContructed()
        {
        }

        protected override void InitPage()
        {
            // The base InitPage is not called, so adding the document to RDT is all the page
            // initialization this type performs.
            _env.RDT.AddDocument(this);
        }

        /// <summary>
        /// Context updates are ignored, and the values array is never read.
        /// </summary>
        public override void UpdateContext(string[] values)
        {

        }

        protected override void UpdateMISCSHEETCommands()
        {

        }

        protected override void UpdateSizingCommands()
        {

        }

        public override void UnregisterAllViews()
        {
        }

        /// <summary>
        /// Listener and view unregistration calls are accepted and do nothing, so callers can make
        /// them without effect.
        /// </summary>
        public override void UnRegisterListener(IDocumentListener docListener)
        {

        }

        public override void UnRegisterView(IView view)
        {

        }

        protected override void InitializeCommandListeners()
        {

        }

        protected override void InitializeContextCommands()
        {

        }

        protected override void InitializeCommands()
        {

        }

        protected override void InitSheetTheme()
        {

        }

        protected override void UpdateCommands()
        {

        }


    }
}
