/*
 * Tests the AccessDB connection life cycle and its plain SQL entry points. It opens by
 * DatabasePath or by a full connection string, and checks the messages for a missing path, a
 * missing file and a second open. It also checks the connection string reported back and what
 * closing and Dispose reset. Commands and queries run through ExecuteCommand, ExecuteQuery and
 * ExecuteQuery_Reader. Work without a connection or with bad SQL must end in SolnovanException,
 * and tables are listed by both the instance methods and the static path-based ones.
 */
using System.Data;
using System.Data.Common;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.DradaRex.Providers.Microsoft.Access;
using Xunit;

namespace Talrilia.DradaRex.Tests
{
    public class ConnectionTests : TempDatabases
    {
        [Fact]
        public void OpenByPathConnectsAndCloseClearsThePath()
        {
            string path = NewFile();
            AccessDB db = Open(path);
            Assert.True(db.IsConnected);
            // The reported string is the Jet provider name followed by a Data Source equal to the
            // opened path.
            Assert.Equal("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path, db.GetCurrentConnectionString());

            db.CloseConnection();
            Assert.False(db.IsConnected);
            // CloseConnection also resets DatabasePath to an empty string, so the path must be set
            // again before the next open.
            Assert.Equal("", db.DatabasePath);
        }

        [Fact]
        public void OpenByPathErrors()
        {
            AccessDB db = new AccessDB();
            // With no path set, the empty path is reported first; a path naming no file gets a
            // different message.
            Assert.Equal("Database file path not specified", Assert.Throws<SolnovanException>(() => db.OpenConnection()).Message);
            db.DatabasePath = NewFile() + ".missing";
            Assert.Equal("Database file does not exist", Assert.Throws<SolnovanException>(() => db.OpenConnection()).Message);

            db = Open();
            Assert.Equal("Database connection already open", Assert.Throws<SolnovanException>(() => db.OpenConnection()).Message);
        }

        [Fact]
        public void OpenByConnectionStringAndDispose()
        {
            string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + NewFile();
            AccessDB db = new AccessDB();
            // An empty connection string is rejected as an invalid parameter, which is a
            // SolnovanException subclass.
            Assert.Throws<SolnovanInvalidParameterException>(() => db.OpenConnection(""));

            db.OpenConnection(connectionString);
            Assert.True(db.IsConnected);
            Assert.Equal(connectionString, db.GetCurrentConnectionString());
            // Dispose alone disconnects, without a call to CloseConnection.
            db.Dispose();
            Assert.False(db.IsConnected);
        }

        [Fact]
        public void CommandsAndQueries()
        {
            AccessDB db = Open();
            db.ExecuteCommand("CREATE TABLE [People] ([Name] TEXT (50), [Age] INTEGER)");
            db.ExecuteCommand("INSERT INTO [People] VALUES ('Ann', 33)");
            db.ExecuteCommand("INSERT INTO [People] VALUES ('Bob', 26)");
            // ExecuteCommand returns the affected row count. Both rows are updated, so it returns
            // 2, and the ages become 34 and 27, which puts Bob first under ORDER BY [Age].
            Assert.Equal(2, db.ExecuteCommand("UPDATE [People] SET [Age] = [Age] + 1"));

            DataTable people = db.ExecuteQuery("SELECT [Name], [Age] FROM [People] ORDER BY [Age]");
            Assert.Equal(new[] { "Name", "Age" }, new[] { people.Columns[0].ColumnName, people.Columns[1].ColumnName });
            // Age comes back as an int 27, the type a column declared INTEGER is read as.
            Assert.Equal(new object[] { "Bob", 27 }, people.Rows[0].ItemArray);
            Assert.Equal(2, people.Rows.Count);

            // The reader yields the same rows in the same order, one Read at a time, and is
            // disposed by the using block.
            using (DbDataReader reader = db.ExecuteQuery_Reader("SELECT [Name] FROM [People] ORDER BY [Age]"))
            {
                Assert.True(reader.Read());
                Assert.Equal("Bob", reader.GetString(0));
                Assert.True(reader.Read());
                Assert.Equal("Ann", reader.GetString(0));
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void WithoutConnectionCommandsThrow()
        {
            AccessDB db = new AccessDB();
            // Commands and queries both refuse to run without a connection, with the same message.
            Assert.Equal("No database connection", Assert.Throws<SolnovanException>(() => db.ExecuteCommand("DROP TABLE [x]")).Message);
            Assert.Equal("No database connection", Assert.Throws<SolnovanException>(() => db.ExecuteQuery("SELECT 1")).Message);
        }

        [Fact]
        public void BadSqlIsReportedWithTheEngineMessage()
        {
            AccessDB db = Open();
            // SQL the engine rejects is wrapped: the message keeps a fixed prefix, and the
            // engine's exception becomes the InnerException.
            SolnovanException error = Assert.Throws<SolnovanException>(() => db.ExecuteQuery("SELECT * FROM [Nowhere]"));
            Assert.StartsWith("Error executing database query: ", error.Message);
            Assert.NotNull(error.InnerException);
        }

        [Fact]
        public void TableNamesAndHasTable()
        {
            string path = NewFile();
            AccessDB db = Open(path);
            db.ExecuteCommand("CREATE TABLE [Orders] ([Id] INTEGER)");
            db.ExecuteCommand("CREATE TABLE [MSysLog] ([Id] INTEGER)");
            db.ExecuteCommand("CREATE VIEW [Recent] AS SELECT * FROM [Orders]");
            // The MSys table keeps its position but comes back as null, while the view Recent
            // counts as a table. HasTable matches names regardless of case and does not find
            // MSysLog.
            Assert.Equal(new[] { "Orders", null, "Recent" }, db.GetTableNameList());
            Assert.True(db.HasTable("ORDERS"));
            Assert.False(db.HasTable("MSysLog"));
            db.CloseConnection();

            // These static overloads run after CloseConnection, on the path alone. For a missing
            // file, even HasTable reports the table-name-list error.
            Assert.Equal(new[] { "Orders", null, "Recent" }, AccessDB.GetTableNameList(path));
            Assert.True(AccessDB.HasTable(path, "orders"));
            Assert.False(AccessDB.HasTable(path, "Customers"));
            Assert.Equal("Error loading table name list for database",
                Assert.Throws<SolnovanException>(() => AccessDB.HasTable(path + ".missing", "Orders")).Message);
        }
    }
}
