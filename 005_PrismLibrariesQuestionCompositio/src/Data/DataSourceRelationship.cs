/*
 * Models a link between two named data sources, with a column list for each side. Lookups compare
 * names with ordinary string equality.
 */
using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Data {
  public partial class DataSourceRelationship {
    private string firstDataSource;
    private string secondDataSource;
    private List<string> firstColumns;
    private List<string> secondColumns;
    
    /// <summary>
    /// Both names start null and both column lists start empty.
    /// </summary>
    public DataSourceRelationship() : this(null, null) {
    }
    public DataSourceRelationship(string firstDataSource, string secondDataSource) {
      this.firstDataSource = firstDataSource;
      this.secondDataSource = secondDataSource;
      this.firstColumns = new List<string>();
      this.secondColumns = new List<string>();
    }
    /// <summary>
    /// Returns the stored list itself, not a copy, so callers add join columns through it. An
    /// unknown name gets a new empty list, and anything added to that list is lost. If both sides
    /// share one name, the first side's columns win.
    /// </summary>
    public List<string> GetColumns(string dataSource) {
      if (dataSource == this.FirstDataSource) return this.firstColumns; else if (dataSource == this.SecondDataSource) return this.secondColumns; else return new List<string>();
    }

    /// <summary>
    /// The first side is checked first. For example, (A, B) against (B, C) gives B, and two
    /// relationships with no shared name give null.
    /// </summary>
    public string GetCommonDataSource(DataSourceRelationship relationship)
    {
        if (relationship == null) throw new ArgumentNullException("relationship");
        if ((this.FirstDataSource == relationship.FirstDataSource) || (this.FirstDataSource == relationship.SecondDataSource))
            return this.FirstDataSource;
        else if ((this.SecondDataSource == relationship.FirstDataSource) || (this.SecondDataSource == relationship.SecondDataSource))
            return this.SecondDataSource;
        else return null;
    }

    /// <summary>
    /// Given one end, yields the other end and true. For example, on (A, B), TryGet("B") gives A.
    /// An unknown name gives null and false.
    /// </summary>
    public bool TryGet(string dataSource, out string otherDataSource) {
        if (this.firstDataSource == dataSource) { otherDataSource = this.secondDataSource; return true; }
        else if (this.secondDataSource == dataSource) { otherDataSource = this.firstDataSource; return true; }
        else { otherDataSource = null; return false; }
    }
  }
}
