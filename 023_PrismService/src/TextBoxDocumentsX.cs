/*
 * Defines widget documents for single-value input boxes. A shared base adds only constructors, and
 * numeric and string variants derive from it. Each variant names its selection panel type through
 * the SelectionPanel attribute and exposes that panel by casting Data.SelectionPanel. Every class
 * offers a title constructor, a parent-only constructor that defaults the title, and one that
 * passes DID to the base.
 */
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data;

namespace Prism.Service
{
    #region TextBoxDocument
    /// <summary>
    /// Defines a base document that stores selection information about a datapoint.
    /// </summary>
    public class TextBoxDocumentBase : WidgetDocumentX
    {
        #region Constructors

        public TextBoxDocumentBase(string title, IContext parent)
            : base(title, parent)
        {
        }

        /// <summary>
        /// Chains to the title constructor with an empty title.
        /// </summary>
        public TextBoxDocumentBase(IContext parent)
            : this(string.Empty, parent)
        {
        }

        #endregion Constructors

        /// <summary>
        /// Passes DID to the base's (parent, DID) constructor instead of a title.
        /// </summary>
        public TextBoxDocumentBase(IContext parent, string DID)
            :base(parent, DID)
        {
        }
    }
    #endregion TextBoxDocument

    #region NumericBoxDocument
    /// <summary>
    /// Represents a question of type double.
    /// </summary>
    [SelectionPanel(typeof(NumericSelectionPanel))]
    public class NumericBoxDocument : TextBoxDocumentBase
    {
        #region Constructors
        public NumericBoxDocument(string title, IContext parent)
            : base(title, parent)
        {
        }

        public NumericBoxDocument(IContext parent)
            : this(string.Empty, parent)
        {
        }

        #endregion Constructors

        public NumericBoxDocument(IContext parent, string DID)
            :base(parent, DID)
        {

        }

        #region Properties
        public NumericSelectionPanel SelectionPanel
        {
            // A direct cast, so a selection panel of any other type throws InvalidCastException
            // rather than returning null.
            get { return (NumericSelectionPanel)this.Data.SelectionPanel; }
        }
        #endregion Properties
    }
    #endregion NumericBoxDocument

    #region StringBoxDocument
    /// <summary>
    /// Represents a question of type string.
    /// </summary>
    [SelectionPanel(typeof(TextSelectionPanel))]
    public class StringBoxDocument : TextBoxDocumentBase
    {
        #region Constructors

        public StringBoxDocument(string title, IContext parent)
            : base(title, parent)
        { }

        public StringBoxDocument(IContext parent)
            : this(string.Empty, parent)
        { }
        #endregion Constructors
        public StringBoxDocument(IContext parent, string DID)
            :base(parent, DID)
        {
        }
        #region Properties
        public TextSelectionPanel SelectionPanel
        {
            // Same direct cast as the numeric variant, expecting the TextSelectionPanel named in
            // the attribute.
            get { return (TextSelectionPanel)this.Data.SelectionPanel; }
        }
        #endregion Properties
    }
    #endregion StringBoxDocument
}
