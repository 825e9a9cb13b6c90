using System;
using System.IO;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
  /// <summary>
  /// Klasse die een geometrisch maatobject bevat
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("31B7D3DC-A3B9-4D5C-A5CC-9B48106CD486")]
  public class DhGeMaatPunt : DhGeObject,
                                      IDhGeometrie.IDhGeMaatPunt
  {

    /// <summary>
    /// Punt (maatpunt)
    /// </summary>
    private DhGePunt mPunt;

    /// <summary>
    /// Moet er een aanhaallijn getrokken worden
    /// </summary>
    private bool mAanhaalLijn;

    /// <summary>
    /// Overschrijfterkst van maattekst
    /// </summary>
    private string mTekst;

    // *******************************************************************
    // constructoren.
    // *******************************************************************

    public DhGeMaatPunt()
      : base()
    {
      mPunt = new DhGePunt();
      mTekst = "";
      mAanhaalLijn = false;
    }

    public DhGeMaatPunt(DhGeMaatPunt Object)
      : base(Object)
    {
      // The point is copied so the new maatpunt does not share its DhGePunt with the source; the
      // text is copied as well.
      mPunt = (DhGePunt)Object.mPunt.Copy();
      mTekst = String.Copy(Object.mTekst);
      mAanhaalLijn = Object.mAanhaalLijn;
    }

    public DhGeMaatPunt(DhGePunt MeetPunt)
      : base()
    {
      // The measuring point passed in is copied, so later changes to the caller's point do not
      // move this maatpunt.
      mPunt = (DhGePunt)MeetPunt.Copy();
      mTekst = "";
      mAanhaalLijn = false;
    }

    /// <summary>
    /// Naam object
    /// </summary>
    public override string TypeNaam
    {
      get { return "Maatpunt"; }
    }

    /// <summary>
    /// Punt object
    /// </summary>
    public DhGePunt Punt
    {
      get { return mPunt; }
      set { mPunt = value; }
    }

    /// <summary>
    /// Heeft het maatpunt een aanhaallijn
    /// </summary>
    public bool AanhaalLijn
    {
      get { return mAanhaalLijn; }
      set { mAanhaalLijn = value; }
    }

    /// <summary>
    /// Maattekst van het maatpunt. Als "" op een aanhaallijn dan wordt de
    /// afstand berekend en gebruikt als meetwaarde, als dit niet "" is dan
    /// wordt deze weergegeven.
    /// </summary>
    public string Tekst
    {
      get { return mTekst; }
      set
      {
        // A null text is stored as "" so callers can test for "" without a null check.
        value = value ?? "";
        // The override text must stay on one line; text containing a line feed or carriage return
        // is rejected with a DhException and the old text is kept.
        if (value.IndexOfAny(new char[] { '\n', '\r' }) != -1)
        {
          throw new LorsaLin.DhException(
            "Overschrijvende maattekst mag niet meerregelig zijn");
        }
        mTekst = value;
      }
    }

    /// <summary>Kopieert het object
    /// <br/>public virtual object Copy()
    /// </summary>
    /// <returns></returns>
    public override object Copy()
    {
      return new DhGeMaatPunt((DhGeMaatPunt)this);
    }
    
    /// <summary>Procedure vergelijkt meetpunten op basis van hun geometrie</summary>
    /// <param name="GeometrieObject">Object waarmee vergeleken moet worden</param>
    /// <param name="Verschillen">Te vullen resultaten object</param>
    /// <returns>Of er verschillend zijn</returns>
    public override bool GeometrieEquals(DhGeObject GeometrieObject,
                                         LorsaLin.DhResultaten Verschillen)
    {
      if (!(GeometrieObject is DhGeMaatPunt))
      {
        // A different object type is reported as a single "Punttype" difference and nothing else
        // is compared.
        return DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Punttype",
                  this), Verschillen);
      }

      DhGeMaatPunt MaatPunt = GeometrieObject as DhGeMaatPunt;

      // Each check stops the comparison as soon as the difference callback returns false; with the
      // default callback, the first difference found ends the comparison.
      if (!mPunt.GeometrieEquals(MaatPunt.Punt, Verschillen) &&
          !DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("punt", this),
          Verschillen))
        return false;

      if (mAanhaalLijn != MaatPunt.mAanhaalLijn && 
          !DoVerschilGevondenFunctie(new LorsaLin.DhResultaat("Aanhaallijn",
          this), Verschillen))
        return false;

      // This is an ordinal, case-sensitive string comparison, so "A" and "a" count as a
      // difference.
      if (mTekst != MaatPunt.mTekst && !DoVerschilGevondenFunctie(new
          LorsaLin.DhResultaat("Tekst", this), Verschillen))
        return false;

      return true;
    }
                                                   
    /// <summary>
    /// Maatpunt wegschrijven naar een geopen binair bestand en leeg
    /// stream object
    /// <br/>
    /// verander Versie en inhoud bij het opslaan van nieuwe resultaten in dit
    /// object
    /// </summary>
    /// <param name="Bestand">Stream object naar het bestand waar het
    /// maatpunt naar weggeschreven moet worden</param>
    public override void Write(BinaryWriter Bestand)
    {
      // verander versienummer bij het opslaan van nieuwe resultaten
      int Versie = 1;

      // The field order written here (version, point, leader flag, text) must match Read exactly,
      // or every object after this one in the file is misread.
      Bestand.Write(Versie);
      mPunt.Write(Bestand);
      Bestand.Write(mAanhaalLijn);
      Bestand.Write(mTekst);
    }

    /// <summary>
    /// Leest het Maatpunt uit een geopend bestand
    /// <br/>
    /// verander Versie en inhoud bij het lezen van nieuwe resultaten in dit 
    /// object
    /// </summary>
    /// <param name="Bestand">Stream object naar het bestand waar het
    /// maatpunt uitgelezen moet worden</param>
    public override void Read(BinaryReader Bestand)
    {
      // verander KMinVersie bij het verbreken van de legacy
      int KMinVersie, KMaxVersie, LeesVersie;

      KMinVersie = 1;
      KMaxVersie = 1;

      LeesVersie = Bestand.ReadInt32();

      // Only version 1 is accepted; any other number throws before the point, flag or text is
      // read.
      if (LeesVersie < KMinVersie || LeesVersie > KMaxVersie)
      {
        throw new LorsaLin.DhException(
            "Versienummer bij lezen van DhGeMaatPunt onjuist");
      }

      if (LeesVersie >= 1)
      {
        // The point is read into the existing mPunt instance, so it must not be null when Read is
        // called.
        mPunt.Read(Bestand);
        mAanhaalLijn = Bestand.ReadBoolean();
        mTekst = Bestand.ReadString();
      }
    }

    /// <summary>
    /// Geeft de inhoud van het object naar 'Console'
    /// <br/>
    /// divirsie pas deze code voor tijdelijk debuggen soms aan
    /// </summary>
    public override void Dump()
    {
      // divirsie pas deze code voor tijdelijk debuggen soms aan

      Console.Write("Object: ");
      Console.WriteLine("DhGeMaatPunt");
      Console.Write("Punt: ");
      mPunt.Dump();
      Console.Write("Aanhaal lijn: ");
      Console.WriteLine(mAanhaalLijn);
      Console.Write("Tekst: ");
      Console.WriteLine(mTekst);

      base.Dump();
    }

    /// <summary>
    /// Rekent een object door met behulp van het parametriseer object
    /// </summary>
    /// <param name="Motor">Parametriseer object</param>
    /// <returns>De bijgewerkte versie van dit object</returns>
    public DhGeMaatPunt Parametriseer(DhGeParameterMotor Motor)
    {
      DhGeMaatPunt Resultaat;
      // Only the point and the leader flag carry over to the result; the override text is not
      // copied, so the result always has Tekst "".
      Resultaat = new DhGeMaatPunt(Motor.RekPunt(mPunt));
      Resultaat.mAanhaalLijn = mAanhaalLijn;
      return Resultaat;
    }

    public DhGeMaatPunt Parametriseer(DhGeObleroParameterMotor Motor)
    {
        DhGeMaatPunt Resultaat;
        // As in the other overload, the override text is dropped, so the result always has Tekst
        // "".
        Resultaat = new DhGeMaatPunt(Motor.RekPunt(mPunt));
        Resultaat.mAanhaalLijn = mAanhaalLijn;
        return Resultaat;
    }
  };
}
