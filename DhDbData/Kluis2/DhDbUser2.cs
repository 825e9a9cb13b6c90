/*
 * Tracks the single logged-in user as static state. LoginUser records the name, machine and start
 * time, sets the global user name and returns the Guid from creating the super partition group.
 * LogUitUser tears down search sessions, partition groups, databases and partition specifications
 * before clearing that state. Login and logout must alternate, because each throws when the flag
 * is already in the state it would set.
 */
using System;
using DorviNo;

namespace DhDbData.Kluis2
{
  internal static class DhDbUser2
  {
    static string Naam;
    static string MachineNaam;
    static string StartTijd;

    internal static bool ErIsUser;

    internal static Guid LoginUser(string UserNaam)
    {
      if (ErIsUser)
      {
        throw new DhDbException("DTKLUSR_LOGIN_ALLOGIN", DhDbLogSeverity.Alert, "Er is al user ingelogd: [" + Naam + "]");
      }

      if (string.IsNullOrEmpty(UserNaam))
      {
        throw new DhDbException("DTKLUSR_LOGIN_NONAME", DhDbLogSeverity.Alert, "Usernaam bij inloggen is leeg");
      }

      Naam = UserNaam;
      MachineNaam = Environment.MachineName;
      StartTijd = DateTime.Now.ToString("T");
      // The flag is raised only after every field is filled, so a failed name check leaves no
      // partial login.
      ErIsUser = true;

      DhDbLog.LogTrace("DTKLUSR_LOGIN_USRLOGIN", DhDbLogSeverity.Debug,
        "Login user: [" + Naam + "] op [" + MachineNaam + "] om " + StartTijd);
      DhDbGlobals.SetUserNaam(UserNaam);

      return DhDbDBPartitieGroepSet.MaakSuperDbPartitieGroep();
    }

    internal static void LogUitUser()
    {
      if (!ErIsUser)
      {
        throw new DhDbException("DTKLUSR_LOGUIT_NOTLOGIN", DhDbLogSeverity.Alert, "Er is geen user ingelogd");
      }
      DhDbLog.LogTrace("DTKLUSR_LOGUIT_USRLOGUIT", DhDbLogSeverity.Debug,
        "Loguit user: [" + Naam + "] op [" + MachineNaam + "] sinds " + StartTijd);
      // Sessions are removed first, while the partition groups that hold them still exist; groups,
      // databases and specifications follow.
      DhDbZoekSessie2Set.VerwijderAlleZoekSessies();
      DhDbDBPartitieGroepSet.VerwijderAlleDatabasePartitieGroepen();
      DhDbDatabaseSet.VerwijderAlleDatabasesEnHunDbPartities();
      DhDbDBPartitieGroepSet.VerwijderAlleDbPartitieSpecificaties();
      Naam = null;
      MachineNaam = null;
      StartTijd = null;
      ErIsUser = false;
      DhDbGlobals.WisUserNaam();
    }

    internal static string GeefUserNaam()
    {
      return Naam;
    }
  }
}
