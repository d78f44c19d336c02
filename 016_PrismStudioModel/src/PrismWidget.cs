/*
 * Wraps a widget document and gives it a lazily created data model, an identity, a title, refresh
 * and context switching. The data model type comes from a WidgetDataModelAttribute on the concrete
 * widget class. Data models call SetInContext before reading, so the widget's page becomes the
 * current context. Refresh re-runs the element and then repaints the host window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

namespace Prism.StudioModel
{
    public class PrismWidget : ModelWrapBase<IWidget>
    {
        private WidgetDataModel _data;
        
        internal PrismWidget(IWidget widget)
            : base(widget)
        {
            if (!typeof(IWidget).IsAssignableFrom(widget.GetType()))
            {
                var ex = new TypeErrorException(string.Format("Expecting IWidget type, got {0}.", widget.GetType().ToString()));
                throw ex;
            }
        }

        private void CreateDataModel()
        {
            // Read from the runtime type without inheritance, so a class lacking its own attribute
            // gets no data model and Data stays null. The named type needs a public constructor
            // that takes this widget.
            var att = GetType().GetCustomAttributes(typeof(WidgetDataModelAttribute), false).OfType<WidgetDataModelAttribute>().FirstOrDefault();
            if (att == null)
                return; // there's no data model
            
            _data = (WidgetDataModel)Activator.CreateInstance(att.Type, new object[] { this });
        }

        public WidgetDataModel Data
        {
            get
            {
                // Created on first access and then cached for later calls.
                if (_data == null)
                    CreateDataModel();
                
                return _data;
            }
        }

        public string ID
        {
            get
            {
                VerifyNotDisposed();
                return UnderlyingModel.DID;
            }
        }

        public string Title
        {
            get
            {
                VerifyNotDisposed();
                return UnderlyingModel.Title;
            }
        }

        internal void SetInContext()
        {
            // Casts the wrapped widget to ElementDocument; a widget not placed on a page is left
            // as is.
            var page = ((ElementDocument)UnderlyingModel).ParentPage;
            if (page == null)
                return;

            var cp = page.ParentPrismDocument;
            // Skips the command when this page is already the only context document.
            if (cp.ContextDocuments.Count == 1 && cp.ContextDocuments[0] == page)
                return;

            SetChildrenInContextCommand.Execute(page);

        }
        
        public void Refresh()
        {
            VerifyNotDisposed();

            UnderlyingModel.CreateContextCommand("IntelliApp_RefreshElement").Execute();
            UpdateUI();            
        }

        internal override void UpdateUI()
        {
            VerifyNotDisposed();

            UnderlyingModel.CreateContextCommand("Element_Refresh").Execute();

            Form mainWin = (Form)UnderlyingModel.GetEnvironment().GetEnvironmentWindow();
            mainWin.Refresh();
            // DoEvents pumps pending window messages so the repaint happens before returning.
            Application.DoEvents();
        }
    }
}
