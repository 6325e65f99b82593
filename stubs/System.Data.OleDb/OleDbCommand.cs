// Stand-in for the Jet OLE DB provider's command: it runs the Jet SQL that AccessDB sends on
// SQLite, binding "?" and "@name" markers by position as Jet does.
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbCommand
    {
        private static readonly Regex Markers = new Regex(@"'(?:[^']|'')*'|\[(?:[^\]]|\]\])*\]|\?|@\w+");
        private static readonly Regex Top = new Regex(@"^\s*SELECT\s+TOP\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        private static readonly Regex ExternalDatabase = new Regex(@"\[MS Access;DATABASE=([^;\]]*);\]\.", RegexOptions.IgnoreCase);

        public OleDbCommand() { }

        public OleDbCommand(string commandText)
        {
            CommandText = commandText;
        }

        public OleDbCommand(string commandText, OleDbConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public OleDbConnection Connection { get; set; }
        public int CommandTimeout { get; set; } = 30;
        public string CommandText { get; set; }
        /// <summary>
        /// Parameters is a plain list in this stub; the provider's command exposes an
        /// OleDbParameterCollection.
        /// </summary>
        public List<OleDbParameter> Parameters { get; } = new List<OleDbParameter>();

        // An external table [MS Access;DATABASE=<path>;].[table] is read from that file, attached
        // for the length of the command.
        public int ExecuteNonQuery()
        {
            Match external = ExternalDatabase.Match(CommandText);
            if (!external.Success)
                using (SqliteCommand command = ToSqlite(CommandText))
                    return command.ExecuteNonQuery();

            string path = external.Groups[1].Value;
            if (!File.Exists(path))
                throw new FileNotFoundException("Database file does not exist", path);
            using (SqliteCommand attach = Connection.Sqlite.CreateCommand())
            {
                attach.CommandText = "ATTACH DATABASE @path AS external";
                attach.Parameters.AddWithValue("@path", path);
                attach.ExecuteNonQuery();
            }
            try
            {
                using (SqliteCommand command = ToSqlite(CommandText.Replace(external.Value, "external.")))
                    return command.ExecuteNonQuery();
            }
            finally
            {
                using (SqliteCommand detach = Connection.Sqlite.CreateCommand())
                {
                    detach.CommandText = "DETACH DATABASE external";
                    detach.ExecuteNonQuery();
                }
            }
        }

        public DbDataReader ExecuteReader()
        {
            return ToSqlite(CommandText).ExecuteReader();
        }

        private SqliteCommand ToSqlite(string commandText)
        {
            SqliteCommand command = Connection.Sqlite.CreateCommand();
            command.CommandTimeout = CommandTimeout;
            int position = 0;
            commandText = Markers.Replace(commandText, marker =>
            {
                if (marker.Value[0] == '\'' || marker.Value[0] == '[')
                    return marker.Value;
                command.Parameters.AddWithValue("@p" + position, Parameters[position].Value ?? DBNull.Value);
                return "@p" + position++;
            });
            command.CommandText = Top.Replace(commandText, "SELECT $2 LIMIT $1");
            return command;
        }
    }

    public class OleDbParameter
    {
        public OleDbParameter() { }

        /// <summary>
        /// The name, type and size are ignored here and only Value is kept, whereas the provider's
        /// OleDbParameter keeps them as ParameterName, OleDbType and Size.
        /// </summary>
        public OleDbParameter(string name, OleDbType dataType, int size) { }

        public object Value { get; set; }
    }

    /// <summary>
    /// Only VarBinary is defined, unlike the provider's OleDbType, which has a member for each OLE
    /// DB type.
    /// </summary>
    public enum OleDbType
    {
        VarBinary
    }
}
