/*
 * Runs LINQ queries against an LDAP directory over a System.DirectoryServices.Protocols
 * LdapConnection. The constructors take the connection either from
 * LdapConfiguration.ConnectionFactory, using the caller's credentials or the configured ones, or
 * from a connection the caller supplies, and they record whether Dispose should close it. Each
 * Query call maps the element type with DirectoryMapper, wraps the connection in a
 * DirectoryQueryProvider and keeps that provider so Dispose can release it; the search itself runs
 * only when the query is enumerated. ConnectionSettings loads the LDAP settings on first access
 * and reuses them afterwards.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;
using Prism.PAS.Configuration;
using Prism.PAS.Ldap.Exceptions;
using Prism.PAS.Ldap.Mapping;
using System.IO;

// ReSharper disable CheckNamespace
namespace Prism.PAS.Ldap
// ReSharper restore CheckNamespace
{
    public class DirectoryContext : IDirectoryContext
    {
        /// <summary>
        /// True means this context created the connection and must dispose of it; only the
        /// constructor that accepts an existing connection sets it to false.
        /// </summary>
        private readonly bool _disposeOfConnection = true;

        private LdapSettings currentSettings;


        
        private LdapConnection _connection;
        /// <summary>
        /// Every provider handed out by Query, kept so that Dispose can release them together.
        /// </summary>
        private readonly List<DirectoryQueryProvider> _providers = new List<DirectoryQueryProvider>();

        public DirectoryContext(string server, string username, string password)
        {
            // When this check fails no connection is created and _connection stays null, so Query
            // later returns null instead of a query.
            if (!username.IsNullOrEmptyString() && !password.IsNullOrEmptyString())
            {
                if (LdapConfiguration.ConnectionFactory == null)
                    throw new MappingException(
                            "No configuration has been provided.  Please use Prism.PAS.Ldap.Mapping.LdapConfiguration.");

                _disposeOfConnection = true;

                _connection = LdapConfiguration.ConnectionFactory.GetConnection(username, password);
                // Binding right away means bad credentials or an unreachable server raise an
                // exception from the constructor rather than at the first query.
                _connection.Bind();
            }
        }

        public DirectoryContext(string username, string password)
        {
            // The server name and domain come from ConnectionSettings, which fetches them from
            // SecurityConfigHelper on first access.
            if (!ConnectionSettings.ServerName.IsNullOrEmptyString() && !ConnectionSettings.ConnectionDomain.IsNullOrEmptyString())
            {
                // The new instance is not kept, because only its construction matters here; the
                // null check below catches the case where no ConnectionFactory is set afterwards.
                new LdapConfiguration(ConnectionSettings);

                if (LdapConfiguration.ConnectionFactory == null)
                    throw new MappingException(
                            "No configuration has been provided.  Please use Prism.PAS.Ldap.Mapping.LdapConfiguration.");



                _disposeOfConnection = true;

                _connection = LdapConfiguration.ConnectionFactory.GetConnection(username, password);
                _connection.Bind();
            }
        }

        public DirectoryContext(LdapConnection connection)
        {
            if (connection == null)
                throw new ArgumentNullException("connection");

            // A connection supplied by the caller stays owned by the caller, so Dispose leaves it
            // open.
            _disposeOfConnection = false;

            _connection = connection;
        }

        public DirectoryContext()
        {
            if (!ConnectionSettings.ServerName.IsNullOrEmptyString() && !ConnectionSettings.ConnectionDomain.IsNullOrEmptyString())
            {
                new LdapConfiguration(ConnectionSettings);
                if (LdapConfiguration.ConnectionFactory == null)
                    throw new MappingException(
                            "No configuration has been provided.  Please use Prism.PAS.Ldap.Mapping.LdapConfiguration.");

                 //null check, here we could generate AppConfig and etc if we wanted to
                if (LdapConfiguration.ConnectionFactory != null)
                {
                    _disposeOfConnection = true;

                    // Unlike the credential constructors, this one does not call Bind, so any
                    // binding happens when the connection is first used.
                    _connection = LdapConfiguration.ConnectionFactory.GetConnection(ConnectionSettings.connectionUsername,
                                                                                ConnectionSettings.ConnectionPassword);
                }
            }
        }

        public TextWriter Log { private get; set; }

        public IQueryable<T> Query<T>() where T : class
        {
            // Passes a null naming context and a null object category to DirectoryMapper.Map.
            return Query<T>(SearchScope.Subtree, null, (string)null);
        }

        public IQueryable<T> Query<T>(SearchScope scope) where T : class
        {
            return Query<T>(scope, null, (string)null);
        }

        private IQueryable<T> Query<T>(SearchScope scope, string namingContext, string objectCategory) where T : class
        {
            // T is mapped before the connection is checked, so a mapping error is raised even when
            // no connection exists.
            var mapping = DirectoryMapper.Map<T>(namingContext, objectCategory);
            if (_connection != null)
            {
                var queryProvider = new DirectoryQueryProvider(_connection, scope, mapping) {Log = Log};
                var query = new DirectoryQuery<T>(queryProvider);

                // The query is returned without running, and Dispose clears this provider's
                // connection, so results must be read before the context is disposed.
                _providers.Add(queryProvider);

                return query;
            }
            else
            {
                // With no connection the caller gets null rather than an exception.
                return null;
            }
        }

        /// <summary>
        /// The example argument is never read; it only lets the compiler infer T, for instance when
        /// T is an anonymous type.
        /// </summary>
        public IQueryable<T> Query<T>(T example, string namingContext) where T : class
        {
            return Query<T>(SearchScope.Subtree, namingContext, (string)null);
        }

        public IQueryable<T> Query<T>(T example, string namingContext, string objectCategory) where T : class
        {
            return Query<T>(SearchScope.Subtree, namingContext, objectCategory);
        }

        public IQueryable<T> Query<T>(T example, SearchScope scope, string namingContext) where T : class
        {
            return Query<T>(scope, namingContext, (string)null);
        }

        public IQueryable<T> Query<T>(T example, SearchScope scope, string namingContext, string objectCategory) where T : class
        {
            return Query<T>(scope, namingContext, objectCategory);
        }

        public KeyValuePair<string, Dictionary<string, object>> ListServerAttributes()
        {
            // Reads with Base scope through ServerObjectMapping; FirstOrDefault runs the search
            // inside the using block, and it returns a default pair when no entry comes back.
            using (var queryProvider = new DirectoryQueryProvider(_connection, SearchScope.Base, new ServerObjectMapping()) { Log = Log })
            {
                var query = new DirectoryQuery<IEnumerable<KeyValuePair<string, Dictionary<string, object>>>>(queryProvider);

                return query.FilterWith("(objectClass=*)").ListAttributes().FirstOrDefault();
            }
        }

        public virtual LdapSettings ConnectionSettings
        {
            get
            {
                // Caches the settings from SecurityConfigHelper.Handler in currentSettings; a null
                // result is fetched again on the next access.
                if (currentSettings == null)
                    return currentSettings = SecurityConfigHelper.Handler.LdapSettings;
                else 
                    return currentSettings;
            }
        }
        public void Dispose()
        {
            foreach (var queryProvider in _providers)
                queryProvider.Dispose();

            _providers.Clear();

            // A connection supplied by the caller is left open, but the reference is dropped in
            // either case.
            if (_disposeOfConnection && _connection != null)
                _connection.Dispose();

            _connection = null;

            Log = null;
        }


    }
}
