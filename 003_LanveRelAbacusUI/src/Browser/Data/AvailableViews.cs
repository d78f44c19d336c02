#region Namespaces

using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace LanveRel.Abacus.UI.Browser.Data
{
    /// <summary>
    /// Represents a collection of available versions
    /// (Versions as definitions in the version)
    /// </summary>
    public class AvailableViews : ObservableCollection<AvailableView>
    {
        #region C'tor

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="cloud">the parent cloud for these versions</param>
        public AvailableViews(AvailableCloud cloud)
        {
            // Views created through Add share this cloud.
            Cloud = cloud;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get all version names
        /// </summary>
        /// <returns>all version names</returns>
        public List<string> GetCurrentNames()
        {
            List<string> names = new List<string>();
            foreach (AvailableView v in this)
            {
                names.Add(v.Name);
            }

            return names;
        }

        /// <summary>
        /// Get all version names except the one that the user wants
        /// to ignore
        /// </summary>
        /// <param name="skipName">name to ignore</param>
        /// <returns>result list of names without the one to ignore</returns>
        public List<string> GetCurrentNames(string skipName)
        {
            List<string> names = GetCurrentNames();
            // List.Remove drops only the first exact, case-sensitive match; other duplicates stay.
            names.Remove(skipName);
            return names;
        }

        /// <summary>
        /// Check if the provided name is valid, i.e the name doesn't use using
        /// </summary>
        /// <param name="name">the version name</param>
        /// <returns>true if the name is valid</returns>
        public bool IsValidName(string name)
        {
            // Ordinal comparison, unlike the case-insensitive indexer, so names differing only by
            // case pass as valid.
            return !GetCurrentNames().Contains(name);
        }

        /// <summary>
        /// Given a prefix this method will find a valid name to this prefix, e.g
        /// given a prefix of a View with the same name but no others, the returned name will be View1
        /// </summary>
        /// <param name="prefix">prefix name to check</param>
        /// <returns>a valid view name</returns>
        public string GetNextValidName(string prefix)
        {
            if (IsValidName(prefix))
            {
                return prefix;
            }

            int counter = 0;
            int num;
            string baseName;

            // Numbering restarts at 1 each call, e.g. with "View" and "View1" taken this yields
            // "View2".
            do
            {
                baseName = prefix;
                num = ++counter;
            } while (!IsValidName(baseName + num));
            
            return prefix + counter;
        }

        /// <summary>
        /// Get valid version name
        /// </summary>
        /// <returns></returns>
        public string GetNextValidName()
        {
            return GetNextValidName(AvailableView.PrefixDefaultName);
        }

        #endregion

        #region Adding & Removing

        /// <summary>
        /// Add a new version
        /// </summary>
        /// <param name="viewName">the version name</param>
        /// <param name="isInEdit">indication that this version is in editing mode</param>
        /// <param name="idFromServer">the cloud id as known by the server</param>
        /// <returns>the added version</returns>
        public AvailableView Add(string viewName, bool isInEdit, string idFromServer)
        {
            // Null or empty names return null; duplicate names are still accepted.
            if (string.IsNullOrEmpty(viewName))
            {
                return null;
            }

            // The server id lets the view report a CloudID before its cloud is loaded.
            AvailableView ver = new AvailableView(viewName, isInEdit, Cloud, this, idFromServer);
            Add(ver);
            return ver;
        }

        /// <summary>
        /// Remove a given version from the Versions Collection
        /// </summary>
        /// <param name="viewName">the version name</param>
        public void Remove(string viewName)
        {
            if (this[viewName] == null)
            {
                return;
            }

            this.Remove(this[viewName]);
        }

        public enum Result
        {
            Fail = 0,
            Success = 1
        }

        /// <summary>
        /// Every view is processed even after a failure; the result is Fail if any single view
        /// failed. An empty collection returns Success.
        /// </summary>
        public AvailableViews.Result ProcessAll()
        {
            AvailableViews.Result res = AvailableViews.Result.Success;
            foreach (AvailableView view in this)
            {
                if (view.Process() == AvailableView.Result.Fail)
                {
                    res = AvailableViews.Result.Fail;
                }
            }
            return res;
        }

        /// <summary>
        /// Gets access to a given version
        /// </summary>
        /// <param name="viewName">the version name</param>
        /// <returns></returns>
        public AvailableView this[string viewName]
        {
            get
            {
                foreach (AvailableView ver in this)
                {
                    // First case-insensitive match wins.
                    if (ver.Name.Equals(viewName, System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return ver;
                    }
                }

                return null;
            }

            set
            {
                if (this[viewName] == null)
                {
                    return;
                }

                // Replaces in place by position; an unknown name is ignored rather than added.
                this[IndexOf(this[viewName])] = value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the cloud argument which contains this version
        /// </summary>
        public AvailableCloud Cloud { get; internal set; }

        #endregion
    }
}
