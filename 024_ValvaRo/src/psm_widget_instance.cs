/*
 * Entity Framework entity for the psm_widget_instance type of PrismModel, keyed by id, holding
 * text columns and a nullable active flag and linked to one psm_widget and one
 * psm_widget_container. Every scalar setter wraps the assignment between ReportPropertyChanging
 * and ReportPropertyChanged, which is how an attached context learns of edits. Navigation
 * properties go through the RelationshipManager by the model's association names, so those strings
 * have to match it. DataContract with IsReference lets a serialized graph keep shared and cyclic
 * references once instead of duplicating them.
 */
#region

using System;
using System.ComponentModel;
using System.Data.Objects.DataClasses;
using System.Runtime.Serialization;
using System.Xml.Serialization;
#endregion

namespace ValvaRo
{
    #region Entities

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [Serializable]
    [DataContract(IsReference=true)]
    [EdmEntityType(NamespaceName = "PrismModel", Name = "psm_widget_instance")]
    public class psm_widget_instance : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_widget_instance object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_widget_instance Createpsm_widget_instance(Int32 id)
        {
            // Sets only the key; every other property stays null until assigned.
            var oInstance = new psm_widget_instance();
            oInstance.id = id;

            return oInstance;
        }

        #endregion
        #region Primitive Properties
        
        /// <summary>
        /// Backing field for the key; change it only through the property so change tracking is
        /// notified.
        /// </summary>
        private Int32 _id;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=true, IsNullable=false)]
        public Int32 id
        {
            get
            {
                return _id;
            }
            set
            {
                // Skipping equal values means a same-value assignment reports no change to the key
                // property.
                if (_id != value)
                {
                    ReportPropertyChanging("id");
                    // For a non-nullable int SetValidValue passes the value through unchanged.
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                }
            }
        }
    
        private String _key;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public String key
        {
            get
            {
                return _key;
            }
            set
            {
                // Unlike id, there is no equality check, so assigning the current value still
                // raises both notifications.
                ReportPropertyChanging("key");
                // The true argument allows null, matching IsNullable=true on the attribute.
                _key = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("key");
            }
        }
    
        private String _state;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public String state
        {
            get
            {
                return _state;
            }
            set
            {
                ReportPropertyChanging("state");
                // Same pattern as key: nullable, and reported on every assignment.
                _state = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("state");
            }
        }
    
        private String _default_state;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public String default_state
        {
            get
            {
                return _default_state;
            }
            set
            {
                ReportPropertyChanging("default_state");
                _default_state = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("default_state");
            }
        }
    
        private String _layout;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public String layout
        {
            get
            {
                return _layout;
            }
            set
            {
                // layout and content follow the same nullable, always-reported setter pattern as
                // key.
                ReportPropertyChanging("layout");
                _layout = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("layout");
            }
        }
    
        private String _content;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public String content
        {
            get
            {
                return _content;
            }
            set
            {
                ReportPropertyChanging("content");
                _content = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("content");
            }
        }
    
        private Nullable<Boolean> _is_active;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public Nullable<Boolean> is_active
        {
            get
            {
                return _is_active;
            }
            set
            {
                ReportPropertyChanging("is_active");
                // Null is kept as a third state besides true and false; SetValidValue passes it
                // through.
                _is_active = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("is_active");
            }
        }

        /// <summary>
        /// Reading returns the reference's current Value, null when no widget is attached;
        /// assigning re-points the relationship and null removes it. XmlIgnore and SoapIgnore keep
        /// the related entity out of XML and SOAP serialization, while DataMember still includes it
        /// in data-contract serialization.
        /// </summary>
        [DataMember()]
        [EdmRelationshipNavigationProperty("PrismModel", "FK_psm_widget_instance_psm_widget", "psm_widget")]
        [XmlIgnore()]
        [SoapIgnore()]
        public psm_widget psm_widget
        {
            get
            {
                // The first string is the model-qualified association name and the second the
                // target role; both must match the names in the model.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_widget>("PrismModel.FK_psm_widget_instance_psm_widget", "psm_widget").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_widget>("PrismModel.FK_psm_widget_instance_psm_widget", "psm_widget").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [Browsable(false)]
        public EntityReference<psm_widget> psm_widgetReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_widget>("PrismModel.FK_psm_widget_instance_psm_widget", "psm_widget");
            }
            set
            {
                // A null value is ignored, so this setter cannot clear the relationship; assigning
                // null through psm_widget does that.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_widget>("PrismModel.FK_psm_widget_instance_psm_widget", "psm_widget", value);
                }
            }
        }
        /// <summary>
        /// Same shape as psm_widget but for the container association; XML and SOAP serialization
        /// skip it too.
        /// </summary>
        [DataMember()]
        [EdmRelationshipNavigationProperty("PrismModel", "FK_psm_widget_instance_psm_widget_container", "psm_widget_container")]
        [XmlIgnore()]
        [SoapIgnore()]
        public psm_widget_container psm_widget_container
        {
            get
            {
                // Returns null when no container is attached to this instance.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_widget_container>("PrismModel.FK_psm_widget_instance_psm_widget_container", "psm_widget_container").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_widget_container>("PrismModel.FK_psm_widget_instance_psm_widget_container", "psm_widget_container").Value = value;
            }
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [Browsable(false)]
        public EntityReference<psm_widget_container> psm_widget_containerReference
        {
            get
            {
                // Returns the EntityReference itself, through which callers can Load the container
                // or read its EntityKey without the related object.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<psm_widget_container>("PrismModel.FK_psm_widget_instance_psm_widget_container", "psm_widget_container");
            }
            set
            {
                // As with psm_widgetReference, null is ignored and only a non-null reference is
                // installed.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<psm_widget_container>("PrismModel.FK_psm_widget_instance_psm_widget_container", "psm_widget_container", value);
                }
            }
        }

        #endregion
    }
    
    #endregion
    
}
