using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Dravovex.Windows.Messaging;
using ConnectionProperties = Prism.Libraries.QuestionComposition.Databases.ConnectionProperties;

namespace LanveRel.Abacus.UI.CloudConnectivity
{
    public partial class vmDatabase
    {
        /// <summary>Outcome of moving the tables of this database to another one.</summary>
        private enum Result
        {
            Fail,
            Success
        }

        /// <summary>
        /// Points one mapped table at the new database: its connection becomes a copy of the new
        /// database's connection that keeps the table's own source (table name, SQL expression) and,
        /// where the connection has a login, the given password; the table then moves under the
        /// new database node. A failure is reported to the user and stops the change.
        /// </summary>
        private Result HandleTable(vmTable vmTable, IDatabase newDatabase, vmDatabase newVmDatabase, IDatabaseServer newDatabaseServer, string newFilename, string password)
        {
            try
            {
                var oldConnection = vmTable.Table.ConnectionProperties;
                var newConnection = (ConnectionProperties)newDatabase.ConnectionProperties.Clone();
                if (newConnection is ITableConnectionProperties && oldConnection is ITableConnectionProperties)
                    ((ITableConnectionProperties)newConnection).Table = ((ITableConnectionProperties)oldConnection).Table;
                if (newConnection is ISqlExpressionConnectionProperties && oldConnection is ISqlExpressionConnectionProperties)
                    ((ISqlExpressionConnectionProperties)newConnection).SqlExpression = ((ISqlExpressionConnectionProperties)oldConnection).SqlExpression;
                if (!string.IsNullOrEmpty(password) && newConnection is IUserPasswordAuthenticationProperties)
                    ((IUserPasswordAuthenticationProperties)newConnection).Password = password;

                vmTable.Table.ConnectionProperties = newConnection;

                if (newVmDatabase != null && newVmDatabase != this)
                {
                    Tables.Remove(vmTable);
                    newVmDatabase.Tables.Add(vmTable);
                    vmTable.Parent = newVmDatabase;
                }
                return Result.Success;
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, ObjectID + ".HandleTable"));
                var title = string.IsNullOrEmpty(newFilename)
                    ? Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Update_Title
                    : Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Unknown_Title;
                var args = new MessageCustomBoxArgs(title, e.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));
                return Result.Fail;
            }
        }
    }
}
