using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValvaRo
{
    using System.Data.Objects;

    /// <summary>
    /// This is the unit of work for the settings store. Each instance tracks the entities it loads
    /// or adds, and writes them back only when SaveChanges is called. Every constructor passes
    /// "PrismEntities" as the default container name, so the entity set names used below are
    /// resolved against that container.
    /// </summary>
    public class PrismEntities : ObjectContext
    {
        #region Private fields

        private ObjectSet<psm_app> _psm_app;
        private ObjectSet<psm_app_settings> _psm_app_settings;
        private ObjectSet<psm_app_user_rule> _psm_app_user_rule;
        private ObjectSet<psm_ctlg_cloud> _psm_ctlg_cloud;
        private ObjectSet<psm_ctlg_database> _psm_ctlg_database;
        private ObjectSet<psm_ctlg_process> _psm_ctlg_process;
        private ObjectSet<psm_ctlg_table> _psm_ctlg_table;
        private ObjectSet<psm_data_context> _psm_data_context;
        private ObjectSet<psm_datasource> _psm_datasource;
        private ObjectSet<psm_dsb> _psm_dsb;
        private ObjectSet<psm_dsb_container> _psm_dsb_container;
        private ObjectSet<psm_dsb_container_dsb_user_rule> _psm_dsb_container_dsb_user_rule;
        private ObjectSet<psm_dsb_resource> _psm_dsb_resource;
        private ObjectSet<psm_dsb_user_rule> _psm_dsb_user_rule;
        private ObjectSet<psm_metadata_repository> _psm_metadata_repository;
        private ObjectSet<psm_openid_providers> _psm_openid_providers;
        private ObjectSet<psm_roles> _psm_roles;
        private ObjectSet<psm_user_dsb> _psm_user_dsb;
        private ObjectSet<psm_users> _psm_users;
        private ObjectSet<psm_users_authentication> _psm_users_authentication;
        private ObjectSet<psm_users_provider> _psm_users_provider;
        private ObjectSet<psm_users_psm_openid_providers> _psm_users_psm_openid_providers;
        private ObjectSet<psm_users_roles> _psm_users_roles;
        private ObjectSet<psm_widget> _psm_widget;
        private ObjectSet<psm_widget_container> _psm_widget_container;
        private ObjectSet<psm_widget_instance> _psm_widget_instance;
        private ObjectSet<psm_widget_type> _psm_widget_type;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new PrismEntities object using the connection string found in the 'PrismEntities' section of the application configuration file.
        /// </summary>
        public PrismEntities() : base("name=PrismEntities", "PrismEntities")
        {
            // With lazy loading on, reading a navigation property such as psm_app or
            // psm_app_settings queries the database the first time it is read. That only works
            // while this context is alive and the entity is still attached to it. Turning lazy
            // loading off would make those properties return empty collections or null references
            // unless callers use Include or Load explicitly.
            ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Initialize a new PrismEntities object.
        /// </summary>
        public PrismEntities(string connectionString) : base(connectionString, "PrismEntities")
        {
            // This needs to match the parameterless constructor so that navigation properties
            // behave the same whichever connection source is used.
            ContextOptions.LazyLoadingEnabled = true;
        }
    
        /// <summary>
        /// Initialize a new PrismEntities object.
        /// </summary>
        public PrismEntities(System.Data.EntityClient.EntityConnection connection) : base(connection, "PrismEntities")
        {
            // This needs to match the other constructors. The caller owns the EntityConnection
            // passed in, but this context opens it when a query or save needs it.
            ContextOptions.LazyLoadingEnabled = true;
        }

        #endregion
        #region ObjectSet Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_app> psm_app
        {
            get
            {
                // A null field means this set has not been requested yet on this context instance.
                // The set is built on first use rather than in the constructor, so unused sets
                // cost nothing.
                if ((this._psm_app == null))
                {
                    // The string must match the entity set name in the model exactly. A typo
                    // compiles fine but throws when this property is first read. The set is
                    // created once per context and cached, so later reads return the same
                    // instance.
                    this._psm_app = base.CreateObjectSet<psm_app>("psm_app");
                }
                return this._psm_app;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_app_settings> psm_app_settings
        {
            get
            {
                if ((this._psm_app_settings == null))
                {
                    this._psm_app_settings = base.CreateObjectSet<psm_app_settings>("psm_app_settings");
                }
                return this._psm_app_settings;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_app_user_rule> psm_app_user_rule
        {
            get
            {
                if ((this._psm_app_user_rule == null))
                {
                    this._psm_app_user_rule = base.CreateObjectSet<psm_app_user_rule>("psm_app_user_rule");
                }
                return this._psm_app_user_rule;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_ctlg_cloud> psm_ctlg_cloud
        {
            get
            {
                if ((this._psm_ctlg_cloud == null))
                {
                    this._psm_ctlg_cloud = base.CreateObjectSet<psm_ctlg_cloud>("psm_ctlg_cloud");
                }
                return this._psm_ctlg_cloud;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_ctlg_database> psm_ctlg_database
        {
            get
            {
                if ((this._psm_ctlg_database == null))
                {
                    this._psm_ctlg_database = base.CreateObjectSet<psm_ctlg_database>("psm_ctlg_database");
                }
                return this._psm_ctlg_database;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_ctlg_process> psm_ctlg_process
        {
            get
            {
                if ((this._psm_ctlg_process == null))
                {
                    this._psm_ctlg_process = base.CreateObjectSet<psm_ctlg_process>("psm_ctlg_process");
                }
                return this._psm_ctlg_process;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_ctlg_table> psm_ctlg_table
        {
            get
            {
                if ((this._psm_ctlg_table == null))
                {
                    this._psm_ctlg_table = base.CreateObjectSet<psm_ctlg_table>("psm_ctlg_table");
                }
                return this._psm_ctlg_table;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_data_context> psm_data_context
        {
            get
            {
                if ((this._psm_data_context == null))
                {
                    this._psm_data_context = base.CreateObjectSet<psm_data_context>("psm_data_context");
                }
                return this._psm_data_context;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_datasource> psm_datasource
        {
            get
            {
                if ((this._psm_datasource == null))
                {
                    this._psm_datasource = base.CreateObjectSet<psm_datasource>("psm_datasource");
                }
                return this._psm_datasource;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_dsb> psm_dsb
        {
            get
            {
                if ((this._psm_dsb == null))
                {
                    this._psm_dsb = base.CreateObjectSet<psm_dsb>("psm_dsb");
                }
                return this._psm_dsb;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_dsb_container> psm_dsb_container
        {
            get
            {
                if ((this._psm_dsb_container == null))
                {
                    this._psm_dsb_container = base.CreateObjectSet<psm_dsb_container>("psm_dsb_container");
                }
                return this._psm_dsb_container;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_dsb_container_dsb_user_rule> psm_dsb_container_dsb_user_rule
        {
            get
            {
                if ((this._psm_dsb_container_dsb_user_rule == null))
                {
                    this._psm_dsb_container_dsb_user_rule = base.CreateObjectSet<psm_dsb_container_dsb_user_rule>("psm_dsb_container_dsb_user_rule");
                }
                return this._psm_dsb_container_dsb_user_rule;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_dsb_resource> psm_dsb_resource
        {
            get
            {
                if ((this._psm_dsb_resource == null))
                {
                    this._psm_dsb_resource = base.CreateObjectSet<psm_dsb_resource>("psm_dsb_resource");
                }
                return this._psm_dsb_resource;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_dsb_user_rule> psm_dsb_user_rule
        {
            get
            {
                if ((this._psm_dsb_user_rule == null))
                {
                    this._psm_dsb_user_rule = base.CreateObjectSet<psm_dsb_user_rule>("psm_dsb_user_rule");
                }
                return this._psm_dsb_user_rule;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_metadata_repository> psm_metadata_repository
        {
            get
            {
                if ((this._psm_metadata_repository == null))
                {
                    this._psm_metadata_repository = base.CreateObjectSet<psm_metadata_repository>("psm_metadata_repository");
                }
                return this._psm_metadata_repository;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_openid_providers> psm_openid_providers
        {
            get
            {
                if ((this._psm_openid_providers == null))
                {
                    this._psm_openid_providers = base.CreateObjectSet<psm_openid_providers>("psm_openid_providers");
                }
                return this._psm_openid_providers;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_roles> psm_roles
        {
            get
            {
                if ((this._psm_roles == null))
                {
                    this._psm_roles = base.CreateObjectSet<psm_roles>("psm_roles");
                }
                return this._psm_roles;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_user_dsb> psm_user_dsb
        {
            get
            {
                if ((this._psm_user_dsb == null))
                {
                    this._psm_user_dsb = base.CreateObjectSet<psm_user_dsb>("psm_user_dsb");
                }
                return this._psm_user_dsb;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_users> psm_users
        {
            get
            {
                if ((this._psm_users == null))
                {
                    this._psm_users = base.CreateObjectSet<psm_users>("psm_users");
                }
                return this._psm_users;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_users_authentication> psm_users_authentication
        {
            get
            {
                if ((this._psm_users_authentication == null))
                {
                    this._psm_users_authentication = base.CreateObjectSet<psm_users_authentication>("psm_users_authentication");
                }
                return this._psm_users_authentication;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_users_provider> psm_users_provider
        {
            get
            {
                if ((this._psm_users_provider == null))
                {
                    this._psm_users_provider = base.CreateObjectSet<psm_users_provider>("psm_users_provider");
                }
                return this._psm_users_provider;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_users_psm_openid_providers> psm_users_psm_openid_providers
        {
            get
            {
                if ((this._psm_users_psm_openid_providers == null))
                {
                    this._psm_users_psm_openid_providers = base.CreateObjectSet<psm_users_psm_openid_providers>("psm_users_psm_openid_providers");
                }
                return this._psm_users_psm_openid_providers;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_users_roles> psm_users_roles
        {
            get
            {
                if ((this._psm_users_roles == null))
                {
                    this._psm_users_roles = base.CreateObjectSet<psm_users_roles>("psm_users_roles");
                }
                return this._psm_users_roles;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_widget> psm_widget
        {
            get
            {
                if ((this._psm_widget == null))
                {
                    this._psm_widget = base.CreateObjectSet<psm_widget>("psm_widget");
                }
                return this._psm_widget;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_widget_container> psm_widget_container
        {
            get
            {
                if ((this._psm_widget_container == null))
                {
                    this._psm_widget_container = base.CreateObjectSet<psm_widget_container>("psm_widget_container");
                }
                return this._psm_widget_container;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_widget_instance> psm_widget_instance
        {
            get
            {
                if ((this._psm_widget_instance == null))
                {
                    this._psm_widget_instance = base.CreateObjectSet<psm_widget_instance>("psm_widget_instance");
                }
                return this._psm_widget_instance;
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public ObjectSet<psm_widget_type> psm_widget_type
        {
            get
            {
                if ((this._psm_widget_type == null))
                {
                    this._psm_widget_type = base.CreateObjectSet<psm_widget_type>("psm_widget_type");
                }
                return this._psm_widget_type;
            }
        }

        #endregion
        #region AddTo Methods
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_app EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_app(psm_app psm_app)
        {
            // AddObject puts the entity into the Added state under the named set. Nothing reaches
            // the database until SaveChanges. The set name has to match the name used by the
            // psm_app property, or the call throws at runtime.
            base.AddObject("psm_app", psm_app);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_app_settings EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_app_settings(psm_app_settings psm_app_settings)
        {
            // The entity is only tracked as Added here. A psm_app it points to through psm_app is
            // added along with it if that app is not yet tracked.
            base.AddObject("psm_app_settings", psm_app_settings);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_app_user_rule EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_app_user_rule(psm_app_user_rule psm_app_user_rule)
        {
            // The entity is tracked as Added, and it is inserted when SaveChanges runs. Both
            // can_publish and can_share may be left null.
            base.AddObject("psm_app_user_rule", psm_app_user_rule);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_ctlg_cloud EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_ctlg_cloud(psm_ctlg_cloud psm_ctlg_cloud)
        {
            base.AddObject("psm_ctlg_cloud", psm_ctlg_cloud);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_ctlg_database EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_ctlg_database(psm_ctlg_database psm_ctlg_database)
        {
            base.AddObject("psm_ctlg_database", psm_ctlg_database);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_ctlg_process EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_ctlg_process(psm_ctlg_process psm_ctlg_process)
        {
            base.AddObject("psm_ctlg_process", psm_ctlg_process);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_ctlg_table EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_ctlg_table(psm_ctlg_table psm_ctlg_table)
        {
            base.AddObject("psm_ctlg_table", psm_ctlg_table);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_data_context EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_data_context(psm_data_context psm_data_context)
        {
            base.AddObject("psm_data_context", psm_data_context);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_datasource EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_datasource(psm_datasource psm_datasource)
        {
            base.AddObject("psm_datasource", psm_datasource);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_dsb EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_dsb(psm_dsb psm_dsb)
        {
            base.AddObject("psm_dsb", psm_dsb);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_dsb_container EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_dsb_container(psm_dsb_container psm_dsb_container)
        {
            base.AddObject("psm_dsb_container", psm_dsb_container);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_dsb_container_dsb_user_rule EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_dsb_container_dsb_user_rule(psm_dsb_container_dsb_user_rule psm_dsb_container_dsb_user_rule)
        {
            base.AddObject("psm_dsb_container_dsb_user_rule", psm_dsb_container_dsb_user_rule);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_dsb_resource EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_dsb_resource(psm_dsb_resource psm_dsb_resource)
        {
            base.AddObject("psm_dsb_resource", psm_dsb_resource);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_dsb_user_rule EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_dsb_user_rule(psm_dsb_user_rule psm_dsb_user_rule)
        {
            base.AddObject("psm_dsb_user_rule", psm_dsb_user_rule);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_metadata_repository EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_metadata_repository(psm_metadata_repository psm_metadata_repository)
        {
            base.AddObject("psm_metadata_repository", psm_metadata_repository);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_openid_providers EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_openid_providers(psm_openid_providers psm_openid_providers)
        {
            base.AddObject("psm_openid_providers", psm_openid_providers);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_roles EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_roles(psm_roles psm_roles)
        {
            base.AddObject("psm_roles", psm_roles);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_user_dsb EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_user_dsb(psm_user_dsb psm_user_dsb)
        {
            base.AddObject("psm_user_dsb", psm_user_dsb);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_users EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_users(psm_users psm_users)
        {
            base.AddObject("psm_users", psm_users);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_users_authentication EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_users_authentication(psm_users_authentication psm_users_authentication)
        {
            base.AddObject("psm_users_authentication", psm_users_authentication);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_users_provider EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_users_provider(psm_users_provider psm_users_provider)
        {
            base.AddObject("psm_users_provider", psm_users_provider);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_users_psm_openid_providers EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_users_psm_openid_providers(psm_users_psm_openid_providers psm_users_psm_openid_providers)
        {
            base.AddObject("psm_users_psm_openid_providers", psm_users_psm_openid_providers);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_users_roles EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_users_roles(psm_users_roles psm_users_roles)
        {
            base.AddObject("psm_users_roles", psm_users_roles);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_widget EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_widget(psm_widget psm_widget)
        {
            base.AddObject("psm_widget", psm_widget);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_widget_container EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_widget_container(psm_widget_container psm_widget_container)
        {
            base.AddObject("psm_widget_container", psm_widget_container);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_widget_instance EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_widget_instance(psm_widget_instance psm_widget_instance)
        {
            base.AddObject("psm_widget_instance", psm_widget_instance);
        }
    
        /// <summary>
        /// Deprecated Method for adding a new object to the psm_widget_type EntitySet. Consider using the .Add method of the associated ObjectSet&lt;T&gt; property instead.
        /// </summary>
        public void AddTopsm_widget_type(psm_widget_type psm_widget_type)
        {
            base.AddObject("psm_widget_type", psm_widget_type);
        }

        #endregion
    }
    

    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_app")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class psm_app : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_app object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_app Createpsm_app(global::System.Int32 id)
        {
            // The factory sets only the key. The navigation collections start empty and are filled
            // by the relationship manager.
            psm_app psm_app = new psm_app();
            // Setting id on a new, untracked object only stores the value. The key rule that
            // blocks changes applies once the object is attached.
            psm_app.id = id;
            return psm_app;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                // Change notifications are raised only when the value really differs. On a tracked
                // entity, the id is part of the EntityKey. Changing it after attach makes Entity
                // Framework throw, but writing the same value again is harmless.
                if (_id != value)
                {
                    // ReportPropertyChanging must come before the field is written so the state
                    // manager can record the original value. Keep the Changing/assign/Changed
                    // order.
                    this.ReportPropertyChanging("id");
                    // For a non-nullable int, SetValidValue returns the value unchanged. The call
                    // keeps every property setter going through the same validation path.
                    this._id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }
        private int _id;

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_app_settings_psm_application", "psm_app_settings")]
        public EntityCollection<psm_app_settings> psm_app_settings
        {
            get
            {
                // The relationship name and role must match the association in the model, or the
                // call throws when this property is read. While the entity is attached and lazy
                // loading is on, the first read loads the related rows.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<psm_app_settings>("PrismModel.FK_psm_app_settings_psm_application", "psm_app_settings");
            }
            set
            {
                // A null assignment is ignored, so the existing collection stays in place. A
                // non-null value is adopted as the related collection, which is how
                // deserialization restores the association.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<psm_app_settings>("PrismModel.FK_psm_app_settings_psm_application", "psm_app_settings", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_app_user_rule_psm_app", "psm_app_user_rule")]
        public EntityCollection<psm_app_user_rule> psm_app_user_rule
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<psm_app_user_rule>("PrismModel.FK_psm_app_user_rule_psm_app", "psm_app_user_rule");
            }
            set
            {
                // The null guard works the same way as on psm_app_settings. Assigning null neither
                // clears nor detaches the related rules.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<psm_app_user_rule>("PrismModel.FK_psm_app_user_rule_psm_app", "psm_app_user_rule", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_container_psm_app", "psm_dsb_container")]
        public EntityCollection<psm_dsb_container> psm_dsb_container
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<psm_dsb_container>("PrismModel.FK_psm_dsb_container_psm_app", "psm_dsb_container");
            }
            set
            {
                // The null guard works the same way as on psm_app_settings. Clearing the link has
                // to be done through the collection, not by assigning null.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<psm_dsb_container>("PrismModel.FK_psm_dsb_container_psm_app", "psm_dsb_container", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_app_settings")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class psm_app_settings : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_app_settings object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_app_settings Createpsm_app_settings(global::System.Int32 id)
        {
            psm_app_settings psm_app_settings = new psm_app_settings();
            psm_app_settings.id = id;
            return psm_app_settings;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                // This works the same way as on psm_app. An unchanged id skips notification, and
                // changing the key of a tracked entity throws.
                if (_id != value)
                {
                    this.ReportPropertyChanging("id");
                    this._id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }
        private int _id;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string title
        {
            get
            {
                return _title;
            }
            set
            {
                // Unlike id, there is no equality check, so assigning the current title again
                // still reports a change and marks the property modified.
                this.ReportPropertyChanging("title");
                // Passing true allows null, which matches IsNullable=true on this property. With
                // false, a null title would throw a ConstraintException.
                this._title = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("title");
            }
        }
        private string _title;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public string theme
        {
            get
            {
                return _theme;
            }
            set
            {
                this.ReportPropertyChanging("theme");
                // Null is accepted here too, as it is for title.
                this._theme = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("theme");
            }
        }
        private string _theme;

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_app_settings_psm_application", "psm_app")]
        public psm_app psm_app
        {
            get
            {
                // Reading Value may trigger a lazy load of the owning app. It returns null when
                // the settings row has no app.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_app>("PrismModel.FK_psm_app_settings_psm_application", "psm_app").Value;
            }
            // Assigning Value replaces the association on both ends. The old app's
            // psm_app_settings collection loses this row, and the new one gains it.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_app>("PrismModel.FK_psm_app_settings_psm_application", "psm_app").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<psm_app> psm_appReference
        {
            get
            {
                // This returns the reference object itself rather than its Value. Callers can use
                // IsLoaded or Load() to control loading explicitly instead of relying on lazy
                // loading.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_app>("PrismModel.FK_psm_app_settings_psm_application", "psm_app");
            }
            set
            {
                // A null assignment is ignored, so the existing reference stays in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_app>("PrismModel.FK_psm_app_settings_psm_application", "psm_app", value);
                }
            }
        }

        #endregion
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_app_user_rule")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class psm_app_user_rule : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_app_user_rule object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_app_user_rule Createpsm_app_user_rule(global::System.Int32 id)
        {
            psm_app_user_rule psm_app_user_rule = new psm_app_user_rule();
            psm_app_user_rule.id = id;
            return psm_app_user_rule;
        }

        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        public int id
        {
            get
            {
                return _id;
            }
            set
            {
                if (_id != value)
                {
                    // This follows the same rules as the other key setters. Changing id on a
                    // tracked entity throws.
                    this.ReportPropertyChanging("id");
                    this._id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }
        private int _id;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<bool> can_publish
        {
            get
            {
                return _can_publish;
            }
            set
            {
                this.ReportPropertyChanging("can_publish");
                // Nullable<bool> allows three states: true, false and null, where null means no
                // value has been stored. Code that reads this must handle null separately, not
                // treat it as false.
                this._can_publish = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("can_publish");
            }
        }
        private Nullable<bool> _can_publish;
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMemberAttribute()]
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<bool> can_share
        {
            get
            {
                return _can_share;
            }
            set
            {
                this.ReportPropertyChanging("can_share");
                // This column has the same three states as can_publish. Null here is a different
                // state from false.
                this._can_share = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("can_share");
            }
        }
        private Nullable<bool> _can_share;

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_app_user_rule_psm_app", "psm_app")]
        public psm_app psm_app
        {
            get
            {
                // The association here differs from the one on psm_app_settings.
                // FK_psm_app_user_rule_psm_app links rules to apps, so this reference loads
                // through that association only.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_app>("PrismModel.FK_psm_app_user_rule_psm_app", "psm_app").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_app>("PrismModel.FK_psm_app_user_rule_psm_app", "psm_app").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<psm_app> psm_appReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_app>("PrismModel.FK_psm_app_user_rule_psm_app", "psm_app");
            }
            set
            {
                // A null assignment is ignored, so the existing app link stays in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_app>("PrismModel.FK_psm_app_user_rule_psm_app", "psm_app", value);
                }
            }
        }
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_app_user_rule_psm_users", "psm_users")]
        public psm_users psm_users
        {
            get
            {
                // This may lazily load the user. It returns null when no user is linked.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_app_user_rule_psm_users", "psm_users").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_app_user_rule_psm_users", "psm_users").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<psm_users> psm_usersReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_app_user_rule_psm_users", "psm_users");
            }
            set
            {
                // A null assignment is ignored, so the existing user link stays in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_users>("PrismModel.FK_psm_app_user_rule_psm_users", "psm_users", value);
                }
            }
        }

        #endregion
    }

    #endregion

}
