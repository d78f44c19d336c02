/*
 * Keeps the tables of one cloud in an observable list and reports each insertion, replacement and
 * removal to that cloud, so the cloud's view of its tables follows the list. Insertions, and
 * replacements that change a name, are first checked against the cloud's metadata, and both are
 * wrapped in Freeze and UnFreeze(true). Load rebuilds the list from a "Tables" element, GetXml
 * writes it back in list order, and Update merges another Tables collection into this one by table
 * name.
 */
namespace LanveRel.InformationSourceManager.Abacus.Model
{
    using System;
    using System.Xml.Linq;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.ObjectModel;
    using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;

    /// <summary>
    /// Represents the manager in charge of the <see cref="Table"/> objects present in a specific <see cref="Cloud"/>
    /// </summary>
    public class CloudTables : Tables
    {
        /// <summary>
        /// Owning cloud, used by every insert, replace and remove hook, so it has to be set before
        /// any table is added.
        /// </summary>
        private Cloud _cloud;

        internal CloudTables(Cloud cloud)
        {
            _cloud = cloud;
        }

        internal CloudTables(Cloud cloud, XElement root)
            : this(cloud)
        {
            // Runs after this(cloud) has set _cloud, because each table Load adds goes through
            // InsertItem, which uses the cloud.
            Load(root);
        }

        /// <summary>
        /// Looks the name up in the cloud's metadata, not only in this list, and throws only when a
        /// different instance holds that name, so adding the same Table object again passes.
        /// </summary>
        private void VerifyTableNonExistance(Table t)
        {
            var existingTable = _cloud.GetCloudMetadata<Table>(t.Name);
            if (existingTable != null && existingTable != t)
                throw new TableAlreadyExistsException(t);
        }

        protected override void InsertItem(int index, Table t)
        {
            VerifyTableNonExistance(t);

            Freeze();
            base.InsertItem(index, t);
            // The cloud is told after the base insert, so it receives the table now stored at
            // index.
            _cloud.HandleTableAdded(this[index]);
            UnFreeze(true);
        }

        protected override void SetItem(int index, Table t)
        {
            // A replacement that keeps the same name skips the duplicate check.
            if (t.Name != this[index].Name)
                VerifyTableNonExistance(t);

            Freeze();
            // The outgoing table is reported removed before the swap and the incoming one reported
            // added after it.
            _cloud.HandleTableRemoved(this[index]);
            base.SetItem(index, t);
            _cloud.HandleTableAdded(this[index]);
            UnFreeze(true);
        }

        protected override void RemoveItem(int index)
        {
            // Reported before the base removal, while this[index] still refers to the outgoing
            // table.
            _cloud.HandleTableRemoved(this[index]);
            base.RemoveItem(index);
        }

        ///<summary>
        /// updates this tables collection according to the provided tables collection
        /// </summary>
        /// <param name="tables"></param>
        /// <param name="updateExitingOnly">this limits the update to tables that are common both to the original</param>
        /// <param name="updateServerSideOnly"> </param>
        public void Update(Tables tables, bool updateExitingOnly, bool updateServerSideOnly)
        {
            tables.VerifyNotNull("tables");
            if (!updateExitingOnly)
            {

                // i advances only when a table is kept, because RemoveAt shifts later tables down:
                // for [A,B,C] against [A,C], B is removed at i=1 and C, now at i=1, is checked
                // next.
                for (var i = 0; i < Count; )
                {
                    if (!tables.Contains(this[i].Name))
                        RemoveAt(i);
                    else
                        i++;
                }

            }
            // handle insertions
            foreach (Table t in tables)
            {
                var existing = this[t.Name];
                if (existing == null)
                {
                    // A missing table is added as a new Table built from the source table's XML
                    // and bound to this cloud, not as the source instance.
                    if (!updateExitingOnly)
                        Add(new Table(_cloud, t.GetXml()));
                }
                else
                    existing.Update(t, updateExitingOnly, updateServerSideOnly);
            }
        }

        public XElement GetXml()
        {
            var elm = new XElement("Tables");
            for (var i = 0; i < Count; i++)
                elm.Add(this[i].GetXml());
            return elm;
        }

        internal void Load(XElement root)
        {
            root.VerifyNotNull("root");
            if (!IsEmpty)
                Clear();

            // Each child of the element returned here becomes a Table through Add, so it passes
            // the same name check and cloud notification as any other insertion.
            root = root.Get("Tables", false);
            foreach (var e in root.Elements())
                Add(new Table(_cloud, e));
        }
    }
}
