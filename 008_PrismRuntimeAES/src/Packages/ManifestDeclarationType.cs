/*
 * Numbers the kinds of manifest declaration from Message at 0 to EnvironmentCommand at 10 with no
 * gaps. Each value is written out, so reordering members keeps their numbers.
 */
namespace Prism.Runtime.AES.Packages
{
    public enum ManifestDeclarationType
    {
        Message = 0,
        ApplicationDocument = 1,
        DocumentTemplate = 2,
        Document = 3,
        AutoCreatedDocument = 4,
        TaskpaneView = 5,
        FloatingView = 6,
        EnvironmentWindow = 7,
        EnvironmentSettings = 8,
        EnvironmentHint = 9,
        EnvironmentCommand = 10
    }
}
