/*
 * Holds one private string constant marking the first run after an update.
 */
namespace Prism.Applications.Desktop.Common
{
    public static class AppUpdate
    {
        private const string AFTER_UPDATE = "first run after apdate";
    }
}
