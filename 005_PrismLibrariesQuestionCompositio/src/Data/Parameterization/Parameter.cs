using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    /// <summary>
    /// A named slot on an IParameterized owner that accepts values of one ParameterValueTypes kind,
    /// either one value or several, with an optional default. Its Name is the dictionary key, so
    /// names must be unique within one owner's collection.
    /// </summary>
    public class Parameter
        : Runtime.Common.Collections.IDictionaryElement,
          ISerializable
    {
        /// <summary>
        /// The value kinds of a parameter under the names that the count editors compare with.
        /// </summary>
        public static class DependencyWrapperValueType
        {
            public const ParameterValueTypes Integer = ParameterValueTypes.Number;
        }

        #region --> Private Member Declarations ...........................................

        private string name;
        private bool isMultiValue;
        private bool isAssigned;
        private ParameterValueTypes valueType;
        private IParameterized owner;
        private ParameterValue value;
        private IAssignable defaultValue;
        private object tag;

        #endregion


        #region --> Constructor ...........................................................

        /// <summary>
        /// Creates a single-value parameter with no default value.
        /// </summary>
        internal Parameter(IParameterized owner, string name, ParameterValueTypes valueType)
            : this(owner, name, valueType, false)
        { }

        /// <summary>
        /// Creates a parameter with no default value.
        /// </summary>
        internal Parameter(IParameterized owner,
                           string name,
                           ParameterValueTypes valueType,
                           bool isMultiValue)
            : this(owner, name, valueType, isMultiValue, null)
        { }

        /// <summary>
        /// Starts unassigned. The Value object is created once here and kept for the parameter's
        /// whole life; assigning and unassigning change its contents but never replace it.
        /// </summary>
        internal Parameter(IParameterized owner,
                           string name, 
                           ParameterValueTypes valueType, 
                           bool isMultiValue, 
                           IAssignable defaultValue)
        {
            this.owner = owner;
            this.name = name;
            this.valueType = valueType;
            this.isMultiValue = isMultiValue;
            this.defaultValue = defaultValue;

            this.isAssigned = false;

            // The ParameterValue is handed this parameter, so it can report back through
            // SetAssignState and the Raise methods.
            this.value = new ParameterValue(this);
        }

        #endregion


        #region --> Internal Methods ......................................................

        /// <summary>
        /// The only place where the assigned flag changes. Passing true always raises
        /// OnParameterAssigned and invalidates the owner, even when the parameter was already
        /// assigned, so each reassignment is reported again. Passing false acts only on a real
        /// change from assigned to unassigned, so repeated Unassign calls raise no duplicate
        /// events.
        /// </summary>
        internal void SetAssignState(bool isAssigned)
        {
            if (isAssigned)
            {
                // The flag is set before the event is raised, so handlers already see IsAssigned
                // as true.
                this.isAssigned = true;
                this.RaiseOnParameterAssignedEvent();
                // Owner.Invalidate runs after the handlers. Owner must not be null, or this throws
                // after the state has changed and the event has fired.
                this.Owner.Invalidate();
            }
            else
                if (!isAssigned)
                    if (this.isAssigned)
                    {
                        this.isAssigned = false;
                        this.RaiseOnParameterUnassignedEvent();
                        this.Owner.Invalidate();
                    }
        }

        #endregion


        #region --> On Event Methods ......................................................

        /// <summary>
        /// Subscribers are held through WeakEvent, so a listener that registers here is not kept
        /// alive by this parameter alone.
        /// </summary>
        private WeakEvent<ParameterAssignmentEventArgs> OnParameterAssignedEvent = new WeakEvent<ParameterAssignmentEventArgs>("OnParameterAssigned");

        internal virtual void RaiseOnParameterAssignedEvent()
        {
            // The event args carry the live Value object, not a snapshot, so handlers that read it
            // later see any changes made afterwards.
            this.OnParameterAssignedEvent.Raise(this, new ParameterAssignmentEventArgs(this.owner, this, this.value));
        }

        private WeakEvent<ParameterEventArgs> OnParameterUnassignedEvent = new WeakEvent<ParameterEventArgs>("OnParameterUnassigned");

        internal virtual void RaiseOnParameterUnassignedEvent()
        {
            this.OnParameterUnassignedEvent.Raise(this, new ParameterEventArgs(this.owner, this));
        }

        private WeakEvent<ParameterValueModifiedEventArgs> OnParameterValueInsertedToEvent = new WeakEvent<ParameterValueModifiedEventArgs>("OnParameterValueInsertedTo");
        
        /// <summary>
        /// index is the position of the change within the value, and assignables are the items
        /// inserted there. The same shape is used for removals and appends below.
        /// </summary>
        internal virtual void RaiseOnParameterValueInsertedToEvent(int index, System.Array assignables)
        {
            this.OnParameterValueInsertedToEvent.Raise(this, new ParameterValueModifiedEventArgs(this.Owner, this, this.Value, index, assignables));
        }

        private WeakEvent<ParameterValueModifiedEventArgs> OnParameterValueRemovedFromEvent = new WeakEvent<ParameterValueModifiedEventArgs>("OnParameterValueRemovedFrom");

        internal virtual void RaiseOnParameterValueRemovedFromEvent(int index, System.Array assignables)
        {
            this.OnParameterValueRemovedFromEvent.Raise(this, new ParameterValueModifiedEventArgs(this.Owner, this, this.Value, index, assignables));
        }

        private WeakEvent<ParameterValueModifiedEventArgs> OnParameterValueAppendedToEvent = new WeakEvent<ParameterValueModifiedEventArgs>("OnParameterValueAppendedTo");

        internal virtual void RaiseOnParameterValueAppendedToEvent(int index, System.Array assignables)
        {
            this.OnParameterValueAppendedToEvent.Raise(this, new ParameterValueModifiedEventArgs(this.Owner, this, this.Value, index, assignables));
        }

        #endregion


        #region --> Public Properties .....................................................

        /// <summary>
        /// Gets the name of the Parameter
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets value indicating whether Multiple selections
        /// are allowed in this Parameter or not
        /// </summary>
        public bool IsMultiValue
        {
            get { return this.isMultiValue; }
        }

        /// <summary>
        /// Gets the Owner of the Parameter
        /// </summary>
        public IParameterized Owner
        {
            get { return this.owner; }
        }

        /// <summary>
        /// Gets the type of assignments accepted by this Parameter
        /// </summary>
        public ParameterValueTypes ValueType
        {
            get { return this.valueType; }
        }

        /// <summary>
        /// Gets a bool value indicating whether
        /// the Parameter is assigned or not
        /// </summary>
        public virtual bool IsAssigned
        {
            get { return this.isAssigned; }
        }

        /// <summary>
        /// Gets default value of the Parameter
        /// </summary>
        public IAssignable DefaultValue
        {
            get { return this.defaultValue; }
        }

        /// <summary>
        /// Gets the Value of the Parameter
        /// </summary>
        public ParameterValue Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Gets or sets the Tag property of the Parameter.
        /// Tag is an object which can be used by modules to
        /// use a Parameter in the way they deem fit
        /// </summary>
        public object Tag
        {
            get { return this.tag; }
            set { this.tag = value; }
        }

        #endregion


        #region --> Public Methods ........................................................

        /// <summary>
        /// Assigns a sequence of IAssignable objects to this instance of Parameter
        /// </summary>
        /// <param name="value">A sequence of IAssignable objects</param>
        public void Assign(IEnumerable<IAssignable> value)
        {
            // Throws on a null sequence; an empty sequence is accepted.
            if (value == null)
                throw new ArgumentNullException("value");

            AssignableCollection assignableCollection = new AssignableCollection();

            // The sequence is copied to an array once, so a lazy sequence is enumerated a single
            // time before the collection is built.
            foreach (IAssignable assignable in value.ToArray())
                assignableCollection.Add(assignable);

            this.Assign(assignableCollection);
        }

        /// <summary>
        /// Assigns an array of IAssignable objects to this instance of Parameter
        /// </summary>
        /// <param name="value">An array of IAssignable objects</param>
        public void Assign(params IAssignable[] value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            AssignableCollection assignableCollection = new AssignableCollection(value.Length);

            for (int i = 0; i < value.Length; i++)
                assignableCollection.Add(value[i]);

            this.Assign(assignableCollection);
        }

        /// <summary>
        /// Assigns an IAssignableEnumerator to this instance of Parameter
        /// </summary>
        /// <param name="value">An IAssignableEnumerator</param>
        public void Assign(IAssignableEnumerator value)
        {
            if (value == null)
                throw new ArgumentNullException("value");

            // Hands the values straight to the ParameterValue. The assigned state and its events
            // are driven from that call, not from this method. Plain values carry no wrappers,
            // so any wrappers from an earlier assignment are cleared first.
            this.Value.Wrappers.Clear();
            this.value.AssignX(value);
        }

        /// <summary>
        /// Assigns an array of IAssignableWrapper objects to this instance of
        /// Parameter
        /// </summary>
        /// <param name="wrappers">An array of IAssignableWrapper objects</param>
        public void AssignWrappers(params IAssignableWrapper[] wrappers)
        {
            // Each wrapper overload copies its input into an AssignableWrapperCollection and then
            // goes through the collection overload, so there is one assignment path for wrappers.
            if (wrappers == null)
                throw new ArgumentNullException("wrappers");

            int i;
            AssignableWrapperCollection finalWrappers = new AssignableWrapperCollection(wrappers.Length);

            for (i = 0; i < wrappers.Length; i++)
                finalWrappers.Add(wrappers[i]);

            this.AssignWrappers(finalWrappers);
        }

        /// <summary>
        /// Assigns an IAssignableWrapperEnumerator to this instance of
        /// Parameter
        /// </summary>
        /// <param name="wrappers">An IAssignableWrapperEnumerator</param>
        public void AssignWrappers(IAssignableWrapperEnumerator wrappers)
        {
            if (wrappers == null)
                throw new ArgumentNullException("wrappers");

            int i;
            AssignableWrapperCollection finalWrappers = new AssignableWrapperCollection(wrappers.Count);

            for (i = 0; i < wrappers.Count; i++)
                finalWrappers.Add(wrappers[i]);

            this.AssignWrappers(finalWrappers);
        }

        /// <summary>
        /// Assigns an AssignableWrapperCollection to this instance of
        /// Parameter
        /// </summary>
        /// <param name="wrappers">An AssignableWrapperCollection</param>
        public void AssignWrappers(AssignableWrapperCollection wrappers)
        {
            if (wrappers == null)
                throw new ArgumentNullException("wrappers");

            // The old wrappers are cleared first, so Value.Wrappers holds only this assignment's
            // wrappers. If a wrapper is null, the loop below throws with Wrappers only partly
            // filled.
            this.Value.Wrappers.Clear();
            AssignableCollection wrapedAssignables = new AssignableCollection(wrappers.Count);

            for (int i = 0; i < wrappers.Count; i++)
            {
                this.Value.Wrappers.Add(wrappers[i]);
                // The wrappers and the assignables they hold are added in step, so
                // Value.Wrappers[i] always matches item i of the assigned values.
                wrapedAssignables.Add(wrappers[i].Assignable);
            }

            this.value.AssignX(wrapedAssignables);
        }

        /// <summary>
        /// Clears off the assignment from the Parameter
        /// </summary>
        public void Unassign()
        {
            // Clears the wrappers and the values before the state flips, so unassigned handlers
            // see an empty Value.
            this.Value.Wrappers.Clear();
            this.value.Clear();
            this.SetAssignState(false);
        }

        #endregion


        #region --> Public Events .........................................................

        public event ParameterAssignmentEventHandler OnParameterAssigned
        {
            add { this.OnParameterAssignedEvent.Add(value); }
            remove { this.OnParameterAssignedEvent.Remove(value); }
        }

        public event ParameterEventHandler OnParameterUnassigned
        {
            add { this.OnParameterUnassignedEvent.Add(value); }
            remove { this.OnParameterUnassignedEvent.Remove(value); }
        }

        public event ParameterValueModifiedEventHandler OnParameterValueInsertedTo
        {
            add { this.OnParameterValueInsertedToEvent.Add(value); }
            remove { this.OnParameterValueInsertedToEvent.Remove(value); }
        }

        public event ParameterValueModifiedEventHandler OnParameterValueRemovedFrom
        {
            add { this.OnParameterValueRemovedFromEvent.Add(value); }
            remove { this.OnParameterValueRemovedFromEvent.Remove(value); }
        }

        public event ParameterValueModifiedEventHandler OnParameterValueAppendedTo
        {
            add { this.OnParameterValueAppendedToEvent.Add(value); }
            remove { this.OnParameterValueAppendedToEvent.Remove(value); }
        }

        #endregion

        #region IDictionaryElement Members

        /// <summary>
        /// Keyed by Name, which lookup collections use for by-name access.
        /// </summary>
        object Runtime.Common.Collections.IDictionaryElement.Key
        {
            get { return this.Name; }
        }

        #endregion

        #region ISerializable Members

        public string Serialize(SerializationContext context, SerializationType type)
        {
           throw new NotImplementedException("");
        }

        public void Serialize(XmlTextWriter xtw, SerializationContext context, SerializationType type)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
