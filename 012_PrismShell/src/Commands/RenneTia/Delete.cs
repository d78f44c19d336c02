/*
 * Removes a cube from a remote server. Execute derives the physical id from Name, creates a WCF
 * client for ServerAddress and calls RemoveCloud inside RunCode. A not-found fault becomes a
 * branded error message, and any other exception becomes an error carrying its own message. The
 * client is disposed whenever it was created.
 */
using System.Linq;
using System.ServiceModel;
using RenneTia.Shared;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;
using RenneTia.Shared.WCF;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Shell.Execution;
using Prism.Shell.Parameters;
using Prism.Shell.Resources;

namespace Prism.Shell.Commands.RenneTia
{
    /// <summary>
    /// Deletes an RenneTia from a server.
    /// </summary>
    public class Delete : IMethodBody
    {
        public ExecutionMethod Method { get; set; }

        /// <summary>
        /// name of cube to delete
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// address of the server
        /// </summary>
        public string ServerAddress { get; set; }

        public ExecutionResult Execute(ExecutionMethod m, ExecutionArgs args)
        {
            RenneTiaClient<IRenneTiaService> client = null;
            try
            {
                // The server is addressed by the physical form of Name, not by Name itself.
                string cubeId = StringTools.GetPhysicalName(this.Name);
                
                // The binding type is chosen from the form of the server address.
                client = RenneTiaClient<IRenneTiaService>.CreateClient(
                    WcfBindings.DetermineBindingType(this.ServerAddress), this.ServerAddress, -1, null, null);

                m.Command.Environment.RunCode(string.Format("deleting {0}", this.Name),
                    () =>
                    {
                        client.Service.RemoveCloud(new CloudInfo(cubeId, null, null));
                    });
            }
            catch (FaultException<RenneTiaNotFoundFault>)
            {
                // This clause has to precede the general Exception clause, because C# rejects a
                // catch that an earlier clause already covers.
                return ExecutionResult.CreateError(BrandStringFormatter.Convert(new string[] { "{0} not found.", Brand.Brand_rennetia }));
            }
            catch (System.Exception ex)
            {
                return ExecutionResult.CreateError(ex.Message);
            }
            finally
            {
                // The client stays null if CreateClient threw, so it is disposed only when it
                // exists.
                if (client != null)
                    client.Dispose();
            }
            return ExecutionResult.CreateValid();
        }
    }
}
