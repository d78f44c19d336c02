/*
 * Disposable contract for sending mail. Send takes a MailMessage, the TrySend overloads report
 * success as a bool, and LastErrorMessage exposes the failure text.
 */
using System;
using System.Net.Mail;

namespace Prism.Web.AppServices.Mail
{
    public interface IEmailSender : IDisposable
    {
        string LastErrorMessage { get; }

        bool CheckIfHasSmtpPermissions();
        void Initialize();
        void Send(MailMessage message);
        bool TrySend(MailMessage message);
        bool TrySend(string from, string to, string subject, string message);
    }
}
