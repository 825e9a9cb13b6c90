using System;


namespace CYMELIA
{
/// <summary>
/// Derives from CYMELIAException; System.IndexOutOfRangeException is sealed, so handlers for that
/// system type miss this.
/// </summary>
public class CYMELIAIndexOutOfRangeException : CYMELIA.CYMELIAException
{
    public CYMELIAIndexOutOfRangeException()
    {
    }


    public CYMELIAIndexOutOfRangeException(string Mededeling) :
                           base(Mededeling)
    {
    }

    public CYMELIAIndexOutOfRangeException(string Mededeling, Exception InnerException) :
                           base(Mededeling, InnerException)
    {
    }
}
}
