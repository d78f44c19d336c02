namespace Prism.Libraries.QuestionComposition.Databases.Abacus
{
    using RenneTia.Shared.Types;

    using Prism.Runtime.Base;

    /// <summary>
    /// The abacus direct connection properties.
    /// </summary>
    public class AbacusDirectConnectionProperties : DatabaseConnectionProperties
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AbacusDirectConnectionProperties"/> class.
        /// </summary>
        /// <param name="ecube">
        /// The Ecube.
        /// </param>
        public AbacusDirectConnectionProperties(ECube ecube)
            : base(AbacusDirectDatabase.ProviderName, "localhost", ecube.ID, null, null, CommonConstants.Serialization_Culture)
        {
            // The cube ID is passed as the port and the server is fixed to "localhost"; user and
            // password are null, so the public info shows no user.
            this.Cube = ecube;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the cube.
        /// </summary>
        public ECube Cube { get; set; }

        #endregion
    }
}
