/*
 * Builds a cloud fetched by Name from ServerAddress rather than read from a file, then starts
 * processing and waits in the same way as Build_byFile.
 */
using Prism.Shell.Commands;
using Prism.Shell.Execution;
using System;
using LanveRel.Abacus.UI;
using LanveRel.InformationSourceManager.Abacus.Model;
using RenneTia.Shared.Types;

namespace Prism.Shell.Commands.RenneTia
{
	public class Build_byName: Build_base
	{
		public string Name { get; set; }

		public override ExecutionResult Execute(ExecutionMethod m, ExecutionArgs args)
        {
            try
			{
				// These locals are filled in by the RunCode steps below, which run in order; the
				// values reach WaitForCompletion only through these captured locals.
				int processId = -1;
				Cloud cloud = null;
				m.Command.Environment.RunCode("validating rennetia name", () =>
				{
					Prism.Runtime.Base.Assemblies.Register(typeof(LanveRel.Abacus.UI.AbacusTools).Assembly);

					cloud = LanveRel.InformationSourceManager.Abacus.Service.GetCloud(
						this.ServerAddress, null, null,	this.Name);

				});

				m.Command.Environment.RunCode("starting build", () =>
				{
					processId = LanveRel.InformationSourceManager.Abacus.Service.Process(cloud, new ProcessInfo(this.Mode, this.TraceLevel));
				});

				WaitForCompletion(processId, cloud);
			}
			catch (Exception exp)
			{
				return ExecutionResult.CreateError(exp.Message);
			}
			return ExecutionResult.CreateValid(null);
		}
	}
}
