namespace Prism.Runtime.UAS.Providers
{
    using System.Collections;

    using Prism.Runtime.Common.Collections;
    using Prism.Runtime.UAS.Providers.MetaDataInformation;

    /// <summary>
    /// Summary description for DimensionInfoDictionary.
    /// </summary>
    public class DimensionInfoDictionary : Prism.Runtime.Common.Collections.DictionaryBase
    {
        /// <summary>
        /// The base class expects list and hashtable to be created here; with the case flag off,
        /// unique-name keys match regardless of case.
        /// </summary>
        public DimensionInfoDictionary() : base()
        {
            list = new ArrayList();
            hashtable = new Hashtable();
            caseSensitive = false;
        }

        /// <summary>
        /// Add a DimensionInfo to the DimensionInfoDictionary
        /// </summary>
        /// <param name="dimensionInfo">DimensionInfo to add to the DimensionInfoDictionary</param>
        public void Add(IDimensionInfo dimensionInfo)
        {
            // Key handling and duplicates are left to the base class.
            BAdd(dimensionInfo);
        }

        /// <summary>
        /// Remove a DimensionInfo from the DimensionInfoDictionary
        /// </summary>
        /// <param name="dimensionInfo">DimensionInfo to remove</param>
        public void Remove(IDimensionInfo dimensionInfo)
        {
            BRemove(dimensionInfo);
        }

        /// <summary>
        /// Remove a DimensionInfo from the DimensionInfoDictionary
        /// </summary>
        /// <param name="uniqueName">UniqueName of DimensionInfo to remove</param>
        public void Remove(string uniqueName)
        {
            // Removal by unique-name key, which matches without regard to case under the setting
            // made in the constructor.
            BRemoveKey(uniqueName);
        }

        /// <summary>
        /// Removes by position in insertion order.
        /// </summary>
        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        /// <summary>
        /// Clear the DimensionInfoDictionary
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        /// <summary>
        /// Gets the index of the specified DimensionInfo
        /// </summary>
        /// <param name="dimensionInfo">specified DimensionInfo</param>
        /// <returns>returns the index of the DimensionInfo; -1 if the DimensionInfo cannot be found</returns>
        public int IndexOf(IDimensionInfo dimensionInfo)
        {
            return BIndexOf(dimensionInfo);
        }

        /// <summary>
        /// Gets the index of the specified DimensionInfo
        /// </summary>
        /// <param name="uniqueName">UniqueName of the specified DimensionInfo</param>
        /// <returns>retruns the index of the DimensionInfo; -1 if the DimensionInfo cannot be found</returns>
        public int IndexOf(string uniqueName)
        {
            return BIndexOfKey(uniqueName);
        }

        public bool Contains(IDimensionInfo dimensionInfo)
        {
            return BContains(dimensionInfo);
        }

        public bool Contains(string uniqueName)
        {
            return BContainsKey(uniqueName);
        }

        /// <summary>
        /// Gets a DimensionInfo at the specified index
        /// </summary>
        public IDimensionInfo this[int index]
        {
            get
            {
                // Null when the element is not an IDimensionInfo.
                return BGetElementAt(index) as IDimensionInfo;
            }
        }

        /// <summary>
        /// Gets a DimensionInfo with the specified uniqueName
        /// </summary>
        public IDimensionInfo this[string uniqueName]
        {
            get
            {
                // The key lookup goes through the base class; the "as" cast gives null when the
                // element is not an IDimensionInfo.
                return BGetElementByKey(uniqueName) as IDimensionInfo;
            }
        }
    }
}
