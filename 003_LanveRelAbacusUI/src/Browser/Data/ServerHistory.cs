/*
 * Keeps the saved server list in one XML document, read and written under a fixed key through
 * ResourcesService's decrypting read and encrypting write. Each entry is a Server element with
 * descriptive name, location, user and password attributes. Every operation reads the whole
 * document, changes it and writes it all back. Fetch turns the document into credentials with the
 * local host always first; Update adds or refreshes an entry, Remove deletes one match and
 * RemoveAll clears every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Prism.Runtime.Base;
using LanveRel.Abacus.UI.Browser.Data;
using LanveRel.Abacus.UI;

namespace LanveRel.Abacus.UI.Browser.Data
{
    internal static class ServerHistory
    {
        private const string HistoryKey = "ServerLocationHistoryKey";
        private const string HistoryRoot = "ServerLocationHistoryRoot";
        private const string ServerNodeKey = "Server";
        private const string ServerDescriptiveNameKey = "DescriptiveName";
        private const string ServerLocationKey = "Location";
        private const string UserKey = "User";
        private const string PassKey = "Password";

        /// <summary>
        /// Builds a fresh entry on every read from the localized name and host texts, with empty
        /// user and password.
        /// </summary>
        internal static ServerCredentials LocalHost
        {
            get 
            {
                return new ServerCredentials(LanveRel.Abacus.UI.Resources.Localized.Browser.LocalHostDescriptiveName,
                                             LanveRel.Abacus.UI.Resources.Localized.Browser.LocalHostName,
                                             string.Empty,
                                             string.Empty);
            }
        }

        /// <summary>
        /// Writes the local host entry into the history, creating the document if needed.
        /// </summary>
        internal static void SetDefaultServers()
        {
            ServerHistory.Update(ServerHistory.LocalHost);
        }

        internal static List<ServerCredentials> Fetch()
        {
            var lst = new List<ServerCredentials>();

            var doc = ResourcesService.ReadDocumentDecrypted(HistoryKey);
            var localHostCredentials = ServerHistory.LocalHost;
            if (doc == null)
            {
                // With no stored document, the list holds just the local host.
                return new List<ServerCredentials>() { localHostCredentials };
            }

            foreach (var serverNode in doc.Root.Elements(ServerNodeKey))
            {
                var server = serverNode.Attribute(ServerLocationKey) == null ? string.Empty : serverNode.Attribute(ServerLocationKey).Value;
                // Missing attributes become empty strings, except a missing descriptive name,
                // which falls back to the location.
                var descriptiveName = serverNode.Attribute(ServerDescriptiveNameKey) == null ? server : serverNode.Attribute(ServerDescriptiveNameKey).Value;
                var user = serverNode.Attribute(UserKey) == null ? string.Empty : serverNode.Attribute(UserKey).Value;
                var pass = serverNode.Attribute(PassKey) == null ? string.Empty : serverNode.Attribute(PassKey).Value;

                lst.Add(new ServerCredentials(descriptiveName, server, user, pass));
            }

            // The local host entry is found by location alone, ignoring case. A stored one is
            // moved to the front so its saved name and credentials are kept; otherwise the default
            // is inserted. Example: stored [A, localhost, B] becomes [localhost, A, B].
            var existingLocalHost = lst.FirstOrDefault(sc => localHostCredentials.Server.Equals(sc.Server, StringComparison.OrdinalIgnoreCase));
            if (existingLocalHost == null)
            {
                lst.Insert(0, localHostCredentials);
            }
            else
            {
                lst.Remove(existingLocalHost);
                lst.Insert(0, existingLocalHost);
            }
            return lst;
        }

        /// <summary>
        /// Matches an entry by location and descriptive name, ignoring case. A new entry is
        /// appended with empty credentials, and then user and password are overwritten in either
        /// case. Two entries with the same location but different names stay separate.
        /// </summary>
        internal static void Update(ServerCredentials serverCredentials)
        {
            var doc = ResourcesService.ReadDocumentDecrypted(HistoryKey);
            if (doc == null)
            {
                doc = new XDocument();
                doc.Add(new XElement(HistoryRoot));
            }

            XElement node = null;
            foreach (var xeCandidate in doc.Root.Elements(ServerNodeKey))
            {
                // Every Server element must carry Location and DescriptiveName attributes here,
                // unlike in Fetch, or reading Value throws.
                if (xeCandidate.Attribute(ServerLocationKey).Value.Equals(serverCredentials.Server, StringComparison.InvariantCultureIgnoreCase) &&
                    xeCandidate.Attribute(ServerDescriptiveNameKey).Value.Equals(serverCredentials.DescriptiveName, StringComparison.InvariantCultureIgnoreCase))
                {
                    node = xeCandidate;
                    break;
                }
            }

            if (node == null)
            {
                node = new XElement(ServerNodeKey);
                node.Add(new XAttribute(ServerDescriptiveNameKey, serverCredentials.DescriptiveName));
                node.Add(new XAttribute(ServerLocationKey, serverCredentials.Server));
                node.Add(new XAttribute(UserKey, string.Empty));
                node.Add(new XAttribute(PassKey, string.Empty));

                doc.Root.Add(node);
            }

            node.Attribute(UserKey).Value = serverCredentials.User;
            node.Attribute(PassKey).Value = serverCredentials.Pass;

            // The whole document is written back, including a newly created one.
            ResourcesService.WriteDocumentEncrypted(HistoryKey, doc);
        }

        internal static void Remove(ServerCredentials serverCredentials)
        {
            ServerHistory.Remove(serverCredentials.Server, serverCredentials.DescriptiveName, serverCredentials.User, serverCredentials.Pass);
        }

        /// <summary>
        /// Deletes only the first entry whose four attributes all match, each compared ignoring
        /// case, the password included. With no document or no match, nothing is written.
        /// </summary>
        internal static void Remove(string server, string descriptiveName, string user, string password)
        {
            var doc = ResourcesService.ReadDocumentDecrypted(HistoryKey);
            if (doc == null)
            {
                return;
            }

            XElement node = null;
            foreach (var xeCandidate in doc.Root.Elements(ServerNodeKey))
            {
                if (xeCandidate.Attribute(ServerLocationKey).Value.Equals(server, StringComparison.InvariantCultureIgnoreCase) &&
                    xeCandidate.Attribute(ServerDescriptiveNameKey).Value.Equals(descriptiveName, StringComparison.InvariantCultureIgnoreCase) &&
                    xeCandidate.Attribute(UserKey).Value.Equals(user, StringComparison.InvariantCultureIgnoreCase) &&
                    xeCandidate.Attribute(PassKey).Value.Equals(password, StringComparison.InvariantCultureIgnoreCase))
                {
                    node = xeCandidate;
                    break;
                }
            }

            if (node == null)
            {
                return;
            }
            node.Remove();
            ResourcesService.WriteDocumentEncrypted(HistoryKey, doc);
        }

        internal static void RemoveAll()
        {
            var doc = ResourcesService.ReadDocumentDecrypted(HistoryKey);
            if (doc == null)
            {
                return;
            }

            // Drops every Server element but keeps the root, so the document still exists and
            // Fetch afterward returns only the local host.
            doc.Root.Elements(ServerNodeKey).Remove();
            ResourcesService.WriteDocumentEncrypted(HistoryKey, doc);
        }
    }
}
