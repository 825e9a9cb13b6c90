/*
 * Identifies the supported applications; values run upward from DhOnbekend = 0, so inserting or
 * removing a member, DhPragma included, renumbers every later one.
 */
using System;
using System.Runtime.InteropServices;

namespace DhAppDhInfoLos
{
    #region Enums
    [Guid("17363434-B8CE-49F0-89C3-D2D7F81186FB")]
    public enum DhApplicatieEnum
    {
        DhOnbekend = 0,

        DhDBB,
        DhKnaakBaak,
        DhWoordPoort,
        DhACAD,
        DhALFA,
        DhSOLRADEX,
        [Obsolete("Is vervangen door DhRevit.")]
        DhPragma,
        DhRevit,
        DhIFC
    } // enum DhApplicatieEnum
    #endregion

} // Namespace DhAppDhInfoLos
