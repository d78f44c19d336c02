/*
 * Builds identifier strings for information sources, data sources, and Abacus views and clouds.
 * For ordinary providers it joins Hash_old of the uppercased database and server (plus the table
 * name, for data sources) with the uppercased provider, separated by '_'. For Abacus, the cloud's
 * Version picks the format. Below DatasourceUniqueNameChangeVersion the parts are simply
 * concatenated. Below StringTools.MinVersionHexPhysicalNames they are joined with '_' after
 * ToCharactersOnlyKeepLength. From that version on, GetPhysicalName is used and
 * CloudToDatasourceIdTypes decides which parts are included.
 */
using System;

using Prism.Runtime.Base.Tools;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Runtime.Base.Exceptions;


namespace LanveRel.InformationSourceManager
{
    public static class ISMNames
    {
        /// <summary>
        /// Clouds at this version or above use the separated formats. The information-source
        /// overload only switches to the cloud-based name from this version on.
        /// </summary>
        private static Version DatasourceUniqueNameChangeVersion = new Version(1, 1);

        /// <summary>
        /// Gets an unique name
        /// </summary>
        public static string GetUniqueName(string provider, string server, string database)
        {
            // Nulls become empty strings before ToUpper is called. Example: (null, "srv", "db")
            // gives Hash_old("DB") + "_" + Hash_old("SRV") + "_".
            database = (database == null) ? string.Empty : database;
            server = (server == null) ? string.Empty : server;
            provider = (provider == null) ? string.Empty : provider;

            return database.ToUpper().Hash_old() + '_' + server.ToUpper().Hash_old() + '_' + provider.ToUpper();
        }

        public static string GetUniqueName(InformationSourceDocument isdoc)
        {
            PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");

            if (ProvidersService.IsAbacusProvider(isdoc))
            {
                // Reads the cloud of the first data source in title order, so an Abacus
                // information source needs at least one child here. Older clouds fall through to
                // the provider/server/database name.
                var cloud = isdoc.Datasources[0].AbacusData.Cloud;

                if (cloud.Version >= DatasourceUniqueNameChangeVersion)
                {
                    return ISMNames.GetUniqueName(cloud);
                }
            }

            return ISMNames.GetUniqueName(isdoc.Provider, isdoc.Server, isdoc.Database);
        }

        public static string GetUniqueName(DataSourceDocument dsdoc)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");

            // Abacus data sources go to the overload that matches AbacusData's type.
            if (dsdoc.IsAbacus)
                return GetUniqueName(dsdoc.AbacusData);

            // The table name comes first, which separates data sources that share a database and
            // server. The provider is taken from the parent information source.
            return dsdoc.DataSource.TableSchema.TableName.ToUpper().Hash_old() + '_' + dsdoc.Database.ToUpper().Hash_old() + '_' +
                dsdoc.Server.ToUpper().Hash_old() + '_' + dsdoc.Parent.Provider.ToUpper();
        }

        public static string GetUniqueName(this View view)
        {
            PrismNullArgumentException.VerifyNotNull(view, "view");

            // The oldest format concatenates view, cloud, server and provider with no separator.
            if (view.Cloud.Version < ISMNames.DatasourceUniqueNameChangeVersion)
                return view.Name.ToUpper().ToCharactersOnlyKeepLength() + view.Cloud.Name.ToUpper().ToCharactersOnlyKeepLength() +
                    view.Cloud.ConnectivityProperties.Server.ToUpper().ToCharactersOnlyKeepLength() + view.Cloud.ConnectivityProperties.Provider.ToUpper();

            if (view.Cloud.Version < StringTools.MinVersionHexPhysicalNames)
            {
                return view.Name.ToUpper().ToCharactersOnlyKeepLength() + '_' + view.Cloud.Name.ToUpper().ToCharactersOnlyKeepLength() + '_' +
                    view.Cloud.ConnectivityProperties.Server.ToUpper().ToCharactersOnlyKeepLength() + '_' + view.Cloud.ConnectivityProperties.Provider.ToUpper();
            }

            // View_Cloud_Server_Provider uses all four parts, View_Cloud_Provider drops the
            // server, and View_Cloud keeps only the view and cloud names. Any other value throws
            // NotImplementedException.
            switch (view.Cloud.CloudToDatasourceIdTypes)
            {
                case CloudToDatasourceIdTypes.View_Cloud_Server_Provider:
                    return view.Name.ToUpper().GetPhysicalName() + '_' + view.Cloud.Name.ToUpper().GetPhysicalName() + '_' +
                        view.Cloud.ConnectivityProperties.Server.ToUpper().GetPhysicalName() + '_' + view.Cloud.ConnectivityProperties.Provider.ToUpper();

                case CloudToDatasourceIdTypes.View_Cloud_Provider:
                    return view.Name.ToUpper().GetPhysicalName() + '_' + view.Cloud.Name.ToUpper().GetPhysicalName() + '_' + view.Cloud.ConnectivityProperties.Provider.ToUpper();

                case CloudToDatasourceIdTypes.View_Cloud:
                    return view.Name.ToUpper().GetPhysicalName() + '_' + view.Cloud.Name.ToUpper().GetPhysicalName();
            }

            throw new NotImplementedException();
        }

        public static string GetUniqueName(Cloud cloud)
        {
            PrismNullArgumentException.VerifyNotNull(cloud, "cloud");

            // Follows the same version steps as the View overload, without the view name.
            if (cloud.Version < ISMNames.DatasourceUniqueNameChangeVersion)
                return cloud.Name.ToUpper().ToCharactersOnlyKeepLength() + cloud.ConnectivityProperties.Server.ToUpper().ToCharactersOnlyKeepLength() +
                    cloud.ConnectivityProperties.Provider.ToUpper();

            if (cloud.Version < StringTools.MinVersionHexPhysicalNames)
            {
                return cloud.Name.ToUpper().ToCharactersOnlyKeepLength() + '_' + cloud.ConnectivityProperties.Server.ToUpper().ToCharactersOnlyKeepLength() + '_' +
                    cloud.ConnectivityProperties.Provider.ToUpper();
            }

            // Example: with View_Cloud, the result is just the physical name of the uppercased
            // cloud name.
            switch (cloud.CloudToDatasourceIdTypes)
            {
                case CloudToDatasourceIdTypes.View_Cloud_Server_Provider:
                    return cloud.Name.ToUpper().GetPhysicalName() + '_' + cloud.ConnectivityProperties.Server.ToUpper().GetPhysicalName() + '_' +
                        cloud.ConnectivityProperties.Provider.ToUpper();

                case CloudToDatasourceIdTypes.View_Cloud_Provider:
                    return cloud.Name.ToUpper().GetPhysicalName() + '_' + cloud.ConnectivityProperties.Provider.ToUpper();

                case CloudToDatasourceIdTypes.View_Cloud:
                    return cloud.Name.ToUpper().GetPhysicalName();
            }

            throw new NotImplementedException();
        }

        #region Private methods

        private static string ReplaceSlash(string s)
        {
            if (s == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("s");

            if (s.IndexOf('\\') > 0)
                s = s.Replace(@"\", @"\\");

            return s;
        }

        #endregion
    }
}
