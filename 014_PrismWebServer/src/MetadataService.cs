/*
 * Exposes datasource management and metadata lookup as a web service. Calls gated by CheckAdmin
 * add an Abacus cloud datasource after pinging its address, move a datasource to a new server
 * after a test connection, or remove its parent information source. Calls gated by CheckLoggedIn
 * share one path: resolve the datasource by id or title through ValidateDatasource, parse optional
 * level and type strings into nullable enums, then pass the search to DynamicDatasourceSearch and
 * stream the result out. Failures are reported through Return with an HTTP status, followed by
 * returning null or nothing.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Linq;
using System.Web.Hosting;
using System.Dynamic;
using System.ServiceModel;
using System.Collections.Generic;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;

using Prism.Service;
using Prism.Web.AppServices;
using ValvaRo;
// (namespace Prism.Runtime.Base.Sessions is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Sessions;
// (namespace Prism.Runtime.Base.Users is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Users;
using Prism.PAS;
using RenneTia.Shared.WCF;
using RenneTia.Shared.Interfaces;
// (namespace Prism.Libraries.GenericPages.TagLib.Properties is declared nowhere and nothing from it is used) using Prism.Libraries.GenericPages.TagLib.Properties;
// (namespace Prism.Runtime.Base.Elements is declared nowhere and nothing from it is used) using Prism.Runtime.Base.Elements;
using System.Xml.Linq;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Data;
// (namespace LanveRel.IntelliAppServices.Datasources is declared nowhere and nothing from it is used) using LanveRel.IntelliAppServices.Datasources;
// (namespace LanveRel.IntelliAppServices.Services is declared nowhere and nothing from it is used) using LanveRel.IntelliAppServices.Services;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.DynamicUal;
// (namespace Prism.Libraries.QuestionComposition.Visualization.Elements.Visualization is declared nowhere and nothing from it is used) using Prism.Libraries.QuestionComposition.Visualization.Elements.Visualization;
using System.Security.Principal;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Commands;
// (namespace LanveRel.InformationSourceManager.Abacus.Resources is declared nowhere and nothing from it is used) using LanveRel.InformationSourceManager.Abacus.Resources;
using Newtonsoft.Json.Linq;
// (namespace LanveRel.InformationSourceManager.ISProject is declared nowhere and nothing from it is used) using LanveRel.InformationSourceManager.ISProject;
using Prism.Web.AppServices.Http;
// (namespace LanveRel.IntelliAppServices.Datasources.Sql is declared nowhere and nothing from it is used) using LanveRel.IntelliAppServices.Datasources.Sql;
using Prism.Libraries.QuestionComposition.UalClient;
// (namespace LanveRel.InformationSourceManager.Visualization.Dimensions is declared nowhere and nothing from it is used) using LanveRel.InformationSourceManager.Visualization.Dimensions;
// (namespace Prism.Libraries.QuestionComposition.Visualization.Dimensions is declared nowhere and nothing from it is used) using Prism.Libraries.QuestionComposition.Visualization.Dimensions;
using Prism.Runtime.Base;
// (namespace Prism.Web.Server.Datasource.ServiceProxy is declared nowhere and nothing from it is used) using Prism.Web.Server.Datasource.ServiceProxy;
// (namespace Prism.RBAC.PAS is declared nowhere and nothing from it is used) using Prism.RBAC.PAS;
using Prism.Web.AppServices.Http.Security;

namespace Prism.Web.Server
{
    /// <summary>
    /// A single service object serves every request concurrently, so any instance field would be
    /// shared across threads. The methods below keep all per-request state in locals.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class MetadataService : ServiceBase, IMetadataService
    {
        #region supporting
        /// <summary>
        /// Parses case-insensitively and returns null for a null, empty or unrecognised string,
        /// which downstream searches treat as no level filter. Enum.TryParse also accepts numeric
        /// text, so "7" succeeds even if no member has that value.
        /// </summary>
        private leveltypes? GetLevel(string level)
        {
            leveltypes? oLevel = null;
            leveltypes value;
            if (!String.IsNullOrEmpty(level) && Enum.TryParse(level, true, out value))
            {
                oLevel = value;
            }
            return oLevel;
        }

        /// <summary>
        /// Same parsing rules as GetLevel: case-insensitive, null when empty or unrecognised, and
        /// numeric strings are accepted by Enum.TryParse.
        /// </summary>
        private DimensionType? GetDimensionType(string type)
        {
            DimensionType? oType = null;
            DimensionType value;
            if (!String.IsNullOrEmpty(type) && Enum.TryParse(type, true, out value))
            {
                oType = value;
            }
            return oType;
        }

        /// <summary>
        /// Tries the argument as an id first and only then, if a name is given, falls back to a
        /// case-insensitive title match. With duplicate titles the first datasource in the
        /// manager's list wins, and null means neither lookup matched.
        /// </summary>
        private DataSourceDocument ValidateDatasource(string dsdid, string dsname)
        {
            InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
            DataSourceDocument dsdoc = manager.GetDataSource(dsdid);

            if (dsdoc == null && !string.IsNullOrEmpty(dsname))
            {
                dsdoc = manager.Datasources.FirstOrDefault(d => d.Title.Equals(dsname, StringComparison.OrdinalIgnoreCase));
            }

            return dsdoc;
        }
        #endregion

        /// <summary>
        /// Needs both address and name in the JSON body; a missing one ends the call with a null
        /// result.
        /// </summary>
        public Stream AddDatasource(Stream input)
        {
            if (!CheckAdmin()) return null;

            object obj = StreamIn(input);
            string address = CheckArgumentString(obj, "address");
            if (address == null)
            {
                return null;
            }

            string name = CheckArgumentString(obj, "name");
            if (name == null)
            {
                return null;
            }

            InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();
            // check exists first
            DataSourceDocument dsdoc = null;
            // Treats a datasource as a duplicate when its server and its Abacus cloud name both
            // match, ignoring case. IsAbacus is tested before AbacusData is read, so non-Abacus
            // datasources are skipped without touching their Abacus data.
            var exists = manager.Datasources.FirstOrDefault(d => d.Parent.Server.Equals(address, StringComparison.OrdinalIgnoreCase) && d.IsAbacus && d.AbacusData.Cloud.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (exists != null)
            {
                // The status is BadRequest, yet the existing datasource is still streamed back so
                // the caller can see what already occupies that address and name.
                Return(HttpStatusCode.BadRequest, string.Format(MetadataServiceResources.Error_DatasourceExists, address, name));
                return StreamOut(DynamicUalFactory.CreateDynamic(exists));
            }

            Cloud currentCloud = null;
            try
            {
                // The client is used only to check reachability and is disposed before the
                // datasource is created. A false ping ends the call with BadRequest before
                // GetCloud is tried.
                using (var client = RenneTiaClient<IRenneTiaService>.CreateClient(address))
                {
                    if (client.Ping(true) == false)
                    {
                        Return(HttpStatusCode.BadRequest, string.Format(MetadataServiceResources.Error_ConnectionFailed, address));
                        return null;
                    }
                    //if we managed to Find the Cloud then it's time to create the datasource
                    currentCloud = LanveRel.InformationSourceManager.Abacus.Service.GetCloud(address, null, null, name);
                }
            }
            catch (CloudNotFoundException)
            {
                Return(HttpStatusCode.BadRequest, string.Format(MetadataServiceResources.Error_DatasourceNotFound, address, name));
                return null;
            }
            catch (EndpointNotFoundException)
            {
                // An unreachable endpoint gets the same connection-failed message as a failed
                // ping, so callers see one error for both cases.
                Return(HttpStatusCode.BadRequest, string.Format(MetadataServiceResources.Error_ConnectionFailed, address));
                return null;
            }
            catch (Exception ex)
            {
                // Any other failure passes its exception message straight to the caller with
                // BadRequest.
                Return(HttpStatusCode.BadRequest, ex.Message);
                return null;
            }

            // add new datasource
            AddInformationSourceCommand cmd = (AddInformationSourceCommand)InformationSourceManagerDocument.GetManager().CreateCommand("AddInformationSource");
            // The new information source is built from the default view of the cloud found above.
            cmd.Execute(currentCloud.DefaultView);

            // Success requires the command to yield a document holding at least one datasource.
            // The first of them is assigned to dsdoc inside the condition and returned.
            if (cmd.InformationSourceDocument == null || (dsdoc = cmd.InformationSourceDocument.Datasources.FirstOrDefault()) == null)
            {
                Return(HttpStatusCode.InternalServerError, string.Format(MetadataServiceResources.Error_DatasourceFailedToBeAdded, address, name));
                return null;
            }

            return StreamOut(DynamicUalFactory.CreateDynamic(dsdoc));
        }

        /// <summary>
        /// Only the server address can change here. An absent or empty address skips the update and
        /// still answers OK.
        /// </summary>
        public void UpdateDatasource(Stream input)
        {
            if (!CheckAdmin()) return;

            object obj = StreamIn(input);
            string dsdid = CheckArgumentString(obj, "dsdid");
            if (dsdid == null) return;

            DataSourceDocument dsdoc = DynamicDatasourceSearch.GetDatasourceDocument(dsdid);
            if (dsdoc == null)
            {
                Return(HttpStatusCode.NotFound, string.Format("the datasource, {0}, was not found", dsdid));
                return;
            }

            string address = dobject.GetString(obj, "address");
            if (!string.IsNullOrEmpty(address))
            {
                try
                {
                    // The connection is opened only as a probe, using the new address with the
                    // stored provider, database and login, and is disposed right away.
                    using (var db = DatabaseManager.GetDatabaseOld(dsdoc.Parent.Provider, address, dsdoc.Parent.Database, dsdoc.Parent.LoginData.User, dsdoc.Parent.LoginData.Password))
                    {
                        db.OpenConnection();
                    }

                    // The address is stored only after the probe succeeds, so an unreachable
                    // server leaves the saved configuration unchanged and the caller receives
                    // BadRequest.
                    dsdoc.Parent.Server = address;
                    LocalManagerService.SaveDatasource(dsdoc);
                }
                catch (Exception ex)
                {
                    Return(HttpStatusCode.BadRequest, ex.Message);
                    return;
                }
            }

            Return(HttpStatusCode.OK);
        }

        /// <summary>
        /// An empty id is rejected with BadRequest before any lookup, and an unknown id yields
        /// NotFound.
        /// </summary>
        public void DeleteDatasource(string dsdid)
        {
            if (!CheckAdmin()) return;

            if (string.IsNullOrEmpty(dsdid))
            {
                Return(HttpStatusCode.BadRequest, String.Format(CommonResources.Error_ArgumentMissing, "dsdid"));
                return;
            }

            DataSourceDocument dsdoc = DynamicDatasourceSearch.GetDatasourceDocument(dsdid);
            if (dsdoc == null)
            {
                Return(HttpStatusCode.NotFound, string.Format(CommonResources.Error_NotFound, "datasource"));
                return;
            }

            // Removes the datasource's parent information source, not just the datasource document
            // itself.
            LocalManagerService.Remove(dsdoc.Parent);

            Return(HttpStatusCode.OK);
        }

        public Stream GetDatasource(string name)
        {
            // A new DatasourceService is created for each call and its result is returned
            // unchanged.
            return new DatasourceService().GetDatasource(name);
        }

        public Stream GetDatasources(string prefix, string sortby)
        {
            return new DatasourceService().GetDatasources(prefix, sortby);
        }

        /// <summary>
        /// dsdid is passed as both id and title, so callers may name the datasource either way. An
        /// unparseable level becomes null rather than an error.
        /// </summary>
        public Stream GetDimension(string dsdid, string name, string level)
        {
            if (!CheckLoggedIn()) return null;
            DataSourceDocument dsdoc = ValidateDatasource(dsdid, dsdid);
            if (dsdoc == null)
            {
                Return(HttpStatusCode.NotFound, String.Format(CommonResources.Error_NotFound, "datasource"));
                return null;
            }
            leveltypes? oLevel = GetLevel(level);

            dynamic result = DynamicDatasourceSearch.GetDimension(dsdoc, name, oLevel);
            // A null search result is streamed out as null instead of being cast.
            dobject output = result == null ? null : (dobject)result;
            return StreamOut(output);
        }

        public Stream GetDimensions(string dsdid, string titleprefix, string type, string level, string sortby, int offset, int count, string withMerged)
        {
            if (!CheckLoggedIn()) return null;
            DataSourceDocument dsdoc = ValidateDatasource(dsdid, dsdid);
            if (dsdoc == null)
            {
                Return(HttpStatusCode.NotFound, String.Format(CommonResources.Error_NotFound, "datasource"));
                return null;
            }

            DimensionType? dimType = GetDimensionType(type);
            leveltypes? oLevel = GetLevel(level);
            // A null or empty withMerged counts as true, as does "1". Any other text, such as "0"
            // or "true", counts as false.
            bool oWithMerged = string.IsNullOrEmpty(withMerged) || withMerged == "1";
            // The sortby text goes through ParseOrThis, called on the enum's default value.
            var dims = DynamicDatasourceSearch.FindDimensions(dsdoc, titleprefix, dimType, oLevel, default(Prism.Libraries.QuestionComposition.Data.DynamicUal.sortby).ParseOrThis(sortby), offset, count, oWithMerged);
            return StreamOut(dims);
        }

        public Stream GetAggregations(string dsdid, string titleprefix, string type, string sortby, int offset, int count, string withMerged)
        {
            if (!CheckLoggedIn()) return null;
            DataSourceDocument dsdoc = ValidateDatasource(dsdid, dsdid);
            if (dsdoc == null)
            {
                Return(HttpStatusCode.NotFound, String.Format(CommonResources.Error_NotFound, "datasource"));
                return null;
            }

            DimensionType? dimType = GetDimensionType(type);
            bool oWithMerged = string.IsNullOrEmpty(withMerged) || withMerged == "1";
            // Measures are searched with no level filter; only title prefix, type, sort and paging
            // apply.
            var measures = DynamicDatasourceSearch.FindMeasures(dsdoc, titleprefix, dimType, null, default(Prism.Libraries.QuestionComposition.Data.DynamicUal.sortby).ParseOrThis(sortby), offset, count, oWithMerged);
            return StreamOut(measures);
        }

        public Stream GetMetadata(string dsdid, string titleprefix, string type, string level, string sortby, int offset, int count, string withMerged)
        {
            if (!CheckLoggedIn()) return null;
            DataSourceDocument dsdoc = ValidateDatasource(dsdid, dsdid);
            if (dsdoc == null)
            {
                Return(HttpStatusCode.NotFound, String.Format(CommonResources.Error_NotFound, "datasource"));
                return null;
            }

            DimensionType? dimType = GetDimensionType(type);
            leveltypes? oLevel = GetLevel(level);
            bool oWithMerged = string.IsNullOrEmpty(withMerged) || withMerged == "1";
            // Find takes the same filters as GetDimensions, including level, but searches the
            // combined metadata rather than dimensions alone.
            var metadata = DynamicDatasourceSearch.Find(dsdoc, titleprefix, dimType, oLevel, default(Prism.Libraries.QuestionComposition.Data.DynamicUal.sortby).ParseOrThis(sortby), offset, count, oWithMerged);
            return StreamOut(metadata);
        }
    }
}
