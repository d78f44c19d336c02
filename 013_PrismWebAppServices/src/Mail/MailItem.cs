using System.Net.Mail;

namespace Prism.Web.AppServices.Mail
{
	/// <summary>
	/// One e-mail sent through the mailer API.
	/// </summary>
	public class MailItem
	{
		public MailAddress Sender { get; set; }
		public MailAddress Recipient { get; set; }
		public string Subject { get; set; }
		/// <summary>HTML body; the mailer requires the [[tracking_beacon]] placeholder in it.</summary>
		public string Body { get; set; }
	}
}
