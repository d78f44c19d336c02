/*
 * Asks the server at ServerAddress to restart the cube given by Name, through a WCF client created
 * for this call. A not-found fault becomes a branded error message, and any other exception
 * returns its own message. The client is disposed in finally once it has been created.
 */
using LanveRel.InformationSourceManager;
using Prism.Shell.Commands;
using Prism.Shell.Execution;
using LanveRel.Abacus.UI;
using System;
using LanveRel.InformationSourceManager.Abacus.Model;
using System.ServiceModel;
using RenneTia.Shared;
using RenneTia.Shared.Types;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Base.Branding;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.WCF;

namespace Prism.Shell.Commands.RenneTia
{
	public class Restart : IMethodBody
	{
		#region public IMethodBody

		public ExecutionMethod Method { get; set; }

		public string Name { get; set; }

		public string ServerAddress { get; set; }

		public ExecutionResult Execute(ExecutionMethod m, ExecutionArgs args)
		{
			RenneTiaClient<IRenneTiaService> client = null;

			try
			{
				// The service is addressed by the physical name derived from Name, while the step
				// title uses Name as given.
				string cubeId = StringTools.GetPhysicalName(this.Name);

				// The binding type is chosen from the address itself.
				client = RenneTiaClient<IRenneTiaService>.CreateClient(
					WcfBindings.DetermineBindingType(this.ServerAddress),
					this.ServerAddress, -1, null, null);

				string title = string.Format("restarting {0}", this.Name);
				m.Command.Environment.RunCode(title, () =>
				{
					client.Service.RestartRenneTia(new ECube(cubeId), true);
				});
			}
			catch (FaultException<RenneTiaNotFoundFault>)
			{
				return ExecutionResult.CreateError(
					BrandStringFormatter.Convert("{0} not found.", 
						Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia));
			}
			catch (Exception exp)
			{
				return ExecutionResult.CreateError(exp.Message);
			}
			finally
			{
				// Runs on every path, including both error returns, because returns inside catch
				// still pass through finally.
				if (client != null) client.Dispose();
			}
			return ExecutionResult.CreateValid(null);
		}
		#endregion
	}
}
