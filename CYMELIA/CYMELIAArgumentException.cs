using System;


namespace CYMELIA
{
/// <summary>
/// Derives from CYMELIAException, so any handler catching CYMELIAException also catches this
/// bad-argument error.
/// </summary>
public class CYMELIAArgumentException : CYMELIA.CYMELIAException
{
    public CYMELIAArgumentException()
    {
    }


    public CYMELIAArgumentException(string Mededeling) :
                           base(Mededeling)
    {
    }

    public CYMELIAArgumentException(string Mededeling, Exception InnerException) :
                           base(Mededeling, InnerException)
    {
    }
}
}
