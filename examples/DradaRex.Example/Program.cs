// Example: a caller working one Access database file, named on the command line, with DradaRex.
using System;
using System.Data;
using System.IO;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.DradaRex.Providers.Microsoft.Access;
using Talrilia.DradaRex.Scripting;

// Exactly one argument, the database file, is required; any other count prints the usage line and
// exits with code 1.
if (args.Length != 1)
{
    Console.WriteLine("Usage: DradaRex.Example <database file>");
    return 1;
}
string path = args[0];
// A path that names no file is created as an empty file, since opening a path that does not exist
// fails with "Database file does not exist".
if (!File.Exists(path))
    File.WriteAllBytes(path, new byte[0]);

try
{
    using (AccessDB db = new AccessDB())
    {
        db.DatabasePath = path;
        db.OpenConnection();
        Console.WriteLine("Opened: " + db.GetCurrentConnectionString());

        DataTable people = new DataTable();
        people.Columns.Add("Name", typeof(string));
        people.Columns.Add("Age", typeof(int));
        people.Rows.Add("Ann", 34);
        people.Rows.Add("Bob", 27);
        people.Rows.Add("Eve", 41);
        // false copies the three rows along with the columns; true would create the columns only.
        db.CreateTable("People", people, false);
        Console.WriteLine("Created table People with 3 rows");

        // NewRow gives a row with the People schema without adding it to the local table; only
        // InsertRecord writes it.
        DataRow record = people.NewRow();
        record["Name"] = "Cid";
        record["Age"] = 52;
        db.InsertRecord("People", record);
        Console.WriteLine("Inserted Cid");

        SqlConditionCollection conditions = new SqlConditionCollection();
        conditions.Add(new SqlCondition { FieldName = "Age", FieldDataType = typeof(int), DataValue = 30,
            Operator = SqlCompareOperator.GreaterThan, LinkOperator = SqlLogicalOperator.And });
        conditions.Add(new SqlCondition { FieldName = "Name", DataValue = "Eve", Operator = SqlCompareOperator.NotEqual });
        // With Age typed int and Name left untyped, and so quoted as text, this gives SELECT *
        // FROM [People] WHERE  ([Age]>30) AND ([Name]<>'Eve'). Of Ann 34, Bob 27, Eve 41 and Cid
        // 52, the query returns Ann and Cid.
        string query = "SELECT * FROM [People]" + conditions.GetFormattedQueryString();
        Console.WriteLine(query);
        foreach (DataRow row in db.ExecuteQuery(query).Rows)
            Console.WriteLine("  {0}, {1}", row["Name"], row["Age"]);

        Console.WriteLine("Tables: " + string.Join(", ", db.GetTableNameList()));
        db.CopyTable("People", "PeopleCopy");
        Console.WriteLine("Copied People to PeopleCopy");
        db.CloseConnection();
    }
    // CompactAndRepair works on the file by path, after the connection is closed and db is
    // disposed.
    AccessDB.CompactAndRepair(path);
    Console.WriteLine("Compacted and repaired " + path);
    return 0;
}
catch (SolnovanException exc)
{
    // Only SolnovanException is caught here; any other exception leaves the program unhandled.
    Console.WriteLine("Error: " + exc.Message);
    return 1;
}
