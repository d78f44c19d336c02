/*
 * Body formats for outgoing mail: plain text, HTML or YAML.
 */
namespace Prism.Web.AppServices.Mail
{
    public enum MadMimiMailType
    {
        PlainText,
        Html,
        Yaml,
    }
}
