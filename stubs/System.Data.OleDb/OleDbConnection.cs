// Stand-in for the Jet OLE DB provider, which exists on Windows only: here an Access database
// file is a SQLite file, worked through Microsoft.Data.Sqlite. Only what AccessDB calls is here.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection
    {
        internal SqliteConnection Sqlite;

        public string ConnectionString { get; set; } = "";

        public ConnectionState State
        {
            get { return Sqlite?.State ?? ConnectionState.Closed; }
        }

        // Opens the file named by "Data Source"; a missing file is not created.
        public void Open()
        {
            DbConnectionStringBuilder settings = new DbConnectionStringBuilder { ConnectionString = ConnectionString };
            Sqlite = new SqliteConnection(new SqliteConnectionStringBuilder
            {
                DataSource = (string)settings["Data Source"],
                Mode = SqliteOpenMode.ReadWrite,
                Pooling = false
            }.ToString());
            Sqlite.Open();
        }

        public void Close()
        {
            Sqlite?.Dispose();
        }

        // One row with a TABLE_NAME for each table and view, SQLite's own tables left out.
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable tables = new DataTable();
            tables.Columns.Add("TABLE_NAME");
            using (SqliteCommand command = Sqlite.CreateCommand())
            {
                command.CommandText = "SELECT name FROM sqlite_master WHERE type IN ('table', 'view') AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\'";
                using (SqliteDataReader reader = command.ExecuteReader())
                    while (reader.Read())
                        tables.Rows.Add(reader.GetString(0));
            }
            return tables;
        }
    }

    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = Guid.NewGuid();
    }
}
