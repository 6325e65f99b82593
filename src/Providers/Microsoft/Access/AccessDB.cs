using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

using Talrilia.CALLAREL_Operations.Diagnostics;
using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.DradaRex.Providers.Microsoft.Access
{
	public class AccessDB : SolnovanDB
	{
		/// <summary>
		/// This is the Windows ODBC setup entry point, used only by CompactAndRepair.
		/// </summary>
		[DllImport("ODBCCP32.dll")] 
		private static extern bool SQLConfigDataSource(IntPtr parent, int request, string driver, string attributes);			
		public override bool IsConnected
		{ 
			// This reflects only the current state of the shared connection. A broken connection
			// reports as not connected.
			get {return (_connection.State == ConnectionState.Open);}
		}
		public string DatabasePath
		{ 
			get {return _databasePath;}
			set {_databasePath = value;}
		}

		protected string _databasePath = "";
		protected string _connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
		protected OleDbConnection _connection = new OleDbConnection();

		#region CONSTRUCTORS/DESTRUCTORS/DISPOSE
		public AccessDB() { }
		#endregion

		#region PUBLIC METHODS
		public string GetCurrentConnectionString()
		{ return _connection.ConnectionString; }

		public static void CompactAndRepair(string databasePath)
		{
			string attributes;
			if (String.IsNullOrEmpty(databasePath))
				throw new SolnovanInvalidParameterException("databasePath",databasePath,System.Environment.StackTrace);
			if (!File.Exists(databasePath))
				throw new SolnovanException("Database file does not exist",databasePath,System.Environment.StackTrace);
			
			//Compact database.
			attributes = String.Format("COMPACT_DB={0} {0}\0\0",databasePath);
			try
			{
				// Failure is reported only through the false return. The throw below is caught by
				// the enclosing catch and rewrapped, so callers see only the message text.
				if (!AccessDB.SQLConfigDataSource(IntPtr.Zero,1,"Microsoft Access Driver (*.MDB)",attributes))
					throw new SolnovanException("Error compacting database",databasePath,System.Environment.StackTrace);
			}
			catch (Exception exc) {throw new SolnovanException(exc.Message,System.Environment.StackTrace);}//Handle exception.
			
			//Repair database.
			attributes = String.Format("REPAIR_DB={0}\0\0",databasePath);
			try
			{
				if (!AccessDB.SQLConfigDataSource(IntPtr.Zero,1,"Microsoft Access Driver (*.MDB)",attributes))
					throw new SolnovanException("Error repairing database",databasePath,System.Environment.StackTrace);
			}
			catch (Exception exc) {throw new SolnovanException(exc.Message,System.Environment.StackTrace);}//Handle exception.
		}

		public static string[] GetTableNameList(string databasePath)
		{
			if (String.IsNullOrEmpty(databasePath))
				throw new SolnovanInvalidParameterException("databasePath",databasePath,System.Environment.StackTrace);
			AccessDB db = new AccessDB();
			db.DatabasePath = databasePath;
			
			//Open connection.
			try {db.OpenConnection();}
			catch {throw new SolnovanException("Error opening database connection",System.Environment.StackTrace);}
			
			//Collect table names.
			string[] tableNames = null;
			try {tableNames = db.GetTableNameList();}
			catch {throw new SolnovanException("Error loading list of table names",System.Environment.StackTrace);}
			// The temporary connection is closed only after the names have been read successfully.
			db.CloseConnection();
			
			return tableNames;
		}
		public static bool HasTable(string databasePath, string tableName)
		{
			if (String.IsNullOrEmpty(databasePath))
				throw new SolnovanInvalidParameterException("databasePath",databasePath,System.Environment.StackTrace);
			if (String.IsNullOrEmpty(tableName))
				throw new SolnovanInvalidParameterException("tableName",tableName,System.Environment.StackTrace);
			
			//Get table name list.
			string[] tableNames = null;
			try {tableNames = AccessDB.GetTableNameList(databasePath);}
			catch {throw new SolnovanException("Error loading table name list for database",databasePath,System.Environment.StackTrace);}

			//Search for table in list.
			foreach (string name in tableNames)
			{
				// The comparison ignores case, so "Orders" and "ORDERS" count as the same table.
				if (String.Compare(name,tableName,true) == 0)
					return true;
			}
			return false;
		}

		public static bool DataTypeRequiresSQLQuotes(Type dataType)
		{
			if (dataType == null)
				throw new SolnovanInvalidParameterException("dataType",null,System.Environment.StackTrace);
			// Types are matched by their short Name only, so the namespace is ignored. "Date" is
			// listed alongside "DateTime". Any other type throws rather than guessing.
			switch (dataType.Name)
			{
				case "String" : return true;
				case "Date" : return true;
				case "DateTime" : return true;

				case "Int16" : return false;
				case "Int32" : return false;
				case "Int64" : return false;
				case "Boolean" : return false;
				case "Double" : return false;
				case "Byte[]" : return false;

				default : 
					throw new SolnovanException("Unsupported data type",dataType.Name,Environment.StackTrace);
			}
		}
		#endregion

		#region IMPLEMENT SolnovanDB
		// This method opens the database connection using the path to the database file, stored when initializing the AccessDB object.
		public override void OpenConnection()
		{
			if (IsConnected)
				throw new SolnovanException("Database connection already open",System.Environment.StackTrace);
			if (String.IsNullOrEmpty(_databasePath))
				throw new SolnovanException("Database file path not specified",System.Environment.StackTrace);
			if (!File.Exists(_databasePath))
				throw new SolnovanException("Database file does not exist",System.Environment.StackTrace);
			// The connection string is the Jet provider prefix with the file path appended, for
			// example "...Data Source=C:\data\a.mdb".
			_connection.ConnectionString = String.Format("{0}{1}",_connectionString,_databasePath);
			try {_connection.Open();}
			catch (Exception exc) {throw new SolnovanException("Error opening database connection",exc);}
		}

		// This method opens a database connection using the connection string provided as a parameter.
		public override void OpenConnection(string connectionString)
		{
			if (IsConnected)
				throw new SolnovanException("Database connection already open",System.Environment.StackTrace);
			if (String.IsNullOrEmpty(connectionString))
				throw new SolnovanInvalidParameterException("connectionString",connectionString,System.Environment.StackTrace);
			_connection.ConnectionString = connectionString;
			try {_connection.Open();}
			catch (Exception exc) {throw new SolnovanException("Error opening database connection",exc);}
		}

		// This method closes the database connection if it is open.
		public override void CloseConnection()
		{
			if (!IsConnected)
				return;
			try {_connection.Close();}
			catch (Exception exc) {DeveloperTrace.TraceNotification("Error closing database connection", exc.Message);}
			_databasePath = String.Empty;
			// Closing also clears the path and restores the provider prefix. After a close,
			// DatabasePath must be set again before the parameterless OpenConnection can be used.
			_connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=";
		}

		// This method executes SQL commands that do not return any result data.
		// The number of rows affected is returned.
		public override int ExecuteCommand(string commandText)
		{
			if (String.IsNullOrEmpty(commandText))
				throw new SolnovanInvalidParameterException("commandText",commandText,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			OleDbCommand command = new OleDbCommand();
			command.Connection = _connection;
			// Every command here uses a 60-second timeout.
			command.CommandTimeout = 60;
			command.CommandText = commandText;
			int rowsAffected = 0;
			try {rowsAffected = command.ExecuteNonQuery();}
			catch (Exception exc) {throw new SolnovanException(String.Format("Error executing database non-query: {0}",exc.Message),commandText,exc);}
			return rowsAffected;
		}

		// This method executes several SQL commands that do not return any result data, in order.
		public override void ExecuteCommands(string[] commandTextArray)
		{
			if (commandTextArray == null || commandTextArray.Length == 0)
				throw new SolnovanInvalidParameterException("commandTextArray",null,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			foreach (string commandText in commandTextArray)
				this.ExecuteCommand(commandText);
		}

		// This method executes SQL queries that return results. 
		// The results are returned in the form of a DataTable object.
		public override DataTable ExecuteQuery(string queryText)
		{
			if (String.IsNullOrEmpty(queryText))
				throw new SolnovanInvalidParameterException("queryText",queryText,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			DataSet dataSet = new DataSet();
			OleDbCommand command = new OleDbCommand(queryText);
			command.Connection = _connection;
			command.CommandTimeout = 60;
			OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
			dataAdapter.SelectCommand = command;
			try 
			{
				// FillSchema runs before Fill so the columns carry source metadata such as
				// MaxLength and keys. CopyTable and CopyField pass that MaxLength on to
				// GetDBDataTypeString.
				dataAdapter.FillSchema(dataSet,SchemaType.Source);
				dataAdapter.Fill(dataSet);
			}
			catch (Exception exc) {throw new SolnovanException(String.Format("Error executing database query: {0}",exc.Message),command,exc);}
			// Only the first result table is returned. Any further result sets from a batch are
			// dropped.
			return dataSet.Tables[0];
		}

		// This method executes SQL queries that return results.
		// The results are returned in the form of a DbDataReader object.
		// This approach is more memory-efficient than loading results into a DataTable, with the trade-off
		//  that results are forward-only.
		public override DbDataReader ExecuteQuery_Reader(string queryText)
		{
			if (String.IsNullOrEmpty(queryText))
				throw new SolnovanInvalidParameterException("queryText",queryText,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			OleDbCommand command = new OleDbCommand(queryText);
			command.Connection = _connection;
			command.CommandTimeout = 60;
			// The returned reader keeps using the shared connection, and the caller owns it and is
			// responsible for closing it.
			try {return command.ExecuteReader();}
			catch (Exception exc) {throw new SolnovanException(String.Format("Error executing database query: {0}",exc.Message),command,exc);}
		}

		// This method creates a new table. The new table's structure can match that of an existing DataTable object,
		// and optionally inherit the existing DataTable's content.
		public override void CreateTable(string tableName, DataTable dataTable, bool structureOnly)
		{
			if (String.IsNullOrEmpty(tableName))
				throw new SolnovanInvalidParameterException("tableName",tableName,System.Environment.StackTrace);
			if (dataTable == null)
				throw new SolnovanInvalidParameterException("dataTable",null,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			// The existence check runs before any SQL is built, so an existing table is never
			// altered.
			if (this.HasTable(tableName))
				throw new SolnovanException("Table already exists",tableName,Environment.StackTrace);
			
			StringBuilder tableCreationText = new StringBuilder();
			string comma = "";
			tableCreationText.Append(String.Format("CREATE TABLE [{0}] (",tableName));
			foreach (DataColumn column in dataTable.Columns)
			{
				// The separator is empty for the first column and a comma afterwards, so the list
				// never starts or ends with a comma.
				tableCreationText.Append(String.Format("{0} [{1}] {2}",comma,column.ColumnName,this.GetDBDataTypeString(column.DataType,column.MaxLength)));
				comma = ",";
			}
			tableCreationText.Append(")");
			
			//Create table in database.
			try {this.ExecuteCommand(tableCreationText.ToString());}
			catch {throw new SolnovanException("Error creating table",System.Environment.StackTrace);}
			if (structureOnly)
				return; //Return if only structure (not content) is desired.
			
			//Copy data.
			tableCreationText = new StringBuilder(String.Format("INSERT INTO [{0}] VALUES (",tableName));
			comma = "";
			foreach (DataColumn column in dataTable.Columns)
			{
				tableCreationText.Append(comma + "?");
				comma = ", ";
			}
			tableCreationText.Append(")");
			OleDbCommand command = new OleDbCommand();
			command.Connection = _connection;
			command.CommandTimeout = 60;
			command.CommandText = tableCreationText.ToString();
			// There is one unnamed positional parameter per "?" marker, reused for every row with
			// only the values replaced.
			foreach (DataColumn column in dataTable.Columns)
				command.Parameters.Add(new OleDbParameter());

			try
			{
				foreach (DataRow row in dataTable.Rows)
				{
					for (int i=0;i<dataTable.Columns.Count;i++)
						command.Parameters[i].Value = row[i];
					command.ExecuteNonQuery();
				}
			}
			catch (Exception exc) {throw new SolnovanException("Error transferring table data",exc.Message,System.Environment.StackTrace);}
		}

		// This method creates a new table with the organizational structure and contents of an existing table.
		// All operations performed locally.
		public override void CopyTable(string originTableName, string destinationTableName)
		{
			if (String.IsNullOrEmpty(originTableName))
				throw new SolnovanInvalidParameterException("originTableName",originTableName,System.Environment.StackTrace);
			if (String.IsNullOrEmpty(destinationTableName))
				throw new SolnovanInvalidParameterException("destinationTableName",destinationTableName,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			
			//Load origin table contents.
			DataTable dataTable = null;
			// The origin data is read into memory before the destination is dropped, so a failed
			// read leaves any existing destination table untouched.
			try {dataTable = this.ExecuteQuery(String.Format("SELECT * FROM [{0}]",originTableName));}
			catch {throw new SolnovanException("Error loading origin table data",System.Environment.StackTrace);}

			//Drop existing destination table, if any.
			try {this.DropTable(destinationTableName);}
			catch {throw new SolnovanException("Error dropping destination table",System.Environment.StackTrace);}

			//Create destination table.
			StringBuilder tableCreationText = new StringBuilder(String.Format("CREATE TABLE [{0}] (",destinationTableName));
			foreach (DataColumn column in dataTable.Columns)
				tableCreationText.Append(String.Format("[{0}] {1},",column.ColumnName,this.GetDBDataTypeString(column.DataType,column.MaxLength)));
			// The trailing comma left by the loop becomes the closing parenthesis. For example,
			// "([a] INTEGER,[b] BIT," becomes "([a] INTEGER,[b] BIT)".
			tableCreationText.Replace(',',')',tableCreationText.Length - 1,1);
			try {this.ExecuteCommand(tableCreationText.ToString());}
			catch {throw new SolnovanException("Error creating destination table",System.Environment.StackTrace);}
			
			//Populate destination table with data.
			tableCreationText = new StringBuilder(String.Format("INSERT INTO [{0}] VALUES (",destinationTableName));
			foreach (DataColumn column in dataTable.Columns)
				tableCreationText.Append("?,");
			// This works the same way as the column list: "(?,?," becomes "(?,?)".
			tableCreationText.Replace(',',')',tableCreationText.Length - 1,1);
			OleDbCommand command = new OleDbCommand();
			command.Connection = _connection;
			command.CommandTimeout = 60;
			command.CommandText = tableCreationText.ToString();
			foreach (DataColumn column in dataTable.Columns)
				command.Parameters.Add(new OleDbParameter());
			try
			{
				foreach (DataRow row in dataTable.Rows)
				{
					for (int i=0;i<dataTable.Columns.Count;i++)
						command.Parameters[i].Value = row[i];
					command.ExecuteNonQuery();
				}
			}
			catch (Exception exc) {throw new SolnovanException("Error copying origin table data",exc);}
		}

		// This method deletes an existing table structure and its contents.
		public override void DropTable(string tableName)
		{
			if (String.IsNullOrEmpty(tableName))
				throw new SolnovanInvalidParameterException("tableName",tableName,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			
			//Check if table exists.
			try
			{
				string[] tables = this.GetTableNameList();
				bool found = false;
				foreach (string table in tables)
				{
					if (String.Compare(tableName,table,true) == 0)
					{
						found = true;
						break;
					}
				}
				if (!found)
					return; //No table, so nothing to do.
			}
			catch {throw new SolnovanException("Error checking table existence",System.Environment.StackTrace);}
			//Delete table.
			try {this.ExecuteCommand(String.Format("DROP TABLE [{0}]",tableName));}
			catch {throw new SolnovanException("Error executing DROP TABLE SQL command",System.Environment.StackTrace);}
		}

		// If the UPDATE operation fails, the destination field created by the ALTER TABLE operation
		//  is removed again before the exception is released.
		public override void CopyField(string tableName, string originFieldName, string destinationFieldName)
		{
			if (String.IsNullOrEmpty(tableName))
				throw new SolnovanInvalidParameterException("tableName",tableName,System.Environment.StackTrace);
			if (String.IsNullOrEmpty(originFieldName))
				throw new SolnovanInvalidParameterException("originFieldName",originFieldName,System.Environment.StackTrace);
			if (String.IsNullOrEmpty(destinationFieldName))
				throw new SolnovanInvalidParameterException("destinationFieldName",destinationFieldName,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			
			//Load origin field information.
			DataTable dataTable = null;
			// TOP 1 is enough here because only the column's type and MaxLength are read, not its
			// data.
			try {dataTable = this.ExecuteQuery(String.Format("SELECT TOP 1 [{0}] FROM [{1}]",originFieldName,tableName));}
			catch {throw new SolnovanException("Error loading origin field information",System.Environment.StackTrace);}
			
			//Create destination field.
			try
			{
				// The new column is added as NULL so that existing rows stay valid before the
				// UPDATE fills it.
				this.ExecuteCommand(String.Format("ALTER TABLE [{0}] ADD COLUMN [{1}] {2} NULL",tableName,destinationFieldName,
					GetDBDataTypeString(dataTable.Columns[0].DataType,dataTable.Columns[0].MaxLength)));
			}						
			catch {throw new SolnovanException("Error creating destination field",System.Environment.StackTrace);}

			//Populate destination field with data.
			try {this.ExecuteCommand(String.Format("UPDATE [{0}] SET [{1}] = [{2}]",tableName,destinationFieldName,originFieldName));}
			catch 
			{
				// This rolls back the column added above so a failed copy does not leave a
				// half-filled field. Any error during the rollback is ignored so that the original
				// failure is the one reported.
				try {this.ExecuteCommand(String.Format("ALTER TABLE [{0}] DROP COLUMN [{1}]",tableName,destinationFieldName));}
				catch {} //at least we tried.
				throw new SolnovanException("Error copying origin field data",System.Environment.StackTrace);
			}
		}

		// This method inserts a new record in an existing table.
		public override void InsertRecord(string tableName, DataRow dataRow)
		{
			if (String.IsNullOrEmpty(tableName))
				throw new SolnovanInvalidParameterException("tableName",tableName,System.Environment.StackTrace);
			if (dataRow == null)
				throw new SolnovanInvalidParameterException("dataRow",null,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			
			//In order to create the INSERT query, determine the types of all fields in the DataRow object.
			//We do that by checking the actual return type of the values in the fields in DataRow, to make sure
			//it is the actual return type and not the simulated return type that the DataRow object makes believe
			//you are retrieving.
			string[] blobParams = new string[dataRow.Table.Columns.Count];
			object[] textParams = new object[dataRow.Table.Columns.Count];
			string insertText = String.Format("INSERT INTO [{0}] (",tableName);
			foreach (DataColumn column in dataRow.Table.Columns)
				insertText += String.Format("[{0}],",column.ColumnName);
			// The last trailing comma of the column list is cut off before VALUES is appended. The
			// same is done for the value list further down.
			insertText = String.Format("{0}) VALUES (",insertText.Substring(0,insertText.Length - 1));
			foreach (DataColumn column in dataRow.Table.Columns)
			{
				// The type is taken from the stored value rather than from DataColumn.DataType. In
				// the same column, one row may hold DBNull and another a real value, so each value
				// is handled by what it actually is.
				string returnType = dataRow[column.ColumnName].GetType().Name;
				object val = dataRow[column.ColumnName];
				string valueString = "";
				bool useQuotes = false;
				switch (returnType)
				{
					case "DBNull":
						// A null value is written as a literal NULL and adds no parameter.
						valueString = "NULL";break;
					case "Byte[]":
						// Byte arrays become named markers. Their names are recorded by ordinal so
						// that a matching parameter can be added in the second loop.
						valueString = "@" + column.ColumnName;
						blobParams[column.Ordinal] = valueString; 
						break;
					case "Boolean":
						// Booleans are inlined as 1 or 0 literals and add no parameter.
						valueString = ((Convert.ToBoolean(val))?"1":"0");
						break;
					case "String":
					case "string":
						// Strings use a positional marker so that quotes inside the text need no
						// escaping.
						valueString = "?";
						textParams[column.Ordinal] = val;
						break;
					case "DateTime":
						// DateTime is formatted with the invariant culture (month first, as Jet
						// reads it) and inlined in single quotes, with embedded quotes doubled.
						valueString = Convert.ToString(val,CultureInfo.InvariantCulture);
						valueString = valueString.Replace("'","''");
						useQuotes = true;
						break;
					default:
						// Other types are inlined through their invariant string form. For example,
						// a Double 2.5 becomes "2.5", also under cultures that use a decimal comma.
						valueString = Convert.ToString(val,CultureInfo.InvariantCulture);
						break;
				}
				insertText += ((useQuotes)?"'":"");
				insertText += valueString; 
				insertText += ((useQuotes)?"',":",");
			}
			insertText = String.Format("{0})",insertText.Substring(0,insertText.Length - 1));
			OleDbCommand command = new OleDbCommand(insertText,this._connection);
			// Parameters are added in column order, skipping columns that were inlined. This
			// matches the left-to-right order of the markers in the text, which is how OleDb binds
			// them.
			foreach (DataColumn column in dataRow.Table.Columns)
			{
				if (blobParams[column.Ordinal] != null) //Check for BLOB parameter
				{
					// The value is read by ordinal from ItemArray, which is the same ordinal that
					// was recorded for the marker name.
					byte[] val = (byte[])dataRow.ItemArray[column.Ordinal];
					OleDbParameter param = new OleDbParameter(blobParams[column.Ordinal],OleDbType.VarBinary,val.Length);
					param.Value = val;
					command.Parameters.Add(param);
				}
				else if (textParams[column.Ordinal] != null) //Check for text parameter
				{
					OleDbParameter param = new OleDbParameter();
					param.Value = textParams[column.Ordinal];
					command.Parameters.Add(param);
				}
			}
			try {command.ExecuteNonQuery();}
			catch (Exception exc) {throw new SolnovanException("Error adding record to table",exc.Message,System.Environment.StackTrace);}
		}
		
		// This method returns the database-specific data type corresponding to a given .NET data type.
		public override string GetDBDataTypeString(Type dataType, int length)
		{
			string typeString = String.Empty;
			
			//Name of data type can be obtained by reading the MemberInfo object's Name property.
			if (dataType == null)
				throw new SolnovanInvalidParameterException("dataType",null,System.Environment.StackTrace);
			// The set of names here must match DataTypeRequiresSQLQuotes, or a type could be
			// creatable but not quotable, or the other way round.
			switch (dataType.Name)
			{
				case "String":
					// A MaxLength of zero or below, such as -1 for a column with no declared
					// limit, falls back to 255, giving "TEXT (255)".
					if (length <= 0) length = 255;
					typeString = String.Format("TEXT ({0})",length);
					break;
				case "Int16":
				case "Int32":
					typeString = "INTEGER";
					break;
				case "Int64":
					typeString = "LONG";
					break;
				case "Date":
				case "DateTime":
					typeString = "DATETIME";
					break;
				case "Boolean":
					typeString = "BIT";
					break;
				case "Double": 
					typeString = "DOUBLE";
					break;
				case "Byte[]":
					typeString = "OLEOBJECT";
					break;
				default : 
					throw new SolnovanException("Unsupported data type",dataType.Name,Environment.StackTrace);
			}
			return typeString;
		}

		// This method retrieves a list of table names within a database and returns it in the form of a string array.
		// Entries for system tables (names starting with "msys") are left empty.
		public string[] GetTableNameList()
		{
			if (!this.IsConnected)
				throw new SolnovanException("No database connection",Environment.StackTrace);

			string[] resultList = null;

			try
			{
				// The four-element restriction array is all nulls, so every table type comes back,
				// including views and system tables.
				DataTable dataTable = _connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[4]);
				resultList = new string[dataTable.Rows.Count];
				for (int i=0;i<dataTable.Rows.Count;i++)
				{
					string tableName = dataTable.Rows[i]["TABLE_NAME"].ToString();
					string tableIdentifier = tableName.ToLower();
					// Names starting with "msys" are skipped without shrinking the array, so those
					// slots stay null and the array length always equals the schema row count.
					// Callers must tolerate null entries. The case-insensitive comparisons in
					// HasTable and DropTable never match a null entry.
					if (tableIdentifier.Length >= 4 && tableIdentifier.Substring(0,4).CompareTo("msys") == 0)
						continue;
					// The index is shared with the schema rows, which keeps each name at the same
					// position the provider reported it.
					resultList[i] = tableName;
				}
			}
			catch (Exception exc)
			{throw new SolnovanException("Error loading database table names",exc);}
 
			return resultList;
		}

		public bool HasTable(string tableName)
		{
			if (String.IsNullOrEmpty(tableName))
				throw new SolnovanInvalidParameterException("tableName",tableName,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);

			string[] tables = this.GetTableNameList();
			foreach (string table in tables)
			{
				if (String.Compare(table,tableName,true) == 0)
					return true;
			}
			return false;
		}

		// This method allows the insertion of the records in a table in a different database file onto a local table.
		// It performs a cross-database query, which in MSAccess SQL requires a connection string in the FROM clause.
		public void InsertRemoteTableContent(string localTableName, string remoteFilePath, string remoteTableName)
		{
			if (String.IsNullOrEmpty(localTableName))
				throw new SolnovanInvalidParameterException("localTableName",localTableName,System.Environment.StackTrace);
			if (String.IsNullOrEmpty(remoteFilePath))
				throw new SolnovanInvalidParameterException("remoteFilePath",remoteFilePath,System.Environment.StackTrace);
			if (String.IsNullOrEmpty(remoteTableName))
				throw new SolnovanInvalidParameterException("remoteTableName",remoteTableName,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			// This uses Jet's inline external-database syntax in the FROM clause. SELECT * maps
			// columns by position, so the remote table's column order must match the local one.
			try {ExecuteCommand(String.Format("INSERT INTO [{0}] SELECT * FROM [MS Access;DATABASE={1};].[{2}]",localTableName,remoteFilePath,remoteTableName));}
			catch (Exception exc) {throw new SolnovanException("Error inserting remote table content",exc.Message,System.Environment.StackTrace);}
		}

		// This method determines the structure of a table by querying the table schema information,
		// returning the table schema in the form of a DataTable.
		public DataTable GetTableStructure(string tableName)
		{
			if (String.IsNullOrEmpty(tableName))
				throw new SolnovanInvalidParameterException("tableName",tableName,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);

			OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
			// WHERE 1=2 matches no rows, so only the column schema is loaded.
			OleDbCommand command = new OleDbCommand(String.Format("SELECT * FROM [{0}] WHERE 1=2",tableName),this._connection);
			DataSet ds = new DataSet();
			try
			{
				dataAdapter.SelectCommand=command;
				dataAdapter.FillSchema(ds,SchemaType.Source);
			}
			catch (Exception exc)
			{throw new SolnovanException("Error determining table schema information",exc);}
			// The schema of the single SELECT lands in the first table of the set.
			return ds.Tables[0];
		}
		public DataTable GetTableData(string tableName)
		{
			if (String.IsNullOrEmpty(tableName))
				throw new SolnovanInvalidParameterException("tableName",tableName,System.Environment.StackTrace);
			if (!(this.IsConnected))
				throw new SolnovanException("No database connection",System.Environment.StackTrace);
			try {return this.ExecuteQuery(String.Format("SELECT * FROM [{0}]",tableName));}
			catch {throw new SolnovanException("Error loading table data",System.Environment.StackTrace);}
		}
		#endregion
	}
}
