/*
 * Defines six entity classes for the PrismModel conceptual model: user authentication records,
 * authentication providers, user-to-OpenID-provider links, user-to-role links, widgets and widget
 * containers. Each class keeps its scalar columns in private fields and sends every write through
 * the same sequence: a partial "changing" hook, a changing notice to the change tracker, the
 * store, a changed notice, then a partial "changed" hook. Navigation properties hold no fields of
 * their own. They ask the inherited RelationshipManager for the reference or collection named by
 * an association string and a target role. The same association string therefore links the two
 * ends of one relationship across classes.
 */
namespace ValvaRo
{
    using System;
    using System.Data.Objects.DataClasses;
    using System.Data.EntityClient;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    [Serializable()]
    [DataContract(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_users_authentication")]
    public partial class psm_users_authentication : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_users_authentication object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_users_authentication Createpsm_users_authentication(global::System.Int32 id)
        {
            // Entity with a required integer key, two nullable strings and two single-valued
            // links, one to a user and one to a provider. The factory builds the object and sets
            // the key through the id property, not the field, so the change hooks run. A new
            // object's _id starts at 0, so Createpsm_users_authentication(0) is stopped by the
            // equality guard and fires no hooks, while Createpsm_users_authentication(7) runs the
            // full setter sequence once.
            psm_users_authentication psm_users_authentication = new psm_users_authentication();
            psm_users_authentication.id = id;
            return psm_users_authentication;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// Entity key column, not nullable; EntityKeyProperty=true makes this the value that
        /// identifies the row to the object context.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 id
        {
            get
            {
                return _id;
            }
            set
            {
                // Writes are skipped when the value is unchanged, so assigning the current key
                // again raises no notifications and no hooks. This is the only guarded setter kind
                // in this class; the string setters below have no such check.
                if (_id != value)
                {
                    // The order matters: the partial hook sees the incoming value before the
                    // tracker is told, and the changed hook runs only after the field holds the
                    // new value and the tracker has recorded it.
                    OnidChanging(value);
                    ReportPropertyChanging("id");
                    // For a plain Int32, SetValidValue hands back the value as given; the call
                    // keeps int writes in the same shape as the nullable ones.
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    OnidChanged();
                }
            }
        }
        private global::System.Int32 _id;
        /// <summary>
        /// Partial hooks; if no other part of this partial class supplies a body, these calls do
        /// nothing and cost nothing.
        /// </summary>
        partial void OnidChanging(global::System.Int32 value);
        partial void OnidChanged();
    
        /// <summary>
        /// Optional string column; IsNullable=true matches the true flag passed to SetValidValue in
        /// the setter.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String user_name
        {
            get
            {
                return _user_name;
            }
            set
            {
                // No equality check here, unlike id: assigning the same string again still raises
                // changing and changed notices and both hooks, and the tracker may mark the
                // property modified.
                Onuser_nameChanging(value);
                ReportPropertyChanging("user_name");
                // The second argument true tells SetValidValue that null is allowed, so null is
                // stored as is instead of being rejected.
                _user_name = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("user_name");
                Onuser_nameChanged();
            }
        }
        private global::System.String _user_name;
        partial void Onuser_nameChanging(global::System.String value);
        partial void Onuser_nameChanged();
    
        /// <summary>
        /// Optional string column; the setter follows the same unguarded write sequence as
        /// user_name, and the value is stored exactly as given.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String password
        {
            get
            {
                return _password;
            }
            set
            {
                // Hook, tracker notice, store, tracker notice, hook, in that order, as for
                // user_name.
                OnpasswordChanging(value);
                ReportPropertyChanging("password");
                _password = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("password");
                OnpasswordChanged();
            }
        }
        private global::System.String _password;
        partial void OnpasswordChanging(global::System.String value);
        partial void OnpasswordChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Single-valued link to the related user through the FK_psm_users_authentication_psm_users
        /// association. The attributes keep it in DataContract output but leave it out of XML and
        /// SOAP serialization.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_authentication_psm_users", "psm_users")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public global::ValvaRo.psm_users psm_users
        {
            get
            {
                // Reads the Value of the EntityReference the relationship manager holds for this
                // association and role; it is null when no user is attached or the reference has
                // not been loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_authentication_psm_users", "psm_users").Value;
            }
            // Assigning Value goes through the relationship manager, which also updates the
            // opposite end of the association, so the user side sees this row without a separate
            // call.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_authentication_psm_users", "psm_users").Value = value;
            }
        }
    
        /// <summary>
        /// Exposes the EntityReference object itself, the same one the psm_users property reads, so
        /// callers can check IsLoaded, call Load or work with the related EntityKey.
        /// Browsable(false) hides it from property grids and designers.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<global::ValvaRo.psm_users> psm_usersReference
        {
            get
            {
                // Returns the reference object, not its Value; callers get the object even when no
                // user is attached.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_authentication_psm_users", "psm_users");
            }
            set
            {
                // A null assignment is ignored, so setting this property to null never clears the
                // link; to drop the related user, set psm_users to null instead. A non-null value
                // is handed to InitializeRelatedReference, which is how a reference object, for
                // example one rebuilt during deserialization, gets bound to this entity.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_authentication_psm_users", "psm_users", value);
                }
            }
        }
    
        /// <summary>
        /// Single-valued link to the provider. FK_psm_users_authentication_psm_users_provider is
        /// the same association that psm_users_provider.psm_users_authentication uses from the
        /// other end, so one provider can be linked to many authentication rows.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_authentication_psm_users_provider", "psm_users_provider")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public global::ValvaRo.psm_users_provider psm_users_provider
        {
            get
            {
                // Null when no provider is attached or the reference is not loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users_provider>("PrismModel.FK_psm_users_authentication_psm_users_provider", "psm_users_provider").Value;
            }
            // Setting the provider here also adds this row to that provider's
            // psm_users_authentication collection through the shared association.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users_provider>("PrismModel.FK_psm_users_authentication_psm_users_provider", "psm_users_provider").Value = value;
            }
        }

        /// <summary>
        /// Raw EntityReference for the provider link, for Load, IsLoaded and key access; hidden
        /// from designers.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<global::ValvaRo.psm_users_provider> psm_users_providerReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users_provider>("PrismModel.FK_psm_users_authentication_psm_users_provider", "psm_users_provider");
            }
            set
            {
                // Null is ignored here too; the link can only be cleared through
                // psm_users_provider.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ValvaRo.psm_users_provider>("PrismModel.FK_psm_users_authentication_psm_users_provider", "psm_users_provider", value);
                }
            }
        }

        #endregion
    }
    
    [Serializable()]
    [DataContract(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_users_provider")]
    public partial class psm_users_provider : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_users_provider object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_users_provider Createpsm_users_provider(global::System.Int32 id)
        {
            // Entity with a required integer key and two optional strings, sitting on the "one"
            // side of the association with psm_users_authentication. The factory assigns id
            // through the guarded setter, so an id of 0 leaves the default in place without firing
            // hooks.
            psm_users_provider psm_users_provider = new psm_users_provider();
            psm_users_provider.id = id;
            return psm_users_provider;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// Entity key; not nullable.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 id
        {
            get
            {
                return _id;
            }
            set
            {
                // Same equality guard as the other key setters: an unchanged key produces no
                // notifications.
                if (_id != value)
                {
                    // Hook, changing notice, store, changed notice, hook; the tracker must hear
                    // the changing notice before the field is overwritten.
                    OnidChanging(value);
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    OnidChanged();
                }
            }
        }
        private global::System.Int32 _id;
        partial void OnidChanging(global::System.Int32 value);
        partial void OnidChanged();
    
        /// <summary>
        /// Optional string column, stored exactly as given.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String provider
        {
            get
            {
                return _provider;
            }
            set
            {
                // Unguarded write: reassigning the same text still notifies the tracker and runs
                // both hooks.
                OnproviderChanging(value);
                ReportPropertyChanging("provider");
                _provider = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("provider");
                OnproviderChanged();
            }
        }
        private global::System.String _provider;
        partial void OnproviderChanging(global::System.String value);
        partial void OnproviderChanged();
    
        /// <summary>
        /// Optional string column whose content is kept as a plain string; nothing here parses or
        /// checks it.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String xml
        {
            get
            {
                return _xml;
            }
            set
            {
                // Same notify-store-notify sequence; null is accepted because of the true flag in
                // SetValidValue.
                OnxmlChanging(value);
                ReportPropertyChanging("xml");
                _xml = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("xml");
                OnxmlChanged();
            }
        }
        private global::System.String _xml;
        partial void OnxmlChanging(global::System.String value);
        partial void OnxmlChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Many-valued side of the association whose single-valued side is
        /// psm_users_authentication.psm_users_provider. The collection comes from the relationship
        /// manager, not from a field.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_authentication_psm_users_provider", "psm_users_authentication")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public EntityCollection<global::ValvaRo.psm_users_authentication> psm_users_authentication
        {
            get
            {
                // Returns the live EntityCollection; adding or removing an authentication row here
                // updates that row's psm_users_provider reference, since both use the same
                // association and roles.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::ValvaRo.psm_users_authentication>("PrismModel.FK_psm_users_authentication_psm_users_provider", "psm_users_authentication");
            }
            set
            {
                // A null assignment is ignored. A non-null collection is bound through
                // InitializeRelatedCollection, so the setter serves to attach a collection object,
                // for example after deserialization, not to replace the current members one by
                // one.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::ValvaRo.psm_users_authentication>("PrismModel.FK_psm_users_authentication_psm_users_provider", "psm_users_authentication", value);
                }
            }
        }

        #endregion
    }
    
    [Serializable()]
    [DataContract(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_users_psm_openid_providers")]
    public partial class psm_users_psm_openid_providers : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_users_psm_openid_providers object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_users_psm_openid_providers Createpsm_users_psm_openid_providers(global::System.Int32 id)
        {
            // Link entity between a user and an OpenID provider. It holds a required integer key,
            // one optional token string and two single-valued references. The factory sets only
            // the key; both references start empty until they are assigned or loaded.
            psm_users_psm_openid_providers psm_users_psm_openid_providers = new psm_users_psm_openid_providers();
            psm_users_psm_openid_providers.id = id;
            return psm_users_psm_openid_providers;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// Entity key; not nullable.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 id
        {
            get
            {
                return _id;
            }
            set
            {
                // Guard skips the notify sequence when the key is unchanged.
                if (_id != value)
                {
                    OnidChanging(value);
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    OnidChanged();
                }
            }
        }
        private global::System.Int32 _id;
        partial void OnidChanging(global::System.Int32 value);
        partial void OnidChanged();
    
        /// <summary>
        /// Optional string column holding the token text for this user-provider pair; stored
        /// without changes.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String provider_token
        {
            get
            {
                return _provider_token;
            }
            set
            {
                // Unguarded write; the same value assigned twice still raises both notices and
                // both hooks.
                Onprovider_tokenChanging(value);
                ReportPropertyChanging("provider_token");
                _provider_token = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("provider_token");
                Onprovider_tokenChanged();
            }
        }
        private global::System.String _provider_token;
        partial void Onprovider_tokenChanging(global::System.String value);
        partial void Onprovider_tokenChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Reference to the OpenID provider through
        /// FK_psm_users_psm_openid_providers_psm_openid_providers; excluded from XML and SOAP
        /// output but kept in DataContract output.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_psm_openid_providers_psm_openid_providers", "psm_openid_providers")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public global::ValvaRo.psm_openid_providers psm_openid_providers
        {
            get
            {
                // Null when no provider is attached or the reference is not loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_openid_providers>("PrismModel.FK_psm_users_psm_openid_providers_psm_openid_providers", "psm_openid_providers").Value;
            }
            // Assignment through the relationship manager keeps the provider's side of the
            // association in step.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_openid_providers>("PrismModel.FK_psm_users_psm_openid_providers_psm_openid_providers", "psm_openid_providers").Value = value;
            }
        }

        /// <summary>
        /// Raw EntityReference for the provider link; setting it to null does nothing.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<global::ValvaRo.psm_openid_providers> psm_openid_providersReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_openid_providers>("PrismModel.FK_psm_users_psm_openid_providers_psm_openid_providers", "psm_openid_providers");
            }
            set
            {
                // Only a non-null reference object is bound; use psm_openid_providers to clear the
                // link.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ValvaRo.psm_openid_providers>("PrismModel.FK_psm_users_psm_openid_providers_psm_openid_providers", "psm_openid_providers", value);
                }
            }
        }
    
        /// <summary>
        /// Reference to the user through FK_psm_users_psm_openid_providers_psm_users. Together with
        /// psm_openid_providers, this makes each row one pairing of a user with a provider.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_psm_openid_providers_psm_users", "psm_users")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public global::ValvaRo.psm_users psm_users
        {
            get
            {
                // Null when no user is attached or the reference is not loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_psm_openid_providers_psm_users", "psm_users").Value;
            }
            // Setting the user updates the user's end of the same association.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_psm_openid_providers_psm_users", "psm_users").Value = value;
            }
        }

        /// <summary>
        /// Raw EntityReference for the user link, for Load, IsLoaded and key access; hidden from
        /// designers.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<global::ValvaRo.psm_users> psm_usersReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_psm_openid_providers_psm_users", "psm_users");
            }
            set
            {
                // Null is ignored, so this setter can bind a reference object but never detach
                // one.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_psm_openid_providers_psm_users", "psm_users", value);
                }
            }
        }

        #endregion
    }
    
    [Serializable()]
    [DataContract(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_users_roles")]
    public partial class psm_users_roles : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_users_roles object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_users_roles Createpsm_users_roles(global::System.Int32 id)
        {
            // Link entity with only an integer key and two references, one to a role and one to a
            // user; each row pairs one user with one role. The factory sets the key through the
            // guarded setter and leaves both references empty.
            psm_users_roles psm_users_roles = new psm_users_roles();
            psm_users_roles.id = id;
            return psm_users_roles;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// Entity key; not nullable.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 id
        {
            get
            {
                return _id;
            }
            set
            {
                // Unchanged keys skip notifications and hooks.
                if (_id != value)
                {
                    OnidChanging(value);
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    OnidChanged();
                }
            }
        }
        private global::System.Int32 _id;
        partial void OnidChanging(global::System.Int32 value);
        partial void OnidChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Reference to the role through FK_psm_users_roles_psm_roles; excluded from XML and SOAP
        /// serialization.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_roles_psm_roles", "psm_roles")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public global::ValvaRo.psm_roles psm_roles
        {
            get
            {
                // Null when no role is attached or the reference is not loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_roles>("PrismModel.FK_psm_users_roles_psm_roles", "psm_roles").Value;
            }
            // Assigning a role goes through the relationship manager, which also updates the
            // role's end of the association.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_roles>("PrismModel.FK_psm_users_roles_psm_roles", "psm_roles").Value = value;
            }
        }

        /// <summary>
        /// Raw EntityReference for the role link; hidden from designers.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<global::ValvaRo.psm_roles> psm_rolesReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_roles>("PrismModel.FK_psm_users_roles_psm_roles", "psm_roles");
            }
            set
            {
                // Null is ignored; only a non-null reference object is bound.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ValvaRo.psm_roles>("PrismModel.FK_psm_users_roles_psm_roles", "psm_roles", value);
                }
            }
        }
    
        /// <summary>
        /// Reference to the user; the association string used here is
        /// FK_psm_users_roles_psm_users_roles with target role psm_users, and the user type's end
        /// must use the same string for the two sides to match.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_users_roles_psm_users_roles", "psm_users")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public global::ValvaRo.psm_users psm_users
        {
            get
            {
                // Null when no user is attached or the reference is not loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_roles_psm_users_roles", "psm_users").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_roles_psm_users_roles", "psm_users").Value = value;
            }
        }

        /// <summary>
        /// Raw EntityReference for the user link, for Load, IsLoaded and key access.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<global::ValvaRo.psm_users> psm_usersReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_roles_psm_users_roles", "psm_users");
            }
            set
            {
                // Null assignments do nothing; clear the link through psm_users instead.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ValvaRo.psm_users>("PrismModel.FK_psm_users_roles_psm_users_roles", "psm_users", value);
                }
            }
        }

        #endregion
    }
    
    [Serializable()]
    [DataContract(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_widget")]
    public partial class psm_widget : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_widget object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_widget Createpsm_widget(global::System.Int32 id)
        {
            // Entity with a required key and four optional strings, linked to one widget type and
            // to any number of widget instances. The factory sets the key through the guarded
            // setter; for id 0 no hooks fire because the field already holds 0.
            psm_widget psm_widget = new psm_widget();
            psm_widget.id = id;
            return psm_widget;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// Entity key; not nullable.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 id
        {
            get
            {
                return _id;
            }
            set
            {
                // Equality guard: only a real key change notifies the tracker.
                if (_id != value)
                {
                    OnidChanging(value);
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    OnidChanged();
                }
            }
        }
        private global::System.Int32 _id;
        partial void OnidChanging(global::System.Int32 value);
        partial void OnidChanged();
    
        /// <summary>
        /// Optional string column; stored as given.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String title
        {
            get
            {
                return _title;
            }
            set
            {
                // Unguarded write; reassigning the same title still reports a change.
                OntitleChanging(value);
                ReportPropertyChanging("title");
                _title = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("title");
                OntitleChanged();
            }
        }
        private global::System.String _title;
        partial void OntitleChanging(global::System.String value);
        partial void OntitleChanged();
    
        /// <summary>
        /// Optional string column; the text is stored as given and not checked as a link.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String url
        {
            get
            {
                return _url;
            }
            set
            {
                // Same unguarded notify-store-notify sequence as title.
                OnurlChanging(value);
                ReportPropertyChanging("url");
                _url = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("url");
                OnurlChanged();
            }
        }
        private global::System.String _url;
        partial void OnurlChanging(global::System.String value);
        partial void OnurlChanged();
    
        /// <summary>
        /// Optional string column, null allowed.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String comment
        {
            get
            {
                return _comment;
            }
            set
            {
                // Hook, notice, store, notice, hook.
                OncommentChanging(value);
                ReportPropertyChanging("comment");
                _comment = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("comment");
                OncommentChanged();
            }
        }
        private global::System.String _comment;
        partial void OncommentChanging(global::System.String value);
        partial void OncommentChanged();
    
        /// <summary>
        /// Optional string column, separate from title; nothing here copies one into the other.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String default_title
        {
            get
            {
                return _default_title;
            }
            set
            {
                // Unguarded write, as for the other string columns.
                Ondefault_titleChanging(value);
                ReportPropertyChanging("default_title");
                _default_title = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("default_title");
                Ondefault_titleChanged();
            }
        }
        private global::System.String _default_title;
        partial void Ondefault_titleChanging(global::System.String value);
        partial void Ondefault_titleChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Many-valued side of FK_psm_widget_instance_psm_widget; each instance in the collection
        /// points back to this widget through that association.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_widget_instance_psm_widget", "psm_widget_instance")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public EntityCollection<global::ValvaRo.psm_widget_instance> psm_widget_instance
        {
            get
            {
                // Live collection from the relationship manager; adding an instance here sets that
                // instance's widget end.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::ValvaRo.psm_widget_instance>("PrismModel.FK_psm_widget_instance_psm_widget", "psm_widget_instance");
            }
            set
            {
                // Null is ignored; a non-null collection is bound through
                // InitializeRelatedCollection.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::ValvaRo.psm_widget_instance>("PrismModel.FK_psm_widget_instance_psm_widget", "psm_widget_instance", value);
                }
            }
        }
    
        /// <summary>
        /// Single-valued link to the widget type through FK_psm_widget_psm_widget_type.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_widget_psm_widget_type", "psm_widget_type")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public global::ValvaRo.psm_widget_type psm_widget_type
        {
            get
            {
                // Null when no type is attached or the reference is not loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_widget_type>("PrismModel.FK_psm_widget_psm_widget_type", "psm_widget_type").Value;
            }
            // Assignment updates the type's side of the association through the relationship
            // manager.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_widget_type>("PrismModel.FK_psm_widget_psm_widget_type", "psm_widget_type").Value = value;
            }
        }

        /// <summary>
        /// Raw EntityReference for the type link; hidden from designers.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<global::ValvaRo.psm_widget_type> psm_widget_typeReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_widget_type>("PrismModel.FK_psm_widget_psm_widget_type", "psm_widget_type");
            }
            set
            {
                // Only a non-null reference object is bound; clearing goes through
                // psm_widget_type.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ValvaRo.psm_widget_type>("PrismModel.FK_psm_widget_psm_widget_type", "psm_widget_type", value);
                }
            }
        }

        #endregion
    }
    
    [Serializable()]
    [DataContract(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_widget_container")]
    public partial class psm_widget_container : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_widget_container object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_widget_container Createpsm_widget_container(global::System.Int32 id)
        {
            // Entity with a required key, an optional title and a nullable visibility flag, linked
            // to one psm_user_dsb and to any number of widget instances. The factory sets the key
            // through the guarded setter only.
            psm_widget_container psm_widget_container = new psm_widget_container();
            psm_widget_container.id = id;
            return psm_widget_container;
        }
        #endregion
        #region Primitive Properties
    
        /// <summary>
        /// Entity key; not nullable.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMember()]
        public global::System.Int32 id
        {
            get
            {
                return _id;
            }
            set
            {
                // Unchanged keys skip notifications.
                if (_id != value)
                {
                    OnidChanging(value);
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                    OnidChanged();
                }
            }
        }
        private global::System.Int32 _id;
        partial void OnidChanging(global::System.Int32 value);
        partial void OnidChanged();
    
        /// <summary>
        /// Optional string column; stored as given.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.String title
        {
            get
            {
                return _title;
            }
            set
            {
                // Unguarded write; the same title assigned again still reports a change.
                OntitleChanging(value);
                ReportPropertyChanging("title");
                _title = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("title");
                OntitleChanged();
            }
        }
        private global::System.String _title;
        partial void OntitleChanging(global::System.String value);
        partial void OntitleChanged();
    
        /// <summary>
        /// Nullable boolean, so it has three states: true, false and null, where null means no
        /// value was stored.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMember()]
        public global::System.Nullable<global::System.Boolean> title_visible
        {
            get
            {
                return _title_visible;
            }
            set
            {
                // Unguarded write, like the strings: a repeated value still notifies the tracker.
                Ontitle_visibleChanging(value);
                ReportPropertyChanging("title_visible");
                // The nullable overload of SetValidValue returns the value as given, null
                // included.
                _title_visible = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("title_visible");
                Ontitle_visibleChanged();
            }
        }
        private global::System.Nullable<global::System.Boolean> _title_visible;
        partial void Ontitle_visibleChanging(global::System.Nullable<global::System.Boolean> value);
        partial void Ontitle_visibleChanged();

        #endregion

        #region Navigation Properties
    
        /// <summary>
        /// Single-valued link to psm_user_dsb through FK_psm_widget_container_psm_user_dsb.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_widget_container_psm_user_dsb", "psm_user_dsb")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public global::ValvaRo.psm_user_dsb psm_user_dsb
        {
            get
            {
                // Null when nothing is attached or the reference is not loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_user_dsb>("PrismModel.FK_psm_widget_container_psm_user_dsb", "psm_user_dsb").Value;
            }
            // Assignment keeps the psm_user_dsb side of the association in step through the
            // relationship manager.
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_user_dsb>("PrismModel.FK_psm_widget_container_psm_user_dsb", "psm_user_dsb").Value = value;
            }
        }

        /// <summary>
        /// Raw EntityReference for the psm_user_dsb link, for Load, IsLoaded and key access.
        /// </summary>
        [BrowsableAttribute(false)]
        [DataMember()]
        public EntityReference<global::ValvaRo.psm_user_dsb> psm_user_dsbReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<global::ValvaRo.psm_user_dsb>("PrismModel.FK_psm_widget_container_psm_user_dsb", "psm_user_dsb");
            }
            set
            {
                // Null is ignored; only a non-null reference object is bound.
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<global::ValvaRo.psm_user_dsb>("PrismModel.FK_psm_widget_container_psm_user_dsb", "psm_user_dsb", value);
                }
            }
        }
    
        /// <summary>
        /// Widget instances placed in this container. The element type is the same as in
        /// psm_widget.psm_widget_instance, but this collection uses a separate association,
        /// FK_psm_widget_instance_psm_widget_container, so one instance can be linked to a widget
        /// and to a container at once.
        /// </summary>
        [EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_widget_instance_psm_widget_container", "psm_widget_instance")]
        [DataMember()]
        [XmlIgnoreAttribute()]
        [SoapIgnore()]
        public EntityCollection<global::ValvaRo.psm_widget_instance> psm_widget_instance
        {
            get
            {
                // Live collection; adding an instance here sets that instance's container end, not
                // its widget end.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<global::ValvaRo.psm_widget_instance>("PrismModel.FK_psm_widget_instance_psm_widget_container", "psm_widget_instance");
            }
            set
            {
                // Null is ignored; a non-null collection is bound through
                // InitializeRelatedCollection and does not merge with the current members.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<global::ValvaRo.psm_widget_instance>("PrismModel.FK_psm_widget_instance_psm_widget_container", "psm_widget_instance", value);
                }
            }
        }

        #endregion
    }
}
