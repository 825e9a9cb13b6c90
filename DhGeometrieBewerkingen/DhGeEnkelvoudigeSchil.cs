/*
 * Builds and reads back the geometry of one flat layer with a given thickness. The layer is a
 * maxGlas by maxGlas slab on the XY plane, carrying a 3D model, a 2,5D model, several 2D model
 * definitions and five named views. All state lives in the fields. Callers either set thickness,
 * raw-material code and id, wuid, wall flag and offset type through the properties, or let ZetDhg
 * or UitSamengesteldeDhg fill them from an existing geometry, and then call MaakSchil. MaakSchil
 * runs MaakContainer, which makes the styles, models and views, and then ZetLabels, which tags
 * what was made; DhgUit returns the result. Definition codes hold the raw-material code, a
 * thickness code, a projection-type character and, after '|', the wuid, and ZetLabels and
 * AnalyseerDhg read these parts back by position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;

using LorsaLin;
using DhGeometrie;
using DhDaken;


namespace DhGeometrieBewerkingen
  {
  /// <summary>
  /// Keeps one layer's settings in fields and writes the generated geometry into mDhgUit. An
  /// instance can be reused, because every MaakSchil call starts from a new output geometry.
  /// </summary>
  public class DhGeEnkelvoudigeSchil
    {
    /// <summary>
    /// Edge length of the square slab and the width of every full-length offset placement. Divided
    /// by 1000 it also gives the thickness limit of 1.0 below which IsTeDun draws the layer as a
    /// line.
    /// </summary>
    private const double maxGlas = 1000.0;

    /// <summary>
    /// Thickness in model units. MaakSchil builds nothing when it is zero or less, and AnalyseerDhg
    /// takes it from the element height of the 2,5D definition.
    /// </summary>
    private double mDikte;
    /// <summary>
    /// MaakCadCode uses a three-character code as it is and prefixes a '0' to any other length.
    /// AnalyseerDhg fills it with the first three characters of the 2,5D placement code.
    /// </summary>
    private string mCadCode_Grondstof;
    private System.Guid mGrondstofId;
    /// <summary>
    /// Appended after '|' to the code of every definition that belongs to this layer. AnalyseerDhg
    /// recovers it from position 9 onward of the 2,5D placement code.
    /// </summary>
    private string mWuid;
    /// <summary>
    /// Display style whose 3D stamp is not empty, or null. When it is set,
    /// MaakAfbeeldstijlDefinitie builds on it, MaakMateriaalCode resolves stamp codes through it,
    /// and the elements get MateriaalOverschrijven false.
    /// </summary>
    private   DhGeAfbeeldstijlDefinitie mAfbeeldDefinitieMetStempel3D;
    /// <summary>
    /// Output geometry. MaakSchil replaces it with a new object, ZetDhg with the input object, and
    /// UitSamengesteldeDhg with null.
    /// </summary>
    private   DhGeGeometrie mDhgUit;
    /// <summary>
    /// True for an upright layer: the models are mirrored and rotated, and MaakSnedes makes the
    /// wall views. One of those views is "binnenaanzicht", which is how AnalyseerDhg detects a
    /// wall.
    /// </summary>
    private bool mIsWand;
    /// <summary>
    /// Layer name kept without the "NLSfB " prefix. BepaalLaagNaam keeps the part before the first
    /// dot and adds the prefix back.
    /// </summary>
    private string mPlaatsLaag;
    /// <summary>
    /// Sets whether the models and the returned line placements are shifted by 0, -D/2 or +D/2 from
    /// the reference plane.
    /// </summary>
    private   OffsetTypeEnum mOffsetType;
    /// <summary>
    /// Hatch pattern text that ZetDhg or UitSamengesteldeDhg copy from a 3D placement and ZetLabels
    /// writes onto the new first 3D placement. When it is empty, nothing is written.
    /// </summary>
    private string mArceerPatroon;

    public enum OffsetTypeEnum { Halverwege, AchterOfBoven, VoorOfOnder };

    /// <summary>
    /// Starts with zero thickness, so MaakSchil yields an empty geometry until Dikte is set or a
    /// geometry has been analysed.
    /// </summary>
    public DhGeEnkelvoudigeSchil()
      {
      mDikte = 0;
      mCadCode_Grondstof = "";
      mGrondstofId = Guid.Empty;
      mWuid = "DitHadEenWuidKunnenZijnMaarIsHetNiet";
      mAfbeeldDefinitieMetStempel3D = null;
      mDhgUit = null;
      mIsWand = false;
      mPlaatsLaag = "";
      mOffsetType = OffsetTypeEnum.Halverwege;
      mArceerPatroon = "";
      }

    /// <summary>
    /// Setting this directly replaces any thickness read earlier by AnalyseerDhg. MaakSchil,
    /// MaakDikteCode and IsTeDun all read it at call time.
    /// </summary>
    public double Dikte
      {
      set
        {
        mDikte = value;
        }
      get
        {
        return mDikte;
        }
      }

    /// <summary>
    /// Write-only and read by MaakCadCode when MaakSchil runs. A three-character value is used
    /// unchanged.
    /// </summary>
    public string CadCode_Grondstof
      {
      set
        {
        mCadCode_Grondstof = value;
        }
      }

    /// <summary>
    /// Stored on every element as its material id and passed to the stamp to find the material
    /// group codes.
    /// </summary>
    public System.Guid GrondstofId
      {
      set
        {
        mGrondstofId = value;
        }
      get
        {
        return mGrondstofId;
        }
      }

    /// <summary>
    /// Write-only. The value becomes the suffix after '|' in the codes of the definitions that
    /// MaakSchil creates, and the views use those same codes to place them.
    /// </summary>
    public string Wuid
      {
      set
        {
        mWuid = value;
        }
      }

    /// <summary>
    /// Expected to hold a definition with a non-empty 3D stamp. Null makes
    /// MaakAfbeeldstijlDefinitie use a fresh style and lets the elements override their material.
    /// </summary>
    public DhGeAfbeeldstijlDefinitie AfbeeldDefinitieMetStempel
      {
      set
        {
        mAfbeeldDefinitieMetStempel3D = value;
        }
      }

    /// <summary>
    /// Chooses between the wall view set and the flat view set in MaakSnedes, and between a Y shift
    /// and a Z shift in the model placements.
    /// </summary>
    public bool IsWand
      {
      set
        {
        mIsWand = value;
        }
      get
        {
        return mIsWand;
        }
      }

    /// <summary>
    /// ZetDhg overwrites this from the 2,5D placement, and UitSamengesteldeDhg resets it to
    /// Halverwege.
    /// </summary>
    public OffsetTypeEnum OffsetType
      {
      set
        {
        mOffsetType = value;
        }
      get
        {
        return mOffsetType;
        }
      }

    /// <summary>
    /// Expected without the "NLSfB " prefix, because BepaalLaagNaam adds it again. For example,
    /// "21.12" ends up as "NLSfB 21.Standaard".
    /// </summary>
    public string PlaatsLaag
      {
      set
        {
        mPlaatsLaag = value;
        }
      }

    /// <summary>
    /// Geef de gemaakte geometrie
    /// </summary>
    public DhGeGeometrie DhgUit
      {
      // Null after UitSamengesteldeDhg until MaakSchil runs. After ZetDhg it is the very object
      // that was passed in.
      get
        {
        return mDhgUit;
        }
      }

    /// <summary>
    /// Maak de schil geometrie
    /// De geometrie wordt aangemaakt op het XY-vlak.
    /// De parameter mDikte bepaalt de dikte.
    /// Voor de grondstof wordt gekeken naar mCadCode_Grondstof en mGrondstofId.
    /// Met behulp van mAfbeeldDefinitieMetStempel3D wordt de materiaalcode bepaald en de afbeeldstijl van de geometrie
    /// Indien mIsWand, wordt het oppervlak loodrecht op de glasdikte aangemaakt
    /// De afstand voor en achter de geometrie wordt bepaald met mOffsetType.
    ///   Halverwege    = De geometrie ontstaat op een hart op hart afstand
    ///   AchterOfBoven = De geometrie ontstaat op hart op hart afstand - mDikte/2
    ///   VoorOfOnder   = De geometrie ontstaat op hart op hart afstand + mDikte/2
    /// Indien PlaatsLaag is gezet, krijgen de modeldefinities de NLSfb laag uit de waarde hiervan.
    /// </summary>
    public void MaakSchil()
      {
      // Initialiseer
      mDhgUit = new DhGeGeometrie();
      // Returning here leaves an empty geometry in DhgUit, not null, so the property can be read
      // after any MaakSchil call.
      if (mDikte <= 0)
        {
        return;
        }
      // MaakContainer must run first, because ZetLabels only tags the models, views and
      // definitions already present in mDhgUit.
      MaakContainer();
      ZetLabels();
      }

    /// <summary>
    /// Zet de 3D- en 2D-projecties in een geometrie.
    /// De codering en het materiaal worden bepaald.
    /// </summary>
    /// <param name="DhgIn">De dhg met de schilgeometrie in 3D en 2D  </param>
    /// <returns>Het resultaat</returns>
    public DhResultaat ZetDhg(DhGeGeometrie DhgIn)
      {
      // Analyseer de dhg
      if (DhgIn.Model2D5.Count == 0)
        {
        // Only the first 2,5D entry is examined. It has to be a model placement whose code and
        // definition AnalyseerDhg can read.
        return new DhResultaat("2,5D model is leeg");
        }
      DhGeModelPlaatsing ModelPlaatsing = DhgIn.Model2D5[0] as DhGeModelPlaatsing;
      if (ModelPlaatsing == null)
        {
        return new DhResultaat("2,5D model heeft geen modelplaatsing");
        }
      // Fills thickness, raw-material code and id, wuid, wall flag and layer from the geometry.
      // The fields are set one after another, so a failing check can leave some of them already
      // changed.
      DhResultaat Res = AnalyseerDhg(DhgIn, ModelPlaatsing);
      if (!Res.Resultaat)
        {
        return Res;
        }

      // Pak vanuit de tekenstijl of er een stempel van de materiaalcode is
      mAfbeeldDefinitieMetStempel3D = null;
      // Scans all display definitions. When several carry a non-empty 3D stamp, the last one found
      // is kept.
      foreach (DhGeDefinitie Definitie in DhgIn.AfbeeldDefinities)
        {
        if (Definitie is DhGeAfbeeldstijlDefinitie)
          {
          DhGeAfbeeldstijlDefinitie AfbeeldstijlDefinitie = Definitie as DhGeAfbeeldstijlDefinitie;
          if (AfbeeldstijlDefinitie.Stempel3D != null && !AfbeeldstijlDefinitie.Stempel3D.IsLeeg)
            {
            mAfbeeldDefinitieMetStempel3D = AfbeeldstijlDefinitie;
            }
          }
        }

      // Bepaal het offset type
      DhGePunt Punt = new DhGePunt();
      // Maps the origin through the placement and adds up its coordinates by taking the dot
      // product with (1,1,1). The sign of that sum follows the ±D/2 shift that Maak2D5Model gives
      // each offset type. Example: D = 20, flat, VoorOfOnder puts the origin at z = +10, the sum
      // is 10, which is above the tolerance, so VoorOfOnder is found again.
      ModelPlaatsing.NaarGlobaal.Transformeer(Punt);
      double Afstand = new DhGeRichting(1, 1, 1).InProduct(Punt);
      // A sum within ±HoekTolerantie means no shift and is read as Halverwege.
      if (Afstand > DhGeRichting.HoekTolerantie)
        {
        mOffsetType = OffsetTypeEnum.VoorOfOnder;
        }
      else if (Afstand < -DhGeRichting.HoekTolerantie)
        {
        mOffsetType = OffsetTypeEnum.AchterOfBoven;
        }
      else
        {
        mOffsetType = OffsetTypeEnum.Halverwege;
        }

      // Pak het arceerpatroon
      mArceerPatroon = "";
      // The pattern is read only when the first 3D entry is a model placement. Otherwise it stays
      // empty and ZetLabels writes none.
      if (DhgIn.Model3D.Count > 0 && DhgIn.Model3D[0] is DhGeModelPlaatsing)
        {
        mArceerPatroon = (DhgIn.Model3D[0] as DhGeModelPlaatsing).GeefTekstWaarde("ArceerPatroon");
        }

      // Zet de meegegeven dhg als de gemaakte dhg
      mDhgUit = DhgIn;

      // DhgUit now returns the input object itself. A later MaakSchil replaces it with a new
      // geometry built from the fields read above.
      return new DhResultaat();
      }

    /// <summary>
    /// Zet een geometrie uit een samengestelde dhg
    /// </summary>
    /// <param name="DhgIn">De dhg met de samengestelde geometrie in 3D en 2D  </param>
    /// <param name="Index">De index in de dhg van het rekenen 3D en 2D  </param>
    /// <returns></returns>
    public DhResultaat UitSamengesteldeDhg(DhGeGeometrie DhgIn, int Index)
      {
      // Analyseer het rekenen 3d en 2D
      DhGeModelPlaatsing ModelPlaatsing = DhgIn.Model2D5[Index] as DhGeModelPlaatsing;
      // The index selects one layer of a composite geometry. Model2D5[Index] must exist, and an
      // entry that is not a placement gives an error naming the index.
      if (ModelPlaatsing == null)
        {
        return new DhResultaat("2,5D model heeft geen modelplaatsing bij schildeel " + Index.ToString());
        }
      DhResultaat Res = AnalyseerDhg(DhgIn, ModelPlaatsing);
      if (!Res.Resultaat)
        {
        return Res;
        }

      // Doe hetzelfde als bij ZetDhg, naast het bepalen van de afstandTypeEnum.
      // Zet de waarde voor halverwege aan de offset.
      mOffsetType = OffsetTypeEnum.Halverwege;

      mAfbeeldDefinitieMetStempel3D = null;
      // The style id comes from the second element of the placement's definition, the same element
      // AnalyseerDhg reads. A style without a non-empty stamp leaves the field null.
      Guid StijlDefObjectId = DhgIn.ModelDefinities[ModelPlaatsing.Code].Elementen[1].StijlDefObjectId;
      DhGeAfbeeldstijlDefinitie AfbeeldstijlDefinitie = DhgIn.AfbeeldDefinities[StijlDefObjectId] as DhGeAfbeeldstijlDefinitie;
      if (AfbeeldstijlDefinitie.Stempel3D != null && !AfbeeldstijlDefinitie.Stempel3D.IsLeeg)
        {
        mAfbeeldDefinitieMetStempel3D = AfbeeldstijlDefinitie;
        }

      // Pak het arceerpatroon
      mArceerPatroon = "";
      // The same index is used in Model3D as in Model2D5. A shorter list, or an entry that is not
      // a placement, leaves the pattern empty.
      if (DhgIn.Model3D.Count > Index && DhgIn.Model3D[Index] is DhGeModelPlaatsing)
        {
        mArceerPatroon = (DhgIn.Model3D[Index] as DhGeModelPlaatsing).GeefTekstWaarde("ArceerPatroon");
        }

      // No output geometry exists yet. MaakSchil must be called to build this single layer from
      // the fields now set.
      mDhgUit = null;

      return new DhResultaat();
      }



    //
    // Functies om de geometrie te maken
    //
    // Het aanmaken van de geometrie kent de volgende definities:
    // - Het vlakvormige 2D element
    // - Het lijnvormige 2D element
    // - 2 vlakvormige 2D aanzichten: materiaal geheel en materiaal schil (ivm de arcering)
    // - 2 of 3 lijnvormige 2D model definities: met de dikte en de grondstoflijn.
    //   De tweede heeft hoekoplossingen en kan bij gesamengestelde pakketten als basis dienen voor de verdere elementen.
    // - En enkele snedes, afhankelijk van de vorm van de schil, totaal 5 stuks.
    // - En twee 3D definities: het 3D model en het 2,5D model.


    private String MaakCadCode()
      {
      String CadCode;
      // A three-character raw-material code is used as it is, and any other length gets one
      // leading '0'. Example: "21" with D = 4.5 gives "021" + "004F" = "021004F". The
      // projection-type character then lands at position 7 and the '|' at position 8, where
      // ZetLabels looks for them.
      if (mCadCode_Grondstof.Length == 3)
        {
        CadCode = mCadCode_Grondstof + MaakDikteCode();
        }
      else
        {
        CadCode = "0" + mCadCode_Grondstof + MaakDikteCode();
        }
      return CadCode;
      }

    private string MaakMateriaalCode(String CadCode, DhGeCadCode.VrijTekenenEnum VrijTekenen)
      {
      // Keeps the three raw-material characters, replaces the thickness part with four dashes and
      // adds the projection-type code. The result does not depend on thickness, so layers of one
      // raw material share these material definitions.
      string MateriaalCode = CadCode.Substring(0, 3) + "----" + DhGeCadCode.GeefProjectieTypeCode(VrijTekenen);
      if (mAfbeeldDefinitieMetStempel3D != null)
        {
        if (mAfbeeldDefinitieMetStempel3D.Stempel3D != null)
          {
          if (!mAfbeeldDefinitieMetStempel3D.Stempel3D.IsLeeg)
            {
            // The stamp yields group codes for this raw-material id, and VervangParameterCodes
            // substitutes them into the material code.
            List<string> MateriaalGroepCodes = mAfbeeldDefinitieMetStempel3D.Stempel3D.BepaalCodes(mGrondstofId);
            // Vervang de parameters in de code
            MateriaalCode = DhGeModelPlaatsing.VervangParameterCodes(MateriaalCode, MateriaalGroepCodes);
            }
          }
        }
      return MateriaalCode;
      }

    private string MaakDikteCode()
      {
      // Zero or negative thickness gives no thickness code, so the cad code is just the
      // raw-material part.
      if (mDikte <= 0.0)
        {
        return "";
        }

      // Factor is the power of ten just above the thickness, so D / Factor falls in [0.1, 1), and
      // rounding that to 4 decimals keeps four significant digits. Example: D = 4.5 gives Log10 ≈
      // 0.65, floor 0, Factor 10 and ratio 0.45; scaling back by Factor and by 10000 gives 45000.
      double Factor = Math.Pow(10, Math.Floor(Math.Log10(mDikte)) + 1.0);
      int DikteX10000 = Convert.ToInt32(Math.Round(Factor * Math.Round(mDikte / Factor, 4) * 10000, MidpointRounding.AwayFromZero));

      if (DikteX10000 < 0)
        {
        return "";
        }

      StringBuilder SB = new StringBuilder();
      // Fills eight slots from the right. The last four hold the part below 1, in ten-thousandths,
      // as letters ('A' = 0, 'B' = 1, …), and the first four hold the whole units as digits. So
      // 45000 becomes "0004FAAA", and D = 0.0125 (125) becomes "0000ABCF".
      SB.Length = 8;
      for (int i = SB.Length - 1; i >= 0; i--)
        {
        int DikteDigit = DikteX10000 % 10;
        char DikteChar;
        if (i < 4)
          {
          DikteChar = (char)(DikteDigit + '0');
          }
        else
          {
          DikteChar = (char)(DikteDigit + 'A');
          }
        SB[i] = DikteChar;
        DikteX10000 /= 10;
        }

      string DikteString = SB.ToString();
      // Drops trailing zero letters and leading zero digits. "0004FAAA" becomes "0004F" and then
      // "4F", and "0000ABCF" becomes "ABCF".
      DikteString = DikteString.TrimEnd(new char[] { 'A' });
      DikteString = DikteString.TrimStart(new char[] { '0' });

      // A result longer than four characters gives no thickness code at all.
      if (DikteString.Length > 4)
        {
        return "";
        }

      // Short results are padded with '0' on the left. "4F" becomes "004F", and D = 4 ("0004AAAA",
      // trimmed to "4") becomes "0004".
      if (DikteString.Length < 4)
        {
        DikteString = DikteString.PadLeft(4, '0');
        }

      return DikteString;
      }

    private void MaakContainer()
      {
      // The same cad code and display style id are passed to every builder, so all definitions of
      // one layer share them.
      string CadCode = MaakCadCode();
      // Maak de snedestijl altijd
      Guid StijlDefObjectId = MaakAfbeeldstijlDefinitie();
      // Maak de tekenstijl voor trace alleen als het een dun ding is
      Guid LijnDefObjectId = Guid.Empty;
      // The dashed line style is only made for layers thinner than 1.0. Otherwise its id stays
      // Guid.Empty, and only the thin branches of MaakAanzichtModelDefs and MaakSnedeModelDefs
      // would read it.
      if (IsTeDun())
        {
        LijnDefObjectId = MaakLijnAfbeeldstijlDefinitie();
        }

      Maak3DModel(StijlDefObjectId, CadCode);
      Maak2D5Model(StijlDefObjectId, CadCode);
      MaakSnedes(StijlDefObjectId, LijnDefObjectId, CadCode);
      }

    private void MaakParameters()
      {
      // Maak parameters
      // D=de dikte
      DhGeParameter Param = new DhGeParameter("D", eItemWaardeType.DhDouble, mDikte);
      mDhgUit.Parameters.Add(Param);
      // ExtrusieX een richting, standaard x
      //   Omdat dit kan veranderen is een standaard parameter nodig dat het naar x wijst
      Param = new DhGeParameter("ExtrusieX", eItemWaardeType.DhDouble, 0.0);
      mDhgUit.Parameters.Add(Param);
      Param = new DhGeParameter("ExtrusieXtonen", eItemWaardeType.DhDouble, 0.0);
      mDhgUit.Parameters.Add(Param);
      // ExtrusieY een richting, standaard y
      Param = new DhGeParameter("ExtrusieY", eItemWaardeType.DhDouble, 0.0);
      mDhgUit.Parameters.Add(Param);
      Param = new DhGeParameter("ExtrusieYtonen", eItemWaardeType.DhDouble, 0.0);
      mDhgUit.Parameters.Add(Param);
      // GR_ID het id van de grondstof
      Param = new DhGeParameter("GR_ID", eItemWaardeType.DhString, "");
      mDhgUit.Parameters.Add(Param);
      // GR_CODE de cadcode van de grondstof
      Param = new DhGeParameter("GR_CODE", eItemWaardeType.DhString, "");
      mDhgUit.Parameters.Add(Param);
      Param = new DhGeParameter("onbepaald(" + Guid.Empty.ToString() + ")", eItemWaardeType.DhOnbepaald, null);
      }

    private Guid MaakAfbeeldstijlDefinitie()
      {
      // Pak de parameters
      DhGeAfbeeldStempel3D Stempel3D = null;

      DhGeAfbeeldstijlDefinitie AfbeeldstijlDefinitie = null;
      // Without a stamped definition a new one is made, and the IsLeeg test below replaces it with
      // the default when it counts as empty.
      if (mAfbeeldDefinitieMetStempel3D == null)
        {
        AfbeeldstijlDefinitie = new DhGeAfbeeldstijlDefinitie();
        }
      else
        {
        Stempel3D = mAfbeeldDefinitieMetStempel3D.Stempel3D;
        AfbeeldstijlDefinitie = mAfbeeldDefinitieMetStempel3D;
        }

      // The default style has a fixed object id, the name "onbepaald" and five drawing styles.
      // Each of them sets some taste, view-kind or dimension flags in its AfbeeldInfoSet to false.
      if (AfbeeldstijlDefinitie.IsLeeg)
        {
        AfbeeldstijlDefinitie = new DhGeAfbeeldstijlDefinitie();
        AfbeeldstijlDefinitie.ObjectId = new Guid("{4D77E72E-9B21-44C5-AE64-750264917B2D}");
        AfbeeldstijlDefinitie.BestandsNaam = "onbepaald";

        // TekenStijl ongemaakte plaatsing

        DhGeTekenStijlDefinitie TekenStijlDefinitie = new DhGeTekenStijlDefinitie();
        TekenStijlDefinitie.ObjectId = new Guid("{003301F0-EF88-4487-925D-AF9BC72FB46C}");
        TekenStijlDefinitie.AfbeeldInfoSet.GebruikerSmaakSet[GebruikerSmaakType.Technisch] = false;
        TekenStijlDefinitie.AfbeeldInfoSet.KijkwijzeSet[KijkwijzeType.Snede] = false;
        TekenStijlDefinitie.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie2D] = false;

        DhGeSchaalLijnStijl LijnStijl = new DhGeSchaalLijnStijl();
        LijnStijl.SchaalSet = new DhGeSchaalSet(true);
        LijnStijl.Kleur = Color.FromArgb(255, 0, 0, 0);
        LijnStijl.LijnType = DashStyle.Solid;
        LijnStijl.AfstandAbsoluut = false;
        LijnStijl.Dikte = 0.18;
        TekenStijlDefinitie.TekenStijl.LijnStijl.Add(LijnStijl);

        DhGeVlakMassief VlakStijl = new DhGeVlakMassief();
        VlakStijl.SchaalSet = new DhGeSchaalSet(true);
        VlakStijl.Kleur = Color.FromArgb(255, 255, 189, 127);
        TekenStijlDefinitie.TekenStijl.VlakStijl.Add(VlakStijl);

        AfbeeldstijlDefinitie.VoegTekenStijlDefToe(TekenStijlDefinitie);

        // TekenStijl ongemaakte geschaduwde plaatsing

        TekenStijlDefinitie = new DhGeTekenStijlDefinitie();
        TekenStijlDefinitie.ObjectId = new Guid("{DF04F4DE-0DA5-45CC-B993-B2EA01183A04}");
        TekenStijlDefinitie.AfbeeldInfoSet.GebruikerSmaakSet[GebruikerSmaakType.Technisch] = false;
        TekenStijlDefinitie.AfbeeldInfoSet.KijkwijzeSet[KijkwijzeType.Aanzicht] = false;
        TekenStijlDefinitie.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie2D] = false;

        LijnStijl = new DhGeSchaalLijnStijl();
        LijnStijl.SchaalSet = new DhGeSchaalSet(true);
        LijnStijl.Kleur = Color.FromArgb(255, 0, 0, 0);
        LijnStijl.LijnType = DashStyle.Solid;
        LijnStijl.AfstandAbsoluut = false;
        LijnStijl.Dikte = 0.1;
        TekenStijlDefinitie.TekenStijl.LijnStijl.Add(LijnStijl);

        VlakStijl = new DhGeVlakMassief();
        VlakStijl.SchaalSet = new DhGeSchaalSet(true);
        VlakStijl.Kleur = Color.FromArgb(255, 255, 252, 183);
        TekenStijlDefinitie.TekenStijl.VlakStijl.Add(VlakStijl);

        AfbeeldstijlDefinitie.VoegTekenStijlDefToe(TekenStijlDefinitie);

        // TekenStijl snedes gemaakt plaatsing

        TekenStijlDefinitie = new DhGeTekenStijlDefinitie();
        TekenStijlDefinitie.ObjectId = new Guid("{3CBAC64A-7B5C-45FF-95E6-409A7913D409}");
        TekenStijlDefinitie.AfbeeldInfoSet.GebruikerSmaakSet[GebruikerSmaakType.Presentatie] = false;
        TekenStijlDefinitie.AfbeeldInfoSet.KijkwijzeSet[KijkwijzeType.Aanzicht] = false;
        TekenStijlDefinitie.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie2D] = false;

        LijnStijl = new DhGeSchaalLijnStijl();
        LijnStijl.SchaalSet = new DhGeSchaalSet(true);
        LijnStijl.Kleur = Color.FromArgb(255, 0, 0, 0);
        LijnStijl.LijnType = DashStyle.Solid;
        LijnStijl.AfstandAbsoluut = false;
        LijnStijl.Dikte = 0.18;
        TekenStijlDefinitie.TekenStijl.LijnStijl.Add(LijnStijl);

        // Hatching made of lines at 60° and 120° with perpendicular spacing √3, plus horizontal
        // lines spaced 2, all laid in absolute coordinates over a solid fill.
        DhGeVlakArcering VlakArceringStijl = new DhGeVlakArcering();
        VlakArceringStijl.SchaalSet = new DhGeSchaalSet(true);
        VlakArceringStijl.Hoek = Math.PI / 3;
        VlakArceringStijl.RepeteerLoodrecht = Math.Sqrt(3);
        VlakArceringStijl.AssenstelselAbsoluut = true;
        VlakArceringStijl.AfstandAbsoluut = true;
        LijnStijl = new DhGeSchaalLijnStijl();
        LijnStijl.SchaalSet = new DhGeSchaalSet(true);
        LijnStijl.Kleur = Color.FromArgb(255, 0, 0, 0);
        LijnStijl.LijnType = DashStyle.Solid;
        LijnStijl.AfstandAbsoluut = false;
        LijnStijl.Dikte = 0.1;
        VlakArceringStijl.LijnStijl.Add(LijnStijl);
        TekenStijlDefinitie.TekenStijl.VlakStijl.Add(VlakArceringStijl);

        VlakArceringStijl = new DhGeVlakArcering();
        VlakArceringStijl.SchaalSet = new DhGeSchaalSet(true);
        VlakArceringStijl.Hoek = 2 * Math.PI / 3;
        VlakArceringStijl.RepeteerLoodrecht = Math.Sqrt(3);
        VlakArceringStijl.AssenstelselAbsoluut = true;
        VlakArceringStijl.AfstandAbsoluut = true;
        LijnStijl = new DhGeSchaalLijnStijl();
        LijnStijl.SchaalSet = new DhGeSchaalSet(true);
        LijnStijl.Kleur = Color.FromArgb(255, 0, 0, 0);
        LijnStijl.LijnType = DashStyle.Solid;
        LijnStijl.AfstandAbsoluut = false;
        LijnStijl.Dikte = 0.1;
        VlakArceringStijl.LijnStijl.Add(LijnStijl);
        TekenStijlDefinitie.TekenStijl.VlakStijl.Add(VlakArceringStijl);

        VlakArceringStijl = new DhGeVlakArcering();
        VlakArceringStijl.SchaalSet = new DhGeSchaalSet(true);
        VlakArceringStijl.Hoek = 0;
        VlakArceringStijl.RepeteerLoodrecht = 2;
        VlakArceringStijl.AssenstelselAbsoluut = true;
        VlakArceringStijl.AfstandAbsoluut = true;
        LijnStijl = new DhGeSchaalLijnStijl();
        LijnStijl.SchaalSet = new DhGeSchaalSet(true);
        LijnStijl.Kleur = Color.FromArgb(255, 0, 0, 0);
        LijnStijl.LijnType = DashStyle.Solid;
        LijnStijl.AfstandAbsoluut = false;
        LijnStijl.Dikte = 0.1;
        VlakArceringStijl.LijnStijl.Add(LijnStijl);
        TekenStijlDefinitie.TekenStijl.VlakStijl.Add(VlakArceringStijl);

        VlakStijl = new DhGeVlakMassief();
        VlakStijl.SchaalSet = new DhGeSchaalSet(true);
        VlakStijl.Kleur = Color.FromArgb(255, 230, 230, 200);
        TekenStijlDefinitie.TekenStijl.VlakStijl.Add(VlakStijl);

        AfbeeldstijlDefinitie.VoegTekenStijlDefToe(TekenStijlDefinitie);

        // TekenStijl gegenereerd plaatsing

        TekenStijlDefinitie = new DhGeTekenStijlDefinitie();
        TekenStijlDefinitie.ObjectId = new Guid("{06B5C837-8A58-42D3-B08C-40DDB1DAD033}");
        TekenStijlDefinitie.AfbeeldInfoSet.GebruikerSmaakSet[GebruikerSmaakType.Presentatie] = false;
        TekenStijlDefinitie.AfbeeldInfoSet.KijkwijzeSet[KijkwijzeType.Snede] = false;
        TekenStijlDefinitie.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie2D] = false;

        LijnStijl = new DhGeSchaalLijnStijl();
        LijnStijl.SchaalSet = new DhGeSchaalSet(true);
        LijnStijl.Kleur = Color.FromArgb(255, 0, 0, 0);
        LijnStijl.LijnType = DashStyle.Solid;
        LijnStijl.AfstandAbsoluut = false;
        LijnStijl.Dikte = 0.13;
        TekenStijlDefinitie.TekenStijl.LijnStijl.Add(LijnStijl);

        VlakStijl = new DhGeVlakMassief();
        VlakStijl.SchaalSet = new DhGeSchaalSet(true);
        VlakStijl.Kleur = Color.FromArgb(255, 255, 238, 219);
        TekenStijlDefinitie.TekenStijl.VlakStijl.Add(VlakStijl);

        AfbeeldstijlDefinitie.VoegTekenStijlDefToe(TekenStijlDefinitie);

        // TekenStijl toonband plaatsing

        TekenStijlDefinitie = new DhGeTekenStijlDefinitie();
        TekenStijlDefinitie.ObjectId = new Guid("{57AB3B70-4551-4FB3-A9AF-8800B584E527}");
        TekenStijlDefinitie.AfbeeldInfoSet.GebruikerSmaakSet[GebruikerSmaakType.Technisch] = false;
        TekenStijlDefinitie.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie3D] = false;

        VlakStijl = new DhGeVlakMassief();
        VlakStijl.SchaalSet = new DhGeSchaalSet(true);
        VlakStijl.Kleur = Color.FromArgb(255, 255, 70, 53);
        TekenStijlDefinitie.TekenStijl.VlakStijl.Add(VlakStijl);

        AfbeeldstijlDefinitie.VoegTekenStijlDefToe(TekenStijlDefinitie);
        }

      // Als er een stempel is,
      if (Stempel3D != null && !Stempel3D.IsLeeg)
        {
        // maak een copie van de afbeeldstijldefinitie zonder stempel,
        AfbeeldstijlDefinitie = AfbeeldstijlDefinitie.Copy() as DhGeAfbeeldstijlDefinitie;
        // vervang de stempels met het hieronderliggende glas, anders wordt er recursief gezocht,
        AfbeeldstijlDefinitie.Stempel3D = null;
        // voeg de stempels met het hieronderliggende glas toe en
        AfbeeldstijlDefinitie.Stempel(Stempel3D);
        // zet de stempels van de schilafbeelding als het rekenblad.
        AfbeeldstijlDefinitie.Stempel3D = Stempel3D;
        }

      // Plaats de afbeeldstijldefinitie
      mDhgUit.AfbeeldDefinities.Add(AfbeeldstijlDefinitie);

      // Elements point to this definition through the returned id, set as their StijlDefObjectId.
      return AfbeeldstijlDefinitie.ObjectId;
      }

    /// <summary>
    /// Builds the fixed dashed style for layers thinner than 1.0. It has two dashed line styles,
    /// 0.25 and 0.18 thick, which differ in whether they flag Aanzicht or Snede false.
    /// </summary>
    private Guid MaakLijnAfbeeldstijlDefinitie()
      {
      DhGeAfbeeldstijlDefinitie AfbeeldstijlDefinitie = new DhGeAfbeeldstijlDefinitie();
      AfbeeldstijlDefinitie.ObjectId = new Guid("{7D71D86F-6ACE-4F06-A6AE-1FE788CA6E35}");
      AfbeeldstijlDefinitie.BestandsNaam = "Data\\Afbeeldstijlen\\SchilErgDun.dha";

      // TekenStijl ingekorte lijnelement niet opaak

      DhGeTekenStijlDefinitie TekenStijlDefinitie = new DhGeTekenStijlDefinitie();
      TekenStijlDefinitie.ObjectId = new Guid("{37003357-B94B-40C5-85E7-7970ABC07577}");
      TekenStijlDefinitie.AfbeeldInfoSet.GebruikerSmaakSet[GebruikerSmaakType.Presentatie] = false;
      TekenStijlDefinitie.AfbeeldInfoSet.KijkwijzeSet[KijkwijzeType.Aanzicht] = false;
      TekenStijlDefinitie.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie2D] = false;

      DhGeSchaalLijnStijl LijnStijl = new DhGeSchaalLijnStijl();
      LijnStijl.SchaalSet = new DhGeSchaalSet(true);
      LijnStijl.Kleur = Color.FromArgb(255, 0, 0, 0);
      LijnStijl.LijnType = DashStyle.Dash;
      LijnStijl.AfstandAbsoluut = false;
      LijnStijl.Dikte = 0.25;
      TekenStijlDefinitie.TekenStijl.LijnStijl.Add(LijnStijl);

      AfbeeldstijlDefinitie.VoegTekenStijlDefToe(TekenStijlDefinitie);

      // TekenStijl ingekorte lijnelement opaak

      TekenStijlDefinitie = new DhGeTekenStijlDefinitie();
      TekenStijlDefinitie.ObjectId = new Guid("{B19099C6-722F-4812-AAEB-6996CF8CD637}");
      TekenStijlDefinitie.AfbeeldInfoSet.GebruikerSmaakSet[GebruikerSmaakType.Presentatie] = false;
      TekenStijlDefinitie.AfbeeldInfoSet.KijkwijzeSet[KijkwijzeType.Snede] = false;
      TekenStijlDefinitie.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie2D] = false;

      LijnStijl = new DhGeSchaalLijnStijl();
      LijnStijl.SchaalSet = new DhGeSchaalSet(true);
      LijnStijl.Kleur = Color.FromArgb(255, 0, 0, 0);
      LijnStijl.LijnType = DashStyle.Dash;
      LijnStijl.AfstandAbsoluut = false;
      LijnStijl.Dikte = 0.18;
      TekenStijlDefinitie.TekenStijl.LijnStijl.Add(LijnStijl);

      AfbeeldstijlDefinitie.VoegTekenStijlDefToe(TekenStijlDefinitie);

      // Plaats de afbeeldstijldefinitie
      mDhgUit.AfbeeldDefinities.Add(AfbeeldstijlDefinitie);

      return AfbeeldstijlDefinitie.ObjectId;
      }

    private void Maak3DModel(Guid StijlDefObjectId, string CadCode)
      {
      // 3D model

      // Maak het element
      DhGePunten Punten = new DhGePunten();
      // A closed square of maxGlas by maxGlas in the XY plane. The first point is repeated to
      // close the outline.
      Punten.Add(new DhGePunt());
      Punten.Add(new DhGePunt(maxGlas, 0, 0));
      Punten.Add(new DhGePunt(maxGlas, maxGlas, 0));
      Punten.Add(new DhGePunt(0, maxGlas, 0));
      Punten.Add(new DhGePunt());
      DhGePolygoon Polygoon = new DhGePolygoon(Punten);
      DhGeTransformatie TransVrm = new DhGeTransformatie();
      // Shifting the extrusion by -D/2 centres the slab on the XY plane. For D = 20 it runs from z
      // = -10 to z = +10.
      TransVrm.Verplaats(new DhGePunt(0, 0, -mDikte / 2));
      DhGeExtrudedPolygon ExtrudedPolygon = new DhGeExtrudedPolygon(Polygoon, mDikte, TransVrm);
      DhGePrimitivesCollection PrimitivesCollection = new DhGePrimitivesCollection();
      PrimitivesCollection.Add(ExtrudedPolygon, true);
      DhGeMassiefElement MassiefElement = new DhGeMassiefElement(new DhGeSchaalSet(true));
      MassiefElement.Vorm = PrimitivesCollection;
      MassiefElement.AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
      MassiefElement.MateriaalId = new DhGeObjectId(mGrondstofId);
      MassiefElement.StijlDefObjectId = StijlDefObjectId;
      // The material may be overridden only when no stamped style is in use.
      MassiefElement.MateriaalOverschrijven = mAfbeeldDefinitieMetStempel3D == null;
      MassiefElement.HoogteInfo = new DhGeHoogteInfo(0, 0);

      // Maak de MD
      DhGe3DVormvasteDefinitie Vormvast = new DhGe3DVormvasteDefinitie(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGe3DModelType.ModelType3D) + "|" + mWuid);
      // The code is cad code + 3D projection type + '|' + wuid. ZetLabels recognises it by the '|'
      // at position 8 and gives the 3D type no snede tag.
      Vormvast.Elementen.Add(MassiefElement);
      mDhgUit.ModelDefinities.Add(Vormvast);

      // Maak de plaatsing
      DhGe3DVormvastePlaatsing Plaatsing = new DhGe3DVormvastePlaatsing(Vormvast.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));

      // Zet de verplaatsing naar de grondstofhavkant
      DhGeTransformatie TransformatieInv = new DhGeTransformatie();
      // A wall is mirrored and turned a quarter turn about X so the slab stands upright, and its
      // offset then runs along Y. A flat layer stays on XY and shifts along Z. Halverwege matches
      // no case and leaves the slab centred.
      if (mIsWand)
        {
        TransformatieInv.SpiegelX(0);
        TransformatieInv.RoteerX(Math.PI / 2);
        switch (mOffsetType)
          {
          case OffsetTypeEnum.AchterOfBoven:
            TransformatieInv.Verplaats(new DhGePunt(0, -mDikte / 2, 0));
            break;
          case OffsetTypeEnum.VoorOfOnder:
            TransformatieInv.Verplaats(new DhGePunt(0, +mDikte / 2, 0));
            break;
          }
        }
      else
        {
        switch (mOffsetType)
          {
          case OffsetTypeEnum.AchterOfBoven:
            TransformatieInv.Verplaats(new DhGePunt(0, 0, -mDikte / 2));
            break;
          case OffsetTypeEnum.VoorOfOnder:
            TransformatieInv.Verplaats(new DhGePunt(0, 0, +mDikte / 2));
            break;
          }
        }
      Plaatsing.Transformeer(TransformatieInv);

      // Plaats de plaatsing in de dhg
      mDhgUit.Model3D.Add(Plaatsing);
      }

    private void Maak2D5Model(Guid StijlDefObjectId, string CadCode)
      {
      // 2,5D model

      // Maak het element
      DhGePunt Min = new DhGePunt();
      DhGePunt Max = new DhGePunt(maxGlas, maxGlas, 0);
      // Height info starting at -D/2 with height D matches the extruded slab. AnalyseerDhg reads
      // the thickness back from an element height of this definition.
      DhGeHoogteInfo HoogteInfo = new DhGeHoogteInfo(-mDikte / 2, mDikte);
      DhGe3DPiramide Piramide = new DhGe3DPiramide(Min, Max, Min, Max, new DhGePunt(maxGlas, 0, 0), HoogteInfo, DhGeRichting.ZAs());
      Piramide.SchaalSet = new DhGeSchaalSet(true);
      Piramide.AfbeeldenIn2D = false;
      Piramide.AfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
      Piramide.Laag = new DhGeLaag("NLSfb 00.Standaard");
      Piramide.MateriaalId = new DhGeObjectId(mGrondstofId);
      Piramide.StijlDefObjectId = StijlDefObjectId;
      Piramide.MateriaalOverschrijven = mAfbeeldDefinitieMetStempel3D == null;

      // Maak de MD
      // Omdat alles in 3D wordt geplaatst, is het mogelijk om hier geen snede te maken, maar daken kan onderscheid maken.
      // Om dan in de tabel te corresponderen met de afbeelding, is hier wel een snede op de gangbare manier gemaakt.
      DhGe3DVormvasteDefinitie Vormvast = new DhGe3DVormvasteDefinitie(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGe3DModelType.ModelType2D5) + "|" + mWuid);
      // The 2,5D projection type sits at position 7 of this code, so ZetLabels gives the
      // definition Heeft3DInfoInSnede.
      Vormvast.Elementen.Add(Piramide);
      mDhgUit.ModelDefinities.Add(Vormvast);

      // Maak de plaatsing
      DhGe3DVormvastePlaatsing Plaatsing = new DhGe3DVormvastePlaatsing(Vormvast.Code, new DhGeTransformatie(), new DhGeSchaalSet(true));

      // Zet de verplaatsing naar de grondstofhavkant
      DhGeTransformatie TransformatieInv = new DhGeTransformatie();
      // Uses the same mirror, rotation and shift as the 3D model, so both models sit in the same
      // place. ZetDhg later reads the offset type back from this placement's origin.
      if (mIsWand)
        {
        TransformatieInv.SpiegelX(0);
        TransformatieInv.RoteerX(Math.PI / 2);
        switch (mOffsetType)
          {
          case OffsetTypeEnum.AchterOfBoven:
            TransformatieInv.Verplaats(new DhGePunt(0, -mDikte / 2, 0));
            break;
          case OffsetTypeEnum.VoorOfOnder:
            TransformatieInv.Verplaats(new DhGePunt(0, +mDikte / 2, 0));
            break;
          }
        }
      else
        {
        switch (mOffsetType)
          {
          case OffsetTypeEnum.AchterOfBoven:
            TransformatieInv.Verplaats(new DhGePunt(0, 0, -mDikte / 2));
            break;
          case OffsetTypeEnum.VoorOfOnder:
            TransformatieInv.Verplaats(new DhGePunt(0, 0, +mDikte / 2));
            break;
          }
        }
      Plaatsing.Transformeer(TransformatieInv);

      // Plaats de plaatsing in de dhg
      mDhgUit.Model2D5.Add(Plaatsing);
      }

    private void MaakSnedes(Guid StijlDefObjectId, Guid LijnDefObjectId, string CadCode)
      {
      // Maak vlakvormig materiaalaanzicht volledig
      MaakMateriaalAanzichtCompleet(StijlDefObjectId, CadCode);
      // Maak vlakvormig aanzicht schil
      MaakVlakAanzichtSchil(CadCode);

      // Each branch reaches MaakAanzichtModelDefs, MaakSnedeModelDefs and MaakNietOmlijndAanzicht
      // through exactly one view, so their model definitions are added only once per layer.
      if (mIsWand)
        {
        MaakBinnenAanzicht(StijlDefObjectId, LijnDefObjectId, CadCode);
        MaakBuitenAanzicht(StijlDefObjectId, LijnDefObjectId, CadCode);
        // Dit is tbv de 2d codering, ivm arceringen
        MaakNietOmlijndBuitenAanzicht(StijlDefObjectId, LijnDefObjectId, CadCode);
        MaakAanzicht(StijlDefObjectId, LijnDefObjectId, CadCode);
        MaakSnede(StijlDefObjectId, LijnDefObjectId, CadCode);
        }
      else
        {
        MaakOnderAanzicht(StijlDefObjectId, LijnDefObjectId, CadCode);
        MaakVoorAanzicht(StijlDefObjectId, LijnDefObjectId, CadCode);
        MaakBovenAanzicht(StijlDefObjectId, LijnDefObjectId, CadCode);
        MaakSnedeNaarAchter(StijlDefObjectId, LijnDefObjectId, CadCode);
        MaakNietOmlijndBovenAanzicht(StijlDefObjectId, LijnDefObjectId, CadCode);
        }
      }

    /// <summary>
    /// Makes the material view definition under the arcering material code. It holds two full-width
    /// placements: one hidden in 2D and one shown only in 2D, both carrying the raw-material id and
    /// the display style.
    /// </summary>
    private void MaakMateriaalAanzichtCompleet(Guid StijlDefObjectId, String CadCode)
      {
      // Met 3D model codering
      // Invulling voor wand, dak, of standaard materiaalaanzicht zonder codering.

      DhGe2DOffsetPlaatsing OffsetPlaatsingCompleet = new DhGe2DOffsetPlaatsing("", 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
      OffsetPlaatsingCompleet.OnderdrukRand = false;
      OffsetPlaatsingCompleet.AfbeeldenIn2D = false;
      OffsetPlaatsingCompleet.MateriaalId = new DhGeObjectId(mGrondstofId);
      OffsetPlaatsingCompleet.AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
      OffsetPlaatsingCompleet.StijlDefObjectId = StijlDefObjectId;
      OffsetPlaatsingCompleet.MateriaalOverschrijven = mAfbeeldDefinitieMetStempel3D == null;
      OffsetPlaatsingCompleet.Laag = new DhGeLaag("NLSfB 00");
      OffsetPlaatsingCompleet.HoogteInfo = new DhGeHoogteInfo(0);

      DhGe2DOffsetPlaatsing OffsetPlaatsing = new DhGe2DOffsetPlaatsing("", 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
      OffsetPlaatsing.OnderdrukRand = false;
      OffsetPlaatsing.AfbeeldenIn2D5 = false;
      OffsetPlaatsing.AfbeeldenIn3D = false;
      OffsetPlaatsing.MateriaalId = new DhGeObjectId(mGrondstofId);
      OffsetPlaatsing.AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
      OffsetPlaatsing.StijlDefObjectId = StijlDefObjectId;
      OffsetPlaatsing.MateriaalOverschrijven = mAfbeeldDefinitieMetStempel3D == null;
      OffsetPlaatsing.Laag = new DhGeLaag("NLSfB 00");
      OffsetPlaatsing.HoogteInfo = new DhGeHoogteInfo(0);

      // Maak de MD
      string MateriaalCode = MaakMateriaalCode(CadCode, DhGeCadCode.VrijTekenenEnum.VrijTekenenAanzichtArcering);
      // MaakVlakAanzichtSchil and the thick branch of MaakAanzichtModelDefs rebuild this same code
      // to place this definition, so all three must keep VrijTekenenAanzichtArcering.
      DhGe2DVlakvormigeDefinitie VlakvormigeDefinitieCompleet = new DhGe2DVlakvormigeDefinitie(MateriaalCode);
      VlakvormigeDefinitieCompleet.PlaatsAfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
      VlakvormigeDefinitieCompleet.Add(OffsetPlaatsingCompleet);
      VlakvormigeDefinitieCompleet.Add(OffsetPlaatsing);
      mDhgUit.ModelDefinities.Add(VlakvormigeDefinitieCompleet);
      }

    private void MaakVlakAanzichtSchil(String CadCode)
      {
      // Met 2D model codering

      // Invulling voor dak, zodat de onderkant degene is waarop de elementen staan
      // De andere MD wordt in de tabel gekoppelt aan de puntaanzichten, zodat die zichtbaar zijn in de legenda.

      DhGe2DOffsetPlaatsing OffsetPlaatsingSchil = new DhGe2DOffsetPlaatsing(MaakMateriaalCode(CadCode, DhGeCadCode.VrijTekenenEnum.VrijTekenenAanzichtArcering), 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
      // The placement refers to the material view definition by its code and gives it the slab's
      // height range: start -D/2, height D.
      OffsetPlaatsingSchil.AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
      OffsetPlaatsingSchil.Laag = new DhGeLaag("NLSfB 00.Standaard");
      OffsetPlaatsingSchil.HoogteInfo = new DhGeHoogteInfo(-mDikte / 2, mDikte);

      // This wuid-bearing code is repeated exactly by the bottom, top, inner and outer views,
      // which place this definition by code. A change to its format must be made in all of them.
      DhGe2DVlakvormigeDefinitie VlakvormigeDefinitieSchil = new DhGe2DVlakvormigeDefinitie(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.VlakaanzichtSchil) + "|" + mWuid);
      VlakvormigeDefinitieSchil.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.BovenAanzicht);
      VlakvormigeDefinitieSchil.Add(OffsetPlaatsingSchil);
      mDhgUit.ModelDefinities.Add(VlakvormigeDefinitieSchil);
      }

    /// <summary>
    /// Builds the unoutlined variant. It makes a material definition with its edge suppressed under
    /// the AanzichtCompleet code, then a wuid-bearing definition that places it over the slab
    /// height. It returns a full-width placement of that second definition for a view to hold.
    /// </summary>
    private DhGe2DOffsetPlaatsing MaakNietOmlijndAanzicht(Guid StijlDefObjectId, Guid LijnDefObjectId, string CadCode)
      {
      DhGe2DOffsetPlaatsing OffsetPlaatsingCompleet = new DhGe2DOffsetPlaatsing("", 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
      OffsetPlaatsingCompleet.OnderdrukRand = true;
      OffsetPlaatsingCompleet.MateriaalId = new DhGeObjectId(mGrondstofId);
      OffsetPlaatsingCompleet.AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
      OffsetPlaatsingCompleet.StijlDefObjectId = StijlDefObjectId;
      OffsetPlaatsingCompleet.MateriaalOverschrijven = mAfbeeldDefinitieMetStempel3D == null;
      OffsetPlaatsingCompleet.Laag = new DhGeLaag("NLSfB 00");
      OffsetPlaatsingCompleet.HoogteInfo = new DhGeHoogteInfo(0);

      // Maak de MD
      string MateriaalCode = MaakMateriaalCode(CadCode, DhGeCadCode.VrijTekenenEnum.VrijTekenenAanzichtCompleet);
      DhGe2DVlakvormigeDefinitie VlakvormigeDefinitieCompleet = new DhGe2DVlakvormigeDefinitie(MateriaalCode);
      VlakvormigeDefinitieCompleet.PlaatsAfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
      VlakvormigeDefinitieCompleet.Add(OffsetPlaatsingCompleet);
      mDhgUit.ModelDefinities.Add(VlakvormigeDefinitieCompleet);

      OffsetPlaatsingCompleet = new DhGe2DOffsetPlaatsing(MateriaalCode, 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
      OffsetPlaatsingCompleet.AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
      OffsetPlaatsingCompleet.Laag = new DhGeLaag("NLSfB 00.Standaard");
      OffsetPlaatsingCompleet.HoogteInfo = new DhGeHoogteInfo(-mDikte / 2, mDikte);

      DhGe2DVlakvormigeDefinitie VlakvormigeDefinitieSchil = new DhGe2DVlakvormigeDefinitie(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.NietOmlijndAanzichtSchil) + "|" + mWuid);
      VlakvormigeDefinitieSchil.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.BovenAanzicht);
      VlakvormigeDefinitieSchil.Add(OffsetPlaatsingCompleet);
      mDhgUit.ModelDefinities.Add(VlakvormigeDefinitieSchil);

      DhGe2DOffsetPlaatsing ModelPlaatsing = new DhGe2DOffsetPlaatsing(VlakvormigeDefinitieSchil.Code, 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
      ModelPlaatsing.OnderdrukRand = false;
      return ModelPlaatsing;
      }

    /// <summary>
    /// Inner view of a wall. It places the definition from MaakVlakAanzichtSchil over 0 to
    /// -maxGlas, the side opposite the outer view's 0 to maxGlas.
    /// </summary>
    private void MaakBinnenAanzicht(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      // Met 2D model codering

      DhGe2DOffsetPlaatsing OffsetPlaatsing = new DhGe2DOffsetPlaatsing(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.VlakaanzichtSchil) + "|" + mWuid, 0, -maxGlas, Guid.Empty, new DhGeSchaalSet(true));
      OffsetPlaatsing.OnderdrukRand = false;

      DhGe2DVlakvormigeDefinitie VlakvormigeDefinition = new DhGe2DVlakvormigeDefinitie();
      VlakvormigeDefinition.Elementen.Clear();
      VlakvormigeDefinition.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.VoorAanzicht);
      VlakvormigeDefinition.SnedeNaam = "binnenaanzicht";
      VlakvormigeDefinition.Add(OffsetPlaatsing);

      mDhgUit.Snedes.Add(VlakvormigeDefinition);
      }

    /// <summary>
    /// Outer view of a wall on the back plane. It places the same definition over 0 to maxGlas.
    /// </summary>
    private void MaakBuitenAanzicht(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      // Met 2D model codering

      DhGe2DOffsetPlaatsing OffsetPlaatsing = new DhGe2DOffsetPlaatsing(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.VlakaanzichtSchil) + "|" + mWuid, 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
      OffsetPlaatsing.OnderdrukRand = false;

      DhGe2DVlakvormigeDefinitie VlakvormigeDefinition = new DhGe2DVlakvormigeDefinitie();
      VlakvormigeDefinition.Elementen.Clear();
      VlakvormigeDefinition.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.AchterAanzicht);
      VlakvormigeDefinition.SnedeNaam = "buitenaanzicht";
      VlakvormigeDefinition.Add(OffsetPlaatsing);

      mDhgUit.Snedes.Add(VlakvormigeDefinition);
      }

    /// <summary>
    /// Puts the unoutlined variant into a view named "niet omlijnd buitenaanzicht" on the back
    /// plane.
    /// </summary>
    private void MaakNietOmlijndBuitenAanzicht(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      DhGe2DOffsetPlaatsing OffsetPlaatsing = MaakNietOmlijndAanzicht(StijlDefObjectId, LijnDefObjectId, CadCode);

      DhGe2DVlakvormigeDefinitie VlakvormigeDefinitie = new DhGe2DVlakvormigeDefinitie();
      VlakvormigeDefinitie.Elementen.Clear();
      VlakvormigeDefinitie.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.AchterAanzicht);
      VlakvormigeDefinitie.SnedeNaam = "niet omlijnd buitenaanzicht";
      VlakvormigeDefinitie.Add(OffsetPlaatsing);

      mDhgUit.Snedes.Add(VlakvormigeDefinitie);
      }

    /// <summary>
    /// Builds the line-shaped elevation definitions and returns a placement of the wuid-bearing
    /// one, shifted to match the offset type.
    /// </summary>
    private DhGe2DOffsetPlaatsing MaakAanzichtModelDefs(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      // Met 2D model codering

      // Het aanzicht is voor glas het vooraanzicht, voor een dak het doorgesneden aanzicht van de binnenkant van het pakkket.
      // De andere codering wordt in de tabel gekoppelt aan de puntaanzichten.

      DhGe2DLijnvormigeDefinitie LijnvormigeDefCompleet;
      DhGe2DOffsetPlaatsing OffsetPlaatsing;
      double Offset;
      // Below thickness 1.0 a zero-width line is drawn with the dashed style, and the code carries
      // "--OT" where the dashes are. Both of its definitions use offsets from 0 to 0.
      if (IsTeDun())
        {
        // Een te dunne schil krijgt een lijnmodel zonder dikte
        OffsetPlaatsing = new DhGe2DOffsetPlaatsing("", 0, 0, Guid.Empty, new DhGeSchaalSet(true));
        OffsetPlaatsing.OnderdrukRand = false;
        OffsetPlaatsing.MateriaalId = new DhGeObjectId(mGrondstofId);
        OffsetPlaatsing.MateriaalOverschrijven = false;
        OffsetPlaatsing.AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
        OffsetPlaatsing.StijlDefObjectId = LijnDefObjectId;
        OffsetPlaatsing.Laag = new DhGeLaag("NLSfB 00");
        OffsetPlaatsing.HoogteInfo = new DhGeHoogteInfo(0);

        string OnttrekkingCode = CadCode.Substring(0, 3) + "--OT" + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.VrijTekenenEnum.VrijTekenenAanzichtLijn);
        LijnvormigeDefCompleet = new DhGe2DLijnvormigeDefinitie(OnttrekkingCode);
        LijnvormigeDefCompleet.PlaatsAfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
        LijnvormigeDefCompleet.Add(OffsetPlaatsing);
        mDhgUit.ModelDefinities.Add(LijnvormigeDefCompleet);

        OffsetPlaatsing = new DhGe2DOffsetPlaatsing(OnttrekkingCode, 0, 0, Guid.Empty, new DhGeSchaalSet(true));
        OffsetPlaatsing.OnderdrukRand = false;
        OffsetPlaatsing.AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
        OffsetPlaatsing.Laag = new DhGeLaag("NLSfB 00.Standaard");
        OffsetPlaatsing.HoogteInfo = new DhGeHoogteInfo(0);

        LijnvormigeDefCompleet = new DhGe2DLijnvormigeDefinitie(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.AanzichtSchil) + "|" + mWuid);
        LijnvormigeDefCompleet.HeeftHoekoplossingen = true;
        LijnvormigeDefCompleet.Inkortbaar = true;
        LijnvormigeDefCompleet.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.VoorAanzicht);
        LijnvormigeDefCompleet.Add(OffsetPlaatsing);
        mDhgUit.ModelDefinities.Add(LijnvormigeDefCompleet);
        }
      else
        {
        // A thick layer spans -D/2 to +D/2 around the line and gets snap points on both faces. For
        // D = 20 the band runs from -10 to +10, with points at y = ±10.
        OffsetPlaatsing = new DhGe2DOffsetPlaatsing(MaakMateriaalCode(CadCode, DhGeCadCode.VrijTekenenEnum.VrijTekenenAanzichtArcering), -mDikte / 2, mDikte / 2, Guid.Empty, new DhGeSchaalSet(true));
        OffsetPlaatsing.OnderdrukRand = false;
        OffsetPlaatsing.AfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;
        OffsetPlaatsing.Laag = new DhGeLaag("NLSfB 00.Standaard");
        OffsetPlaatsing.HoogteInfo = new DhGeHoogteInfo(0);

        DhGeAanklikPunt PuntBoven = new DhGeAanklikPunt(new DhGePunt(0, +mDikte / 2, 0), new DhGeSchaalSet(true));
        DhGeAanklikPunt PuntOnder = new DhGeAanklikPunt(new DhGePunt(0, -mDikte / 2, 0), new DhGeSchaalSet(true));

        LijnvormigeDefCompleet = new DhGe2DLijnvormigeDefinitie(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.AanzichtSchil) + "|" + mWuid);
        LijnvormigeDefCompleet.HeeftHoekoplossingen = true;
        LijnvormigeDefCompleet.Inkortbaar = true;
        LijnvormigeDefCompleet.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.VoorAanzicht);
        LijnvormigeDefCompleet.Add(OffsetPlaatsing);
        LijnvormigeDefCompleet.Add(PuntBoven);
        LijnvormigeDefCompleet.Add(PuntOnder);
        mDhgUit.ModelDefinities.Add(LijnvormigeDefCompleet);
        }

      // Both ends of the returned placement share one offset: 0 for Halverwege, -D/2 for
      // AchterOfBoven and +D/2 for VoorOfOnder. For D = 20 placed AchterOfBoven that is -10 to
      // -10.
      Offset = 0;
      switch (mOffsetType)
        {
        case OffsetTypeEnum.AchterOfBoven:
          Offset = -mDikte / 2;
          break;
        case OffsetTypeEnum.VoorOfOnder:
          Offset = +mDikte / 2;
          break;
        }

      OffsetPlaatsing = new DhGe2DOffsetPlaatsing(LijnvormigeDefCompleet.Code, Offset, Offset, Guid.Empty, new DhGeSchaalSet(true));
      OffsetPlaatsing.OnderdrukRand = false;
      return OffsetPlaatsing;
      }

    /// <summary>
    /// Section counterpart of MaakAanzichtModelDefs. It has the same thin and thick branches, but
    /// uses the Snede view kind, the snede codes and a SnedeNaarOnder plane.
    /// </summary>
    private DhGe2DOffsetPlaatsing MaakSnedeModelDefs(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      // Met 2D model codering

      // De snede is voor glas de plattegrond, voor een wand de doorsnede en voor daken de opstand van de kop.

      DhGe2DLijnvormigeDefinitie LijnvormigeDefCompleet;
      DhGe2DOffsetPlaatsing OffsetPlaatsing;
      double Offset;
      if (IsTeDun())
        {
        // Een te dunne schil krijgt een lijnmodel zonder dikte
        OffsetPlaatsing = new DhGe2DOffsetPlaatsing("", 0, 0, Guid.Empty, new DhGeSchaalSet(true));
        OffsetPlaatsing.OnderdrukRand = false;
        OffsetPlaatsing.MateriaalId = new DhGeObjectId(mGrondstofId);
        OffsetPlaatsing.MateriaalOverschrijven = false;
        OffsetPlaatsing.AfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
        OffsetPlaatsing.StijlDefObjectId = LijnDefObjectId;
        OffsetPlaatsing.Laag = new DhGeLaag("NLSfB 00");
        OffsetPlaatsing.HoogteInfo = new DhGeHoogteInfo(0);

        string OnttrekkingSnedeCode = CadCode.Substring(0, 3) + "--OT" + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.VrijTekenenEnum.VrijTekenenSnedeLijn);
        LijnvormigeDefCompleet = new DhGe2DLijnvormigeDefinitie(OnttrekkingSnedeCode);
        LijnvormigeDefCompleet.PlaatsAfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
        LijnvormigeDefCompleet.Add(OffsetPlaatsing);
        mDhgUit.ModelDefinities.Add(LijnvormigeDefCompleet);

        OffsetPlaatsing = new DhGe2DOffsetPlaatsing(OnttrekkingSnedeCode, 0, 0, Guid.Empty, new DhGeSchaalSet(true));
        OffsetPlaatsing.OnderdrukRand = false;
        OffsetPlaatsing.AfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
        OffsetPlaatsing.Laag = new DhGeLaag("NLSfB 00.Standaard");
        OffsetPlaatsing.HoogteInfo = new DhGeHoogteInfo(0);

        LijnvormigeDefCompleet = new DhGe2DLijnvormigeDefinitie(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.SnedeSchil) + "|" + mWuid);
        LijnvormigeDefCompleet.HeeftHoekoplossingen = true;
        LijnvormigeDefCompleet.Inkortbaar = true;
        LijnvormigeDefCompleet.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.SnedeNaarOnder);
        LijnvormigeDefCompleet.Add(OffsetPlaatsing);
        mDhgUit.ModelDefinities.Add(LijnvormigeDefCompleet);
        }
      else
        {
        // De materiaalcode van de snede
        DhGe2DOffsetPlaatsing OffsetPlaatsingSnede = new DhGe2DOffsetPlaatsing("", 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
        // Like MaakMateriaalAanzichtCompleet, the section material definition gets one placement
        // hidden in 2D and one shown only in 2D, here under the SnedeCompleet material code.
        OffsetPlaatsingSnede.OnderdrukRand = false;
        OffsetPlaatsingSnede.AfbeeldenIn2D = false;
        OffsetPlaatsingSnede.MateriaalId = new DhGeObjectId(mGrondstofId);
        OffsetPlaatsingSnede.AfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
        OffsetPlaatsingSnede.StijlDefObjectId = StijlDefObjectId;
        OffsetPlaatsingSnede.MateriaalOverschrijven = mAfbeeldDefinitieMetStempel3D == null;
        OffsetPlaatsingSnede.Laag = new DhGeLaag("NLSfB 00");
        OffsetPlaatsingSnede.HoogteInfo = new DhGeHoogteInfo(0);

        DhGe2DOffsetPlaatsing OffsetPlaatsing2 = new DhGe2DOffsetPlaatsing("", 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
        OffsetPlaatsing2.OnderdrukRand = false;
        OffsetPlaatsing2.AfbeeldenIn2D5 = false;
        OffsetPlaatsing2.AfbeeldenIn3D = false;
        OffsetPlaatsing2.MateriaalId = new DhGeObjectId(mGrondstofId);
        OffsetPlaatsing2.AfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
        OffsetPlaatsing2.StijlDefObjectId = StijlDefObjectId;
        OffsetPlaatsing2.MateriaalOverschrijven = mAfbeeldDefinitieMetStempel3D == null;
        OffsetPlaatsing2.Laag = new DhGeLaag("NLSfB 00");
        OffsetPlaatsing2.HoogteInfo = new DhGeHoogteInfo(0);

        string MateriaalCode = MaakMateriaalCode(CadCode, DhGeCadCode.VrijTekenenEnum.VrijTekenenSnedeCompleet);
        DhGe2DVlakvormigeDefinitie VlakvormigeDefinitieSnede = new DhGe2DVlakvormigeDefinitie(MateriaalCode);
        VlakvormigeDefinitieSnede.PlaatsAfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
        VlakvormigeDefinitieSnede.Add(OffsetPlaatsingSnede);
        VlakvormigeDefinitieSnede.Add(OffsetPlaatsing2);
        mDhgUit.ModelDefinities.Add(VlakvormigeDefinitieSnede);

        // The line definition refers to that material code across -D/2 to +D/2.
        OffsetPlaatsing2 = new DhGe2DOffsetPlaatsing(MateriaalCode, -mDikte / 2, mDikte / 2, Guid.Empty, new DhGeSchaalSet(true));
        OffsetPlaatsing2.AfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
        OffsetPlaatsing2.Laag = new DhGeLaag("NLSfB 00.Standaard");
        OffsetPlaatsing2.HoogteInfo = new DhGeHoogteInfo(0);

        DhGeAanklikPunt PuntBoven = new DhGeAanklikPunt(new DhGePunt(0, +mDikte / 2, 0), new DhGeSchaalSet(true));
        DhGeAanklikPunt PuntOnder = new DhGeAanklikPunt(new DhGePunt(0, -mDikte / 2, 0), new DhGeSchaalSet(true));

        LijnvormigeDefCompleet = new DhGe2DLijnvormigeDefinitie(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.SnedeSchil) + "|" + mWuid);
        LijnvormigeDefCompleet.HeeftHoekoplossingen = true;
        LijnvormigeDefCompleet.Inkortbaar = true;
        LijnvormigeDefCompleet.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.SnedeNaarOnder);
        LijnvormigeDefCompleet.Add(OffsetPlaatsing2);
        LijnvormigeDefCompleet.Add(PuntBoven);
        LijnvormigeDefCompleet.Add(PuntOnder);
        mDhgUit.ModelDefinities.Add(LijnvormigeDefCompleet);
        }

      // Uses the same offset rule as the elevation: 0, -D/2 or +D/2 at both ends.
      Offset = 0;
      switch (mOffsetType)
        {
        case OffsetTypeEnum.AchterOfBoven:
          Offset = -mDikte / 2;
          break;
        case OffsetTypeEnum.VoorOfOnder:
          Offset = +mDikte / 2;
          break;
        }

      OffsetPlaatsing = new DhGe2DOffsetPlaatsing(LijnvormigeDefCompleet.Code, Offset, Offset, Guid.Empty, new DhGeSchaalSet(true));
      OffsetPlaatsing.OnderdrukRand = false;
      return OffsetPlaatsing;
      }

    /// <summary>
    /// Wall elevation view on the top-view plane, holding the placement from MaakAanzichtModelDefs.
    /// </summary>
    private void MaakAanzicht(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      // Met 2D model codering

      DhGe2DOffsetPlaatsing OffsetPlaatsing = MaakAanzichtModelDefs(StijlDefObjectId, LijnDefObjectId, CadCode);

      DhGe2DLijnvormigeDefinitie LijnvormigeDefinition = new DhGe2DLijnvormigeDefinitie();
      LijnvormigeDefinition.HeeftHoekoplossingen = true;
      LijnvormigeDefinition.Inkortbaar = true;
      LijnvormigeDefinition.Elementen.Clear();
      LijnvormigeDefinition.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.BovenAanzicht);
      LijnvormigeDefinition.SnedeNaam = "aanzicht";
      LijnvormigeDefinition.Add(OffsetPlaatsing);
      mDhgUit.Snedes.Add(LijnvormigeDefinition);
      }

    /// <summary>
    /// Wall section view on the SnedeNaarBoven plane, holding the placement from
    /// MaakSnedeModelDefs.
    /// </summary>
    private void MaakSnede(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      // Met 2D model codering

      DhGe2DOffsetPlaatsing OffsetPlaatsing = MaakSnedeModelDefs(StijlDefObjectId, LijnDefObjectId, CadCode);

      DhGe2DLijnvormigeDefinitie LijnvormigeDefinition = new DhGe2DLijnvormigeDefinitie();
      LijnvormigeDefinition.HeeftHoekoplossingen = true;
      LijnvormigeDefinition.Inkortbaar = true;
      LijnvormigeDefinition.Elementen.Clear();
      LijnvormigeDefinition.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.SnedeNaarBoven);
      LijnvormigeDefinition.SnedeNaam = "snede";
      LijnvormigeDefinition.Add(OffsetPlaatsing);
      mDhgUit.Snedes.Add(LijnvormigeDefinition);
      }

    /// <summary>
    /// Bottom view of a flat layer. It places the wuid-bearing definition from
    /// MaakVlakAanzichtSchil over 0 to maxGlas.
    /// </summary>
    private void MaakOnderAanzicht(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      // Met 2D model codering

      DhGe2DOffsetPlaatsing OffsetPlaatsing = new DhGe2DOffsetPlaatsing(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.VlakaanzichtSchil) + "|" + mWuid, 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
      OffsetPlaatsing.OnderdrukRand = false;

      DhGe2DVlakvormigeDefinitie VlakvormigeDefinition = new DhGe2DVlakvormigeDefinitie();
      VlakvormigeDefinition.Elementen.Clear();
      VlakvormigeDefinition.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.OnderAanzicht);
      VlakvormigeDefinition.SnedeNaam = "onderaanzicht";
      VlakvormigeDefinition.Add(OffsetPlaatsing);

      mDhgUit.Snedes.Add(VlakvormigeDefinition);
      }


    /// <summary>
    /// Front view of a flat layer, holding the elevation placement from MaakAanzichtModelDefs.
    /// </summary>
    private void MaakVoorAanzicht(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      // Met 2D model codering

      DhGe2DOffsetPlaatsing OffsetPlaatsing = MaakAanzichtModelDefs(StijlDefObjectId, LijnDefObjectId, CadCode);

      DhGe2DLijnvormigeDefinitie LijnvormigeDefinition = new DhGe2DLijnvormigeDefinitie();
      LijnvormigeDefinition.HeeftHoekoplossingen = true;
      LijnvormigeDefinition.Inkortbaar = true;
      LijnvormigeDefinition.Elementen.Clear();
      LijnvormigeDefinition.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.VoorAanzicht);
      LijnvormigeDefinition.SnedeNaam = "vooraanzicht";
      LijnvormigeDefinition.Add(OffsetPlaatsing);
      mDhgUit.Snedes.Add(LijnvormigeDefinition);
      }

    /// <summary>
    /// Top view of a flat layer. It places the same wuid-bearing definition as the bottom view.
    /// </summary>
    private void MaakBovenAanzicht(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      // Met 2D model codering

      DhGe2DOffsetPlaatsing OffsetPlaatsing = new DhGe2DOffsetPlaatsing(CadCode + DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.SchillenEnum.VlakaanzichtSchil) + "|" + mWuid, 0, maxGlas, Guid.Empty, new DhGeSchaalSet(true));
      OffsetPlaatsing.OnderdrukRand = false;

      DhGe2DVlakvormigeDefinitie VlakvormigeDefinition = new DhGe2DVlakvormigeDefinitie();
      VlakvormigeDefinition.Elementen.Clear();
      VlakvormigeDefinition.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.BovenAanzicht);
      VlakvormigeDefinition.SnedeNaam = "bovenaanzicht";
      VlakvormigeDefinition.Add(OffsetPlaatsing);

      mDhgUit.Snedes.Add(VlakvormigeDefinition);
      }

    /// <summary>
    /// Section view of a flat layer on the SnedeNaarOnder plane, holding the placement from
    /// MaakSnedeModelDefs.
    /// </summary>
    private void MaakSnedeNaarAchter(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      // Met 2D model codering

      DhGe2DOffsetPlaatsing OffsetPlaatsing = MaakSnedeModelDefs(StijlDefObjectId, LijnDefObjectId, CadCode);

      DhGe2DLijnvormigeDefinitie LijnvormigeDefinition = new DhGe2DLijnvormigeDefinitie();
      LijnvormigeDefinition.HeeftHoekoplossingen = true;
      LijnvormigeDefinition.Inkortbaar = true;
      LijnvormigeDefinition.Elementen.Clear();
      LijnvormigeDefinition.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.SnedeNaarOnder);
      LijnvormigeDefinition.SnedeNaam = "snede naar achter";
      LijnvormigeDefinition.Add(OffsetPlaatsing);
      mDhgUit.Snedes.Add(LijnvormigeDefinition);
      }

    /// <summary>
    /// Unoutlined top view of a flat layer, on the top-view plane.
    /// </summary>
    private void MaakNietOmlijndBovenAanzicht(Guid StijlDefObjectId, Guid LijnDefObjectId, String CadCode)
      {
      DhGe2DOffsetPlaatsing OffsetPlaatsing = MaakNietOmlijndAanzicht(StijlDefObjectId, LijnDefObjectId, CadCode);

      DhGe2DVlakvormigeDefinitie VlakvormigeDefinitie = new DhGe2DVlakvormigeDefinitie();
      VlakvormigeDefinitie.Elementen.Clear();
      VlakvormigeDefinitie.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.BovenAanzicht);
      VlakvormigeDefinitie.SnedeNaam = "niet omlijnd bovenaanzicht";
      VlakvormigeDefinitie.Add(OffsetPlaatsing);

      mDhgUit.Snedes.Add(VlakvormigeDefinitie);
      }

    /// <summary>
    /// Bepaal naam
    /// </summary>
    /// <returns></returns>
    private string BepaalLaagNaam()
      {
      string LaagNaam = mPlaatsLaag;
      if (LaagNaam != "")
        {
        // Keeps only the part before the first dot and builds a full name from it: "21.12" and
        // "21" both become "NLSfB 21.Standaard". An empty field gives "", which ZetLabels treats
        // as no layer.
        int Index = LaagNaam.IndexOf('.');
        if (Index >= 0)
          {
          LaagNaam = LaagNaam.Substring(0, Index);
          }
        LaagNaam = "NLSfB " + LaagNaam + ".Standaard";
        }
      return LaagNaam;
      }

    private void ZetLabels()
      {
      // Zet overal dat er is geanalyseerd, ivm dat gerunde dingen geen code krijgen
      mDhgUit.Model3D.ZetInfo("CoderingIsGeregeld", "True");
      // Runs only when an earlier ZetDhg or UitSamengesteldeDhg read a pattern and the new first
      // 3D entry is a placement.
      if (mDhgUit.Model3D.Count > 0 && mArceerPatroon != "" && mDhgUit.Model3D[0] is DhGeModelPlaatsing)
        {
        (mDhgUit.Model3D[0] as DhGeModelPlaatsing).ZetTekstWaarde("ArceerPatroon", mArceerPatroon);
        }

      mDhgUit.Model2D5.ZetInfo("CoderingIsGeregeld", "True");

      // Als heeft3DInfoInSnede == "1" wordt deze definitie niet gebruikt
      mDhgUit.Model2D5.ZetInfo("Heeft3DInfoInSnede", "1");

      mDhgUit.Model2D5.ZetInfo("PlaatsGedrag", "Schil");

      // Every view made by MaakSnedes gets both tags.
      foreach (DhGe2DModel Snede in mDhgUit.Snedes)
        {
        Snede.ZetInfo("CoderingIsGeregeld", "True");
        // Het lezen van Heeft3DInfoInSnede is lastig voordat dit is vertaalt
        Snede.ZetInfo("SnedeMet3D", "1");
        }

      string LaagNaam = BepaalLaagNaam();
      foreach (IDhGeModelDefinitie ModelDefinitie in mDhgUit.ModelDefinities)
        {
        // Codes with '|' at position 8 are the wuid-bearing definitions this class builds.
        // Checking the length of 9 first keeps Substring(8, 1) in range.
        if (ModelDefinitie.Code.Length >= 9 && ModelDefinitie.Code.Substring(8, 1) == "|")
          {
          // Doe het volgende alleen als het plakmodel met de wuid is
          if (LaagNaam != "")
            {
            ModelDefinitie.ZetInfo("Plaats laag", LaagNaam);
            }

          // Position 7 holds the projection type. The 3D model gets no extra tag, the 2,5D model
          // gets Heeft3DInfoInSnede, and every other wuid-bearing definition gets SnedeMet3D.
          if (!(ModelDefinitie.Code.Substring(7, 1) == DhGeCadCode.GeefProjectieTypeCode(DhGe3DModelType.ModelType3D)))
            {
            if (ModelDefinitie.Code.Substring(7, 1) == DhGeCadCode.GeefProjectieTypeCode(DhGe3DModelType.ModelType2D5))
              {
              ModelDefinitie.ZetInfo("Heeft3DInfoInSnede", "1");
              }
            else
              {
              // Het lezen van Heeft3DInfoInSnede is lastig voordat dit is vertaalt
              ModelDefinitie.ZetInfo("SnedeMet3D", "1");
              }
            }
          }
        else
          {
          // Het lezen van Heeft3DInfoInSnede is lastig voordat dit is vertaalt
          if (ModelDefinitie.Code.Substring(7, 1) == DhGeCadCode.GeefProjectieTypeCode(DhGeCadCode.VrijTekenenEnum.VrijTekenenAanzichtArcering))
            {
            // Among the dash codes, only those with the aanzicht-arcering type at position 7 are
            // tagged: the material view from MaakMateriaalAanzichtCompleet, which the schil view
            // and the thick elevation place.
            ModelDefinitie.ZetInfo("SnedeMet3D", "1");
            }
          }
        }
      }

    /// <summary>
    /// Bepaal of de schil te dun is om met een dikte getekend te worden.
    /// </summary>
    /// <returns></returns>
    private bool IsTeDun()
      {
      // maxGlas / 1000 is 1.0, so D = 0.5 counts as too thin and D = 1.0 does not.
      return mDikte < maxGlas / 1000;
      }

    /// <summary>
    /// Analyseer dhg en haal de glasmaten vandaar
    /// </summary>
    /// <param name="DhgIn">De geometrie die in analyse genomen moet worden</param>
    /// <param name="ModelPlaatsing"></param>
    /// <returns>resultaat</returns>
    private DhResultaat AnalyseerDhg(DhGeGeometrie DhgIn, DhGeModelPlaatsing ModelPlaatsing)
      {
      // Pak cadcode van het model
      // Het moet minstens 10 posities lang zijn
      if (ModelPlaatsing.Code.Length < 10)
        {
        // At least one wuid character must follow the '|' at position 8, because the wuid is read
        // from position 9 onward.
        return new DhResultaat("In de cadCode van het 2,5D model staat geen Wuid");
        }
      // Pak de 2,5D model en het element
      IDhGeModelDefinitie Model2D5 = DhgIn.ModelDefinities[ModelPlaatsing.Code];
      // The thickness and the raw-material id come from the second element (index 1), so the
      // definition needs at least two elements.
      if (Model2D5.Elementen.Count < 2)
        {
        return new DhResultaat("Modeldefinitie van 2,5D model heeft minder dan twee elementen");
        }
      DhGeElement ModelElement = Model2D5.Elementen[1];
      if (ModelElement.HoogteInfo == null)
        {
        return new DhResultaat("Element van modeldefinitie van 2,5D model heeft geen hoogteinfo");
        }

      // Zet de maten
      mDikte = ModelElement.HoogteInfo.ElementHoogte;
      // mDikte has already been overwritten when this check fails.
      if (mDikte <= 0.0)
        {
        return new DhResultaat("Dikte van schil is 0 of kleiner");
        }

      // Zet de cadcode van de grondstof
      mCadCode_Grondstof = ModelPlaatsing.Code.Substring(0, 3);
      // Zet het id van de grondstof
      mGrondstofId = ModelElement.MateriaalId.Id;

      // Zet de wuid
      mWuid = ModelPlaatsing.Code.Substring(9);

      // Controleer of het een wand is: er is een binnenaanzicht aanwezig.
      int Index = DhgIn.Snedes.IndexOf("binnenaanzicht");
      // A wall is recognised by the "binnenaanzicht" view, which MaakSnedes only makes for walls.
      mIsWand = Index >= 0;

      // Verwerk aangeroerde plaatslaag
      mPlaatsLaag = Model2D5.GeefInfo("Plaats laag");
      // The six-character "NLSfB " prefix is removed so that BepaalLaagNaam does not add it twice.
      // The name ZetLabels stored, "NLSfB 21.Standaard", becomes "21.Standaard" here and "NLSfB
      // 21.Standaard" again after a rebuild.
      if (mPlaatsLaag.StartsWith("NLSfB "))
        {
        mPlaatsLaag = mPlaatsLaag.Remove(0, 6);
        }

      return new DhResultaat();
      }
    }
  }
