using RenneTia.Shared.Types;

namespace LanveRel.Abacus.UI.Browser.Data
{
    public partial class AvailableCloud
    {
        /// <summary>
        /// Builds a view model for a cube the server announced (AvailableServerEventSource): the
        /// cube is known by its server metadata only, as with the CloudMetaData constructor, and
        /// the announced cube is kept as its remote data.
        /// </summary>
        internal AvailableCloud(AbacusEnvironment env, AvailableServer server, ECube cube)
            : this(env, server, new CloudMetaData(cube.ID, cube.ID, cube.Title) { Status = cube.Status })
        {
            this.RemoteData = cube;
        }

        /// <summary>
        /// After a build the server reports as successful, the cube counts as processed (its data
        /// can be queried and its logs are no longer pending).
        /// </summary>
        void Process_UpdateApplicationAfterExecute()
        {
            this.IsProcessed = true;
            this.IsProcessedOnce = true;
        }
    }
}
