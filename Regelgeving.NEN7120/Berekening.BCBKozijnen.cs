/*
 * Converts one window frame (kozijn) in the building model into calculation inputs: one glazed
 * opening, up to two opaque parts (panel and door), and the added ventilation capacity of its
 * air-supply fills. Fill and profile properties are read through RegelgevingDataExtractor.
 * Per-kind areas are summed and the highest U per kind is kept, and any frame area not covered by
 * the fills is shared among the parts in proportion to their areas. Shading helpers write default
 * relative values into the model that are later read back. The file also computes a frame U from
 * glass and frame U, searches a zone for a heat-pump boiler, and selects systems from mSystemen by
 * energy carrier. Validation errors go to mOpmerkingen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Regelgeving;
using Regelgeving.ISSO51;
using Regelgeving.Ventilatie;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using Regelgeving.Rapportage;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;

namespace Regelgeving.NEN7120
{
  public partial class Berekening
  {
    /// <summary>
    /// Verzamelt van een transparant bouwdeel (b.v. kozijn) de daarbij horende openingen en gelijkwaardige openingen
    /// </summary>
    /// <param name="RuimteId">ObjectId van de ruimte</param>
    /// <param name="BouwdeelId">Objectid van he bouwdeel</param>
    /// <param name="TransparantDeel">Daglichtopening met de oppervlaktes op basis van alle beglazingen in het kozijn</param>
    /// <param name="DichteDelen">Lijst met dichte kozijndelen</param>
    /// <param name="Ventilatiecapaciteit">De ventilatiecapaccitat in m3/u van alle luchttoevoervoorzieningen in en rondom het kozijn</param>
    private void VerzamelBCBKozijnGegevens(Guid RuimteId, Guid BouwdeelId, out EPGDaglichtopening TransparantDeel, out List<EPGConstructie> DichteDelen, ref double Ventilatiecapaciteit)
    {
      string mProductType = string.Empty;
      bool mMetZonwering = false;
      bool mMetAutomaticZonwering = false;
      // Vertical is the default slope; the read at 57 falls back to the same 90 when the property
      // cannot be read.
      double mHellingsHoek = 90;
      double mBbrutoKozijn = 0;
      double mUkozijn = 0;
      // The mUgrens* values end as the highest U found per part kind, and the mA* values as the
      // summed area per kind; all start at 0, so a kind with no fill of positive area stays 0 and
      // yields no output part.
      double mUgrensGlas = 0;
      double mUgrensPaneel = 0;
      double mUgrensDeur = 0;
      double mSZTAGlas = 0;
      double mRcPaneel = 0;
      double mRcDeur = 0;
      double mUgrensFrame = 0;
      double mAtransparantBrutoBeglazing = 0;
      double mAconstructie_paneel = 0;
      double mAconstructie_deur = 0;
      BeschaduwingSituatieEnum mSituatieBeschaduwing = BeschaduwingSituatieEnum.Leeg;
      // This name becomes Naam on every part built below and appears in the U-limit error message.
      string mInstantieNaam = RegelgevingDataExtractor.GeefInstantieNaam((DhInstantiesModel)Gebouwmodel, BouwdeelId);

      // Must run before BepaalRelatieveWaardesBeschaduwing at 69: it writes defaults for the
      // chosen situation into the model and clears the other relative properties, and those are
      // the values the later call reads back.
      mSituatieBeschaduwing = GeefBeschaduwingSituatie(BouwdeelId);

      RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "beweegbare zonwering", out mProductType);
      // The test ignores case, so text containing "automatisch" sets both flags and text
      // containing only "handmatig" sets just mMetZonwering; any other text leaves both false.
      mMetZonwering = mProductType.ToLower().Contains("automatisch") || mProductType.ToLower().Contains("handmatig");
      mMetAutomaticZonwering = mProductType.ToLower().Contains("automatisch");

      if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "hellingshoek", out mHellingsHoek))
      {
        mHellingsHoek = 90;
      }
      RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "oppervlakte", out mBbrutoKozijn);
      // A frame-level U of 0 or less is later replaced by Bereken_Ukozijn from the highest glass
      // and frame U values.
      RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "U-waarde", out mUkozijn);
      
      double mRelatieveHoogteBelemmering = 0;
      double mRelatieveHoogteOverstek = 0;
      double mRelatieveBreedteBelemmering = 0;
      bool mBelemmeringVoorKoeling = true;

      // The returned bool is ignored; the four out values are applied unchanged to the glazing and
      // to both opaque parts.
      BepaalRelatieveWaardesBeschaduwing(RuimteId, BouwdeelId, out mRelatieveHoogteBelemmering, out mRelatieveHoogteOverstek, out mRelatieveBreedteBelemmering, out mBelemmeringVoorKoeling);

      // Each fill is classified once, either as ventilation, glass, panel or door, after first
      // descending to its deepest sub-fill and, where there is one, its door.
      DhBasisGuidLijst mGlasVullingen = Gebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId, "vullingen");
      for (int i = 0; i < mGlasVullingen.Count; i++)
      {
        Guid mVullingId = mGlasVullingen[i];
        double mAglastester = 0;
        double mAV = 0;

        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "daglichtoppervlakte", out mAglastester);
        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "oppervlakte", out mAV);

        // Follows only the first sub-fill at each level until a level has no "vullingen" relation
        // or its first entry is empty. The daylight area is taken from the first level where it is
        // positive, with the area from that same level; mVullingId ends at the deepest level
        // reached.
        bool mSubOnderdelen = HeeftRelatie(mVullingId, "vullingen");
        while (mSubOnderdelen)
        {
          DhBasisGuidLijst mSubVullingen = Gebouwmodel.GeefOnderdeelSubOnderdelen(mVullingId, "vullingen");
          if (mSubVullingen.Count > 0 && mSubVullingen[0] != Guid.Empty)
          {
            mVullingId = mSubVullingen[0];
            if (mAglastester <= 0)
            {
              RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "daglichtoppervlakte", out mAglastester);
              if (mAglastester > 0)
              {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "oppervlakte", out mAV);
              }
            }
            mSubOnderdelen = HeeftRelatie(mVullingId, "vullingen");
          }
          else
          {
            mSubOnderdelen = false;
          }
        }

        // In geval een vulling een deur bevat deze vanuit het bovenliggende object opzoeken
        bool mIsDeur = false;
        // The door lookup starts from the deepest fill reached above, not from the top-level fill.
        if (HeeftRelatie(mVullingId, "deur"))
        {
          DhBasisGuidLijst mSubDeuren = Gebouwmodel.GeefOnderdeelSubOnderdelen(mVullingId, "deur");
          if (mSubDeuren.Count > 0 && mSubDeuren[0] != Guid.Empty)
          {
            mVullingId = mSubDeuren[0];
            mIsDeur = true;
          }
        }

        if (mVullingId != Guid.Empty)
        {
          // Tested first, so a fill that supplies air adds only to Ventilatiecapaciteit and
          // contributes no area or U value.
          if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(Gebouwmodel, mVullingId))
          {
            double mWaarde = 0;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "ventilatiecapaciteit", out mWaarde);
            Ventilatiecapaciteit = Ventilatiecapaciteit + mWaarde;
          }
          else if (RegelgevingDataExtractor.IsGlasvlak(Gebouwmodel, mVullingId) && !mIsDeur)
          {
            // The daylight area, not the fill's full area, counts as glazing; a glass fill with
            // daylight area 0 or less adds nothing.
            double mBplet = mAglastester;
            if (mBplet > 0)
            {
              double mWaarde = 0;
              double mUWaarde = 0;
              RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "ZTA waarde", out mWaarde);
              RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "U-waarde", out mUWaarde);
              // Strict greater-than: on equal U the first glass fill keeps its ZTA, and a glass
              // fill with U of 0 or less never sets mSZTAGlas, because mUgrensGlas starts at 0.
              if (mUWaarde > mUgrensGlas)
              {
                mUgrensGlas = mUWaarde;
                // The ZTA stored is that of the glass fill with the highest U, with cTolerantie
                // added before it is rounded down to a multiple of 0.05.
                mSZTAGlas = (mWaarde + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie);
              }
              mAtransparantBrutoBeglazing += mBplet;
            }
          }
          else if (RegelgevingDataExtractor.IsPaneel(Gebouwmodel, mVullingId))
          {
            // Reached only for fills that are not ventilation and not non-door glass, so a door
            // fill for which IsPaneel is true is counted as a panel here and not in the door
            // branch below.
            double mAclip = mAV;
            if (mAclip > 0)
            {
              RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "Rc-waarde", out mRcPaneel);

              double mRsi = 0.13;
              double mRso = 0.04;
              // At a slope of 75 degrees or less the inner surface resistance changes from 0.13 to
              // 0.10; the outer one is 0.04 in both cases.
              if (mHellingsHoek <= 75)
              {
                mRsi = 0.1;
                mRso = 0.04;
              }

              double mU = 0;
              // A panel with a positive Rc never reads its U property: U is then derived from Rc
              // and the surface resistances. Only when Rc is 0 or less is the stored U used, and
              // it stays 0 if that read gives nothing positive.
              if (mRcPaneel <= 0)
              {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "U-waarde", out mU);
              }
              if (mU <= 0 && mRcPaneel > 0)
              {
                mU = NEN1068.Formules.U(mRcPaneel, mRsi, mRso, null);
              }
              if (mU > mUgrensPaneel)
              {
                mUgrensPaneel = mU;
              }

              mAconstructie_paneel = mAconstructie_paneel + mAclip;
            }
          }
          else if (mIsDeur)
          {
            // The door's full area goes to the opaque door part, while its daylight area (205) is
            // added to the glazing area without changing the glass U or ZTA.
            double mAclip = mAV;

            if (mAclip > 0)
            {
              RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "Rc-waarde", out mRcDeur);

              double mRsi = 0.13;
              double mRso = 0.04;
              if (mHellingsHoek <= 75)
              {
                mRsi = 0.1;
                mRso = 0.04;
              }

              double mU = 0;
              if (mRcDeur <= 0)
              {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mVullingId, "U-waarde", out mU);
              }
              if (mU <= 0 && mRcDeur > 0)
              {
                mU = NEN1068.Formules.U(mRcDeur, mRsi, mRso, null);
              }
              if (mU > mUgrensDeur)
              {
                mUgrensDeur = mU;
              }

              mAconstructie_deur = mAconstructie_deur + mAclip;
            }
            mAclip = mAglastester;
            if (mAclip > 0)
            {
              mAtransparantBrutoBeglazing = mAtransparantBrutoBeglazing + mAclip;
            }
          }
        }
      }


      // Only the highest profile U is used, as the frame U passed to Bereken_Ukozijn; the profile
      // area plays no part in the result.
      DhBasisGuidLijst mEpDelen = Gebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId, "profielsamenstelling");
      for (int i = 0; i < mEpDelen.Count; i++)
      {
        double mWaardeOpp = 0;
        double mWaardeU = 0;

        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mEpDelen[i], "oppervlakte", out mWaardeOpp);
        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, mEpDelen[i], "U-waarde", out mWaardeU);

        if (mWaardeU > mUgrensFrame)
        {
          mUgrensFrame = mWaardeU;
        }
      }

      // The frame's own U property takes precedence; the computed value is used only when that
      // property is 0 or less.
      if (mUkozijn <= 0)
      {
        mUkozijn = Bereken_Ukozijn(BouwdeelId, mUgrensGlas, mUgrensFrame);
      }

      // The check also runs on a computed U, and logs an error with the limit and the actual value
      // formatted to two decimals; processing continues and the value is still used.
      if (mUkozijn > 1.65)
      {
        string mOmschrijving = "De U-waarde van kozijn " + mInstantieNaam + " is hoger dan de maximaal toegestane waarde";
        mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, mOmschrijving, GeefEpgNaam(true), "Algemeen", BouwdeelId, 1.65.ToString(2), mUkozijn.ToString(2)));
      }

      // The sum of all fill areas, the base for sharing out the rest of the frame area (profiles
      // and so on) among glazing, panel and door.
      double mNegerenOppervlak = mAtransparantBrutoBeglazing + mAconstructie_paneel + mAconstructie_deur;

      // TransparantDeel is always a new object, but it is filled only when there is glazing area,
      // so a frame without glass gives an opening with default values.
      TransparantDeel = new EPGDaglichtopening();
      if (mAtransparantBrutoBeglazing > 0)
      {
        // Example: frame 2.0 m², glazing 1.2, panel 0.4, no door gives a sum of 1.6; the remaining
        // 0.4 is split 1.2/1.6, so A_w = 1.2 + 0.3 = 1.5, and the panel gets 0.1, so its A = 0.5.
        // A frame area smaller than the sum gives a negative correction. The division is guarded
        // because glazing area is positive here.
        double mCorrectieOppervlak = (mBbrutoKozijn - mNegerenOppervlak) * (mAtransparantBrutoBeglazing / mNegerenOppervlak);

        TransparantDeel.Naam = mInstantieNaam;
        TransparantDeel.OpeningType = "Beglazing";
        TransparantDeel.A_w = mAtransparantBrutoBeglazing + mCorrectieOppervlak;
        TransparantDeel.A_gl = mAtransparantBrutoBeglazing;
        TransparantDeel.U = mUkozijn;
        TransparantDeel.U_gl = mUgrensGlas;
        TransparantDeel.U_fr = mUgrensFrame;
        TransparantDeel.Helling = mHellingsHoek;
        TransparantDeel.g_gl = mSZTAGlas;
        TransparantDeel.SituatieBeschaduwing = mSituatieBeschaduwing;
        TransparantDeel.RelatieveWaardeBeschaduwing = BepaalRelatieveWaardeBeschaduwing(mSituatieBeschaduwing, mRelatieveHoogteBelemmering, mRelatieveHoogteOverstek, mRelatieveBreedteBelemmering);
        TransparantDeel.BeschaduwingVoorKoeling = mBelemmeringVoorKoeling;
        TransparantDeel.Zonwering = mMetZonwering;
        TransparantDeel.ZonweringAutomatisch = mMetAutomaticZonwering;
      }

      // DichteDelen is always a list, empty when neither panel nor door area was found, with at
      // most one panel entry and one door entry.
      DichteDelen = new List<EPGConstructie>();
      if (mAconstructie_paneel > 0)
      {
        EPGConstructie mDeel = new EPGConstructie();
        // Same proportional share as at 246, here for the panel's part of the uncovered area.
        double mCorrectieOppervlak = (mBbrutoKozijn - mNegerenOppervlak) * (mAconstructie_paneel / mNegerenOppervlak);
        mDeel.Naam = mInstantieNaam;
        mDeel.ConstructieType = "Paneel";
        mDeel.A = mAconstructie_paneel + mCorrectieOppervlak;
        mDeel.U = mUgrensPaneel;
        mDeel.Rc = mRcPaneel;
        mDeel.Helling = mHellingsHoek;
        mDeel.SituatieBeschaduwing = mSituatieBeschaduwing;
        mDeel.RelatieveWaardeBeschaduwing = BepaalRelatieveWaardeBeschaduwing(mSituatieBeschaduwing, mRelatieveHoogteBelemmering, mRelatieveHoogteOverstek, mRelatieveBreedteBelemmering);
        mDeel.BeschaduwingVoorKoeling = mBelemmeringVoorKoeling;
        DichteDelen.Add(mDeel);
      }

      // Door entry; its U is the highest U among door fills, and its area excludes the door
      // glazing, which went into A_gl.
      if (mAconstructie_deur > 0)
      {
        EPGConstructie mDeel = new EPGConstructie();
        double mCorrectieOppervlak = (mBbrutoKozijn - mNegerenOppervlak) * (mAconstructie_deur / mNegerenOppervlak);
        mDeel.Naam = mInstantieNaam;
        mDeel.ConstructieType = "Deur";
        mDeel.A = mAconstructie_deur + mCorrectieOppervlak;
        mDeel.U = mUgrensDeur;
        mDeel.Rc = mRcDeur;
        mDeel.Helling = mHellingsHoek;
        mDeel.SituatieBeschaduwing = mSituatieBeschaduwing;
        mDeel.RelatieveWaardeBeschaduwing = BepaalRelatieveWaardeBeschaduwing(mSituatieBeschaduwing, mRelatieveHoogteBelemmering, mRelatieveHoogteOverstek, mRelatieveBreedteBelemmering);
        mDeel.BeschaduwingVoorKoeling = mBelemmeringVoorKoeling;
        DichteDelen.Add(mDeel);
      }
    }

    /// <summary>
    /// Converts the "beschaduwing situatie" text to the enum and, as a side effect, writes to the
    /// model: it writes the default relative value the situation needs when that value cannot be
    /// read, and sets the relative properties the situation does not use to null. It returns the
    /// converted situation.
    /// </summary>
    private BeschaduwingSituatieEnum GeefBeschaduwingSituatie(Guid InstantieId)
    {
      BeschaduwingSituatieEnum mRetval = BeschaduwingSituatieEnum.Leeg;

      string mAttribuutWaarde = string.Empty;
      RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, InstantieId, "beschaduwing situatie", out mAttribuutWaarde);

      double mWaarde = 0;
      mRetval = Enumeratie.VanStringNaarBeschaduwingSituatie(mAttribuutWaarde);
      // Eigen uses only relative obstruction height, default 0.36.
      if (mRetval == BeschaduwingSituatieEnum.Eigen)
      {
        if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, InstantieId, "relatieve hoogte belemmering", out mWaarde))
        {
          Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte belemmering", 0.36);
        }
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte overstek", null);
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve breedte belemmering", null);
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "zijbelemmering voor koeling", null);
      }
      else if (mRetval == BeschaduwingSituatieEnum.BovenOver)
      {
        // BovenOver uses only relative overhang height, default 1.0.
        if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, InstantieId, "relatieve hoogte overstek", out mWaarde))
        {
          Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte overstek", 1.0);
        }
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte belemmering", null);
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve breedte belemmering", null);
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "zijbelemmering voor koeling", null);
      }
      else if (mRetval == BeschaduwingSituatieEnum.ZijOver || mRetval == BeschaduwingSituatieEnum.Appartement || mRetval == BeschaduwingSituatieEnum.GalerijBalkon)
      {
        // These three situations use relative obstruction width (default 3.73) and the
        // side-obstruction-for-cooling flag, which defaults to false here.
        if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, InstantieId, "relatieve breedte belemmering", out mWaarde))
        {
          Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve breedte belemmering", 3.73);
        }
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte belemmering", null);
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte overstek", null);
        bool mBool;
        if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, InstantieId, "zijbelemmering voor koeling", out mBool))
        {
          Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "zijbelemmering voor koeling", false);
        }
      }
      else
      {
        // Any other value, including Leeg, clears all four relative properties.
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte belemmering", null);
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte overstek", null);
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve breedte belemmering", null);
        Gebouwmodel.WijzigInstantieEigenschapWaarde(InstantieId, "zijbelemmering voor koeling", null);
      }
      return mRetval;
    }

    /// <summary>
    /// Returns true only when the geometry path ran; otherwise false, with the four values read
    /// from the bouwdeel properties and any that cannot be read left at the defaults set below.
    /// </summary>
    private bool BepaalRelatieveWaardesBeschaduwing(Guid RuimteId, Guid BouwdeelId, out double HoogteBelemmering, out double HoogteOverstek, out double BreedteBelemmering, out bool VoorKoeling)
    {
      double mWaarde = 90;
      double mVloerHoogte = 0;

      // The same defaults that GeefBeschaduwingSituatie writes into the model.
      HoogteBelemmering = 0.36;
      HoogteOverstek = 1.0;
      BreedteBelemmering = 3.73;
      VoorKoeling = true;

      if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "hellingshoek", out mWaarde))
      {
        mWaarde = 90;
      }

      // Even kijken of het geometrie-voorstel aanwezig is
      RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimteId, "vloerhoogte t.o.v. peil", out mVloerHoogte);

      DhGeElement mKozijnLokatie = null;
      DhGeElement mKozijnGat = null;
      DhGeElement mGlasVlakken = null;

      if (mKozijnLokatie != null && mKozijnGat != null && mGlasVlakken != null)
      {
        double mBorstweringsHoogte = 0;
        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "borstweringshoogte", out mBorstweringsHoogte);

        // Stel kozijnlocatie geomtrie in op standaard verdieping
        DhGeTransformatie mTransformatie = new DhGeTransformatie();
        // With no height info, or a reference height within cTolerantie of zero, the floor height
        // is added to the breast height; otherwise only the breast height is applied.
        if (mKozijnLokatie.HoogteInfo == null)
        {
          mTransformatie.Verplaats(new DhGePunt(0, 0, mBorstweringsHoogte + mVloerHoogte));
        }
        else if (Math.Abs(mKozijnLokatie.HoogteInfo.ReferentieHoogte) < cTolerantie)
        {
          mTransformatie.Verplaats(new DhGePunt(0, 0, mBorstweringsHoogte + mVloerHoogte));
        }
        else
        {
          mTransformatie.Verplaats(new DhGePunt(0, 0, mBorstweringsHoogte));
        }
        mKozijnLokatie.Transformeer(mTransformatie);

        DhBasisGuidLijst mBelemmeringenIds = new DhBasisGuidLijst();
        DhBasisGuidLijst mOverstekkenIds = new DhBasisGuidLijst();
        RegelgevingDataExtractor.GeefBelemmeringenEnOverstekken(Gebouwmodel, RuimteId, out mBelemmeringenIds, out mOverstekkenIds);

        List<DhGeElement> mBelemmeringen = RegelgevingDataExtractor.GeefBelemmeringenGeometrieLijst(Gebouwmodel, mBelemmeringenIds);
        List<DhGeElement> mOverstekken = RegelgevingDataExtractor.GeefOverstekkenGeometrieLijst(Gebouwmodel, mOverstekkenIds);

        // With neither obstructions nor overhangs the defaults are kept, though the method still
        // returns true.
        if (mBelemmeringen.Count > 0 || mOverstekken.Count > 0)
        {
          RegelgevingKozijnBerekeningen mKozijnBerekening = new RegelgevingKozijnBerekeningen();
          mKozijnBerekening.KozijnLokatie = mKozijnLokatie;
          mKozijnBerekening.KozijnGat = mKozijnGat;
          mKozijnBerekening.GlasVlakken = mGlasVlakken;
          mKozijnBerekening.Belemmeringen = mBelemmeringen;
          mKozijnBerekening.Overstekken = mOverstekken;
          mKozijnBerekening.HellingsHoek = mWaarde;
          mKozijnBerekening.VloerHoogte = mVloerHoogte;

          mKozijnBerekening.DoeKozijnBerekeningen();

          HoogteBelemmering = mKozijnBerekening.RelatieveBelemmeringsHoogte;
          HoogteOverstek = mKozijnBerekening.RelatieveOverstekHoogte;
          BreedteBelemmering = mKozijnBerekening.RelatieveBelemmeringsBreedte;
        }
        return true;
      }
      else
      {
        // Falls back to a second property name that differs by spelling only, so values saved
        // under that name are still read.
        // A value that cannot be read keeps its default.
        double mGelezen;
        // Because of ||, the second name is read only when the first cannot be read.
        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "relatieve breedte belemmering", out mGelezen)
          || RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "realtieve breedte belemmering", out mGelezen))
        {
          BreedteBelemmering = mGelezen;
        }

        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "relatieve hoogte belemmering", out mGelezen))
          HoogteBelemmering = mGelezen;
        if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "relatieve hoogte overstek", out mGelezen))
          HoogteOverstek = mGelezen;
        // When the flag cannot be read, true is used; for situations where
        // GeefBeschaduwingSituatie cleared this property, this is the value that applies.
        if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "zijbelemmering voor koeling", out VoorKoeling))
        {
          VoorKoeling = true;
        }
        return false;
      }
    }

    /// <summary>
    /// Overload that takes the slope from the caller and uses floor height 0. It returns false,
    /// with defaults, for anything other than a gebouwdeel instance or for a slope outside 0 to 180
    /// degrees.
    /// </summary>
    private bool BepaalRelatieveWaardesBeschaduwing(Guid OnderdeelId, double Helling, out double HoogteBelemmering, out double HoogteOverstek, out double BreedteBelemmering)
    {
      HoogteBelemmering = 0.36;
      HoogteOverstek = 1.0;
      BreedteBelemmering = 3.73;

      if (Gebouwmodel.GeefInstantieType(OnderdeelId) != DhDbKlasseEnum.DhProjectInstantieGebouwdeel)
      {
        return false;
      }

      if (Helling < 0 || Helling > 180)
      {
        return false;
      }

      DhGeElement mKozijnLokatie = null;
      DhGeElement mKozijnGat = null;
      DhGeElement mGlasVlakken = null;

      if (mKozijnLokatie != null && mKozijnGat != null && mGlasVlakken != null)
      {
        DhBasisGuidLijst mBelemmeringenIds = new DhBasisGuidLijst();
        DhBasisGuidLijst mOverstekkenIds = new DhBasisGuidLijst();

        List<DhGeElement> mBelemmeringen = RegelgevingDataExtractor.GeefBelemmeringenGeometrieLijst(Gebouwmodel, mBelemmeringenIds);
        List<DhGeElement> mOverstekken = RegelgevingDataExtractor.GeefOverstekkenGeometrieLijst(Gebouwmodel, mOverstekkenIds);

        if (mBelemmeringen.Count > 0 || mOverstekken.Count > 0)
        {
          RegelgevingKozijnBerekeningen mKozijnBerekening = new RegelgevingKozijnBerekeningen();
          mKozijnBerekening.KozijnLokatie = mKozijnLokatie;
          mKozijnBerekening.KozijnGat = mKozijnGat;
          mKozijnBerekening.GlasVlakken = mGlasVlakken;
          mKozijnBerekening.Belemmeringen = mBelemmeringen;
          mKozijnBerekening.Overstekken = mOverstekken;
          mKozijnBerekening.HellingsHoek = Helling;
          mKozijnBerekening.VloerHoogte = 0;

          mKozijnBerekening.DoeKozijnBerekeningen();

          HoogteBelemmering = mKozijnBerekening.RelatieveBelemmeringsHoogte;
          HoogteOverstek = mKozijnBerekening.RelatieveOverstekHoogte;
          BreedteBelemmering = mKozijnBerekening.RelatieveBelemmeringsBreedte; 
        }
        return true;
      }
      else
      {
        // Unlike the other overload, each read passes the out parameter itself, so its value is
        // whatever GeefVeiligeEigenschapwaarde assigns and no longer the default set above.
        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "relatieve breedte belemmering", out BreedteBelemmering);
        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "relatieve hoogte belemmering", out HoogteBelemmering);
        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "relatieve hoogte overstek", out HoogteOverstek);
        return false;
      }
    }

    /// <summary>
    /// Estimates a frame U from the highest glass U and frame U plus a linear thermal transmittance
    /// psi for the glass edge, taken from the model or else from a fixed table.
    /// </summary>
    private double Bereken_Ukozijn(Guid KozijnId, double UGlas, double UFrame)
    {
      // 1. controleer psi waarde in de database
      bool mPsiBeschikbaar = false;
      double mPsiWaarde = 0;
      // A stored psi of 0 or less counts as missing, and the table below is used instead.
      if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, KozijnId, "Psi-waarde glas", out mPsiWaarde))
      {
        if (mPsiWaarde > 0)
        {
          mPsiBeschikbaar = true;
        }
      }

      if (!mPsiBeschikbaar)
      {
        mPsiWaarde = 0;
        // Table: frame U up to 2.4 gives 0.06 (glass U up to 2.7) or 0.04; frame U above 2.4 up to
        // 3.8 gives 0.08 or 0.06; frame U above 3.8 gives 0.02 or 0.
        if (UFrame <= 2.4)
        {
          if (UGlas <= 2.7)
          {
            mPsiWaarde = 0.06;
          }
          else
          {
            mPsiWaarde = 0.04;
          }
        }
        else if (UFrame > 2.4 && UFrame <= 3.8)
        {
          if (UGlas <= 2.7)
          {
            mPsiWaarde = 0.08;
          }
          else
          {
            mPsiWaarde = 0.06;
          }
        }
        else
        {
          if (UGlas <= 2.7)
          {
            mPsiWaarde = 0.02;
          }
        }
      }

      // Two glass/frame weightings; the maximum is the 0.7/0.3 one whenever UFrame is at least
      // UGlas. Example: UGlas 1.1, UFrame 2.0, table psi 0.06 gives 0.77+0.6+0.15 = 1.52 against
      // 0.88+0.4+0.15 = 1.43, so 1.52.
      double mUkozijn1 = 0.7 * UGlas + 0.3 * UFrame + 2.5 * mPsiWaarde;
      double mUkozijn2 = 0.8 * UGlas + 0.2 * UFrame + 2.5 * mPsiWaarde;

      double mUkozijn = Math.Max(mUkozijn1, mUkozijn2);
      // Rounds half up to two decimals for positive values, e.g. 1.525 becomes Floor(153.0)/100 =
      // 1.53.
      mUkozijn = Math.Floor(100 * mUkozijn + 0.5) / 100;
      return mUkozijn;
    }

    /// <summary>
    /// Walks the climate-zone subgroups of the calculation zone, then their installation rooms,
    /// their installation constructions and the bouwdelen on those constructions. It returns the
    /// first tap-water system whose generator is a heat-pump boiler, or Guid.Empty when none is
    /// found.
    /// </summary>
    private Guid WarmtepompboilerAanwezig(Guid RekenzoneId)
    {
      DhBasisGuidLijst mRuimteGroepen = mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(RekenzoneId);
      for (int i = 0; i < mRuimteGroepen.Count; i++)
      {
        if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, mRuimteGroepen[i]))
        {
          DhBasisGuidLijst mRuimtes = mGebouwmodel.GeefRuimtegroepRuimtes(mRuimteGroepen[i]);
          for (int j = 0; j < mRuimtes.Count; j++)
          {
            if (GebouwModelDataExtractor.IsInstallatieRuimte(Gebouwmodel, mRuimtes[j]))
            {
              DhBasisGuidLijst mConstructies = mGebouwmodel.GeefRuimteConstructies(mRuimtes[j]);
              for (int k = 0; k < mConstructies.Count; k++)
              {
                if (GebouwModelDataExtractor.IsInstallatieConstructie(Gebouwmodel, mConstructies[k]))
                {
                  DhBasisGuidLijst mBouwdelen = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(mGebouwmodel, mConstructies[k], false);
                  for (int l = 0; l < mBouwdelen.Count; l++)
                  {
                    if (RegelgevingDataExtractor.IsTapwatersysteem(Gebouwmodel, mBouwdelen[l]))
                    {
                      // The generator comes from GeefOpwekker with its second argument true; a
                      // system without a generator (Guid.Empty) is skipped.
                      Guid mOpwekkerId = GeefOpwekker(mBouwdelen[l], true);
                      if (mOpwekkerId != Guid.Empty && RegelgevingDataExtractor.IsWarmtepompboiler(Gebouwmodel, mOpwekkerId))
                      {
                        return mBouwdelen[l];
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      return Guid.Empty;
    }

    /// <summary>
    /// Collects from mSystemen the distinct systems that include DeelobjectId, have a generator
    /// whose energy carrier equals Energiedrager, and have at least one part under Relatie.
    /// Tapwater and Koeling change how the generator is chosen.
    /// </summary>
    private DhBasisGuidLijst GeefSystemen(Guid DeelobjectId, EnergiedragerEnum Energiedrager, string Relatie, bool Tapwater = false, bool Koeling = false)
    {
      DhBasisGuidLijst mSystemenIds = new DhBasisGuidLijst();
      // Alle systemen verzamelen met het geëiste deelobject en een opwekker met de gevraagde energiedrager
      for (int i = 0; i < mSystemen.Count; i++)
      {
        // mEP2 is the carrier of the generator found by GeefOpwekker(..., true), or Leeg when
        // there is none; it is used below for booster heat pumps.
        if (Gebouwmodel.GeefInstantieDeelObjectIds(mSystemen[i]).Contains(DeelobjectId))
        {
          bool mWarmtePompBoosterZoveel = false;
          Guid mOpwekkerVerwarmingId = GeefOpwekker(mSystemen[i], true);
          EnergiedragerEnum mEP2 = EnergiedragerEnum.Leeg;
          if (mOpwekkerVerwarmingId != Guid.Empty)
          {
            mEP2 = BepaalEnergiedragerOpwekker(mOpwekkerVerwarmingId);
          }

          if (Tapwater) // Warmtepompen die geschikt zijn als boosterwarmtepomp kunnen zowel warmwater als verwarmen
          {
            // A booster heat pump found as the tap-water generator replaces the heating generator
            // and skips the fallback at 619.
            Guid mOpwekkerTapwater = GeefOpwekkerTapwater(mSystemen[i], false);
            if (RegelgevingDataExtractor.IsBoosterwarmtepomp(Gebouwmodel, mOpwekkerTapwater))
            {
              mOpwekkerVerwarmingId = mOpwekkerTapwater;
              mWarmtePompBoosterZoveel = true;
            }
          }

          // With no generator yet, the mode-specific lookup with its second argument true is
          // tried: tap water, cooling or heating.
          if (mOpwekkerVerwarmingId == Guid.Empty)
          {
            if (Tapwater)
            {
              mOpwekkerVerwarmingId = GeefOpwekkerTapwater(mSystemen[i], true);
            }
            else if (Koeling)
            {
              mOpwekkerVerwarmingId = GeefOpwekkerKoeling(mSystemen[i], true);
            }
            else
            {
              mOpwekkerVerwarmingId = GeefOpwekkerVerwarming(mSystemen[i], true);
            }
          }
          else
          {
            // When cooling is requested and the generator from GeefOpwekker(..., false) is a
            // booster heat pump, that pump is used and counts as electric (652).
            if (Koeling)
            {
              Guid mOpwekkerKoelingId = GeefOpwekker(mSystemen[i], false);
              if (RegelgevingDataExtractor.IsBoosterwarmtepomp(Gebouwmodel, mOpwekkerKoelingId))
              {
                mOpwekkerVerwarmingId = mOpwekkerKoelingId;
                mWarmtePompBoosterZoveel = true;
              }
            }
          }

          if (mOpwekkerVerwarmingId != Guid.Empty)
          {
            EnergiedragerEnum mEP1 = EnergiedragerEnum.Leeg;
            // When Leeg is requested, mEP1 stays Leeg and matches, so every system with a
            // generator passes the carrier test.
            if (Energiedrager != EnergiedragerEnum.Leeg)
            {
              // Carrier choice: a cooling booster is electric, a cooling generator uses its
              // cooling carrier, a tap-water booster takes the heating generator's carrier mEP2,
              // and anything else takes its own generator carrier.
              if (Koeling & mWarmtePompBoosterZoveel)
              {
                mEP1 = EnergiedragerEnum.Elektriciteit;
              }
              else
              {
                ModelOpbouw mModelopbouw = new ModelOpbouw(Gebouwmodel);
                if (mModelopbouw.IsOpwekkerKoeling(mOpwekkerVerwarmingId))
                {
                  mEP1 = BepaalEnergiedragerOpwekkerKoeling(mOpwekkerVerwarmingId);
                }
                else if (mWarmtePompBoosterZoveel)
                {
                  mEP1 = mEP2;
                }
                else
                {
                  mEP1 = BepaalEnergiedragerOpwekker(mOpwekkerVerwarmingId);
                }
              }
            }
            if (mEP1 == Energiedrager && HeeftRelatie(mSystemen[i], Relatie))
            {
              DhBasisGuidLijst mUsers = Gebouwmodel.GeefBouwdeelOnderdelen(mSystemen[i], Relatie);
              if (mUsers.Count > 0)
              {
                // Guards against adding a system twice within one call.
                if (!mSystemenIds.Contains(mSystemen[i]))
                {
                  mSystemenIds.Add(mSystemen[i]);
                }
              }
            }
          }
        }
      }
      return mSystemenIds;
    }

    private DhBasisGuidLijst GeefAlleVerwarmingssystemen(EnergiedragerEnum Energiedrager)
    {
      // Each GeefSystemen call removes its own duplicates, but the three results are joined as
      // they are: heating systems, then climate systems using the heating-output relation, then
      // KlimaVerwarming systems.
      DhBasisGuidLijst mSystemenIds = GeefSystemen(DeelObjectIds.Verwarmingssysteem, Energiedrager, cRelatieAfgifte);
      mSystemenIds.AddRange(GeefSystemen(DeelObjectIds.Klimaatsysteem, Energiedrager, cRelatieAfgifteVerwarming));
      mSystemenIds.AddRange(GeefSystemen(DeelObjectIds.KlimaVerwarming, Energiedrager, cRelatieAfgifte));
      return mSystemenIds;
    }
  }
}
