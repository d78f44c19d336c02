namespace Prism.Libraries.QuestionComposition.Databases.Abacus
{
    using System.Data;

    using RenneTia.Shared.AbacusADO;

    /// <summary>
    /// The Abacus direct database.
    /// </summary>
    [QueryRunnerAttribute(typeof(SqlQuery), typeof(SqlQueryRunner))]
    [QueryRunnerAttribute(typeof(TableWhereColumnPrereqQuery), typeof(TableWhereColumnPrereqQueryRunner))]
    public class AbacusDirectDatabase : AbacusDatabase
    {
        #region Constants

        /// <summary>
        /// The provider name.
        /// </summary>
        public new const string ProviderName = "AbacusDirect";

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AbacusDirectDatabase"/> class.
        /// </summary>
        /// <param name="cp">
        /// The Cp.
        /// </param>
        public AbacusDirectDatabase(AbacusDirectConnectionProperties cp)
            : base(cp)
        {
            // The base constructor receives the same object; this typed field keeps the cube
            // reachable without casting the base's view of the properties.
            this._connectionProperties = cp;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get a connection object initialized with the ConnectionProperties of this instance.
        /// </summary>
        /// <returns> The <see cref="IDbConnection"/>. </returns>
        public override IDbConnection GetPreparedConnection()
        {
            // The connection is built from the cube object alone, so server, port and credentials
            // play no part in connecting here.
            return new AbacusInternalConnection(this._connectionProperties.Cube);
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// The _connection properties.
        /// </summary>
        private AbacusDirectConnectionProperties _connectionProperties = null;

        #endregion

        /// <summary>
        /// Overriding returns the typed field, so callers of the base property see the same
        /// instance passed to the constructor.
        /// </summary>
        public override Databases.ConnectionProperties ConnectionProperties
        {
            get
            {
                return this._connectionProperties;
            }
        }
    }
}
