using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Prism.Runtime.Base;

namespace LanveRel.InformationSourceWizard.Views.ConnectToDatabase
{
    /// <summary>
    /// History handler which is contain encrypted xml document.
    /// Document scheme:
    /// <ProviderHistoryKey>
    ///     <Provider Provider="X">
    ///         <Server Address="A" User="B" Password="C" LastToRestore="D"/>
    ///         <Server Address="E" User="F" Password="G" LastToRestore="H"/>
    ///         <Server Address="I" User="J" Password="K" LastToRestore="L"/>
    ///     </Provider>
    ///     <Provider Provider="Y">
    ///         <Server Address="A" User="B" Password="C" LastToRestore="D"/>
    ///         <Server Address="E" User="F" Password="G" LastToRestore="H"/>
    ///         <Server Address="I" User="J" Password="K" LastToRestore="L"/>
    ///     </Provider>
    /// </ProviderHistoryKey>
    /// </summary>
    public class EncryptedProviderHistoryHandler
    {
        private const string ProviderHistoryKey = "ProviderHistoryKey";
        private const string ProviderNodeKey = "Provider";
        private const string ProviderAttKey = "Provider";
        private const string ServerNodeKey = "Server";
        private const string ServerAttKey = "Address";
        private const string UserAttKey = "User";
        private const string PassAttKey = "Password";
        private const string IsLastToRestoreAttKey = "LastToRestore";
        private const string LocalHost = "LocalHost";
        private const string IsUsingDirectConnectionAttKey = "UsingDirectConnection";
        private const string ServiceIdAttKey = "Sid";
        private const string PortAttKey = "Port";
        private const string VersionAttKey = "Version";
        private const string DeveloperTokenAttKey = "DeveloperToken";
        private const string ApplicationKeyAttKey = "ApplicationKey";

        /// <summary>
        /// Stored as the port when none is known; -1 can never be a real TCP port.
        /// </summary>
        private const int InvalidPort = -1;

        private static XElement GetProvider(XDocument doc, string provider)
        {
            if (doc == null)
            {
                return null;
            }

            // This assumes a non-null doc always has a root element; a document without a root
            // throws.
            foreach (var providerElement in doc.Root.Elements(ProviderNodeKey))
            {
                // Provider names match ignoring case, and the first matching element wins if
                // duplicates exist; a Provider element without the attribute throws here.
                if (providerElement.Attribute(ProviderAttKey).Value.Equals(provider, StringComparison.OrdinalIgnoreCase))
                {
                    return providerElement;
                }
            }

            return null;
        }

        private static ServerCredentials GenerateServer(XElement element, string provider)
        {
            if (element == null)
            {
                return null;
            }

            return new ServerCredentials(
                provider,
                element.GetAttString(ServerAttKey),
                element.GetAttString(UserAttKey),
                element.GetAttString(PassAttKey),
                element.GetAttBool(IsUsingDirectConnectionAttKey, false),
                element.GetAttString(ServiceIdAttKey),
                element.GetAttInt(PortAttKey, InvalidPort),
                element.GetAttString(VersionAttKey),
                element.GetAttString(DeveloperTokenAttKey),
                element.GetAttString(ApplicationKeyAttKey),
                element.GetAttBool(IsLastToRestoreAttKey));
        }

        private static List<ServerCredentials> GetAllServers(XElement providerElement)
        {
            if (providerElement == null)
            {
                // An unknown provider yields an empty list rather than null, so callers can
                // iterate without a null check.
                return new List<ServerCredentials>(); // return empty list because null means we can't connect to an unknown provider.
            }

            var provider = providerElement.Attribute(ProviderAttKey).Value;
            // Elements() takes every child, not only Server elements, so any other child node
            // would also be turned into credentials.
            return providerElement.Elements().Select(e => GenerateServer(e, provider)).ToList();
        }

        private static XElement AddProvider(XElement doc, string provider)
        {
            var providerElement = new XElement(ProviderNodeKey);
            var providerAtt = new XAttribute(ProviderAttKey, provider);
            providerElement.Add(providerAtt);
            doc.Add(providerElement);
            return providerElement;
        }

        private static XElement TryAddProvider(XDocument doc, string provider)
        {
            if (doc == null)
            {
                return null;
            }

            var providerElement = GetProvider(doc, provider);
            if (providerElement != null)
            {
                return providerElement;
            }

            return AddProvider(doc.Root, provider);
        }

        private static void RemoveServers(XDocument doc, string provider)
        {
            RemoveServers(GetProvider(doc, provider));
        }

        private static void RemoveServers(XElement providerElement)
        {
            providerElement.Elements(ServerNodeKey).Remove();
        }

        private static void RemoveServer(XElement providerElement, string serverName)
        {
            var serverElement = GetServer(providerElement, serverName);
            if (serverElement != null)
            {
                serverElement.Remove();
            }
        }

        private static void RemoveServer(XElement providerElement, ServerCredentials serverCredentials)
        {
            RemoveServer(providerElement, serverCredentials.Server);
        }

        private static XElement GetServer(XElement providerElement, string serverName)
        {
            foreach (var serverElement in providerElement.Elements(ServerNodeKey))
            {
                // The first server whose address matches ignoring case is returned; the other
                // overloads all funnel through this comparison.
                if (serverElement.Attribute(ServerAttKey).Value.Equals(serverName, StringComparison.OrdinalIgnoreCase))
                {
                    return serverElement;
                }
            }

            return null;
        }

        private static XElement GetServer(XElement providerElement, ServerCredentials serverCredentials)
        {
            return GetServer(providerElement, serverCredentials.Server);
        }

        private static XElement GetNewServerElement(ServerCredentials serverCredentials)
        {
            var server = new XElement(ServerNodeKey);
            server.Add(new XAttribute(ServerAttKey, serverCredentials.Server));
            server.Add(new XAttribute(UserAttKey, serverCredentials.User));
            server.Add(new XAttribute(PassAttKey, serverCredentials.Pass));
            server.Add(new XAttribute(IsLastToRestoreAttKey, serverCredentials.IsLastToRestore));
            server.Add(new XAttribute(IsUsingDirectConnectionAttKey, serverCredentials.IsUsingDirectConnection));
            // Null optional values are stored as empty strings because an XAttribute cannot hold a
            // null value.
            server.Add(new XAttribute(ServiceIdAttKey, serverCredentials.ServiceId ?? string.Empty));
            server.Add(new XAttribute(PortAttKey, serverCredentials.Port));
            server.Add(new XAttribute(VersionAttKey, serverCredentials.Version ?? string.Empty));
            server.Add(new XAttribute(DeveloperTokenAttKey, serverCredentials.DeveloperToken ?? string.Empty));
            server.Add(new XAttribute(ApplicationKeyAttKey, serverCredentials.ApplicationKey ?? string.Empty));
            return server;
        }

        private static ServerCredentials GetNewServerCredentials(XElement serverElement)
        {
            // The provider name is read from the parent element, so the server element must still
            // be attached to its Provider element.
            var provider = serverElement.Parent.GetAttString(ProviderAttKey);
            return GenerateServer(serverElement, provider);
        }

        private static XElement AddServer(XElement providerElement, ServerCredentials serverCredentials)
        {
            var server = GetNewServerElement(serverCredentials);
            providerElement.Add(server);
            return server;
        }

        private static void ResetAllRestoreLastFlag(XElement providerElement)
        {
            providerElement.Elements(ServerNodeKey).ToList().ForEach(e => e.SetAtt(IsLastToRestoreAttKey, false));
        }

        private static void UpdateServer(XElement serverElement, ServerCredentials serverCredentials)
        {
            // Address, User and Password are assigned directly and so must already exist on the
            // element, which GetNewServerElement guarantees for new servers.
            serverElement.Attribute(ServerAttKey).Value = serverCredentials.Server;
            serverElement.Attribute(UserAttKey).Value = serverCredentials.User;
            serverElement.Attribute(PassAttKey).Value = serverCredentials.Pass;
            serverElement.SetAtt(IsUsingDirectConnectionAttKey, serverCredentials.IsUsingDirectConnection);
            serverElement.SetAtt(ServiceIdAttKey, serverCredentials.ServiceId);
            serverElement.SetAtt(PortAttKey, serverCredentials.Port);
            serverElement.SetAtt(VersionAttKey, serverCredentials.Version);
            serverElement.SetAtt(DeveloperTokenAttKey, serverCredentials.DeveloperToken);
            serverElement.SetAtt(ApplicationKeyAttKey, serverCredentials.ApplicationKey);
            serverElement.SetAtt(IsLastToRestoreAttKey, serverCredentials.IsLastToRestore);
        }

        private static ServerCredentials GetLastToRestore(XElement providerElement)
        {
            foreach (var serverElement in providerElement.Elements(ServerNodeKey))
            {
                if (serverElement.GetAttBool(IsLastToRestoreAttKey))
                {
                    return GetNewServerCredentials(serverElement);
                }
            }

            // No server carries a true LastToRestore flag here, so the first stored server is
            // used; callers must ensure at least one Server child exists, because First() throws
            // on an empty sequence.
            return GetNewServerCredentials(providerElement.Elements(ServerNodeKey).First());
        }

        /// <summary>
        /// Makes sure the xml doc contains a <see cref="ProviderHistoryKey"/>
        /// and has the <see cref="ProviderNodeKey"/> element and necessary information.
        /// </summary>
        public static void EnsureProviderSet(string providerName)
        {
            var doc = ResourcesService.ReadDocumentDecrypted(ProviderHistoryKey);
            if (doc == null)
            {
                // file is empty, populate it.
                doc = new XDocument();
                // A missing or unreadable history is replaced by an empty root so that the
                // provider can be added below it.
                doc.Add(new XElement(ProviderHistoryKey));
            }

            var providerElement = TryAddProvider(doc, providerName);

            // Only this provider name, compared ignoring case, gets a default local server seeded;
            // other providers just get an empty Provider element.
            if ("Abacus".Equals(providerName, StringComparison.OrdinalIgnoreCase))
            {
                // add Abacus default credentials if they don't already exist
                var serverElement = GetServer(providerElement, LocalHost);
                if (serverElement == null)
                {
                    var server = new ServerCredentials(
                        provider: providerName,
                        pass: string.Empty,
                        server: LocalHost,
                        user: string.Empty,
                        isUsingDirectConnection: false,
                        sid: string.Empty,
                        port: InvalidPort,
                        version: string.Empty,
                        dToken: string.Empty,
                        appKey: string.Empty,
                        isLastToRestore: providerElement.Elements(ServerNodeKey).Count() == 0);
                
                    serverElement = AddServer(providerElement, server);
                    // AddServer already wrote every attribute; this second write through the
                    // update path leaves the stored values unchanged.
                    UpdateServer(serverElement, server);
                    // The document is written only when a server was seeded, so a newly created
                    // empty Provider element is not persisted by this call.
                    ResourcesService.WriteDocumentEncrypted(ProviderHistoryKey, doc);
                }
            }
        }

        /// <summary>
        /// Fetches all the servers for a certain provider the doc has.
        /// </summary>
        /// <param name="providerName">The provider to fetch servers from</param>
        public static List<ServerCredentials> Fetch(string providerName)
        {
            var doc = ResourcesService.ReadDocumentDecrypted(ProviderHistoryKey);
            var provider = GetProvider(doc, providerName);
            return GetAllServers(provider);
        }

        /// <summary>
        /// Fetches all the servers for a certain provider the doc has.
        /// </summary>
        /// <param name="doc">The doc to fetch from.</param>
        /// <param name="providerName">The provider to fetch servers from</param>
        public static List<ServerCredentials> Fetch(XDocument doc, string providerName)
        {
            var provider = GetProvider(doc, providerName);
            return GetAllServers(provider);
        }

        /// <summary>
        /// Updates the encrypted provider history with new server credentials.
        /// If server already exist with that provider, the server credentials
        /// get's updated, otherwise they get added.
        /// </summary>
        public static void Update(ServerCredentials serverCredentials)
        {
            var doc = ResourcesService.ReadDocumentDecrypted(ProviderHistoryKey);
            // A missing history starts as a bare root element; the full document is then rewritten
            // on every update.
            if (doc == null)
            {
                // file is empty, populate it.
                doc = new XDocument();
                doc.Add(new XElement(ProviderHistoryKey));
            }

            Update(doc, serverCredentials);
        }

        /// <summary>
        /// Updates the history doc with new server credentials.
        /// If server already exist with that provider, the server credentials
        /// get's updated, otherwise they get added.
        /// </summary>
        /// <param name="doc">The doc where to add the new server credentials.</param>
        public static void Update(XDocument doc, ServerCredentials serverCredentials)
        {
            var providerElement = TryAddProvider(doc, serverCredentials.Provider);
            // Servers are matched by address alone, ignoring case, so "LocalHost" and "localhost"
            // update the same entry and any other field may change freely.
            var serverElement = GetServer(providerElement, serverCredentials);
            if (serverElement == null)
            {
                serverElement = AddServer(providerElement, serverCredentials);
            }

            // Clearing every flag before UpdateServer writes this one keeps at most one server per
            // provider marked as last to restore; the order matters, since resetting afterwards
            // would also clear the new flag.
            if (serverCredentials.IsLastToRestore)
            {
                ResetAllRestoreLastFlag(providerElement);
            }

            UpdateServer(serverElement, serverCredentials);

            ResourcesService.WriteDocumentEncrypted(ProviderHistoryKey, doc);
        }

        /// <summary>
        /// Will remove the server from the list.
        /// </summary>
        /// <param name="serverCredentials">The server credentials to remove.</param>
        public static void Remove(ServerCredentials serverCredentials)
        {
            var doc = ResourcesService.ReadDocumentDecrypted(ProviderHistoryKey);
            if (doc == null)
            {
                return;
            }

            var providerElement = GetProvider(doc, serverCredentials.Provider);
            if (providerElement == null)
            {
                return;
            }

            RemoveServer(providerElement, serverCredentials);

            ResourcesService.WriteDocumentEncrypted(ProviderHistoryKey, doc);
        }

        /// <summary>
        /// Will remove all the servers belonging to this provider
        /// as well as the provider from the provider list.
        /// </summary>
        /// <param name="doc">The doc where to remove the provider from.</param>
        /// <param name="provider">The provider to remove.</param>
        public static void RemoveProvider(XDocument doc, string provider)
        {
            var providerElement = GetProvider(doc, provider);
            if (providerElement == null)
            {
                return;
            }

            // The doc argument may be null only when no provider is found, since GetProvider
            // returns null before anything is written.
            providerElement.Remove();
            ResourcesService.WriteDocumentEncrypted(ProviderHistoryKey, doc);
        }

        /// <summary>
        /// Will remove all the servers belonging to this provider
        /// as well as the provider from the provider list.
        /// </summary>
        /// <param name="provider">The provider to remove.</param>
        public static void RemoveProvider(string provider)
        {
            var doc = ResourcesService.ReadDocumentDecrypted(ProviderHistoryKey);
            RemoveProvider(doc, provider);
        }

        /// <summary>
        /// Removes all stored information about all providers.
        /// </summary>
        public static void RemoveAllProviders()
        {
            var doc = ResourcesService.ReadDocumentDecrypted(ProviderHistoryKey);
            RemoveAllProviders(doc);
        }

        /// <summary>
        /// Removes all stored information about all providers in the provied doc.
        /// </summary>
        public static void RemoveAllProviders(XDocument doc)
        {
            if (doc == null)
            {
                return;
            }

            // The root element itself stays, so the document keeps a valid root for later
            // additions.
            doc.Root.RemoveNodes();
            ResourcesService.WriteDocumentEncrypted(ProviderHistoryKey, doc);
        }

        /// <summary>
        /// Will remove all the servers belonging to this provider.
        /// The provider entry in the xml doc remains.
        /// </summary>
        /// <param name="provider">The provider to remove the servers of.</param>
        public static void RemoveAllServers(string provider)
        {
            var doc = ResourcesService.ReadDocumentDecrypted(ProviderHistoryKey);
            RemoveAllServers(doc, provider);
        }

        /// <summary>
        /// Will remove all the servers belonging to this provider.
        /// The provider entry in the xml doc remains.
        /// </summary>
        /// <param name="doc">The doc to remove the servers of.</param>
        /// <param name="provider">The provider to remove the servers of.</param>
        public static void RemoveAllServers(XDocument doc, string provider)
        {
            var providerElement = GetProvider(doc, provider);
            if (providerElement == null)
            {
                return;
            }

            // RemoveNodes clears all children, while the Provider attribute survives, so the
            // provider stays listed with no servers.
            providerElement.RemoveNodes();

            ResourcesService.WriteDocumentEncrypted(ProviderHistoryKey, doc);
        }

        public static ServerCredentials GetLastToRestore(string provider)
        {
            var doc = ResourcesService.ReadDocumentDecrypted(ProviderHistoryKey);
            return GetLastToRestore(doc, provider);
        }

        /// <summary>
        /// Returns the last accessed server. If none of them is marked as last to restore as true (as null or false), the first server is returned.
        /// </summary>
        /// <param name="doc">The doc from where to fetch.</param>
        /// <param name="provider">The provider for which to fetch.</param>
        public static ServerCredentials GetLastToRestore(XDocument doc, string provider)
        {
            var providerElement = GetProvider(doc, provider);
            // Checking for an empty provider here keeps the private overload from reaching First()
            // on an empty sequence, so an unknown provider or one with no servers yields null.
            if (providerElement == null || providerElement.Elements(ServerNodeKey).Count() == 0)
            {
                return null;
            }

            return GetLastToRestore(providerElement);
        }
    }
}
