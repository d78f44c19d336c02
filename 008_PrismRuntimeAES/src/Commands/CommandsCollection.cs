using System;
using System.Collections;
using System.Collections.Generic;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Commands
{
  /// <summary>
  /// Represents a collection of commands that can be accessed
  /// both through index and name (case sensitive).
  /// </summary>
  public class CommandsCollection : ICloneable, IEnumerable<ICommand>
  {
    /// <summary>
    /// The list keeps order and the table gives lookup by name. Every change must update both, and
    /// Name must not change while a command is in the collection.
    /// </summary>
    private List<ICommand> _list;
    private Dictionary<string ,ICommand> _table;

    public CommandsCollection()
    {
      _list = new List<ICommand>();
      _table = new Dictionary<string, ICommand>();
    }

    public CommandsCollection(ICollection commands): this()
    {
      // Goes through Add, so a source with two commands of the same Name throws.
      foreach (ICommand cmd in commands)
        this.Add(cmd);
    }

    /// <summary>
    /// Attempts to find the command with the matching name and type.
    /// </summary>
    /// <param name="commandName">Name of the command.</param>
    /// <param name="result">The command on success, the default value otherwise.</param>
    /// <returns>True on success, false otherwise.</returns>
    public bool TryGet<TCmd>(string commandName, out TCmd result)
      where TCmd: ICommand
    {
      result = default(TCmd);
      ICommand temp;

      _table.TryGetValue(commandName, out temp);

      if (temp is TCmd)
        result = (TCmd)temp;

      // Result is null when the name is missing or the type is wrong. For a value-type TCmd the
      // result is never null, so this always returns true.
      return result != null;
    }

    /// <summary>
    /// Checks to see whether a command is enabled or disabled.
    /// </summary>
    /// <param name="commandName">The name of the command to check.</param>
    /// <returns>False if the command doesnt exists.</returns>
    public bool IsEnabled(string commandName)
    {
      if (!_table.ContainsKey(commandName))
        return false;

      return _table[commandName].Enabled;
    }

    /// <summary>
    /// Registers a command that allows new commands and not replacing duplicate command names.
    /// </summary>
    /// <param name="command">The command name to register with.</param>
    public void Register(ICommand command)
    {
      PrismNullArgumentException.VerifyNotNull(command, "command");

      // A duplicate name is silently ignored, and the command already there is kept.
      if (_table.ContainsKey(command.Name))
        return;
      this.Add(command);
    }

    /// <summary>
    /// Adds a new command to the collection (along with the key).
    /// </summary>
    /// <param name="command">The command to add.</param>
    public void Add(ICommand command)
    {
      _list.Add(command);
      // A duplicate name throws here, but only after the list has already taken the command. That
      // leaves the list and the table out of step.
      _table.Add(command.Name, command);
    }



    /// <summary>
    /// Inserts a new command to the collection (along with the key).
    /// </summary>
    /// <param name="index">Where to insert the command at.</param>
    /// <param name="value">The command to add.</param>
    public void Insert(int index, ICommand value)
    {
      _list.Insert(index, value);
      // A duplicate name throws after the list insert, with the same out-of-step result as Add.
      _table.Add(value.Name, value);
    }

    /// <summary>
    /// Removes a command from the collection.
    /// </summary>
    /// <param name="command">The command to remove.</param>
    public void Remove(ICommand command)
    {
      // Removal is by Name in the table but by reference in the list. A different instance with
      // the same Name clears the table entry and leaves the list unchanged.
      _table.Remove(command.Name);
      _list.Remove(command);
    }

    /// <summary>
    /// Removes a command from the collection.
    /// </summary>
    /// <param name="index">The position of the command to remove.</param>
    public void RemoveAt(int index)
    {
      ICommand command = _list[index];
      _table.Remove(command.Name);
      _list.RemoveAt(index);
    }

    /// <summary>
    /// Gets the index of a specific command within the collection.
    /// </summary>
    /// <param name="command">The command to search.</param>
    /// <returns>The position of the command.</returns>
    public int IndexOf(ICommand command)
    {
      return _list.IndexOf(command);
    }

    /// <summary>
    /// Gets the amount of commands in the collection.
    /// </summary>
    public int Count
    {
      get
      {
        return _list.Count;
      }
    }
    /// <summary>
    /// Determines whether a specific command is included in the collection.
    /// </summary>
    /// <param name="command">The command to check.</param>
    /// <returns>Whether the command exists in the collection.</returns>
    public bool Contains(ICommand command)
    {
      // Matches by Name only, not by instance.
      return _table.ContainsKey(command.Name);
    }

    /// <summary>
    /// Contains with key.
    /// </summary>
    public bool ContainsKey(string key)
    {
      return _table.ContainsKey(key);
    }

    /// <summary>
    /// Allows to get the command at a specific posistion.
    /// </summary>
    /// <param name="index">The posistion to get at.</param>
    /// <returns>The command at that posistion.</returns>
    public ICommand this[int index]
    {
      get
      {
        return _list[index];
      }
    }

    /// <summary>
    /// Allows to get the command with the specified key (name - case sensitive).
    /// </summary>
    /// <param name="key">The key to search for.</param>
    /// <returns>The command with the key.</returns>
    public ICommand this[string key]
    {
      get
      {
        // Throws KeyNotFoundException for an unknown name. Use ContainsKey or TryGet when the name
        // may be missing.
        return _table[key];
      }
    }

    /// <summary>
    /// Gets a new copy of this CommandsCollection holding the same Commands.
    /// </summary>
    /// <returns>A cloned instance of CommandsCollection.</returns>
    public object Clone()
    {
      // This is a shallow copy. The new collection holds the same command instances in the same
      // order.
      return new CommandsCollection(_list);
    }

    /// <summary>
    /// Gets an enumerator for the commands collection. 
    /// </summary>
    /// <returns>A command collection enumerator.</returns>
    public IEnumerator<ICommand> GetEnumerator()
    {
      return _list.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return _list.GetEnumerator();
    }
  }

}
