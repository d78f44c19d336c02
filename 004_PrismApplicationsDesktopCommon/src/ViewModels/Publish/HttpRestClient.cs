/*
 * Synchronous client for a publishing server's HTTP endpoints, built on one WebClient and a base
 * URL. Each call fills an endpoint template with the base URL and URL-encoded arguments, downloads
 * the reply, and either parses a plain value or reads it as dynamic data mapped to PrismUser,
 * Folder or Dashboard objects. Dispose releases and nulls the WebClient, so later calls throw
 * NullReferenceException.
 */
#region

using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System;
using System.Web;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Prism.Service.Management;

#endregion

namespace Prism.Applications.Desktop.Common.ViewModels.Publish
{
    public class HttpRestClient : IDisposable
    {
        /// <summary>
        /// In each template, {0} is the base URL; u and p carry the user and password in the query
        /// string, f the folder, ds the datasource id. A base of "srv" gives "srv/ping".
        /// </summary>
        private const string ping = "{0}/ping";
        private const string version = "{0}/version";
        private const string validate = "{0}/validate?u={1}&p={2}";
        private const string folders = "{0}/folders?u={1}&p={2}";
        private const string dashboards = "{0}/dashboards?u={1}&p={2}&f={3}";
        private const string dslastupdate = "{0}/dslastupdate?ds={1}";
        private WebClient _client;
        private string _baseurl;



        public HttpRestClient(string baseurl)
        {
            _client = new WebClient();
            _baseurl = baseurl;
        }

        /// <summary>
        /// ReadDynamic consumes the body before the using block closes the stream.
        /// </summary>
        private dynamic GetReponse(string address)
        {
            dynamic reponse = null;
            using (Stream s = _client.OpenRead(address))
            {
                reponse = s.ReadDynamic();
            }
            return reponse;
        }
        #region Implementation of IDisposable

        public void Dispose()
        {
            if (_client == null) return;
            _client.Dispose();
            _client = null;
        }

        #endregion


        public string GetVersion()
        {
            // The reply is a quoted string, so surrounding quotes are trimmed: "\"abc\"" becomes
            // abc.
            return _client.DownloadString(string.Format(version, _baseurl)).Trim(new char[] {'"'});
        }

        public bool Ping()
        {
            // bool.Parse accepts true or false in any letter case and throws FormatException for
            // any other reply.
            return bool.Parse(_client.DownloadString(string.Format(ping,_baseurl)));
        }


        public PrismUser Validate(string user, string pass)
        {
            // Encoding keeps characters such as & or spaces from breaking the query: "a&b" becomes
            // "a%26b".
            user = HttpUtility.UrlEncode(user);
            pass = HttpUtility.UrlEncode(pass);
            dynamic response = GetReponse(string.Format(validate, _baseurl, user, pass));
            return new PrismUser() {CanUpload = ((bool)dobject.GetBool(response,"CanUpload")), IsValid =((bool) dobject.GetBool(response,"IsValid"))};
        }

        public Folder[] GetFolders(string user, string pass)
        {
            user = HttpUtility.UrlEncode(user);
            pass = HttpUtility.UrlEncode(pass);
            var reponse = GetReponse(string.Format(folders, _baseurl, user, pass));
            // The reply must be enumerable; each element's Path becomes one Folder.
            return ((IEnumerable<dynamic>)reponse)
                .Select(o => new Folder(dobject.GetString(o,"Path"))).ToArray();
        }

        public Dashboard[] GetDashboards(string user, string pass, string folder)
        {
            folder = HttpUtility.UrlEncode(folder);
            user = HttpUtility.UrlEncode(user);
            pass = HttpUtility.UrlEncode(pass);
            var reponse = GetReponse(string.Format(dashboards, _baseurl, user, pass, folder));
            return ((IEnumerable<dynamic>)reponse)
                .Select(o => new Dashboard(dobject.GetString(o,"Title"))).ToArray();
        }

        public long GetDatasourceLastUpdate(string dsdid)
        {
            
            // The invariant culture keeps parsing independent of the user's locale; "12345" gives
            // 12345.
            return long.Parse( _client.DownloadString(string.Format(dslastupdate, _baseurl, dsdid))
                    , Culture.Invariant
                );
        }
    }
}
