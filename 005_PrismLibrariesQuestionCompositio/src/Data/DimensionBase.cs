/*
 * Holds the naming, level, member and display state common to dimension types, mostly behind plain
 * get and set properties that subclasses may override. Subclasses fill the protected fields
 * directly. In the base, the lookup settings are empty, and Reset works on whatever level
 * collection is stored. LastLevel goes through the virtual Levels, so a derived class can make it
 * build levels on demand. Some answers are fixed here: IsValid is always true and IsIndexed is
 * false.
 */
using System;
using Prism.Runtime.Base.ObjectModel;
using System.Globalization;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Data.Parameterization;


namespace Prism.Libraries.QuestionComposition.Data 
{
	public abstract class DimensionBase
	{
		/// <summary>
		/// OnValidStateChangedEvent
		/// </summary>
		private WeakEvent<EventArgs> OnValidStateChangedEvent = new WeakEvent<EventArgs>("OnValidStateChanged");

		/// <summary>
		/// OnValidStateChanged
		/// </summary>
		public event EventHandler OnValidStateChanged
		{
			add { this.OnValidStateChangedEvent.Add(value); }
			remove { this.OnValidStateChangedEvent.Remove(value); }
		}

		#region Fields
		#region Internal Fields 
		/// <summary>
		/// Tag
		/// </summary>
		protected object tag;

		protected string name;

		/// <summary>
		/// Starts empty rather than null, so ToString returns an empty string until a caption is
		/// assigned.
		/// </summary>
		protected string caption = String.Empty;

		protected string uniqueName;

		protected string baseColumn;

		protected string dataSourceName;

		/// <summary>
		/// Hierarchy name
		/// </summary>
		protected string hierarchy;

		protected int ordinal;

		protected bool isNumeric;


		protected bool hasSharedDimension;

		protected DimensionTypes dimensionType;

		protected IMember defaultMember;
		protected IMember firstMember;
		protected IMember lastMember;

		protected LevelReadOnlyCollection levels;

		protected DataSource dataSource;
	
		protected bool visible = true;

		protected bool useOlapDefaultMember = true;

		/// <summary>
		/// isDeadDimension
		/// </summary>
        protected bool isDeadDimension;

		/// <summary>
		/// Captured once when the instance is created, so later changes to the thread's culture do
		/// not reach it.
		/// </summary>
		protected CultureInfo culture = CultureInfo.CurrentCulture;

		protected OwnerParameterReadOnlyCollection dimensionOwnerParameters = new OwnerParameterReadOnlyCollection();
  
		protected DimensionFieldCollection dimensionFields = new DimensionFieldCollection();

		protected DimensionTable dimensionTable;

		protected bool olapSortAsNumeric;

        public PagingInfo PagingInfo { get; set; }
		#endregion
		#endregion

		#region Methods
		#region Core Implementation
        /// <summary>
        /// Uses the field, not Levels, so levels that were never built are not created just to be
        /// reset.
        /// </summary>
        public virtual void Reset()
        {
            if (this.levels != null)
            {
                for (int i = 0; i < this.levels.Count; i++)
                {
                    this.levels[i].Reset();
                }
            }
        }

        /// <summary>
        /// Invalidate
        /// </summary>
        public void Invalidate() {
		}
        #endregion


		#region Public Interface
		public override string ToString() {
			return this.Caption;
		}
		#endregion
		#endregion

		#region Properties
		#region Internal Properties
		public virtual string Name	{
			get { return this.name; }
			internal set {
				if(value == null) {
					throw new ArgumentNullException("value");
				}
				this.name = value;
			}
		}

		public virtual string UniqueName {
			get { return this.uniqueName; }
			internal set {
				if(value == null) {
					throw new ArgumentNullException("value");
				}
				this.uniqueName = value;
			}
		}

		public string DataSourceName {
			get { return this.dataSourceName; }
			internal set { this.dataSourceName = value; }
		}
		#endregion

		#region Public Properties
		public virtual string Caption {
            get { return this.caption; }
            set {
				if(value == null) {
					throw new ArgumentNullException("value");
				}
                this.caption = value;
            }
		}

		/// <summary>
		/// The base has no lookup table: these getters return null and the setters discard the
		/// value. Dimension overrides them to go through its metadata.
		/// </summary>
		public virtual string LookupTable {
			get { return null; }
			set {}
		}

		public virtual string LookupJoinColumn {
			get { return null; }
			set {}
		}

		public virtual string LookupResultColumn {
			get { return null; }
			set {}
		}

		public virtual string BaseColumn {
			get { return this.baseColumn; }
			set { this.baseColumn = value; }
		}

		public string Hierarchy {
			get { return this.hierarchy; }
		}

		public virtual DimensionTypes DimensionType {
			get { return this.dimensionType; }
		}

		public virtual LevelReadOnlyCollection Levels {
            get { return this.levels; }
        }

		/// <summary>
		/// Goes through the virtual Levels, so in Dimension this read builds the levels on first
		/// use. It returns the last level added to the collection.
		/// </summary>
		public ILevel LastLevel {
			get { return this.Levels[this.Levels.Count - 1]; }
		}

		public virtual DataSource ParentDataSource {
            get { return this.dataSource;}
        }

		public virtual OwnerParameterReadOnlyCollection OwnerParameters {
			// Returns a new empty collection on every call, so items added to the result are not
			// kept.
			get { return new OwnerParameterReadOnlyCollection(); }
		}

		public virtual IMember DefaultMember {
			get { return this.defaultMember; }
			set { this.defaultMember = value; }
		}

		public IMember FirstMember {
			get { return this.firstMember; }
			set { this.firstMember = value; }
		}

		public IMember LastMember {
			get { return this.lastMember; }
			set { this.lastMember = value; }
		}

		public System.Globalization.CultureInfo Culture {
			get { return this.culture; }
			set { this.culture = value; }
		}

		public bool IsValid {
			get { return true; }
		}

		public bool UseOlapDefaultMember {
			get { return this.useOlapDefaultMember; }
			set { this.useOlapDefaultMember = value; }
		}

		public bool OLAPSortAsNumeric {
			get { return this.olapSortAsNumeric; }
			set { this.olapSortAsNumeric = value; }
		}

		public virtual bool IsIndexed {
			get { return false; }
		}

		public virtual bool IsNumeric {
            get { return this.isNumeric; }
        }

        public bool HasSharedDimension {
            get { return this.hasSharedDimension; }
            set { this.hasSharedDimension = value; }
        }

        public object Tag {
            get { return this.tag; }
            set { this.tag = value; }
        }

		/// <summary>
		/// True exactly when the parent data source's metadata definition reports OnServer.
		/// </summary>
		public bool CanExpandAllMember {
			get {
				return this.ParentDataSource.MetadataDefinition.OnServer;
			}
		}

		public bool IsDeadDimension {
			get { return this.isDeadDimension; }
			set { this.isDeadDimension = value; }
		}

		public DimensionFieldCollection DimensionFields {
			get { return this.dimensionFields; }
			set { this.dimensionFields = value; }
		}

		public DimensionTable DimensionTable {
			get { return this.dimensionTable; }
			set { this.dimensionTable = value; }
		}
		#endregion
		#endregion
	}
}
