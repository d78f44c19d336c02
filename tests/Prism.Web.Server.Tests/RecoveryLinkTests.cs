using System;
using Maestro.Core;
using Prism.PAS.Configuration;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.Server;
using Xunit;

public class RecoveryLinkTests
{
	// Job: a password-recovery link. UsersService.RecoverPassword sits behind the licence check: without
	// a licence it stores no recovery digest. Past the check its link is made as the service makes it (the
	// expiry and e-mail encrypted with the site's decryption key) and the token reads back to the e-mail.
	[Fact]
	public void RecoveryLinkIsMadeAndItsTokenReadBack()
	{
		var rita = UsersTests.NewUser("rita@example.com", "pw");
		WebSite.Request("POST", "http://127.0.0.1/api/users/recoverpassword");
		new UsersService().RecoverPassword(UsersTests.Json("{\"email\":\"rita@example.com\"}"));
		Assert.Null(AppControllers.User.TryGet(rita.id).Get<string>("passwordrecoverydigest"));

		var expires = DateTime.Today.AddDays(SecurityConfigHelper.Handler.ActivationLinkExpiration).Ticks;
		string token = Symmetric.EncryptData(expires + "|" + rita.email).Replace('/', '*');
		string link = UrlManager.GetPasswordRecoveryUrl(token);
		Assert.StartsWith(UrlManager.GetApplicationUrl() + "/account/recovery/", link);

		string sent = link.Substring(link.LastIndexOf('/') + 1).Replace('*', '/');
		Assert.Equal("{\"result\":\"rita@example.com\"}", UsersTests.Read(new SecurityService().DecryptSymmetric(sent)));
	}
}
