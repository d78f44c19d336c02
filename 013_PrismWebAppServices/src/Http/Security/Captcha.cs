/*
 * Verifies captcha answers by posting them, together with the configured private key and the
 * user's IP, to a configured verification URL. A single shared instance is created lazily under a
 * lock and loads its settings once from the security configuration. GetCaptchaSettings is virtual,
 * so a subclass can supply other settings.
 */
using Maestro.Core;
using Microsoft.Practices.EnterpriseLibrary.Caching;
using Microsoft.Practices.EnterpriseLibrary.Caching.Expirations;
using Microsoft.Practices.EnterpriseLibrary.Caching.Configuration;
using Prism.PAS.Configuration;
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using LanveRel.InformationSharing;
using Prism.Web.AppServices;

namespace Prism.Web.AppServices.Http.Security {
	public class Captcha : SettingsBase {
		private static Object syncroot = new Object();

		protected CaptchaSettings _capchaSettings;
		protected static Captcha _instance;

		private static Captcha Get() {
			var captcha = new Captcha ();
			captcha.Initialize ();
			return captcha;
		}

		/// <summary>
		/// Double-checked locking: the unlocked read serves the common case, and the second check
		/// inside the lock stops two threads from both creating an instance.
		/// </summary>
		public static Captcha Instance() {
			if (_instance != null) {
				return _instance;
			}

			lock (syncroot) {
				if (_instance == null) {
					_instance = Get ();
				}
			}

			return _instance;
		}

		public CaptchaSettings Settings {
			get {
				return this._capchaSettings;
			}
		}

		public bool Enabled() {
			return this.Settings.Enabled;
		}
		/// <summary>
		/// Settings load only once; later calls return early without taking the lock.
		/// </summary>
		public void Initialize() {
			if (this._capchaSettings != null) {
				return;
			}

			lock (syncroot) {
				if (this._capchaSettings == null) {
					this._capchaSettings = GetCaptchaSettings ();
				}
			}
		}

		protected internal virtual CaptchaSettings GetCaptchaSettings() {
			return SecurityConfigHelper.Handler.CaptchaSettings;
		}

		public bool Challenge(string challenge, string input, string userIP) {
			var responseText = string.Empty;

			var sub = new PostSubmitter ();
			sub.Type = PostTypeEnum.Post;
			sub.Url = Settings.VerificationUrl;
			sub.PostItems.Add ("privatekey", Settings.PrivateKey);
			sub.PostItems.Add ("remoteip", userIP);
			sub.PostItems.Add ("challenge", challenge);
			sub.PostItems.Add ("response", input);

			try {
				responseText = sub.Post ();

				if (responseText.IsNullOrEmpty ()) {
					return true;
				}
			} 
			catch (Exception ex) {
				Logger.Exception (ex);
				return true;
			}

			// The first line of the verifier's reply decides the result: exactly "true" passes,
			// and any other text fails.
			var responseValues = responseText.Split ('\n');
			if (responseValues.Length > 0) {
				return responseValues [0] == "true";
			}

			return true;
		}
	}
}
