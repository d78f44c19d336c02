/*
 * Rolls back a data source mapping update when the command that applied it fails or is aborted. An
 * instance holds the state from before and after the update: metadata definitions, mappers,
 * schemas, file and table names, the data source document and the environment. Finish is meant to
 * be subscribed to a command's ExecutionCanceled and OnExecutionFinished events. On failure it
 * restores the old connection if the file name changed, then rebuilds and executes an undo
 * mapping, and it always unsubscribes itself. The static RemoveGreenFieldsFromSchema prunes schema
 * columns that have no matching dimension or measure.
 */
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Commands;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.Handlers;
using System.Data.Common;
using Prism.Runtime.Common;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;

namespace LanveRel.InformationSourceWizard.Handlers
{
    class DimensionsMapperWizardHandler
    {
        #region class members
        /// <summary>
        /// The "old" members describe the state before the update and are what Undo restores; the
        /// "new" ones describe the applied state.
        /// </summary>
        private MetaDataDefinition  _oldMdd;
        private MetaDataDefinition _newMdd;
        /// <summary>
        /// _mapper is the applied update; _mapperUndo is replaced by GenerateMapperUndo whenever
        /// _mapper, _oldSchema and _oldMdd are all set.
        /// </summary>
        private MetaDataUpdateInfo  _mapper, _mapperUndo;
        private TableSchema _oldSchema, _newSchema;
        private string _oldFileName = string.Empty;
        private string _newFileName = string.Empty;
        private string _oldTableName = string.Empty;
        private string _newTableName = string.Empty;
        private DataSourceDocument _dsd;
        private Environment _env;
        #endregion

        #region constructor
        /// <summary>
        /// Leaves every reference null and every name empty, so the properties must be set before
        /// Finish can undo anything.
        /// </summary>
        public DimensionsMapperWizardHandler()
        {
        }

        public DimensionsMapperWizardHandler(   
            MetaDataDefinition oldMdd, 
            MetaDataDefinition newMdd, 
            MetaDataUpdateInfo mapper, 
            MetaDataUpdateInfo mapperUndo,
            TableSchema oldSchema, 
            TableSchema newSchema,
            string oldFileName, 
            string newFileName,
            string oldTableName,
            string newTableName,
            DataSourceDocument dsd, 
            Environment env )
        {
            _oldMdd = oldMdd;
            _newMdd = newMdd;
            _mapper = mapper;
            _mapperUndo = mapperUndo;
            _oldSchema = oldSchema;
            _newSchema = newSchema;
            _oldFileName = oldFileName;
            _newFileName = newFileName;
            _oldTableName = oldTableName;
            _newTableName = newTableName;
            _dsd = dsd;
            _env = env;
        }
        #endregion

        #region Properties Accessor

        public MetaDataDefinition OldMDD
        {
            get
            {
                return _oldMdd;
            }
            set
            {
                _oldMdd = value;
            }
        }

        public MetaDataDefinition NewMDD
        {
            get
            {
                return _newMdd;
            }

            set
            {
                _newMdd = value;
            }
        }

        public MetaDataUpdateInfo Mapper
        {
            get 
            { 
                return _mapper; 
            }

            set
            {
                _mapper = value;
            }
        }

        public MetaDataUpdateInfo MapperUndo
        {
            get 
            { 
                return _mapperUndo; 
            }

            set
            {
                _mapperUndo = value;
            }
        }

        public TableSchema OldSchema
        {
            get 
            { 
                return _oldSchema; 
            }

            set
            {
                _oldSchema = value;
            }
        }

        public TableSchema NewSchema
        {
            get 
            { 
                return _newSchema; 
            }

            set
            {
                _newSchema = value;
            }
        }


        public string OldFileName
        {
            get
            {
                return _oldFileName;
            }
            set
            {
                _oldFileName = value;
            }
        }


        public string NewFileName
        {
            get
            {
                return _newFileName;
            }
            set
            {
                _newFileName = value;
            }
        }


        public string OldTableName
        {
            get
            {
                return _oldTableName;
            }
            set
            {
                _oldTableName = value;
            }
        }


        public string NewTableName
        {
            get
            {
                return _newTableName;
            }
            set
            {
                _newTableName = value;
            }
        }


        /// <summary>
        /// Read-only and derived from the data source document's parent; it is null when no
        /// document is set.
        /// </summary>
        public InformationSourceDocument ISD
        {
            get 
            { 
                if ( _dsd == null ) return null; 
                return _dsd.Parent; 
            }
        }

        public DataSourceDocument DSD
        {
            get { return _dsd; }
            set { _dsd = value; }
        }

        public Environment Environment
        {
            get
            {
                return _env;
            }
            set
            {
                _env = value;
            }
        }
        #endregion  // Properties Accessor


        /// <summary>
        /// remove fields from schema that is not equal to any 
        /// existing measures or dimensions (the correspoding DataType is not the same)
        /// </summary>
        public static void RemoveGreenFieldsFromSchema( MetaDataUpdateInfo mapper )
        {
            // Columns are collected first and removed after the scan, so removing them does not
            // shift the indexes used while iterating.
            List<DataColumn> colsToRemove = new List<DataColumn>();
            for ( int i = 0; i < mapper.TableSchema.DataColumns.Count; ++i )
            {
                // When the definition is not on a server, every column is treated as a dimension
                // and is kept only if a dimension with its name exists.
                if ( !mapper.MDD.OnServer )
                {
                    if ( MetaDataDefinitionWizardHandler.GetDimension( mapper.TableSchema.DataColumns[i].Name, mapper.MDD.Dimensions ) == null )
                    {
                        colsToRemove.Add( ( DataColumn )mapper.TableSchema.DataColumns[i] );
                    }
                }
                else
                {
                    // On a server, the column's data type group decides its role: numeric columns
                    // are looked up as measures, and all others as dimensions.
                    TableSchemaDifferencesHandler.TYPE_GROUPS group = TableSchemaDifferencesHandler.GetDataTypeGroup( mapper.TableSchema.DataColumns[i].DataType );

                    // should be a dimension
                    if ( group != TableSchemaDifferencesHandler.TYPE_GROUPS.NUMERIC )
                    {
                        if ( MetaDataDefinitionWizardHandler.GetDimension( mapper.TableSchema.DataColumns[i].Name, mapper.MDD.Dimensions ) == null )
                        {
                            colsToRemove.Add( ( DataColumn )mapper.TableSchema.DataColumns[i] );
                        }
                    }
                    // should be a measure
                    else
                    {
                        // Measures are looked up only in the first level of the first measure
                        // dimension, so the definition must have at least one of each.
                        if ( DimensionsWizardHandler.OLAP_GetMeasure( mapper.TableSchema.DataColumns[i], mapper.MDD.MeasureDimensions[0].Levels[0].Measures ) == null )
                        {
                            colsToRemove.Add( ( DataColumn )mapper.TableSchema.DataColumns[i] );
                        }
                    }
                }
            }

            foreach ( DataColumn col in colsToRemove )
            {
                ( ( TableSchema )mapper.TableSchema ).DataColumns.Remove( col );
            }
        }

        #region Undo

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so names that differ only in case still
        /// trigger a connection rollback.
        /// </summary>
        private bool IsUndoInformationSourceUpdateNedded()
        {
            return ( ISD != null && !_newFileName.Equals( _oldFileName ) );
        }

        private void UndoInformationSourceUpdate()
        {
            // The old file name is passed as both server and database. Provider, title and login
            // data come from the current document, and null connection properties make
            // UpdateConnection fall back to its defaults.
            ConnectionWizardHandler.UpdateConnection( ISD, 
                                                      _env, 
                                                      ISD.Provider, 
                                                      _oldFileName,     // server name or file name
                                                      _oldFileName,     // database name or file name
                                                      ISD.Title, 
                                                      ISD.LoginData.User, 
                                                      ISD.LoginData.Password, 
                                                      ISD.LoginData.UseWindowsAuthentication, 
                                                      null, // data declaration 
                                                      null );   // connection properties 

        }

        private void GenerateMapperUndo()
        {
            // If any input is missing, the existing _mapperUndo is kept and used by
            // UndoMappingUpdate as it is.
            if ( _mapper == null || _oldSchema == null || _oldMdd == null ) return;

            _mapperUndo = _mapper.GetMapperUndo( _oldSchema, _oldMdd );
        }

        private void UndoMappingUpdate()
        {
            GenerateMapperUndo();

            UpdateDatasourceCommand update = DSD.CreateCommand( "DSD.Update" ) as UpdateDatasourceCommand;
            update.Env = _env;
            // AutoSync is turned off for the undo update before it runs.
            update.AutoSync = false;
            update.Execute( _mapperUndo );
         }

        private void Undo()
        {
            // Without an applied mapper there is nothing to roll back, so the connection is left
            // unchanged as well.
            if ( _mapper == null ) return;

            if ( IsUndoInformationSourceUpdateNedded() )
            {
                UndoInformationSourceUpdate();
            }

            UndoMappingUpdate();
        }
        #endregion // Undo

        public void Finish( ICommand source, CommandEventArgs e )
        {
            // Rollback runs only when the command reports an exception or an abort. A normal
            // finish only unsubscribes.
            if ( source.ExecutionException || source.ExecutionAborted )
            {
                Undo();

            }

            // Removing a newly created delegate works because delegates with the same target and
            // method are equal. Removing from both events stops Finish from running again on this
            // handler.
            source.ExecutionCanceled -= new CommandExecuteDelegate( Finish );
            source.OnExecutionFinished -= new CommandExecuteFinishedDelegate( Finish );
        }
    }
}
