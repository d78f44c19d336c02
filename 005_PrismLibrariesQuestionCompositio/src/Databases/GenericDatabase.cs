using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Defines base database model. Derived classes must be decorated with ProviderAttribute and SchemaGeneratorAttribute.
    /// </summary>
    /// <typeparam name="TDatabaseType">Database context model type.</typeparam>
    public abstract class GenericDatabase<TDatabaseType> : Database where TDatabaseType : Database
    {
        private string _provider;
        private IDatabaseSchemaGenerator<TDatabaseType> _schemaGenerator;

        /// <summary>
        /// Creates new instance of <c>GenericDatabase</c> provider.
        /// </summary>
        protected GenericDatabase()
        {
            // The metadata is read in the base constructor, so a derived class without the
            // attributes fails as soon as it is built.
            InitMetadata();
        }

        private void InitMetadata()
        {
            // Only attributes declared on the concrete type count. Inherit is false and the
            // attribute is not inherited.
            var provider = GetType().GetCustomAttributes(typeof(ProviderAttribute), false).FirstOrDefault() as ProviderAttribute;
            if (provider == null)
            {
                throw new InvalidOperationException(string.Format("GenericDatabase must be defined with ProviderAttribute ('{0}').", GetType().Name));
            }

            _provider = provider.ProviderName;

            var schemaGenerator = GetType().GetCustomAttributes(typeof(SchemaGeneratorAttribute), false).FirstOrDefault() as SchemaGeneratorAttribute;
            if (schemaGenerator == null)
            {
                throw new InvalidOperationException(string.Format("GenericDatabase must be defined with SchemaGeneratorAttribute ('{0}').", GetType().Name));
            }

            // Throws InvalidCastException if the generator type does not match TDatabaseType.
            _schemaGenerator = (IDatabaseSchemaGenerator<TDatabaseType>)Activator.CreateInstance(schemaGenerator.Type);
        }

        #region Database base implementation
        /// <summary>
        /// Gets provider name taken from the ProviderAttribute.
        /// </summary>
        public override string ProviderName
        {
            get { return _provider; }
        }

        /// <summary>
        /// Retrieves all tables from database schema. Without columns only table names are fetched.
        /// </summary>
        /// <param name="fetchColumns">Should the schema generator fetch full table schemas.</param>
        /// <param name="fetchIndexes">Not used.</param>
        /// <returns>List of <c>ITableSchema</c> instances.</returns>
        public override List<ITableSchema> GetAllTables(bool fetchColumns, bool fetchIndexes)
        {
            List<ITableSchema> schemas = null;

            try
            {
                if (!fetchColumns)
                {
                    // The same cast is null when the runtime type is not TDatabaseType, and the
                    // generator then receives null.
                    schemas = _schemaGenerator.GetAllTableNames(this as TDatabaseType)
                                              .Select(name => (ITableSchema)new TableSchema(this.ProviderName, this.DatabaseName, name, DateTime.Now, DateTime.Now, string.Empty, string.Empty))
                                              .ToList(); // materialize ITableSchema right away.

                }
                else
                {
                    schemas = _schemaGenerator.GetAllTables(this as TDatabaseType).ToList();  // materialize list
                }
            }
            catch
            {
                throw;
            }

            return schemas;
        }

        /// <summary>
        /// Gets table schema from the schema generator.
        /// </summary>
        public override ITableSchema GetTableSchemaWithChildTables(string tableName)
        {
            ITableSchema table = null;

            try
            {
                // Gives the same result as GetTableSchema. No child tables are fetched separately.
                table = _schemaGenerator.GetTableSchema(this as TDatabaseType, tableName);
            }
            catch
            {
                throw;
            }

            return table;
        }

        /// <summary>
        /// Gets table schema from the schema generator.
        /// </summary>
        public override ITableSchema GetTableSchema(string tableName)
        {
            ITableSchema table = null;

            try
            {
                table = _schemaGenerator.GetTableSchema(this as TDatabaseType, tableName);
            }
            catch
            {
                throw;
            }

            return table;
        }
        #endregion
    }
}
