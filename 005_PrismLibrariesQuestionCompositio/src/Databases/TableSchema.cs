using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using System.Globalization;


namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
	/// Clase Table, que representa una tabla en el catálogo.
    /// </summary>
    public class TableSchema : IPivotSchema, IFlatSchema, ITableSchema
    {
        private String providerName;
        private String databaseName;
        private string tableName;
        private string description;
        private string schemaName;
        private DateTime lastModified;
        private DateTime createdOn;
        private DataColumnDictionary columns;
        private TableIndexDictionary indexes;
        private TablePropertyDictionary properties;
        private TableRelationDictionary childRelations;

        /// <summary>
		/// Inicializa una instancia de la clase Table
        /// </summary>
        public TableSchema()
        {
            this.tableName = null;
            this.description = null;
            this.schemaName = null;
            this.lastModified = DateTime.MinValue;
            // Initial dates are sentinels: MinValue for last modified and MaxValue for created on.
            this.createdOn = DateTime.MaxValue;
            this.columns = new DataColumnDictionary();
            this.indexes = new TableIndexDictionary();
            this.properties = new TablePropertyDictionary();
            this.rowsAxis = new Dictionary<IDataColumn, IAssignable>();
            this.columnsAxis = new Dictionary<IDataColumn, IAssignable>();
            this.childRelations = new TableRelationDictionary();
            this.scope = new List<ISlicer>();
            this.measures = new Dictionary<IDataColumn, IMember>();
            this.levels = new Dictionary<IDataColumn, ILevel>();
            this.measuresDictionary = new Dictionary<string, IMember>();
            this.measuresList = new List<IMember>();
            // -1 and Axis.None mean no measures axis has been assigned yet.
            this.measuresAxis = Axis.None;
            this.measuresAxisDimCount = -1;
            this.measuresPositionInAxis = -1;
            // Taken from the thread that builds the schema. The Culture setter ignores null, so
            // this field is never null.
            this.culture = CultureInfo.CurrentCulture;
            this.sqlExpression = null;
        }

        /// <summary>
		/// Inicializa una nueva instancia de la clase Table usando como base un nombre, una descripción y una fecha de modificación
        /// </summary>
        public TableSchema(string providerName, String databaseName, string tableName, DateTime lastModified, DateTime createdOn, string description, string schemaName)
            : this()
        {
			this.databaseName = databaseName;
            this.providerName = providerName;
            this.tableName = tableName;
            this.lastModified = lastModified;
            this.createdOn = createdOn;
            this.description = description;
            this.schemaName = schemaName;
        }

        /// <summary>
        /// Crea una nueva tabla con a partir de los columnas de la baseSchema.
        /// </summary>
        /// <param name="baseSchema"></param>
        public TableSchema(TableSchema baseSchema)
            : this()
        {
            if (baseSchema == null)
            {
                this.tableName = null;
                return;
            }

            this.tableName = baseSchema.TableName;
            this.description = baseSchema.description;
            this.lastModified = baseSchema.LastModified;
            this.createdOn = baseSchema.CreatedOn;
            this.columns = baseSchema.DataColumns;
            this.indexes = baseSchema.Indexes;
        }

        /// <summary>
		/// Agrega una columna calculable que cumple la regla de no tener valores nulos con la expresión expression.
        /// </summary>
		/// <param name="name">Name de la columna</param>
		/// <param name="dataType">Tipo de dato de la columna</param>
		/// <param name="dataSize">Size máximo de la columna.</param>
		/// <param name="expression">Expression a calcular para la fila.</param>
        public IDataColumn AddCalculatedColumn(string name, System.Data.SqlDbType dataType, int dataSize, ISqlColumn expression)
        {
			DataColumn col = new DataColumn(name, name, dataType, dataSize);
			col.Expression = expression;
			DataColumns.Add(col);
			return col;
        }

        /// <summary>
		/// Obtiene un listado de índices que estén afectado la columna column;
        /// </summary>
		public TableIndexDictionary GetIndexesForColumn(DataColumn column)
        {
            if (column == null)
            {
                return new TableIndexDictionary();
            }

			TableIndexDictionary indexByColumns = new TableIndexDictionary();

			for (int i = 0; i < indexes.Count; i++ )
			{
				if (indexes[i].Columns.Contains(column))
				{
					indexByColumns.Add(indexes[i]);
				}
			}

			return indexByColumns;
		}
#region ITableSchema Members

        /// <summary>
        /// Gets the DatabaseName of the table.
        /// </summary>
        public String DatabaseName
        {
            get
            {
				return databaseName;
			}
            set
            {
                databaseName = value;
            }
		}
		
		/// <summary>
		/// Auto-properties with no backing logic; they are also not copied by Clone.
		/// </summary>
		public string AccumulatingFieldName { get; set; }

        public bool CrossClient { get; set; }

        /// <summary>
        /// Gets the name of the provider.
        /// </summary>
        public String ProviderName
        {
            get
            {
                return providerName;
            }
            set
            {
                providerName = value;
            }
        }

        /// <summary>
        /// Gets the name of the table.
        /// </summary>
        public String TableName
        {
            get
            {
				return tableName;
			}
            set
            {
                tableName = value;
            }
        }

        /// <summary>
        /// Gets the description of the table.
        /// </summary>
        public String Description
        {
            get
            {
                return description;
            }
        }

        /// <summary>
        /// Gets the Name of the Schema that owns the table.
        /// </summary>
        public String SchemaName
        {
            get
            {
                return schemaName;
            }
            set
            {
                schemaName = value;
            }
        }

        /// <summary>
        /// Gets the date of the last modification of the table.
        /// </summary>
        public DateTime LastModified
        {
            get
            {
                return lastModified;
            }
        }

        /// <summary>
        /// Gets the date of creation of the table.
        /// </summary>
        public DateTime CreatedOn
        {
            get
            {
                return createdOn;
            }
        }

        /// <summary>
        /// Gets a DataColumnDictionary collection object that contains the collection of data columns of the table or view.
        /// </summary>
        public DataColumnDictionary DataColumns
        {
            get
            {
                return columns;
            }
        }

        /// <summary>
        /// get all ChildRelation
        /// </summary>
        public TableRelationDictionary ChildRelations
        {
            get
            {
                return childRelations;
            }
        }

        /// <summary>
        /// Gets a TableIndexDictionary collection object that contains the indexes associated to the table or view.
        /// </summary>
        public TableIndexDictionary Indexes
        {
            get
            {
                return indexes;
            }
        }
        /// <summary>
        /// Gets a TablePropertyDictionary collection object that contains the properties associated to the table.
        /// </summary>
        public TablePropertyDictionary Properties
        {
            get
            {
                return properties;
            }
        }

        CultureInfo culture;
        /// <summary>
        /// Cultura que contiene las configuraciones regionales asociadas a la tabla
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                return this.culture;
            }
            set
            {
                // A null assignment is silently ignored, so the previous culture stays.
                if (value != null)
                {
                    this.culture = value;
                }
            }
        }

        private string sqlExpression;
        /// <summary>
        /// Expresión SQL de la tabla
        /// </summary>
        public string SqlExpression
        {
            get
            {
                return this.sqlExpression;
            }
            set
            {
                this.sqlExpression = value;
            }
        }

        /// <summary>
        /// Compara dos esquemas
        /// </summary>
		/// <param name="newTableSchema"></param>
		/// <param name="matchType"></param>
        public TableSchemaDifferences Compare(ITableSchema newTableSchema, TableSchemaDifferencesHandler.MatchTypes matchType)
        {
            return TableSchemaDifferencesHandler.Compare(this, newTableSchema, matchType);
        }

        #endregion

        #region ICloneable Members

       /// <summary>
       /// Columns, indexes and properties are copied item by item. Child relations, pivot axes,
       /// measures, levels, scope, AccumulatingFieldName and CrossClient are not carried over; the
       /// culture object is shared.
       /// </summary>
       ITableSchema ITableSchema.Clone()
        {
            TableSchema tb = new TableSchema();
            tb.createdOn = this.createdOn;
            tb.databaseName = this.databaseName;
            tb.description = this.description;
            tb.lastModified = this.lastModified;
            tb.providerName = this.providerName;
            tb.schemaName = this.schemaName;
			tb.tableName = this.tableName;
			tb.culture = this.culture;
			tb.sqlExpression = this.sqlExpression;

			for (int i = 0; i < this.DataColumns.Count; i++)
			{
				tb.DataColumns.Add(this.DataColumns[i].Clone());
			}

            for (int i = 0; i < this.Indexes.Count; i++)
            {
                tb.Indexes.Add(this.Indexes[i].Clone());
            }

            for (int i = 0; i < this.Properties.Count; i++)
            {
                // The 'as' cast yields null if the property clone is not an ITableProperty, and
                // that null is then added to the copy.
                tb.Properties.Add(this.Properties[i].Clone() as ITableProperty);
            }

            return tb;
        }

        #endregion
       #region ITableSchema Members


       IDataColumnDictionary ITableSchema.DataColumns
       {
           get { return this.columns; }
       }

       #endregion

       #region ITableSchema Members


       ITableIndexDictionary ITableSchema.Indexes
       {
           get { return this.indexes; }
       }

       #endregion

       #region ITableSchema Members


       ITablePropertyDictionary ITableSchema.Properties
       {
           get { return this.properties; }
       }

       #endregion        
       #region ITableSchema Members


       ITableRelationDictionary ITableSchema.ChildRelations
       {
           get { return this.ChildRelations; }
       }
       #endregion

       #region IPivotTableSchema Members

       private Dictionary<IDataColumn, IAssignable> rowsAxis;
       public Dictionary<IDataColumn, IAssignable> RowsAxis
       {
           get
           { return rowsAxis; }
       }

       private Dictionary<IDataColumn, IAssignable> columnsAxis;
       public Dictionary<IDataColumn, IAssignable> ColumnsAxis
       {
           get
           { return columnsAxis; }
       }

       private Dictionary<IDataColumn, IMember> measures;
       public Dictionary<IDataColumn, IMember> Measures
       {
           get
           { return measures; }
       }

       private Dictionary<IDataColumn, ILevel> levels;
       public Dictionary<IDataColumn, ILevel> Levels
       {
           get
           { return levels; }
       }

       private List<IMember> measuresList;
       public List<IMember> MeasuresList
       {
           get
           { return measuresList; }
       }

       private Dictionary<String, IMember> measuresDictionary;
       public Dictionary<String, IMember> MeasuresDictionary
       {
           get
           { return measuresDictionary; }
       }

       private List<ISlicer> scope;
       public List<Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer> Scope
       {
           get
           { return scope; }
       }

       private Axis measuresAxis;
       public Axis MeasuresAxis
       {
           get { return measuresAxis; }
           set { measuresAxis = value; }
       }

       private Int32 measuresAxisDimCount;
       public Int32 MeasuresAxisDimCount
       {
           get { return measuresAxisDimCount; }
           set { measuresAxisDimCount = value; }
       }

       private Int32 measuresPositionInAxis;
       public Int32 MeasuresPositionInAxis
       {
           get { return measuresPositionInAxis; }
           set { measuresPositionInAxis = value; }
       }

       #endregion
   }
}
