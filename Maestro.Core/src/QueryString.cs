using System.Collections.Specialized;
using System.Text;
using System.Web;

namespace Maestro.Core
{
    /// <summary>
    /// An editable query string: parse one, remove keys, and write it back.
    /// </summary>
    public class QueryString : NameValueCollection
    {
        /// <summary>A copy of the current request's query string (empty outside a request).</summary>
        public static QueryString Current
        {
            get
            {
                var result = new QueryString();
                if (HttpContext.Current != null)
                    result.Add(HttpContext.Current.Request.QueryString);
                return result;
            }
        }

        /// <summary>Replaces the content with the parsed query ("a=1&amp;b=2", a leading '?' allowed).</summary>
        public QueryString FillFromString(string queryString)
        {
            Clear();
            Add(HttpUtility.ParseQueryString(queryString ?? string.Empty));
            return this;
        }

        public new QueryString Remove(string name)
        {
            base.Remove(name);
            return this;
        }

        /// <summary>The query string, url-encoded, without '?'.</summary>
        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (string key in AllKeys)
            {
                foreach (string value in GetValues(key) ?? new string[0])
                {
                    if (sb.Length > 0)
                        sb.Append('&');
                    if (key != null)
                        sb.Append(HttpUtility.UrlEncode(key)).Append('=');
                    sb.Append(HttpUtility.UrlEncode(value));
                }
            }
            return sb.ToString();
        }
    }
}
