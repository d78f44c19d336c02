namespace ValvaRo
{
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_ctlg_cloud")]
    public class psm_ctlg_cloud : global::System.Data.Objects.DataClasses.EntityObject
    {
        private int _id;
        private string _cloud_desc_id;
        private string _name;
        private global::System.Nullable<global::System.DateTime> _last_update;
        private global::System.Nullable<global::System.DateTime> _creation;
        private string _description;
        private global::System.Nullable<int> _processed_rows;
        private string _sync_info;
        private string _xml_version;
        private string _xml;

        /// <summary>
        /// Create a new psm_ctlg_cloud object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_ctlg_cloud Createpsm_ctlg_cloud(int id)
        {
            psm_ctlg_cloud psm_ctlg_cloud = new psm_ctlg_cloud();
            psm_ctlg_cloud.id = id;
            return psm_ctlg_cloud;
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("id");
                    _id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string cloud_desc_id
        {
            get
            {
                return _cloud_desc_id;
            }
            set
            {
                this.ReportPropertyChanging("cloud_desc_id");
                _cloud_desc_id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("cloud_desc_id");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                this.ReportPropertyChanging("name");
                _name = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("name");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> last_update
        {
            get
            {
                return _last_update;
            }
            set
            {
                this.ReportPropertyChanging("last_update");
                _last_update = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("last_update");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> creation
        {
            get
            {
                return _creation;
            }
            set
            {
                this.ReportPropertyChanging("creation");
                _creation = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("creation");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string description
        {
            get
            {
                return _description;
            }
            set
            {
                this.ReportPropertyChanging("description");
                _description = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("description");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<int> processed_rows
        {
            get
            {
                return _processed_rows;
            }
            set
            {
                this.ReportPropertyChanging("processed_rows");
                _processed_rows = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("processed_rows");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string sync_info
        {
            get
            {
                return _sync_info;
            }
            set
            {
                this.ReportPropertyChanging("sync_info");
                _sync_info = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("sync_info");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string xml_version
        {
            get
            {
                return _xml_version;
            }
            set
            {
                this.ReportPropertyChanging("xml_version");
                _xml_version = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("xml_version");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string xml
        {
            get
            {
                return _xml;
            }
            set
            {
                this.ReportPropertyChanging("xml");
                _xml = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("xml");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_ctlg_database_psm_ctlg_cloud", "psm_ctlg_database")]
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_ctlg_database> psm_ctlg_database
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_ctlg_database>("PrismModel.FK_psm_ctlg_database_psm_ctlg_cloud", "psm_ctlg_database");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_ctlg_database>("PrismModel.FK_psm_ctlg_database_psm_ctlg_cloud", "psm_ctlg_database", value);
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_ctlg_process_psm_ctlg_cloud", "psm_ctlg_process")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Xml.Serialization.SoapIgnore()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_ctlg_process> psm_ctlg_process
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_ctlg_process>("PrismModel.FK_psm_ctlg_process_psm_ctlg_cloud", "psm_ctlg_process");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_ctlg_process>("PrismModel.FK_psm_ctlg_process_psm_ctlg_cloud", "psm_ctlg_process", value);
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_ctlg_table_psm_ctlg_cloud", "psm_ctlg_table")]
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_ctlg_table> psm_ctlg_table
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_ctlg_table>("PrismModel.FK_psm_ctlg_table_psm_ctlg_cloud", "psm_ctlg_table");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_ctlg_table>("PrismModel.FK_psm_ctlg_table_psm_ctlg_cloud", "psm_ctlg_table", value);
                }
            }
        }

    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_ctlg_database")]
    public class psm_ctlg_database : global::System.Data.Objects.DataClasses.EntityObject
    {
        private int _id;
        private string _alias;
        private string _location;
        private global::System.Nullable<bool> _is_auto_run;
        private global::System.Nullable<global::System.DateTime> _creation;


        /// <summary>
        /// Create a new psm_ctlg_database object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_ctlg_database Createpsm_ctlg_database(int id)
        {
            psm_ctlg_database psm_ctlg_database = new psm_ctlg_database();
            psm_ctlg_database.id = id;
            return psm_ctlg_database;
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("id");
                    _id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string alias
        {
            get
            {
                return _alias;
            }
            set
            {
                this.ReportPropertyChanging("alias");
                _alias = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("alias");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string location
        {
            get
            {
                return _location;
            }
            set
            {
                this.ReportPropertyChanging("location");
                _location = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("location");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<bool> is_auto_run
        {
            get
            {
                return _is_auto_run;
            }
            set
            {
                this.ReportPropertyChanging("is_auto_run");
                _is_auto_run = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("is_auto_run");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> creation
        {
            get
            {
                return _creation;
            }
            set
            {
                this.ReportPropertyChanging("creation");
                _creation = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("creation");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_ctlg_database_psm_ctlg_cloud", "psm_ctlg_cloud")]
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        public psm_ctlg_cloud psm_ctlg_cloud
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_database_psm_ctlg_cloud", "psm_ctlg_cloud").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_database_psm_ctlg_cloud", "psm_ctlg_cloud").Value = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<psm_ctlg_cloud> psm_ctlg_cloudReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_database_psm_ctlg_cloud", "psm_ctlg_cloud");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_database_psm_ctlg_cloud", "psm_ctlg_cloud", value);
                }
            }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_ctlg_process")]
    public class psm_ctlg_process : global::System.Data.Objects.DataClasses.EntityObject
    {
        private int _id;
        private global::System.Nullable<global::System.DateTime> _start;
        private global::System.Nullable<global::System.DateTime> _end;
        private string _status;


        /// <summary>
        /// Create a new psm_ctlg_process object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_ctlg_process Createpsm_ctlg_process(int id)
        {
            psm_ctlg_process psm_ctlg_process = new psm_ctlg_process();
            psm_ctlg_process.id = id;
            return psm_ctlg_process;
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("id");
                    _id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> start
        {
            get
            {
                return _start;
            }
            set
            {
                this.ReportPropertyChanging("start");
                _start = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("start");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<global::System.DateTime> end
        {
            get
            {
                return _end;
            }
            set
            {
                this.ReportPropertyChanging("end");
                _end = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("end");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string status
        {
            get
            {
                return _status;
            }
            set
            {
                this.ReportPropertyChanging("status");
                _status = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("status");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_ctlg_process_psm_ctlg_cloud", "psm_ctlg_cloud")]
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        public psm_ctlg_cloud psm_ctlg_cloud
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_process_psm_ctlg_cloud", "psm_ctlg_cloud").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_process_psm_ctlg_cloud", "psm_ctlg_cloud").Value = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<psm_ctlg_cloud> psm_ctlg_cloudReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_process_psm_ctlg_cloud", "psm_ctlg_cloud");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_process_psm_ctlg_cloud", "psm_ctlg_cloud", value);
                }
            }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_ctlg_table")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class psm_ctlg_table : global::System.Data.Objects.DataClasses.EntityObject
    {
        private int _id;
        private string _name;
        private global::System.Nullable<bool> _is_shared;
        private string _xml;


        /// <summary>
        /// Create a new psm_ctlg_table object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_ctlg_table Createpsm_ctlg_table(int id)
        {
            psm_ctlg_table psm_ctlg_table = new psm_ctlg_table();
            psm_ctlg_table.id = id;
            return psm_ctlg_table;
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("id");
                    _id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string name
        {
            get
            {
                return _name;
            }
            set
            {
                this.ReportPropertyChanging("name");
                _name = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("name");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public global::System.Nullable<bool> is_shared
        {
            get
            {
                return _is_shared;
            }
            set
            {
                this.ReportPropertyChanging("is_shared");
                _is_shared = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("is_shared");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string xml
        {
            get
            {
                return _xml;
            }
            set
            {
                this.ReportPropertyChanging("xml");
                _xml = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("xml");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_ctlg_table_psm_ctlg_cloud", "psm_ctlg_cloud")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public psm_ctlg_cloud psm_ctlg_cloud
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_table_psm_ctlg_cloud", "psm_ctlg_cloud").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_table_psm_ctlg_cloud", "psm_ctlg_cloud").Value = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<psm_ctlg_cloud> psm_ctlg_cloudReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_table_psm_ctlg_cloud", "psm_ctlg_cloud");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<psm_ctlg_cloud>("PrismModel.FK_psm_ctlg_table_psm_ctlg_cloud", "psm_ctlg_cloud", value);
                }
            }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_data_context")]
    public class psm_data_context : global::System.Data.Objects.DataClasses.EntityObject
    {
        private int _id;
        private string _xml;
        private string _dsid;


        /// <summary>
        /// Create a new psm_data_context object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_data_context Createpsm_data_context(int id)
        {
            psm_data_context psm_data_context = new psm_data_context();
            psm_data_context.id = id;
            return psm_data_context;
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("id");
                    _id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string xml
        {
            get
            {
                return _xml;
            }
            set
            {
                this.ReportPropertyChanging("xml");
                _xml = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("xml");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string dsid
        {
            get
            {
                return _dsid;
            }
            set
            {
                this.ReportPropertyChanging("dsid");
                _dsid = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("dsid");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Xml.Serialization.XmlIgnore()]
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_data_context_psm_datasource", "psm_datasource")]
        public psm_datasource psm_datasource
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_datasource>("PrismModel.FK_psm_data_context_psm_datasource", "psm_datasource").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_datasource>("PrismModel.FK_psm_data_context_psm_datasource", "psm_datasource").Value = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<psm_datasource> psm_datasourceReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_datasource>("PrismModel.FK_psm_data_context_psm_datasource", "psm_datasource");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<psm_datasource>("PrismModel.FK_psm_data_context_psm_datasource", "psm_datasource", value);
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_data_context_psm_users", "psm_users")]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Xml.Serialization.XmlIgnore()]
        public psm_users psm_users
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_data_context_psm_users", "psm_users").Value;
            }
            set
            {
                ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_data_context_psm_users", "psm_users").Value = value;
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.ComponentModel.Browsable(false)]
        public global::System.Data.Objects.DataClasses.EntityReference<psm_users> psm_usersReference
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedReference<psm_users>("PrismModel.FK_psm_data_context_psm_users", "psm_users");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedReference<psm_users>("PrismModel.FK_psm_data_context_psm_users", "psm_users", value);
                }
            }
        }
    }

    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    [global::System.Serializable()]
    [global::System.Data.Objects.DataClasses.EdmEntityTypeAttribute(NamespaceName="PrismModel", Name="psm_datasource")]
    [global::System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class psm_datasource : global::System.Data.Objects.DataClasses.EntityObject
    {
        private int _id;
        private string _title;
        private string _xml;


        /// <summary>
        /// Create a new psm_datasource object.
        /// </summary>
        /// <param name="id">Initial value of the id property.</param>
        public static psm_datasource Createpsm_datasource(int id)
        {
            psm_datasource psm_datasource = new psm_datasource();
            psm_datasource.id = id;
            return psm_datasource;
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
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
                    this.ReportPropertyChanging("id");
                    _id = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value);
                    this.ReportPropertyChanged("id");
                }
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string title
        {
            get
            {
                return _title;
            }
            set
            {
                this.ReportPropertyChanging("title");
                _title = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("title");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string xml
        {
            get
            {
                return _xml;
            }
            set
            {
                this.ReportPropertyChanging("xml");
                _xml = global::System.Data.Objects.DataClasses.StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("xml");
            }
        }

        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [global::System.Data.Objects.DataClasses.EdmRelationshipNavigationPropertyAttribute("PrismModel", "FK_psm_data_context_psm_datasource", "psm_data_context")]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        [global::System.Xml.Serialization.SoapIgnore()]
        [global::System.Xml.Serialization.XmlIgnore()]
        public global::System.Data.Objects.DataClasses.EntityCollection<psm_data_context> psm_data_context
        {
            get
            {
                return ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.GetRelatedCollection<psm_data_context>("PrismModel.FK_psm_data_context_psm_datasource", "psm_data_context");
            }
            set
            {
                if ((value != null))
                {
                    ((global::System.Data.Objects.DataClasses.IEntityWithRelationships)(this)).RelationshipManager.InitializeRelatedCollection<psm_data_context>("PrismModel.FK_psm_data_context_psm_datasource", "psm_data_context", value);
                }
            }
        }
    }
}
