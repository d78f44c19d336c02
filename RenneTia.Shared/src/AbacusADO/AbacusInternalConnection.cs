using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;

namespace RenneTia.Shared.AbacusADO
{
    /// <summary>
    /// Connection to a cube served on this machine (AbacusDirect): the query service of the local
    /// RenneTia server, reached over a named pipe, so no server, port or credentials are needed.
    /// </summary>
    public class AbacusInternalConnection : global::AbacusADO.AbacusConnection
    {
        public AbacusInternalConnection(ECube cube)
            : base(BindingType.NetPipe, "localhost", 0, cube)
        {
        }
    }
}
