using System;
using System.IO;
using System.Windows;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using Prism.Runtime.Common.Resources.Branding;

namespace Prism.Runtime.Base
{
    /// <summary>
    /// Provides methods for global settings uses in all app types.
    /// </summary>
    public static class AppStatics
    {
        private const string FORMAT_COPYRIGHT = "© {0}. {1} by {2} ltd. All rights reserved";

        #region static fields

        static string _appTypeName;

        static string _copyRight;

        /// <summary>
        /// Stays None until Setup runs. ProductDataFolder and IsViewerApp read it through AppType,
        /// so reading them before Setup treats the app as None.
        /// </summary>
        static AppType _appType = AppType.None;

        static string _product;

        static string _company = Brand.Brand_company;

        /// <summary>
        /// Boolean.Parse accepts only "true" or "false", ignoring case and surrounding white space.
        /// Any other brand value throws a FormatException, which surfaces as a
        /// TypeInitializationException on the first use of AppStatics. The three flags below are
        /// parsed the same way.
        /// </summary>
        static bool _isTracking = Boolean.Parse(Brand.IsTracking);

        static bool _isRebranded = Boolean.Parse(Brand.IsRebranded);

        static bool _isLicenseRequired = Boolean.Parse(Brand.IsLicenseRequired);

        static bool _isSupportWebsiteAccessAllowed = Boolean.Parse(Brand.IsSupportWebsiteAccessAllowed);

        /// <summary>
        /// The four cached folder paths are filled on their first read while file access is
        /// allowed. Because the getters test for null or empty, an empty value counts as not yet
        /// computed and is rebuilt on the next read.
        /// </summary>
        static string _companyDataFolder;

        static string _productDataFolder;

        static string _repositoryFolder;

        static string _resourceFolder;

        #endregion

        #region Public methods

        /// <summary>
        /// Intialize App Statics settings.
        /// 
        /// Should be call before any other setting method.
        /// </summary>
        /// <param name="apptype">Application type.</param>
        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public static void Setup(AppType apptype)
        {
            _appType = apptype;
            _product = "Undefined";
            // The lower-cased enum name becomes the suffix of a Brand property. For example,
            // AppType.Viewer gives "viewer", so the lookup asks for a public static property named
            // "Brand_viewer". The match is case-sensitive, so the property name must be lower-case
            // after the prefix.
            _appTypeName = apptype.ToString().ToLower();
            try
            {
                // If no such property exists, GetProperty returns null and GetValue throws. The
                // empty catch then leaves _product as "Undefined". A value that is not a string
                // makes the cast throw, with the same result.
                _product = (string)typeof(Brand).GetProperty("Brand_" + _appTypeName, BindingFlags.Static | BindingFlags.Public).GetValue(null, null);
            }
            catch
            {

            }
        }

        #endregion
        #region static properies
        /// <summary>
        /// Gets the folder where all the data between app is shared.
        /// </summary>
        public static string CompanyDataFolder
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                //Use the default file path.

                if (!CommonConstants.IsFileAccessAllowed)
                {
                    // The empty result is not stored in the field, so the real folder is still
                    // computed on a later read if access is allowed by then.
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(_companyDataFolder))
                {
                    Environment.SpecialFolder specialFolder = Environment.SpecialFolder.ApplicationData;

                    // If there is no user name or the process runs as the system account, the
                    // machine-wide common application data folder replaces the per-user one.
                    if (string.IsNullOrEmpty(Environment.UserName) || WindowsIdentity.GetCurrent().IsSystem)
                    {
                        specialFolder = Environment.SpecialFolder.CommonApplicationData;
                    }

                    string folder = Environment.GetFolderPath(specialFolder);

                    // GetFolderPath returns an empty string when a folder is unavailable, and an
                    // empty string is not rooted. Falling back to the common folder keeps the
                    // result an absolute path.
                    if (!Path.IsPathRooted(folder))
                    {
                        folder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    }

                    // Company is read only here, at first computation. A base folder F and company
                    // C give F\C, and later changes to Company leave this cached path unchanged.
                    _companyDataFolder = Path.Combine(folder, Company);
                }
                return _companyDataFolder;
            }
        }

        /// <summary>
        /// Gets base folder where build specific data is stored.
        /// </summary>
        public static string ProductDataFolder
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {

                if (!CommonConstants.IsFileAccessAllowed)
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(_productDataFolder))
                {
                    // The desktop folder is the default. Only PrismServer and Service pick other
                    // brand folders, so None (before Setup), Viewer and every other type share the
                    // desktop subfolder.
                    string subFolder = Brand.Folder_desktop;

                    if (AppType == AppType.PrismServer)
                    {
                        subFolder = Brand.Folder_server;
                    }

                    else if (AppType == AppType.Service)
                    {
                        subFolder = Brand.Folder_web;
                    }

                    _productDataFolder = Path.Combine(CompanyDataFolder, subFolder);
                }
                return _productDataFolder;
            }
        }

        /// <summary>
        /// Folder where the local repositories <see cref="LocalServer"/>, is found.
        /// </summary>
        public static string RepositoryFolder
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!CommonConstants.IsFileAccessAllowed)
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(_repositoryFolder))
                {
                    // The repository sits one level below the product folder:
                    // CompanyDataFolder\subfolder\LocalRepository2.0.
                    _repositoryFolder = Path.Combine(ProductDataFolder, "LocalRepository2.0");
                }
                return _repositoryFolder;
            }
        }

        /// <summary>
        /// Folder where the localization resources is found.
        /// </summary>
        public static string ResourcesFolder
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (!CommonConstants.IsFileAccessAllowed)
                {
                    return string.Empty;
                }

                if (string.IsNullOrEmpty(_resourceFolder))
                {
                    // Nesting Resources inside the repository gives the full chain
                    // CompanyDataFolder\subfolder\LocalRepository2.0\Resources. An empty
                    // ProductDataFolder still yields a relative path here.
                    _resourceFolder = Path.Combine(RepositoryFolder, "Resources");
                }
                return _resourceFolder;
            }
        }

        /// <summary>
        /// Indicate that usage should be tracked.
        /// </summary>
        public static bool IsTracking
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isTracking;
            }
        }

        /// <summary>
        /// Indicate app is rebaned.
        /// </summary>
        public static bool IsRebranded
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isRebranded;
            }
        }

        /// <summary>
        /// Indicate that fenbeno branding should be hidden.
        /// </summary>
        public static bool IsFenbenoBrandHidden
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Derived from the same brand flag as IsSupportWebsiteAccessAllowed, so exactly
                // one of the two is true.
                return !_isSupportWebsiteAccessAllowed;
            }
        }

        /// <summary>
        /// If true its possible to access withe the products support website.
        /// </summary>
        public static bool IsSupportWebsiteAccessAllowed
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isSupportWebsiteAccessAllowed;
            }
        }

        /// <summary>
        /// Indicate that liscense files should be used.
        /// </summary>
        public static bool IsLicenseRequired
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _isLicenseRequired;
            }
        }

        /// <summary>
        /// True if current appliation is a viewer.
        /// </summary>
        public static bool IsViewerApp
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // ActiveX is grouped with Viewer. Every other type, including None before Setup,
                // gives false.
                return AppType == AppType.Viewer || AppType == AppType.ActiveX;
            }
        }

        /// <summary>
        /// Gets the type of the building appliation.
        /// </summary>
        public static AppType AppType
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _appType;
            }
        }

        /// <summary>
        /// Gets the applications type name. 
        /// </summary>
        public static string AppTypeName
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Null until Setup runs. After that it holds the lower-cased enum name, e.g.
                // "viewer" for AppType.Viewer.
                return _appTypeName;
            }
        }

        /// <summary>
        /// Brand company.
        /// </summary>
        public static string Company
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _company;
            }

            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _company = value;
            }
        }

        /// <summary>
        /// Display name of the product.
        /// </summary>
        public static string Product
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _product;
            }

            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _product = value;
            }
        }

        /// <summary>
        /// Copyright formatted for this application.
        /// </summary>
        public static string Copyright
        {
            [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The text is built once, so the year is the one current at the first read. For
                // example, Product "P" and Company "C" give "© <year>. P by C ltd. All rights
                // reserved".
                if (_copyRight == null)
                {
                    _copyRight = string.Format(FORMAT_COPYRIGHT, DateTime.Now.Year, Product, Company);
                }
                return _copyRight;
            }
        }
        #endregion
    }
}
