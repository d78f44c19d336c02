/*
 * Decides whether a data source's connection needs updating and can be updated, and applies a
 * connection change. Source comparisons run against the parent information source document's
 * Database. UpdateConnection packs the connection settings into an InfosourceInfo and executes the
 * document's "UpdateConnectionInformation" command with it.
 */
using System;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Commands;
using Prism.Runtime.AES.Host;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Databases;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSourceWizard.Handlers
{
    class ConnectionWizardHandler
    {
        /// <summary>
        /// A null document counts as a different source. Otherwise newSource is compared with
        /// isd.Database, ignoring case, and newSource must be non-null.
        /// </summary>
        public static bool DifferentSourceFromConnection( string newSource, InformationSourceDocument isd )
        {
            if ( isd == null )
            {
                return true;
            }

            // Compare the new and old sources.  If they are different
            // then return true
            else
            {
                return ( !newSource.Equals( isd.Database, StringComparison.InvariantCultureIgnoreCase ) );
            }
        }

        public static bool DifferentSourceFromConnection( string newSource, DataSourceDocument dsd )
        {
            if ( dsd == null )
            {
                return true;
            }

            // Delegates to the parent information source document. A null Parent also yields true
            // through the overload above.
            return DifferentSourceFromConnection( newSource, dsd.Parent );
        }

        /// <summary>
        /// Returns true only when the parent document has exactly one child. A null dsd gives
        /// false, and a non-null dsd must have a non-null Parent.
        /// </summary>
        public static bool IsSingleDataSource( DataSourceDocument dsd )
        {
            // If the DSD is null, return false
            if ( dsd == null )
            {
                return false;
            }

            // Get the parent, and return whether the children
            // count is one (for this call, at least)
            return ( ( dsd.Parent ).Children.Count == 1 );
        }

        public static bool ConnectionUpdateNeeded( string newSource, DataSourceDocument dsd )
        {
            return ( DifferentSourceFromConnection( newSource, dsd ) );
        }

        public static bool ConnectionCanBeUpdated( DataSourceDocument dsd )
        {
            // At the moment, all we need to check is if it's a single
            // data source
            return ( IsSingleDataSource( dsd ) );
        }

        /// <summary>
        /// isd must be non-null and must return an UpdateConnectionInformationCommand from
        /// CreateCommand, because the result of the "as" cast is used without a check.
        /// </summary>
        public static void UpdateConnection( InformationSourceDocument isd, Environment _env, string provider,
                                             string server, string database, string caption, string user, string password,
                                             bool useWinAuthentication, MetaDataDeclaration dataDeclaration, ConnectionProperties connectionProperties )
        {
            bool isUsingDirectConnection = false;
            string serviceId = string.Empty;
            // These defaults (no direct connection, empty service id, port -1) are used when
            // connectionProperties is null or does not implement IDatabaseConnectionProperties.
            int port = -1;

            IDatabaseConnectionProperties fdParams;

            if (connectionProperties is IDatabaseConnectionProperties)
            {
                fdParams = connectionProperties as IDatabaseConnectionProperties;
                isUsingDirectConnection = fdParams.IsUsingDirectConnection;
                serviceId = fdParams.ServiceId;
                port = fdParams.Port;
            }
            
            InfosourceInfo loSourceInfo;
            loSourceInfo = new InfosourceInfo( provider, server, database, caption, user, password, useWinAuthentication, dataDeclaration, 
                isUsingDirectConnection,
                serviceId,
                port );

            // The original connectionProperties object is also attached to the info, so the
            // command receives both the extracted values and the full object.
            loSourceInfo.ConnectionProperties = connectionProperties;

            // Let's sync the ISD with the data as well
            UpdateConnectionInformationCommand loCommandUpdate;
            loCommandUpdate = ( isd.CreateCommand( "UpdateConnectionInformation" ) ) as UpdateConnectionInformationCommand;
            loCommandUpdate.Env = _env;
            
            loCommandUpdate.Execute( loSourceInfo );
        }
    }
}
