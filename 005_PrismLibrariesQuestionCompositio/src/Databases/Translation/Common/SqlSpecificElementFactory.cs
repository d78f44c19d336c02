/*
 * Maps a SqlType to the element factory for that SQL dialect; only SqlType.SqlServer is handled,
 * through the static accessor on SqlServerElementFactory.
 */
using Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    public class SqlSpecificElementFactory
    {
        public SqlSpecificElementFactory() {
            
        }
        
        public static ISqlElementFactory getElementFactory(SqlType sqlType) {
            switch(sqlType) {
                    
                    case SqlType.SqlServer:
                        return SqlServerElementFactory.getSqlServerElementFactory();
                    // Any other SqlType yields null, so callers must check the result before use.
                    default:
                        return null;
            }
        }
    }
}
