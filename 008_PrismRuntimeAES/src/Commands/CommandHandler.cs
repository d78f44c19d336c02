// BEGIN using declarations
using System.Collections.ObjectModel;
using System.Drawing;

using System.Windows.Forms;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Properties;
using Prism.Runtime.Base.Exceptions;
// END using declarations

namespace Prism.Runtime.AES.Commands
{
  /// <summary>
  /// Represents a structure of a command corresponding with all the relevant UI objects.
  /// </summary>
  public class CommandHandler
  {
    //===================== Private vars =================== //
    private ICommand _command;
    private string _key;
    private System.Collections.Generic.List<object> _uiHandlers;
    private string _caption = "";
    private string _toolTip = "";
    private Bitmap _bitmap;

    /// <summary>
    /// Instatiates a new command handler with a specific key.
    /// </summary>
    /// <param name="key">The command key.</param>
    public CommandHandler(string key)
    {
      // A key-only handler starts with no command. IsCommandNull reports true until Command is
      // assigned.
      PrismNullArgumentException.VerifyNotNullOrEmpty(key, "key");

      _key = key;
      _command = null;
      _uiHandlers = new System.Collections.Generic.List<object>();
    }

    public CommandHandler(ICommand command)
    {
      PrismNullArgumentException.VerifyNotNull(command, "command");
      _command = command;
      // The key is the command's Name, which is the same key CommandsCollection uses.
      _key = command.Name;
      _uiHandlers = new System.Collections.Generic.List<object>();
    }

    public System.Collections.ObjectModel.ReadOnlyCollection<object> GetAllHandlers()
    {
      // Callers get a read-only view over the live list, so later add calls show up in it.
      return _uiHandlers.AsReadOnly();
    }

    /// <summary>
    /// Internal callers get the live list and can change it directly.
    /// </summary>
    internal System.Collections.Generic.List<object> UIHandlers
    {
      get
      {
        return _uiHandlers;
      }
    }

    /// <summary>
    /// Represents the command.
    /// </summary>
    public ICommand Command
    {
      get
      {
        return _command;
      }
      set
      {
        if (value != null)
          _command = value;
        else
          _command = null;
      }
    }

    /// <summary>
    /// Gets the command key.
    /// </summary>
    public string Key
    {
      get
      {
        return _key;
      }
    }

    /// <summary>
    /// Gets the command caption.
    /// </summary>
    public string Caption
    {
      get
      {
        return _caption;
      }
    }

    /// <summary>
    /// Gets the command tool tip.
    /// </summary>
    public string ToolTip
    {
      get
      {
        return _toolTip;
      }
    }

    /// <summary>
    /// Gets the command image.
    /// </summary>
    public Bitmap Image
    {
      get
      {
        return _bitmap;
      }
    }

    /// <summary>
    /// Checks if the command is null.
    /// </summary>
    /// <returns>True if the command is missing.</returns>
    public bool IsCommandNull()
    {
      return (_command == null);
    }

    /// <summary>
    /// Adds a control that is related to the command.
    /// </summary>
    /// <param name="control">The control to add.</param>
    public void add(object control)
    {
      PrismNullArgumentException.VerifyNotNull(control, "control");
      _uiHandlers.Add(control);
    }

    /// <summary>
    /// Gets the string representation of the command handler (actually only returns the key).
    /// </summary>
    public override string ToString()
    {
      return _key;
    }

  }
}
