/*
 * Query dialects a script translator can report as its target.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    public enum SqlType
    {
        SqlServer,
        Oracle,
        HQL,
    }
}
