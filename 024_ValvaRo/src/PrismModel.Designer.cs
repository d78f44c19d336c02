using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace ValvaRo {
    #region Entities
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_dsb_container")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class psm_dsb_container : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int id {
            get {
                return _id;
            }
            set {
                if (_id != value) {
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                }
            }
        }
        private int _id;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string title {
            get {
                return _title;
            }
            set {
                ReportPropertyChanging("title");
                _title = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("title");
            }
        }
        private string _title;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<global::System.DateTime> publish_date {
            get {
                return _publish_date;
            }
            set {
                ReportPropertyChanging("publish_date");
                _publish_date = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("publish_date");
            }
        }
        private Nullable<global::System.DateTime> _publish_date;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<int> publish_user {
            get {
                return _publish_user;
            }
            set {
                ReportPropertyChanging("publish_user");
                _publish_user = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("publish_user");
            }
        }
        private Nullable<int> _publish_user;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string share_token {
            get {
                return _share_token;
            }
            set {
                ReportPropertyChanging("share_token");
                _share_token = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("share_token");
            }
        }
        private string _share_token;
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_container_psm_app", "psm_app")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public psm_app psm_app {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_app>("PrismModel.FK_psm_dsb_container_psm_app", "psm_app").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_app>("PrismModel.FK_psm_dsb_container_psm_app", "psm_app").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<psm_app> psm_appReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_app>("PrismModel.FK_psm_dsb_container_psm_app", "psm_app");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_app>("PrismModel.FK_psm_dsb_container_psm_app", "psm_app", value);
                }
            }
        }
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_psm_dsb_container", "psm_dsb")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public EntityCollection<psm_dsb> psm_dsb {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<psm_dsb>("PrismModel.FK_psm_dsb_psm_dsb_container", "psm_dsb");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<psm_dsb>("PrismModel.FK_psm_dsb_psm_dsb_container", "psm_dsb", value);
                }
            }
        }
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_container_dsb_user_rule_psm_dsb_container", "psm_dsb_container_dsb_user_rule")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public EntityCollection<psm_dsb_container_dsb_user_rule> psm_dsb_container_dsb_user_rule {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<psm_dsb_container_dsb_user_rule>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_dsb_container", "psm_dsb_container_dsb_user_rule");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<psm_dsb_container_dsb_user_rule>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_dsb_container", "psm_dsb_container_dsb_user_rule", value);
                }
            }
        }
        public static psm_dsb_container Createpsm_dsb_container(int id) {
            psm_dsb_container psm_dsb_container = new psm_dsb_container();
            psm_dsb_container.id = id;
            return psm_dsb_container;
        }
    }
    #endregion
    
    #region Entities
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_dsb_container_dsb_user_rule")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class psm_dsb_container_dsb_user_rule : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int id {
            get {
                return _id;
            }
            set {
                if (_id != value) {
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                }
            }
        }
        private int _id;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> can_edit {
            get {
                return _can_edit;
            }
            set {
                ReportPropertyChanging("can_edit");
                _can_edit = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("can_edit");
            }
        }
        private Nullable<bool> _can_edit;
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_container_dsb_user_rule_psm_dsb_container", "psm_dsb_container")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public psm_dsb_container psm_dsb_container {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb_container>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_dsb_container", "psm_dsb_container").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb_container>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_dsb_container", "psm_dsb_container").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<psm_dsb_container> psm_dsb_containerReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb_container>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_dsb_container", "psm_dsb_container");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_dsb_container>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_dsb_container", "psm_dsb_container", value);
                }
            }
        }
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_container_dsb_user_rule_psm_users", "psm_users")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public psm_users psm_users {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_users", "psm_users").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_users", "psm_users").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<psm_users> psm_usersReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_users", "psm_users");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_users>("PrismModel.FK_psm_dsb_container_dsb_user_rule_psm_users", "psm_users", value);
                }
            }
        }
        public static psm_dsb_container_dsb_user_rule Createpsm_dsb_container_dsb_user_rule(int id) {
            psm_dsb_container_dsb_user_rule psm_dsb_container_dsb_user_rule = new psm_dsb_container_dsb_user_rule();
            psm_dsb_container_dsb_user_rule.id = id;
            return psm_dsb_container_dsb_user_rule;
        }
    }
    #endregion
    
    #region Entities
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_dsb")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class psm_dsb : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int id {
            get {
                return _id;
            }
            set {
                if (_id != value) {
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                }
            }
        }
        private int _id;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string psmx {
            get {
                return _psmx;
            }
            set {
                ReportPropertyChanging("psmx");
                _psmx = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("psmx");
            }
        }
        private string _psmx;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string title {
            get {
                return _title;
            }
            set {
                ReportPropertyChanging("title");
                _title = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("title");
            }
        }
        private string _title;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string psmx_id {
            get {
                return _psmx_id;
            }
            set {
                ReportPropertyChanging("psmx_id");
                _psmx_id = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("psmx_id");
            }
        }
        private string _psmx_id;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string share_token {
            get {
                return _share_token;
            }
            set {
                ReportPropertyChanging("share_token");
                _share_token = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("share_token");
            }
        }
        private string _share_token;
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_psm_dsb_container", "psm_dsb_container")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public psm_dsb_container psm_dsb_container {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb_container>("PrismModel.FK_psm_dsb_psm_dsb_container", "psm_dsb_container").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb_container>("PrismModel.FK_psm_dsb_psm_dsb_container", "psm_dsb_container").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<psm_dsb_container> psm_dsb_containerReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb_container>("PrismModel.FK_psm_dsb_psm_dsb_container", "psm_dsb_container");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_dsb_container>("PrismModel.FK_psm_dsb_psm_dsb_container", "psm_dsb_container", value);
                }
            }
        }
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_resource_psm_dsb", "psm_dsb_resource")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public EntityCollection<psm_dsb_resource> psm_dsb_resource {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<psm_dsb_resource>("PrismModel.FK_psm_dsb_resource_psm_dsb", "psm_dsb_resource");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<psm_dsb_resource>("PrismModel.FK_psm_dsb_resource_psm_dsb", "psm_dsb_resource", value);
                }
            }
        }
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_user_rule_psm_dsb", "psm_dsb_user_rule")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public EntityCollection<psm_dsb_user_rule> psm_dsb_user_rule {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<psm_dsb_user_rule>("PrismModel.FK_psm_dsb_user_rule_psm_dsb", "psm_dsb_user_rule");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<psm_dsb_user_rule>("PrismModel.FK_psm_dsb_user_rule_psm_dsb", "psm_dsb_user_rule", value);
                }
            }
        }
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_user_dsb_psm_dsb", "psm_user_dsb")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public EntityCollection<psm_user_dsb> psm_user_dsb {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<psm_user_dsb>("PrismModel.FK_psm_user_dsb_psm_dsb", "psm_user_dsb");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<psm_user_dsb>("PrismModel.FK_psm_user_dsb_psm_dsb", "psm_user_dsb", value);
                }
            }
        }
        public static psm_dsb Createpsm_dsb(int id) {
            psm_dsb psm_dsb = new psm_dsb();
            psm_dsb.id = id;
            return psm_dsb;
        }
    }
    #endregion
    
    #region Entities
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_dsb_resource")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class psm_dsb_resource : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int id {
            get {
                return _id;
            }
            set {
                if (_id != value) {
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                }
            }
        }
        private int _id;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string widget_resource_id {
            get {
                return _widget_resource_id;
            }
            set {
                ReportPropertyChanging("widget_resource_id");
                _widget_resource_id = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("widget_resource_id");
            }
        }
        private string _widget_resource_id;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string resource {
            get {
                return _resource;
            }
            set {
                ReportPropertyChanging("resource");
                _resource = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("resource");
            }
        }
        private string _resource;
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_resource_psm_dsb", "psm_dsb")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public psm_dsb psm_dsb {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb>("PrismModel.FK_psm_dsb_resource_psm_dsb", "psm_dsb").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb>("PrismModel.FK_psm_dsb_resource_psm_dsb", "psm_dsb").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<psm_dsb> psm_dsbReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb>("PrismModel.FK_psm_dsb_resource_psm_dsb", "psm_dsb");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_dsb>("PrismModel.FK_psm_dsb_resource_psm_dsb", "psm_dsb", value);
                }
            }
        }
        public static psm_dsb_resource Createpsm_dsb_resource(int id) {
            psm_dsb_resource psm_dsb_resource = new psm_dsb_resource();
            psm_dsb_resource.id = id;
            return psm_dsb_resource;
        }
    }
    #endregion
    
    #region Entities
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_dsb_user_rule")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class psm_dsb_user_rule : EntityObject {
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public int id {
            get {
                return _id;
            }
            set {
                if (_id != value) {
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                }
            }
        }
        private int _id;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> can_edit {
            get {
                return _can_edit;
            }
            set {
                ReportPropertyChanging("can_edit");
                _can_edit = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("can_edit");
            }
        }
        private Nullable<bool> _can_edit;
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public Nullable<bool> can_refresh {
            get {
                return _can_refresh;
            }
            set {
                ReportPropertyChanging("can_refresh");
                _can_refresh = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("can_refresh");
            }
        }
        private Nullable<bool> _can_refresh;
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_user_rule_psm_dsb", "psm_dsb")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public psm_dsb psm_dsb {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb>("PrismModel.FK_psm_dsb_user_rule_psm_dsb", "psm_dsb").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb>("PrismModel.FK_psm_dsb_user_rule_psm_dsb", "psm_dsb").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<psm_dsb> psm_dsbReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_dsb>("PrismModel.FK_psm_dsb_user_rule_psm_dsb", "psm_dsb");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_dsb>("PrismModel.FK_psm_dsb_user_rule_psm_dsb", "psm_dsb", value);
                }
            }
        }
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_dsb_user_rule_psm_users", "psm_users")]
        [XmlIgnore()]
        [SoapIgnore()]
        [DataMemberAttribute()]
        public psm_users psm_users {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_dsb_user_rule_psm_users", "psm_users").Value;
            }
            set {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_dsb_user_rule_psm_users", "psm_users").Value = value;
            }
        }
        [BrowsableAttribute(false)]
        [DataMemberAttribute()]
        public EntityReference<psm_users> psm_usersReference {
            get {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_dsb_user_rule_psm_users", "psm_users");
            }
            set {
                if ((value != null)) {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_users>("PrismModel.FK_psm_dsb_user_rule_psm_users", "psm_users", value);
                }
            }
        }
        public static psm_dsb_user_rule Createpsm_dsb_user_rule(int id) {
            psm_dsb_user_rule psm_dsb_user_rule = new psm_dsb_user_rule();
            psm_dsb_user_rule.id = id;
            return psm_dsb_user_rule;
        }
    }
    #endregion
}
