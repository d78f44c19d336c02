/*
 * Checks the schema comparison helpers, which sort SQL column types into groups, normalise them
 * and decide which type changes are acceptable. It also checks that table schemas and data tables
 * survive XML writer and reader round trips. ReadBack writes a DbTable to XML text held in memory
 * and parses it back, so each storage test sees only what the XML carries.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Xunit;

namespace Prism.Libraries.QuestionComposition.Tests
{
    // Job: read source tables and schemas (comparing a source schema with the stored copy).
    public class SchemaTests
    {
        [Fact]
        public void ColumnTypesFallIntoGroups()
        {
            // Each assertion pins one group: Int is numeric, SmallDateTime is date-time and
            // NVarChar is text, while Udt falls to UNDECIDED.
            Assert.Equal(TableSchemaDifferencesHandler.TYPE_GROUPS.NUMERIC, TableSchemaDifferencesHandler.GetDataTypeGroup(SqlDbType.Int));
            Assert.Equal(TableSchemaDifferencesHandler.TYPE_GROUPS.DATE_TIME, TableSchemaDifferencesHandler.GetDataTypeGroup(SqlDbType.SmallDateTime));
            Assert.Equal(TableSchemaDifferencesHandler.TYPE_GROUPS.TEXT, TableSchemaDifferencesHandler.GetDataTypeGroup(SqlDbType.NVarChar));
            Assert.Equal(TableSchemaDifferencesHandler.TYPE_GROUPS.UNDECIDED, TableSchemaDifferencesHandler.GetDataTypeGroup(SqlDbType.Udt));
            // Normalising widens within a group: SmallInt maps to BigInt, and Money maps to the
            // CLR decimal type.
            Assert.Equal(SqlDbType.BigInt, TableSchemaDifferencesHandler.GetNormalizedTypeGroup(SqlDbType.SmallInt));
            Assert.Equal(typeof(decimal), TableSchemaDifferencesHandler.GetNormalizedClrType(SqlDbType.Money));
        }

        [Fact]
        public void OnlyWideningCastsAreAccepted()
        {
            // A cast is accepted only when it widens. Int to long and double to string pass, while
            // long to int and string to int are refused.
            Assert.True(TableSchemaDifferencesHandler.IsEqualOrCastable(typeof(int), typeof(long)));
            Assert.True(TableSchemaDifferencesHandler.IsEqualOrCastable(typeof(double), typeof(string)));
            Assert.False(TableSchemaDifferencesHandler.IsEqualOrCastable(typeof(long), typeof(int)));
            Assert.False(TableSchemaDifferencesHandler.IsEqualOrCastable(typeof(string), typeof(int)));
            // Structured columns are reported as unsupported.
            Assert.False(TableSchemaDifferencesHandler.IsSupported(SqlDbType.Structured));
        }

        [Fact]
        public void StoredIndexKeepsItsTable()
        {
            var schema = new TableSchema("p", "db", "orders", DateTime.MinValue, DateTime.MinValue, "", null);
            // The index is the only content added, so the round trip shows that its table name is
            // written and read back.
            schema.Indexes.Add(new TableIndex("ix_region", "orders"));

            var back = (TableSchema)new TableSchemaReader().Read(new TableSchemaWriter().Write(schema));
            Assert.Equal("orders", back.Indexes[0].TableName);
        }

        [Fact]
        public void StoredSchemaKeepsItsCrossClientFlag()
        {
            var schema = new TableSchema("p", "db", "orders", DateTime.MinValue, DateTime.MinValue, "", null);
            schema.CrossClient = true;

            Assert.True(((TableSchema)new TableSchemaReader().Read(new TableSchemaWriter().Write(schema))).CrossClient);
        }

        [Fact]
        public void StoredTableReadsBack()
        {
            var schema = new TableSchema("p", "db", "sales", DateTime.MinValue, DateTime.MinValue, "", null);
            schema.DataColumns.Add(new Databases.DataColumn("units", "units", SqlDbType.Int, 4));
            var table = new DbTable(schema);
            table.Rows.Add(new object[] { 7 });

            // The int 7 comes back as the string "7", so the value returned by ReadBack is text,
            // not the column's type.
            Assert.Equal("7", ReadBack(table).Rows[0][0]);
        }

        [Fact]
        public void StoredTableKeepsItsTextValues()
        {
            var schema = new TableSchema("p", "db", "sales", DateTime.MinValue, DateTime.MinValue, "", null);
            schema.DataColumns.Add(new Databases.DataColumn("region", "region", SqlDbType.NVarChar, 20));
            var table = new DbTable(schema);
            table.Rows.Add(new object[] { "North" });

            Assert.Equal("North", ReadBack(table).Rows[0][0]);
        }

        /// <summary>
        /// Writes through an XmlTextWriter into a StringWriter, then reads that text back with an
        /// XmlTextReader; no file is involved.
        /// </summary>
        private static DbTable ReadBack(DbTable table)
        {
            var xml = new StringWriter();
            new XmlTableWriter(new XmlTextWriter(xml)).Write(table);
            return (DbTable)new XmlTableReader(new XmlTextReader(new StringReader(xml.ToString()))).Read();
        }
    }
}
