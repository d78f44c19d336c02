/*
 * Entity Framework entity for psm_widget_type in PrismModel: an id key, a nullable title and the
 * collection of psm_widget rows linked through FK_psm_widget_psm_widget_type. Setters report
 * changes so an attached context tracks them, and the collection is served by the
 * RelationshipManager.
 */
#region

using System;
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
    [EdmEntityType(NamespaceName = "PrismModel", Name = "psm_widget_type")]
    [DataContract(IsReference=true)]
    public class psm_widget_type : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new psm_widget_type object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_widget_type Createpsm_widget_type(Int32 id)
        {
            // Only the key is set; title stays null.
            psm_widget_type psm_widget_type = new psm_widget_type();
            psm_widget_type.id = id;
            return psm_widget_type;
        }

        #endregion
        #region Primitive Properties
        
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
                // The equality check lets reassigning the same id pass without reporting a key
                // change.
                if (_id != value)
                {
                    ReportPropertyChanging("id");
                    _id = StructuralObject.SetValidValue(value);
                    ReportPropertyChanged("id");
                }
            }
        }
    
        private String _title;
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmScalarProperty(EntityKeyProperty=false, IsNullable=true)]
        public String title
        {
            get
            {
                return _title;
            }
            set
            {
                // No equality check: every assignment, including the current value, reports a
                // change; the true argument to SetValidValue permits null.
                ReportPropertyChanging("title");
                _title = StructuralObject.SetValidValue(value, true);
                ReportPropertyChanged("title");
            }
        }

        #endregion
        #region Navigation Properties
    
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember()]
        [EdmRelationshipNavigationProperty("PrismModel", "FK_psm_widget_psm_widget_type", "psm_widget")]
        [XmlIgnore()]
        [SoapIgnore()]
        public EntityCollection<psm_widget> psm_widget
        {
            get
            {
                // Returns the live related collection; adding or removing widgets here changes the
                // relationships the context tracks, and its contents depend on what has been
                // loaded or attached.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<psm_widget>("PrismModel.FK_psm_widget_psm_widget_type", "psm_widget");
            }
            set
            {
                // A null value is ignored, so the collection cannot be cleared by assigning null;
                // remove items through the collection itself.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<psm_widget>("PrismModel.FK_psm_widget_psm_widget_type", "psm_widget", value);
                }
            }
        }

        #endregion
    }
    
    #endregion
    
}
