/*
 * Holds one saved server connection's descriptive name, location, user and password as plain
 * settable strings; ServerHistory reads these from its stored document and writes them back.
 */
using Prism.Runtime.Base;
using LanveRel.Abacus.UI.Browser.Data;

namespace LanveRel.Abacus.UI.Browser.Data
{
    internal class ServerCredentials
    {
        internal ServerCredentials(string descriptiveName, string server, string user, string pass)
        {
            DescriptiveName = descriptiveName;
            Server = server;
            User = user;
            Pass = pass;
        }

        internal string DescriptiveName { get; set; }
        internal string Server { get; set; }
        internal string User { get; set; }
        internal string Pass { get; set; }
    }
}
