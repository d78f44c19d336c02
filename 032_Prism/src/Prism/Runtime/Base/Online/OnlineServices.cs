/*
 * Sends fire-and-forget HTTP requests and opens URLs with the system shell handler, all behind one
 * gate: when AppStatics.IsSupportWebsiteAccessAllowed is false, any URL containing a fixed site
 * string is dropped before anything else happens. SilentBrowseToSync issues a GET and PostSync a
 * form-encoded POST. Both discard the response body and swallow errors raised inside their try
 * blocks, so callers learn nothing about success. SilentBrowseTo and BrowseTo hand their work to
 * ThreadTools.Run, and each Goto method only picks a fixed URL and passes it to BrowseTo.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Net;
using System.Runtime.CompilerServices;
using Prism.Runtime.Base.Tools;
using System.IO;

namespace Prism.Runtime.Base.Online
{
    /// <summary>
    /// Keeps no fields and every member is static, so the only state shared between calls is the
    /// AppStatics flag read by the gate.
    /// </summary>
    public class OnlineServices
    {
        //===================================================
        // Tools
        //===================================================

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SilentBrowseToSync(string url)
        {
            // Returns without any request when support-site access is off and the URL contains
            // "fenbeno", matched case-insensitively. A null url throws here, before the try
            // block, so callers must pass a non-null string.
            if (!AppStatics.IsSupportWebsiteAccessAllowed && url.IndexOf("fenbeno", StringComparison.OrdinalIgnoreCase) > -1)
                return;

            // Declared outside the try so the finally block can reach the response. It stays null
            // when creation or GetResponse throws, and HttpWebRequest reports error status codes
            // that way, as a WebException.
            HttpWebRequest webReq = null;
            HttpWebResponse response = null;

            try {

                // Create "request" object for web site...
                webReq = (HttpWebRequest)WebRequest.Create(url);

                // Setup "request" parameters...
                webReq.KeepAlive = true;
                webReq.UserAgent = "prism";
                // Timeout is in milliseconds, so a stalled GET gives up after 20 seconds, and the
                // resulting WebException is swallowed below.
                webReq.Timeout = 20000;

                // Issue web request...
                response = (HttpWebResponse)webReq.GetResponse();
            }
            catch { }
            finally {
                // The response is closed without reading its body, which releases the connection;
                // nothing from the response is used.
                if (response != null)
                    Delegates.Try(() => response.Close());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void PostSync(string url, string data)
        {
            // This is the same gate as the GET path. Because it is checked before the try, a null
            // url throws to the caller instead of being swallowed.
            if (!AppStatics.IsSupportWebsiteAccessAllowed && url.IndexOf("fenbeno", StringComparison.OrdinalIgnoreCase) > -1)
                return;

            HttpWebRequest webReq = null;
            HttpWebResponse response = null;

            try
            {

                // Create "request" object for web site...
                webReq = (HttpWebRequest)WebRequest.Create(url);

                // Setup "request" parameters...
                webReq.KeepAlive = true;
                webReq.UserAgent = "prism";
                // The POST waits up to 50 seconds, longer than the 20 allowed for the GET.
                webReq.Timeout = 50000;
                webReq.Method = "POST";
                webReq.ContentType = "application/x-www-form-urlencoded";

                // ContentLength must be the UTF-8 byte count, not data.Length: "é" is one char but
                // two bytes. A null data throws here inside the try, so nothing is sent and the
                // error is swallowed.
                var buffer = Encoding.UTF8.GetBytes(data);
                webReq.ContentLength = buffer.Length;
                // The body has to be written and the stream disposed before GetResponse, which
                // completes the request.
                using (var stream = webReq.GetRequestStream()) stream.Write(buffer, 0, buffer.Length);

                // Issue web request...
                response = (HttpWebResponse)webReq.GetResponse();
            }
            catch { }
            finally
            {
                if (response != null)
                    Delegates.Try(() => response.Close());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SilentBrowseTo(string url)
        {
            // The check is made here so that a blocked URL never reaches ThreadTools.Run.
            // SilentBrowseToSync repeats it when the delegate runs.
            if (!AppStatics.IsSupportWebsiteAccessAllowed && url.IndexOf("fenbeno", StringComparison.OrdinalIgnoreCase) > -1)
                return;

            // The delegate captures url, and the outcome of the request is not reported back to
            // the caller.
            ThreadTools.Run("Thread.BrowseTo", delegate { SilentBrowseToSync(url); });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void BrowseTo(string url)
        {
            if (!AppStatics.IsSupportWebsiteAccessAllowed && url.IndexOf("fenbeno", StringComparison.OrdinalIgnoreCase) > -1)
                return;

            ThreadTools.Run("Thread.BrowseTo", delegate {
                try {
                    // UseShellExecute = true lets the OS pick a handler by scheme, so http links
                    // open in the default browser and mailto links in the mail client. Failures
                    // such as a missing handler are swallowed.
                    var sInfo = new ProcessStartInfo(url) { CreateNoWindow = true, UseShellExecute = true };
                    Process.Start(sInfo);
                } catch { }
            });
        }


        //==========================================================
        // Known Links:
        //==========================================================
       
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GotoSupportTutorials()
        {
            // Every link below goes through BrowseTo, so each one is subject to the same gate.
            BrowseTo("http://vendor.example/support/prism_tutorials.aspx?APP=PrismCubed");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GotoPurchasePrism()
        {
            BrowseTo("http://www.vendor.example/pricing?APP=PrismCubed");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GotoSupport()
        {
            BrowseTo("http://support.vendor.example/home");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GotoDemoRequest()
        {
            // This opens the same page as RequestDemo.
            BrowseTo("http://www.vendor.example/live-demo.aspx?APP=PrismCubed");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GotoGetLicense()
        {
            BrowseTo("http://my.vendor.example/account/license");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GotoPrismUserGuide()
        {
            BrowseTo("http://www.vendor.example/documentation?APP=PrismCubed");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RequestDemo()
        {
            // This opens the same page as GotoDemoRequest.
            BrowseTo("http://www.vendor.example/live-demo.aspx?APP=PrismCubed");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GotoFenbenoBlog()
        {
            BrowseTo("http://www.vendor.example/blog?APP=PrismCubed");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GotoFenbenoCom()
        {
            BrowseTo("http://www.vendor.example?APP=PrismCubed");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ContactSupport()
        {
            // A mailto link goes through the same gate, so it is blocked only if the address
            // contains "fenbeno".
            BrowseTo("mailto:" + Common.Resources.Branding.Brand.Brand_supportEmail);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void GotoPasswordRecovery()
        {
            BrowseTo("http://my.vendor.example/secure/recovery");
        }
    }
}
