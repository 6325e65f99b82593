/*
 * Converts between the operator text used in scripts and the SqlCompareOperator and
 * SqlLogicalOperator values, and builds SQL fragments and commands from table and field names.
 * Names placed inside square brackets pass through EscapeIdentifier first, while data values,
 * quote characters and data type text are inserted as given. Each array method lists exactly the
 * strings its matching parser accepts, so the two must change together. Bad or unknown input
 * raises SolnovanInvalidParameterException or SolnovanException carrying the current stack trace.
 */
using System;

using Talrilia.CALLAREL_Operations.Exceptions;

namespace Talrilia.DradaRex.Scripting
{
    /// <summary>
    /// Provides utility methods for use in the scripting process
    /// </summary>
    public class ScriptSupport
    {
        /// <summary>
        /// A new array is built on each call, so a caller may change the result without affecting
        /// later calls; the spellings match the cases in GetComparisonOperator.
        /// </summary>
        public static string[] GetComparisonOperatorArray()
        {
            string[] operatorArray = { "=", "<>", ">", ">=", "<", "<=", "IS NULL", "IS NOT NULL" };

            return operatorArray;
        }

        public static SqlCompareOperator GetComparisonOperator( string comparisonOperator )
        {
            // Null and empty are rejected here; any other unmatched text, including a different
            // case such as "is null" or extra spaces, reaches the default case because the switch
            // compares exactly.
            if ( string.IsNullOrEmpty( comparisonOperator ) )
            {
                throw new SolnovanInvalidParameterException( "comparisonOperator", comparisonOperator,
                    Environment.StackTrace );
            }

            switch ( comparisonOperator )
            {
                case "=":
                    return SqlCompareOperator.Equals;

                case "<>":
                    return SqlCompareOperator.NotEqual;

                case ">":
                    return SqlCompareOperator.GreaterThan;

                case ">=":
                    return SqlCompareOperator.GreaterThanOrEquals;

                case "<":
                    return SqlCompareOperator.LessThan;

                case "<=":
                    return SqlCompareOperator.LessThanOrEquals;
                
                case "IS NULL":
                    return SqlCompareOperator.IsNull;

                case "IS NOT NULL":
                    return SqlCompareOperator.IsNotNull;

                default:
                    throw new SolnovanException( "Unknown comparison operator string",
                        comparisonOperator, Environment.StackTrace );
            }
        }

        /// <summary>
        /// Builds a comparison such as [Price]&gt;=10 from a field name and an already formatted
        /// value; the value is inserted unchanged, so any quoting must already be present.
        /// </summary>
        public static string GetComparisonQueryString( string fieldName, string formattedDataValue,
            SqlCompareOperator comparisonOperator )
        {
            if ( string.IsNullOrEmpty( fieldName ) )
            {
                throw new SolnovanInvalidParameterException( "fieldName", fieldName, Environment.StackTrace );
            }

            // A value is required only for the six binary operators; IS NULL and IS NOT NULL never
            // use formattedDataValue, so it may be null or empty for them.
            if ( string.IsNullOrEmpty( formattedDataValue ) && comparisonOperator != SqlCompareOperator.IsNull &&
                comparisonOperator != SqlCompareOperator.IsNotNull )
            {
                throw new SolnovanInvalidParameterException( "formattedDataValue", formattedDataValue,
                    Environment.StackTrace );
            }

            // For example, a field named a]b becomes [a]]b], so the bracket inside the name cannot
            // close the identifier early.
            fieldName = string.Format( "[{0}]", EscapeIdentifier( fieldName ) );

            // Binary operators get no surrounding spaces, e.g. Equals with [Name] and 'x' gives
            // [Name]='x', while the null tests give [Name] IS NULL.
            switch ( comparisonOperator )
            {
                case SqlCompareOperator.Equals:
                    return string.Format( "{0}={1}", fieldName, formattedDataValue );

                case SqlCompareOperator.NotEqual:
                    return string.Format( "{0}<>{1}", fieldName, formattedDataValue );

                case SqlCompareOperator.GreaterThan:
                    return string.Format( "{0}>{1}", fieldName, formattedDataValue );

                case SqlCompareOperator.GreaterThanOrEquals:
                    return string.Format( "{0}>={1}", fieldName, formattedDataValue );

                case SqlCompareOperator.LessThan:
                    return string.Format( "{0}<{1}", fieldName, formattedDataValue );

                case SqlCompareOperator.LessThanOrEquals:
                    return string.Format( "{0}<={1}", fieldName, formattedDataValue );

                case SqlCompareOperator.IsNull:
                    return string.Format( "{0} IS NULL", fieldName );

                case SqlCompareOperator.IsNotNull:
                    return string.Format( "{0} IS NOT NULL", fieldName );

                default:
                    throw new SolnovanException( "Unknown comparison operator", Environment.StackTrace );             
            }
        }

        /// <summary>
        /// Like the comparison array, this is rebuilt per call and must stay in step with the cases
        /// in GetLogicalOperator(string).
        /// </summary>
        public static string[] GetLogicalOperatorArray()
        {
            string[] operatorArray = { "AND", "OR" };

            return operatorArray;
        }

        public static SqlLogicalOperator GetLogicalOperator( string logicalOperator )
        {
            if ( string.IsNullOrEmpty( logicalOperator ) )
            {
                throw new SolnovanInvalidParameterException( "logicalOperator", logicalOperator,
                    Environment.StackTrace );
            }

            switch ( logicalOperator )
            {
                case "AND":
                    return SqlLogicalOperator.And;

                case "OR":
                    return SqlLogicalOperator.Or;

                default:
                    throw new SolnovanException( "Unknown logical operator string", logicalOperator,
                        Environment.StackTrace );
            }
        }

        /// <summary>
        /// Reverse of the string overload: And gives "AND" and Or gives "OR", so the two overloads
        /// round-trip.
        /// </summary>
        public static string GetLogicalOperator( SqlLogicalOperator logicalOperator )
        {
            switch ( logicalOperator )
            {
                case SqlLogicalOperator.And:
                    return "AND";

                case SqlLogicalOperator.Or:
                    return "OR";

                default:
                    throw new SolnovanException( "Unknown logical operator",
                        Environment.StackTrace );
            }
        }

        /// <summary>
        /// Gives the delimiter for a value of the given type: "#" for DateTime, "'" for string, and
        /// an empty string for every other type or null, so numbers are written bare.
        /// </summary>
        public static string GetDataTypeQuoteChar( Type dataType )
        {
            if ( dataType == typeof( DateTime ) )
            {
                return "#";
            }

            if ( dataType == typeof( string ) )
            {
                return "'";
            }

            return string.Empty;
        }

        /// <summary>
        /// Self-joins the table on checkField and keeps pairs whose referenceField differs, listing
        /// rows that share a checkField value. Each pair appears twice, e.g. rows with ids 1 and 2
        /// sharing code A give (A,1,2) and (A,2,1). Slots are {0} checkField, {1} tableName, {2}
        /// referenceField.
        /// </summary>
        public static string GetDuplicateFieldValueQuery( string checkField, string referenceField,
            string tableName )
        {
            return string.Format( "SELECT RECORD1.[{0}], RECORD1.[{2}], RECORD2.[{2}] " +
                "FROM [{1}] RECORD1 INNER JOIN [{1}] RECORD2 ON (RECORD1.[{0}]=RECORD2.[{0}]) " +
                "WHERE RECORD1.[{2}]<>RECORD2.[{2}]", EscapeIdentifier( checkField ),
                EscapeIdentifier( tableName ), EscapeIdentifier( referenceField ) );
        }

        /// <summary>
        /// The destination comes first in the argument list because SELECT INTO names the new table
        /// in slot {0}.
        /// </summary>
        public static string GetCopyTableCommand( string sourceTableName, string destinationTableName )
        {
            return string.Format( "SELECT * INTO [{0}] FROM [{1}]", EscapeIdentifier( destinationTableName ),
                EscapeIdentifier( sourceTableName ) );
        }

        /// <summary>
        /// dataType must be the full column type text, such as VARCHAR(50), because it is inserted
        /// unchanged before NULL.
        /// </summary>
        public static string GetFieldAllowNullCommand( string tableName, string fieldName, string dataType )
        {
            if ( string.IsNullOrEmpty( tableName ) )
            {
                throw new SolnovanInvalidParameterException( "tableName", tableName,
                    Environment.StackTrace );
            }

            if ( string.IsNullOrEmpty( fieldName ) )
            {
                throw new SolnovanInvalidParameterException( "fieldName", fieldName,
                    Environment.StackTrace );
            }

            if ( string.IsNullOrEmpty( dataType ) )
            {
                throw new SolnovanInvalidParameterException( "dataType", dataType,
                    Environment.StackTrace );
            }


            return string.Format( "ALTER TABLE [{0}] ALTER COLUMN [{1}] {2} NULL",
                EscapeIdentifier( tableName ), EscapeIdentifier( fieldName ), dataType );
        }

        /// <summary>
        /// Escapes a name so that it stays inside its square brackets
        /// </summary>
        private static string EscapeIdentifier( string name )
        {
            // Null is returned as is, which avoids calling Replace on a null reference.
            if ( name == null )
            {
                return null;
            }

            // Doubling each closing bracket keeps it literal inside a bracketed name, e.g. "x]y"
            // becomes "x]]y".
            return name.Replace( "]", "]]" );
        }
    }
}
