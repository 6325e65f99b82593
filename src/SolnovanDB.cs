/*
 * Defines a base database-access type whose connection, command, query, table and record
 * operations all throw SolnovanVirtualFunctionException until a subclass overrides them. Explicit
 * disposal and finalization both end in CloseConnection, so the override of that one method
 * decides what releasing an instance does.
 */
using System;
using System.Data;
using System.Data.Common;
using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.DradaRex
{
    public class SolnovanDB : IDisposable
    {
        #region IDisposable Members

        /// <summary>
        /// Runs only when Dispose() was never called, because Dispose() suppresses finalization; it
        /// passes false.
        /// </summary>
        ~SolnovanDB()
        {
            this.Dispose(false);
        }

        public void Dispose()
        {
            this.Dispose(true);

            // Keeps the finalizer from calling CloseConnection a second time after an explicit
            // Dispose().
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not checked, so both the explicit path (true) and the finalizer
        /// path (false) call CloseConnection in the same way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            CloseConnection();
        }

        #endregion

        #region Virtual Functions

        /// <summary>
        /// Each member in this region throws with the current Environment.StackTrace, which records
        /// where the call was made. Only a subclass override gives any of these operations a
        /// working body.
        /// </summary>
        public virtual void OpenConnection()
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual void OpenConnection(string connectionString)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual void CloseConnection()
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

		public virtual int ExecuteCommand(string commandText)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual void ExecuteCommands(string[] commandTextArray)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual DataTable ExecuteQuery(string queryText)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual DbDataReader ExecuteQuery_Reader(string queryText)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual void CreateTable(string tableName, DataTable dataTable, bool structureOnly)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual void CopyTable(string originTableName, string destinationTableName)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual void DropTable(string tableName)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual void CopyField(string tableName, string originFieldName, string destinationFieldName)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual void InsertRecord(string tableName, DataRow dataRow)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        public virtual string GetDBDataTypeString(Type dataType, int length)
        {
            throw new SolnovanVirtualFunctionException(System.Environment.StackTrace);
        }

        /// <summary>
        /// Reading this property on an instance whose type does not override it throws, just like
        /// the methods above.
        /// </summary>
        public virtual bool IsConnected
        {
            get { throw new SolnovanVirtualFunctionException(System.Environment.StackTrace); }
        }

        #endregion
    }
}
