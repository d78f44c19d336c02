/*
 * Receives an XML publish request over HTTP, checks the sender's credentials and upload rights,
 * then imports data sources, image files and dashboard documents in that order before writing a
 * JSON result to the response. Each dashboard is filed under a folder tag that is looked up by
 * title or created. A dashboard whose title is new is created and its XML recorded as the history
 * original. An existing dashboard is rewritten only in "Override" mode, after a three-way
 * comparison between the recorded original, the server copy and the upload that keeps some
 * server-side widget versions. Any exception stops the remaining steps and produces an error JSON
 * instead, while work already done stays in place.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Web;
using Maestro.Core;
using Maestro.Server.Services.Publishing;
using Newtonsoft.Json;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Serialization;
using Prism.Service.Management;
using Prism.Web.AppServices.StorageLogic;
using System.Xml.Linq;
using static Prism.Web.AppServices.AppControllers;

namespace Maestro.Server.Migrate
{

    /// <summary>
    /// The handler holds no instance fields, only a constant, so all request state lives in locals
    /// of ProcessRequest.
    /// </summary>
    public class PublishHandler : IHttpHandler
    {
        /// <summary>
        /// Returning true lets ASP.NET reuse one instance for many requests; this is sound only
        /// while the class keeps no per-request fields.
        /// </summary>
        bool IHttpHandler.IsReusable { get { return true; } }

        /// <summary>
        /// A null root, or a root without children, returns at once and nothing is imported.
        /// </summary>
        private static void TryImportDatasources(XElement datasourcesRoot)
        {
            if (datasourcesRoot == null || !datasourcesRoot.HasElements)
            {
                return;
            }

            // Only the first child element is read, and it must itself have children; any further
            // siblings are ignored.
            datasourcesRoot = datasourcesRoot.Elements().First();

            if (!datasourcesRoot.HasElements)
            {
                return;
            }

            // The reader is created under a fresh GUID string, so each import gets its own
            // identifier.
            var mydata = Guid.NewGuid().ToString();
            var reader = new DataHostReader(mydata, null);

            // Read the data host components from file
            using (var memStream = new System.IO.MemoryStream())
            {
                using (var xmlReader = datasourcesRoot.CreateXmlReader(memStream))
                {
                    reader.ReadElement(xmlReader);
                }
            }

            // The manager reload runs after the reader has consumed the XML, so the newly read
            // data host contents are picked up.
            var manager = InformationSourceManagerDocument.GetManager();
            // Re-populates my 'original' Data Host with the new information
            manager.ForceDatasourceLoad();
        }

        /// <summary>
        /// Builds (did, image text) pairs for every ImgDocument that has an Image child and removes
        /// that Image element from the passed tree, so the caller's XML is changed in place; an
        /// ImgDocument without a "did" attribute throws.
        /// </summary>
        private List<Tuple<string, string>> ExtractResources(XElement psmx)
        {
            var result = new List<Tuple<string, string>>();

            foreach (var lmnt in psmx.Descendants("ImgDocument"))
            {
                var id = lmnt.Attribute("did").Value;
                var image = lmnt.Element("Image");
                if (image != null)
                {
                    result.Add(new Tuple<string, string>(id, image.Value));
                    // Removing inside the Descendants loop is fine here because only the Image
                    // child is detached, not the ImgDocument being enumerated.
                    image.Remove();
                }
            }

            return result;
        }

        /// <summary>
        /// Only this attribute name is matched without regard to case; all other skipped names
        /// below must match exactly.
        /// </summary>
        private const string ATT_GUID_CASE_IGNORED = "guid";

        /// <summary>
        /// Compares attributes by position, not by name: the attribute at index i in a is checked
        /// against index i in b. For example, a = (did="1", title="X") and b = (did="1", title="Y")
        /// returns false at index 1, while a difference only in "lm" or "wt" is skipped. Extra
        /// trailing attributes on b are never examined.
        /// </summary>
        private bool CompareAtts(IEnumerable<XAttribute> a, IEnumerable<XAttribute> b)
        {

            var atsa = a.ToArray();
            var atsb = b.ToArray();
            // Rejecting a longer a first guarantees that every index taken from atsa is also valid
            // in atsb.
            if (atsa.Length > atsb.Length) return false;

            foreach (var at in atsa)
            {
                var name = at.Name.LocalName;

                // Attributes named in this list are never compared, so changes to them never make
                // two nodes differ.
                if (!name.Equals(ATT_GUID_CASE_IGNORED, StringComparison.OrdinalIgnoreCase)
                    && !name.Equals("UniqueId")
                    && !name.Equals("lm")
                    && !name.Equals("wt")
                    && !name.Equals("type")
                    && !name.Equals("assembly")
                    && !name.Equals("IsSavingQueryResult")
                    && !name.Equals("IsPerWidgetDocument")
                    && !name.Equals("IsAutoUpdateEnabled")
                    && !name.Equals("ScopeBinding")
                    && !name.Equals("WidgetType")
                    && at.Value != atsb[Array.IndexOf(atsa, at)].Value)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Recursive structural equality: two nulls are equal, one null is not, and children are
        /// compared pairwise in document order.
        /// </summary>
        private bool CompareNodes(XElement a, XElement b)
        {
            if (a == null && b == null) return true;
            if (a == null || b == null) return false;

            // Workaround to resolve the tricky quert infos stored at several places
            // Ignoring cheks is okay because by folder selection the queryinfo can be only changed
            if (a.Name.LocalName.Equals("Iobject") &&
                a.Attribute("type").Value.Equals("LanveRel.IntelliAppServices.Query.QueryInfo"))
            {
                return true;
            }

            // Comparison attributes
            if (!CompareAtts(a.Attributes(), b.Attributes())) return false;

            // Comparison nodes
            var nda = a.Elements().ToArray();
            var ndb = b.Elements().ToArray();
            if (nda.Length != ndb.Length) return false;
            // A leaf without attributes is compared by its text; an element with attributes but no
            // children is judged by its attributes alone, so its text is not compared.
            if (!a.HasElements && !a.HasAttributes)
            {
                return (a.Value == b.Value);
            }

            for (var i = 0; i < nda.Length; i++)
            {
                if (!CompareNodes(nda[i], ndb[i])) return false;
            }

            return true;
        }

        /// <summary>
        /// Sequence form of the comparison: the counts must match, then each pair at the same index
        /// must match.
        /// </summary>
        private bool CompareNodes(IEnumerable<XElement> a,
          IEnumerable<XElement> b)
        {
            var nda = a.ToArray();
            var ndb = b.ToArray();

            if (nda.Length != ndb.Length) return false;

            for (var i = 0; i < nda.Length; i++)
            {
                if (!CompareNodes(nda[i], ndb[i])) return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the first "Iobject" child whose type attribute names WidgetData, or null if
        /// there is none.
        /// </summary>
        private XElement GetWidgetData(XElement widgetxml)
        {
            return widgetxml.Elements("Iobject").Where(lmnt => lmnt.GetAttString("type") == "LanveRel.IntelliAppServices.Data.WidgetData").FirstOrDefault();
        }

        /// <summary>
        /// Tries to update the modified dashboard xml by the owner widget xml.
        /// If some widgets are not suitable for this approache then its ids a returned in <paramref name="looseHistory"/>.
        /// </summary>
        /// <param name="originalxml">should be the history matching widget xml or null if none exists</param>
        /// <param name="existingxml">should be the current dashboard xml in the server</param>
        /// <param name="xml">should be the dashboard xml sent by the widget owner</param>
        /// <param name="looseHistory">lists all widgets which can not tracked with this approache</param>
        /// <returns>dashboard xml with updated owner widget variations or null if nothing could be updated</returns>
        private string TryApplyOwnerWidgetChanges(string originalxml, string existingxml, XElement xml, out IList<string> looseHistory)
        {
            // looseHistory is assigned before any early return, so callers always get a list,
            // empty when no history exists.
            looseHistory = new List<string>();

            // no stored history present => nothing can be updated
            if (originalxml == null) return null;

            // The stored original and the current server XML are parsed into separate trees, so
            // the server copy swapped in later comes from its own tree.
            var original = XElement.Parse(originalxml);
            var existing = XElement.Parse(existingxml);
            var wasChanged = false;

            // index all old widgets and wirelist
            var lastwids = existing.Element("Pages").Element("Sheet").Element("Elements");
            // Widgets are keyed by their "did" attribute; two widgets with the same did make
            // ToDictionary throw, and the request then ends in the error response.
            var lastdic = lastwids.Elements().ToDictionary(e => e.GetAttString("did"));

            // index all original widgets and wirelist
            var basewids = original.Element("Pages").Element("Sheet").Element("Elements");
            var basedic = basewids.Elements().ToDictionary(e => e.GetAttString("did"));

            var allupdates = xml.Element("Pages").Element("Sheet").Element("Elements").Elements();

            // iterate all updated widgets
            foreach (var widg in allupdates.ToArray())
            {
                var wid = widg.GetAttString("did");

                // is new widget 
                XElement came, base2;
                // A widget missing from either the server copy or the recorded original has no
                // three-way base, so its id goes to looseHistory and the upload's version stays.
                if (!lastdic.TryGetValue(wid, out came) || !basedic.TryGetValue(wid, out base2))
                {
                    looseHistory.Add(wid);
                    continue;
                }

                // is not related to owner
                if (came.GetAttString("wt") == widg.GetAttString("wt"))
                    continue;

                // is modified by tenant
                if (!CompareNodes(widg, base2))
                {
                    looseHistory.Add(wid);
                    continue;
                }

                // => update widget from owner to server
                widg.ReplaceWith(came);

                // Only a real swap counts as a change; if no widget was swapped the method returns
                // null and the caller keeps the uploaded XML whole.
                wasChanged = true;
            }

            // no change
            if (!wasChanged) return null;

            // combine owner widgets with query nodes from tenant
            return xml.ToString();
        }

        /// <summary>
        /// Every failure inside the try block is turned into a JSON error body rather than an HTTP
        /// error status; the success JSON is written only after every PSMX has been processed.
        /// </summary>
        public void ProcessRequest(HttpContext context)
        {
            var impdashs = new List<ISharedObjectModel>();
            ISharedObjectModel psmxfolder = null;
            try
            {
                Check.Argument.IsNotNull(context, "context");
                // User and Password are read as root attributes; if either is missing, the null
                // access throws and the error JSON is returned.
                var req = XElement.Load(context.Request.InputStream);
                var user = req.Attribute("User").Value;
                var pass = req.Attribute("Password").Value;

                // Authenticate
                var result = MaestroServiceModel.ValidateUser(user, pass);
                var userid = Prism.Web.AppServices.AppControllers.User.TryGetByName(user);
                // Both failure cases return early with isUnknownError false, before any data
                // sources, images or dashboards are touched.
                if (!result.IsValid || !result.CanUpload)
                {
                    dynamic r = newd.Activate().result();
                    r.isError = true;
                    r.isUnknownError = false;
                    if (!result.IsValid)
                    {
                        r.message = string.Format("User '{0}' an unrecognized user.", user);
                    }
                    else
                    {
                        r.message = string.Format("User '{0}' does not have upload rights.", user);
                    }

                    string json = ((dobject)r).ToJson();
                    context.Response.Write(json);
                    return;
                }

                // Import datasources first if there are any
                TryImportDatasources(req.Element("PublishRequest.Datasoruces"));

                // Import images
                XElement imagingXml = null;
                // Each image child gives a file extension from "Type", a file name from "Hash" and
                // base64 content from its text.
                if ((imagingXml = req.Element("PublishRequest.Images")) != null)
                {
                    var imgs = imagingXml.Elements().Select(imgxml => new
                    {
                        extension = imgxml.GetAttString("Type"),
                        hash = imgxml.GetAttString("Hash"),
                        data = imgxml.Value
                    });

                    var imgpath = string.Empty;
                    var imgsFolderPath = HttpRuntime.AppDomainAppPath;
                    // Example: an app path of "C:\site" becomes "C:\site\Resources\Images".
                    if (!imgsFolderPath.EndsWith("\\")) imgsFolderPath += "\\";
                    imgsFolderPath += "Resources\\Images";
                    try
                    {
                        if (!System.IO.Directory.Exists(imgsFolderPath))
                        {
                            System.IO.Directory.CreateDirectory(imgsFolderPath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Fatal("Failed to create image directory", ex);
                        throw new IOException("Failed to create image resources directory", ex);
                    }

                    // The resolved folder root, ending in a backslash, is the prefix every image
                    // path must keep after normalisation.
                    var imgsFolderRoot = Path.GetFullPath(imgsFolderPath);
                    if (!imgsFolderRoot.EndsWith("\\")) imgsFolderRoot += "\\";

                    foreach (var img in imgs)
                    {
                        imgpath = imgsFolderPath + '\\' + img.hash + '.' + img.extension;
                        try
                        {
                            // Example: hash "ab12" with Type "png" resolves to
                            // "...\Resources\Images\ab12.png"; a name whose normalised path leaves
                            // the folder is rejected here.
                            imgpath = Path.GetFullPath(imgpath);
                            if (!imgpath.StartsWith(imgsFolderRoot, StringComparison.OrdinalIgnoreCase))
                            {
                                throw new IOException("Image path is outside the image resources directory");
                            }

                            // A file that already exists under that hash name is left untouched
                            // and not rewritten.
                            if (!File.Exists(imgpath))
                            {
                                const int bsize = 4096;
                                using (var from = new MemoryStream(Convert.FromBase64String(img.data)))
                                using (var to = new FileStream(imgpath, FileMode.Create, FileAccess.Write, FileShare.None))
                                {
                                    from.CopyTo(to, bsize);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one image is logged and the loop moves on, so one bad
                            // entry does not stop the others or the PSMX import.
                            Logger.Fatal("Failed to write image file", ex);
                        }
                    }
                }

                // Import PSMXs
                foreach (var psmxxml in req.Elements("PublishRequest.PSMXS").Elements("PSMX"))
                {
                    // Title, ID, Folder and ConflictMode attributes are required; a missing one
                    // throws and ends the whole request.
                    var title = psmxxml.Attribute("Title").Value;
                    var sid = psmxxml.Attribute("ID").Value;
                    var folder = psmxxml.Attribute("Folder").Value;
                    var mode = psmxxml.Attribute("ConflictMode").Value;
                    var pdoc = psmxxml.Element("PrismDocument");
                    var psmx = pdoc.ToString(SaveOptions.DisableFormatting);

                    // query if selected disable is present
                    psmxfolder = SharedObjects.GetTags(userid.id).FirstOrDefault(f => f.title.Equals(folder, StringComparison.OrdinalIgnoreCase));
                    // Folder titles are matched without regard to case; the folder found or
                    // created last is the one reported as folderID in the response.
                    if (psmxfolder == null)
                    {
                        psmxfolder = SharedObjects.CreateTag(userid.id, folder, new string[0]);
                    }

                    // query if there is an existing document within the selected folder
                    var d = SharedObjects.GetSharedObjectsByTagId(userid.id, psmxfolder.id, "dashboard", 0, int.MaxValue, null).FirstOrDefault(dsb =>
                                         dsb.title.Equals(title, StringComparison.OrdinalIgnoreCase));

                    // create new dashboard if there is currently none stored
                    if (d == null)
                    {
                        // A new dashboard records the uploaded XML as its history original so that
                        // a later publish has a base to compare against.
                        d = SharedObjects.CreateDashboard(userid.id, psmxfolder, sid, title, psmx);
                        History.SetOriginalDashboard(d.id, psmx);
                    }
                    else
                    {
                        // finally apply against existing dash
                        if (mode == "Override")
                        {
                            // psmx was serialized before TryApplyOwnerWidgetChanges edits pdoc in
                            // place, so it still holds the upload exactly as received.
                            var updatedxml1 = psmx; // in case no node updates were made, stay with the current state
                            IList<string> looseHistory;
                            // The recorded original, the current server XML and the uploaded tree
                            // feed the three-way merge; a null result falls back to the raw
                            // upload.
                            var updatedxml2 = TryApplyOwnerWidgetChanges(History.GetOriginalDashboard(d.id), SharedObjects.GetDashboard(userid.id, d.id, false).psmx, pdoc, out looseHistory)
                                ?? updatedxml1;

                            // try store updated
                            d = SharedObjects.ResetDashboardPsmx(userid.id, psmxfolder.id, d.id, updatedxml2);
                            // The new history original is the upload itself, not the merged
                            // result, and history is then dropped for widgets that could not be
                            // tracked.
                            History.SetOriginalDashboard(d.id, psmx);
                            History.DeleteWidgetsHistory(userid.id, d.id, looseHistory);
                        }
                    }

                    // A dashboard that already exists under a mode other than "Override" is left
                    // unchanged but is still listed in the response.
                    if (d != null)
                    {
                        impdashs.Add(d);
                    }
                }
            }
            catch (Exception ex)
            {
                // Known exceptions report only their message; unknown ones also report the
                // exception type and, when it differs, the innermost exception's message and type.
                Logger.Fatal("Could not execute BeginProcessRequest", ex);
                dynamic r = newd.Activate().result();
                r.isError = true;
                r.message = LanveRel.InformationSourceManager.Abacus.ExceptionTools.GetMessage(ex);
                if (LanveRel.InformationSourceManager.Abacus.ExceptionTools.IsKnownException(ex))
                {
                    r.isUnknownError = false;
                }
                else
                {
                    r.isUnknownError = true;
                    r.unknownError = ex.Message;
                    r.unknownErrorType = ex.GetType().Name;
                    var baseEx = ex.GetBaseException();
                    if (baseEx != null && ex != baseEx)
                    {
                        r.unknownErrorBase = baseEx.Message;
                        r.unknownErrorBaseType = baseEx.GetType().Name;
                    }
                }

                string json = ((dobject)r).ToJson();
                context.Response.Write(json);
                return;
            }

            // Reached only when nothing threw; the flags and messages match those of the error
            // bodies above.
            dynamic search = newd.Activate().result();
            search.isError = false;
            search.message = "Upload completed successfully.";
            // psmxfolder stays null when the request held no PSMX entries, and folderID is then
            // left out.
            if (psmxfolder != null)
            {
                search.folderID = psmxfolder.id;
            }

            // Titles and ids are emitted as two parallel arrays in import order, empty when no
            // dashboard was imported.
            if (impdashs != null)
            {
                search.dashboardsTitles = impdashs.Select(d => d.title.ToString()).ToArray();
                search.dashboardsIDs = impdashs.Select(d => d.id.ToString()).ToArray();
            }
            string results = ((dobject)search).ToJson();
            context.Response.Write(results);
        }
    }
}
