namespace Prism.Runtime.Common.Office.Excel.Automation
{
  /// <summary>Provides an object for accessing a set of Excel named ranges that have been assigned
  /// a name in the Excel worksheet.</summary>
  public class ExcelNamedRangeCollection : ExcelComObjectWrapper
  {
    internal ExcelNamedRangeCollection( object objNameCollection) : base(objNameCollection)
    {
    }

    /// <summary>Determines whether a specified named range exists.</summary>
    /// <param name="name">Name of the named range to check for.</param>
    /// <returns>If a named range of the given name exists in the Excel collection.</returns>
    public bool Contains( string name )
    {
      // Count is read once up front; each read is a COM call, and the loop stops at the first name
      // that matches exactly, case included.
      int count = this.Count;
      bool found = false;
      for ( int i = 0 ; i < count && !found; i++ )
      {
        using ( ExcelNamedRange range = this[i] )
          found = (range.Name == name);
      }
      return found;
    }

    /// <summary>Gets a NamedRange object from the collection of named ranges using
    /// the ordinal of the named range in the collection.</summary>
    public ExcelNamedRange this[ int index ]
    {
      get 
      {
        // Callers index from 0 while the COM collection indexes from 1, hence the +1; for example
        // index 0 fetches Item(1).
        return new ExcelNamedRange(this.InvokeMethod("Item", index + 1));
      }
    }
    /// <summary>Gets a NamedRange object from the collection of named ranges using
    /// the name of the named range.</summary>
    public ExcelNamedRange this[ string name ]
    {
      get 
      { 
        return new ExcelNamedRange(this.InvokeMethod("Item", name));
      }
    }

    /// <summary>Gets the number of named ranges in the collection.</summary>
    public int Count
    {
      get 
      {
        return (int)GetProperty("Count", null);
      }
    }
  }
}
