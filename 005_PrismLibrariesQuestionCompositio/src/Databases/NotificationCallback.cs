/*
 * Declares the callback type held by IDatabase.OnNotify to receive a notification.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public delegate void NotificationCallback(DatabaseNotification notification);
}
