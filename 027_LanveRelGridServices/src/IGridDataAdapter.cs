/*
 * An adapter fed tuples with their values and column tuples; it can repopulate, clear and flag
 * emptiness.
 */
namespace LanveRel.GridServices
{
    public interface IGridDataAdapter
    {
        bool IsEmpty{ get; set;}
        void PopulateFromMatrix();
        void OnNewRecord(GridTuple tuple, System.Collections.ArrayList values);
        void OnNewColumn(GridTuple tuple);
        void Clear();
      
      
        string ToString();
    }
}
