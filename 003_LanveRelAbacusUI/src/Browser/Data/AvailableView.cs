#region Namespaces

using System;
using System.Collections.Generic;
using System.IO;
using RenneTia.Shared.Types;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.ObjectModel;

#endregion

namespace LanveRel.Abacus.UI.Browser.Data
{
    /// <summary>
    /// Represents a version instance under a given cloud
    /// </summary>
    public class AvailableView : BindableObject
    {
        #region Variables

        /// <summary>
        /// The default name for a new load version
        /// </summary>
        public const string PrefixDefaultName = "View";

        // Flag: the version is in editing mode
        private bool _isInEditMode;
        /// <summary>
        /// Empty until a server id is supplied; used by CloudID only while no PhysicalCloud is
        /// loaded.
        /// </summary>
        private string _idFromServer = string.Empty;
        #endregion

        #region C'tor

        /// <summary>
        /// Construct an available version with the given name and cloud
        /// </summary>
        /// <param name="viewName">version name</param>
        /// <param name="isInEdit">true if this view is in the middle of editing</param>
        /// <param name="cloud">the available cloud vm</param>
        /// <param name="views">the containing Tables</param>
        public AvailableView(string viewName, bool isInEdit, AvailableCloud cloud, AvailableViews views)
            : base(cloud)
        {
            Name = viewName;
            ParentCloud = cloud;
            Views = views;
            IsInEditMode = isInEdit;
        }

        /// <summary>
        /// Used when the view already exists on the server, so CloudID can be resolved before the
        /// cloud is loaded.
        /// </summary>
        public AvailableView(string viewName, bool isInEdit, AvailableCloud cloud, AvailableViews views, string idFromServer)
            : this(viewName, isInEdit, cloud, views)
        {
            _idFromServer = idFromServer;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Get a new cloud from this version
        /// </summary>
        /// <returns></returns>
        public Cloud GenerateNewCloud()
        {
            return null;
        }

        /// <summary>
        /// Load the cloud from the server for this view and set its connectivity properties
        /// </summary>
        public void LoadCloud()
        {
            // The stream is disposed in finally on every path, including the early return and the
            // rethrow.
            Stream s = null;
            try
            {
                s = Manager.cloudManager.GetCloudXML(CloudInfo);
                // A null stream leaves PhysicalCloud unchanged and returns without error.
                if (s == null)
                {
                    return;
                }

                // Connectivity is taken from the parent server after creation, so the loaded cloud
                // uses the server's current credentials rather than any stored in the cloud data.
                PhysicalCloud = Cloud.Create(s);
                PhysicalCloud.ConnectivityProperties.Server = Server.Name;
                PhysicalCloud.ConnectivityProperties.UserName = Server.User;
                PhysicalCloud.ConnectivityProperties.Password = Server.Password;
            }
            catch (Exception ex)
            {
                // Every failure is rethrown as NotImplementedException carrying only the message,
                // so the original exception type and stack are lost to callers.
                throw new NotImplementedException(ex.Message);
            }
            finally
            {
                if (s != null)
                {
                    s.Dispose();
                }
            }
        }

        public Result Update()
        {
            return Result.Success;
        }

        public Result Process()
        {
            return Result.Success;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Separate from AvailableTable.Result and AvailableViews.Result; the values are not
        /// interchangeable without a comparison or cast.
        /// </summary>
        public enum Result
        {
            Fail = 0,
            Success = 1
        }

        /// <summary>
        /// Gets the version name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the extracted cloud from the version
        /// </summary>
        public Cloud PhysicalCloud { get; set; }

        /// <summary>
        /// The loaded cloud's ID wins over the server-supplied id.
        /// </summary>
        public string CloudID
        {
            get
            {
                if (PhysicalCloud != null)
                    return PhysicalCloud.ID;
                else
                    return _idFromServer;
            }
        }

        public CloudInfo CloudInfo
        {
            // A new CloudInfo is built on each read, so changes to the returned object are not
            // kept.
            get { return new CloudInfo() { CloudID = CloudID }; }
        }

        /// <summary>
        /// Indication for an in an editing mode
        /// </summary>
        public bool IsInEditMode
        {
            get { return _isInEditMode; }
            set
            {
                // Raises PropertyChanged only on an actual change.
                if (_isInEditMode.Equals(value))
                {
                    return;
                }

                _isInEditMode = value;
                RaisePropertyChanged("IsInEditMode");
            }
        }

        /// <summary>
        /// Gets the Version Container
        /// </summary>
        public AvailableViews Views { get; internal set; }

        /// <summary>
        /// Gets the Available Cloud
        /// </summary>
        public AvailableCloud ParentCloud { get; internal set; }

        /// <summary>
        /// Gets the server viewmodel instance which contains this cloud
        /// </summary>
        public AvailableServer Server
        {
            // Throws if ParentCloud is null; every server-derived property below depends on it.
            get { return ParentCloud.ParentViewModel; }
        }

        /// <summary>
        /// Gets the cloud name
        /// </summary>
        public string CloudName
        {
            get { return ParentCloud.Name; }
        }

        public string ServerName
        {
            get { return Server.Name; }
        }

        public string UserName
        {
            get { return Server.User; }
        }

        public string Password
        {
            get { return Server.Password; }
        }

        public bool UseWindowsAuthentication
        {
            get { return Server.WindowsAuthentication; }
        }

        public global::Abacus.CloudManager Manager
        {
            get { return Server.Manager; }
        }

        /// <summary>
        /// Get all versions selected for the
        /// same cloud as the provided version
        /// </summary>
        public List<string> SiblingViewsNames
        {
            get
            {
                // Excludes only the first entry matching this view's name exactly
                // (case-sensitive).
                return Views.GetCurrentNames(Name);
            }
        }

        #endregion
    }
}
