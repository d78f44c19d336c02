/*
 * A collection of one server's clouds with helpers for unique naming and lookup. Insert and
 * replace paths reject a second entry with the same CloudID and store nothing in that case. Name
 * checks trim and lower both sides, while CountNameAppearances and the skipName removal in
 * GetCurrentNames compare exactly. Lookups find entries by cube, cloud info or name, and
 * GetEditedClouds filters against the environment's cloud set.
 */
using System;
using System.Linq;
using RenneTia.Shared.Types;
using LanveRel.Abacus.UI.Resources.Localized;
using System.Collections.Generic;
using LanveRel.Abacus.UI.Browser.Controls;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.Abacus.UI.Browser.Data 
{
    public class AvailableClouds : BindableCollection<AvailableCloud> 
    {
        #region Construction

        public AvailableClouds(AvailableServer server)
        {
            IsAsync = true;
            Server = server;
        }

        #endregion Construction

        #region Properties

        public AvailableServer Server { get; private set; }

        /// <summary>
        /// Null when the collection has no server.
        /// </summary>
        public AbacusEnvironment Environment
        {
            get { return Server == null ? null : Server.Environment; }
        }
        #endregion Properties
        #region Names Interaction

        public List<string> GetCurrentNames()
        {
            List<string> names = new List<string>();

            foreach (AvailableCloud cube in this)
                names.Add(cube.Name);

            return names;
        }

        /// <summary>
        /// List.Remove drops only the first exact, case-sensitive match, and an absent skipName
        /// leaves the list unchanged.
        /// </summary>
        public List<string> GetCurrentNames(string skipName)
        {
            List<string> names = GetCurrentNames();

            names.Remove(skipName);

            return names;
        }

        public List<string> GetCurrentNamesTrimmedAndLowered()
        {
            List<string> names = new List<string>();

            foreach (AvailableCloud cube in this)
                names.Add(cube.Name.Trim().ToLower());

            return names;
        }

        /// <summary>
        /// skipName is trimmed and lowered before removal, so " Sales " removes one "sales" entry.
        /// </summary>
        public List<string> GetCurrentNamesTrimmedAndLowered(string skipName)
        {
            List<string> names = GetCurrentNamesTrimmedAndLowered();

            names.Remove(skipName.Trim().ToLower());

            return names;
        }

        /// <summary>
        /// Existing names " Sales " and "sales" both count for "SALES", giving 2.
        /// </summary>
        public int CountNameAppearancesTrimmedAndLowered(string name)
        {
            int count = 0;
            
            name = name.Trim().ToLower();

            foreach (AvailableCloud cube in this)
                if (name == cube.Name.Trim().ToLower())
                    count++;

            return count;
        }

        /// <summary>
        /// Exact, case-sensitive comparison, so "Sales" and "sales" are counted separately.
        /// </summary>
        public int CountNameAppearances(string name)
        {
            int count = 0;

            foreach (AvailableCloud cube in this)
                if (name == cube.Name)
                    count++;

            return count;
        }

        /// <summary>
        /// True when no current name equals the candidate after both are trimmed and lowered. With
        /// an existing "Cloud", the candidate " cloud " is invalid.
        /// </summary>
        public bool IsValidName(string name)
        {
            return !GetCurrentNamesTrimmedAndLowered().Contains(name.Trim().ToLower());
        }

        /// <summary>
        /// Tries the prefix itself, then appends 1, 2 and so on. With "Cloud" and "Cloud1" taken,
        /// the prefix "Cloud" returns "Cloud2". The loop ends at the first free suffix.
        /// </summary>
        public string GetNextValidName(string prefix)
        {
            if (IsValidName(prefix))
                return prefix;
            
            for (int i = 1; ; i++)
                if (IsValidName(prefix + i.ToString()))
                    return prefix + i.ToString();
        }

        /// <summary>
        /// Returns the branded default cloud name without checking it against the collection.
        /// </summary>
        public string GetNextValidName()
        {
            return BrandStringFormatter.Convert(LanveRel.Abacus.UI.Resources.Localized.Browser.DefaultCloudName, Brand.Brand_rennetia);
        }

        #region Set and Get

        /// <summary>
        /// Throws only when another instance already holds the same CloudID; re-inserting the same
        /// instance passes.
        /// </summary>
        private void VerifyCubeId(AvailableCloud c)
        {
            AvailableCloud existingCloud = this.FirstOrDefault(cc => cc.CloudID == c.CloudID);

            if (existingCloud != null && existingCloud != c)
                throw new Exception(BrandStringFormatter.Convert("{0} already exists in {1} collection", Brand.Brand_rennetia, Brand.Brand_rennetias));
        }

        /// <summary>
        /// Evaluated lazily, so Environment and its Clouds must be available when the result is
        /// enumerated.
        /// </summary>
        public IEnumerable<AvailableCloud> GetEditedClouds()
        {
            return this.Where(ac => Environment.Clouds.Contains(ac));
        }

        #endregion Set and Get

        #region Indexers

        /// <summary>
        /// A null cube gives null. Otherwise the first entry whose CloudID equals the cube's ID is
        /// returned.
        /// </summary>
        public AvailableCloud this[ECube cube]
        {
            get 
            {
                if (cube == null)
                    return null;

                return this.FirstOrDefault(c => c.CloudID.Equals(cube.ID));
            }
        }

        public AvailableCloud this[CloudInfo cloudInfo]
        {
            get
            {
                if (cloudInfo == null)
                    return null;

                return this.FirstOrDefault(c => c.CloudID.Equals(cloudInfo.CloudID));
            }
        }

        /// <summary>
        /// The getter returns the first case-insensitive name match or null. The setter does
        /// nothing when no match exists; otherwise it replaces that position, which goes through
        /// SetItem and its ID check.
        /// </summary>
        public AvailableCloud this[string cloudName]
        {
            get
            {
                foreach (AvailableCloud cube in this)
                    if (cube.Name.Equals(cloudName, StringComparison.InvariantCultureIgnoreCase))
                        return cube;

                return null;
            }

            set
            {
                if (this[cloudName] == null)
                    return;

                this[this.IndexOf(this[cloudName])] = value;
            }
        }
        #endregion Indexers        
        
        #region BindableCollection

        /// <summary>
        /// The ID check runs before the base insert, so a duplicate throws and nothing is added.
        /// </summary>
        protected override void InsertItem(int index, AvailableCloud item)
        {
            VerifyCubeId(item);

            base.InsertItem(index, item);
        }

        /// <summary>
        /// Checked before storing, ignoring the item being replaced, so a duplicate id throws and nothing is stored.
        /// </summary>
        protected override void SetItem(int index, AvailableCloud item)
        {
            // For example, placing an item at index 2 whose CloudID equals the entry at index 0
            // throws, while reusing the CloudID of the entry at index 2 itself is allowed.
            for (int i = 0; i < Count; i++)
                if (i != index && this[i] != item && this[i].CloudID == item.CloudID)
                    throw new Exception(BrandStringFormatter.Convert("{0} already exists in {1} collection", Brand.Brand_rennetia, Brand.Brand_rennetias));

            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
        }

        #endregion BindableCollection
        #endregion Names Interaction
    }
}
