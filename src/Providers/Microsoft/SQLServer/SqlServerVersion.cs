/*
 * Identifies a SQL Server release, with Unknown as the zero default.
 */
namespace Talrilia.DradaRex.Providers.Microsoft.SQLServer
{
    public enum SqlServerVersion
    {
        Unknown = 0,
        SqlServer2000 = 1,
        SqlServer2005 = 2,
        SqlServer2008 = 3
    }
}
