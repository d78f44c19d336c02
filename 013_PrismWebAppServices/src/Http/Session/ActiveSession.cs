using System;
using System.Security.Principal;
using System.Web;
using System.Web.Security;

using Prism.PAS.Configuration;
using Prism.Web.AppServices.Http.Security;
// (namespace Prism.Mapping is declared nowhere and nothing from it is used) using Prism.Mapping;
// (namespace Prism.DDI is declared nowhere and nothing from it is used) using Prism.DDI;
using Prism.Runtime.Base.Tools;

namespace Prism.Web.AppServices.Http.Session
{
  public class ActiveSession : SettingsBase
  {
    private static string _cookieName;
    private static string _anonymouseCookieName;

    #region Static Constructor
    static ActiveSession()
    {
      _cookieName = string.Empty;
      _anonymouseCookieName = string.Empty;

      Validate();

      // get cookie name to use
      _cookieName = SecurityConfigHelper.Handler.AuthCookieName;

      _anonymouseCookieName = ".prism_anonymous";
    }
    #endregion

    #region Factories
    public static PrismPrincipal BuildPrincipal(HttpContext context)
    {
      PrismIdentity id = BuildIdentity(context);
      PrismPrincipal pr = null;

      if (id != null && id.IsAuthenticated && id.User == null)
      {
        // they're not in our tables (their master browser account may have been deleted)
        // we just want to end the session and force them to login again
        ActiveSession.End();
        id = null;
      }

      // create corresponding principal that matches the identity type
      if (id is PrismAuthenticatedIdentity) { pr = new PrismAuthenticatedPrincipal(id); }
      else if (id is PrismAnonymousIdentity) { pr = new PrismAnonymousPrincipal(id); }

      return pr;
    }

    internal static PrismIdentity BuildIdentity(HttpContext context)
    {
      PrismIdentity identity = null;

      if (context.User is PrismPrincipal) {
        return (PrismIdentity)context.User.Identity;
      }

      // does the cookie contain information about who the user is?
      HttpCookie cookie = context.Request.Cookies[_cookieName];
      if (cookie != null)
      {
        FormsAuthenticationTicket ticket;
        try
        {
          // get ticket so we can see what info the cookie has about the user
          ticket = FormsAuthentication.Decrypt(cookie.Value);

          // an expired ticket yields no identity
          if (ticket != null && ticket.Expired) { return null; }

          identity = new PrismAuthenticatedIdentity(ticket);
        }
        catch (Exception ex)
        {
          // this should hopefully catch a broken auth cookie i.e. trying to decrypt a cookie that's from a different server and encrypted with a different machine key
          Logger.Instance.AppendException(ex, "PrismIdentity BuildIdentity", "cookie decryption crashed");
          
          // this cookie is totally unreadable so delete it
          Cookie.Delete(context);
        }
      }
      else
      {
        // otherwise assume the user is anonymous and create an identity for them
        string anonymousId = string.Empty;

        // let's use the cookie we created for our shared object manager
        HttpCookie anonCookie = context.Request.Cookies[_anonymouseCookieName];
        if (anonCookie != null)
        {
          anonymousId = anonCookie.Value;
        }
        else
        {
          // let's create a new anonymous id
          anonymousId = Guid.NewGuid().ToString();
          StartAnonymous(context, anonymousId);
        }

        identity = new PrismAnonymousIdentity(anonymousId, context);
      }

      return identity;
    }
    #endregion


    #region Static Properties

    public static PrismPrincipal Principal
    {
      get
      {
        return (HttpContext.Current == null || HttpContext.Current.User == null) ? null : HttpContext.Current.User as PrismPrincipal;
      }
    }

    #endregion

    public static string CreateTicket(string name, string info, bool persistent)
    {
      return Cookie.GetTicket(name, info, persistent);
    }

    public static void End(HttpContext context)
    {
      Cookie.Delete(context);
    }

    public static void End()
    {
      Cookie.Delete(HttpContext.Current);
    }

    /// <summary>
    /// Start instance of persistent cookie.
    /// </summary>
    public static void Start(HttpContext context, string name, string info, bool persistent)
    {
      Cookie.Set(context.Response, name, info, persistent);
    }

    public static void StartAnonymous(HttpContext context, string data)
    {
      Cookie.SetAnonymous(context.Response, data);
    }

	}
}
