namespace Prism.Runtime.UAS.Providers
{
    using System.Collections;

    using Prism.Runtime.Common.Collections;
    using Prism.Runtime.UAS.Providers.MetaDataInformation;

    /// <summary>
    /// Summary description for LevelInfoDictionary.
    /// </summary>
    public class LevelInfoDictionary : Prism.Runtime.Common.Collections.DictionaryBase
    {
        /// <summary>
        /// Same setup as the dimension dictionary: ordered list, hashtable, and unique names that
        /// match regardless of case.
        /// </summary>
        public LevelInfoDictionary() : base()
        {
            list = new ArrayList();
            hashtable = new Hashtable();
            caseSensitive = false;
        }

        /// <summary>
        /// Add a LevelInfo to the LevelInfoDictionary
        /// </summary>
        /// <param name="levelInfo">LevelInfo to add to the LevelInfoDictionary</param>
        public void Add(ILevelInfo levelInfo)
        {
            // Key handling and duplicates are left to the base class.
            BAdd(levelInfo);
        }

        /// <summary>
        /// Remove a LevelInfo from the LevelInfoDictionary
        /// </summary>
        /// <param name="levelInfo">LevelInfo to remove</param>
        public void Remove(ILevelInfo levelInfo)
        {
            BRemove(levelInfo);
        }

        /// <summary>
        /// Remove a LevelInfo from the LevelInfoDictionary
        /// </summary>
        /// <param name="uniqueName">UniqueName of LevelInfo to remove</param>
        public void Remove(string uniqueName)
        {
            // Removal by unique name, matching without regard to case as set in the constructor.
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
        /// Clear the LevelInfoDictionary
        /// </summary>
        public void Clear()
        {
            BClear();
        }

        /// <summary>
        /// Gets the index of the specified LevelInfo
        /// </summary>
        /// <param name="levelInfo">specified LevelInfo</param>
        /// <returns>returns the index of the LevelInfo; -1 if the LevelInfo cannot be found</returns>
        public int IndexOf(ILevelInfo levelInfo)
        {
            return BIndexOf(levelInfo);
        }

        /// <summary>
        /// Gets the index of the specified LevelInfo
        /// </summary>
        /// <param name="uniqueName">UniqueName of the specified LevelInfo</param>
        /// <returns>retruns the index of the LevelInfo; -1 if the LevelInfo cannot be found</returns>
        public int IndexOf(string uniqueName)
        {
            return BIndexOfKey(uniqueName);
        }

        public bool Contains(ILevelInfo levelInfo)
        {
            return BContains(levelInfo);
        }

        public bool Contains(string uniqueName)
        {
            return BContainsKey(uniqueName);
        }

        /// <summary>
        /// Gets a LevelInfo at the specified index
        /// </summary>
        public ILevelInfo this[int index]
        {
            get
            {
                // Null when the element is not an ILevelInfo.
                return BGetElementAt(index) as ILevelInfo;
            }
        }

        /// <summary>
        /// Gets a LevelInfo with the specified uniqueName
        /// </summary>
        public ILevelInfo this[string uniqueName]
        {
            get
            {
                // The "as" cast gives null when the element is not an ILevelInfo.
                return BGetElementByKey(uniqueName) as ILevelInfo;
            }
        }
    }
}
