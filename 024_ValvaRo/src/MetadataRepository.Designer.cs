namespace ValvaRo {
    using System;
	
	#region Entities
	
	/// <summary>
	/// No Metadata Documentation available.
	/// </summary>
	[global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_metadata_repository")]
	[global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
	[global::System.Serializable()]
	public partial class psm_metadata_repository : global::System.Data.Objects.DataClasses.EntityObject {
		/// <summary>
		/// Create a new psm_metadata_repository object.
		/// </summary>
		/// <param name="id">Initial value of the id property.</param>
		public static psm_metadata_repository Createpsm_metadata_repository(global::System.Int32 id) {
			psm_metadata_repository psm_metadata_repository = new psm_metadata_repository();
			psm_metadata_repository.id = id;
			return psm_metadata_repository;
		}
		/// <summary>
		/// No Metadata Documentation available.
		/// </summary>
		[global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
		[global::System.Runtime.Serialization.DataMemberAttribute()]
		public global::System.Int32 id {
			get {
				return _id;
			}
			set {
				if (_id != value) {
					idChanging(value);
					ReportPropertyChanging("id");
					_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
					ReportPropertyChanged("id");
					idChanged();
                }
            }
        }
        private global::System.Int32 _id;
        partial void idChanging(global::System.Int32 value);
        partial void idChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String datasource_id {
            get {
                return _datasource_id;
            }
            set {
                datasource_idChanging(value);
                ReportPropertyChanging("datasource_id");
                _datasource_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("datasource_id");
                datasource_idChanged();
            }
        }
        private global::System.String _datasource_id;
        partial void datasource_idChanging(global::System.String value);
        partial void datasource_idChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String dim_id {
            get {
                return _dim_id;
            }
            set {
                dim_idChanging(value);
                ReportPropertyChanging("dim_id");
                _dim_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dim_id");
                dim_idChanged();
            }
        }
        private global::System.String _dim_id;
        partial void dim_idChanging(global::System.String value);
        partial void dim_idChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String caption {
            get {
                return _caption;
            }
            set {
                captionChanging(value);
                ReportPropertyChanging("caption");
                _caption = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("caption");
                captionChanged();
            }
        }
        private global::System.String _caption;
        partial void captionChanging(global::System.String value);
        partial void captionChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String key {
            get {
                return _key;
            }
            set {
                keyChanging(value);
                ReportPropertyChanging("key");
                _key = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("key");
                keyChanged();
            }
        }
        private global::System.String _key;
        partial void keyChanging(global::System.String value);
        partial void keyChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String type {
            get {
                return _type;
            }
            set {
                typeChanging(value);
                ReportPropertyChanging("type");
                _type = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("type");
                typeChanged();
            }
        }
        private global::System.String _type;
        partial void typeChanging(global::System.String value);
        partial void typeChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String dim_type {
            get {
                return _dim_type;
            }
            set {
                dim_typeChanging(value);
                ReportPropertyChanging("dim_type");
                _dim_type = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("dim_type");
                dim_typeChanged();
            }
        }
        private global::System.String _dim_type;
        partial void dim_typeChanging(global::System.String value);
        partial void dim_typeChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.DateTime> last_modified {
            get {
                return _last_modified;
            }
            set {
                last_modifiedChanging(value);
                ReportPropertyChanging("last_modified");
                _last_modified = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("last_modified");
                last_modifiedChanged();
            }
        }
        private Nullable<global::System.DateTime> _last_modified;
        partial void last_modifiedChanging(Nullable<global::System.DateTime> value);
        partial void last_modifiedChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String xml {
            get {
                return _xml;
            }
            set {
                xmlChanging(value);
                ReportPropertyChanging("xml");
                _xml = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("xml");
                xmlChanged();
            }
        }
        private global::System.String _xml;
        partial void xmlChanging(global::System.String value);
        partial void xmlChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String tags {
            get {
                return _tags;
            }
            set {
                tagsChanging(value);
                ReportPropertyChanging("tags");
                _tags = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("tags");
                tagsChanged();
            }
        }
        private global::System.String _tags;
        partial void tagsChanging(global::System.String value);
        partial void tagsChanged();
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_openid_providers")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class psm_openid_providers : global::System.Data.Objects.DataClasses.EntityObject {
        /// <summary>
        /// Create a new psm_openid_providers object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_openid_providers Createpsm_openid_providers(global::System.Int32 id) {
            psm_openid_providers psm_openid_providers = new psm_openid_providers();
            psm_openid_providers.id = id;
            return psm_openid_providers;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 id {
            get {
                return _id;
            }
            set {
                if (_id != value) {
                    idChanging(value);
                    ReportPropertyChanging("id");
                    _id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    idChanged();
                }
            }
        }
        private global::System.Int32 _id;
        partial void idChanging(global::System.Int32 value);
        partial void idChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String provider {
            get {
                return _provider;
            }
            set {
                providerChanging(value);
                ReportPropertyChanging("provider");
                _provider = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("provider");
                providerChanged();
            }
        }
        private global::System.String _provider;
        partial void providerChanging(global::System.String value);
        partial void providerChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_psm_openid_providers_psm_openid_providers", "psm_users_psm_openid_providers")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_users_psm_openid_providers> psm_users_psm_openid_providers {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_users_psm_openid_providers>("PrismModel.FK_psm_users_psm_openid_providers_psm_openid_providers", "psm_users_psm_openid_providers");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_users_psm_openid_providers>("PrismModel.FK_psm_users_psm_openid_providers_psm_openid_providers", "psm_users_psm_openid_providers", value);
                }
            }
        }
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_roles")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class psm_roles : global::System.Data.Objects.DataClasses.EntityObject {
        /// <summary>
        /// Create a new psm_roles object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_roles Createpsm_roles(global::System.Int32 id) {
            psm_roles psm_roles = new psm_roles();
            psm_roles.id = id;
            return psm_roles;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 id {
            get {
                return _id;
            }
            set {
                if (_id != value) {
                    idChanging(value);
                    ReportPropertyChanging("id");
                    _id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    idChanged();
                }
            }
        }
        private global::System.Int32 _id;
        partial void idChanging(global::System.Int32 value);
        partial void idChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String name {
            get {
                return _name;
            }
            set {
                nameChanging(value);
                ReportPropertyChanging("name");
                _name = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("name");
                nameChanged();
            }
        }
        private global::System.String _name;
        partial void nameChanging(global::System.String value);
        partial void nameChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String comment {
            get {
                return _comment;
            }
            set {
                commentChanging(value);
                ReportPropertyChanging("comment");
                _comment = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("comment");
                commentChanged();
            }
        }
        private global::System.String _comment;
        partial void commentChanging(global::System.String value);
        partial void commentChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_roles_psm_roles", "psm_users_roles")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_users_roles> psm_users_roles {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_users_roles>("PrismModel.FK_psm_users_roles_psm_roles", "psm_users_roles");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_users_roles>("PrismModel.FK_psm_users_roles_psm_roles", "psm_users_roles", value);
                }
            }
        }
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_user_dsb")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class psm_user_dsb : global::System.Data.Objects.DataClasses.EntityObject {
        /// <summary>
        /// Create a new psm_user_dsb object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_user_dsb Createpsm_user_dsb(global::System.Int32 id) {
            psm_user_dsb psm_user_dsb = new psm_user_dsb();
            psm_user_dsb.id = id;
            return psm_user_dsb;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 id {
            get {
                return _id;
            }
            set {
                if (_id != value) {
                    idChanging(value);
                    ReportPropertyChanging("id");
                    _id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    idChanged();
                }
            }
        }
        private global::System.Int32 _id;
        partial void idChanging(global::System.Int32 value);
        partial void idChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String psmx {
            get {
                return _psmx;
            }
            set {
                psmxChanging(value);
                ReportPropertyChanging("psmx");
                _psmx = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("psmx");
                psmxChanged();
            }
        }
        private global::System.String _psmx;
        partial void psmxChanging(global::System.String value);
        partial void psmxChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String title {
            get {
                return _title;
            }
            set {
                titleChanging(value);
                ReportPropertyChanging("title");
                _title = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("title");
                titleChanged();
            }
        }
        private global::System.String _title;
        partial void titleChanging(global::System.String value);
        partial void titleChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String theme {
            get {
                return _theme;
            }
            set {
                themeChanging(value);
                ReportPropertyChanging("theme");
                _theme = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("theme");
                themeChanged();
            }
        }
        private global::System.String _theme;
        partial void themeChanging(global::System.String value);
        partial void themeChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String psmx_id {
            get {
                return _psmx_id;
            }
            set {
                psmx_idChanging(value);
                ReportPropertyChanging("psmx_id");
                _psmx_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("psmx_id");
                psmx_idChanged();
            }
        }
        private global::System.String _psmx_id;
        partial void psmx_idChanging(global::System.String value);
        partial void psmx_idChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_user_dsb_psm_dsb", "psm_dsb")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public psm_dsb psm_dsb {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_dsb>("PrismModel.FK_psm_user_dsb_psm_dsb", "psm_dsb").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_dsb>("PrismModel.FK_psm_user_dsb_psm_dsb", "psm_dsb").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<psm_dsb> psm_dsbReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_dsb>("PrismModel.FK_psm_user_dsb_psm_dsb", "psm_dsb");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<psm_dsb>("PrismModel.FK_psm_user_dsb_psm_dsb", "psm_dsb", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_user_dsb_psm_users", "psm_users")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public psm_users psm_users {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_user_dsb_psm_users", "psm_users").Value;
            }
            set {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_user_dsb_psm_users", "psm_users").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<psm_users> psm_usersReference {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_user_dsb_psm_users", "psm_users");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<psm_users>("PrismModel.FK_psm_user_dsb_psm_users", "psm_users", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_widget_container_psm_user_dsb", "psm_widget_container")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_widget_container> psm_widget_container {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_widget_container>("PrismModel.FK_psm_widget_container_psm_user_dsb", "psm_widget_container");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_widget_container>("PrismModel.FK_psm_widget_container_psm_user_dsb", "psm_widget_container", value);
                }
            }
        }
    }
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_users")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Serializable()]
    public partial class psm_users : global::System.Data.Objects.DataClasses.EntityObject {
        /// <summary>
        /// Create a new psm_users object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_users Createpsm_users(global::System.Int32 id) {
            psm_users psm_users = new psm_users();
            psm_users.id = id;
            return psm_users;
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Int32 id {
            get {
                return _id;
            }
            set {
                if (_id != value) {
                    idChanging(value);
                    ReportPropertyChanging("id");
                    _id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    idChanged();
                }
            }
        }
        private global::System.Int32 _id;
        partial void idChanging(global::System.Int32 value);
        partial void idChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String first_name {
            get {
                return _first_name;
            }
            set {
                first_nameChanging(value);
                ReportPropertyChanging("first_name");
                _first_name = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("first_name");
                first_nameChanged();
            }
        }
        private global::System.String _first_name;
        partial void first_nameChanging(global::System.String value);
        partial void first_nameChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String last_name {
            get {
                return _last_name;
            }
            set {
                last_nameChanging(value);
                ReportPropertyChanging("last_name");
                _last_name = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("last_name");
                last_nameChanged();
            }
        }
        private global::System.String _last_name;
        partial void last_nameChanging(global::System.String value);
        partial void last_nameChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String email {
            get {
                return _email;
            }
            set {
                emailChanging(value);
                ReportPropertyChanging("email");
                _email = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("email");
                emailChanged();
            }
        }
        private global::System.String _email;
        partial void emailChanging(global::System.String value);
        partial void emailChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.DateTime> created_date {
            get {
                return _created_date;
            }
            set {
                created_dateChanging(value);
                ReportPropertyChanging("created_date");
                _created_date = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("created_date");
                created_dateChanged();
            }
        }
        private Nullable<global::System.DateTime> _created_date;
        partial void created_dateChanging(Nullable<global::System.DateTime> value);
        partial void created_dateChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.DateTime> last_activity_date {
            get {
                return _last_activity_date;
            }
            set {
                last_activity_dateChanging(value);
                ReportPropertyChanging("last_activity_date");
                _last_activity_date = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("last_activity_date");
                last_activity_dateChanged();
            }
        }
        private Nullable<global::System.DateTime> _last_activity_date;
        partial void last_activity_dateChanging(Nullable<global::System.DateTime> value);
        partial void last_activity_dateChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<global::System.DateTime> last_login_date {
            get {
                return _last_login_date;
            }
            set {
                last_login_dateChanging(value);
                ReportPropertyChanging("last_login_date");
                _last_login_date = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                ReportPropertyChanged("last_login_date");
                last_login_dateChanged();
            }
        }
        private Nullable<global::System.DateTime> _last_login_date;
        partial void last_login_dateChanging(Nullable<global::System.DateTime> value);
        partial void last_login_dateChanged();
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.String comment {
            get {
                return _comment;
            }
            set {
                commentChanging(value);
                ReportPropertyChanging("comment");
                _comment = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("comment");
                commentChanged();
            }
        }
        private global::System.String _comment;
        partial void commentChanging(global::System.String value);
        partial void commentChanged();
        
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_app_user_rule_psm_users", "psm_app_user_rule")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_app_user_rule> psm_app_user_rule {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_app_user_rule>("PrismModel.FK_psm_app_user_rule_psm_users", "psm_app_user_rule");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_app_user_rule>("PrismModel.FK_psm_app_user_rule_psm_users", "psm_app_user_rule", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_data_context_psm_users", "psm_data_context")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_data_context> psm_data_context {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_data_context>("PrismModel.FK_psm_data_context_psm_users", "psm_data_context");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_data_context>("PrismModel.FK_psm_data_context_psm_users", "psm_data_context", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_container_dsb_user_rule_psm_users", "psm_dsb_container_dsb_user_rule")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_dsb_container_dsb_user_rule> psm_dsb_container_dsb_user_rule {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_dsb_container_dsb_user_rule>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_users", "psm_dsb_container_dsb_user_rule");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_dsb_container_dsb_user_rule>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_users", "psm_dsb_container_dsb_user_rule", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_user_rule_psm_users", "psm_dsb_user_rule")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_dsb_user_rule> psm_dsb_user_rule {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_dsb_user_rule>("PrismModel.FK_psm_dsb_user_rule_psm_users", "psm_dsb_user_rule");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_dsb_user_rule>("PrismModel.FK_psm_dsb_user_rule_psm_users", "psm_dsb_user_rule", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_user_dsb_psm_users", "psm_user_dsb")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_user_dsb> psm_user_dsb {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_user_dsb>("PrismModel.FK_psm_user_dsb_psm_users", "psm_user_dsb");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_user_dsb>("PrismModel.FK_psm_user_dsb_psm_users", "psm_user_dsb", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_authentication_psm_users", "psm_users_authentication")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_users_authentication> psm_users_authentication {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_users_authentication>("PrismModel.FK_psm_users_authentication_psm_users", "psm_users_authentication");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_users_authentication>("PrismModel.FK_psm_users_authentication_psm_users", "psm_users_authentication", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_psm_openid_providers_psm_users", "psm_users_psm_openid_providers")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_users_psm_openid_providers> psm_users_psm_openid_providers {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_users_psm_openid_providers>("PrismModel.FK_psm_users_psm_openid_providers_psm_users", "psm_users_psm_openid_providers");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_users_psm_openid_providers>("PrismModel.FK_psm_users_psm_openid_providers_psm_users", "psm_users_psm_openid_providers", value);
                }
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnoreAttribute()]
        [global::System.Xml.Serialization.SoapIgnoreAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_roles_psm_users_roles", "psm_users_roles")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_users_roles> psm_users_roles {
            get {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_users_roles>("PrismModel.FK_psm_users_roles_psm_users_roles", "psm_users_roles");
            }
            set {
                if ((value != null)) {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_users_roles>("PrismModel.FK_psm_users_roles_psm_users_roles", "psm_users_roles", value);
                }
            }
        }
    }
	#endregion
}
