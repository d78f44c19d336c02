/*
 * This part of ActionBase owns the action's parameter set and the notifications raised when
 * parameter values are added or removed. Value changes come in through the two Trigger methods.
 * Each first calls Refresh, so Enabled follows the validity of the parameters, and then raises its
 * weak event. Each event creates its WeakEvent on the first subscription and sets it back to null
 * when the last handler leaves, so a null field means nobody is listening. The parameter
 * collection itself is assigned in the other part of the class, either from declared attributes or
 * from XML.
 */
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.Base.Exceptions;
using System.Collections.Generic;
using System.ComponentModel;

namespace LanveRel.IntelliAppServices.Actions
{
    public abstract partial class ActionBase : IIntelliParameterized
    {
        WeakEvent<IntelliParameterEventArgs> _parameterValueAdded;
        WeakEvent<IntelliParameterEventArgs> _parameterValueRemoved;
        /// <summary>
        /// Null handlers are ignored, and removing a handler that was never added does nothing.
        /// </summary>
        public event IntelliParameterEventHandler ParameterValueAdded
        {
            add {
                if (value == null) return;
                if (_parameterValueAdded == null)
                    _parameterValueAdded = new WeakEvent<IntelliParameterEventArgs>("parameterValueAdded");
                _parameterValueAdded.Add(value);
            }
            remove {
                if (_parameterValueAdded == null || value == null)
                    return;
                _parameterValueAdded.Remove(value);
                if (_parameterValueAdded.IsEmpty)
                    _parameterValueAdded = null;
            }
        }

        public event IntelliParameterEventHandler ParameterValueRemoved
        {
            add {
                if (value == null) return;
                if (_parameterValueRemoved == null)
                    _parameterValueRemoved = new WeakEvent<IntelliParameterEventArgs>("parameterValueAdded");
                _parameterValueRemoved.Add(value);
            }
            remove {
                if (_parameterValueRemoved == null || value == null)
                    return;
                _parameterValueRemoved.Remove(value);
                if (_parameterValueRemoved.IsEmpty)
                    _parameterValueRemoved = null;
            }
        }




        /// <summary>
        /// By default a value is accepted when IntelliParameter's type check accepts it for this
        /// parameter; overrides can add action-specific rules.
        /// </summary>
        public virtual IntelliValidationResult ValidateAssignment(IntelliParameter param, IntelliValue o)
        {
            return IntelliParameter.IsValidIntelliValueType(param, o);
        }




        /// <summary>
        /// Built from DeclareParameter attributes in SetAttachedAttributes, and replaced by the
        /// embedded collection when CreateAction finds one in the XML.
        /// </summary>
        ReadOnlyIntelliParameters _parameters;
        bool _isUpdatingPrms;

        /// <summary>
        /// False both when no collection exists and when it holds no parameters.
        /// </summary>
        public bool HasParameters
        {
            get
            {
                return _parameters != null && !_parameters.IsEmpty;
            }
        }
        public IIntelliParameters Parameters
        {
            get
            {
                return _parameters;
            }
        }
        public bool IsUpdatingParameters
        {
            get
            {
                return _isUpdatingPrms;
            }
        }

        private bool _isDeserializing;

        /// <summary>
        /// With silent set, listeners are not told, but Refresh still runs, so Enabled stays in
        /// step with the remaining values.
        /// </summary>
        public virtual void TriggerParameterValueRemoved(IntelliParameter param, IntelliValues values, bool silent)
        {
            Refresh();
            if (!silent && _parameterValueRemoved != null)
            {
                _parameterValueRemoved.Raise(this, new IntelliParameterEventArgs(param, values));
            }
        }
        /// <summary>
        /// Refresh runs before the event, so handlers already see the updated Enabled state.
        /// </summary>
        public virtual void TriggerParameterValueAdded(IntelliParameter param, IntelliValues values)
        {
            Refresh();
            if (_parameterValueAdded != null)
            {
                _parameterValueAdded.Raise(this, new IntelliParameterEventArgs(param, values));
            }
        }


        /// <summary>
        /// An action without parameters is always enabled; otherwise Enabled mirrors
        /// Parameters.IsValid, e.g. one required parameter left empty makes IsValid false and
        /// disables the action.
        /// </summary>
        public virtual void Refresh()
        {
            var state = true;
            if (HasParameters)
            {
                state = Parameters.IsValid;
            }
            Enabled = state;
        }

        /// <summary>
        /// Returns the DID of the root analytical panel found from the host's container, or null
        /// when there is no such panel.
        /// </summary>
        public string SheedId
        {
            get
            {
                var analyticalPanel = IntelliDataExtractor.GetRootAnalyticalPanel(Host.Container);
                if (analyticalPanel == null)
                    return null;
                return analyticalPanel.DID;
            }
        }
    }
}
