/*
 * Declares an empty abstract base type that the database error kinds derive from.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Errors
{
  public abstract class DatabaseError
  {
  }
}
