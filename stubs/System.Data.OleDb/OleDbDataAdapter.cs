// Stand-in for the Jet OLE DB provider's data adapter: it fills a DataSet from a SQLite query,
// typing each column by its Jet type name as the Jet provider does.
using System.Collections.Generic;
using System.Data.Common;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbDataAdapter
    {
        private static readonly Regex TypeName = new Regex(@"^(\w+)\s*(?:\(\s*(\d+)\s*\))?");
        private static readonly Dictionary<string, Type> JetTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase)
        {
            ["TEXT"] = typeof(string),
            ["INTEGER"] = typeof(int),
            ["LONG"] = typeof(long),
            ["DATETIME"] = typeof(DateTime),
            ["BIT"] = typeof(bool),
            ["DOUBLE"] = typeof(double),
            ["OLEOBJECT"] = typeof(byte[])
        };

        public OleDbCommand SelectCommand { get; set; }

        public void FillSchema(DataSet dataSet, SchemaType schemaType)
        {
            using (DbDataReader reader = SelectCommand.ExecuteReader())
                dataSet.Tables.Add(SchemaOf(reader, SelectCommand.Connection.Sqlite));
        }

        // Each value is converted to its column's type by the DataTable.
        public void Fill(DataSet dataSet)
        {
            using (DbDataReader reader = SelectCommand.ExecuteReader())
            {
                if (dataSet.Tables.Count == 0)
                    dataSet.Tables.Add(SchemaOf(reader, SelectCommand.Connection.Sqlite));
                object[] values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    dataSet.Tables[0].Rows.Add(values);
                }
            }
        }

        // A column read from a table is typed by the type it was declared with there, such as
        // "TEXT (40)", which gives its MaxLength; any other by the value SQLite gives.
        private static DataTable SchemaOf(DbDataReader reader, SqliteConnection connection)
        {
            DataTable table = new DataTable("Table");
            DataTable source = reader.GetSchemaTable();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                Match typeName = TypeName.Match(DeclaredType(connection, source.Rows[i]) ?? reader.GetDataTypeName(i));
                DataColumn column = table.Columns.Add(reader.GetName(i),
                    JetTypes.TryGetValue(typeName.Groups[1].Value, out Type type) ? type : reader.GetFieldType(i));
                if (typeName.Groups[2].Success)
                    column.MaxLength = int.Parse(typeName.Groups[2].Value);
            }
            return table;
        }

        private static string DeclaredType(SqliteConnection connection, DataRow source)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT type FROM pragma_table_info(@table, @schema) WHERE name = @column";
                command.Parameters.AddWithValue("@table", source["BaseTableName"]);
                command.Parameters.AddWithValue("@schema", source["BaseCatalogName"]);
                command.Parameters.AddWithValue("@column", source["BaseColumnName"]);
                return command.ExecuteScalar() as string;
            }
        }
    }
}
