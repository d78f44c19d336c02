/*
 * Applies new connection settings from an InfosourceInfo to an information source and its data
 * sources. ExecutionBody first disconnects every connected child and closes the shared connection.
 * It then copies only the server, database, caption and login values that differ, refreshes the
 * connection info and saves the information source. Finally it reconnects, synchronously, the data
 * sources that were connected before, stopping at the first one that fails to connect.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;

using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Serialization;

namespace LanveRel.InformationSourceManager.Commands
{
    [CommandSettings(_Key)]
    public class UpdateConnectionInformationCommand : ApplicationCommand
    {
        #region class members
        public const string _Key = "UpdateConnectionInformation";
        /// <summary>
        /// Input set by Execute(InfosourceInfo); ExecutionBody throws when it is null.
        /// </summary>
        private InfosourceInfo _info;
        #endregion

        #region Ctors and Dtors

        public UpdateConnectionInformationCommand(InformationSourceDocument document)
            : base(document)
        {
            this.ShowHourGlass = true;
            this.SaveExecutingEnvironment = true;
            _notifyAllEnvironmentsEvenIfExecutingEnvironmentSet = true;
        }
        #endregion

        #region Properties
        public InformationSourceDocument Document
        {
            get { return base.Document as InformationSourceDocument; }
        }
        #endregion

        #region Methods

        public void Execute(InfosourceInfo info)
        {
            _info = info;
            this.Execute();
        }

        public override void ExecutionBody()
        {
            PrismNullArgumentException.VerifyNotNull(_info, "_info");

            InformationSourceDocument infoDoc = this.Document;

            // Remembers which children were connected so that only those are reconnected at the
            // end.
            List<DataSourceDocument> connectedds = new List<DataSourceDocument>(infoDoc.Children.Count);

            for (int c = 0; c < infoDoc.Children.Count; c++)
            {
                DataSourceDocument ds = infoDoc.Children[c] as DataSourceDocument;
                if (ds.IsConnected)
                {
                    connectedds.Add(ds);
                    ds.CreateCommand("DSD.Disconnect").Execute();
                }
            }

            // dicsconnect if connected
            if (infoDoc.UalConnection.IsOpen)
                infoDoc.UalConnection.Close();

            // ovveride if different - do not touch ohterwise
            if (!infoDoc.IsOfServer(_info.Server))
            {
                // For an Abacus provider, the server is written to each child data source instead
                // of to the information source itself.
                if (ProvidersService.IsAbacusProvider(infoDoc))
                {
                    foreach (DataSourceDocument dsdoc in infoDoc.Children.OfType<DataSourceDocument>())
                        dsdoc.Server = _info.Server;
                }
                else
                    infoDoc.Server = _info.Server;
            }

            if (!infoDoc.IsOfDatabase(_info.Database))
                infoDoc.Database = _info.Database;

            if (!infoDoc.Title.Equals(_info.Caption))
                infoDoc.Title = _info.Caption;

            // Null LoginData leaves the credentials untouched. Otherwise user, password and the
            // Windows-authentication flag are copied, where they differ, into the document's
            // existing LoginData object.
            if (_info.LoginData != null)
            {
                // same reference - override properties if needed
                LoginData ld = infoDoc.LoginData;
                if (ld.User != _info.LoginData.User) ld.User = _info.LoginData.User;
                if (ld.Password != _info.LoginData.Password) ld.Password = _info.LoginData.Password;
                if (ld.UseWindowsAuthentication != _info.LoginData.UseWindowsAuthentication)
                    ld.UseWindowsAuthentication = _info.LoginData.UseWindowsAuthentication;
            }

            // Runs after all settings are changed and before saving, so the connection sees the
            // new values.
            infoDoc.UalConnection.RefreshConnectionInfo();

            LocalManagerService.SaveInfosource(infoDoc);


            //try to reconnect all the datasources documents
            for (int i = 0; i < connectedds.Count; i++)
            {
                ConnectDataSourceCommand cnct;
                cnct = connectedds[i].CreateCommand("DSD.Connect") as ConnectDataSourceCommand;
                
                cnct.Asynch = false;
                cnct.AutoSynchEmbedded = false;
                cnct.Execute();

                if (!cnct.Connected)
                    return; // do not reconect - something went wrong
            }
        }
        #endregion

        #region ICloneable Members

        public override object Clone()
        {
            // Only the document is copied; the InfosourceInfo input is not carried over.
            return new UpdateConnectionInformationCommand(this.Document);
        }

        #endregion
    }
}
