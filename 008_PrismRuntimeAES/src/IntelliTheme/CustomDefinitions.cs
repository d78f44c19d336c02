using System;
using System.Xml;
using System.Resources;
using System.Collections;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.IntelliTheme
{
  /// <summary>
  /// Definitions keyed by name; the hashtable gives lookups and the list keeps insertion order, and
  /// both must always hold the same entries.
  /// </summary>
  public class CustomDefinitions
  {
    internal const String _XmlRoot = "CustomDefinitions";


    // List of theme defintions
    private Hashtable _table; //to support lookups
    private ArrayList _list;  //to preserve the order
    // Parent theme control
    private Theme _host;

    public CustomDefinitions(Theme theme)
    {
      if (theme == null)
      {
        throw Exceptions.NullReference("theme");
      }
      // Create definition lookup table
      _table = new Hashtable();
      _list = new ArrayList();
      // Cache container theme control
      _host = theme;
    }

    public CustomDefinitions(Theme theme, XmlTextReader reader)
      : this(theme)
    {
      // Deserialize the definition
      Deserialize(reader);
    }

    public Theme Theme
    {
      get
      {
        return _host;
      }
    }

    public int Count
    {
      get
      {
        return _table.Count;
      }
    }

    public bool IsEmpty
    {
      get
      {
        return _table.Count == 0;
      }
    }

    public void Clear()
    {
      _list.Clear();
      _table.Clear();
    }

    public void Add(CustomThemeDefinition definition)
    {
      // Defensive, make sure argument is valid
      if (definition == null)
      {
        throw Exceptions.NullReference("param");
      }
      if (_table.ContainsKey(definition.Name))
      {
        throw KeyAlreadyExistsException.Generate(definition.Name);
      }
      // Each added definition is aligned to the host theme's current origin before being stored.
      definition.UpdateDefinition(_host.Origin);
      _list.Add(definition);
      _table.Add(definition.Name, definition);
    }

    /// <summary>
    /// Stops at the first duplicate name, leaving earlier definitions already added.
    /// </summary>
    public void Add(CustomDefinitions definitions)
    {
      // Defensive, make sure argument is valid
      if (definitions == null)
      {
        throw Exceptions.NullReference("definitions");
      }
      // Iterate through all the definitions and add them
      for (int i = 0; i < definitions.Count; i++)
      {
        Add(definitions[i]);
      }
    }

    public void Remove(CustomThemeDefinition definition)
    {
      // Defensive, make sure argument is valid
      if (definition == null)
      {
        throw Exceptions.NullReference("definition");
      }
      // Do we have a definition with that name
      if (!_table.ContainsKey(definition.Name))
      {
        throw KeyNotFoundException.Generate(definition.Name);
      }
      // Removes the stored instance with that name, which can differ from the passed object that
      // only shares its name.
      definition = this[definition.Name];
      _list.Remove(definition);
      _table.Remove(definition.Name);
    }

    public void Remove(String name)
    {
      // Defensive, make sure name argument is valid
      if (name == null)
      {
        throw Exceptions.NullReference("name");
      }
      // Do we have a definition with that name
      if (!_table.ContainsKey(name))
      {
        throw KeyNotFoundException.Generate(name);
      }
      CustomThemeDefinition cappDefinition = this[name];
      _list.Remove(cappDefinition);
      _table.Remove(name);
    }

    public CustomThemeDefinition this[String name]
    {
      get
      {
        // Make sure name argument is valid
        if (name == null)
        {
          throw Exceptions.NullReference("name");
        }
        // Do we have a definition with that name
        if (!_table.ContainsKey(name))
        {
          throw KeyNotFoundException.Generate(name);
        }
        // Return the definition
        return _table[name] as CustomThemeDefinition;
      }
      set
      {
        // Make sure name argument is valid
        if (name == null)
        {
          throw Exceptions.NullReference("name");
        }
        // Do we have a definition with that name
        if (!_table.ContainsKey(name))
        {
          // A new name goes through Add, so it gets the origin update and duplicate check.
          Add(value);
        }
        else
        {
          // Replacing keeps the old position in the list and skips the origin update that Add
          // performs.
          CustomThemeDefinition oldOne = this[name];
          int i = _list.IndexOf(oldOne);
          _list[i] = value;
          _table[name] = value;
        }
      }
    }

    /// <summary>
    /// Index follows insertion order, from 0 to Count minus 1.
    /// </summary>
    public CustomThemeDefinition this[int index]
    {
      get
      {
        // Defensive, make sure index is valid
        if (index < 0 || index >= Count)
        {
          throw Exceptions.IndexOutOfRange("index", index, Count);
        }
        return _list[index] as CustomThemeDefinition;
      }
    }

    public bool Contains(CustomThemeDefinition definition)
    {
      // Defensive, make sure definition argument is valid
      if (definition == null)
      {
        throw Exceptions.NullReference("definition");
      }
      return _table.ContainsKey(definition.Name);
    }

    public bool Contains(String name)
    {
      // Defensive, make sure name argument is valid
      if (name == null)
      {
        throw Exceptions.NullReference("name");
      }
      return _table.ContainsKey(name);
    }

    public void Deserialize(XmlTextReader reader)
    {
      // Defensive, make sure argument is valid
      if (reader == null)
      {
        throw Exceptions.NullReference("reader");
      }
      // The reader must already be positioned on the CustomDefinitions element.
      if (!(reader.Name.Equals(_XmlRoot)))
      {
        throw DeserializationException.Generate(reader.Name, _XmlRoot);
      }

      if (!reader.IsEmptyElement)
      {
        reader.Read();
        // Each CreateDefinition call must advance the reader, or this loop never ends; a later
        // definition with the same name replaces the earlier one in place.
        while (true)
        {
          if (reader.Name.Equals(_XmlRoot) && reader.NodeType == XmlNodeType.EndElement)
          {
            break;
          }
          CustomThemeDefinition cDefine = CustomThemeDefinition.CreateDefinition(_host, reader);
          this[cDefine.Name] = cDefine;
        }
      }
      // Moves past the closing or empty element so the caller continues after this block.
      reader.Read();
    }

    public void Serialize(XmlTextWriter writer)
    {
      // Defensive, make sure argument is valid
      if (writer == null)
      {
        throw Exceptions.NullReference("writer");
      }

      // Emit definitions root
      writer.WriteStartElement(_XmlRoot);
 
      // Iterate through the definition list calling serialize on each one
      
      for (int i = 0; i < Count; i++)
      {
        this[i].Serialize(writer);
      }
      writer.WriteEndElement();
    }
  }
}
