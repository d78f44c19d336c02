/*
 * Holds named boolean flags in a static dictionary that is loaded from the resource document under
 * Key on first use and written back only by Save. Set, SetIfMising and Remove raise a change
 * notification for the Changed property on one shared NotifierInstance, so bindings to that
 * property can re-read flags with Get. Reload and Save raise nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
 
using System.Runtime.CompilerServices;

using Prism.Runtime.Base.Exceptions;
using System.Xml.Linq;
using Prism.Runtime.Base.ObjectModel;


namespace Prism.Runtime.Base
{
  public class FlagsService: BindableObject
  {
    private const string Key = "Flags";
    private const string NameAtt = "Name";
    private const string ValueAtt = "Value";
    private const string ItemNode = "Item";

    private static Dictionary<string, bool> _flags;
    /// <summary>
    /// Created lazily by NotifierInstance, and the only object that sends notifications.
    /// </summary>
    private static FlagsService _notifierInstance;


    [MethodImpl(MethodImplOptions.NoInlining)]
    static FlagsService()
    {
      Reload();
    }
    
    [MethodImpl( MethodImplOptions.NoInlining )]
    public static void Reload()
    {
      _flags = new Dictionary<string, bool>();
      XDocument document = ResourcesService.ReadDocument(Key);

      if (document == null){return;}

      XElement root = document.Element(Key);
      // Child elements are read whatever their name, and a repeated Name keeps the last Value.
      foreach (XElement element in root.Elements())
      {
        _flags[element.GetAttString(NameAtt)] = element.GetAttBool(ValueAtt);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Save()
    {
      XElement root = new XElement(Key);

      root.Add(from flag in _flags select new XElement(ItemNode, new XAttribute(NameAtt, flag.Key), new XAttribute(ValueAtt, flag.Value.ToString())));

      XDocument document = new XDocument();
      document.Add(root);

      ResourcesService.WriteDocument(Key, document);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Remove(string name)
    {
      _flags.Remove(name);
      // Raised even when the name was absent and nothing was removed.
      NotifierInstance.RaisePropertyChanged("Changed");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Set(string name, bool value)
    {
      PrismNullArgumentException.VerifyNotNull(name, "name");

      bool current;
      // An existing flag with the same value returns early without notifying, while a new flag or
      // a different value is stored and notified.
      if (_flags.TryGetValue(name, out current))
      {
        if (current == value)
        {
          return;
        }
      }

      _flags[name] = value;
      NotifierInstance.RaisePropertyChanged("Changed");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void SetIfMising(string name, bool value)
    {
      PrismNullArgumentException.VerifyNotNull(name, "name");

      // An existing value is never overwritten, whatever it is.
      if (_flags.ContainsKey(name)){return;}

      _flags[name] = value;
      NotifierInstance.RaisePropertyChanged("Changed");
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool Get(string key, bool defaultValue)
    {
      bool flag;
      if (!_flags.TryGetValue(key, out flag))
      {
        return defaultValue;
      }

      return flag;
    }

    /// <summary>
    /// Null means the flag is absent, which Get(key, defaultValue) cannot tell apart from a stored
    /// value equal to the default.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool? Get(string key)
    {
      bool flag;
      if (!_flags.TryGetValue(key, out flag))
      {
        return null;
      }

      return flag;
    }


    public static FlagsService NotifierInstance
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (_notifierInstance == null)
        {
          _notifierInstance = new FlagsService();
        }

        return _notifierInstance;
      }

    }

    /// <summary>
    /// Always true and carries no information; only the change notification on this name matters to
    /// listeners.
    /// </summary>
    public bool Changed
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return true; }
    }
  }
}
