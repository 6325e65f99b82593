/*
 * Holds one field comparison and renders it as SQL text. Setters fill the field name, data type,
 * operator, value and link operator; the component-model attributes show most of these in a
 * property grid and hide the raw Type and object forms. BuildSqlString then converts the value to
 * the field type, quotes and escapes it, and passes the pieces to ScriptSupport to form the
 * comparison and the link keyword.
 */
namespace Talrilia.DradaRex.Scripting
{
    using CALLAREL_Operations.Exceptions;
    using System;
    using System.ComponentModel;
    using System.Globalization;

    public class SqlCondition
    {
        protected string _fieldName = string.Empty;
        protected Type _fieldDataType = typeof(string);
        protected SqlCompareOperator _operator;
        protected object _dataValue;
        protected SqlLogicalOperator _linkOperator;

        public SqlCondition()
        {
        }

        /// <summary>
        /// Fails unless a field name is set. A null value leaves the value text empty. The result
        /// starts with a space and wraps the comparison in parentheses; the link keyword is
        /// appended only when includeLinkOperator is true.
        /// </summary>
        public string BuildSqlString(bool includeLinkOperator)
        {
            if (string.IsNullOrEmpty(this._fieldName))
            {
                throw new SolnovanException("Invalid field name", Environment.StackTrace);
            }
            string formattedDataValue = string.Empty;
            if (this._dataValue != null)
            {
                // The invariant culture keeps number and date text the same on every machine.
                // Single quotes are doubled, so O'Brien becomes O''Brien. Because
                // DataValueAsString stores text, conversion happens here, and ChangeType throws if
                // the text can't convert, for example "abc" with Int32.
                formattedDataValue = $"{ScriptSupport.GetDataTypeQuoteChar(this._fieldDataType)}{Convert.ToString(Convert.ChangeType(this._dataValue, this._fieldDataType, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture).Replace("'", "''")}{ScriptSupport.GetDataTypeQuoteChar(this._fieldDataType)}";
            }
            string comparisonQueryString = ScriptSupport.GetComparisonQueryString(this._fieldName, formattedDataValue, this._operator);
            return $" ({comparisonQueryString}) {(includeLinkOperator ? ScriptSupport.GetLogicalOperator(this._linkOperator) : "")}";
        }

        [DisplayName("Field Name")]
        [Category("Condition")]
        [ReadOnly(false)]
        [Description("Database field name.")]
        public string FieldName
        {
            get => 
                this._fieldName;
            set => 
                this._fieldName = value;
        }

        [Browsable(false)]
        public Type FieldDataType
        {
            get => 
                this._fieldDataType;
            set => 
                this._fieldDataType = value;
        }

        [Description("Database field data type. Options are String, Decimal, Double, Single, Int64, Int32, Int16, DateTime, Byte[], Boolean")]
        [Category("Condition"), DisplayName("Field Data Type")]
        [ReadOnly(false)]
        public string FieldDataTypeAsString
        {
            // Returns only the short name, such as Int32, which the setter resolves again through
            // its System prefix.
            get => 
                this._fieldDataType.Name;
            set
            {
                try
                {
                    // Tries the name as given, then with a System prefix, so Int32 resolves to
                    // System.Int32. A name that stays unresolved, or a lookup that throws (as with
                    // null), falls back to string.
                    this._fieldDataType = Type.GetType(value) ?? Type.GetType("System." + value) ?? typeof(string);
                }
                catch
                {
                    this._fieldDataType = typeof(string);
                }
            }
        }

        [Description("SQL comparison operator."), DisplayName("Operator")]
        [ReadOnly(false)]
        [Category("Condition")]
        public SqlCompareOperator Operator
        {
            get => 
                this._operator;
            set => 
                this._operator = value;
        }

        [Browsable(false)]
        public object DataValue
        {
            get => 
                this._dataValue;
            set => 
                this._dataValue = value;
        }

        [Description("Data value."), DisplayName("Data Value"), Category("Condition"), ReadOnly(false)]
        public string DataValueAsString
        {
            get
            {
                if (this._dataValue == null)
                {
                    return "";
                }
                return this._dataValue.ToString();
            }
            set => 
                this._dataValue = Convert.ToString(value);
        }

        [Category("Condition"), DisplayName("Link Operator"), Description("Operator to use when linking to another SQL condition."), ReadOnly(false)]
        public SqlLogicalOperator LinkOperator
        {
            get => 
                this._linkOperator;
            set => 
                this._linkOperator = value;
        }
    }
}
