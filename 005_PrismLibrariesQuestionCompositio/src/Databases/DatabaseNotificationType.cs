/*
 * Declares the database notification kinds; Passive, with value zero, is the only one.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public enum DatabaseNotificationType {
        Passive = 0
    }
}
