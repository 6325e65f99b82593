/*
 * Checks CompactAndRepair on a closed database file: it reclaims the space left by deleted rows
 * while keeping the rows that remain. It also checks the messages for an empty path, a file that
 * does not exist, and a file that exists but is not a database.
 */
using System.Data;
using System.IO;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.DradaRex.Providers.Microsoft.Access;
using Xunit;

namespace Talrilia.DradaRex.Tests
{
    public class CompactAndRepairTests : TempDatabases
    {
        [Fact]
        public void CompactShrinksTheFileAndKeepsItsRows()
        {
            DataTable lines = new DataTable();
            lines.Columns.Add("Id", typeof(int));
            lines.Columns.Add("Data", typeof(byte[]));
            // Fifty rows of 4000 zero bytes each make the file large. The DELETE keeps only Id 0,
            // so after compacting the file must be smaller and hold one row.
            for (int i = 0; i < 50; i++)
                lines.Rows.Add(i, new byte[4000]);
            AccessDB db = Open();
            string path = db.DatabasePath;
            db.CreateTable("Lines", lines, false);
            db.ExecuteCommand("DELETE FROM [Lines] WHERE [Id] > 0");
            // The connection is closed before the file length is read and before compacting.
            db.CloseConnection();
            long before = new FileInfo(path).Length;

            AccessDB.CompactAndRepair(path);
            Assert.True(new FileInfo(path).Length < before);
            db = Open(path);
            Assert.Equal(1, db.GetTableData("Lines").Rows.Count);
        }

        [Fact]
        public void CompactErrors()
        {
            Assert.Throws<SolnovanInvalidParameterException>(() => AccessDB.CompactAndRepair(""));
            string path = NewFile();
            Assert.Equal("Database file does not exist", Assert.Throws<SolnovanException>(() => AccessDB.CompactAndRepair(path + ".missing")).Message);

            // 1024 bytes of text make a file that exists but is not a database, so the error
            // changes from "does not exist" to "Error compacting database".
            File.WriteAllText(path, new string('x', 1024));
            Assert.Equal("Error compacting database", Assert.Throws<SolnovanException>(() => AccessDB.CompactAndRepair(path)).Message);
        }
    }
}
