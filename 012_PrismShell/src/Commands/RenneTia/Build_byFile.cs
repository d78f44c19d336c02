/*
 * Builds from a local file. It loads an encrypted cloud from the file, points it at ServerAddress,
 * and starts processing with the configured Mode and TraceLevel. It then waits through Build_base
 * unless IsAsync is set.
 */
using Prism.Shell.Commands;
using Prism.Shell.Execution;
using System;
using System.IO;
using LanveRel.Abacus.UI;
using LanveRel.InformationSourceManager.Abacus.Model;
using System.Reflection;
using System.Security.Permissions;
using LanveRel.InformationSourceManager.Abacus;
using RenneTia.Shared.Types;

namespace Prism.Shell.Commands.RenneTia
{
	public class Build_byFile: Build_base
	{
		/// <summary>
		/// File name
		/// </summary>
		public string Filename { get; set; }

		public override ExecutionResult Execute(ExecutionMethod m, ExecutionArgs args)
		{
			try
			{
				// The stream stays open until the build has been waited for, because the using
				// block also covers WaitForCompletion.
				using (FileStream fs = File.OpenRead(Filename))
				{
					// These locals are filled in by the RunCode steps below, which run in order,
					// and are then passed to WaitForCompletion.
					int processId = -1;
					Cloud cloud = null;
					m.Command.Environment.RunCode("loading ecube", () =>
					{
                        // The Abacus UI assembly is registered before the cloud is read from the
                        // stream.
                        Prism.Runtime.Base.Assemblies.Register(typeof(LanveRel.Abacus.UI.AbacusTools).Assembly);

						cloud = Cloud.CreateEncrypted(fs);
                        cloud.ConnectivityProperties.Server = this.ServerAddress;
					});

					m.Command.Environment.RunCode("starting build", () =>
					{
						processId = LanveRel.InformationSourceManager.Abacus.Service.Process(cloud, new ProcessInfo(this.Mode, this.TraceLevel));
					});

					WaitForCompletion(processId, cloud);
				}
			}
			catch (Exception exp)
			{
				return ExecutionResult.CreateError(exp.Message);
			}
			return ExecutionResult.CreateValid(null);
		}
	}
}
