/*
 * Creates, fills, queries and drops tables over the inherited connection, using SQL built either
 * by a scripter or by abstract methods that each derived database supplies. Most writes go through
 * ExecuteNonQueryTransaction, which runs a list of statements in chunks of BulkInsertBatchSize,
 * one transaction per chunk. InsertTable drives the bulk path: it reads rows from an IDbReader,
 * converts each field by column type, turns each good row into an insert statement and flushes the
 * buffer every BulkInsertBatchSize rows. A manual-reset event is shared between InsertTable, which
 * resets it and polls it for each row, CancelStorageOperation, which sets it, and listeners, which
 * receive it through Notify. Several create and append methods switch the thread culture while
 * they run and restore it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text;
using System.Threading;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Functions;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using IBooleanExpression = Prism.Libraries.QuestionComposition.Databases.Translation.IBooleanExpression;

namespace Prism.Libraries.QuestionComposition.Databases
{
	public abstract
	class
	StorageDatabase :
	AnalyticDatabase,
	IStorageDatabase
	{
		internal const int
		STORAGE_NUMERIC_PRECISION = 20;

		internal const int
		STORAGE_NUMERIC_SCALE = 5;

		/// <summary>
		/// Manual-reset, so once CancelStorageOperation sets it, it stays signalled until the next
		/// InsertTable call resets it.
		/// </summary>
		private EventWaitHandle
		evCancel = new EventWaitHandle(false, EventResetMode.ManualReset);

		/// <summary>
		/// Sets both how many rows InsertTable buffers before it flushes and how many statements
		/// ExecuteNonQueryTransaction runs in one transaction.
		/// </summary>
		private int
		bulkInsertBatchSize = 65535;

		/// <summary>
		/// Lower-cased name of the table that TableExists checked last; TableExists, DeleteTable
		/// and DeleteView clear it.
		/// </summary>
		private string
		cachedTableExistsTable;

		private bool
		cachedTableExistsResult;

		/// <summary>
		/// Dialect-specific statements that insert every row of an in-memory table;
		/// CreateTable(ITable) and AppendTable add them after the create statements.
		/// </summary>
		protected abstract List<string>
		InsertSQL
		(
			string tableName,
			ITable table
		);

		protected abstract List<string>
		CreateTableSQL
		(
			string tableName,
			ITable table
		);

		/// <summary>
		/// Builds the index statements that CreateIndexes runs after validating every index.
		/// </summary>
		protected abstract List<string>
		CreateIndexSQL
		(
			string tableName,
			ITableIndexDictionary indexes
		);

		protected abstract List<string>
		DropTableSQL
		(
			string tableName
		);

		protected abstract List<string>
		DeleteAllRowsSQL
		(
			string tableName
		);

		protected abstract List<string>
		DeleteRowsByColumnValueSQL
		(
			string tableName,
			string filterColumnName,
			object filterColumnValue
		);

		protected abstract List<string>
		UpdateRowsByColumnValueSQL
		(
			string tableName,
			string columnName,
			object columnValue,
			string filterColumnName,
			object filterColumnValue
		);

		protected abstract string
		SelectRowsByColumnValueSQL
		(
			string tableName,
			string filterColumnName,
			object filterColumnValue
		);

		protected abstract string
		SelectAllRowsSQL
		(
			string tableName
		);

		/// <summary>
		/// Returns a query that lists table names; the out parameter names the result column that
		/// TableExists reads.
		/// </summary>
		protected abstract string
		SelectAllTableNamesSQL
		(
			string database,
			out string tableColumnName
		);

		/// <summary>
		/// Throws a StorageException (wrapping a plain Exception) when the table's presence differs
		/// from the expected value: passing true requires the table to exist, passing false
		/// requires it to be absent.
		/// </summary>
		protected
		void
		DemandTableExists
		(
			string tableName,
			bool exists
		)
		{
			
			if (this.TableExists(tableName) != exists)
			{
				string
				message;

				if (exists)
				{
					message =
						"Table '" +
						tableName +
						"' does not exist.";
				}

				else
				{
					message =
						"Table '" +
						tableName +
						"' already exists";
				}

				Exception
				exception = new Exception(message);

				throw new StorageException(exception);
			}
		}

		/// <summary>
		/// Runs one statement without an explicit transaction; runs more than one in chunks of
		/// BulkInsertBatchSize, each in its own transaction. With 150000 statements and the default
		/// size 65535, that gives transactions of 65535, 65535 and 18930 statements. Earlier chunks
		/// stay committed if a later one fails.
		/// </summary>
		protected
		void
		ExecuteNonQueryTransaction
		(
			List<string> commandTexts
		)
		{
			if (commandTexts == null)
			{
				throw new ArgumentNullException("commandTexts");
			}

			if (commandTexts.Count == 0)
			{
				throw new ArgumentException
				(
					"Argument 'commandText' cannot be empty."
				);
			}

			// This path opens no transaction and does not translate exceptions through the
			// exception provider.
			if (commandTexts.Count == 1)
			{
				this.
				ExecuteNonQuery(commandTexts[0]);

				return;
			}

			int
			i = 0;

			// A do-while loop is enough here because the count is at least two by this point.
			do
			{
				List<string>
				commandTextBatch = new List<string>();

				int
				batchSize;

				if (commandTexts.Count - i < this.BulkInsertBatchSize)
				{
					batchSize = commandTexts.Count - i;
				}

				else
				{
					batchSize = this.BulkInsertBatchSize;
				}

				commandTextBatch.AddRange
				(
					commandTexts.GetRange(i, batchSize)
				);

				i += batchSize;

				IDbTransaction
				transaction = connection.BeginTransaction();

				IDbCommand
				command = this.connection.CreateCommand();

				// In ADO.NET a timeout of 0 means the command waits without limit, which suits
				// large batches.
				command.CommandTimeout = 0;

				// One command object serves the whole chunk; only its CommandText changes for each
				// statement.
				command.Transaction = transaction;

				try
				{
					for (int j = 0; j < commandTextBatch.Count; j++)
					{
						command.CommandText = commandTextBatch[j];

						try
						{
							command.ExecuteNonQuery();
						}

						catch (Exception exception)
						{
							// Rollback undoes only the current chunk before the error is passed
							// on; chunks committed earlier stay.
							transaction.Rollback();

							// The provider may map the error to a DatabaseException; when it
							// returns null, the original exception is thrown.
							DatabaseException
							databaseException =
							this.
							GetExceptionProvider().
							QueryExecution
							(
								exception
							);

							if (databaseException != null)
							{
								throw databaseException;
							}

							throw exception;
						}
					}

					transaction.Commit();
				}

				finally
				{
					command.Dispose();

					transaction.Dispose();
				}

			} while (i < commandTexts.Count);
		}

		/// <summary>
		/// Returns the provider's affected-row count, with no transaction and no timeout.
		/// </summary>
		protected
		int
		ExecuteNonQuery
		(
			string commandText
		)
		{
			if (commandText == null)
			{
				throw new ArgumentNullException("commandText");
			}

			IDbCommand
			command = connection.CreateCommand();

			command.CommandTimeout = 0;

			command.CommandText = commandText;

			int
			rowsAffected = command.ExecuteNonQuery();

			command.Dispose();

			return rowsAffected;
		}

		/// <summary>
		/// Builds a schema whose columns follow the reader's field order, cloning each definition
		/// by name from the stored schema of tableName. Every field the reader returns must
		/// therefore exist in that table.
		/// </summary>
		protected
		TableSchema
		GetDataReaderSchema
		(
			string tableName,
			IDataReader dataReader
		)
		{
			TableSchema
			cachedTableSchema = this.GetTableSchema2(tableName);

			TableSchema
			schema = new TableSchema();

			for (int j = 0; j < dataReader.FieldCount; j++)
			{
				string
				columnName = dataReader.GetName(j);

				DataColumn
				column = cachedTableSchema.DataColumns[columnName];

				schema.DataColumns.Add(column.Clone());
			}

			return schema;
		}

		/// <summary>
		/// Runs only when there are subscribers. Cancellable notifications carry evCancel so that a
		/// listener can set it; the others carry null.
		/// </summary>
		protected
		void
		Notify
		(
			bool cancellable,
			DatabaseNotification notification
		)
		{
			if (this.OnNotify != null)
			{
				notification.CancelFlag =
					cancellable ? this.evCancel : null;

				this.OnNotify(notification);
			}
		}

		/// <summary>
		/// Runs the script generated from SqlCreateTableFromDump with the table name and file; any
		/// exception is swallowed and reported as false.
		/// </summary>
		public
		bool
		CreateTableDump(ITableSchema tableSchema, string fileName)
		{
			ISqlScripter
			sqlScripter = this.GetSqlScripter();

			try
			{
				ISqlCreateTableFromDump
				sqlCreateTable =
				new SqlCreateTableFromDump(tableSchema.TableName,fileName);

				this.ExecuteNonQuery(sqlScripter.GenerateScript(sqlCreateTable));
				return true;
			}
			catch (Exception exception)
			{
				return false;
			}
		}

		/// <summary>
		/// First creates the table from the schema, then runs the script generated from
		/// SqlCreateTableDump. Any failure returns false, and a table made by the first step is
		/// left in place.
		/// </summary>
		public
		bool
		CreateTableFromDump(ITableSchema tableSchema, string fileName)
		{
			ISqlScripter
			sqlScripter = this.GetSqlScripter();

			try
			{
				SqlCreateTable
				sqlCreateTable =
				new SqlCreateTable(tableSchema.TableName, tableSchema);
	
				this.ExecuteNonQueryTransaction(sqlScripter.GenerateScript(sqlCreateTable));

				ISqlCreateTableDump
				sqlCreateTableDump =
				new SqlCreateTableDump(tableSchema.TableName, fileName);

				this.ExecuteNonQuery(sqlScripter.GenerateScript(sqlCreateTableDump));
				return true;
			}
			catch (Exception exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns true whenever it returns at all; failures come out as exceptions from
		/// ExecuteNonQueryTransaction.
		/// </summary>
		public
		bool
		CreateView
		(
			string viewName,
			ISqlTable viewSql,
			bool temporary
		)
		{
			if (viewName == null)
			{
				throw new ArgumentNullException("tableName");
			}
			SqlCreateView sqlcreateView = new SqlCreateView(viewName, viewSql, temporary);
			ISqlScripter sqlScripter = this.GetSqlScripter();
			this.ExecuteNonQueryTransaction(sqlScripter.GenerateScript(sqlcreateView));
			return true;
		}

		/// <summary>
		/// Creates the table from the reader's schema, loads the rows through InsertTable, and then
		/// builds indexes only if the load returned true and the schema defines any. On an
		/// exception it drops the table and rethrows. A false result from a cancel or from rejected
		/// rows leaves the partly filled table in place.
		/// </summary>
		public
		virtual
		bool
		CreateTable
		(
			string tableName,
			IDbReader tableReader,
			InsertTableCallback errorCallback,
			out DBStatistics dbStatistics
		)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			if (tableReader == null)
			{
				throw new ArgumentNullException("tableReader");
			}

			dbStatistics = new DBStatistics();

			ISqlScripter
			sqlScripter = this.GetSqlScripter();

			SqlCreateTable
			sqlCreateTable =
			new SqlCreateTable(tableName, tableReader.TableSchema);

			this.ExecuteNonQueryTransaction(sqlScripter.GenerateScript(sqlCreateTable));

			// The time is taken after the create statements commit and before any rows are
			// inserted.
			dbStatistics.CreationTime = DateTime.Now;

			// The schema is cloned before it is renamed, so the reader's own schema keeps its
			// table name.
			dbStatistics.TableSchema = tableReader.TableSchema.Clone();

			dbStatistics.TableSchema.TableName = tableName;

			try
			{
				DBStatistics
				dbStats1;

				bool
				result =
				this.InsertTable(tableName, tableReader, errorCallback, out dbStats1);

				dbStatistics.NumberOfRows = dbStats1.NumberOfRows;

				// Indexes are built after the data load.
				if (result && tableReader.TableSchema.Indexes.Count > 0)
				{
					if (this.OnNotify != null)
					{
						this.OnNotify
						(
							DatabaseNotification.OperationInProgress
							(
								DateTime.Now,
								"Indexing",
								"data",
								-1, -1
							)
						);
					}

					this.ExecuteNonQueryTransaction
					(
						sqlScripter.GenerateScript(tableReader.TableSchema.Indexes)
					);
				}

				return result;
			}
			catch (Exception exception)
			{
				if (this.TableExists(tableName))
				{
					this.DeleteTable(tableName);
				}

				throw exception;
			}
		}

		/// <summary>
		/// Creates the table and then its indexes in two separate transaction runs, with no
		/// existence check. The statistics hold the caller's schema object itself, not a clone.
		/// </summary>
		public
		void
		CreateTable
		(
			string tableName,
			ITableSchema tableSchema,
			out DBStatistics dbStatistics
		)
		{
			dbStatistics = new DBStatistics();

			SqlCreateTable
			sqlCreateTable =
			new SqlCreateTable(tableName, tableSchema);

			ISqlScripter
			sqlScripter = this.GetSqlScripter();

			List<string>
			commandTexts = new List<string>();

			CultureInfo
			ci = Thread.CurrentThread.CurrentCulture;

			try
			{
				commandTexts.AddRange
				(
					sqlScripter.GenerateScript(sqlCreateTable)
				);

				this.ExecuteNonQueryTransaction(commandTexts);

				if (tableSchema.Indexes.Count > 0)
				{
					this.ExecuteNonQueryTransaction
					(
						sqlScripter.GenerateScript(tableSchema.Indexes)
					);
				}

				dbStatistics.CreationTime = DateTime.Now;

				dbStatistics.TableSchema = tableSchema;
			}

			finally
			{
				Thread.CurrentThread.CurrentCulture = ci;
			}
		}

		/// <summary>
		/// Passes false for insertEmptyRows, so rows that DataRow reports as empty are skipped.
		/// </summary>
		public
		bool
		InsertTable
		(
			string tableName,
			IDbReader tableReader,
			InsertTableCallback errorCallback,
			out DBStatistics dbStatistics
		)
		{
			return
			this.InsertTable
			(
				tableName,
				tableReader,
				errorCallback,
				false,
				out dbStatistics
			);
		}

		/// <summary>
		/// Returns false when cancelled, or when the error callback's first item asks for Cancel or
		/// Retry; otherwise returns true after the last flush. Batches flushed before a false
		/// return stay committed.
		/// </summary>
		public
		virtual
		bool
		InsertTable
		(
			string tableName,
			IDbReader tableReader,
			InsertTableCallback errorCallback,
			bool insertEmptyRows,
			out DBStatistics dbStatistics
		)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			if (tableReader == null)
			{
				throw new ArgumentNullException("tableReader");
			}

			// Clears any cancel left over from an earlier operation, so only a cancel issued
			// during this run stops it.
			this.evCancel.Reset();

			dbStatistics = new DBStatistics();

			SqlInsert
			sqlInsert1 = new SqlInsert(tableName, tableReader);

			ISqlScripter
			sqlScripter = this.GetSqlScripter();

			// The scripter receives the source schema's culture, the same culture passed to
			// GetDateTime below.
			sqlScripter.Culture =
			tableReader.TableSchema.Culture;

			// Used only as the total shown in progress notifications.
			int
			rowCountEstimate = tableReader.RowCount;

			CultureInfo
			ci = Thread.CurrentThread.CurrentCulture;

			try
			{
				Thread.CurrentThread.CurrentCulture = ci;

				int
				batchRowCount = 0;

				int
				totalRowCount = 0;

				List<string>
				commandTextCollection = new List<string>();

				List<IDataRow>
				erroneousRows = new List<IDataRow>();

				ITableSchema
				tableSchema = tableReader.TableSchema;

					while (tableReader.Read())
					{
						// A zero timeout polls the event without blocking; statements buffered
						// since the last flush are not sent.
						if (this.evCancel.WaitOne(0, false))
						{
							return false;
						}

						// values is indexed by schema column i, while j indexes reader fields and
						// advances only for columns without an Expression. With columns A, B
						// (expression) and C, reader fields 0 and 1 go to A and C.
						object[]
						values = new object[tableSchema.DataColumns.Count];

						int
						j = 0;

						bool
						hasErroneousData = false;

						for (int i = 0; i < values.Length; i++)
						{
							IDataColumn
							dataColumn =
							((IDataColumnContainer)tableSchema.DataColumns)[i];

							if (dataColumn.Expression != null)
							{
								// The expression object itself is stored as the value; it is not
								// evaluated here.
								object
								result = dataColumn.Expression;

								values[i] = result;
							}

							else
							{
								// The raw value is read before the typed getter so that the error
								// message can show it.
								object
								value = tableReader.GetValue(j);

								string
								dataType = null;

								// Each typed branch advances j and records the target type name in
								// finally, so both happen even when the conversion throws and the
								// catch below can report the type.
								try
								{
									// Null is checked first, so a null field stays null whatever
									// the column type.
									if (tableReader.IsNull(j))
									{
										values[i] = null;

										j += 1;
									}

									else if (dataColumn.IsDateTime)
									{
										try
										{
											values[i] =
											tableReader.GetDateTime
											(
												j,
												tableSchema.Culture
											);
										}

										finally
										{
											dataType = "Date/Time";

											j += 1;
										}
									}

									else if
									(
										dataColumn.DataType == SqlDbType.SmallInt
									)
									{
										try
										{
											values[i] = tableReader.GetInt16(j);
										}

										finally
										{
											dataType = "Small Integer";

											j += 1;
										}
									}

									else if
									(
										dataColumn.DataType == SqlDbType.BigInt
									)
									{
										try
										{
											values[i] = tableReader.GetInt64(j);
										}

										finally
										{
											dataType = "Large Integer";

											j += 1;
										}
									}

									else if
									(
										dataColumn.IsNumeric &&
										dataColumn.IsFloatingPoint
									)
									{
										try
										{
											values[i] = tableReader.GetDouble(j);
										}

										finally
										{
											dataType = "Floating Point";

											j += 1;
										}
									}

									else if (dataColumn.IsNumeric)
									{
										try
										{
											values[i] = tableReader.GetInt32(j);
										}

										finally
										{
											dataType = "Integer";

											j += 1;
										}
									}

									else
									{
										try
										{
											values[i] = tableReader.GetString(j);
										}
										finally
										{
											dataType = "Text";

											j += 1;
										}
									}
								}

								catch
								{
									string
									message =
									"Error converting value '" +
									value.ToString() +
									"' to " +
									dataType +
									".";

									values[i] =
									new ErroneousRowItem
									(
										tableSchema.DatabaseName,
										tableSchema.TableName,
										j,
										totalRowCount,
										value,
										message
									);

									hasErroneousData = true;
								}
							}			
						}

						IDataRow
						row = new DataRow(values);

						// Rows with errors are never inserted here; they are held for the callback
						// after the loop.
						if (hasErroneousData)
						{
							erroneousRows.Add(row);
						}

						else if
						(!row.IsEmpty || insertEmptyRows && row.IsEmpty)
						{
							string
							commandText =
							sqlScripter.GenerateScript(tableName, tableSchema, row);

							commandTextCollection.Add(commandText);
						}

						int
						remainder;

						// batchRowCount counts every row read, including skipped and erroneous
						// ones. Progress fires at batch rows 0, 2000, 4000 and so on, and on the
						// last row of a batch, which is 65534 with the default size.
						Math.DivRem(batchRowCount, 2000, out remainder);

						if (remainder == 0 || batchRowCount == this.BulkInsertBatchSize-1)
						{
							this.Notify
							(
								true,
								DatabaseNotification.OperationInProgress
								(
									DateTime.Now,
									"Processing incoming data",
									"rows",
									totalRowCount,
									rowCountEstimate
								)
							);
						}

						batchRowCount++;

						totalRowCount++;

						// Because the buffer never holds more statements than BulkInsertBatchSize,
						// each flush fits in one ExecuteNonQueryTransaction chunk and therefore
						// one transaction. The notification is not cancellable because that method
						// does not poll evCancel.
						if (batchRowCount == this.BulkInsertBatchSize)
						{
							this.Notify
							(
								false,
								DatabaseNotification.OperationInProgress
								(
									DateTime.Now,
									"Inserting batch (" +
									commandTextCollection.Count.ToString() +
									" rows)",
									"",
									-1, -1
								)
							);

							if (commandTextCollection.Count > 0)
							{
								this.ExecuteNonQueryTransaction(commandTextCollection);
							}

							commandTextCollection.Clear();

							batchRowCount = 0;
						}
					}

				// Error rows are handled only after every row has been read and earlier batches
				// committed. The callback gets every ErroneousRowItem from every error row.
				if (erroneousRows.Count > 0)
				{
					List<ErroneousRowItem>
					erroneousRowItemCollection = new List<ErroneousRowItem>();

					for (int i = 0; i < erroneousRows.Count; i++)
					{
						IDataRow
						row = erroneousRows[i];

						for (int j = 0; j < row.ItemCount; j++)
						{
							if (row[j] is ErroneousRowItem)
							{
								erroneousRowItemCollection.Add
								(
									row[j] as ErroneousRowItem
								);
							}
						}
					}

					errorCallback.Invoke(erroneousRowItemCollection);

					// Only the first item's Behaviour decides the outcome. Cancel and Retry both
					// return false before the final partial batch is sent, and any other value
					// goes on to insert it.
					switch (erroneousRowItemCollection[0].Behaviour)
					{
					case InsertionErrorBehaviour.Cancel:

						return false;

					case InsertionErrorBehaviour.Retry:

						return false;
					}
				}

				// Sends whatever is left after the last full batch; nothing runs if the buffer is
				// empty.
				if (commandTextCollection.Count > 0)
				{
					this.Notify
					(
						false,
						DatabaseNotification.OperationInProgress
						(
							DateTime.Now,
							"Inserting batch (" +
							commandTextCollection.Count.ToString() +
							" rows)",
							"",
							-1, -1
						)
					);

					this.ExecuteNonQueryTransaction(commandTextCollection);
				}

				// Counts every row read, including empty rows skipped and error rows that were let
				// through.
				dbStatistics.NumberOfRows = totalRowCount;

				return true;
			}
		
			finally
			{
				Thread.CurrentThread.CurrentCulture = ci;
			}
		}

		/// <summary>
		/// Runs a SELECT built from sqlSelect and wraps the reader with a schema taken from the
		/// stored columns of tableName. The inherited cancel flag is checked before and after
		/// ExecuteReader; if it is set, the method returns null and closes any open reader.
		/// </summary>
		public
		IDbReader
		ExecuteTableReader
		(
			string tableName,
			ISqlTable sqlSelect
		)
		{
			if (this.connection == null)
			{
				throw new InvalidOperationException
				(
					"There is no open connection to the database."
				);
			}

			// Cleared at the start so that a cancel from an earlier query does not stop this one.
			this.cancel = false;

			this.executingCommand = this.CreateCommand(this.connection);

			this.executingCommand.CommandText =
			this.GetSqlScripter().GenerateScript(sqlSelect);

			this.executingCommand.CommandTimeout = 0;

			try
			{
				try
				{
					if (this.cancel)
					{
						return null;
					}

					IDataReader
					dataReader = this.executingCommand.ExecuteReader();

					if (this.cancel)
					{
						dataReader.Close();

						return null;
					}

					TableSchema
					tableSchema = this.GetDataReaderSchema(tableName, dataReader);

					tableSchema.TableName = tableName;

					return this.CreateTableReader(dataReader, tableSchema, true);
				}

				catch (Exception exception)
				{
					DatabaseException
					databaseException =
					this.GetExceptionProvider().QueryExecution(exception);

					if (databaseException == null)
					{
						throw exception;
					}

					throw databaseException;
				}
			}

			finally
			{
				this.executingCommand.Dispose();

				this.executingCommand = null;
			}
		}

		/// <summary>
		/// Works like ExecuteTableReader, but the command text comes from TranslateUalQuery over
		/// tableExp. The pivot schema is taken from the query before execution rather than from the
		/// reader.
		/// </summary>
		public
		IDbReader
		ExecutePivotReader
		(
			SqlTable tableExp,
			Query query
		)
		{
			if (this.connection == null)
			{
				throw new InvalidOperationException
				(
					"There is no open connection to the database."
				);
			}

			this.cancel = false;

			this.executingCommand = this.CreateCommand(connection);

			IPivotSchema
			pivotColumns = this.GetQueryPivotSchema(query);

			TranslationData
			translationData = new TranslationData(tableExp);

			executingCommand.CommandText =
			this.TranslateUalQuery(query, translationData);

			this.executingCommand.CommandTimeout = 0;

			try
			{
				try
				{
					if (this.cancel)
					{
						return null;
					}

					IDataReader
					dataReader = executingCommand.ExecuteReader();

					if (this.cancel)
					{
						dataReader.Close();

						return null;
					}

					// Clearing the field before returning keeps the finally block from disposing
					// the command behind the returned reader; on the null and exception paths the
					// command is disposed.
					this.executingCommand = null;

					return this.CreatePivotReader(dataReader, pivotColumns, true);
				}
				
				catch (Exception exception)
				{
					DatabaseException
					databaseException =
					this.GetExceptionProvider().QueryExecution(exception);

					if (databaseException == null)
					{
						throw exception;
					}

					throw databaseException;
				}
			}
		
			finally
			{
				if (this.executingCommand != null)
				{
					this.executingCommand.Dispose();
				}

				this.executingCommand = null;
			}
		}

		/// <summary>
		/// Runs the dialect's delete-all statements without first checking that the table exists.
		/// </summary>
		public
		void
		EmptyTable
		(
			string tableName
		)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			List<string>
			commands = this.DeleteAllRowsSQL(tableName);

			this.ExecuteNonQueryTransaction(commands);
		}

		/// <summary>
		/// Requires the table to exist, so a missing table raises StorageException before any SQL
		/// runs.
		/// </summary>
		public
		void
		DeleteTable
		(
			string tableName
		)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			this.DemandTableExists(tableName, true);

			this.cachedTableExistsTable = null;

			ISqlScripter
			sqlScripter = this.GetSqlScripter();

			SqlDropTable
			sqlDropTable = new SqlDropTable(tableName, null);

			List<string>
			commands = sqlScripter.GenerateScript(sqlDropTable);	

			this.ExecuteNonQueryTransaction(commands);
		}

		/// <summary>
		/// The existence check goes through TableExists, so the view's name must appear in the list
		/// that SelectAllTableNamesSQL returns.
		/// </summary>
		public
		void
		DeleteView
		(
			string viewName
		)
		{
			if (viewName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			this.DemandTableExists(viewName, true);

			this.cachedTableExistsTable = null;

			ISqlScripter
			sqlScripter = this.GetSqlScripter();

			SqlDropView
			sqlDropView = new SqlDropView(viewName, null);

			List<string>
			commands = sqlScripter.GenerateScript(sqlDropView);

			this.ExecuteNonQueryTransaction(commands);
		}

		/// <summary>
		/// Checks every index before creating any. An index with no columns, more than
		/// MaxColumnsPerIndex columns, or a TotalRealSize above MaxIndexSize throws
		/// StorageException, and no index is created.
		/// </summary>
		public
		void
		CreateIndexes
		(
			string tableName,
			ITableIndexDictionary indexes
		)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			if (indexes == null)
			{
				throw new ArgumentNullException("indexes");
			}

			for (int i = 0; i < indexes.Count; i++)
			{
				ITableIndex
				index = ((ITableIndexContainer)indexes)[i];

				if (index.Columns.Count == 0)
				{
					Exception
					exception =
					new Exception
					(
						"Index '" + index.Name + "' has no columns defined."
					);

					throw new StorageException(exception);
				}

				if (index.Columns.Count > this.MaxColumnsPerIndex)
				{
					Exception
					exception =
					new Exception
					(
						"Index '" +
						index.Name +
						"' contains more columns than allowed."
					);

					throw new StorageException(exception);
				}

				if (index.Columns.TotalRealSize > this.MaxIndexSize)
				{
					Exception
					exception =
					new Exception
					(
						"Index '" + index.Name + "' is too big."
					);

					throw new StorageException(exception);
				}
			}

			List<string>
			sqlCommands = this.CreateIndexSQL(tableName, indexes);

			// The count check is needed because ExecuteNonQueryTransaction throws on an empty
			// list, for example when the dictionary holds no indexes.
			if (sqlCommands.Count > 0)
			{
				this.ExecuteNonQueryTransaction(sqlCommands);
			}
		}

		/// <summary>
		/// Requires the table to exist. A null filter value builds WHERE with two constants both
		/// equal to 1, which matches every row and ignores filterColumnName. Otherwise it deletes
		/// rows where the filter column equals the value.
		/// </summary>
		public
		void
		DeleteRows
		(
			string tableName,
			string filterColumnName,
			string filterColumnValue
		)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			this.DemandTableExists(tableName, true);

			ISqlScripter
			sqlScripter = this.GetSqlScripter();

			List<string>
			commands = null;

			if (filterColumnValue == null)
			{
				SqlDelete
				sqlDelete = new SqlDelete(tableName, (string)null);

				// Constant columns get fresh GUID names so that their names cannot clash with each
				// other or with real columns.
				SqlColumn
				sqlColumnConstant1 =
				new SqlColumn
				(
					Guid.NewGuid().ToString(),
					(SqlTable)null,null
				);

				sqlColumnConstant1.IsConstant = true;

				sqlColumnConstant1.ConstantValue = 1;

				SqlColumn
				sqlColumnConstant2 =
				new SqlColumn
				(
					Guid.NewGuid().ToString(),
					(SqlTable)null,null
				);

				sqlColumnConstant2.IsConstant = true;

				sqlColumnConstant2.ConstantValue = 1;

				sqlDelete.WhereClause =
				new ComparisonExpression
				(
					ComparisonOperator.EqualTo,
					sqlColumnConstant1,
					sqlColumnConstant2
				);

				commands = sqlScripter.GenerateScript(sqlDelete);
			}

			else
			{
				SqlDelete
				sqlDelete = new SqlDelete(tableName, (string)null);

				SqlColumn
				sqlFilterColumn =
				new SqlColumn(filterColumnName, (SqlTable)null,null);

				SqlColumn
				sqlColumnConstant =
				new SqlColumn
				(
					Guid.NewGuid().ToString(),
					(SqlTable)null,null
				);

				sqlColumnConstant.IsConstant = true;

				sqlColumnConstant.ConstantValue = filterColumnValue;

				sqlDelete.WhereClause =
				new ComparisonExpression
				(
					ComparisonOperator.EqualTo,
					sqlFilterColumn,
					sqlColumnConstant
				);

				commands = sqlScripter.GenerateScript(sqlDelete);
			}

			this.ExecuteNonQueryTransaction(commands);
		}

		/// <summary>
		/// Runs one DELETE per slicer, each on its own without a transaction, and returns the sum
		/// of the affected-row counts. Only the first statement the scripter produces is used. A
		/// slicer that is neither RangeSlicer nor MemberSlicer leaves delete null, and
		/// ExecuteNonQuery then throws ArgumentNullException.
		/// </summary>
		public
		int
		DeleteRows
		(
			string tableName,
			SlicerCollection filters
		)
		{
			ISqlScripter
			sqlScripter = this.GetSqlScripter();

			int
			totalRows = 0;

			for (int i = 0; i < filters.Count; i++)
			{
				ISlicer
				filter = filters[i];

				string
				delete = null;

				if (filter is RangeSlicer)
				{
					IMemberExpression
					startMemberExpression =
					(IMemberExpression)
					(
						filter as IParameterized
					).Parameters["Start Member"].Value.AsIAssignable;

					IMemberExpression
					endMemberExpression =
					(IMemberExpression)
					(
						filter as IParameterized
					).Parameters["End Member"].Value.AsIAssignable;

					// An end that is not an IMember keeps these defaults, so the BETWEEN range is
					// open on that side.
					DateTime
					dateTime1 = DateTime.MinValue;

					DateTime
					dateTime2 = DateTime.MaxValue;

					if (startMemberExpression is IMember)
					{
						dateTime1 =
						(startMemberExpression as IMember).DateTimeInfo.AsDateTime;
					}

					if (endMemberExpression is IMember)
					{
						dateTime2 =
						(endMemberExpression as IMember).DateTimeInfo.AsDateTime;
					}

					SqlDelete
					sqlDelete = new SqlDelete(tableName, (string)null);

					SqlColumn
					sqlFilterColumn =
					new SqlColumn(filter.Dimensionality.BaseColumn, (SqlTable)null,null);

					SqlColumn
					sqlColumnConstant1 =
					new SqlColumn
					(
						Guid.NewGuid().ToString(),
						(SqlTable)null,null
					);

					sqlColumnConstant1.IsConstant = true;

					sqlColumnConstant1.ConstantValue = dateTime1;

					SqlColumn
					sqlColumnConstant2 =
					new SqlColumn
					(
						Guid.NewGuid().ToString(),
						(SqlTable)null,null
					);

					sqlColumnConstant2.IsConstant = true;

					sqlColumnConstant2.ConstantValue = dateTime2;

					sqlDelete.WhereClause =
					new BetweenExpression
					(
						sqlFilterColumn,
						sqlColumnConstant1,
						sqlColumnConstant2
					);

					delete = sqlScripter.GenerateScript(sqlDelete)[0];
				}

				else if (filter is MemberSlicer)
				{
					MemberReadOnlyCollection
					members =
					(filter as MemberSlicer).Members;

					SqlColumn
					sqlFilterColumn =
					new SqlColumn(filter.Dimensionality.BaseColumn, (SqlTable)null,null);

					IBooleanExpression
					bc = null;

					// Each new comparison is placed before the chain built so far: for members a,
					// b and c the condition reads c OR (b OR a).
					for (int j = 0; j < members.Count; j++)
					{
						IBooleanExpression
						boolExpression =
						new ComparisonExpression
						(
							ComparisonOperator.EqualTo,
							sqlFilterColumn,
							((IAssignable)members[j]).Name
						);

						if (bc == null)
						{
							bc = boolExpression;
						}

						else
						{
							bc = new BinaryBooleanOperator
							(
								BooleanOperator.Or,
								boolExpression,
								bc
							);
						}
					}

					SqlDelete
					sqlDelete = new SqlDelete(tableName, (string)null);

					sqlDelete.WhereClause = bc;

					delete = sqlScripter.GenerateScript(sqlDelete)[0];
				}

				totalRows += this.ExecuteNonQuery(delete);
			}

			return totalRows;
		}

		/// <summary>
		/// Requires the table to exist, then runs the scripted add-column statements.
		/// </summary>
		public
		void
		AddColumn
		(
			string tableName,
			IDataColumn column
		)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			if (column == null)
			{
				throw new ArgumentNullException("column");
			}

			this.DemandTableExists(tableName, true);

			SqlAddColumn
			sql = new SqlAddColumn(tableName, column);

			ISqlScripter
			sqlScripter = this.GetSqlScripter();

			List<string>
			commands = sqlScripter.GenerateScript(sql);

			this.ExecuteNonQueryTransaction(commands);
		}

		/// <summary>
		/// Requires the table to exist; how a null filter column or value is handled is up to the
		/// dialect's UpdateRowsByColumnValueSQL.
		/// </summary>
		public
		void
		UpdateRows
		(
			string tableName,
			string columnName,
			object columnValue,
			string filterColumnName,
			object filterColumnValue
		)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			if (columnName == null)
			{
				throw new ArgumentNullException("filterColumnName");
			}

			this.DemandTableExists(tableName, true);

			List<string>
			commands =
			this.UpdateRowsByColumnValueSQL
			(
				tableName,
				columnName,
				columnValue,
				filterColumnName,
				filterColumnValue
			);

			this.ExecuteNonQueryTransaction(commands);
		}

		/// <summary>
		/// Stops InsertTable at its next row check. The event stays set until InsertTable resets it
		/// at the start of its next call.
		/// </summary>
		public
		void
		CancelStorageOperation()
		{
			this.evCancel.Set();
		}

		/// <summary>
		/// A null name returns false without a query. Otherwise it runs the full table-name query
		/// on each call and compares names after ToLower, so the match ignores case.
		/// </summary>
		public
		bool
		TableExists
		(
			string tableName
		)
		{
			if (tableName == null)
			{
				return false;
			}

			tableName = tableName.ToLower();

			string
			columnName;

			string
			cmd = this.SelectAllTableNamesSQL(this.databaseName, out columnName);

			this.cachedTableExistsTable = null;

			IDbCommand
			command = this.connection.CreateCommand();

			command.CommandText = cmd;

			using (IDataReader dataReader = command.ExecuteReader())
			{
				int
				valueIndex = dataReader.GetOrdinal(columnName);

				try
				{
					while (dataReader.Read())
					{
						if
						(
							!dataReader.IsDBNull(valueIndex) &&
							tableName == dataReader.GetString(valueIndex).ToLower()
						)
						{
							this.cachedTableExistsTable = tableName;
							this.cachedTableExistsResult = true;

							return true;
						}
					}

					// Reached only after every listed name has been compared without a match.
					this.cachedTableExistsTable = tableName;
					this.cachedTableExistsResult = false;

					return false;
				}

				finally
				{
					dataReader.Close();

					command.Dispose();
				}
			}
		}

		public
		int
		BulkInsertBatchSize
		{
			get
			{
				return this.bulkInsertBatchSize;
			}
			set
			{
				// Zero or negative values are rejected because both batching loops advance by this
				// amount.
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}

				this.bulkInsertBatchSize = value;
			}
		}

		/// <summary>
		/// Requires the table to be absent. The create and insert statements are joined into one
		/// list, so up to BulkInsertBatchSize statements run in a single transaction together with
		/// the table creation. For example, 1 create and 3 inserts make 4 statements in one
		/// transaction. Indexes follow through CreateIndexes.
		/// </summary>
		public virtual void CreateTable(ITable table)
		{
			if (table == null) {throw new ArgumentNullException("table");}
			CultureInfo ci = Thread.CurrentThread.CurrentCulture;
			try {
				string tableName = table.Name;
				// With useUserOverride false, culture-sensitive formatting while the statements
				// are built and run follows stock en-GB settings; the caller's culture is restored
				// in finally.
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB", false);
				this.DemandTableExists(tableName, false);
				List<string> list = this.CreateTableSQL(tableName, table);
				List<string> collection = this.InsertSQL(tableName, table);
				list.AddRange(collection);
				this.ExecuteNonQueryTransaction(list);
				this.CreateIndexes(tableName, table.Indexes);
			} finally {
				Thread.CurrentThread.CurrentCulture = ci;
			}
		}

		/// <summary>
		/// Creates the table only when it is missing, then appends the rows and calls CreateIndexes
		/// each time. If the table exists and InsertSQL returns no statements, the empty list makes
		/// ExecuteNonQueryTransaction throw.
		/// </summary>
		public virtual void AppendTable(ITable table)
		{
			if (table == null) {throw new ArgumentNullException("table");}
			CultureInfo ci = Thread.CurrentThread.CurrentCulture;
			try {
				string tableName = table.Name;
				Thread.CurrentThread.CurrentCulture = new CultureInfo("en-GB", false);
				List<string> list;
				if (!this.TableExists(tableName)) {
					list = this.CreateTableSQL(tableName, table);
				} else {
					list = new List<string>();
				}
				List<string> collection = this.InsertSQL(tableName, table);
				list.AddRange(collection);
				this.ExecuteNonQueryTransaction(list);
				this.CreateIndexes(tableName, table.Indexes);
			} finally {
				Thread.CurrentThread.CurrentCulture = ci;
			}
		}

		/// <summary>
		/// Requires the table to be absent. Unlike CreateTable(ITable), it leaves the culture
		/// unchanged and creates no indexes.
		/// </summary>
		public void CreateEmptyTable(ITable table)
		{
			if (table == null) {throw new ArgumentNullException("table");}
			string tableName = table.Name;
			this.DemandTableExists(tableName, false);
			List<string> commands = this.CreateTableSQL(tableName, table);
			this.ExecuteNonQueryTransaction(commands);
		}

		/// <summary>
		/// Requires the table to exist and builds the result from its raw stored schema. Each row
		/// is copied as an object array in reader field order. No command timeout is set, so the
		/// provider's default applies.
		/// </summary>
		public ITable SelectRows(string tableName, string filterColumnName, object filterColumnValue)
		{
			if (tableName == null) {throw new ArgumentNullException("tableName");}
			this.DemandTableExists(tableName, true);
			Table table = new Table(this.GetRawTableSchema(tableName));
			IDbCommand dbCommand = this.connection.CreateCommand();
			dbCommand.CommandText = this.SelectRowsByColumnValueSQL(tableName, filterColumnName, filterColumnValue);
			using (IDataReader dataReader = dbCommand.ExecuteReader())
			{
				while (dataReader.Read()) {
					object[] array = new object[dataReader.FieldCount];
					dataReader.GetValues(array);
					table.DataRows.Add(array);
				}
			}
			dbCommand.Dispose();
			return table;
		}
	}
}
