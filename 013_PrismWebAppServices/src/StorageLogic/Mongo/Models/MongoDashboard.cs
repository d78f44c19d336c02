/*
 * Wraps a Mongo dashboard document and its "layout" subdocument, and turns a psmx XML string into
 * a canvas layout plus a list of widget documents. MongoDashboard makes sure "layout" exists
 * before it builds its MongoDashboardLayout. That layout object holds no copy of the data and
 * reads and writes the owner's layout on every access. ConvertPsmx walks the widget elements of
 * the first sheet and calls ConvertPsmxWidget for each one, filing each widget's position under
 * layout.widgets by its did. The widget list the dashboard keeps lives only in memory and is not
 * written into the document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using Prism.Runtime.Base.Exceptions;
using System.Xml.Linq;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Models
{
    public class MongoDashboardLayout : ILayoutModel
    {
        /// <summary>
        /// Default layout type: the layout constructor gives it to a fresh dashboard, and
        /// ConvertPsmx writes it.
        /// </summary>
        public const string CanvasLayoutType = "canvas";

        /// <summary>
        /// The dashboard whose document this layout reads and writes; the layout keeps no state of
        /// its own.
        /// </summary>
        private MongoDashboard _owner;

        /// <summary>
        /// The owner's constructor puts this together after adding "layout", so a fresh document
        /// gets the canvas type here.
        /// </summary>
        internal MongoDashboardLayout(MongoDashboard owner)
        {
            _owner = owner;

            // Only an absent or empty type is filled in, so a stored layout type is kept.
            if (String.IsNullOrEmpty(this.type))
            {
                this.type = CanvasLayoutType;
            }
        }

        public virtual string type
        {
            get
            {
                BsonValue result;
                // A layout without a "type" key reads as null; a value that is not a string makes
                // AsString throw.
                if (_owner.layout.TryGetValue("type", out result) == false)
                {
                    return null;
                }

                return result.AsString;
            }
            set
            {
                _owner.layout["type"] = new BsonString(value);
            }
        }

        /// <summary>
        /// Returns the raw BsonValue stored under the widget id in layout.widgets; "widgets" has to
        /// exist as a subdocument, as ConvertPsmx builds it.
        /// </summary>
        public object GetWidgetLayout(string widgetid)
        {
            return _owner.layout["widgets"].AsBsonDocument[widgetid];
        }

        public void SetWidgetLayout(string widgetid, object layout)
        {
            // The layout object has to be a BsonValue, such as the BsonDocument of positions that
            // ConvertPsmxWidget makes; the cast throws otherwise.
            _owner.layout["widgets"].AsBsonDocument[widgetid] = (BsonValue)layout;
        }
    }

    public class MongoDashboard : MongoSharedObject, IDashboardModel
    {
        /// <summary>
        /// Built once in the constructor; because it reads through to the document, a layout
        /// replaced through the internal setter is seen through it.
        /// </summary>
        private ILayoutModel _layout;
        /// <summary>
        /// In-memory widget models added by callers; they are not stored in the dashboard's BSON
        /// document.
        /// </summary>
        private IList<IWidgetModel> _widgets = new List<IWidgetModel>();

        public MongoDashboard(BsonDocument document) : base(document)
        {
            // Overwrites any stored type, so every document wrapped here is marked as a dashboard.
            this.type = "dashboard";

            // Has to run before the layout object is built, because its constructor reads
            // layout.type and may write it.
            if (document.Contains("layout") == false)
            {
                document["layout"] = new BsonDocument();
            }

            _layout = new MongoDashboardLayout(this);
        }

        public string psmx
        {
            get
            {
                return Get<string>("psmx");
            }
            set
            {
                this["psmx"] = value;
            }
        }

        #region IDashboardModel implementation

        public ILayoutModel Layout
        {
            get
            {
                return _layout;
            }
        }

        /// <summary>
        /// Raw layout subdocument used by MongoDashboardLayout; AsBsonDocument throws if "layout"
        /// holds another BSON type.
        /// </summary>
        internal BsonDocument layout
        {
            get
            {
                return _document["layout"].AsBsonDocument;
            }
            set
            {
                PrismNullArgumentException.VerifyNotNull(value, "layout");
                _document["layout"] = value;
            }
        }

        public IEnumerable<IWidgetModel> Widgets
        {
            get
            {
                return _widgets;
            }
        }

        public void AddWidget(IWidgetModel widget)
        {
            PrismNullArgumentException.VerifyNotNull(widget, "widget");
            _widgets.Add(widget);
        }

        public void AddWidgets(IEnumerable<IWidgetModel> widgets)
        {
            PrismNullArgumentException.VerifyNotNull(widgets, "widgets");
            _widgets.AddRange(widgets);
        }

        #endregion

        #region Dashboard convert
        /// <summary>
        /// Builds a canvas layout document and one MongoWidget for each child of
        /// Pages/Sheet/Elements in the first Sheet; other sheets are not read. The folder and
        /// dashboard ids become tags on every widget, so both must be ObjectId strings. If two
        /// children share a did, both stay in the widget list, but the later one's position
        /// replaces the earlier one under layout.widgets.
        /// </summary>
        internal static Tuple<BsonDocument, IList<MongoWidget>> ConvertPsmx(string psmx, string folderid, string dashboadid)
        {
            var layoutdoc = new BsonDocument();
            var widgetsdoc = new BsonDocument();
            layoutdoc["type"] = new BsonString(MongoDashboardLayout.CanvasLayoutType);
            layoutdoc["widgets"] = widgetsdoc;

            var widgets = new List<MongoWidget>();
            XElement psmxlmnt = null;

            System.Culture.RunInvariant(() =>
            {
                psmxlmnt = XElement.Parse(psmx);
            });

            var widgetrootlmnt = psmxlmnt.Element("Pages").Elements("Sheet").FirstOrDefault().Element("Elements");

            // Position in document order, stored as each widget's layout index: three children get
            // 0, 1 and 2.
            int i = 0;

            foreach (XElement widgetlmnt in widgetrootlmnt.Elements())
            {
                // Every widget gets a new ObjectId, so converting the same psmx twice yields
                // distinct widgets.
                var widgetid = new BsonObjectId(ObjectId.GenerateNewId());

                var mongowidget = ConvertPsmxWidget(
                    widgetlmnt,
                    widgetid,
                    folderid,
                    dashboadid,
                    i++);

                widgets.Add(mongowidget.Item2);
                // Item1 is the position document, filed under the widget's did rather than its
                // ObjectId.
                widgetsdoc[mongowidget.Item2.did] = mongowidget.Item1;
            }

            return new Tuple<BsonDocument, IList<MongoWidget>>(layoutdoc, widgets);
        }

        /// <summary>
        /// Requires did and title attributes, plus Location X/Y and Size Width/Height with integer
        /// values; a missing one throws. Returns the position document as Item1 and the new widget
        /// as Item2.
        /// </summary>
        internal static Tuple<BsonDocument, MongoWidget> ConvertPsmxWidget(XElement widgetlmnt, BsonObjectId widgetid, string folderid, string dashboadid, int index)
        {
            MongoWidget doc = null;
            BsonDocument layout = null;

            string type = widgetlmnt.GetAttString("wt");

            doc = new MongoWidget(new BsonDocument());
            doc.did = widgetlmnt.Attribute("did").Value;
            doc.title = widgetlmnt.Attribute("title").Value;
            doc.UnderlyingDocument["_id"] = widgetid;

            doc.Tags.AddTag(folderid);
            doc.Tags.AddTag(dashboadid);

            doc.widgetType = type;

            // One timestamp is used for all three dates, so a fresh widget's created, lastUpdated
            // and lastUsed are equal.
            DateTime now = DateTime.Now;
            doc.created = now;
            doc.lastUpdated = now;
            doc.lastUsed = now;

            XElement sizelmnt = widgetlmnt.Element("Size");
            XElement locationlmnt = widgetlmnt.Element("Location");

            // Maps Location X/Y to left/top and Size Width/Height to width/height; for example
            // X=10, Y=20, Width=300, Height=200 at index 2 gives {left:10, top:20, width:300,
            // height:200, index:2}.
            layout = new BsonDocument(new BsonElement[]{
                new BsonElement("left", new BsonInt32(int.Parse(locationlmnt.Attribute("X").Value))),
                new BsonElement("top", new BsonInt32(int.Parse(locationlmnt.Attribute("Y").Value))),
                new BsonElement("width", new BsonInt32(int.Parse(sizelmnt.Attribute("Width").Value))),
                new BsonElement("height", new BsonInt32(int.Parse(sizelmnt.Attribute("Height").Value))),
                new BsonElement("index", new BsonInt32(index))
            });

            // Image widgets also need hc and tp attributes; hc "abc" with tp "png" gives the url
            // /Resources/Images/abc.png.
            if (type == "formatting/image")
            {
                // Image url is images json records, not psmx
                doc["url"] = "/Resources/Images/" + widgetlmnt.Attribute("hc").Value + '.' + widgetlmnt.Attribute("tp").Value;
            }

            return new Tuple<BsonDocument, MongoWidget>(layout, doc);
        }
        #endregion
    }
}
