/*
 * Stores queries and executes them into readers. It also reports which measures are missing for a
 * scope, tells whether a scope contains an axis, and is closed when use ends.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IQueryStorage { 
        void StoreQuery(Query query); 
        IDbReader ExecuteReader(Query query); 
        MemberCollection GetMissingMeasures(ISlicerEnumerator scope, IMemberEnumerator measures); 
        bool ContainsAxis(ISlicerEnumerator scope, ISlicerEnumerator axis);
        void Close(); 
    }
}
