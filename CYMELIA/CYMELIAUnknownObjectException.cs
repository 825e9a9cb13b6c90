/*
 * Defines an unknown-object error that derives from CYMELIAException, so any handler catching
 * CYMELIAException also catches this one.
 */
using System;


namespace CYMELIA
{
public class CYMELIAUnknownObjectException : CYMELIA.CYMELIAException
{
    public CYMELIAUnknownObjectException()
    {
    }


    public CYMELIAUnknownObjectException(string Mededeling) :
                           base(Mededeling)
    {
    }

    /// <summary>
    /// Both arguments go straight to the CYMELIAException constructor; this class adds no state of
    /// its own.
    /// </summary>
    public CYMELIAUnknownObjectException(string Mededeling, Exception InnerException) :
                           base(Mededeling, InnerException)
    {
    }
}
}
