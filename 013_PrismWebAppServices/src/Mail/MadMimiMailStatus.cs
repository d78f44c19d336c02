/*
 * Delivery states for sent mail, numbered in declaration order starting with ignorant at zero.
 */
namespace Prism.Web.AppServices.Mail
{
    public enum MadMimiMailStatus
    {
        ignorant,
        sending,
        failed,
        sent,
        received,
        clicked_through,
        bounced,
        retried,
        retry_failed,
        abused
    }
}
