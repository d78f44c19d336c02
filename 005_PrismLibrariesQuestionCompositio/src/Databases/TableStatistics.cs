/*
 * An empty class: its only member is a constructor that does nothing.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public class TableStatistics
    {
        public TableStatistics()
        { 
        
        
        }
    }
}
