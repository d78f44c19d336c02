/*
 * Plain mutable holder for a creation time, a row count and a table schema. DbDictionary receives
 * one as the out parameter of CreateTable and InsertTable.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases
{
	public class DBStatistics
	{
		private DateTime creationTime;
		private int numberOfRows;
		private ITableSchema tableSchema;


		public DBStatistics() {}


		public DateTime CreationTime
		{
			get { return creationTime; }
			set { creationTime = value; }
		}

		public int NumberOfRows
		{
			get { return numberOfRows; }
			set { numberOfRows = value; }
		}

		public ITableSchema TableSchema
		{
			get { return tableSchema; }
			set { tableSchema = value; }
		}
	}
}
