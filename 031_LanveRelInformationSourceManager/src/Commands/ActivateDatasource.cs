/*
 * Defines the command registered under the key DSD.Activate, whose constructor type-checks its
 * document as a DataSourceDocument; AddDatasourcesCommand creates and runs it after connecting a
 * newly added data source.
 */
using System;

using LanveRel.InformationSourceManager.Properties;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Commands
{
    /// <summary>
    /// Tmp commnad (now default) - doent do actually nothing !
    /// 
    /// </summary>
    [CommandSettings(Key)]
    public class ActivateDatasource : ApplicationCommand
    {
        public const string Key = "DSD.Activate";

        #region ctor & dtor

        public ActivateDatasource(Prism.Runtime.AES.Documents.ApplicationDocument document)
            : base(document)
        {
            // The Document getter relies on this check, because its as-cast would give null for
            // any other document type.
            TypeErrorException.CheckType<Documents.DataSourceDocument>(document);
            this.SaveExecutingEnvironment = false;
        } // ctor & dtor
        #endregion

        public Documents.DataSourceDocument Document 
        { get { return base.Document as Documents.DataSourceDocument; } }

        public override void ExecutionBody()
        {

        }

        #region ICloneable Members

        public override object Clone()
        {
            // The clone gets the same document and nothing else, since the command holds no other
            // state.
            return new ActivateDatasource(this.Document);
        }
        #endregion
    }
}
