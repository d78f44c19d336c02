using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.Base.Exceptions;

using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Data.Sets
{
    /// <summary>
    /// Wraps an IVariable as a set parameter. Assigning or unassigning passes the value on to the
    /// variable, and append, insert and remove are refused.
    /// </summary>
    public class SetParameter : Parameter
    {
        /// <summary>
        /// The variable which we wrap as a parameter
        /// </summary>
        protected IVariable oVariable;

        /// <summary>
        /// The assignables we manage...usually only one
        /// </summary>
        protected AssignableCollection assignableItems;

        /// <summary>
        /// Constructs a parameter with a Variable
        /// </summary>
        /// <param name="owner">The parent of this parameter</param>
        /// <param name="var">The variable managed by this parameter</param>
        internal SetParameter(ISet owner, IVariable var)
            : base(owner, var.Caption, var.GetValueType(), false)
        {
            this.oVariable = var;
            this.assignableItems = new AssignableCollection();
            // Assignment only happens when the variable already holds a value, so a new variable
            // with no value starts unassigned.
            if (var.Value != null)
                Assign(var);
        }

        /// <summary>
        /// Constructs a parameter with a Variable
        /// </summary>
        /// <param name="owner">The parent of this parameter</param>
        /// <param name="var">The variable managed by this parameter</param>
        /// <param name="tag">The tag of this parameter</param>
        internal SetParameter(ISet owner, IVariable var, object tag)
            : base(owner, var.Caption, var.GetValueType(), false)
        {
            // Tag is set before Assign runs, so event handlers that fire during assignment already
            // see it.
            Tag = tag;
            this.oVariable = var;
            this.assignableItems = new AssignableCollection();
            if (var.Value != null)
                Assign(var);
        }
        /// <summary>
        /// Gets the assignable items
        /// </summary>
        public AssignableCollection AssignableItems
        {
            get {
                return assignableItems;
            }
        }
        /// <summary>
        /// Gets the key assigned to this parameter
        /// </summary>
        public string InputWidgetKey
        {
            get { return oVariable.InputWidgetKey; }
        }
        /// <summary>
        /// Gets the variable that is managed by this parameter
        /// </summary>
        public IVariable Variable
        {
            get { return oVariable; }
        }
        /// <summary>
        /// Gets a value indicating  if the parameter has been
        /// assigned an input
        /// </summary>
        public bool IsWidgetAssigned
        {
            get { return oVariable.HasInputWidget; }
        }

        /// <summary>
        /// Assigns an input widget from a data source
        /// to this parameter.
        /// </summary>
        /// <param name="key">The datasource SID</param>
        public void AssignWidget(string key)
        {
            // A null key is refused. To clear the widget, call UnassignWidget, which sets the key
            // to null.
            if (key == null) throw new NullReferenceException("Non null key!");
            oVariable.InputWidgetKey = key;
        }
        /// <summary>
        /// Unassigns a widget from this parameter
        /// </summary>
        public void UnassignWidget()
        {
            oVariable.InputWidgetKey = null;
        }
        /// <summary>
        /// An internal function used by the variable parametrized
        /// functions. It fundamentally is an assignment that makes 
        /// sure that the assignables passed are wrapped appropriately 
        /// if they are set members
        /// </summary>
        /// <param name="e">The assignables to set/wrap</param>
        public void AssignAndWrap(IAssignableEnumerator e)
        {
            if (this.Variable is SlicerVariable)
            {
                // A single slicer is assigned as it is. Anything else is wrapped in a new
                // MemberSlicer, whose first parameter takes the items.
                if (e.Count == 1 && e[0] is ISlicer)
                {
                    Assign(e[0]);
                    return;
                }
                MemberSlicer mslicer =  new MemberSlicer();
                mslicer.Parameters[0].Assign(e);
                this.Assign(mslicer);
                return;
            }
            else if (this.Variable is MeasureVariable)
            {
                // Measure and member variables take the items unwrapped. Any other variable type
                // leaves the parameter unchanged.
                Assign(e);
                return;
            }
            else if (this.Variable is MemberVariable)
            {
                Assign(e);
                return;
            }
        }
        /// <summary>
        /// Determines if this parameter is assigned. If the Variable has a 
        /// widget where value exists, then the primary value assigned to this 
        /// parameter will be the value of the widget's datasource Key.
        /// </summary>
        public override bool IsAssigned
        {
            get
            {
                if (base.IsAssigned) return true;
                // A widget counts as an assignment even when no value has been assigned.
                return oVariable.HasInputWidget;
            }
        }
        /// <summary>
        /// Gets the key of the item assigned to this parameter
        /// </summary>
        public object Key
        {
            get { return oVariable.Key; }
        }
        #region Event handler functions
        internal override void RaiseOnParameterAssignedEvent()
        {
            base.RaiseOnParameterAssignedEvent();
            // The base event is raised first, then the assigned value is passed to the variable so
            // the two stay in step.
            this.oVariable.SetValue(this.Value.AsIAssignable);
        }
        internal override void RaiseOnParameterValueAppendedToEvent(int index, Array assignables)
        {
            // A set parameter takes only whole assignments, so partial edits throw.
            throw new ParameterAssignmentException("Cannot use append to ParameterSet");
        }
        internal override void RaiseOnParameterUnassignedEvent()
        {
            base.RaiseOnParameterUnassignedEvent();
            this.oVariable.ClearValue();
        }
       
        internal override void RaiseOnParameterValueInsertedToEvent(int index, Array assignables)
        {
            throw new ParameterAssignmentException("Cannot use insert to ParameterSet");
        }
        
        internal override void RaiseOnParameterValueRemovedFromEvent(int index, Array assignables)
        {
            throw new ParameterAssignmentException("cannot use remove from ParameterSet");
        }
        #endregion
    }
}
