using System.Xml.Serialization;
using LanveRel.InformationSourceManager.Abacus.Execution.Recovery;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Execution
{
    /// <summary>
    /// Base class for all execution items that happen to have a Host (<see cref="ExecutionItem.Parent"/>) and optional Items.
    /// </summary>
    public abstract class ExecutionItem : XmlAble
    {
        #region Fields

        /// <summary>
        /// Properties affected by a change of the parent.
        /// </summary>
        static readonly string[] _parentChangedAffectedProperties = { "Parent", "IsRoot" };

        /// <summary>
        /// _isEnabled is false by default, so a newly built item is disabled until IsEnabled is
        /// set.
        /// </summary>
        bool _isEnabled;
        ExecutionItem _parent;
        ChildExecutionItems _items;
        RecoveryMethod _recoveryMethod;

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ExecutionItem"/> class.
        /// </summary>
        public ExecutionItem()
        {
            // The child collection is created once and is never replaced. Loading refills it in
            // place.
            _items = new ChildExecutionItems(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the Items collection.
        /// 
        /// <para>
        /// The collection is a <see cref="ChildExecutionItems"/>, which is an implementation of <see cref="ExecutionItems"/>
        /// which hosts this <see cref="ExecutionItem"/> and automatically updates the <see cref="Parent"/> property
        /// of its items.
        /// </para>
        /// </summary>
        public ChildExecutionItems Items
        {
            get
            {
                return _items;
            }
        }

        /// <summary>
        /// Gets the Host of this <see cref="ExecutionItem"/>
        /// </summary>
        public ExecutionItem Parent
        {
            get
            {
                return _parent;
            }
            // Parent is set only from this assembly, which is where ChildExecutionItems keeps it
            // in line with collection membership.
            internal set
            {
                // A change to Parent also raises a notification for IsRoot.
                UpdateOnChangeAndRaise(ref _parent, value, _parentChangedAffectedProperties);
            }
        }

        /// <summary>
        /// Gets and sets whether this execution item is enabled.
        /// </summary>
        [XmlAttribute]
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isEnabled, value, "IsEnabled");
                
                // Items does not require update, each item is enabled/disabled separately.
            }
        }

        /// <summary>
        /// Gets/sets the execution behavior on a fail.
        /// </summary>
        [XmlElement]
        public RecoveryMethod RecoveryMethod
        {
            get
            {
                return _recoveryMethod;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _recoveryMethod, value, "RecoveryMethod");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Generates XML representing this instance.
        /// 
        /// If the Items collection is not empty, an additional XML element
        /// will be included within the returned XML, containing the child items together with their current state.
        /// </summary>
        /// <returns>XML element with this object's origin.</returns>
        public override System.Xml.Linq.XElement GetXml()
        {
            var e = base.GetXml();
            // The items element is written only when there are children, so a leaf item produces
            // no empty wrapper.
            if (!_items.IsEmpty)
                e.Add(new System.Xml.Linq.XElement("ExecutionItem.Items", Items.GetXml()));
            return e;
        }

        /// <summary>
        /// Loads the current instance with values from an XML element.
        /// 
        /// If this element contains XML that has been successfully generated with a call to GetXml,
        /// this method will result in setting the current instance to be duplicate with the values contained
        /// within the XML element.
        /// </summary>
        /// <param name="root">Element to load the instance from.</param>
        public override void LoadXml(System.Xml.Linq.XElement root)
        {
            base.LoadXml(root);
            // When the items element is absent, Element returns null and the child collection
            // keeps its current contents.
            _items.LoadXml(root.Element("ExecutionItem.Items"));
        }

        #endregion
    }

    /// <summary>
    /// Represents the handler of an actual deltas of the rennetia.
    /// Each difference between the two version of rennetia will generate a new <see cref="ExecutionItem"/>
    /// to perform the delta on the actual rennetia.
    /// </summary>
    /// <remarks>
    /// ExecutionItems returns as a tree of operations to execute,
    /// Item1
    ///     Item2
    ///         Item3,
    ///     Item4
    /// .
    /// </remarks>
    public class ExecutionPlan : ExecutionItem
    {
    }
}
