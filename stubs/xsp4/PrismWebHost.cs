// Stand-in for Mono's xsp4 web server: Debian's mono-xsp4 4.2 does not start on Mono 6.8 (it needs the
// Mono.Security TLS types Mono removed, mono/mono#18500). This plain host serves the site folder over
// HTTP through System.Web hosting: HttpListener requests are handed to HttpRuntime in the site's domain.
// usage: mono bin/PrismWebHost.exe <site root> [port]   (the exe must sit in <site root>/bin)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

public class PrismWebHost : MarshalByRefObject
{
    public static void Main(string[] args)
    {
        string root = Path.GetFullPath(args.Length > 0 ? args[0] : ".");
        int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
        // Like xsp4, a new application domain is made when ASP.NET unloads the site's domain (a file of
        // the site changed); its listener went with the old domain.
        while (true)
        {
            var host = (PrismWebHost)ApplicationHost.CreateApplicationHost(typeof(PrismWebHost), "/", root);
            Console.WriteLine("Listening on port: " + port + ", root directory: " + root);
            try { host.Serve(port); }
            catch (AppDomainUnloadedException) { Console.WriteLine("The site's application domain was unloaded; restarting it."); }
        }
    }

    public override object InitializeLifetimeService() { return null; }

    public void Serve(int port)
    {
        var listener = new HttpListener();
        // Serves plain HTTP only; xsp4 can also serve HTTPS.
        listener.Prefixes.Add("http://*:" + port + "/");
        listener.Start();
        AppDomain.CurrentDomain.DomainUnload += (s, e) => listener.Close();
        while (true)
        {
            // Requests are taken and processed one at a time on this thread, so a slow request
            // holds up the rest; xsp4 handles requests concurrently.
            var context = listener.GetContext();
            try { HttpRuntime.ProcessRequest(new ListenerWorkerRequest(context)); }
            catch (Exception ex) { Console.Error.WriteLine(ex); context.Response.Abort(); }
        }
    }
}

class ListenerWorkerRequest : HttpWorkerRequest
{
    readonly HttpListenerRequest _request;
    readonly HttpListenerResponse _response;
    readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public ListenerWorkerRequest(HttpListenerContext context)
    {
        _request = context.Request;
        _response = context.Response;
        foreach (string name in _request.Headers.AllKeys) _headers[name] = _request.Headers[name];
    }

    public override string GetUriPath() { return Uri.UnescapeDataString(_request.Url.AbsolutePath); }
    public override string GetQueryString() { return _request.Url.Query.TrimStart('?'); }
    public override string GetRawUrl() { return _request.RawUrl; }
    public override string GetHttpVerbName() { return _request.HttpMethod; }
    public override string GetHttpVersion() { return "HTTP/" + _request.ProtocolVersion; }
    public override string GetRemoteAddress() { return _request.RemoteEndPoint.Address.ToString(); }
    public override int GetRemotePort() { return _request.RemoteEndPoint.Port; }
    public override string GetLocalAddress() { return _request.LocalEndPoint.Address.ToString(); }
    public override int GetLocalPort() { return _request.LocalEndPoint.Port; }
    public override string GetServerName() { return _request.Url.Host; }
    public override string GetAppPath() { return HttpRuntime.AppDomainAppVirtualPath; }
    public override string GetAppPathTranslated() { return HttpRuntime.AppDomainAppPath; }
    public override string GetFilePath() { return GetUriPath(); }
    public override string GetFilePathTranslated() { return MapPath(GetFilePath()); }
    public override string GetPathInfo() { return string.Empty; }
    public override string MapPath(string virtualPath)
    {
        string rel = virtualPath.StartsWith(GetAppPath()) ? virtualPath.Substring(GetAppPath().Length) : virtualPath;
        return Path.Combine(GetAppPathTranslated(), rel.TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
    }

    public override string GetKnownRequestHeader(int index)
    {
        string value;
        return _headers.TryGetValue(GetKnownRequestHeaderName(index), out value) ? value : null;
    }
    public override string GetUnknownRequestHeader(string name)
    {
        string value;
        return _headers.TryGetValue(name, out value) ? value : null;
    }
    public override string[][] GetUnknownRequestHeaders()
    {
        var list = new List<string[]>();
        foreach (var kv in _headers)
            if (GetKnownRequestHeaderIndex(kv.Key) < 0) list.Add(new[] { kv.Key, kv.Value });
        return list.ToArray();
    }

    public override bool IsEntireEntityBodyIsPreloaded() { return false; }
    public override byte[] GetPreloadedEntityBody() { return null; }
    public override int ReadEntityBody(byte[] buffer, int size) { return _request.InputStream.Read(buffer, 0, size); }
    public override int ReadEntityBody(byte[] buffer, int offset, int size) { return _request.InputStream.Read(buffer, offset, size); }

    public override void SendStatus(int statusCode, string statusDescription)
    {
        _response.StatusCode = statusCode;
        _response.StatusDescription = statusDescription;
    }
    public override void SendKnownResponseHeader(int index, string value) { SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value); }
    public override void SendUnknownResponseHeader(string name, string value)
    {
        if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) || name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) return;
        if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) _response.ContentType = value;
        else _response.AppendHeader(name, value);
    }
    public override void SendResponseFromMemory(byte[] data, int length) { _response.OutputStream.Write(data, 0, length); }
    public override void SendResponseFromFile(string filename, long offset, long length)
    {
        using (var f = File.OpenRead(filename)) SendResponseFromStream(f, offset, length);
    }
    public override void SendResponseFromFile(IntPtr handle, long offset, long length) { throw new NotSupportedException(); }
    void SendResponseFromStream(Stream f, long offset, long length)
    {
        f.Seek(offset, SeekOrigin.Begin);
        var buffer = new byte[65536];
        int n;
        while (length > 0 && (n = f.Read(buffer, 0, (int)Math.Min(buffer.Length, length))) > 0) { _response.OutputStream.Write(buffer, 0, n); length -= n; }
    }
    public override void FlushResponse(bool finalFlush) { _response.OutputStream.Flush(); }
    public override void EndOfRequest() { _response.OutputStream.Close(); _response.Close(); }
}
