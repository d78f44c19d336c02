/*
 * Starts one or more Windows services and waits for each to reach Running. With no Service set it
 * targets the management and query services from WindowsServiceTools in that order; otherwise it
 * targets only the named one. Each service gets its own titled RunCode step.
 */
using System;
using Prism.Shell.Commands;
using Prism.Shell.Execution;
using RenneTia.Shared.WindowsServices;
using System.ServiceProcess;
using System.Collections.Generic;
using Prism.Runtime.Base.Tools;

namespace Prism.Shell.Commands.ECS
{
	public class Start : IMethodBody
	{
		#region public IMethodBody

		public string Service { get; set; }

		public ExecutionResult Execute(ExecutionMethod m, ExecutionArgs args)
		{
			try
			{
				List<string> toStart = new List<string>();
				// A null or empty Service means both default services.
				if (string.IsNullOrEmpty(this.Service))
				{
					toStart.Add(WindowsServiceTools.ManagementServiceName);
					toStart.Add(WindowsServiceTools.QueryServiceName);
				}
				else 
				{
					toStart.Add(this.Service);
				}
				foreach (string service in toStart)
				{
					string titleStart = string.Format("starting {0}", service);
					m.Command.Environment.RunCode(titleStart, () =>
					{
						using (ServiceController svc = new ServiceController(service))
						{
							// Start is skipped when the service is already running or
							// start-pending. WaitForStatus then throws a TimeoutException if
							// Running isn't reached within 30 seconds.
							if (svc.Status != ServiceControllerStatus.Running && svc.Status != ServiceControllerStatus.StartPending)
							{
								svc.Start();
							}
							svc.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
						}
					});
				}
			}
			catch(Exception e)
			{
				return ExecutionResult.CreateError(e.Message);
			}
			return ExecutionResult.CreateValid(null);
		}
		#endregion
	}
}
