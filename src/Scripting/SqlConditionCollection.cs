/*
 * Holds SqlCondition items and joins their SQL text, in index order, into one WHERE clause.
 */
using Talrilia.CALLAREL_Operations.CustomCollections;

namespace Talrilia.DradaRex.Scripting
{
    public class SqlConditionCollection : ItemCollection
    {
        public SqlConditionCollection() : base( typeof( SqlCondition ) )
        {
        }

        public string GetFormattedQueryString()
        {
            // An empty collection gives no clause at all, so the result can be appended to a query
            // unconditionally.
            if ( Count == 0 )
            {
                return "";
            }

            string queryString = " WHERE ";
            SqlCondition condition;

            for ( int i=0; i<Count; i++ )
            {
                condition = (SqlCondition) GetItem( i );

                // The flag is true for every condition except the last; three conditions get true,
                // true, false.
                queryString += condition.BuildSqlString( ( i<Count-1 ) );
            }

            return queryString;
        }


    }
}
