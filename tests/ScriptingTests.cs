/*
 * Tests the Scripting helpers that build Jet SQL text. These are ScriptSupport's two-way mappings
 * between comparison or logical operators and their SQL strings, its quote character for each .NET
 * type, and its generated commands, which bracket names. They also include SqlCondition and
 * SqlConditionCollection, which turn typed conditions into a WHERE clause. The last test runs such
 * a clause against a real table to show that it selects the expected rows.
 */
using System;
using System.Data;
using System.Globalization;
using Talrilia.CALLAREL_Operations.Exceptions;
using Talrilia.DradaRex.Providers.Microsoft.Access;
using Talrilia.DradaRex.Scripting;
using Xunit;

namespace Talrilia.DradaRex.Tests
{
    public class ScriptingTests : TempDatabases
    {
        [Fact]
        public void ComparisonOperatorStrings()
        {
            string[] operators = ScriptSupport.GetComparisonOperatorArray();
            // The array follows the numeric order of SqlCompareOperator, so index i maps back to
            // (SqlCompareOperator)i; the loop checks this round trip for all eight strings.
            Assert.Equal(new[] { "=", "<>", ">", ">=", "<", "<=", "IS NULL", "IS NOT NULL" }, operators);
            for (int i = 0; i < operators.Length; i++)
                Assert.Equal((SqlCompareOperator)i, ScriptSupport.GetComparisonOperator(operators[i]));
            // A string not in the array, such as "==", throws SolnovanException.
            Assert.Throws<SolnovanException>(() => ScriptSupport.GetComparisonOperator("=="));
        }

        [Theory]
        [InlineData(SqlCompareOperator.Equals, "[Age]=30")]
        [InlineData(SqlCompareOperator.NotEqual, "[Age]<>30")]
        [InlineData(SqlCompareOperator.GreaterThan, "[Age]>30")]
        [InlineData(SqlCompareOperator.GreaterThanOrEquals, "[Age]>=30")]
        [InlineData(SqlCompareOperator.LessThan, "[Age]<30")]
        [InlineData(SqlCompareOperator.LessThanOrEquals, "[Age]<=30")]
        [InlineData(SqlCompareOperator.IsNull, "[Age] IS NULL")]
        [InlineData(SqlCompareOperator.IsNotNull, "[Age] IS NOT NULL")]
        public void ComparisonQueryString(SqlCompareOperator comparison, string expected)
        {
            // The field goes in brackets, with the operator and value written without spaces. The
            // two null tests instead add a space and leave the value out.
            Assert.Equal(expected, ScriptSupport.GetComparisonQueryString("Age", "30", comparison));
        }

        [Fact]
        public void ComparisonQueryStringNeedsFieldAndValue()
        {
            // Field name and value must both be non-empty, except that a null test needs no value.
            // A field name with a space is still wrapped in one pair of brackets.
            Assert.Throws<SolnovanInvalidParameterException>(() => ScriptSupport.GetComparisonQueryString("", "30", SqlCompareOperator.Equals));
            Assert.Throws<SolnovanInvalidParameterException>(() => ScriptSupport.GetComparisonQueryString("Age", "", SqlCompareOperator.Equals));
            Assert.Equal("[First Name] IS NULL", ScriptSupport.GetComparisonQueryString("First Name", "", SqlCompareOperator.IsNull));
        }

        [Fact]
        public void LogicalOperators()
        {
            Assert.Equal(new[] { "AND", "OR" }, ScriptSupport.GetLogicalOperatorArray());
            Assert.Equal(SqlLogicalOperator.And, ScriptSupport.GetLogicalOperator("AND"));
            Assert.Equal(SqlLogicalOperator.Or, ScriptSupport.GetLogicalOperator("OR"));
            Assert.Equal("AND", ScriptSupport.GetLogicalOperator(SqlLogicalOperator.And));
            Assert.Equal("OR", ScriptSupport.GetLogicalOperator(SqlLogicalOperator.Or));
            // Only the exact strings AND and OR are recognised; anything else, such as XOR,
            // throws.
            Assert.Throws<SolnovanException>(() => ScriptSupport.GetLogicalOperator("XOR"));
        }

        [Fact]
        public void DataTypeQuoteChar()
        {
            // Dates take Jet's # delimiter, strings a single quote, and numbers none, which is an
            // empty string.
            Assert.Equal("#", ScriptSupport.GetDataTypeQuoteChar(typeof(DateTime)));
            Assert.Equal("'", ScriptSupport.GetDataTypeQuoteChar(typeof(string)));
            Assert.Equal("", ScriptSupport.GetDataTypeQuoteChar(typeof(int)));
        }

        [Fact]
        public void TableCommandsDoubleClosingBrackets()
        {
            // Each closing bracket inside a table or field name is doubled, so R]ef becomes
            // [R]]ef] and cannot end the identifier early. The duplicate query joins the table to
            // itself as RECORD1 and RECORD2 on Id and keeps pairs whose Ref values differ.
            Assert.Equal("SELECT RECORD1.[Id], RECORD1.[R]]ef], RECORD2.[R]]ef] FROM [T]]1] RECORD1 INNER JOIN [T]]1] RECORD2 " +
                "ON (RECORD1.[Id]=RECORD2.[Id]) WHERE RECORD1.[R]]ef]<>RECORD2.[R]]ef]",
                ScriptSupport.GetDuplicateFieldValueQuery("Id", "R]ef", "T]1"));
            Assert.Equal("SELECT * INTO [New]]] FROM [Old]", ScriptSupport.GetCopyTableCommand("Old", "New]"));
            Assert.Equal("ALTER TABLE [T] ALTER COLUMN [F]]] TEXT (10) NULL", ScriptSupport.GetFieldAllowNullCommand("T", "F]", "TEXT (10)"));

            // Each empty argument is named in the exception message: tableName, fieldName or
            // dataType.
            Assert.Contains("tableName", Assert.Throws<SolnovanInvalidParameterException>(() => ScriptSupport.GetFieldAllowNullCommand("", "F", "BIT")).Message);
            Assert.Contains("fieldName", Assert.Throws<SolnovanInvalidParameterException>(() => ScriptSupport.GetFieldAllowNullCommand("T", "", "BIT")).Message);
            Assert.Contains("dataType", Assert.Throws<SolnovanInvalidParameterException>(() => ScriptSupport.GetFieldAllowNullCommand("T", "F", "")).Message);
        }

        [Fact]
        public void ConditionSql()
        {
            SqlCondition condition = new SqlCondition { FieldName = "Name", DataValue = "O'Hara", LinkOperator = SqlLogicalOperator.Or };
            // A condition with no type set is treated as a string: the value is quoted, its
            // apostrophe doubled as O''Hara, and the comparison defaults to equality. Passing true
            // appends the link operator OR, while false leaves a trailing space in its place.
            Assert.Equal(" ([Name]='O''Hara') OR", condition.BuildSqlString(true));
            Assert.Equal(" ([Name]='O''Hara') ", condition.BuildSqlString(false));

            // "Int32" resolves to int without the System prefix, and the value is then written
            // unquoted.
            condition.FieldDataTypeAsString = "Int32";
            condition.DataValue = 30;
            condition.Operator = SqlCompareOperator.GreaterThan;
            Assert.Equal(" ([Name]>30) ", condition.BuildSqlString(false));
            condition.DataValueAsString = "thirty";
            // Text that cannot be parsed as the field's type fails with FormatException when the
            // SQL is built, not when the value is set.
            Assert.Throws<FormatException>(() => condition.BuildSqlString(false));

            CultureInfo culture = CultureInfo.CurrentCulture;
            // Under de-DE, 2.5 would print as 2,5, so the expected 2.5 shows that doubles are
            // written independent of culture. The culture is restored in finally so other tests
            // are unaffected.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            condition.FieldDataType = typeof(double);
            condition.DataValue = 2.5;
            try { Assert.Equal(" ([Name]>2.5) ", condition.BuildSqlString(false)); }
            finally { CultureInfo.CurrentCulture = culture; }

            condition.FieldDataTypeAsString = "System.DateTime";
            condition.DataValueAsString = "2026-12-13";
            // Date text is parsed and written between # as month/day/year followed by a 24-hour
            // time of 00:00:00.
            Assert.Equal(" ([Name]>#12/13/2026 00:00:00#) ", condition.BuildSqlString(false));
            condition.DataValue = null;
            condition.Operator = SqlCompareOperator.IsNotNull;
            // With IsNotNull, a null value is allowed and no value is written.
            Assert.Equal(" ([Name] IS NOT NULL) ", condition.BuildSqlString(false));

            condition.FieldDataTypeAsString = "NoSuchType";
            // An unknown type name falls back to string rather than throwing.
            Assert.Equal(typeof(string), condition.FieldDataType);
            condition.FieldName = "";
            // An empty field name is only rejected when the SQL is built.
            Assert.Equal("Invalid field name", Assert.Throws<SolnovanException>(() => condition.BuildSqlString(false)).Message);
        }

        [Fact]
        public void WhereClauseSelectsTheMatchingRows()
        {
            SqlConditionCollection conditions = new SqlConditionCollection();
            // An empty collection gives an empty string, so appending it to a SELECT leaves the
            // query unfiltered.
            Assert.Equal("", conditions.GetFormattedQueryString());
            conditions.Add(new SqlCondition { FieldName = "Name", DataValue = "Ann", LinkOperator = SqlLogicalOperator.And });
            conditions.Add(new SqlCondition { FieldName = "Age", FieldDataType = typeof(int), DataValue = 30, Operator = SqlCompareOperator.GreaterThan });
            // A plain string is refused with SolnovanException.
            Assert.Throws<SolnovanException>(() => conditions.Add("Age > 30"));
            // The clause is " WHERE " followed by each condition's text. The first condition's And
            // joins it to the next, and the last condition's link is not written; the condition's
            // own leading space gives the double space after WHERE.
            Assert.Equal(" WHERE  ([Name]='Ann') AND ([Age]>30) ", conditions.GetFormattedQueryString());

            AccessDB db = Open();
            db.ExecuteCommands(new[] { "CREATE TABLE [People] ([Name] TEXT (20), [Age] INTEGER)",
                "INSERT INTO [People] VALUES ('Ann', 34)", "INSERT INTO [People] VALUES ('Ann', 20)", "INSERT INTO [People] VALUES ('Bob', 40)" });
            // Of the three rows, only Ann aged 34 matches both conditions: Ann aged 20 fails the
            // Age test and Bob fails the Name test.
            DataTable people = db.ExecuteQuery("SELECT * FROM [People]" + conditions.GetFormattedQueryString());
            Assert.Single(people.Rows);
            Assert.Equal(new object[] { "Ann", 34 }, people.Rows[0].ItemArray);
        }
    }
}
