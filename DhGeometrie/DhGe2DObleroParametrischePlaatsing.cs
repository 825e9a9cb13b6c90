/*
 * Stretches the geometry of a 2D Oblero-parametric definition to fit a placement, and represents
 * that placement as a model element. Initaliseer fills DhGeObleroParameterMotor from a definition
 * and a placement. For each axis it pairs definition control-point coordinates with the matching
 * placement coordinates, kept in ascending order, and RekPunt then maps a point one axis at a time
 * through those pairs. The placement class keeps a transformation, control points in its local
 * frame (LokaalStelsel) and a fold status, and moves between local and global coordinates when it
 * is transformed, parametrised, repeated or asked for insertion points. GeefInvoegPunten joins the
 * two: it builds a motor from this placement and sends each insertion point of the definition
 * through it before applying the global transformation.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;

using LorsaLin;
using IDhGeometrie;

namespace DhGeometrie
{
  /// <summary>
  /// Parametriseringsslag voor Oblero-parametrische definities
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("2f31eb16-cd14-49a8-a6e9-1487bd267222")]
  public class
  DhGeObleroParameterMotor: DhGeObject
  {
    /// <summary>
    /// Per-axis breakpoints: each Bron list holds definition coordinates in ascending order, and
    /// the Doel list at the same index holds the placement coordinate that value maps to. All six
    /// lists are null until Initaliseer runs.
    /// </summary>
    private List<double> mXWaardenBron;
    private List<double> mYWaardenBron;
    private List<double> mZWaardenBron;
    private List<double> mXWaardenDoel;
    private List<double> mYWaardenDoel;
    private List<double> mZWaardenDoel;

    public DhGeObleroParameterMotor()
    {
      mXWaardenBron = null;
      mYWaardenBron = null;
      mZWaardenBron = null;
      mXWaardenDoel = null;
      mYWaardenDoel = null;
      mZWaardenDoel = null;
    }

    /// <summary>
    /// Dump dit object naar stdout; alleen debug-versie
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGeObleroParameterMotor");

      // Only the X list is checked, because Initaliseer allocates all six lists together.
      if (mXWaardenBron != null)
      {
        Console.WriteLine("X Waarden: ");
        for (int i = 0; i < mXWaardenBron.Count; i++)
        {
          Console.Write(i.ToString() + ": ");
          Console.Write(mXWaardenBron[i].ToString());
          Console.Write(" --> ");
          Console.WriteLine(mXWaardenDoel[i].ToString());
        }
        Console.WriteLine("Y Waarden: ");
        for (int i = 0; i < mYWaardenBron.Count; i++)
        {
          Console.Write(i.ToString() + ": ");
          Console.Write(mYWaardenBron[i].ToString());
          Console.Write(" --> ");
          Console.WriteLine(mYWaardenDoel[i].ToString());
        }
        Console.WriteLine("Z Waarden: ");
        for (int i = 0; i < mZWaardenBron.Count; i++)
        {
          Console.Write(i.ToString() + ": ");
          Console.Write(mZWaardenBron[i].ToString());
          Console.Write(" --> ");
          Console.WriteLine(mZWaardenDoel[i].ToString());
        }
      }

      base.Dump();
    } // Dump

    /// <summary>
    /// Rebuilds every breakpoint list from scratch, so a motor can be initialised again. On false
    /// the lists are allocated but left empty.
    /// </summary>
    public bool Initaliseer(DhGe2DObleroParametrischeDefinitie Def,
      DhGe2DObleroParametrischePlaatsing Plaatsing)
    {
      mXWaardenBron = new List<double>();
      mXWaardenDoel = new List<double>();
      mYWaardenBron = new List<double>();
      mYWaardenDoel = new List<double>();
      mZWaardenBron = new List<double>();
      mZWaardenDoel = new List<double>();

      DhGeTransformatie trans;
      // Applies the inverse of the placement transformation to a copy of its control points, so
      // the placement's own points are not changed.
      trans = Plaatsing.Transformatie.Inverteer();

      DhGePunten controlePtsPlaatsing;
      controlePtsPlaatsing = (DhGePunten)Plaatsing.ControlePunten.Copy();
      trans.Transformeer(controlePtsPlaatsing);

      // Als een controlepunt van de plaatsing (0,0,0) is terwijl het bijbehorende
      // controlepunt van de definitie dat niet is, is er geen oplossing mogelijk
      DhGePunt plPtOntkennend = new DhGePunt();
      // Control points are paired by index, so the placement needs at least as many control points
      // as the definition. A placement point equal to the default-constructed point cannot take a
      // definition point that differs from it.
      for (int i = 0; i < controlePtsPlaatsing.Count; i++)
      {
        if (controlePtsPlaatsing[i].Equals(plPtOntkennend))
        {
          if (!Def.ControlePunten[i].Equals(plPtOntkennend))
            return (false);     // Def controlepunten zijn niet allemaal nul
        }
      }

      // Seeds every axis with the pair 0 -> 0, so each list is non-empty, as BerekenWaarde needs.
      // VoegWaardeToe ignores values within tolerance of an existing one, so a later zero
      // coordinate keeps this seeded pair.
      mXWaardenBron.Add(0.0);
      mYWaardenBron.Add(0.0);
      mZWaardenBron.Add(0.0);
      mXWaardenDoel.Add(0.0);
      mYWaardenDoel.Add(0.0);
      mZWaardenDoel.Add(0.0);
      DhGePunten controlePunten = Def.ControlePunten;
      for (int i = 0; i < controlePunten.Count; i++)
      {
        // Definition points equal to the default point are skipped and add no pair on any axis.
        // The other points are added one axis at a time, so a point whose x is new but whose y
        // repeats an existing value adds only its x pair.
        if (!controlePunten[i].Equals(plPtOntkennend))
        {
          VoegWaardeToe(mXWaardenBron, mXWaardenDoel,
            controlePunten[i].x, controlePtsPlaatsing[i].x);
          VoegWaardeToe(mYWaardenBron, mYWaardenDoel,
            controlePunten[i].y, controlePtsPlaatsing[i].y);
          VoegWaardeToe(mZWaardenBron, mZWaardenDoel,
            controlePunten[i].z, controlePtsPlaatsing[i].z);
        }
      }
      return (true);
    }

    public DhGePunt RekPunt(DhGePunt Punt)
    {
      // Only the X list is tested, since Initaliseer creates all lists at once.
      if (mXWaardenBron == null)
        throw new DhException("Oblero parametrische motor niet geïnitialiseerd");

      DhGePunt rekPunt = new DhGePunt();
      // Each coordinate is mapped on its own, so the stretch along one axis never depends on the
      // others.
      rekPunt.x = BerekenWaarde(mXWaardenBron, mXWaardenDoel, Punt.x);
      rekPunt.y = BerekenWaarde(mYWaardenBron, mYWaardenDoel, Punt.y);
      rekPunt.z = BerekenWaarde(mZWaardenBron, mZWaardenDoel, Punt.z);

      return rekPunt;
    }

    /// <summary>
    /// Inserts DefWaarde into Bron in ascending order and PlaatsWaarde at the same index in Doel.
    /// The scan stops at the first value within PuntTolerantie, in which case nothing is added and
    /// the first pair for a coordinate wins. It also stops at the first larger value, which gives
    /// the insertion index; otherwise the pair is appended. Example: with Bron [0, 10], adding 5
    /// stops at index 1 because 10 &gt; 5, giving [0, 5, 10].
    /// </summary>
    private static void VoegWaardeToe(List<double> Bron, List<double> Doel,
      double DefWaarde, double PlaatsWaarde)
    {
      int i = 0;
      int insertie = -1;
      bool gevonden = false;
      while (i < Bron.Count && (insertie < 0 && !gevonden))
      {
        if (Math.Abs(Bron[i] - DefWaarde) < DhGePunt.PuntTolerantie)
          gevonden = true;
        else
        {
          if (Bron[i] > DefWaarde)
            insertie = i;
        }
        i++;
      }
      if (!gevonden)
      {
        if (insertie >= 0)
        {
          Bron.Insert(insertie, DefWaarde);
          Doel.Insert(insertie, PlaatsWaarde);
        }
        else
        {
          Bron.Add(DefWaarde);
          Doel.Add(PlaatsWaarde);
        }
      }
    }

    /// <summary>
    /// Maps a coordinate by taking the nearest breakpoint and keeping the input's offset from it,
    /// so values are shifted, not scaled. Example with Bron [0, 10] and Doel [0, 14]: 3 is nearest
    /// 0 and gives 3; 8 is nearest 10 and gives 14 + (8 - 10) = 12; 12 lies above every breakpoint
    /// and gives 16; 5 is exactly halfway and gives the average of the targets, 7. Bron must not be
    /// empty.
    /// </summary>
    private static double BerekenWaarde(List<double> Bron, List<double> Doel, double DefWaarde)
    {
      double correctie = DefWaarde;
      double waarde = 0.0;
      // When the lowest breakpoint is zero (no negative definition coordinate on this axis), a
      // negative input is mirrored. For example, -3 is computed as 3 and the result negated, so
      // the mapping is symmetric about zero.
      bool handig = Math.Abs(Bron[0]) < DhGePunt.PuntTolerantie;
      if (handig && DefWaarde < 0.0)
      {
        correctie = -DefWaarde;
      }
      int i = 0;
      int bestaanlaag = -1;
      int bestaanhoog = -1;
      // bestaanhoog becomes the first breakpoint at or above the value and bestaanlaag the last
      // one below it. Either stays -1 when the value lies beyond that end of the list, and the
      // loop stops as soon as bestaanhoog is found.
      while (i < Bron.Count && (bestaanhoog == -1))
      {
        if (Bron[i] >= correctie)
        {
          bestaanhoog = i;
        }
        else
        {
          bestaanlaag = i;
        }
        i++;
      }

      // With no breakpoint below, the offset is taken from the lowest one; with none above, from
      // the highest.
      if (bestaanlaag < 0)
      {
        waarde = Doel[bestaanhoog] + (correctie - Bron[bestaanhoog]);
      }
      else
        if (bestaanhoog < 0)
      {
        waarde = Doel[bestaanlaag] + (correctie - Bron[bestaanlaag]);
      }
      else
      {
        double afstandlaag = (correctie - Bron[bestaanlaag]);
        double afstandhoog = (Bron[bestaanhoog] - correctie);
        // Exactly halfway, the two targets are averaged without adding an offset.
        if (Math.Abs(afstandlaag - afstandhoog) < DhGePunt.PuntTolerantie)
          waarde = (Doel[bestaanlaag] + Doel[bestaanhoog]) / 2;
        else
          if (afstandlaag < afstandhoog)
          waarde = Doel[bestaanlaag] + (correctie - Bron[bestaanlaag]);
        else
          waarde = Doel[bestaanhoog] + (correctie - Bron[bestaanhoog]);
      }
      if (handig && DefWaarde < 0.0)
      {
        waarde = -waarde;
      }
      return (waarde);
    }
  }

  /// <summary>
  /// Samenvatting van DhGe2DObleroParametrischePlaatsing.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
    [Guid("6feb5e6f-8b63-4f16-9392-c092ae57b408")]
    public class 
  DhGe2DObleroParametrischePlaatsing: DhGeModelPlaatsing, IDhGe2DObleroParametrischePlaatsing
  {
    private DhGeTransformatie mTransformatie;
    /// <summary>
    /// Control points are in local-frame coordinates; the Globale accessors convert them through
    /// LokaalStelsel.
    /// </summary>
    private DhGePunten mControlePunten;
    private DhGeObleroKlapStatus mKlapStatus;

    #region Constructors

    /// <summary>
    /// Basis-constructor
    /// </summary>
    public
    DhGe2DObleroParametrischePlaatsing()
    {
      mTransformatie = new DhGeTransformatie();
      mControlePunten = new DhGePunten();
      mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
    }

    /// <summary>
    /// Copy-constructor
    /// </summary>
    /// <param name="Object">Te kopieren object</param>
    public DhGe2DObleroParametrischePlaatsing(
      DhGe2DObleroParametrischePlaatsing Object):base( Object)
    {
      // Copies the transformation through Copy and builds a new point collection, so the copy does
      // not share these objects with the original.
      mTransformatie = (DhGeTransformatie)Object.mTransformatie.Copy();
      mControlePunten = new DhGePunten( Object.mControlePunten );
      mKlapStatus = Object.mKlapStatus;
    } // DhGe2DPtPlaatsing()

    /// <summary>
    /// 
    /// </summary>
    /// <param name="ModelCode">
    /// Code van de deitie waar dit plaatsingsobject op gebaseerd is
    /// </param>
    /// <param name="Trans">transfromatiestelsel</param>
    /// <param name="Controle">controlepunten </param>
    public DhGe2DObleroParametrischePlaatsing(
      string ModelCode, DhGeTransformatie Trans,
      DhGePunten Controle)
     : base(ModelCode)
    {
      // Trans is kept by reference, so later changes made by the caller reach this placement. It
      // is also applied to the placement point set up by the base constructor.
      mTransformatie = Trans;
      Trans.Transformeer( base.Punt );

      mControlePunten = Controle;
      mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="ModelCode">
    /// Code van de deitie waar dit plaatsingsobject op gebaseerd is
    /// </param>
    /// <param name="Trans">transfromatiestelsel</param>
    /// <param name="Controle">controlepunten </param>
    /// <param name="ISchaalSet">
    /// schalenset
    /// </param>
    public DhGe2DObleroParametrischePlaatsing(
      string ModelCode, DhGeTransformatie Trans,
      DhGePunten Controle, DhGeSchaalSet ISchaalSet)
      : base(ModelCode, ISchaalSet )
    {
      // Like the constructor above, this one stores the given transformation by reference, and
      // Trans is applied to the base point.
      mTransformatie = Trans;
      Trans.Transformeer( base.Punt );

      mControlePunten = Controle;
      mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;
    }

    #endregion

    #region DhGeObject redefinitions

    /// <summary>
    /// Het type van het object als omschrijvende string
    /// </summary>
    public override string TypeNaam
    {
      get
      {
        return("2D Oblero-parametrische plaatsing");
      }
    }
    #endregion

    #region IDhGe2DObleroParametrischePlaatsing implementation

    public DhGeTransformatie Transformatie
    {
      get
      {
        return(mTransformatie);
      }
      set
      {
        mTransformatie = value;
        // The placement point becomes the image of the default-constructed point under the new
        // transformation.
        base.Punt = mTransformatie*(new DhGePunt());
      }
    }

    public DhGeTransformatie GlobaleTransformatie
    {
      get
      {
        // The getter combines the local transformation with the frame's NaarGlobaal; the setter
        // combines the given value with NaarLokaal to store it in local terms.
        return mTransformatie * LokaalStelsel.NaarGlobaal;
      }
      set
      {
        mTransformatie = value * LokaalStelsel.NaarLokaal;
        ClearCurrency();
      }
    }

   public override bool PlaatsingIsGespiegeld
    {
      get
      {
        // Exclusive or: the placement is mirrored when exactly one of the base placement and the
        // transformation mirrors, so two mirrors cancel.
        return(base.PlaatsingIsGespiegeld ^ mTransformatie.IsSpiegeling());
      }
    }

    /// <summary>
    /// De controlepunten
    /// </summary>
    public DhGePunten ControlePunten
    {
      get
      {
        return mControlePunten;
      }
      set
      {
        mControlePunten = value;
        ClearCurrency();
      }
    }

    public DhGePunten GlobaleControlePunten
    {
      get
      {
        return LokaalStelsel.TransformeerNaarGlobaal(mControlePunten);
      }
      set
      {
        // Global points are stored relative to the current frame, so changing LokaalStelsel
        // afterwards moves them globally.
        mControlePunten = LokaalStelsel.TransformeerNaarLokaal(value);
        ClearCurrency();
      }
    }

    /// <summary>
    /// Het plaatsingspunt in de globale coördinaten
    /// </summary>
    public override DhGePunt Punt
    {
      get
      {
        // Inside this class base.Punt holds local coordinates; this getter is what returns the
        // global position.
        return LokaalStelsel.TransformeerNaarGlobaal(base.Punt);
      }
    }

    /// <summary>
    /// De parametrische klapstatus.
    /// De methode GeefKlapTransformatie levert de transfromatie die
    /// de status realiseerd van 1D Oblero-parametrische definities.
    /// </summary>
    public override DhGeObleroKlapStatus KlapStatus
    {
      get
      {
        return(mKlapStatus);
      }
      set
      {
        mKlapStatus = value;
        ClearCurrency();
      }
    }
    
    #endregion

  
    #region Standaard geometrie implementaties

    /// <summary> 
    /// Maak een kopie van dit object
    /// </summary>
    /// <returns>
    /// Kopie van dit object
    /// </returns>
    public override object Copy()
    {
      return(new DhGe2DObleroParametrischePlaatsing(this));
    } // Copy
    
    #region Vergelijken
    
    /// <summary>
    /// Controleer of dit geometrie-object gelijk is aan een gegeven tweede
    /// geometrie-object.
    /// Het resultaat is "waar" dan en slechts dan als de parameter-objecten
    /// equivalent zijn. Verschillen worden gerapporteerd via de parameters
    /// "Verschillen". Die parameter mag "null" zijn, dan vallen er geen
    /// verschillen te rapporteren.
    ///
    /// De implementatie hier is incompleet, want overerfbaar.
    /// Derivaten versterken de implementatie met hun eigen member-variabelen.
    /// </summary>
    /// <param name="GeometrieObject">Te vergelijken geometrie-object</param>
    /// <param name="Verschillen">Verschil-rapport parameter</param>
    /// <returns></returns>
    public override bool GeometrieEquals(
      DhGeObject GeometrieObject, DhResultaten Verschillen)
    {
      DhGe2DObleroParametrischePlaatsing test;

      // A different element type is reported, and that result is returned without comparing any
      // members.
      if (! (GeometrieObject is DhGe2DObleroParametrischePlaatsing))
        return( DoVerschilGevondenFunctie(
          new DhResultaat("Elementtype",this), Verschillen ) );

      test = GeometrieObject as DhGe2DObleroParametrischePlaatsing;

             
      #region Member waardes vergelijken

      // Vergelijk Transformatie
      if (!mTransformatie.GeometrieEquals(test.mTransformatie, Verschillen))
        if (!DoVerschilGevondenFunctie(
          new DhResultaat("Transformatie",this),Verschillen))
          return false;
      // Vergelijk ControlePunten
      if (!mControlePunten.GeometrieEquals( test.mControlePunten, Verschillen))
        if (!DoVerschilGevondenFunctie(
          new DhResultaat("Controlepunten",this), Verschillen))
          return false;
      // Vergelijk KlapStatus
      if (mKlapStatus != test.mKlapStatus)
        if (!DoVerschilGevondenFunctie(
          new DhResultaat("Klapstatus",this), Verschillen))
          return false;
      
      #endregion
      return( base.GeometrieEquals(GeometrieObject, Verschillen ) );
    }
    #endregion

    #region Schrijven, lezen en dumpen
  
    /// <summary>
    /// Schrijf dit object naar een binaire file
    /// </summary>
    /// <param name="Bestand">Geopende schrijf file</param>
    public override void Write( BinaryWriter Bestand )
    {
      // Version 2 layout: version number, transformation, control points, fold status as an int,
      // then the base data. Read expects exactly this order.
      int version = 2;
      int value;

      // Eigen versie-nummer
      Bestand.Write(version);
      mTransformatie.Write( Bestand );
      mControlePunten.Write( Bestand );

      value = (int)mKlapStatus;
      Bestand.Write( value );

      base.Write(Bestand);
    } // Write

    /// <summary>
    /// Lees dit object uit een geopende binaire file
    /// </summary>
    /// <param name="Bestand">Geopende lees file</param>
    public override void Read( BinaryReader Bestand )
    {
      int value, version;

      // Eigen versie-nummer
      version = Bestand.ReadInt32();

      // Only versions 1 and 2 are accepted; a version 1 record has no fold status, which then
      // becomes Ongeklapt. The transformation and points are read into the existing field objects,
      // so those fields must not be null.
      if (version < 1 || version > 2)
        throw new DhException(
          "Versienummer bij lezen van DhGe2DObleroParametrischePlaatsing onjuist");

      if (version >= 1)
      { mTransformatie.Read( Bestand );
        mControlePunten.Read( Bestand );
      }

      if (version >= 2)
      { value = Bestand.ReadInt32();
        mKlapStatus = (DhGeObleroKlapStatus)value;
      }
      else
        mKlapStatus = DhGeObleroKlapStatus.Ongeklapt;

      if (version >= 1)
       base.Read(Bestand);
    } // Read

    /// <summary>
    /// Dump dit object naar stdout; alleen debug-versie
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhGe2DObleroParametrischePlaatsing");
      Console.Write("Transformatie: ");
      mTransformatie.Dump();
      Console.Write("Controle punten: ");
      mControlePunten.Dump();
      Console.Write("Klapstatus: ");
      Console.WriteLine(mKlapStatus.ToString());
      base.Dump();
    } // Dump
    
    /// <summary>
    /// Een omschrijvende string, speciaal gemaakt voor gebruik in het
    /// gevraagd worden om boomviewer info.
    /// Voor een overzicht met alle informatie over het object kan het
    /// nodig zijn de home-baked ToString methode te gebruiken
    /// </summary>
    public override string BoomViewerInfo
    {
      get
      {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.Append("Transformatie: ");
        builder.Append(mTransformatie.BoomViewerInfo);
        builder.AppendLine();
        builder.Append("Controle punten: ");
        builder.Append(mControlePunten.BoomViewerInfo);
        builder.AppendLine();
        builder.Append("Klapstatus: ");
        builder.Append(mKlapStatus);
        builder.AppendLine();
        builder.Append(base.BoomViewerInfo);
        return (builder.ToString());
      }
    }
    #endregion
    
    #region Transformatie-methodes
    
    public override void Transformeer(DhGeTransformatie Trans)
    {
      double glBreedteFactor = 1.0;
  
      double glDiepteFactor = 1.0;
  
      // Global positions are taken before the frame changes and converted back into the new frame
      // after LokaalStelsel.Transformeer.
      DhGePunt globaalPlaatsingsPunt = LokaalStelsel.
        TransformeerNaarGlobaal( base.Punt );
  
      DhGePunten globaleControlePunten = LokaalStelsel.
        TransformeerNaarGlobaal( mControlePunten );

      globaleControlePunten.Transformeer( Trans );

      // The width and depth factors are passed by reference but not used afterwards.
      LokaalStelsel.Transformeer( Trans, ref glBreedteFactor,
        ref glDiepteFactor );

      DhGePunt trGlobaalPlaatsingsPunt = Trans*globaalPlaatsingsPunt;

      DhGePunt trPlaatsingsPunt = LokaalStelsel.
        TransformeerNaarLokaal( trGlobaalPlaatsingsPunt );

      // Shifts the frame origin by the transformed placement point, expressed in the new frame,
      // minus the unchanged stored local point. Example: stored (1,0,0) and transformed (4,2,0)
      // move the origin by (3,2,0).
      LokaalStelsel.Oorsprong = LokaalStelsel.Oorsprong + trPlaatsingsPunt - base.Punt;

      // The control points are re-expressed only after the origin shift, so they are measured
      // against the final frame.
      mControlePunten = LokaalStelsel.
        TransformeerNaarLokaal( globaleControlePunten );

      ClearCurrency();
    }
  
    #endregion
  
    #region Parametriseren
  
    public override  DhGeElement Parametriseer( DhGeParameterMotor Motor )
    {
      // Works on a copy. The old reference height comes from this placement and the new one from
      // the copy after ParametriseerHoogteInfo; both stay 0 when this placement has no HoogteInfo.
      DhGe2DObleroParametrischePlaatsing res = new
        DhGe2DObleroParametrischePlaatsing( this);
      double oudeHoogte = 0;
      if (HoogteInfo != null)
        oudeHoogte = HoogteInfo.ReferentieHoogte;

      DhGeTransformatie dummy, hoogteInfoTransformatie;
      res.ParametriseerHoogteInfo( Motor, out dummy, out hoogteInfoTransformatie);
 
      double nieuweHoogte = 0;
      if (HoogteInfo != null)
        nieuweHoogte = res.HoogteInfo.ReferentieHoogte;

      // Transformatie voor ControlePunten in globale stelsel
      DhGeTransformatie trans, lnNaarGl = LokaalStelsel.NaarGlobaal;
      // dummy, the first transformation returned by ParametriseerHoogteInfo, is combined with the
      // local-to-global matrix so the control points go straight to global coordinates.
      trans = dummy*lnNaarGl;


      // Control punten omzetten naar globaal stelsel
      DhGePunten lnPuntPlaatsgl = mControlePunten.Copy() as DhGePunten;
      lnPuntPlaatsgl.Transformeer(trans);

      // The bounding box of the local control points is passed to the frame parametrisation.
      DhGeBoundingBox bb = new DhGeBoundingBox(mControlePunten);
      // Plaatsingspunt omrekenen
      DhGePunt plPtPl = base.Punt.Copy() as DhGePunt;
      dummy.Transformeer(plPtPl);
      plPtPl = LokaalStelsel.TransformeerNaarGlobaal(plPtPl);

      DhGeBasisVlakPlat nVlak = LokaalStelsel.Parametriseer(Motor, bb) as DhGeBasisVlakPlat;

      DhGePunt nVlakOor = Motor.RekPunt(plPtPl);
      // The new frame's origin moves by the displacement Motor gives the placement point. The old
      // height along the old normal is then added back and the new height along the new normal
      // removed. Example: with the same normal n, old height 2 and new height 5 add -3n.
      nVlak.Oorsprong = nVlak.Oorsprong + nVlakOor - plPtPl - (DhGePunt)(nieuweHoogte*nVlak.Normaal)
        + (DhGePunt)(oudeHoogte*LokaalStelsel.Normaal);

      res.LokaalStelsel = nVlak;

      // en dan controlepunten parametriseren
      DhGePunten controlePts = new DhGePunten(
            lnPuntPlaatsgl.Count);
      // Each global control point is mapped by Motor, expressed in the new frame, and then has the
      // height transformation applied last.
      for (int i = 0; i < mControlePunten.Count; i++)
        controlePts.Add(Motor.RekPunt(
          lnPuntPlaatsgl[i]));
      res.ControlePunten = res.LokaalStelsel.
        TransformeerNaarLokaal(controlePts);
      res.ControlePunten.Transformeer(hoogteInfoTransformatie);
      return(res);
    }

    /// <summary>
    /// Same steps as the other Parametriseer but without height handling: control points and the
    /// placement point go straight from local to global.
    /// </summary>
    public override DhGeElement Parametriseer( DhGeObleroParameterMotor Motor )
    {
      DhGe2DObleroParametrischePlaatsing res = new
        DhGe2DObleroParametrischePlaatsing(this);

      // Control punten omzetten naar globaal stelsel
      DhGePunten lnPuntPlaatsgl = LokaalStelsel.TransformeerNaarGlobaal(mControlePunten);

      DhGeBoundingBox bb = new DhGeBoundingBox(mControlePunten);
      // Plaatsingspunt omrekenen
      DhGePunt plPtPl = LokaalStelsel.TransformeerNaarGlobaal(base.Punt);

      DhGeBasisVlakPlat nVlak = LokaalStelsel.Parametriseer(Motor, bb) as DhGeBasisVlakPlat;

      DhGePunt nVlakOor = Motor.RekPunt(plPtPl);
      nVlak.Oorsprong = nVlak.Oorsprong + nVlakOor - plPtPl;

      res.LokaalStelsel = nVlak;

      // en dan controlepunten parametriseren
      DhGePunten controlePts = new DhGePunten(
            lnPuntPlaatsgl.Count);
      for (int i = 0; i < mControlePunten.Count; i++)
        controlePts.Add(Motor.RekPunt(
          lnPuntPlaatsgl[i]));
      res.ControlePunten = res.LokaalStelsel.
        TransformeerNaarLokaal(controlePts);
      return(res);
    }

    /// <summary>
    /// Methode voor het verkrijgen van de transformatie die het verschil
    /// aangeeft tussen Ongeklapt en KlapStatus
    /// </summary>
    /// <returns>Transformatie die het verschil aangeeft tussen Ongeklapt en KlapStatus</returns>
    public DhGeTransformatie GeefKlapTransformatie()
    {
      // Static lookup: the result depends only on the current fold status.
      return DhGeModelPlaatsing.GeefKlapTransformatie(mKlapStatus);
    }

    public override DhGeTransformatie GeefLokatieTransformatie()
    {
      // Combines the fold-status transformation with the placement transformation.
      return DhGeModelPlaatsing.GeefKlapTransformatie(mKlapStatus)*mTransformatie;
    }

    /// <summary>
    /// Plaats een kopie van deze plaatsing langs een polylijn
    /// </summary>
    /// <param name="Polylijn">De polylijn waarlangs geplaatst wordt</param>
    /// <returns>2D model element plaatsing</returns>
    public override DhGeElement PlaatsAlsLijn(DhGePolylijn Polylijn)
    {
      // The copy starts at the polyline's start point, and its control points are collected in
      // global coordinates.
      DhGe2DObleroParametrischePlaatsing pl = new DhGe2DObleroParametrischePlaatsing(this);
      pl.Punt = Polylijn.GeefStartPunt();
      DhGePunten lcPts = LokaalStelsel.TransformeerNaarGlobaal(pl.mControlePunten);
      // Bij een 2D moeten alle controlepunten naar het laatste punt
      // van de polylijn
      foreach (DhGePunt pt in lcPts)
      {
        // Each point in lcPts is changed in place, and the end point is fetched on every pass.
        DhGePunt ept = Polylijn.GeefEindPunt();
        pt.x = ept.x;
        pt.y = ept.y;
        pt.z = ept.z;
      }
      // Converted back using the copy's frame so the stored points stay local.
      pl.ControlePunten = pl.LokaalStelsel.TransformeerNaarLokaal(lcPts);
      return (pl);
    }

    public override DhGeObject AfmetingVoorRepetitie(IDhGeModelDefinitie ModelDef)
    {
      DhGe2DObleroParametrischeDefinitie src = ModelDef as
          DhGe2DObleroParametrischeDefinitie;
      // For definitions resembling a horizontal line segment, the size is a segment from the
      // default point to the first control point in global coordinates; other definitions use the
      // base size.
      if (src.LijktOpHorizontaalLijnSegment)
      {
        DhGePunt puntGlobaal = LokaalStelsel.TransformeerNaarGlobaal(mControlePunten[0]);
        return (new DhGeLijnSegment(new DhGePunt(), new DhGePunt(puntGlobaal)));
      }
      else
        return (base.AfmetingVoorRepetitie(ModelDef));
    }

    public override DhGeElementen BewerkVormVoorRepetitie(DhGeObject AfmetingObject,
      DhGeTransformatie Verplaatsing, bool CorrigerenTegenRand, DhGeOppervlak Oppervlak,
      DhGePolygonen BuitenkantPlusGaten)
    {
      // Only line-segment sizes are handled here; anything else goes to the base implementation.
      if (AfmetingObject is DhGeLijnSegment)
      {
        // Afmetingen verplaatsen
        DhGePolylijn verplLijn = new DhGePolylijn(AfmetingObject.Copy()
          as DhGeLijnSegment);
        verplLijn.Transformeer(Verplaatsing);
        // The moved line is split at the polygon edges before the intersection is taken.
        verplLijn.SnijEnSplits(BuitenkantPlusGaten);

        // The first polygon is the outer boundary and the rest become holes, so
        // BuitenkantPlusGaten must hold at least one polygon.
        DhGePolygonen gaten = new DhGePolygonen(BuitenkantPlusGaten.Count - 1);
        gaten.AddRange(BuitenkantPlusGaten, 1, BuitenkantPlusGaten.Count - 1);
        DhGeOppervlak torsO = new DhGeOppervlak(new DhGeBasisVlakPlat(),
          BuitenkantPlusGaten[0]);
        torsO.Gaten = gaten;
        // Doorsnede berekenen
        DhGePolylijnen pls = verplLijn.GeefDoorsnede(torsO);
        // Without edge correction, any non-empty intersection is replaced by one piece: the whole
        // moved line. With no intersection the result stays empty.
        if ((!CorrigerenTegenRand) && (pls.Count > 0)) {
          pls = new DhGePolylijnen();
          pls.Add(verplLijn);
        }
        DhGeElementen rslt = new DhGeElementen(pls.Count);
        for (int i = 0; i < pls.Count; i++)
        {
          // Each piece gets its own copy, with its origin at the piece's start and control point 0
          // at the piece's end.
          DhGe2DObleroParametrischePlaatsing plaatsing = Copy() as DhGe2DObleroParametrischePlaatsing;
          plaatsing.LokaalStelsel.Oorsprong = pls[i].GeefStartPunt();
          // Orientatie
          plaatsing.LokaalStelsel.NaarLokaal.Transformeer(pls[i].GeefEindPunt());
          // Oriënterende punt is controlepunt 1
          plaatsing.ControlePunten[0] = pls[i].GeefEindPunt();

          rslt.Add(plaatsing);
        }
        return (rslt);
      }
      return (base.BewerkVormVoorRepetitie(AfmetingObject, Verplaatsing, CorrigerenTegenRand,
      Oppervlak, BuitenkantPlusGaten));
    }

    public override DhGePunt GeefOorsprong()
    {
      DhGePunt p = new DhGePunt();
      // The origin is the default-constructed point under the global transformation.
      GlobaleTransformatie.Transformeer(p);
      return (p);
    }
    #endregion

    #endregion

    #region Hebbend

    public override DhGePunten GeefInvoegPunten(IDhGeModelDefinitie ModelDef)
    {
      DhGePunten res = new DhGePunten();
      DhGeTransformatie trans = GlobaleTransformatie;
      DhGe2DObleroParametrischeDefinitie PsrtDef = ModelDef as DhGe2DObleroParametrischeDefinitie;
      DhGeObleroParameterMotor ObleroParMotor = new DhGeObleroParameterMotor();
      // If the motor cannot be initialised, an empty list is returned.
      if (!ObleroParMotor.Initaliseer(PsrtDef, this))
        return(res);

      for (int j=0; j<ModelDef.Elementen.Count; j++)
      {
        // Only insertion-point elements contribute. Each is copied, stretched in definition terms,
        // and then moved by the global transformation.
        DhGeInvoegPunt punt = ModelDef.Elementen[j] as DhGeInvoegPunt;
        if (punt != null)
        {
          DhGePunt pt = punt.Punt.Copy() as DhGePunt;
          pt = ObleroParMotor.RekPunt(pt);

          trans.Transformeer(pt);
          res.Add(pt);
        }
      }
      return res;
    }

    public override bool KanGeometrischeRelatieHebben(DhGeGeometrie Container)
    {
      // Object waarop geplaatst wordt is Oblero
      // Controleer echter tot welke definitie het model behoort
      DhGe2DObleroParametrischeDefinitie ModelDef = Container.ModelDefinities[Code]
        as DhGe2DObleroParametrischeDefinitie;
      // The definition is looked up by Code; a missing definition, or one of another type, throws.
      // Corner solutions or shortenability give true, and otherwise the base decides.
      if (ModelDef == null)
        throw new DhException("Kan definitie van " + Code + " niet vinden");
      if (ModelDef.HeeftHoekoplossingen)
        return (true);
      if (ModelDef.Inkortbaar)
        return (true);
      return (base.KanGeometrischeRelatieHebben(Container));
    }
    #endregion
  }

}
