/*
 * Tests the PAS security layer against the test configuration file: security settings, the LDAP
 * settings collection, the local and LDAP user providers and the password change rules.
 * TestSecuritySection supplies fixed key strings in place of the deployment's keys. Passwords are
 * stored through SecurityHelper.EncryptData, then checked through a provider from
 * UsersProviderFactory and through UserManager. Password changes report their outcome through an
 * out status, which the tests read after each refusal.
 */
using System;
using Prism.PAS.Configuration;
using Prism.PAS.Ldap;
using Prism.PAS.Local;
using Prism.PAS.Security;
using Prism.PAS.Users;
using ValvaRo;
using Xunit;

namespace Prism.PAS.Tests
{
    /// <summary>
    /// The security section with test keys in place of the deployment's keys.
    /// </summary>
    public class TestSecuritySection : SecuritySectionHandler
    {
        public override string DecryptionKey { get { return "0123456789ABCDEFFEDCBA98765432100F1E2D3C4B5A6978"; } }
        public override string ValidationKey { get { return "00112233445566778899AABBCCDDEEFF00112233"; } }
    }

    public class PasTests
    {
        [Fact]
        public void SecurityConfiguration_IsReadFromConfigFile()
        {
            // Every value asserted here has to match the test configuration file.
            var handler = SecurityConfigHelper.Handler;
            Assert.Equal(8, handler.MinRequiredPasswordLength);
            Assert.Equal(".prismtest", handler.AuthCookieName);
            Assert.Equal("127.0.0.1", handler.LdapSettings.ServerName);
            Assert.Equal("Users", handler.LdapSettings.UsersRootFolder);
            // Only the role configured as unrestricted passes; viewer and guest do not.
            Assert.True(SecurityConfigHelper.IsRoleUnrestricted("ADMINISTRATOR"));
            Assert.False(SecurityConfigHelper.IsRoleUnrestricted("viewer"));
            Assert.False(SecurityConfigHelper.IsRoleUnrestricted("guest"));
        }

        [Fact]
        public void LdapSettingsCollection_KeysSettingsByServerName()
        {
            // The collection is keyed by ServerName, and a missing key reads as null rather than
            // throwing.
            var settings = new LdapSettingsCollection();
            settings.Add(new LdapSettings { ServerName = "ldap1" });
            settings.Add(new LdapSettings { ServerName = "ldap2" });
            Assert.Equal("ldap2", settings["ldap2"].ServerName);

            settings.Remove("ldap1");
            Assert.Equal(1, settings.Count);
            Assert.Null(settings["ldap1"]);
        }

        [Fact]
        public void LocalProvider_AcceptsStoredPasswordAndRefusesWrongOne()
        {
            // Stored as UserManager.CreateUser stores it.
            var stored = SecurityHelper.Instance.EncryptData("Secret#123");
            // The Default provider type maps to LocalProvider.
            var provider = new UsersProviderFactory().GetProvider(UserProviderType.Default);
            Assert.IsType<LocalProvider>(provider);

            // The third argument is the stored encrypted password; the check is case-sensitive, so
            // secret#123 fails, and an empty password fails too.
            Assert.True(provider.ValidateUser("jane", "Secret#123", stored));
            Assert.False(provider.ValidateUser("jane", "secret#123", stored));
            Assert.False(provider.ValidateUser("jane", "", stored));
            // The salted overload with an arbitrary stored value returns false.
            Assert.False(provider.ValidateUser("jane", "Secret#123", "salt", "x"));

// The hashed check compares MD5 digests of the given and the stored password.
            Assert.True(UserManager.Instance.CheckPasswordHashed("Secret#123", stored));
            // Dropping the last character of the password breaks the match.
            Assert.False(UserManager.Instance.CheckPasswordHashed("Secret#12", stored));
        }

        [Fact]
        public void ChangePassword_AppliesPasswordPolicy()
        {
            // A user record holding the password encrypted the same way as in the provider test.
            var user = new psm_users_authentication { user_name = "jane", password = SecurityHelper.Instance.EncryptData("Secret#123") };
            PasswordChangeStatus status;

            // A null user gives UserNotFound before any password is looked at.
            Assert.False(UserManager.Instance.ChangePassword((psm_users_authentication)null, "a", "b", out status));
            Assert.Equal(PasswordChangeStatus.UserNotFound, status);
            // Sh#1 has 4 characters, below the configured minimum of 8, so it is InvalidPassword.
            Assert.False(UserManager.Instance.ChangePassword(user, "Secret#123", "Sh#1", out status));
            Assert.Equal(PasswordChangeStatus.InvalidPassword, status);
            // NoDigits#here has 13 characters and passes the length rule, so the refusal comes
            // from its missing digit.
            Assert.False(UserManager.Instance.ChangePassword(user, "Secret#123", "NoDigits#here", out status));
            Assert.Equal(PasswordChangeStatus.InvalidPassword, status);
            // Reusing the old password passes the length rule with 10 characters and is reported
            // as NewAndOldPasswordsAreEqual, a status apart from InvalidPassword.
            Assert.False(UserManager.Instance.ChangePassword(user, "Secret#123", "Secret#123", out status));
            Assert.Equal(PasswordChangeStatus.NewAndOldPasswordsAreEqual, status);
        }

        [Fact]
        public void ChangePassword_RefusesWrongOldPassword()
        {
            var user = new psm_users_authentication { user_name = "jane", password = SecurityHelper.Instance.EncryptData("Secret#123") };
            PasswordChangeStatus status;

            // A wrong old password is reported as InvalidPassword, the same status the policy
            // failures give.
            Assert.False(UserManager.Instance.ChangePassword(user, "Wrong#123", "Better#456", out status));
            Assert.Equal(PasswordChangeStatus.InvalidPassword, status);
        }

        [Fact]
        public void LdapProvider_RefusesWhenDirectoryCannotBind()
        {
            var provider = new UsersProviderFactory().GetProvider(UserProviderType.ActiveDirectory);
            Assert.IsType<LdapProvider>(provider);
            Assert.False(provider.ValidateUser("jane@test.local", "pwd", null));
        }
    }
}
