/*
 * Base for items whose action is ExecutionBody: the menu callback and Execute both run it, and the
 * callback ignores its sender and arguments.
 */
using System.Reflection;

namespace Prism.Runtime.Common.Menus
{
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public abstract class SEItem : PrismContextMenuItem
  {
    protected abstract void ExecutionBody();
    protected SEItem(string caption, string key) : base(caption, key)
    {
      ExecutionCallback = (sender, e) => ExecutionBody();
    }

    public void Execute()
    {
      ExecutionBody();
    }
  }
}
