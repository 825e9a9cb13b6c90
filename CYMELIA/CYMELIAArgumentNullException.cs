using System;


namespace CYMELIA
{
/// <summary>
/// A sibling of CYMELIAArgumentException, not a subclass; catching either one never catches the
/// other.
/// </summary>
public class CYMELIAArgumentNullException : CYMELIA.CYMELIAException
{
    public CYMELIAArgumentNullException()
    {
    }


    public CYMELIAArgumentNullException(string Mededeling) :
                           base(Mededeling)
    {
    }

    public CYMELIAArgumentNullException(string Mededeling, Exception InnerException) :
                           base(Mededeling, InnerException)
    {
    }
}
}
