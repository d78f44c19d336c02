/*
 * Builds a bindable view model for one Cloud that groups its non-derived tables under one
 * vmDatabase per distinct connection. During construction, each table's connection properties are
 * cloned with the table name and SQL expression blanked. The result is used as a lookup key, so
 * tables that differ only in those fields end up under the same database node.
 */
using System;
using System.Linq;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.Abacus.UI.CloudConnectivity
{
    public class vmRoot : BindableObject, IDisposable
    {
        private BindableCollection<vmDatabase> _databases;

        /// <summary>
        /// InitModel reads Cloud and Environment, so both must be assigned before it runs.
        /// </summary>
        internal vmRoot(Cloud cloud, AbacusEnvironment environment)
            : base(environment)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");
            PrismNullArgumentException.VerifyNotNull(environment, "environment");

            Cloud = cloud;
            Environment = environment;

            InitModel();
        }

        public AbacusEnvironment Environment { get; private set; }

        public Cloud Cloud { get; private set; }

        public BindableCollection<vmDatabase> Databases
        {
            get
            {
                return _databases;
            }

            private set
            {
                UpdateOnChangeAndRaise(ref _databases, value);
            }
        }

        /// <summary>
        /// Returns the first database whose properties compare equal under Equals, or null if none
        /// does.
        /// </summary>
        public vmDatabase GetDatabase(ConnectionProperties connectionProperties)
        {
            return Databases.Where(db => db.ConnectionProperties.Equals(connectionProperties)).FirstOrDefault();
        }

        /// <summary>
        /// Each database is disposed before the collection is emptied.
        /// </summary>
        public void Dispose()
        {
            foreach (var database in Databases)
            {
                database.Dispose();
            }

            Databases.Clear();
        }

        public override string ToString()
        {
            return Cloud.Name;
        }

        private void InitModel()
        {
            Databases = new BindableCollection<vmDatabase>();

            foreach (var table in Cloud.GetAllTables())
            {
                if (!table.IsDerived)
                {
                    // Blanking is done on the object returned by Clone, not on the table's own
                    // ConnectionProperties reference.
                    var connectionProperties = (ConnectionProperties)table.ConnectionProperties.Clone();
                    if (connectionProperties is ITableConnectionProperties)
                    {
                        ((ITableConnectionProperties)connectionProperties).Table = string.Empty;
                    }

                    if (connectionProperties is ISqlExpressionConnectionProperties)
                    {
                        ((ISqlExpressionConnectionProperties)connectionProperties).SqlExpression = string.Empty;
                    }
                    
                    // Example: tables "Orders" and "Customers" on one server, both with Table
                    // blanked, compare equal if their other fields match. The first table creates
                    // the vmDatabase, and the second is added to it.
                    var database = GetDatabase(connectionProperties);
                    if (database == null)
                    {
                        database = new vmDatabase(Environment, connectionProperties, this);
                        Databases.Add(database);
                    }

                    // Every non-derived table gets its own vmTable under the found or newly
                    // created database.
                    database.Tables.Add(new vmTable(Environment, table, database));
                }
            }
        }
    }
}
