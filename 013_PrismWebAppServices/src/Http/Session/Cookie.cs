using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using Prism.PAS.Configuration;
using Prism.Web.AppServices.Http.Security;
using Newtonsoft.Json;
using System.Dynamic;

namespace Prism.Web.AppServices.Http.Session
{
  internal class Cookie : SettingsBase
  {
    private static string _cookieName;
    private static string _cookieAnonymousName;
    private static string _cookiePath;
    private static string _cookieDomain;
    private static bool _cookieSecure;
    private static double _cookieTimeout;

    #region Static Constructor
    static Cookie()
    {
      _cookieName = string.Empty;
      _cookieAnonymousName = string.Empty;
      _cookiePath = string.Empty;
      _cookieDomain = string.Empty;
      _cookieSecure = false;
      _cookieTimeout = 0;

      Validate();

      // Determine cookie to read and write user principal data to.
      _cookieName = SecurityConfigHelper.Handler.AuthCookieName;
      _cookiePath = SecurityConfigHelper.Handler.AuthCookiePath;
      _cookieDomain = SecurityConfigHelper.Handler.AuthCookieDomain;
      _cookieSecure = SecurityConfigHelper.Handler.AuthCookieRequireSsl;
      _cookieTimeout = SecurityConfigHelper.Handler.AuthCookieTimeout;

      _cookieAnonymousName = ".prism_anonymous";
    }
    #endregion

    #region Methods

    /// <summary>
    /// This method is used for building a cookie ticket for the authenticated 
    /// user.  It will set the ticket expiration, the desired claims, and
    /// set the cookie for the prism session.
    /// </summary>
    /// <param name="response">http response</param>
    /// <param name="name">user name</param>
    /// <param name="userInfo">claims data</param>
    /// <param name="persistent">true = persistent cookie</param>
    internal static void Set(HttpResponse response, string name, string userInfo, bool persistent)
    {
      HttpCookie cookie = new HttpCookie(_cookieName);

      /* 
       * When new cookies are added on the request, the HttpRequest copies them to a temporary HttpCookieCollection that is returned in the 
       * HttpRequest.Cookies property. The added cookies are not submitted to the client from the HttpResponse object until 
       * the next response. In other words, you always need to set cookies from an HttpResponse object. Also, because new cookies are 
       * sent back to the client only on the next response, you generally need to redirect the browser to itself before using the new 
       * cookie for the first time.
       */

      // set cookie params
      cookie.HttpOnly = true;
      cookie.Path = _cookiePath; // limit cookie sharing to my path
      cookie.Domain = _cookieDomain; // limit cookie sharing to my domain
      cookie.Secure = _cookieSecure;

      // create ticket that will be encrypted and hold claims
      FormsAuthenticationTicket ticket = CreateTicket(name, CookieExtraData(userInfo), persistent);

      // encrypted value of our serialized ticket
      cookie.Value = FormsAuthentication.Encrypt(ticket);

      // if persistent then we don't want the cookie to expire while the user is still using the site
      if (ticket.IsPersistent)
      {
        cookie.Expires = ticket.Expiration;
      }

      // Save the cookie to the response
      response.Cookies.Add(cookie);
    }

    internal static void SetAnonymous(HttpResponse response, string data)
    {
      HttpCookie cookie = new HttpCookie(_cookieAnonymousName);

      cookie.HttpOnly = true;
      cookie.Path = _cookiePath; // limit cookie sharing to my path
      cookie.Domain = _cookieDomain; // limit cookie sharing to my domain
      cookie.Secure = _cookieSecure;

      cookie.Value = data;
      cookie.Expires = DateTime.MaxValue;
      // Save the cookie to the response
      response.Cookies.Add(cookie);
    }

    internal static void Update(HttpContext context, string userInfo)
    {
      if (!CurrentUser.IsAnonymous)
      {
        FormsAuthenticationTicket prevousTicket = CurrentUser.SessionTicket;

        Delete(context);

        HttpCookie cookie = new HttpCookie(SecurityConfigHelper.Handler.AuthCookieName);
        cookie.HttpOnly = true;
        cookie.Path = SecurityConfigHelper.Handler.AuthCookiePath;// limit cookie sharing to my path
        cookie.Domain = SecurityConfigHelper.Handler.AuthCookieDomain;// limit cookie sharing to my domain
        cookie.Secure = SecurityConfigHelper.Handler.AuthCookieRequireSsl;

        FormsAuthenticationTicket ticket = CreateTicket(prevousTicket.Name, CookieExtraData(userInfo), prevousTicket.IsPersistent);
        cookie.Value = FormsAuthentication.Encrypt(ticket);
        if (ticket.IsPersistent) { cookie.Expires = ticket.Expiration; }

        context.Response.Cookies.Add(cookie);
      }
    }

    internal static void Delete(HttpContext context)
    {
      if (context != null && context.Request.Browser.Cookies)
      {
        string cookieValue = string.Empty;
        HttpCookie cookie = new HttpCookie(_cookieName, cookieValue);

        /* 
         * The new cookie has to be assigned in the past, so that it will be removed from the user's browser.
         * Just clearing the value, i.e. setting the cookie to blank, should cause the expiration on the
         * client for this cookie to occur the next time. Then the cookie itself will be removed when closing
         * the browser.
         */

        cookie.HttpOnly = true;
        cookie.Path = _cookiePath;// limit cookie sharing to my path
        cookie.Domain = _cookieDomain;// limit cookie sharing to my domain
        cookie.Expires = new DateTime(1999, 10, 12); // ensures that your cookie has an expiry date in the past. 
        cookie.Secure = _cookieSecure;

        context.Request.Cookies.Remove(_cookieName);
        context.Response.Cookies.Remove(_cookieName);
        context.Response.Cookies.Add(cookie);
      }
    }

    #endregion

    #region Claims - Ticket Helpers

    /// <summary>
    /// Returns a forms ticket with the cookie expiration.
    /// </summary>
    /// <param name="name">user to append cookie for</param>
    /// <param name="userData">custom data to store with cookie</param>
    /// <param name="persistent">true to store cookie for future use after browser closes</param>
    /// <returns></returns>
    internal static FormsAuthenticationTicket CreateTicket(string name, string userData, bool persistent)
    {
      return new FormsAuthenticationTicket(1, name, DateTime.Now, DateTime.Now.AddMinutes(_cookieTimeout), persistent, userData);
    }

    /// <summary>
    /// Returns a string serialized ticket
    /// This should format the data in a Json format that newtonsoft can deserialize into a model object
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    internal static string CookieExtraData(string data)
    {
      dynamic cookie = newd.Activate().userInfo();
      cookie.id = data;
      return JsonExtensions.ToJson(cookie);
    }

    internal static string GetTicket(string name, string userInfo, bool persistent)
    {
      FormsAuthenticationTicket ticket = CreateTicket(name, CookieExtraData(userInfo), persistent);
      return FormsAuthentication.Encrypt(ticket);
    }
    #endregion

  }
}
