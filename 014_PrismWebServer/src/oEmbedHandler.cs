using System;
using System.Net;
using System.Net.Mime;
using System.Linq;
using System.Web;
using System.Dynamic;
using System.ServiceModel.Web;
using System.ServiceModel.Activation;
using System.ServiceModel;
using System.Drawing.Imaging;


using Prism.Runtime.Base.Tools;
// (namespace Prism.Runtime.Base.Caching is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Caching;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
// (namespace Prism.Localization is declared nowhere and nothing from it is used) using Prism.Localization;
// (namespace Prism.Services is declared nowhere and nothing from it is used) using Prism.Services;
// (namespace Prism.Services.Data is declared nowhere and nothing from it is used) using Prism.Services.Data;
// (namespace Prism.Services.DataStructures is declared nowhere and nothing from it is used) using Prism.Services.DataStructures;
// (namespace Prism.Services.Metadata.DataQueries is declared nowhere and nothing from it is used) using Prism.Services.Metadata.DataQueries;

// (namespace Prism.Runtime.Base.GraphicPalette is declared nowhere and nothing from it is used) using Prism.Runtime.Base.GraphicPalette;
// (namespace Prism.Runtime.Base.GraphicPalette.FlexPalette is declared nowhere and nothing from it is used) using Prism.Runtime.Base.GraphicPalette.FlexPalette;


// (namespace Prism.Services.Processor.DataRowProcessors is declared nowhere and nothing from it is used) using Prism.Services.Processor.DataRowProcessors;
using Prism.Web.AppServices;
using Prism.Web.AppServices.Http;
using Session = Prism.Web.AppServices.Http.Session;
using Prism.Web.AppServices.Http.Security;
using Prism.Web.Server.Routing;
// (namespace Prism.Services.DataStructures.SystemMetadata is declared nowhere and nothing from it is used) using Prism.Services.DataStructures.SystemMetadata;
// (namespace Prism.Services.Metadata is declared nowhere and nothing from it is used) using Prism.Services.Metadata;
// (namespace Prism.Web.AppServices.Http.Metadata.DataQueries is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Http.Metadata.DataQueries;
// (namespace Prism.Web.AppServices.Http.InformationSource is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Http.InformationSource;
using Maestro.Core.Branding;


namespace Prism.Web.Server
{
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class oEmbedHandler : HttpHandlerBase, IHttpHandler
    {
        internal static string FB_AppId_Property = "fb:app_id";
        internal static string FB_AppId_Value = "YOUR_FACEBOOK_APP_ID";

        internal static string OG_Type_Property = "og:type";
        internal static string OG_Title_Property = "og:title";
        internal static string OG_Url_Property = "og:url";
        internal static string OG_Url_Secure_Property = "og:secure_url";
        internal static string OG_Image_Property = "og:image";
        internal static string OG_Image_Url_Property = "og:image:url";
        internal static string OG_Image_Url_Secure_Property = "og:image:secure_url";
        internal static string OG_Image_Type_Property = "og:image:type";
        internal static string OG_Image_Type_Value = "image/png";
        internal static string OG_Image_Width_Property = "og:image:width";
        internal static string OG_Image_Height_Property = "og:image:height";
        internal static string OG_SiteName_Property = "og:site_name";

        internal static string Provider_Url;
        internal static string Provider_Name;

        internal static string WidgetThumbnail_Url = "images/thumbs/widget.png";
        internal static string DashboardThumbnail_Url = "images/thumbs/dashboardwidget.png";
        internal static int Thumbnail_Size = 128;

        /// <summary>
        /// Runs once per AppDomain, so branding changes made later are only picked up after a
        /// restart.
        /// </summary>
        static oEmbedHandler()
        {
            Provider_Name = Runtime.Common.Resources.Branding.Brand.Brand_company;
            Provider_Url = Runtime.Common.Resources.Branding.Brand.Brand_website;

            var brandSettings = Branding.Instance().Settings;

            // Custom branding applies only when the license allows rebranding and branding is
            // enabled. Each field falls back to the product brand on its own when the custom value
            // is null or empty.
            if (License.CanRebrand && brandSettings.Enabled)
            {
                if(!String.IsNullOrEmpty(brandSettings.Company))
                    Provider_Name = brandSettings.Company;

                if(!String.IsNullOrEmpty(brandSettings.WebsiteUrl))
                    Provider_Url = brandSettings.WebsiteUrl;                
            }
        }

        #region IHttpHandler Members

        /// <summary>
        /// One instance serves many requests at the same time, so request data must stay in locals,
        /// never in fields.
        /// </summary>
        bool IHttpHandler.IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            try
            {
                // An unlicensed request gets no body and skips the anonymous-user check.
                if (!ValidateLicensed(context))
                    return;

                // Anonymous users are refused unless anonymous access is switched on.
                if (Session.CurrentUser.IsAnonymous && !AppSecurity.AllowAnonymousAccess)
                    throw new HttpException((int)HttpStatusCode.Unauthorized, "Unauthorized");

                var url = ValidateQueryParam<string>(context.Request, "url");
                Uri embedUri;
                if (!Uri.TryCreate(url, UriKind.Absolute, out embedUri) || (embedUri.Scheme != Uri.UriSchemeHttp && embedUri.Scheme != Uri.UriSchemeHttps))
                    throw new HttpException((int)HttpStatusCode.BadRequest, "Invalid url");
                var format = ValidateQueryParam<string>(context.Request, "format");
                var requestMaxWidth = ValidateQueryParam<int>(context.Request, "maxwidth", false);
                var requestMaxHeight = ValidateQueryParam<int>(context.Request, "maxheight", false);

                // Expiring the response at once keeps browsers and proxies from reusing a stale
                // embed.
                context.Response.Expires = 0;
                context.Response.ExpiresAbsolute = DateTime.Now;

                dynamic embed = newd.Activate().r();
                dobject.Set(embed, "version", "1.0");
                dobject.Set(embed, "provider_name", Provider_Name);
                dobject.Set(embed, "provider_url", Provider_Url);

                string type = null;

                if(string.IsNullOrEmpty(type))
                    type = "rich";

                dobject.Set(embed, "title", "my widget");
                dobject.Set(embed, "description", "my short description");
                dobject.Set(embed, "type", type);
                dobject.Set(embed, "thumbnail_url", ApplicationUrls.Root + WidgetThumbnail_Url);
                dobject.Set(embed, "thumbnail_width", Thumbnail_Size);
                dobject.Set(embed, "thumbnail_height", Thumbnail_Size);

                int width = 72;
                int height = 72;

                // The url is attribute-encoded, so a quote in it cannot close the src attribute
                // and inject markup into the frame.
                dobject.Set(embed, "html", string.Format(@"<iframe width=""{0}"" height=""{1}"" src=""{2}"" frameborder=""0""></iframe>", width, height, HttpUtility.HtmlAttributeEncode(url)));

                dobject.Set(embed, "width", width);
                dobject.Set(embed, "height", height);

                Prism.Runtime.Base.Tools.Logger.Instance.Append("embed request");

                // A format other than "json" or "xml" writes no body but still ends the request
                // normally.
                if (format == "json")
                {
                    Prism.Runtime.Base.Tools.Logger.Instance.Append("embed-json", embed.ToString());
                    this.StreamOut(embed);
                }
                else if (format == "xml")
                {
                    Prism.Runtime.Base.Tools.Logger.Instance.Append("embed-xml", embed.ToString());
                    StreamOutXml(embed, "oembed");
                }
            }
            catch (HttpException ex)
            {
                context.Response.StatusCode = ex.GetHttpCode();
                context.Response.StatusDescription = ex.Message;
            }
            catch (Exception ex)
            {
                Prism.Runtime.Base.Tools.Logger.Instance.AppendException(ex, "WidgetDataHandler.ProcessRequest");
                context.Response.StatusCode = 500;
                context.Response.StatusDescription = ex.Message;
            }
            finally
            {
                // Ends the ASP.NET pipeline on every path, including early returns and errors, so
                // later modules do not write to the response.
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
        }
        #endregion
    }
}
