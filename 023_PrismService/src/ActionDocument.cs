/*
 * Hosts an ActionBase in a widget document and keeps the two linked. Assigning Action detaches the
 * old action by clearing its Host and unhooking its parameter events, then attaches the new one
 * and refreshes it. A parameter value being added to or removed from the attached action marks the
 * document dirty. Reparenting and Refresh re-run the action's Refresh. IsEnabled passes through to
 * the action, reads false when none is set and ignores writes in that case.
 */
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Actions;
using Prism.Runtime.AES.Documents;
using System.Dynamic;

namespace Prism.Service
{
    /// <summary>
    /// Represents a button.
    /// </summary>
    public class ActionDocument : WidgetDocumentX, IActionHost
    {
        #region Fields
        /// <summary>
        /// Null until Action is assigned; every member that uses it checks for null first.
        /// </summary>
        private ActionBase _action;
        #endregion Fields
        #region Constructors

        public ActionDocument(IContext parent)
            : this(string.Empty, parent)
        {
        }

        public ActionDocument(string title, IContext parent)
            : base(title, parent)
        {
        }
        #endregion Constructors
        public ActionDocument(IContext parent, string DID)
            :base(parent, DID)
        {
        }
        
        public override void SetParent(ContextDocument parent)
        {
            // The base call runs before the refresh, so the document already has its new parent
            // when the action refreshes.
            base.SetParent(parent);
            if (this.Action != null)
            {
                this.Action.Refresh();
            }
        }

        #region Properties
        public LanveRel.IntelliAppServices.IAnalyticalPanel Container
        {
            // The as-cast yields null when the parent is not an IAnalyticalPanel.
            get { return this.Parent as LanveRel.IntelliAppServices.IAnalyticalPanel; }
        }
        public ActionBase Action
        {
            get { return _action; }
            set
            {
                // Unhooking matters because an old action left subscribed would keep marking this
                // document dirty.
                if (_action != null)
                {
                    // clear reference
                    _action.Host = null;
                    _action.ParameterValueAdded -= HandleActionParameterChanged;
                    _action.ParameterValueRemoved -= HandleActionParameterChanged;
                }

                // Reassigning the same instance detaches and then reattaches it, so it ends with
                // exactly one subscription of each handler.
                _action = value;

                if (_action != null)
                {
                    // set reference
                    _action.Host = this;
                    _action.ParameterValueAdded += HandleActionParameterChanged;
                    _action.ParameterValueRemoved += HandleActionParameterChanged;
                    _action.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the Action associated with this button instance is enabled or disabled.
        /// </summary>
        public bool IsEnabled
        {
            get
            {
                if (_action == null) return false;
                return _action.Enabled;
            }
            set
            {
                if (_action == null) return;
                _action.Enabled = value;
            }
        }
        #endregion Properties
        #region Methods
        public void Refresh()
        {
            if (_action == null) return;

            _action.Refresh();
        }
        #endregion Methods
        #region Event Handlers
        /// <summary>
        /// Both ParameterValueAdded and ParameterValueRemoved route here, so any parameter change
        /// flags the document dirty.
        /// </summary>
        private void HandleActionParameterChanged(IIntelliParameterized sender, IntelliParameterEventArgs e)
        {
            // QC-6107: rules may not act properly for QC DB buttons.
            this.IsDirty = true;
        }
        #endregion Event Handlers
    }
}
