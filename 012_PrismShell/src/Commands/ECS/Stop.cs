/*
 * Stops one or more Windows services and waits for each to reach Stopped, mirroring the ECS Start
 * command. An empty Service stops the management and query services from WindowsServiceTools in
 * that order; otherwise only the named service is stopped. Each service gets its own titled
 * RunCode step.
 */
using System;
using System.Collections.Generic;
using Prism.Shell.Commands;
using Prism.Shell.Execution;
using RenneTia.Shared.WindowsServices;
using System.ServiceProcess;
using Prism.Runtime.Base.Tools;

namespace Prism.Shell.Commands.ECS
{
	public class Stop : IMethodBody
	{
		#region public IMethodBody
		public string Service { get; set; }

		public ExecutionResult Execute(ExecutionMethod m, ExecutionArgs args)
		{
			try
			{
				List<string> toStop = new List<string>();
				if (string.IsNullOrEmpty(this.Service))
				{
					toStop.Add(WindowsServiceTools.ManagementServiceName);
					toStop.Add(WindowsServiceTools.QueryServiceName);
				}
				else
				{
					toStop.Add(this.Service);
				}
				foreach (string service in toStop)
				{
					string titleStop = string.Format("stopping {0}", service);
					m.Command.Environment.RunCode(titleStop, () =>
					{
						using (ServiceController svc = new ServiceController(service))
						{
							// Stop is only called when the service is neither stopped nor
							// stop-pending. WaitForStatus throws a TimeoutException if Stopped
							// isn't reached within 30 seconds.
							if (svc.Status != ServiceControllerStatus.Stopped && svc.Status != ServiceControllerStatus.StopPending)
							{
								svc.Stop();
							}
							svc.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromSeconds(30));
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
