/*
 * Models one join between two columns, From and To, plus a relation type, and supplies ways to
 * build sets of relations. The property setters reject null ends, mark the owning transformation's
 * cloud dirty when attached, and raise change notifications. The owning transformation sets
 * Transformation when a relation enters or leaves its collection. GetOther and IsDefinedWith let
 * the graph walk and the collection lookups treat a relation as undirected. Static factories copy
 * relations from another transformation or pair up the member columns of merged columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
    public class JoinTransformationRelation : BindableObject
    {
        private Column _from;
        private Column _to;
        private JoinTransformationRelationType _type;

        #region Constructors
        /// <summary>
        /// Leaves both ends null; GetXml writes no element for a null end, and FromExisting skips
        /// relations with a missing end.
        /// </summary>
        public JoinTransformationRelation()
            : base()
        {
        }
        /// <summary>
        /// Creates an instance of the relation
        /// </summary>
        /// <param name="from">The column belonging to the parent table</param>
        /// <param name="to">The column belonging to the table from which the parent was ... joined</param>
        public JoinTransformationRelation(Column from, Column to)
            : base()
        {
            _from = from;
            _to = to;
        }

        internal JoinTransformationRelation(
            JoinTransformation transformation,
            XElement root)
            : base()
        {
            // Transformation must be set before Load, which rejects a null Transformation and
            // looks columns up through its Table.Cloud and Tables.
            Transformation = transformation;
            Load(root);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Set to the owning transformation by OnRelationsAdded and cleared by OnRelationsRemoved;
        /// while it is null, property changes mark nothing dirty.
        /// </summary>
        public JoinTransformation Transformation { get; internal set; }

        /// <summary>
        /// Gets or sets the column as being the basis of woh the current table is joined (this is the table from which the current table was ... joined)
        /// </summary>
        public Column From
        {
            get { return _from; }
            set
            {
                PrismNullArgumentException.VerifyNotNull(value, "From");
                _from = value;

                if (Transformation != null && Transformation.Table != null)
                    Transformation.Table.Cloud.IsDirty = true;

                RaisePropertyChanged("From");
            }
        }

        /// <summary>
        /// Gets or sets the column as being based on how the current table is joined (this is the table joined onto the other)
        /// </summary>
        public Column To
        {
            get { return _to; }
            set
            {
                PrismNullArgumentException.VerifyNotNull(value, "To");
                _to = value;

                if (Transformation != null && Transformation.Table != null)
                    Transformation.Table.Cloud.IsDirty = true;

                RaisePropertyChanged("To");
            }
        }

        /// <summary>
        /// Gets or sets the type of relation
        /// </summary>
        public JoinTransformationRelationType Type
        {
            get { return _type; }
            set
            {
                _type = value;

                if (Transformation != null && Transformation.Table != null)
                    Transformation.Table.Cloud.IsDirty = true;

                RaisePropertyChanged("Type");
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the column associated in the current relationship to a given column (only works if the column is associated in the relation)
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public Column GetOther(Column c)
        {
            // To is checked first, so if both ends are the same column the result is From, which
            // is that column again; a column on neither end gives null.
            if (c == To)
                return From;

            if (c == From)
                return To;

            return null;
        }

        /// <summary>
        /// Direction does not matter: the column may sit on either end.
        /// </summary>
        public bool IsDefinedWith(Column c)
        {
            return _to == c || _from == c;
        }

        /// <summary>
        /// True when both columns appear on the relation, in either order; with c1 equal to c2 it
        /// matches any relation that has that column.
        /// </summary>
        public bool IsDefinedWith(Column c1, Column c2)
        {
            return IsDefinedWith(c1) && IsDefinedWith(c2);
        }
        #endregion

        #region Serialization
        public XElement GetXml()
        {
            // The element is named after the runtime type; Type is always written, while each end
            // is written only when set.
            XElement root = new XElement(GetType().Name);
            root.SetAtt("Type", Type);

            if (_from != null)
                root.Add(new XElement("JoinTransformationRelation.From", From.GetLinkedXml(false, false)));

            if (_to != null)
                root.Add(new XElement("JoinTransformationRelation.To", To.GetLinkedXml(false, false)));

            return root;
        }

        public virtual void Load(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");
            PrismNullArgumentException.VerifyNotNull(Transformation, "Transformation");

            root = root.Get(this, false);
            // Load sets the fields directly, so no dirty flag or notification is raised while
            // loading.
            _type = root.GetAttEnum<JoinTransformationRelationType>("Type");

            XElement child = root.Element("JoinTransformationRelation.From");
            // A missing end element leaves that end unchanged.
            if (child != null)
                _from = Column.FromLinkedXml(Transformation.Table.Cloud, child, Transformation.Tables);

            child = root.Element("JoinTransformationRelation.To");
            if (child != null)
                _to = Column.FromLinkedXml(Transformation.Table.Cloud, child, Transformation.Tables);
        }
        #endregion

        #region Static Methods
    /// <summary>
    /// Automatically generates a set of relationships from an existing transfromation
    /// </summary>
    /// <param name="existingTransformation"></param>
    /// <param name="tables"></param>
    /// <returns></returns>
    public static IEnumerable<JoinTransformationRelation> FromExisting(
         JoinTransformation existingTransformation,
         IEnumerable<Table> tables)
        {
            PrismNullArgumentException.VerifyNotNull(existingTransformation, "existingTransformation");
            PrismNullArgumentException.VerifyNotNull(tables, "tables");

            List<JoinTransformationRelation> relations = new List<JoinTransformationRelation>();

            // Each relation with both ends set is copied when both ends' tables are in tables. The
            // copy reuses the same column objects and Type but has no Transformation, so setting
            // Type here marks nothing dirty.
            foreach (JoinTransformationRelation er in existingTransformation.Relations)
            {
                if (er.From == null || er.To == null)
                    continue;

                Table eTableFrom = tables.FirstOrDefault(t => t == er.To.Table);
                Table eTableTo = tables.FirstOrDefault(t => t == er.From.Table);

                if (eTableFrom == null || eTableTo == null)
                    continue;

                JoinTransformationRelation r = new JoinTransformationRelation(
                    er.From,
                    er.To);
                r.Type = er.Type;

                relations.Add(r);
            }

            return relations;
        }

        public static IEnumerable<JoinTransformationRelation> FromMergedColumns(
            IEnumerable<MergedColumn> mcolumns,
            IEnumerable<Table> tables)
        {
            PrismNullArgumentException.VerifyNotNull(mcolumns, "mcolumns");
            PrismNullArgumentException.VerifyNotNull(tables, "tables");

            List<JoinTransformationRelation> relations = new List<JoinTransformationRelation>();
            
            foreach (MergedColumn m in mcolumns)
            {
                // Each merged column keeps only the columns whose table is in tables, and every
                // unordered pair of them is joined. Three kept columns a, b, c give (a,b), (a,c)
                // and (b,c); fewer than two give none. The relations keep the default Type.
                List<Column> columns = (from c in m.Columns
                                               where tables.Contains(c.Table)
                                              select c).ToList();

                for (int i = 0; i < columns.Count - 1; i++)
                {
                    for (int k = i + 1; k < columns.Count; k++)
                        relations.Add(new JoinTransformationRelation(columns[i], columns[k]));
                }
            }
            return relations;
        }


        /// <summary>
        /// Same pairing as FromMergedColumns for a single merged column; n kept columns yield
        /// n*(n-1)/2 relations.
        /// </summary>
        public static IEnumerable<JoinTransformationRelation> FromMergedColumn(
            MergedColumn mcolumn,
            IEnumerable<Table> tables)
        {
            PrismNullArgumentException.VerifyNotNull(mcolumn, "mcolumn");
            PrismNullArgumentException.VerifyNotNull(tables, "tables");
            
            List<Column> columns = (from c in mcolumn.Columns
                                    where tables.Contains(c.Table)
                                    select c).ToList();
            List<JoinTransformationRelation> relations = new List<JoinTransformationRelation>();

            for (int i = 0; i < columns.Count - 1; i++)
            {
                for (int k = i + 1; k < columns.Count; k++)
                    relations.Add(new JoinTransformationRelation(columns[i], columns[k]));
            }

            return relations;
        }
        #endregion
    }
}
