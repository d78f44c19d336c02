/*
 * Writes the client script header as JavaScript assignments: a DEBUG flag, the global prism and
 * window.P objects, the version and hash, the server address, branding and licensing values.
 */
using System;
using System.IO;
using Maestro.Core;
using Maestro.Core.Branding;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Resources.Branding;

namespace Prism.Web
{
	public class PrismJavascriptHeader : Source
	{
		const string Def = @"if (typeof prism === 'undefined') { prism = {}; window.P = {}; };";
		const string DebugTemplate = "var DEBUG = {0};";
		const string ExtensionsTemplate = @"prism.ext = {};";
		const string VersionTemplate = @"prism.version = ""{0}""; prism.versionHash = ""{1}"";";
		const string LicensingTemplate = @"prism.license = {{ isLicenseRequired: ""{0}"", isnus: ""{1}""}};";
		const string BrandingTemplate = @"prism.branding = {{ product: ""{0}"", company: ""{1}"", website: ""{2}""}};";
		const string ServerAddressTemplate = @"prism.server={{address: ""{0}""}};";

		public override void WriteTo(TextWriter writer)
		{
			// DEBUG is written before the prism definition, and the Boolean is lowercased to a
			// JavaScript true or false literal.
			writer.Write(DebugTemplate, CommonConstants.IsDebug.ToString().ToLower());
			writer.Write(Def);
			writer.Write(ExtensionsTemplate);
			writer.Write(VersionTemplate,
				CommonConstants.Version,
				CommonConstants.VersionHash);
			writer.Write(ServerAddressTemplate,
				UrlManager.ServerUrl);
			string productName = AppStatics.Product;
			string companyName = Brand.Brand_company;
			string websiteUrl = Brand.Brand_website;
			BrandingSettings bs = Branding.Instance().Settings;
			// Rebranding applies only when licensing allows it and branding is enabled. Each
			// non-empty setting replaces just its own default, so a company set with an empty
			// product keeps the default product.
			if (License.CanRebrand && bs.Enabled)
			{
				if (!string.IsNullOrEmpty(bs.Company))
				{
					companyName = bs.Company;
				}
				if (!string.IsNullOrEmpty(bs.Product))
				{
					productName = bs.Product;
				}
				if (!string.IsNullOrEmpty(bs.WebsiteUrl))
				{
					websiteUrl = bs.WebsiteUrl;
				}
			}
			writer.Write(string.Format(BrandingTemplate,
				productName,
				companyName,
				websiteUrl));
			writer.Write(string.Format(LicensingTemplate,
				AppStatics.IsLicenseRequired,
				AppStatics.IsFenbenoBrandHidden));
		}
	}
}
