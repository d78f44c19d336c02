/*
 * Keeps named integer counters in a static dictionary that is loaded from the resource document
 * stored under Key and written back only by Save. The static constructor loads it once on first
 * use. Increase and Remove change only memory, so their effects persist only after an explicit
 * Save.
 */
using System.Collections.Generic;
using System.Linq;
 
using System.Runtime.CompilerServices;

using Prism.Runtime.Base.Exceptions;
using System.Xml.Linq;



namespace Prism.Runtime.Base
{
  public static class CountersService
  {
    private const string Key = "Settings__Counters";
    private const string NameAtt = "Name";
    private const string ValueAtt = "Value";
    private const string ItemNode = "Item";

    /// <summary>
    /// Replaced rather than cleared on each Reload, so entries that are not in the stored document
    /// are lost.
    /// </summary>
    private static Dictionary<string, int> _counters;

    [MethodImpl(MethodImplOptions.NoInlining)]
    static CountersService()
    {
      Reload();
    }
    
    [MethodImpl( MethodImplOptions.NoInlining )]
    public static void Reload()
    {
      _counters = new Dictionary<string, int>();
      XDocument document = ResourcesService.ReadDocument(Key);

      if (document == null){return;}

      XElement root = document.Element(Key);
      // Every child element is read whatever its name, and a repeated Name keeps the last Value.
      foreach (XElement element in root.Elements())
      {
        _counters[element.GetAttString(NameAtt)] = element.GetAttInt(ValueAtt);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Save()
    {
      XElement root = new XElement(Key);

      // One Item element per counter, so "runs" at 3 becomes Item Name="runs" Value="3", the shape
      // Reload reads back.
      root.Add(from counter in _counters select new XElement(ItemNode, new XAttribute(NameAtt, counter.Key), new XAttribute(ValueAtt, counter.Value.ToString())));

      XDocument document = new XDocument();
      document.Add(root);

      ResourcesService.WriteDocument(Key, document);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Remove(string name)
    {
      _counters.Remove(name);
    }


    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void Increase(string name)
    {
      PrismNullArgumentException.VerifyNotNull(name, "name");

      int value = 0;
      // TryGetValue leaves value at 0 when the name is absent, so the first Increase stores 1.
      _counters.TryGetValue(name, out value);
      value++;
      _counters[name] = value;
    }
  }
}
