/*
 * Collects handler strings in insertion order through a write-only property and hands out the live
 * list.
 */
using System.Windows.Forms;
using System.Collections;
namespace Prism.Runtime.AES
{
  public class CommandHandlers
  {
    ArrayList handlers;
    public CommandHandlers()
    {
      handlers = new ArrayList();
    }
    /// <summary>
    /// write only property!
    /// </summary>
    public string AddHandler
    {
      set
      {
        // Null and duplicate values are appended as given.
        handlers.Add(value);
      }
    }
    public ArrayList GetAllHandlers
    {
      get
      {
        // Callers get this instance itself, so their changes alter it.
        return handlers;
      }
    }
  }
}
