/*
 * Serves favicon and logo images named by the ImageInfo route value. When the license allows
 * rebranding and branding is enabled, .ico requests get the configured favicon and .png requests
 * get the configured logo, falling back to the embedded default when no path is set or the file is
 * missing. Under branding, other extensions get no body. Otherwise, images come from
 * Resources\Brand\Images under the application root, guarded by IsInsideFolder, or from embedded
 * resources when that folder doesn't exist. The extension is stored in a field before
 * PrepareResponse so that ContentType can choose the MIME type, and the finally block completes
 * the request.
 */
using System;
using System.Web;
using Maestro.Core;
using System.IO; 
using System.Web.Routing;
using Prism.Web.Server.Routing;

namespace Maestro.Web
{
    public class BrandImageHttpHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
    {
        
        /// <summary>
        /// Per-request state shared with ContentType; it must be set before PrepareResponse reads
        /// ContentType, or the response falls back to text/html.
        /// </summary>
        string _fileExtention = string.Empty;
        string _faviconDefault = "favicon.ico";
        string _logoDefault = "logo.png";

        public void ProcessRequest(System.Web.HttpContext context)
        {
            try
            {
                // Get the query string and identify current folder and file to open
                if (RequestContext.RouteData.Values.Count > 0 &&
                    RequestContext.RouteData.Values.ContainsKey("ImageInfo"))
                {
                    var imagepath = RequestContext.RouteData.Values["ImageInfo"].ToString();
                    var basefolder = System.Web.HttpRuntime.AppDomainAppPath;
                    // Guarantees one trailing backslash so the folder concatenation below forms a
                    // valid path.
                    if(basefolder.EndsWith("\\") == false)
                    {
                        basefolder += "\\";
                    }
                    if (!string.IsNullOrEmpty(imagepath))
                    {
                        // Takes everything from the last dot and lowercases it, so
                        // "images/Logo.PNG" gives ".png". A name without a dot makes Substring(-1)
                        // throw, which the outer catch logs.
                        _fileExtention = imagepath.Substring(imagepath.LastIndexOf(".")).ToLower();
                        PrepareResponse(context, ContentType);

                        if (Prism.Web.License.CanRebrand && Core.Branding.Branding.Instance().Settings.Enabled)
                        {
                            if (_fileExtention == ".ico")
                            {
                                var path = Core.Branding.Branding.Instance().Settings.FavIconSrc;
                                if (!path.IsNullOrEmpty())
                                {
                                    SendCustomImage(context, path, _faviconDefault);
                                }
                                else
                                {
                                    SendEmbededImage(context, _faviconDefault);
                                }
                            }
                            else if (_fileExtention == ".png")
                            {
                                var path = Core.Branding.Branding.Instance().Settings.LogoImageSrc;
                                if (!path.IsNullOrEmpty())
                                {
                                    SendCustomImage(context, path, _logoDefault);
                                }
                                else
                                {
                                    SendEmbededImage(context, _logoDefault);
                                }
                            }
                        }
                        else
                        {
                            // Without branding, images come from Resources\Brand\Images under the
                            // application root.
                            var imageBasePath = basefolder + @"Resources\Brand\" + @"Images";
                            try
                            {
                                if (!Directory.Exists(imageBasePath))
                                {
                                    // When the folder is missing, the route path itself names the
                                    // embedded resource.
                                    SendEmbededImage(context, imagepath);
                                    return;
                                }
                                else
                                {
                                    var imageFilePath = imageBasePath + "\\" + imagepath;
                                    // A path that escapes the folder, for example through "..",
                                    // stops here with an empty body.
                                    if (!IsInsideFolder(imageBasePath, imageFilePath))
                                    {
                                        return;
                                    }
                                    SendCustomImage(context, imageFilePath, imagepath);
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.Exception(ex);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Exception(ex);
            }
            finally
            {
                HttpContext.Current.ApplicationInstance.CompleteRequest();
            }
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // The root is normalized to end in exactly one separator, so a sibling such as
            // "Images2" cannot match the "Images" prefix. For example, Images\..\..\web.config
            // resolves under Resources, not under the root, and returns false. Comparison ignores
            // case.
            var root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void SendCustomImage(HttpContext context, string path, string filename)
        {
            // Writes the file's bytes when it exists; otherwise it falls back to the embedded
            // image named by filename.
            if (File.Exists(path))
            {
                byte[] stream = null;
                stream = File.ReadAllBytes(path);
                context.Response.OutputStream.Write(stream, 0, stream.Length);
                return;
            }
            SendEmbededImage(context, filename);
        }

        private void SendEmbededImage(System.Web.HttpContext context, string filename)
        {
            // Check if in debug mode
            byte[] imagestream = null;
            {
                // In non-debug builds, '/' becomes '.' to form the manifest resource name;
                // "icons/logo.png" becomes "Maestro.Web.Resources.Images.icons.logo.png". A
                // missing resource yields an empty array, so nothing is written.
                if (!Prism.Runtime.Base.CommonConstants.IsDebug)
                {
                    if (filename.Contains("/"))
                    {
                        filename = filename.Replace("/", ".");
                    }
                    imagestream = GetImageStream(Prism.Runtime.Base.Assemblies.Get("Maestro.Web.Resources"), "Maestro.Web.Resources.Images." + filename);
                }
                else
                {
                    // In debug builds, a leading '.' left by a leading '/' is stripped
                    // ("/logo.png" becomes "logo.png"). The embedded resource must exist, or
                    // FileNotFoundException is thrown, but the bytes are read from the
                    // AppImagesFolder copy on disk.
                    if (filename.Contains("/"))
                    {
                        filename = filename.Replace("/", ".");
                    }
                    if (filename[0] == '.')
                    {
                        filename = filename.Substring(1);
                    }
                    var oriImageStream = GetImageStream(Prism.Runtime.Base.Assemblies.Get("Maestro.Web.Resources"), "Maestro.Web.Resources.Images." + filename);
                    if (oriImageStream == null || oriImageStream.Length == 0)
                    {
                        throw new FileNotFoundException(string.Format("The image, {0}, was not found", filename));
                    }
                    var imagepath = Path.Combine(Prism.Web.FileSystemProxy.AppImagesFolder, filename);
                    imagestream = File.ReadAllBytes(imagepath);
                }
            }
            context.Response.OutputStream.Write(imagestream, 0, imagestream.Length);
        }

        /// <summary>
        /// A missing resource yields an empty array rather than null; otherwise the whole stream is
        /// read, with its length cast to int.
        /// </summary>
        internal static byte[] GetImageStream(System.Reflection.Assembly assembly, string name)
        {
            using (Stream stream = assembly.GetManifestResourceStream(name))
            {
                if (stream == null)
                {
                    return new byte[0];
                }
                else
                {
                    return GetArray(stream, (int)stream.Length);
                }
            }
        }

        /// <summary>
        /// Allocates a buffer of maxSize, fills it with one Read call and closes the stream; the
        /// caller's using block then disposes it again.
        /// </summary>
        internal static byte[] GetArray(Stream s, int maxSize)
        {
            byte[] data = new byte[maxSize];
            s.Read(data, 0, data.Length);
            s.Close();
            return data;
        }

        #region IHttpHandler Members

        public string ContentType
        {
            get 
            {
                // Maps the stored extension to a MIME type, for example ".jpeg" to image/jpeg; an
                // empty or unlisted extension gives text/html.
                if (!Core.StringExtensions.IsNullOrEmpty(_fileExtention))
                {
                    if (_fileExtention == ".jpg" || _fileExtention == ".jpeg")
                        return "image/jpeg";
                    if (_fileExtention == ".gif")
                        return "image/gif";
                    if (_fileExtention == ".png")
                        return "image/png";
                    if (_fileExtention == ".ico")
                        return "image/x-icon";
                }
                return "text/html";
            }
        }

        public string ManifastTemplate
        {
            get { return ""; }
        }
                
        #endregion
    }
}
