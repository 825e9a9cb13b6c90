/*
 * Values 0 to 3; the last member is a value of its own, not a flag union.
 */
namespace DhDbData
{
    internal enum eDhDbTransactieConditie
    {
        SqlServerCE = 0,
        SqlServer,
        Access,
        SqlServerCE_Access,
    }
}
