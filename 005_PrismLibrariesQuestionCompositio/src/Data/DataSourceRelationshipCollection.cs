/*
 * Keeps an ordered list of relationships between data sources and finds a chain of relationships
 * that connects two named sources. The two dictionary fields are reset to null whenever Add,
 * AddRange or Clear changes the list. GetPath works on copies of the list, so searching never
 * alters the collection itself.
 */
using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Data {
  public class DataSourceRelationshipCollection {
    private List<DataSourceRelationship> list;
    private Dictionary<string, DataSourceRelationshipCollection> dictionary1;
    private Dictionary<string, DataSourceRelationshipCollection> dictionary2;
    public DataSourceRelationshipCollection() {
      this.list = new List<DataSourceRelationship>();
      this.dictionary1 = null;
      this.dictionary2 = null;
    }
    /// <summary>
    /// Only the references are copied into a new list. The relationship objects stay shared with
    /// the caller's list.
    /// </summary>
    public DataSourceRelationshipCollection(List<DataSourceRelationship> list) : this() {
      if (list != null) this.list.AddRange(list);
    }
    public void Add(DataSourceRelationship relationship) {
      if (relationship == null) throw new ArgumentNullException("relationship");
      this.dictionary1 = null;
      this.dictionary2 = null;
      this.list.Add(relationship);
    }
    /// <summary>
    /// Relationships are added one at a time in the source's order. Passing this collection to
    /// itself would keep growing Count while looping.
    /// </summary>
    public void AddRange(DataSourceRelationshipCollection relationships) {
        if (relationships == null) throw new ArgumentNullException("relationships");
        this.dictionary1 = null;
        this.dictionary2 = null;
        for (int i = 0; i < relationships.Count; i++)
        {
            this.Add(relationships[i]);
        }
    }
    public void RemoveAt(int index) {
      this.list.RemoveAt(index);
    }
    public void Clear() {
      this.dictionary1 = null;
      this.dictionary2 = null;
      this.list.Clear();
    }
    /// <summary>
    /// The range follows List.GetRange rules, so a bad index or count throws ArgumentException or
    /// ArgumentOutOfRangeException.
    /// </summary>
    public DataSourceRelationshipCollection GetRange(int index, int count) {
      return new DataSourceRelationshipCollection(this.list.GetRange(index, count));
    }
    /// <summary>
    /// A direct relationship in either orientation wins first and is returned alone. Otherwise this
    /// runs a depth-first search and returns the first chain found, or an empty collection if the
    /// sources are not connected.
    /// </summary>
    public DataSourceRelationshipCollection GetPath(string ds1, string ds2) {
      if (ds1 == null) throw new ArgumentNullException("ds1");
      if (ds2 == null) throw new ArgumentNullException("ds2");

      for (int i = 0; i < this.Count; i++) {
        DataSourceRelationship relationship = this[i];
        if ((relationship.FirstDataSource == ds1 && relationship.SecondDataSource == ds2) || (relationship.SecondDataSource == ds1 && relationship.FirstDataSource == ds2))
        {
          DataSourceRelationshipCollection result0 = new DataSourceRelationshipCollection();
          result0.Add(relationship);
          return result0;
        }
      }

      // than find recursive
      DataSourceRelationshipCollection result = new DataSourceRelationshipCollection();
      // The search starts from ds1. It starts from ds2 only when no chain from ds1 was found. A
      // chain found from ds2 is ordered from ds2 toward ds1.
      string[] dataSources = new string[] { ds1, ds2 };
      for (int i = 0; i < 2 && result.Count == 0; i++) {
        for (int j = 0; j < this.Count && result.Count == 0; j++) {
          DataSourceRelationship relationship = this[j];
          string other = null;
          if (relationship.FirstDataSource == dataSources[i])
	        {
                other = relationship.SecondDataSource; 
	        }
            else if (relationship.SecondDataSource == dataSources[i])
	        {
                other = relationship.FirstDataSource; 
	        }

          if (other != null) { 
            // Recursing on a copy without relationship j means every level has one fewer
            // relationship. That guarantees the recursion ends and stops a link from being reused.
            DataSourceRelationshipCollection relationships = new DataSourceRelationshipCollection(this.list);
            relationships.RemoveAt(j); // do not search in the same relationship again
            // The path found runs from the neighbour onward, so the link that led to it is put
            // in front.
            DataSourceRelationshipCollection path = relationships.GetPath(other, i == 0 ? dataSources[1] : dataSources[0]);
            // Example: for [(A, B), (B, C)] and GetPath(A, C), step j=0 reaches B, the copy [(B,
            // C)] yields a direct hit, and the result is [(A, B), (B, C)].
            if (path.Count > 0) {
              result.Add(relationship);
              result.AddRange(path);
            }


          }
        }
      }
      
      return result;
    }
    public int Count { 
      get { return this.list.Count; } 
    }
    public DataSourceRelationship this[int index] {
      get { return this.list[index]; } 
    }
  }
}
