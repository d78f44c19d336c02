/*
 * Fetches the current user's data context for an Abacus data source from a remote service and
 * flattens it into member references.
 */
using System.Collections.Generic;
using System.Linq;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.WCF;
using RenneTia.Shared.DataContext;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Abacus;

namespace LanveRel.InformationSharing
{
    public class DesktopUserContextProvider : IUserContextProvider
    {
        public DesktopUserContextProvider()
        {

        }

        public MemRef[] GetContext(DataSourceDocument dsd)
        {
            // Null signals a missing or non-Abacus source, while a null context from the service
            // yields an empty array.
            if (dsd == null || !dsd.IsAbacus) { return null; }

            var result = new List<MemRef>();

            using (var client = Service.CreateClient<IRenneTiaService>(dsd))
            {
                // The context is looked up by the source's cloud ID and the licence email; the
                // client is disposed when the using block ends.
                UserContext context = client.Service.GetDataContext(dsd.AbacusData.Cloud.ID, OxygenLicense.Instance.Info.Email);
                if (context != null)
                {
                    foreach (var dimensionContext in context.DimensionsContext)
                    {
                        // One DimRef per dimension, with a null second argument, is shared by
                        // every MemRef built from that dimension's members.
                        DimRef dim = new DimRef(dimensionContext.DimensionName, null);
                        foreach (var memberContext in dimensionContext.Members)
                        {
                            result.Add(new MemRef(dim, memberContext));
                        }
                    }
                }
            }

            return result.ToArray();
        }
    }
}
