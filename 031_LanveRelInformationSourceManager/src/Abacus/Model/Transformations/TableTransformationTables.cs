/*
 * Holds the tables of a table transformation and moves them to and from XML. GetXml writes each
 * table's own XML, in index order, under one Tables element. Load empties the collection and
 * rebuilds it from the child elements of the Tables element it finds under the given root. Each
 * rebuilt table is tied to the cloud of the owning transformation's table.
 */
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
    /// <summary>
    /// Manages a collection of tables in the transformation
    /// </summary>
    public class TableTransformationTables : Tables
    {
        #region Data Members

        /// <summary>
        /// Owning transformation, which Load needs to reach the cloud for every Table it builds;
        /// its Table must be set before Load runs.
        /// </summary>
        private TableTransformation _transformation;
        #endregion

        #region Constructors

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="transformation"></param>
        internal TableTransformationTables(TableTransformation transformation)
        {
            _transformation = transformation;
        }

        #endregion

        #region Methods

        protected override void InsertItem(int index, Table t)
        {
            base.InsertItem(index, t);
        }

        protected override void SetItem(int index, Table t)
        {
            base.SetItem(index, t);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
        }


        public XElement GetXml()
        {
            // Children are added in index order, so table order is kept in the output.
            XElement root = new XElement("Tables");
            for (int i = 0; i < Count; i++)
            {
                root.Add(this[i].GetXml());
            }

            return root;
        }

        /// <summary>
        /// Load tables from XML
        /// </summary>
        /// <param name="root"></param>
        internal void Load(XElement root)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(root, "root");

            // Existing tables are removed first, so loading replaces the contents rather than
            // appending to them.
            if (!IsEmpty)
                Clear();

            root = root.Get("Tables", false);
            foreach (XElement ele in root.Elements())
            {
                // Each child element becomes a new Table built from that element and bound to the
                // cloud of the transformation's own table.
                Add(new Table(_transformation.Table.Cloud, ele));

            }
        }
        #endregion
    }
}
