/*
 * Holds the relations of one JoinTransformation as an observable collection. Every Add, Remove or
 * Clear raises CollectionChanged, which the owner handles to re-evaluate its derived columns. On
 * top of that it offers lookups by one or two columns, bulk add, removal by column and XML
 * round-tripping.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Linq;

using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
    public class JoinTransformationRelations : ObservableCollection<JoinTransformationRelation>
    {
        internal JoinTransformationRelations(JoinTransformation transformation)
        {
            PrismNullArgumentException.VerifyNotNull(transformation, "transformation");

            Transformation = transformation;
        }

        public JoinTransformationRelations(JoinTransformation transformation, XElement root)
            : this(transformation)
        {
            Load(root);
        }

        #region Properties
        public JoinTransformation Transformation { get; private set; }

        /// <summary>
        /// The first relation joining a and b in either direction, or null when none does.
        /// </summary>
        public JoinTransformationRelation this[Column a, Column b]
        {
            get
            {
                return (from r in this
                        where r.IsDefinedWith(a, b)
                        select r).FirstOrDefault();
            }
        }

        /// <summary>
        /// A lazy query, re-run each time it is enumerated.
        /// </summary>
        public IEnumerable<JoinTransformationRelation> this[Column c]
        {
            get
            {
                return from r in this
                       where r.IsDefinedWith(c)
                       select r;
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Adds one at a time, so the owner re-evaluates once per relation rather than once for the
        /// batch.
        /// </summary>
        public void AddRange(IEnumerable<JoinTransformationRelation> relations)
        {
            PrismNullArgumentException.VerifyNotNull(relations, "relations");

            foreach (JoinTransformationRelation relation in relations)
                Add(relation);
        }

        /// <summary>
        /// Returns false when no relation joins the two columns.
        /// </summary>
        public bool Remove(Column a, Column b)
        {
            return Remove(this[a, b]);
        }

        /// <summary>
        /// Removes all relations to/from a column
        /// </summary>
        /// <param name="c"></param>
        public void Remove(Column c)
        {
            // Copied to an array first, since removing while enumerating the lazy query would
            // change the collection under it.
            JoinTransformationRelation[] relations = this[c].ToArray();

            foreach (JoinTransformationRelation relation in relations)
                Remove(relation);
        }
        #endregion

        #region Serialization
        public XElement GetXml()
        {
            XElement root = new XElement("Relations");

            foreach (JoinTransformationRelation relation in this)
                root.Add(relation.GetXml());

            return root;
        }

        /// <summary>
        /// Each child element of Relations becomes a relation bound to Transformation; loaded
        /// relations are appended to any already present.
        /// </summary>
        public virtual void Load(XElement root)
        {
            PrismNullArgumentException.VerifyNotNull(root, "root");
            
            root = root.Get("Relations", false);

            foreach (XElement r in root.Elements())
                Add(new JoinTransformationRelation(Transformation, r));
        }
        #endregion
    }
}
