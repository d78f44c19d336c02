using System;
using System.Collections.Generic;
using LanveRel.InformationSharing.Documents;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.AES.Serialization;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices.Serialization;
using LanveRel.IntelliAppServices.Collections;

namespace LanveRel.InformationSharing.Serialization.CopyData
{
    /// <summary>
    /// Instances of this class are used when copying and pasting elements between pages.
    /// </summary>
    public abstract class PageCopyData
    {
        #region Members

        /// <summary>
        /// The XML attribute name of the element with the page identifier.
        /// </summary>
        internal const string _PageIdAtt = "PID";

        /// <summary>
        /// The XML attribute name of the element with the count of the elements on the page.
        /// </summary>
        internal const string _ElementsCountAtt = "Count";

        /// <summary>
        /// Contains the identifier of the copied/cut document.
        /// </summary>
        private string _originPage;

        /// <summary>
        /// Maps the new element identifiers to the original places.
        /// </summary>
        private Dictionary<string, string> _newToOrigin;

        /// <summary>
        /// Maps the origin identifiers to the new places.
        /// </summary>
        private Dictionary<string, string> _originToNew;

        /// <summary>
        /// Contains the copied/cut document's elements.
        /// </summary>
        private List<ElementDocument> _elements;

        /// <summary>
        /// Maps element identifiers to elements.
        /// </summary>
        private Dictionary<string, ElementDocument> _elementMap;

        /// <summary>
        /// The environment in which the operation is being executed.
        /// </summary>
        private Prism.Runtime.AES.Host.Environment _env;

        /// <summary>
        /// Contains the mouse coordinate when the object is initialized.
        /// </summary>
        private Point _constructionMouseCoordinate;
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of this object type.
        /// </summary>
        /// <param name="pdoc">The page document that identifies 
        /// the page from which the copy data will be extracted.</param>
        public PageCopyData(PageDocument pdoc)
        {
            // Both the page and its environment are read from pdoc, so a null check has to come
            // before any member access.
            PrismNullArgumentException.VerifyNotNull(pdoc, "pdoc");

            // Save the mouse coordinate at the beginning of the construction.
            _constructionMouseCoordinate = Cursor.Position;

            // The environment is taken from the page itself, so copy data always runs in the same
            // environment as the origin page.
            _env = pdoc.GetEnvironment();
            _originPage = pdoc.DID;

            // All four collections are created empty here, so an instance with no elements is
            // valid and every loop over them does nothing.
            _elements = new List<ElementDocument>();
            _originToNew = new Dictionary<string, string>();
            _newToOrigin = new Dictionary<string, string>();
            _elementMap = new Dictionary<string, ElementDocument>();

        }

        /// <summary>
        /// Creates a new instance of this object type.
        /// </summary>
        /// <param name="env">The environment in which the object wil be created.</param>
        /// <param name="originPageId">The identifier of the origin Page.</param>
        public PageCopyData(Prism.Runtime.AES.Host.Environment env, string originPageId)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(originPageId, "originPageId");

            // Save the mouse coordinate at the beginning of the construction.
            _constructionMouseCoordinate = Cursor.Position;

            _env = env;
            _originPage = originPageId;

            _elements = new List<ElementDocument>();
            _originToNew = new Dictionary<string, string>();
            _newToOrigin = new Dictionary<string, string>();
            _elementMap = new Dictionary<string, ElementDocument>();
        }

        /// <summary>
        /// Constructor used for deserialization.
        /// </summary>
        /// <param name="ssid">The identifier of the session in which the document will be deserialized.</param>
        /// <param name="env">The environment in which the operation will be executed.</param>
        /// <param name="xmlreader">The XmlTextReader to be used for the deserialization.</param>
        /// <param name="expectedRootNode">The name of the root node: <seealso cref="QuestionCopyData._XmlRoot"/>.</param>
        /// <param name="deserializeElements">If true the elements will also be deserialized.</param>
        protected PageCopyData(string ssid, Prism.Runtime.AES.Host.Environment env, XmlTextReader xmlreader, string expectedRootNode, bool deserializeElements)
        {
            // Validate that the parameters are not null.
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(xmlreader, "xmlreader");
            PrismNullArgumentException.VerifyNotNull(expectedRootNode, "expectedRootNode");
            DeserializationException.VerifyNode(xmlreader, expectedRootNode);

            // Save the mouse coordinate at the beginning of the construction.
            _constructionMouseCoordinate = Cursor.Position;

            _env = env;

            _elements = new List<ElementDocument>();
            _originToNew = new Dictionary<string, string>();
            _newToOrigin = new Dictionary<string, string>();
            _elementMap = new Dictionary<string, ElementDocument>();

            // The origin page id is read before the reader moves forward, while it is still
            // positioned on the root node that holds the attribute.
            _originPage = xmlreader.GetAttribute(_PageIdAtt);

            // QuestionCopyData passes false and reads its own elements, because it must open the
            // map for its data source first.
            if (deserializeElements)
            {
                InformationSourceManagerDocument.SCMap scmap = 
                    InformationSourceManagerDocument.GetManager().SCMAP;
                // The map is opened once for the whole element list and closed after the loop, not
                // in a finally block, so a read failure leaves it open.
                scmap.Begin(ssid);

                // Int32.Parse throws if the count attribute is missing or not a number; a count of
                // zero reads no elements.
                int count = Int32.Parse(xmlreader.GetAttribute(_ElementsCountAtt));

                // Advance the structure point to the first position.
                xmlreader.Read();
                for (int i = 0; i < count; i++)
                {
                    // The reader type is picked from the current node name, so each element node
                    // must sit directly after the previous one.
                    DocumentReader reader = HierarchyFactory.GetReader(ssid,
                                xmlreader.Name, null, env,
                                SerializationMethod.Copy);
                    // Every pasted element gets a fresh identifier, and OriginDID keeps the old
                    // one so the two maps can link them.
                    reader.CreateNewDID = true;
                    reader.SerializationMethod = SerializationMethod.Copy;
                    reader.ReadElement(xmlreader);
                    // If the object read is not an ElementDocument, the 'as' cast gives null and
                    // AddElement throws on it.
                    AddElement(reader.OriginDID, reader.ObjectToRead as ElementDocument);

                    // Clear serialized metadata
                    scmap.ClearAllCustomMetadata(ssid);
                }

                scmap.End(ssid);
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets the mouse coordinate when the object was initialized.
        /// </summary>
        public Point ConstructionMouseCoordinate
        {
            get
            {
                return _constructionMouseCoordinate;
            }
        }
        /// <summary>
        /// Gets the environment in which the operation is being executed.
        /// </summary>
        public Prism.Runtime.AES.Host.Environment Env
        {
            get
            {
                return _env;
            }
        }

        /// <summary>
        /// Gets the identifier of the original page.
        /// </summary>
        public string OriginPageId
        {
            get
            {
                return _originPage;
            }
        }

        /// <summary>
        /// Gets the elements of the copy.
        /// </summary>
        internal List<ElementDocument> Elements
        {
            get
            {
                return _elements;
            }
        }

        /// <summary>
        /// Gets the element map.
        /// </summary>
        internal Dictionary<string, ElementDocument> ElementMap
        {
            get
            {
                return _elementMap;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Moves the location of each element by the specified amount.
        /// </summary>
        /// <param name="p">The point to move the control by.</param>
        public void ApplyMove(Point p)
        {
            for (int i = 0; i < _elements.Count; i++)
            {
                _elements[i].SetLocation(
                    new Point(_elements[i].Location.X + p.X,
                        _elements[i].Location.Y + p.Y), true);
            }
        }

        /// <summary>
        /// Spaces each element by subtracting the current location of 
        /// the 'left most' and 'top most' elements and  applies the
        /// specified offset to each element.
        /// </summary>
        /// <param name="p">The offset to apply to each element.</param>
        public void ApplyRelativeLocation(Point p)
        {
            // The search starts at int.MaxValue so that any element location becomes the minimum;
            // with no elements the second loop never runs and nothing moves.
            Point topleft = new Point(int.MaxValue, int.MaxValue);
            int x, y;

            // Find the 'left most' and 'top most' points
            // by going through each element.
            for (int i = 0; i < _elements.Count; i++)
            {
                topleft.X = Math.Min(_elements[i].Location.X, topleft.X);
                topleft.Y = Math.Min(_elements[i].Location.Y, topleft.Y);
            }

            // Snap the 'left most' and 'top most' point to the nearest snap point in 
            // the grid since we can't guarantee they are snapped in their current state.
            topleft = Canvas.FitToGridSize(topleft, 8);

            // Add the specified x and y to the current location
            // of each element subtracting the 'left most' and 'top most'.
            for (int i = 0; i < _elements.Count; i++)
            {
                // Relative positions are kept. With topleft (16, 8), an element at (40, 24) and p
                // (100, 100), the element moves to (124, 116).
                x = ((_elements[i].Location.X) - topleft.X) + p.X;
                y = ((_elements[i].Location.Y) - topleft.Y) + p.Y;

                _elements[i].SetLocation(new Point(x, y), true);
            }

        }

        /// <summary>
        /// Adds an element to the move list and the origin to new and new to origin maps.
        /// </summary>
        /// <param name="prevId">The previous identifier of the control.</param>
        /// <param name="doc">The widget that was added.</param>
        internal virtual void AddElement(string prevId, ElementDocument doc)
        {
            PrismNullArgumentException.VerifyNotNull(prevId, "prevId");
            PrismNullArgumentException.VerifyNotNull(doc, "doc");

            // Dictionary.Add throws on a duplicate key, so the same new or origin identifier
            // cannot be added twice.
            _newToOrigin.Add(doc.DID, prevId);
            _originToNew.Add(prevId, doc.DID);
            _elementMap.Add(doc.DID, doc);
            _elements.Add(doc);
        }

        /// <summary>
        /// Adds the element to the element list and the element map.
        /// </summary>
        /// <param name="doc">The new widget that was added.</param>
        public virtual void AddElement(ElementDocument doc)
        {
            PrismNullArgumentException.VerifyNotNull(doc, "doc");
            // This overload does not touch the id maps, so HasOriginId and GetNewId do not see
            // these elements.
            _elementMap.Add(doc.DID, doc);
            _elements.Add(doc);
        }

		/// <summary>
		/// Gets if the specified origin identifier is one of the elements orginal IDs
		/// </summary>
		/// <param name="originid">The identifier of the origin element.</param>
		/// <returns>True if the identifier is one of the original IDs.</returns>
        public bool HasOriginId(string originid)
        {
            PrismNullArgumentException.VerifyNotNull(originid, "originid");
            return _originToNew.ContainsKey(originid);
        }

		/// <summary>
		/// Gets if the specified id is one of the elements new copied IDs
		/// </summary>
		/// <param name="newid">The identifier of the new element.</param>
		/// <returns>True if the identifier is one of the new IDs.</returns>

        public bool HasNewId(string newid)
        {
            PrismNullArgumentException.VerifyNotNull(newid, "newid");
            return _newToOrigin.ContainsKey(newid);
        }

		/// <summary>
		/// Gets the new id associated with the origin id.
		/// </summary>
		/// <param name="originid">The identifier of the origin element.</param>
        public string GetNewId(string originid)
        {
            if (!this.HasOriginId(originid))
            {
                // The custom exception is thrown only after HasOriginId has checked the key, so a
                // null id fails in that check first.
                throw Prism.Runtime.Base.Exceptions.KeyNotFoundException.Generate(originid);
            }

            return _originToNew[originid];
        }
		/// <summary>
		/// Gets the origin id associated with the new id.
		/// </summary>
		/// <param name="newid">The identifier of the new element.</param>
        public string GetOriginId(string newid)
        {
            if (!this.HasNewId(newid))
            {
                throw Prism.Runtime.Base.Exceptions.KeyNotFoundException.Generate(newid);
            }

            return _newToOrigin[newid];
        }


        /// <summary>
        /// Serializes the copy data.
        /// </summary>
        /// <param name="ssid">The identifier of the session in which this operation is being executed.</param>
        /// <param name="writer">The XmlTextWriter to use to serialize the copy data.</param>
		public virtual void Serialize(string ssid, XmlTextWriter writer)
		{ }
        #endregion
    }
}
