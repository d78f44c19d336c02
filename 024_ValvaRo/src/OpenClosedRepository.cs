/*
 * Exposes one lazily created instance of each data repository, typed by the context manager
 * TManager, through static properties. Each getter builds its repository with a parameterless
 * constructor on first read and returns that same object afterwards. Each setter replaces it, and
 * assigning null makes the next read build a fresh one. Static fields exist once per closed
 * generic type, so MaestroRepositoryBase and the non-generic RepositoryBase share one set of
 * instances, since both derive from RepositoryBase<MaestroObjectContextManager>.
 */
using ValvaRo.Repository;

namespace ValvaRo
{
    /// <summary>
    /// TManager must derive from ObjectContextManager&lt;PrismEntities&gt;. It is passed unchanged
    /// to every repository type, so all repositories of one closed type share the same kind of
    /// context manager.
    /// </summary>
    public class RepositoryBase<TManager> where TManager : ObjectContextManager<PrismEntities>
    {
        internal static object SyncLock = new object();

        private static UserDashboardRepository<TManager> _userDashboardRepository = null;
        /// <summary>
        /// Built on the first read and then kept in the static field for every later read through
        /// this closed type.
        /// </summary>
        public static UserDashboardRepository<TManager> UserDashboardRepository
        {
            get
            {
                if (_userDashboardRepository == null)
                {
                    _userDashboardRepository = new UserDashboardRepository<TManager>();
                }
                return _userDashboardRepository;
            }
            set { _userDashboardRepository = value; }
        }

        private static DashboardRepository<TManager> _dashboardRepository = null;
        /// <summary>
        /// After the setter assigns an instance, every later read returns it as is, and nothing is
        /// constructed while the field is non-null.
        /// </summary>
        public static DashboardRepository<TManager> DashboardRepository
        {
            get
            {
                if (_dashboardRepository == null)
                {
                    _dashboardRepository = new DashboardRepository<TManager>();
                }
                return _dashboardRepository;
            }
            set { _dashboardRepository = value; }
        }

        internal static bool _applyLock = false;

        private static AppRepository<TManager> _appRepository = null;
        /// <summary>
        /// Assigning null does not leave the property empty: the next read constructs a new
        /// AppRepository&lt;TManager&gt;.
        /// </summary>
        public static AppRepository<TManager> AppRepository
        {
            get
            {
                if (_appRepository == null)
                {
                    _appRepository = new AppRepository<TManager>();
                }
                return _appRepository;
            }
            set
            {
                _appRepository = value;
            }
        }

        private static UserRepository<TManager> _userRepository = null;
        /// <summary>
        /// Instances belong to one closed type: RepositoryBase&lt;A&gt;.UserRepository and
        /// RepositoryBase&lt;B&gt;.UserRepository are separate objects.
        /// </summary>
        public static UserRepository<TManager> UserRepository
        {
            get
            {
                if (_userRepository == null)
                {
                    _userRepository = new UserRepository<TManager>();
                }
                return _userRepository;
            }
            set
            {
                _userRepository = value;
            }
        }

        private static DashboardContainersRepository<TManager> _dashboardContainerRepository = null;
        /// <summary>
        /// The returned object lives as long as the static field holds it; nothing in this class
        /// disposes it.
        /// </summary>
        public static DashboardContainersRepository<TManager> DashboardContainersRepository
        {
            get
            {
                if (_dashboardContainerRepository == null)
                {
                    _dashboardContainerRepository = new DashboardContainersRepository<TManager>();
                }
                return _dashboardContainerRepository;
            }
            set
            {
                _dashboardContainerRepository = value;
            }
        }

        private static UserDashboardRuleRepository<TManager> _userDashboardRuleRepository = null;
        /// <summary>
        /// Built only when first read, so a repository that is never read is never constructed.
        /// </summary>
        public static UserDashboardRuleRepository<TManager> UserDashboardRuleRepository
        {
            get
            {
                if (_userDashboardRuleRepository == null)
                {
                    _userDashboardRuleRepository = new UserDashboardRuleRepository<TManager>();
                }
                return _userDashboardRuleRepository;
            }
            set
            {
                _userDashboardRuleRepository = value;
            }
        }

        private static DataSourceRepository<TManager> _dataSourceRepository = null;
        /// <summary>
        /// Follows the same create-on-first-read, replace-by-setter pattern as the properties
        /// above.
        /// </summary>
        public static DataSourceRepository<TManager> DataSourceRepository
        {
            get
            {
                if (_dataSourceRepository == null)
                {
                    _dataSourceRepository = new DataSourceRepository<TManager>();
                }
                return _dataSourceRepository;
            }
            set
            {
                _dataSourceRepository = value;
            }
        }

        private static UserAuthenticationRepository<TManager> _userAuthenticationRepository = null;
        /// <summary>
        /// The getter builds the repository once per closed type and reuses it for every caller.
        /// </summary>
        public static UserAuthenticationRepository<TManager> UserAuthenticationRepository
        {
            get
            {
                if (_userAuthenticationRepository == null)
                {
                    _userAuthenticationRepository = new UserAuthenticationRepository<TManager>();
                }
                return _userAuthenticationRepository;
            }
            set
            {
                _userAuthenticationRepository = value;
            }
        }

        private static UsersInRolesRepository<TManager> _usersInRolesRepository = null;
        /// <summary>
        /// A value set here is seen by every caller of the same closed type, including
        /// MaestroRepositoryBase when TManager is MaestroObjectContextManager.
        /// </summary>
        public static UsersInRolesRepository<TManager> UsersInRolesRepository
        {
            get
            {
                if (_usersInRolesRepository == null)
                {
                    _usersInRolesRepository = new UsersInRolesRepository<TManager>();
                }
                return _usersInRolesRepository;
            }
            set
            {
                _usersInRolesRepository = value;
            }
        }

        private static WidgetInstanceRepository<TManager> _widgetInstanceRepository = null;
        /// <summary>
        /// Reading this property has a side effect the first time: it constructs
        /// WidgetInstanceRepository&lt;TManager&gt;.
        /// </summary>
        public static WidgetInstanceRepository<TManager> WidgetInstanceRepository
        {
            get
            {
                if (_widgetInstanceRepository == null)
                {
                    _widgetInstanceRepository = new WidgetInstanceRepository<TManager>();
                }
                return _widgetInstanceRepository;
            }
            set
            {
                _widgetInstanceRepository = value;
            }
        }


        private static WidgetContainerRepository<TManager> _widgetContainerRepository = null;
        /// <summary>
        /// Lazily created and replaceable in the same way as WidgetInstanceRepository.
        /// </summary>
        public static WidgetContainerRepository<TManager> WidgetContainerRepository
        {
            get
            {
                if (_widgetContainerRepository == null)
                {
                    _widgetContainerRepository = new WidgetContainerRepository<TManager>();
                }
                return _widgetContainerRepository;
            }
            set
            {
                _widgetContainerRepository = value;
            }
        }

        private static WidgetRepository<TManager> _widgetRepository = null;
        /// <summary>
        /// Null in the field means "not built yet"; the getter never returns null.
        /// </summary>
        public static WidgetRepository<TManager> WidgetRepository
        {
            get
            {
                if (_widgetRepository == null)
                {
                    _widgetRepository = new WidgetRepository<TManager>();
                }
                return _widgetRepository;
            }
            set
            {
                _widgetRepository = value;
            }
        }

        private static UserProviderRepository<TManager> _userProviderRepository = null;
        /// <summary>
        /// One shared instance per closed type, created with a parameterless constructor.
        /// </summary>
        public static UserProviderRepository<TManager> UserProviderRepository
        {
            get
            {
                if (_userProviderRepository == null)
                {
                    _userProviderRepository = new UserProviderRepository<TManager>();
                }
                return _userProviderRepository;
            }
            set
            {
                _userProviderRepository = value;
            }
        }

        private static RoleRepository<TManager> _roleRepository = null;
        /// <summary>
        /// The same lazy pattern applies; the setter accepts any instance, including one built
        /// elsewhere.
        /// </summary>
        public static RoleRepository<TManager> RoleRepository
        {
            get
            {
                if (_roleRepository == null)
                {
                    _roleRepository = new RoleRepository<TManager>();
                }
                return _roleRepository;
            }
            set
            {
                _roleRepository = value;
            }
        }

        private static DashboardContainersRuleRepository<TManager> _dashboardContainersRuleRepository = null;
        /// <summary>
        /// The instance is created on the first read and returned unchanged until it is reassigned.
        /// </summary>
        public static DashboardContainersRuleRepository<TManager> DashboardContainersRuleRepository
        {
            get
            {
                if (_dashboardContainersRuleRepository == null)
                {
                    _dashboardContainersRuleRepository = new DashboardContainersRuleRepository<TManager>();
                }
                return _dashboardContainersRuleRepository;
            }
            set
            {
                _dashboardContainersRuleRepository = value;
            }
        }

        private static DataContextRepository<TManager> _dataContextRepository = null;
        /// <summary>
        /// The first read creates DataContextRepository&lt;TManager&gt;; later reads reuse it.
        /// </summary>
        public static DataContextRepository<TManager> DataContextRepository
        {
            get
            {
                if (_dataContextRepository == null)
                {
                    _dataContextRepository = new DataContextRepository<TManager>();
                }
                return _dataContextRepository;
            }
            set
            {
                _dataContextRepository = value;
            }
        }

        private static OpenIdUsersProvidersRespository<TManager> _openIdUsersProvidersRespository = null;
        /// <summary>
        /// global:: makes the lookup start at the root namespace, so the name resolves to
        /// ValvaRo.Repository whatever names are declared inside ValvaRo.
        /// </summary>
        public static global::ValvaRo.Repository.OpenIdUsersProvidersRespository<TManager> OpenIdUsersProvidersRespository
        {
            get
            {
                if (_openIdUsersProvidersRespository == null)
                {
                    _openIdUsersProvidersRespository = new global::ValvaRo.Repository.OpenIdUsersProvidersRespository<TManager>();
                }
                return _openIdUsersProvidersRespository;
            }
            set
            {
                _openIdUsersProvidersRespository = value;
            }
        }

        private static OpenIdProvidersRespository<TManager> _openIdProvidersRespository = null;
        /// <summary>
        /// Qualified with global:: like the property above, and created lazily in the same way.
        /// </summary>
        public static global::ValvaRo.Repository.OpenIdProvidersRespository<TManager> OpenIdProvidersRespository
        {
            get
            {
                if (_openIdProvidersRespository == null)
                {
                    _openIdProvidersRespository = new global::ValvaRo.Repository.OpenIdProvidersRespository<TManager>();
                }
                return _openIdProvidersRespository;
            }
            set
            {
                _openIdProvidersRespository = value;
            }
        }
    }

    /// <summary>
    /// Adds no members. Properties read through this class return the static instances of
    /// RepositoryBase&lt;MaestroObjectContextManager&gt;.
    /// </summary>
    public class MaestroRepositoryBase : RepositoryBase<MaestroObjectContextManager>
    {
    }
}

namespace ValvaRo
{
    /// <summary>
    /// The repositories of the Maestro object context (RepositoryBase.DashboardRepository, ...).
    /// </summary>
    public class RepositoryBase : RepositoryBase<MaestroObjectContextManager>
    {
    }
}
