/*
 * Tray-menu command whose handler calls AbacusTools.OpenElasiCubeManager, ignores its argument and
 * returns null.
 */
#region REFERENCES...
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
#endregion

namespace Prism.ServerConsole
{
  public class OpenRenneTiaManagerCommand : GenericCommand
  {
    public static readonly OpenRenneTiaManagerCommand Instance = new OpenRenneTiaManagerCommand();

    public OpenRenneTiaManagerCommand()
      : base(null)
    {
      // The handler is attached after the base constructor, which received null.
      base.ExecuteHandler = ExecutionCore;
    }

    private object ExecutionCore(object args)
    {
      AbacusTools.OpenElasiCubeManager();

      return null;
    }
  }
}
