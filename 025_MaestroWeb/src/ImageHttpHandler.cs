/*
 * Streams images named by the ImageInfo route value from the Maestro.Web.Resources assembly. The
 * file extension picks the response content type. Slashes in the name become dots to form the
 * embedded resource name, and GetImageStream with GetArray copies that resource into the bytes
 * written to the response. In debug builds the embedded resource only proves the image exists, and
 * the bytes come from the image folder on disk. Exceptions are logged, and the request is still
 * completed.
 */
using Newtonsoft.Json;
using Prism.Runtime.AES;
using Prism.Runtime.Base;
using Prism.Web.AppServices.ActiveDirectory;
// (namespace Prism.Web.AppServices.ActiveDirectory.ImportModels is declared nowhere and nothing from it is used) using Prism.Web.AppServices.ActiveDirectory.ImportModels;
using Prism.Web.AppServices.StorageLogic;
using IDictionary = System.Collections.Generic.IDictionary<string, string>;
using IDictionaryInternal = System.Collections.Generic.IDictionary<string, object>;
using CommonSecurity = Prism.Web.AppServices.Http.Security;
using Prism.Web.Server.Routing;
using Prism.Web.AppServices;
using Prism.Web;
using Maestro.Core;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Web.Script.Serialization;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web;
using System.Dynamic;
using System.Linq;
using System.Reflection;

namespace Maestro.Web
{
	public class ImageHttpHandler : HttpHandlerBase, IHttpHandlerBase, IHttpHandler
	{

		private string _fileExtention = string.Empty;

		#region "IModuleHandler Members"

		/// <summary>
		/// Depends on ProcessRequest setting _fileExtention first. An unknown or missing extension
		/// falls back to text/html.
		/// </summary>
		public new String ContentType {
			get {
				if (!_fileExtention.IsNullOrEmpty()) {
					if ((_fileExtention == ".jpg") || (_fileExtention == ".jpeg"))
						return "image/jpeg";
					else if (_fileExtention == ".gif")
						return "image/gif";
					else if (_fileExtention == ".png")
						return "image/png";
				}
				return "text/html";
			}
		}

		public string ManifastTemplate {
			get { return ""; }
		}

		#endregion

		#region IHttpHandler
		public void ProcessRequest(HttpContext context)
		{
			try {
				if (RequestContext.RouteData.Values.Count > 0 && RequestContext.RouteData.Values.ContainsKey("ImageInfo")) {
					String imageInfo = RequestContext.RouteData.Values["ImageInfo"].ToString();
					byte[] contentStream = null;
					if (!string.IsNullOrEmpty(imageInfo)) {
						// For "icons/Save.PNG" the extension is ".png". A name with no dot makes
						// LastIndexOf return -1, so Substring throws and control lands in the
						// catch below.
						_fileExtention = imageInfo.Substring(imageInfo.LastIndexOf(".")).ToLower();
						PrepareResponse(context, ContentType);
						if (contentStream == null) {
							if (!Prism.Runtime.Base.CommonConstants.IsDebug) {
								// For example, "/icons/save.png" becomes ".icons.save.png", loses
								// its leading dot and is looked up as
								// Maestro.Web.Resources.Images.icons.save.png. A missing resource
								// yields an empty array, so zero bytes are written.
								if (imageInfo.Contains("/")) // Convert URLs to referto embedded root to keep resource embedding convention
								{
									imageInfo = imageInfo.Replace("/", ".");
								}
								if (imageInfo[0] == '.')
									imageInfo = imageInfo.Substring(1);
								contentStream = GetImageStream(Assemblies.Get("Maestro.Web.Resources"), "Maestro.Web.Resources.Images." + imageInfo);
							} else {
								string imageName = imageInfo;
								if (imageName.Contains("/")) {
									// Convert URLs to referto embedded root to keep resource embedding convention
									imageName = imageName.Replace("/", ".");
								}
								if (imageName[0] == '.')
									imageName = imageName.Substring(1);
								byte[] resource = GetImageStream(Assemblies.Get("Maestro.Web.Resources"), "Maestro.Web.Resources.Images." + imageName);
								if (resource == null || resource.Length == 0)
									throw new FileNotFoundException(string.Format("The image, {0}, was not found", imageName));
								// The disk path uses the name as received, with slashes turned
								// into backslashes, not the dotted resource name.
								imageInfo = imageInfo.Replace("/", "\\");
								string filePath = System.IO.Path.Combine(FileSystemProxy.AppImagesFolder, imageInfo);
								contentStream = System.IO.File.ReadAllBytes(filePath);
							}
						}
					}

					context.Response.OutputStream.Write(contentStream, 0, contentStream.Length);
				}
			} catch (Exception ex) {
				Logger.Exception(ex);
			} finally {
				HttpContext.Current.ApplicationInstance.CompleteRequest();
			}
		}

		internal static byte[] GetImageStream(System.Reflection.Assembly assembly, string name)
		{
			using (var stream = assembly.GetManifestResourceStream(name)) {
				if (stream == null) {
					return new byte[] {
					};
				}
				return GetArray(stream, (int)stream.Length);
			}
		}

		/// <summary>
		/// The buffer is maxSize bytes long, which here is the resource's full Length. The stream
		/// is closed before returning.
		/// </summary>
		internal static byte[] GetArray(System.IO.Stream s, int maxSize)
		{
			byte[] buffer = new byte[maxSize];

			s.Read(buffer, 0, buffer.Length);
			s.Close();
			return buffer;
		}

		#endregion
	}
}
