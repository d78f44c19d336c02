/*
 * Sends the form items to Url and returns the response body as text. Post sends the items as a
 * UTF-8 form body, while Get appends them to the URL. A new instance starts with POST and an empty
 * collection, so Url must be set before Post is called.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Web;

namespace Maestro.Core
{
    public enum PostTypeEnum
    {
        Get,
        Post
    }

    /// <summary>
    /// Sends form items to a URL and returns the answer's body: Post sends them as an
    /// application/x-www-form-urlencoded body, Get appends them to the URL's query string.
    /// </summary>
    public class PostSubmitter
    {
        public PostSubmitter()
        {
            PostItems = new NameValueCollection();
            // POST is the default; callers must choose Get explicitly.
            Type = PostTypeEnum.Post;
        }

        public string Url { get; set; }

        public NameValueCollection PostItems { get; set; }

        public PostTypeEnum Type { get; set; }

        public string Post()
        {
            string data = Encode(PostItems);
            WebRequest request;
            if (Type == PostTypeEnum.Get)
            {
                string url = Url;
                if (data.Length > 0)
                    url += (url.IndexOf('?') < 0 ? "?" : "&") + data;
                request = WebRequest.Create(url);
                request.Method = "GET";
            }
            else
            {
                request = WebRequest.Create(Url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                // The body is encoded first because ContentLength counts bytes, not characters,
                // and it must be set before the request stream is written.
                byte[] body = Encoding.UTF8.GetBytes(data);
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            using (WebResponse response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return reader.ReadToEnd();
            }
        }

        private static string Encode(NameValueCollection items)
        {
            var sb = new StringBuilder();
            foreach (string key in items.AllKeys)
            {
                if (sb.Length > 0)
                    sb.Append('&');
                // Key "a b" with value "x&y" becomes "a+b=x%26y". A key holding several values is
                // read through the indexer, so its values go out comma-joined as one value.
                sb.Append(HttpUtility.UrlEncode(key)).Append('=').Append(HttpUtility.UrlEncode(items[key]));
            }
            return sb.ToString();
        }
    }
}
