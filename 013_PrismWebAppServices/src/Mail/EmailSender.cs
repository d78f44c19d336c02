/*
 * Builds and sends HTML email either through an SmtpClient or, when SMTP is not enabled, through a
 * MailerAPI client, based on the SmtpSettings read once in Initialize. Static Generate methods
 * turn an XML template fragment into sender, subject and body, substituting %placeholder% values.
 * The instance keeps its settings, client and api fields between calls, so Initialize (done by
 * Get) must run before the list-based Send. Send(MailMessage) and TrySend wrap delivery with
 * Sending, Sent and Error event hooks, and the Test overloads probe either delivery path.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Mail;
using Maestro.Core.Exceptions;
using Prism.Runtime.Base.Exceptions;
// (namespace Prism.Runtime.Base.Internationalization is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Internationalization;
using Prism.Runtime.Base.Tools;
using Prism.Web.AppServices.Configuration;
using System.Web.UI.WebControls;
using System.Text;
using Prism.Runtime.Base;
using Maestro.Core;
using System.Xml.Linq;
using System.Linq;
using System.Web.Security;
using System.Web;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

namespace Prism.Web.AppServices.Mail
{
	public class EmailSender : IEmailSender, IDisposable
	{
		/// <summary>
		/// Placeholders are matched as literal substrings, percent signs included, so template
		/// dictionaries must use these exact strings as keys.
		/// </summary>
		public const string PLACEHOLDER_Url = "%url%";
		public const string PLACEHOLDER_Subject = "%subject%";
		public const string PLACEHOLDER_Message = "%message%";
		public const string PLACEHOLDER_User = "%user%";
		public const string PLACEHOLDER_Owner = "%owner%";
		public const string PLACEHOLDER_OwnerEmail = "%owneremail%";
		public const string PLACEHOLDER_Expiration = "%expiration%";
		public const string PLACEHOLDER_Share = "%share%";
		public const string PLACEHOLDER_Email = "%email%";
		public const string PLACEHOLDER_MachineID = "%machineid%";
		public const string PLACEHOLDER_Name = "%name%";
		public const string EMAIL_support = "support@mailer.example";
		#region Members

		protected SmtpClient client ;
		private EventHandler<SendMailErrorEventArgs> ErrorEv;
		protected string lastErrorMessage;
		private EventHandler<MailMessageEventArgs> SendingEv;
		private EventHandler<MailMessageEventArgs> SentEv;
		protected SmtpSettings smtpSettings;
		protected MailerAPI api;

		#endregion

		/// <summary>
		/// A missing key gives an empty string. The result is always HTML-encoded because the
		/// templates produce HTML mail.
		/// </summary>
		private static string ApplyTemplateValue(Dictionary<string, string> values, string name)
		{
			string value;
			if (name == null || !values.TryGetValue(name, out value))
				value = string.Empty;
			return HttpUtility.HtmlEncode(value);
		}

		/// <summary>
		/// Each dictionary key is replaced everywhere in the template with its encoded value, in
		/// dictionary enumeration order. For example, with {"%user%": "A&amp;B"}, "Hi %user%"
		/// becomes "Hi A&amp;amp;B".
		/// </summary>
		private static string ApplyTemplate(string template, Dictionary<string, string> values)
		{
			var result = new StringBuilder(template);

			foreach (var pair in values)
				result.Replace(pair.Key, ApplyTemplateValue(values, pair.Key));

			return result.ToString();
		}

		public static void Generate(string templateXml, Dictionary<string, string> templateValues, out string subject, out string body, out string fromEmail, out string fromName)
		{
			fromName = "FenbeNo Prism";
			fromEmail = "no-reply@mailer.example";
			subject = "N/A";
			body = "N/A";
			try
			{
				// Wrapping in a synthetic root lets the template hold several top-level elements
				// (From, Subject, Body) and still parse as one document.
				var template = XElement.Parse("<xml>" + templateXml + "</xml>");

				var from = template.Element("From");

				if (from != null)
				{
					XAttribute opt = null;

					opt = from.Attribute("Email");
					if (opt != null && !string.IsNullOrEmpty(opt.Value))
						fromEmail = ApplyTemplate(opt.Value, templateValues);
					opt = from.Attribute("Name");
					if (opt != null && !string.IsNullOrEmpty(opt.Value))
						fromName = ApplyTemplate(opt.Value, templateValues);
				}

				var xsubject = template.Element("Subject");
				XAttribute xvalue = null;
				if (xsubject != null)
				{
					xvalue = xsubject.Attribute("Value");
					if (xvalue != null && !string.IsNullOrEmpty(xvalue.Value))
						subject = ApplyTemplate(xvalue.Value, templateValues);
				}

				// This writes into the caller's dictionary, adding or overwriting %subject%, so
				// the body template can repeat the subject that was just resolved.
				templateValues[PLACEHOLDER_Subject] = subject;

				var body_xml = template.Element("Body");
				if (body_xml != null)
				{
					XElement body_body;
					// Only the first child element of Body is used, serialized with its own tags
					// and formatting, so sibling elements after it are dropped.
					if ((body_body = body_xml.Elements().FirstOrDefault()) != null)
						body = ApplyTemplate(body_body.ToString(SaveOptions.None), templateValues);
				}
			}
			catch (Exception e)
			{
				// Any parse or substitution failure is logged and rethrown wrapped, so the caller
				// never receives the default outputs as if they were a success.
				Prism.Runtime.Base.Tools.Logger.Instance.AppendException(e, "EmailSender.Generate");
                throw new Exception("Error Generating Email template", e);
			}
		}

		/// <summary>
		/// Does no placeholder substitution. Any failure, including a missing Subject element or
		/// Value attribute, is only logged, and the outputs already assigned stay as they are.
		/// </summary>
		public static void Generate(string templateXml, out string subject, out string body, out string fromEmail, out string fromName)
		{
			fromName = "FenbeNo Prism";
			fromEmail = "no-reply@mailer.example";
			subject = "N/A";
			body = "N/A";
			try
			{
				var template = XElement.Parse("<xml>" + templateXml + "</xml>");

				var xsubject = template.Element("Subject");
				XAttribute xvalue = xsubject.Attribute("Value");
				subject = xvalue.Value;

				var body_xml = template.Element("Body");
				if (body_xml != null)
				{
					XElement body_body;
					if ((body_body = body_xml.Elements().FirstOrDefault()) != null)
						body = body_body.ToString(SaveOptions.None);
				}
			}
			catch (Exception e)
			{
				Prism.Runtime.Base.Tools.Logger.Instance.AppendException(e, "EmailSender.Generate");
			}
		}


		/// <summary>
		/// Returns a sender with settings loaded and either client or api prepared.
		/// </summary>
		public static EmailSender Get()
		{
			var sender = new EmailSender();
			sender.Initialize();
			return sender;
		}

		/// <summary>
		/// Leaves smtpSettings, client and api unset until Initialize is called.
		/// </summary>
		public static EmailSender GetTester()
		{
			return new EmailSender();
		}

		/// <summary>
		/// Passes only when settings are loaded and Host is non-empty. Otherwise it records a
		/// message for LastErrorMessage and returns false.
		/// </summary>
		public bool CheckIfHasSmtpPermissions()
		{
			try
			{
				if ( smtpSettings!=null && (!string.IsNullOrEmpty(smtpSettings.Host)) )
				{
					string shost = smtpSettings.Host;
				}
				else
				{
					this.LastErrorMessage = "Smtp settings are not set yet, contact your administrator";
					return false;
				}

				return true;
			}
			catch ( SecurityException ex )
			{
				LastErrorMessage = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Dropping the handler delegates stops this sender from holding references to subscribers.
		/// The SMTP client is not touched here.
		/// </summary>
		public void Dispose()
		{
			this.SendingEv = null;
			this.SentEv = null;
			this.ErrorEv = null;
		}

		/// <summary>
		/// These virtual factories let a subclass substitute the objects that Initialize and the
		/// SMTP Test overload create.
		/// </summary>
		protected internal virtual NetworkCredential GetCredential(string user, string password, string domain)
		{
			return new NetworkCredential(user, password, domain);
		}

		protected internal virtual MailAddress GetMailAddress(string address)
		{
			return new MailAddress(address);
		}

		protected internal virtual MailMessage GetMailMessage()
		{
			return new MailMessage();
		}

		protected internal virtual SmtpClient GetSmtpClient(string host, int port)
		{
			return new SmtpClient(host, port);
		}

		protected internal virtual SmtpSettings GetSmtpSettings()
		{
			return SystemConfigHelper.Handler.SmtpSettings;
		}

		/// <summary>
		/// The null check makes this run once per instance. Later calls keep the first settings.
		/// </summary>
		public void Initialize()
		{
			if ( smtpSettings == null )
			{
				smtpSettings = GetSmtpSettings();
				// The SMTP path is taken when it is enabled or the brand flag is set. If the host
				// check then fails, neither client nor api is created.
				if ( smtpSettings.Enabled || AppStatics.IsFenbenoBrandHidden)
				{
					if ( CheckIfHasSmtpPermissions() )
					{
						lastErrorMessage = string.Empty;
						client = GetSmtpClient(smtpSettings.Host, smtpSettings.Port);
						client.Credentials = GetCredential(smtpSettings.UserName, smtpSettings.Password, smtpSettings.Domain);
						client.DeliveryMethod = smtpSettings.DeliveryMethod;
						client.EnableSsl = smtpSettings.EnableSSL;
					}
				}
				else
				{
					// The mail-API path needs only the API user name and key from configuration.
					api = new MailerAPI(SystemConfigHelper.Handler.EmailApiSettings.UserName, SystemConfigHelper.Handler.EmailApiSettings.Key);
				}
			}
		}

		protected internal virtual void RaiseError(SendMailErrorEventArgs args)
		{
			if ( args == null )
			{
				throw new ArgumentNullException("args");
			}
			if ( this.ErrorEv != null )
			{
				this.ErrorEv(this, args);
			}
		}

		/// <summary>
		/// Cancel is reset before the handlers run, so a handler must set it again on every send to
		/// veto it. With no subscribers the send always proceeds.
		/// </summary>
		protected internal virtual bool RaiseSending(MailMessageEventArgs args)
		{
			if ( args == null )
			{
				throw new ArgumentNullException("args");
			}
			if ( this.SendingEv != null )
			{
				args.Cancel = false;
				this.SendingEv(this, args);
				return !args.Cancel;
			}
			return true;
		}

		protected internal virtual void RaiseSent(MailMessageEventArgs args)
		{
			if ( args == null )
			{
				throw new ArgumentNullException("args");
			}
			if ( this.SentEv != null )
			{
				this.SentEv(this, args);
			}
		}

		/// <summary>
		/// If SendInternal throws, RaiseSent is skipped and the exception reaches the caller.
		/// TrySend turns it into an Error event.
		/// </summary>
		public virtual void Send(MailMessage message)
		{
			if ( message == null )
			{
				throw new ArgumentNullException("message");
			}
			if ( this.RaiseSending(new MailMessageEventArgs(message)) )
			{
				this.SendInternal(message);
				this.RaiseSent(new MailMessageEventArgs(message));
			}
		}

		public void Send(string fromName, string fromEmail, string to, string subject, string body, ref bool success)
		{
			PrismNullArgumentException.VerifyNotNull(to, "to");
			Send(fromName, fromEmail, new List<string>(new string[] { to }), subject, body, ref success); 
		}

		/// <summary>
		/// Chooses SMTP when a client exists for an enabled or brand-hidden configuration, and
		/// otherwise sends one API request per recipient.
		/// </summary>
		public void Send(string fromName, string fromEmail, List<string> to, string subject, string body, ref bool success)
		{
			PrismNullArgumentException.VerifyNotNull(to, "to");
			PrismNullArgumentException.VerifyNotNull(subject, "subject");
			PrismNullArgumentException.VerifyNotNull(body, "body");

			// When sending is switched off the call returns at once and success keeps whatever
			// value the caller passed in.
			if (!smtpSettings.SendEmails)
			{
				return;
			}

			if (AppStatics.IsFenbenoBrandHidden && client == null)
			{
				return;
			}

			const string apiSender = "no-reply@mailer.example";
			const string apiSenderName = "Prism Web";
			const string monitoredEmailUniqueCategory = "PrismWeb_Share";

			// A sender address that fails the IsEmail check is replaced with the fixed no-reply
			// address. An empty name becomes "Prism Web".
			if (!fromEmail.IsEmail())
			{
				fromEmail = apiSender;
			}

			if (string.IsNullOrEmpty(fromName))
			{
				fromName = apiSenderName;
			}
			MailMessage msg;
			if (smtpSettings.Enabled || AppStatics.IsFenbenoBrandHidden)
			{
				if (client != null)
				{
					msg = new MailMessage();
					msg.From = new MailAddress(fromEmail, fromName);
					foreach (var sendTo in to)
					{
						msg.To.Add(new MailAddress(sendTo));
					}
					msg.IsBodyHtml = true;
					msg.SubjectEncoding = Encoding.Unicode;
					msg.BodyEncoding = Encoding.Unicode;
					msg.Subject = subject;
					msg.Body = body;
					// The using block disposes the instance's shared client at the end of this
					// send.
					using (client)
					{
						if (client.EnableSsl && smtpSettings.IgnorCertificateError)
							//ignore SSL Certificate errors - such exception is fairly common nowadays
							SendIgnoringCertificateErrors(client, msg);
						else
							client.Send(msg);
					}
					return;
				}
			}
			// Each recipient gets a separate API message. success is overwritten on every pass, so
			// it ends as the result for the last recipient.
			foreach (var sendTo in to)
			{
				var m = new MailItem();
				m.Sender = new MailAddress(fromEmail, fromName);
				m.Recipient = new MailAddress(sendTo, sendTo);
				m.Body = body + trackingbackon;
				m.Subject = subject;
				ApiResult r = api.SendEmail(m, monitoredEmailUniqueCategory);
				success = r.IsSuccess;
			}
		}

		/// <summary>
		/// Appended to every body sent through the mail API, in both Send and Test.
		/// </summary>
		string trackingbackon = @"<p style=""visibility:hidden;"" title=""Web beacon"">[[tracking_beacon]]</p>";
		/// <summary>
		/// Probes the mail-API path with the fixed no-reply sender. Exceptions, including a missing
		/// api object, are logged and reported as success = false.
		/// </summary>
		public void Test(string to, string subject, string body, ref bool success)
		{
			string apiSender = "no-reply@mailer.example";
			string apiSenderName = "Prism Web";
			var m = new MailItem();
			m.Sender = new MailAddress(apiSender, apiSenderName);
			m.Recipient = new MailAddress(to, to);
			m.Body = body + trackingbackon;
			m.Subject = subject;
			try
			{
				string monitoredEmailUniqueCategory = "PrismWeb_Share";
				ApiResult r = api.SendEmail(m, monitoredEmailUniqueCategory);
				success = r.IsSuccess;
			}
			catch (Exception ex)
			{
				Maestro.Core.Logger.Exception(ex);
				success = false;
			}
		}

		/// <summary>
		/// Probes SMTP with explicit connection values instead of the stored settings. success
		/// becomes true only when the send returns without throwing.
		/// </summary>
		public void Test(string host, string user, string password, string domain, int port, bool ssl,
			string to, string subject, string body, ref bool success)
		{
			var apiSender = "no-reply@mailer.example";
			var apiSenderName = "Prism Web";

			var client = new SmtpClient(host, port);

			client = GetSmtpClient(host, port);

			client.Credentials = GetCredential(user, password, domain);
			client.DeliveryMethod = SmtpDeliveryMethod.Network;
			client.EnableSsl = ssl;

			var msg = new MailMessage();
			msg.From = new MailAddress(apiSender, apiSenderName);
			msg.To.Add(new MailAddress(to));
			msg.IsBodyHtml = true;
			msg.SubjectEncoding = Encoding.Unicode;
			msg.BodyEncoding = Encoding.Unicode;
			msg.Subject = subject;
			msg.Body = body;

			try
			{
				using (client)
				{
					// The certificate-ignore flag still comes from the configured SmtpSettings,
					// not from the parameters.
					if (ssl && GetSmtpSettings().IgnorCertificateError)
						//ignore SSL Certificate errors - such exception is fairly common nowadays
						SendIgnoringCertificateErrors(client, msg);
					else
						client.Send(msg);
				}
				success = true;
			}
			catch (Exception ex)
			{
				Maestro.Core.Logger.Exception(ex);
				success = false;
			}
		}

		protected internal virtual void SendInternal(MailMessage message)
		{
			client.Send(message);
		}

		/// <summary>
		/// Temporarily replaces the process-wide certificate callback for the length of one send.
		/// The callback accepts any certificate whose sender is this client, and for other senders
		/// it defers to the previous callback or accepts only error-free chains.
		/// </summary>
		private static void SendIgnoringCertificateErrors(SmtpClient smtpClient, MailMessage msg)
		{
			RemoteCertificateValidationCallback previous = ServicePointManager.ServerCertificateValidationCallback;
			ServicePointManager.ServerCertificateValidationCallback =
				delegate (object s, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
				{
					if (ReferenceEquals(s, smtpClient))
						return true;
					return previous != null
						? previous(s, certificate, chain, sslPolicyErrors)
						: sslPolicyErrors == SslPolicyErrors.None;
				};
			try
			{
				smtpClient.Send(msg);
			}
			finally
			{
				// Restoring in finally puts back the previous global callback even when Send
				// throws, so other connections are not left accepting every certificate.
				ServicePointManager.ServerCertificateValidationCallback = previous;
			}
		}

		/// <summary>
		/// Converts any delivery exception into false, storing its message in LastErrorMessage and
		/// raising the Error event.
		/// </summary>
		public bool TrySend(MailMessage message)
		{
			try
			{
				Send(message);
				return true;
			}
			catch ( Exception ex )
			{
				LastErrorMessage = ex.Message;
				RaiseError(new SendMailErrorEventArgs(ex));
				return false;
			}
		}

		public bool TrySend(string from, string to, string subject, string message)
		{
			try
			{
				return true;
			}
			catch ( Exception ex )
			{
				RaiseError(new SendMailErrorEventArgs(ex));
				return false;
			}
		}

		/// <summary>
		/// Both ClientHost and ClientPort read from client, which exists only after Initialize has
		/// taken the SMTP path.
		/// </summary>
		protected internal virtual string ClientHost
		{
			get
			{
				return client.Host;
			}
		}

		protected internal virtual int ClientPort
		{
			get
			{
				return client.Port;
			}
		}

		public virtual string LastErrorMessage
		{
			get
			{
				return this.lastErrorMessage;
			}
			set
			{
				this.lastErrorMessage = value;
			}
		}
	}
}
