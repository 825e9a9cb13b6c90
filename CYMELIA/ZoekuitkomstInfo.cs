using System;
using System.Collections.Generic;

using DhObject;
using LorsaLin;
using DhBerichtenService;

using TorleVel;
using DhCufDef;
using DhDbData;
using System.Diagnostics;

namespace CYMELIA
{
  /// <summary>
  /// Informatie die doorgestuurd wordt bij het plaatsen van Revit/Ifc/... bouwdelen
  /// (in tegenstelling tot prod zoekresultaten die enkel bestaan uit bouwdeel id's)
  /// </summary>
  public class ZoekuitkomstInfo
  {
    /// <summary>
    /// Either the instance or the fixed wuid supplies WUID. When both are set, the fixed wuid wins.
    /// </summary>
    DhInstantie mInstantie;       // Wuid als het een instantie betreft
    byte[] mVasteWUID;            // Wuid als het een vaste wuid betreft
    Zoekgeschiedenis mZoekgeschiedenis = null;

    /// <summary>
    /// De wuid als opgegeven in het bericht, of null.
    /// Zoekopdrachten naar producten retourneren een wuid.
    /// Zoekopdrachten naar grondstoffen retourneren 2 bouwdeel id's en een null-pointer voor wuid.
    /// </summary>
    public byte[] WUID {
      // Each access with an instance calls WriteWuid again, so callers that read it twice may
      // build two arrays.
      get {
        if (mVasteWUID != null)
          return mVasteWUID;
        else if (mInstantie != null)
          return mInstantie.WriteWuid();

        return null;
      }
    }

    /// <summary>
    /// Of de opgegeven wuid aanwezig is.
    /// Zoekopdrachten naar producten retourneren een wuid.
    /// Zoekopdrachten naar grondstoffen retourneren 2 bouwdeel id's en een null-pointer voor wuid.
    /// </summary>
    public bool IsMetWUID 
    { 
      get { return ((mVasteWUID != null) || (mInstantie != null));  } 
    }

    /// <summary>
    /// Of de wuid een vaste wuid betreft, of dat deze bepaald kan worden aan de hand van bepaalde instanties.
    /// </summary>
    public bool IsMetVasteWUID
    {
      get { return (mVasteWUID != null); }
    }

    /// <summary>
    /// Het bouwonderdeel id indien deze bij het zoekbericht was aangeleverd.
    /// Zoekgrondstoffen retourneren bouw- en eigenschapsonderdeel id's.
    /// </summary>
    private Guid mBOID = Guid.Empty;

    /// <summary>
    /// Het eigenschapsonderdeel id (gebruikt met name bij het selecteren van grondstoffen).
    /// Zoekgrondstoffen retourneren bouw- en eigenschapsonderdeel id's.
    /// </summary>
    private Guid mEBOID = Guid.Empty;

    public Guid BOID { get { return mBOID; } }
    public Guid EBOID { get { return mEBOID; } }

    /// <summary>
    /// De deelonderdeel-id's (de objectguids achter to-b en to-bo) indien deze bij het zoekbericht zijn aangeleverd
    /// </summary>
    private List<Guid> mDOIDs = new List<Guid>();
    public List<Guid> DOIDs { get { return mDOIDs; } }

    /// <summary>
    /// De zoekgeschiedenis die is doorgestuurd met het bericht
    /// </summary>
    public Zoekgeschiedenis Zoekgeschiedenis
    {
      get { return mZoekgeschiedenis; }
    }

    public ZoekuitkomstInfo()
    { 
    
    }

    public ZoekuitkomstInfo(DhInstantie Instantie, Zoekgeschiedenis Zoekgeschiedenis)
    {
      if (Instantie == null || Zoekgeschiedenis == null)
      {
        throw new CYMELIAArgumentNullException("Niet alle data aangeleverd.");
      }

      mInstantie = Instantie;
      mZoekgeschiedenis = Zoekgeschiedenis;
    }

    public ZoekuitkomstInfo(DhInstantie Instantie)
    {
      if (Instantie == null)
      {
        throw new CYMELIAArgumentNullException("Niet alle data aangeleverd.");
      }

      mInstantie = Instantie;
    }

    /// <summary>
    /// DeelObjectGuids take precedence over WUID. Element 0 is BOID, element 1 is EBOID, and the
    /// rest are DOIDs, so with 4 guids there are 2 DOIDs. The fixed wuid is a copy, so the
    /// message's array can change without affecting it.
    /// </summary>
    public ZoekuitkomstInfo(DhBerichtenService.DhBerichtZoekOpdrachtNaarDBB Bericht)
    {
      if (Bericht == null)
      {
        throw new CYMELIAArgumentNullException("Geen bericht aangeleverd.");
      }

      // Bouw- en deelonderdeel-id's ophalen
      if (Bericht.DeelObjectGuids != null && Bericht.DeelObjectGuids.Count > 0)
      {
        DhBasisGuidLijst Lijst = Bericht.DeelObjectGuids;

        if (Lijst.Count > 0)
          mBOID = Lijst[0];
        
        if (Lijst.Count > 1)
          mEBOID = Lijst[1];

        if (Lijst.Count > 2)
        {
          for (Int32 I = 2; I < Lijst.Count; I++)
          {
            mDOIDs.Add(Lijst[I]);
          }
        }
      }
      else if (Bericht.WUID != null)
      {
        mVasteWUID = new byte[Bericht.WUID.Length];
        Bericht.WUID.CopyTo(mVasteWUID, 0);
      }

      // Zoekgeschiedenis ophalen
      try
      {
        if (Bericht.Zoekgeschiedenis != null && Bericht.Zoekgeschiedenis.GetLength(0) > 0)
        {
          mZoekgeschiedenis = new Zoekgeschiedenis(Bericht.Zoekgeschiedenis);
        }
      }
      catch (Exception e)
      {
        Trace.Fail("Zoekgeschiedenis is niet correct.", e.Message);
        mZoekgeschiedenis = null;
      }
    }

    public void VerwerkInBericht(DhBerichtPlaatsingNaarApplicatie Bericht)
    {
      // Zoekuitkomst als wuid.
      if (WUID != null)
      {
        // Reads WUID twice. The copy keeps the message from sharing this object's array.
        byte[] Tmp = new byte[WUID.Length];
        WUID.CopyTo(Tmp, 0);
        Bericht.WUID = Tmp;
      }
      else
      {
        // An empty array, never null, signals that there is no wuid. The same applies to the
        // history below.
        Bericht.WUID = new byte[0];
      }

      // Zoekgeschiedenis als serialisatie weggeschreven
      if (mZoekgeschiedenis != null)
      {
        Bericht.Zoekgeschiedenis = mZoekgeschiedenis.Serialize();
      }
      else
      {
        Bericht.Zoekgeschiedenis = new byte[0];
      }

      // Zoektermen als keynote...
      if (Bericht is IDhBerichtenService.IDhBerichtPlaatsingNaarRevit)
      {
        DhBerichtenService.DhBerichtPlaatsingNaarRevit Revit = ((DhBerichtenService.DhBerichtPlaatsingNaarRevit) Bericht);
        List<String> Zoektermen = GeefZoektermen();

        // The keynote is the first term of the reversed list, which is the last selection in the
        // history.
        if (Revit != null && Zoektermen != null && Zoektermen.Count > 0)
        {
          Revit.KeyNote = Zoektermen[0];
        }
      }
    }

    /// <summary>
    /// Returns null when there is no history, and an empty list when the history has no selections.
    /// Terms are listed newest first.
    /// </summary>
    public List<String> GeefZoektermen()
    {
      if (mZoekgeschiedenis == null)
      {
        return null;
      }

      List<String> Zoektermen = new List<String>();

      // Neerschrijven in omgekeerde volgorde
      for (Int32 I = mZoekgeschiedenis.Sels.Count - 1; I >= 0; I--)
      {
        Zoektermen.Add(mZoekgeschiedenis.Sels[I].Term);
      }

      return Zoektermen;
    }
  }
}
