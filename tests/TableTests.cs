/*
 * Tests the AccessDB table operations against temporary databases. These cover creating a table
 * from a DataTable with or without its rows, and reading its structure and data back with the .NET
 * types and text lengths kept. They also cover copying and dropping tables, copying a column,
 * inserting records with every supported value kind, pulling rows from another database file, and
 * running a batch of commands. People builds the shared sample table, and AssertSameRows compares
 * rows in order. The last tests fix the mapping from .NET types to Jet type names and quoting, and
 * show that SolnovanDB itself throws for operations no subclass has supplied.
 */
using System;
using System.Data;
using System.Globalization;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.DradaRex.Providers.Microsoft.Access;
using Xunit;

namespace Talrilia.DradaRex.Tests
{
    public class TableTests : TempDatabases
    {
        private static DataTable People()
        {
            DataTable people = new DataTable();
            // A MaxLength of 40 is expected to make the column TEXT (40), as the DataTypes cases
            // show, and to be read back as 40.
            people.Columns.Add("Name", typeof(string)).MaxLength = 40;
            people.Columns.Add("Age", typeof(int));
            people.Columns.Add("Born", typeof(DateTime));
            people.Rows.Add("Ann", 34, new DateTime(1992, 5, 1));
            people.Rows.Add("Bob", 27, new DateTime(1999, 8, 2));
            return people;
        }

        private static void AssertSameRows(DataTable expected, DataTable actual)
        {
            // Row counts are compared first, then each row's values in order, so both row order
            // and column order must match.
            Assert.Equal(expected.Rows.Count, actual.Rows.Count);
            for (int i = 0; i < expected.Rows.Count; i++)
                Assert.Equal(expected.Rows[i].ItemArray, actual.Rows[i].ItemArray);
        }

        [Fact]
        public void CreateTableWithStructureAndData()
        {
            AccessDB db = Open();
            db.CreateTable("People", People(), false);
            // The third argument true creates the columns only, so Empty gets no rows.
            db.CreateTable("Empty", People(), true);

            DataTable structure = db.GetTableStructure("People");
            Assert.Equal(0, structure.Rows.Count);
            Assert.Equal(new[] { typeof(string), typeof(int), typeof(DateTime) },
                new[] { structure.Columns[0].DataType, structure.Columns[1].DataType, structure.Columns[2].DataType });
            Assert.Equal(40, structure.Columns["Name"].MaxLength);
            AssertSameRows(People(), db.GetTableData("People"));
            Assert.Equal(0, db.GetTableData("Empty").Rows.Count);

            // The name PEOPLE differs only in case, and it is still refused as an existing table.
            Assert.Equal("Table already exists", Assert.Throws<SolnovanException>(() => db.CreateTable("PEOPLE", People(), true)).Message);
        }

        [Fact]
        public void CopyTableReplacesTheDestination()
        {
            AccessDB db = Open();
            db.CreateTable("People", People(), false);
            // Copy already exists with a different column. After CopyTable it must carry People's
            // columns, the Name length of 40 and People's rows, so the old table is replaced.
            db.ExecuteCommand("CREATE TABLE [Copy] ([Other] INTEGER)");

            db.CopyTable("People", "Copy");
            DataTable copy = db.GetTableData("Copy");
            Assert.Equal("Name", copy.Columns[0].ColumnName);
            Assert.Equal(40, db.GetTableStructure("Copy").Columns["Name"].MaxLength);
            AssertSameRows(People(), copy);
        }

        [Fact]
        public void DropTable()
        {
            AccessDB db = Open();
            db.CreateTable("People", People(), true);
            // The lower-case name still drops the table, and dropping a table that no longer
            // exists does not throw.
            db.DropTable("people");
            Assert.False(db.HasTable("People"));
            db.DropTable("People");
        }

        [Fact]
        public void CopyField()
        {
            AccessDB db = Open();
            db.CreateTable("People", People(), false);

            // The new Birthday column takes Born's type, DateTime, and each row's Born value.
            db.CopyField("People", "Born", "Birthday");
            DataTable people = db.GetTableData("People");
            Assert.Equal(typeof(DateTime), people.Columns["Birthday"].DataType);
            foreach (DataRow row in people.Rows)
                Assert.Equal(row["Born"], row["Birthday"]);
        }

        [Fact]
        public void CopyFieldRemovesTheNewFieldWhenTheCopyFails()
        {
            AccessDB db = Open();
            db.CreateTable("People", People(), false);
            // The trigger aborts every UPDATE on People, so CopyField cannot fill Years. It must
            // report the failure and remove the Years column it added.
            db.ExecuteCommand("CREATE TRIGGER [ReadOnly] BEFORE UPDATE ON [People] BEGIN SELECT RAISE(ABORT, 'read only'); END");

            Assert.Equal("Error copying origin field data", Assert.Throws<SolnovanException>(() => db.CopyField("People", "Age", "Years")).Message);
            Assert.False(db.GetTableStructure("People").Columns.Contains("Years"));
        }

        [Fact]
        public void InsertRecordWithEveryValueKind()
        {
            DataTable record = new DataTable();
            record.Columns.Add("Name", typeof(string));
            record.Columns.Add("Count", typeof(int));
            record.Columns.Add("Ratio", typeof(double));
            record.Columns.Add("Active", typeof(bool));
            record.Columns.Add("Created", typeof(DateTime));
            record.Columns.Add("Photo", typeof(byte[]));
            record.Columns.Add("Note", typeof(string));
            // One row covers a string with an apostrophe, an int, a fractional double, a bool, a
            // date with a time, bytes including 0 and 255, and a null Note given as DBNull.
            record.Rows.Add("O'Hara", 7, 2.5, true, new DateTime(2026, 12, 13, 10, 30, 0), new byte[] { 1, 0, 255 }, DBNull.Value);
            AccessDB db = Open();
            // Clone copies the columns without the row, and true creates the table empty, so the
            // insert adds the only row.
            db.CreateTable("Records", record.Clone(), true);

            db.InsertRecord("Records", record.Rows[0]);
            AssertSameRows(record, db.GetTableData("Records"));
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The second insert runs under de-DE, where numbers and dates format differently.
            // After ImportRow adds the same row to the expected table, both stored rows must still
            // match.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try { db.InsertRecord("Records", record.Rows[0]); }
            finally { CultureInfo.CurrentCulture = culture; }
            record.ImportRow(record.Rows[0]);
            AssertSameRows(record, db.GetTableData("Records"));

            // An empty table name is rejected, with the tableName parameter named in the message.
            SolnovanInvalidParameterException error = Assert.Throws<SolnovanInvalidParameterException>(() => db.InsertRecord("", record.Rows[0]));
            Assert.Contains("tableName", error.Message);
        }

        [Fact]
        public void InsertRemoteTableContent()
        {
            // The remote file is filled and closed first, so that its People rows can then be read
            // into the local People table by path.
            AccessDB remote = Open(NewFile("remote.mdb"));
            remote.CreateTable("People", People(), false);
            string remotePath = remote.DatabasePath;
            remote.CloseConnection();
            AccessDB db = Open();
            db.CreateTable("People", People(), true);

            db.InsertRemoteTableContent("People", remotePath, "People");
            AssertSameRows(People(), db.GetTableData("People"));
        }

        [Fact]
        public void ExecuteCommandsRunsEachInOrder()
        {
            AccessDB db = Open();
            db.ExecuteCommands(new[] { "CREATE TABLE [Log] ([Line] INTEGER)", "INSERT INTO [Log] VALUES (1)", "INSERT INTO [Log] VALUES (2)" });
            // The commands run in array order, so the table exists before the two inserts.
            Assert.Equal(2, db.GetTableData("Log").Rows.Count);

            db.CloseConnection();
            // After CloseConnection, the batch fails with the same "No database connection"
            // message as a single command.
            Assert.Equal("No database connection", Assert.Throws<SolnovanException>(() => db.ExecuteCommands(new[] { "DROP TABLE [Log]" })).Message);
        }

        [Theory]
        [InlineData(typeof(string), 0, "TEXT (255)", true)]
        [InlineData(typeof(string), 40, "TEXT (40)", true)]
        [InlineData(typeof(DateTime), 0, "DATETIME", true)]
        [InlineData(typeof(short), 0, "INTEGER", false)]
        [InlineData(typeof(int), 0, "INTEGER", false)]
        [InlineData(typeof(long), 0, "LONG", false)]
        [InlineData(typeof(bool), 0, "BIT", false)]
        [InlineData(typeof(double), 0, "DOUBLE", false)]
        [InlineData(typeof(byte[]), 0, "OLEOBJECT", false)]
        public void DataTypes(Type type, int length, string dbType, bool quoted)
        {
            // String length 0 gives TEXT (255), while a positive length is used as given. short
            // and int both map to INTEGER. Only string and DateTime values need quotes.
            Assert.Equal(dbType, new AccessDB().GetDBDataTypeString(type, length));
            Assert.Equal(quoted, AccessDB.DataTypeRequiresSQLQuotes(type));
        }

        [Fact]
        public void UnsupportedDataType()
        {
            // decimal has no mapping, so both the type-name lookup and the quoting lookup throw
            // "Unsupported data type".
            Assert.Equal("Unsupported data type", Assert.Throws<SolnovanException>(() => new AccessDB().GetDBDataTypeString(typeof(decimal), 0)).Message);
            Assert.Equal("Unsupported data type", Assert.Throws<SolnovanException>(() => AccessDB.DataTypeRequiresSQLQuotes(typeof(decimal))).Message);
        }

        [Fact]
        public void BaseOperationsThrowUntilOverridden()
        {
            SolnovanDB db = new SolnovanDB();
            // SuppressFinalize stops the runtime from calling any finalizer on this instance.
            GC.SuppressFinalize(db);
            Assert.Throws<SolnovanVirtualFunctionException>(() => db.OpenConnection());
            // Even reading the IsConnected property throws in the base class.
            Assert.Throws<SolnovanVirtualFunctionException>(() => db.IsConnected);
        }
    }
}
