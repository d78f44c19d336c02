using System;
using System.Collections;

using Prism.Libraries.QuestionComposition;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;

using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

namespace Prism.Libraries.QuestionComposition.Data.Parameterization
{
    /// <summary>
    /// Generic placeholder for Question Composition Assignable objects
    /// </summary>
    public class AssignablesPlaceholder : IAssignable, IValidatable
    {
        /// <summary>
        /// Character used in expressions to define placeholders
        /// </summary>
        public const char LinkStartChar = '@';

        /// <summary>
        /// Created lazily on first access through IAssignable.OwnerParameters, so it stays null for
        /// placeholders nobody asks about.
        /// </summary>
        private OwnerParameterReadOnlyCollection _owners;
        /// <summary>
        /// Null when no handler is subscribed; it is created on the first add and dropped once the
        /// last handler is removed.
        /// </summary>
        private WeakEvent<EventArgs> _onValidStateChangedEvent;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignablesPlaceholder"/> class.
        /// </summary>
        /// <param name="link">The link. If initial '@' is present then it is removed.</param>
        public AssignablesPlaceholder(string link)
        {
            // Rejects null and empty strings, so the link[0] read below always has a character to
            // read.
            PrismNullArgumentException.VerifyNotNullOrEmpty(link, "link");

            // Strips only one leading '@', so "@@x" is stored as "@x", and "@" alone is stored as
            // an empty link.
            if (link[0] == LinkStartChar)
                link = link.Substring(1);

            Link = link;
        }//AssignablesPlaceholder(string)

        /// <summary>
        /// Gets the link.
        /// </summary>
        public string Link { get; private set; }

        /// <summary>
        /// Returns a <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.
        /// </summary>
        /// <returns>A <see cref="T:System.String"></see> that represents the current <see cref="T:System.Object"></see>.</returns>
        public override string ToString()
        {
            // Puts the '@' back for display, so "@x" and "x" both show as "[@x]".
            return "[@" + Link + "]";
        }//ToString

        #region IValidatable members
        void IValidatable.Invalidate()
        {
        }//IValidatable::Invalidate

        /// <summary>
        /// A placeholder is always valid and Invalidate does nothing, so ValidStateChanged is never
        /// raised by this class.
        /// </summary>
        bool IValidatable.IsValid { get { return true; } }

        event EventHandler IValidatable.OnValidStateChanged
        {
            add
            {
                if (_onValidStateChangedEvent == null)
                {
                    _onValidStateChangedEvent = new WeakEvent<EventArgs>("ValidStateChanged");
                }//if

                _onValidStateChangedEvent.Add(value);
            }//add

            remove
            {
                if (_onValidStateChangedEvent == null)
                    return;

                _onValidStateChangedEvent.Remove(value);

                if (_onValidStateChangedEvent.IsEmpty)
                    _onValidStateChangedEvent = null;
            }//remove
        }//OnValidStateChanged

        #endregion //of IValidatable members

        #region IAssignable members
        ParameterValueTypes IAssignable.GetValueType()
        {
            // Reports every value type, because the placeholder can stand for any kind of value.
            return ParameterValueTypes.All;
        }//IAssignable::GetValueType


        OwnerParameterReadOnlyCollection IAssignable.OwnerParameters
        {
            get
            {
                if (_owners == null)
                {
                    _owners = new OwnerParameterReadOnlyCollection();
                }//if

                return _owners;
            }//get
        }//OwnerParameters


        string IAssignable.UniqueID
        {
            get { return Link; }
            // The setter changes Link without stripping a leading '@' and without checking for
            // null or empty text.
            set { Link = value; }
        }


        string IAssignable.Name
        {
            get { return Link; }
        }


        IAssignable IAssignable.DeepClone()
        {
            return new AssignablesPlaceholder(Link);
        }//IAssignable.DeepClone()

        /// <summary>
        /// keepID has no effect; the clone always keeps the same Link, which is also its id.
        /// </summary>
        IAssignable IAssignable.DeepClone(bool keepID)
        {
            return ((IAssignable)this).DeepClone();
        }//IAssignable::Clone

        #endregion //of IAssignable members

        #region IUalExpression members

        string IUalExpression.ToFlatExpression()
        {
            // Both expression forms quote the link in single quotes, with no escaping of quotes
            // inside it.
            return '\'' + Link + '\'';
        }//IUalExpression::ToFlatExpression

        string IUalExpression.ToExpression()
        {
            return '\'' + Link + '\'';
        }//IUalExpression::ToExpression()

        #endregion //of IUalExpression members

        #region ISerializable Members

        public string Serialize(Serialization.SerializationContext context, Serialization.SerializationType type)
        {
            return new Prism.Libraries.QuestionComposition.Serialization.AssignablesPlaceholderWriter().Write(this, context, type);
        }//Serialize

        public void Serialize(System.Xml.XmlTextWriter xtw, Serialization.SerializationContext context, Serialization.SerializationType type)
        {
            new Prism.Libraries.QuestionComposition.Serialization.AssignablesPlaceholderWriter().Write(this, xtw, context, type);
        }//Serialize

        /// <summary>
        /// The dictionary key is the Link, the same value as UniqueID, so changing UniqueID after
        /// the placeholder is added moves its key.
        /// </summary>
        object Prism.Runtime.Common.Collections.IDictionaryElement.Key
        {
            get { return this.Link; }
        }//Key

        #endregion
    }//class AssignablesPlaceholder








    /// <summary>
    /// Read only collection of owner parameters
    /// </summary>
    /// <remarks>
    /// Visibility of the members is user to make the class accessible only within QuestionComposition
    /// have not found a better way of doing this
    /// </remarks>
    public class OwnerParameterReadOnlyCollection : CollectionBase
    {
        /// <summary>
        /// The constructor and every mutator are internal, so only this assembly can change who
        /// owns a value.
        /// </summary>
        internal OwnerParameterReadOnlyCollection() { this.list = new ArrayList(); }

        internal void Add(Parameter parameter) { this.BAdd(parameter); }

        internal void Clear() { this.BClear(); }

        internal void Remove(Parameter parameter) { this.BRemove(parameter); }

        internal void RemoveAt(int index) { this.BRemoveAt(index); }

        /// <summary>
        /// Determines whether the specified object is in the list
        /// </summary>
        /// <param name="parameter">Object to check</param>
        /// <returns>True if the object is in the collection</returns>
        public bool Contains(Parameter parameter) { return BContains(parameter); }

        /// <summary>
        /// Retrieves index of an object in the collection 
        /// </summary>
        /// <param name="parameter">Object to retrieve index for</param>
        /// <returns>Index. -1 if object is not found</returns>
        public int IndexOf(Parameter parameter) { return BIndexOf(parameter); }

        /// <summary>
        /// Indexer and the only read point for elements in the collection
        /// </summary>
        public Parameter this[int index] { get { return BGetElementAt(index) as Parameter; } }
    }//class ParameterOwnerReadOnlyList
}//namespace Prism.Libraries.QuestionComposition.Data.Parameterization
