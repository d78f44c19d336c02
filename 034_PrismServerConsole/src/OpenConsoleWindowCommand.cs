/*
 * Command that brings the console up: it activates the first existing environment of the running
 * application, or creates a headless one when there is none.
 */
using Prism.Runtime.AES;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using System.Linq;

namespace Prism.ServerConsole
{
  public class OpenConsoleWindowCommand : GenericCommand
  {
    public static readonly OpenConsoleWindowCommand Instance = new OpenConsoleWindowCommand();

    public OpenConsoleWindowCommand()
      : base(null)
    {
      base.ExecuteHandler = ExecutionCore;
    }

    private object ExecutionCore(object args)
    {
      // Depends on OnStartup having created AppInstance; before that the property is null.
      if (AppRoot.Instance.AppInstance.Environments.Count > 0)
      {
        var window = AppRoot.Instance.AppInstance.Environments.First();
        window.Activate();
      }
      else
      {
        AppRoot.Instance.AppInstance.CreateEnvironment(PrismEnvironmentType.Headless);
      }

      return null;
    }
  }
}
