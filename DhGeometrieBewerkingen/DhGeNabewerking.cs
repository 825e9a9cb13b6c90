/*
 * Post-processes a product geometry into its output form. It builds one source geometry from
 * copies of an input geometry and an abstract fallback, then collects free directions (Vrijheden)
 * from Model3D, Model2D5 and each snede. It turns parameter values into fixations, adds a gate box
 * where none is placed, replaces models with definitions plus placements and optional CAD codes,
 * adds a Verzamelblad snede and sorts the snedes. The steps share a DhGeModellenInfo whose entry 0
 * belongs to Model3D, entry 1 to Model2D5 and entry i+2 to Snedes[i]. Callers set the inputs
 * through the write-only properties, call DoeHet and read DhgUit.
 */
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhGeometrie;
using System;
using System.Globalization;

namespace DhGeometrieBewerkingen
{
	public class DhGeNabewerking
  {
		/// <summary>
		/// Material id set on the lucht and gate offset placements built here, and returned by the
		/// static LuchtMateriaal property.
		/// </summary>
		private static Guid mLuchtMateriaal = new Guid("b16069a1-bb90-11d8-a5bc-00a0c9a4148f");

// private/protected attributen:
    DhGeGeometrie mDhgIn;
    /// <summary>
    /// Fallback geometry: BepaalBronGeometrie takes from it whichever of Model3D, Model2D5 and
    /// Snedes mDhgIn lacks, and merges its definitions into the source.
    /// </summary>
    DhGeGeometrie mDhgAbstract;
    /// <summary>
    /// Base CAD code. Empty means no codes are derived. DoeHet rejects 1 to 6 characters unless the
    /// value is "DUMMY" in any letter case. With 7 or more characters, Vul3DCadCodeAan and
    /// Vul2DCadCodeAan build per-model codes.
    /// </summary>
    string mCadCode;
    string mObjectNaam;
    /// <summary>
    /// When true (the default), DoeHet appends the Verzamelblad snede built by MaakVerzamelblad.
    /// </summary>
    bool mVerzamelbladMaken;
    /// <summary>
    /// When false, GeefFixeerInfo returns at once, so no parameter becomes a fixation or
    /// ToonWaarde; freedoms are still collected and placements still made.
    /// </summary>
    bool mFixeren;
		/// <summary>
		/// Result of the last successful DoeHet; null until then, and left as it was when DoeHet
		/// fails.
		/// </summary>
		DhGeGeometrie mDhgUit;

    /// <summary>
    /// Model definition code of the lucht definition from VoegLuchtToe; the gate definition's
    /// offset placement refers to it by this code.
    /// </summary>
    private const string mDeLucht = "0QL----2";
    private const string mStandaardLaag = "NLSfb 00";
    /// <summary>
    /// Layer of the gate definition's placement; the lucht placements use mStandaardLaag instead.
    /// </summary>
    private const string mStandaardLaagSubLaag = "NLSfb 00.Standaard";

////////////////////////////////////////////////////
#region "Constructor"
    public DhGeNabewerking()
    {
      this.mDhgIn = null;
      this.mDhgAbstract = null;
      this.mCadCode = "";
      this.mObjectNaam = "";
      this.mVerzamelbladMaken = true;
      this.mFixeren = true;
      this.mDhgUit = null;
    }
#endregion

////////////////////////////////////////////////////
#region "Properties"
		public DhGeGeometrie DhgIn
    {
      set { this.mDhgIn = value; }
    }

    public DhGeGeometrie DhgAbstract
		{
			set { this.mDhgAbstract = value; }
		}

    public string CadCode
    {
      set { this.mCadCode = value; }
    }

    public string ObjectNaam
    {
      set { this.mObjectNaam = value; }
    }

    public bool VerzamelbladMaken
    {
      set { this.mVerzamelbladMaken = value; }
    }

    public bool Fixeren
    {
      set { this.mFixeren = value; }
    }

		/// <summary>
		/// Output geometry; null before DoeHet has succeeded.
		/// </summary>
		public DhGeGeometrie DhgUit
		{
			get { return this.mDhgUit; }
		}

    public static Guid LuchtMateriaal
    {
      get { return mLuchtMateriaal; }
    }
  #endregion

    /// <summary>
    /// Returns the failure from BepaalBronGeometrie or a CadCode error without touching DhgUit;
    /// otherwise it works on the freshly built source, stores it in DhgUit and returns a plain
    /// success. The order matters. Freedoms must exist before GeefFixeerInfo attaches fixations to
    /// them. Both fixation steps fill ModellenInfo, which MaakPlaatsingen reads. The Verzamelblad
    /// is built from the placed snedes before SorteerSnedes moves it to the front.
    /// </summary>
    public DhResultaat DoeHet()
		{
			DhGeGeometrie DhgBron;
			DhResultaat DHRes = BepaalBronGeometrie(out DhgBron);
			if (!DHRes.Resultaat) return DHRes;

      // Codes of 1 to 6 characters fail unless they equal "DUMMY" in any letter case. An empty
      // code passes and later yields no CAD codes. Example: "ABC" fails, "dummy" passes, "ABCDEFG"
      // passes.
      if (mCadCode.Length >= 1 && mCadCode.Length <= 6 && mCadCode.ToUpper() != "DUMMY")
        return new DhResultaat("Illegale CadCode " + mCadCode);

			var ModellenInfo = new DhGeModellenInfo();
			var RichtingsInformatie = GeefVrijheidsRichtingen(DhgBron, ModellenInfo);

      GeefFixeerInfo(DhgBron, RichtingsInformatie);

      MaakGatIndienNodig(DhgBron);

      FixeerRichtingenIn3D(DhgBron, RichtingsInformatie, ModellenInfo);

      FixeerRichtingenIn2D(DhgBron, RichtingsInformatie, ModellenInfo);

		  MaakPlaatsingen(DhgBron, ModellenInfo);

		  if (mVerzamelbladMaken) MaakVerzamelblad(DhgBron, ModellenInfo);

			SorteerSnedes(DhgBron);

			// The parameters are replaced by an empty set only after GeefFixeerInfo has read the
			// extrusion values from them, so the output carries no parameters.
			DhgBron.Parameters = new DhGeParameters();

			BewerkObleroParametrischeDefinities(DhgBron);

			mDhgUit = DhgBron;

			return new DhResultaat();
		}

    ////////////////////////////////////////////////////
    #region "Geef bronInfo"
    DhResultaat BepaalBronGeometrie(out DhGeGeometrie Bron)
		{
      // Bron is always assigned a new geometry, even when a failure result is returned.
      Bron = new DhGeGeometrie();

      // At least one input is required. An input without snedes also needs the abstract geometry,
      // because the snedes and parameters are then taken from it.
      if (mDhgIn == null)
      {
        if (mDhgAbstract == null) return new DhResultaat("Zowel BronGeometrie als BronGeometrieFabrikant hebben geen waarde");
      }
      else if (mDhgIn.Snedes.Count == 0 && mDhgAbstract == null)
        return new DhResultaat("De BronGeometrieFabrikant heeft geen sneden en de BronGeometrie heeft geen waarde");

      // Definitions are copied from mDhgIn when it is set, with the abstract definitions merged
      // in; otherwise they come from the abstract geometry alone. Parameters follow the snedes:
      // they come from whichever geometry supplies them.
      if (mDhgIn == null)
      {
        Bron.Parameters = mDhgAbstract.Parameters;
        Bron.ModelDefinities.AddRange(mDhgAbstract.ModelDefinities.Copy() as DhGeModelDefinities);
        Bron.AfbeeldDefinities.AddRange(mDhgAbstract.AfbeeldDefinities.Copy() as DhGeDefinities);
      }
      else
      {
        if (mDhgIn.Snedes.Count == 0)
          Bron.Parameters = mDhgAbstract.Parameters;
        else
          Bron.Parameters = mDhgIn.Parameters;
        Bron.ModelDefinities.AddRange(mDhgIn.ModelDefinities.Copy() as DhGeModelDefinities);
        Bron.AfbeeldDefinities.AddRange(mDhgIn.AfbeeldDefinities.Copy() as DhGeDefinities);

        if (mDhgAbstract != null)
				{
					Bron.ModelDefinities.Merge(mDhgAbstract.ModelDefinities);
					Bron.AfbeeldDefinities.Merge(mDhgAbstract.AfbeeldDefinities);
        }
      }

      // Model3D and Model2D5 are each copied from mDhgIn unless it is null or that model is empty.
      // In that case the abstract copy is used and marked with info Abstract=TRUE. With neither
      // available, the new geometry keeps its own model.
      if (mDhgIn == null || mDhgIn.Model3D.Count == 0)
      {
        if (mDhgAbstract != null)
        {
          Bron.Model3D = mDhgAbstract.Model3D.Copy() as DhGe3DModel;
          Bron.Model3D.ZetInfo("Abstract", "TRUE");
        }
      }
      else
        Bron.Model3D = mDhgIn.Model3D.Copy() as DhGe3DModel;

      if (mDhgIn == null || mDhgIn.Model2D5.Count == 0)
      {
        if (mDhgAbstract != null)
        {
          Bron.Model2D5 = mDhgAbstract.Model2D5.Copy() as DhGe3DModel;
          Bron.Model2D5.ZetInfo("Abstract", "TRUE");
        }
      }
      else
        Bron.Model2D5 = mDhgIn.Model2D5.Copy() as DhGe3DModel;

      // Snedes come from mDhgIn only when it has at least one; otherwise every abstract snede is
      // copied and marked Abstract=TRUE. The check above guarantees mDhgAbstract is set in that
      // case.
      if (mDhgIn == null || mDhgIn.Snedes.Count == 0)
      {
        Bron.Snedes.AddRange(mDhgAbstract.Snedes.Copy() as DhGe2DModellen);
        for (int i = 0; i < mDhgAbstract.Snedes.Count; i++)
          Bron.Snedes[i].ZetInfo("Abstract", "TRUE");
      }
      else
        Bron.Snedes.AddRange(mDhgIn.Snedes.Copy() as DhGe2DModellen);


      // Every source snede gets mObjectNaam as ObjectOmschrijving info, also when the name is
      // empty.
      for (int i = 0; i < Bron.Snedes.Count; i++)
				Bron.Snedes[i].ZetInfo("ObjectOmschrijving", mObjectNaam);

			return new DhResultaat();
    }

    #endregion

    ////////////////////////////////////////////////////
    #region "Geef FixeerInfo"
    DhGeRichtingenInfo GeefVrijheidsRichtingen(DhGeGeometrie DhgBron, DhGeModellenInfo ModellenInfo)
		{
			// Appends one DhGeModelInfo per model to ModellenInfo, in the order Model3D, Model2D5,
			// then each snede; later steps index it by that layout. The returned set collects the
			// distinct freedom directions of all models. Each entry also receives a reference
			// point in EersteControlePunt, copying only coordinates whose absolute value exceeds
			// HoekTolerantie.
			DhGeRichtingenInfo Res = new DhGeRichtingenInfo();

			// Model3D
			DhGeRichtingen Vrijheden = DhgBron.Model3D.GeefVrijheidsRichtingen();

			DhGeModelInfo ModelInfo = new DhGeModelInfo(DhgBron.Model3D, Vrijheden);
			ModellenInfo.Add(ModelInfo);

			// Only the first DhGeControlePunt of the model is read, and only when the model has at
			// least one freedom; Found ends the loop after it.
			if (Vrijheden.Count > 0)
			{
				bool Found = false;
				for (int i = 0; i < DhgBron.Model3D.Count && !Found; i++)
				{
          if (DhgBron.Model3D[i] is DhGeControlePunt)
					{
						Found = true;
						DhGePunt ControlePunt = ((DhgBron.Model3D[i] as DhGeControlePunt).Punt as DhGePunt);
						for (int j = 0; j < 3; j++)
						{
							if (Math.Abs(ControlePunt[j]) > DhGeRichting.HoekTolerantie)
								ModelInfo.EersteControlePunt[j] = ControlePunt[j];
						}
					}
				}
			}

			// Model3D directions go into the empty result as they come. Model2D5 and snede
			// directions are added only when the indexer returns null for them.
			for (int i=0;i<Vrijheden.Count;i++)
				{
					DhGeRichtingInfo Item = new DhGeRichtingInfo(Vrijheden[i]);
					Res.Add(Item);
				}

			// Model2D5
			Vrijheden = DhgBron.Model2D5.GeefVrijheidsRichtingen();
			ModelInfo = new DhGeModelInfo(DhgBron.Model2D5, Vrijheden);
			ModellenInfo.Add(ModelInfo);

			if (Vrijheden.Count > 0)
			{
				bool Found = false;
				for (int i = 0; i < DhgBron.Model2D5.Count && !Found; i++)
				{
          if (DhgBron.Model2D5[i] is DhGeControlePunt)
					{
						Found = true;
						DhGePunt ControlePunt = ((DhgBron.Model2D5[i] as DhGeControlePunt).Punt as DhGePunt);
						for (int j = 0; j < 3; j++)
						{
							if (Math.Abs(ControlePunt[j]) > DhGeRichting.HoekTolerantie)
								ModelInfo.EersteControlePunt[j] = ControlePunt[j];
						}
					}
				}
			}

			for (int i=0;i<Vrijheden.Count;i++)
				if (Res[Vrijheden[i]] == null)
					{
						DhGeRichtingInfo Item = new DhGeRichtingInfo(Vrijheden[i]);
						Res.Add(Item);
					}

			// Snedes
			for (int i=0;i<DhgBron.Snedes.Count;i++)
			{
				Vrijheden = DhgBron.Snedes[i].GeefVrijheidsRichtingen();
				ModelInfo = new DhGeModelInfo(DhgBron.Snedes[i], Vrijheden);
				ModellenInfo.Add(ModelInfo);

				// A snede's reference point depends on its type. A
				// DhGe2DObleroParametrischeDefinitie uses its first control point, a line-like or
				// planar definition a fixed local point, and a DhGe2DSchaalbareDefinitie its
				// ControlePunt, each transformed to global coordinates. Snedes of other types keep
				// the EersteControlePunt the DhGeModelInfo started with.
				if (DhgBron.Snedes[i] is DhGe2DObleroParametrischeDefinitie)
				{
					DhGe2DObleroParametrischeDefinitie Def = DhgBron.Snedes[i] as DhGe2DObleroParametrischeDefinitie;
					DhGePunt ControlePunt = Def.ControlePunten[0];
					ControlePunt = Def.TransformeerNaarGlobaal(ControlePunt);

						for (int j = 0; j < 3; j++)
						{
							if (Math.Abs(ControlePunt[j]) > DhGeRichting.HoekTolerantie)
								ModelInfo.EersteControlePunt[j] = ControlePunt[j];
						}
				}
        else if (DhgBron.Snedes[i] is DhGe2DLijnvormigeDefinitie)
        {
          DhGePunt ControlePunt = new DhGePunt(1000, 0 , 0);
					ControlePunt = DhgBron.Snedes[i].TransformeerNaarGlobaal(ControlePunt);

					for (int j = 0; j < 3; j++)
					{
						if (Math.Abs(ControlePunt[j]) > DhGeRichting.HoekTolerantie)
							ModelInfo.EersteControlePunt[j] = ControlePunt[j];
					}
				}
				else if (DhgBron.Snedes[i] is DhGe2DVlakvormigeDefinitie)
				{
					DhGePunt ControlePunt = new DhGePunt(1000, 1000, 0);
					ControlePunt = DhgBron.Snedes[i].TransformeerNaarGlobaal(ControlePunt);

					for (int j = 0; j < 3; j++)
					{
						if (Math.Abs(ControlePunt[j]) > DhGeRichting.HoekTolerantie)
							ModelInfo.EersteControlePunt[j] = ControlePunt[j];
					}
				}
        else if (DhgBron.Snedes[i] is DhGe2DSchaalbareDefinitie)
        {
          DhGe2DSchaalbareDefinitie Def = DhgBron.Snedes[i] as DhGe2DSchaalbareDefinitie;
          DhGePunt ControlePunt = Def.ControlePunt;
          ControlePunt = Def.TransformeerNaarGlobaal(ControlePunt);

          for (int j = 0; j < 3; j++)
          {
            if (Math.Abs(ControlePunt[j]) > DhGeRichting.HoekTolerantie)
              ModelInfo.EersteControlePunt[j] = ControlePunt[j];
          }
        }

        for (int j = 0; j < Vrijheden.Count; j++)
					if (Res[Vrijheden[j]] == null)
						{
							DhGeRichtingInfo Item = new DhGeRichtingInfo(Vrijheden[j]);
							Res.Add(Item);
						}
			}

			return Res;
		}
    /// <summary>
    /// Parameter names default to ExtrusieX, ExtrusieY, ExtrusieZ and their "Tonen" variants, and
    /// info labels on the models can replace them. A double parameter beyond HoekTolerantie then
    /// fixes the matching global axis, or sets its ToonWaarde. The direction entry is created when
    /// no freedom had produced it.
    /// </summary>
    void GeefFixeerInfo(DhGeGeometrie DhgBron, DhGeRichtingenInfo RichtingsInformatie)
    {
      if (!mFixeren)
        return;

      // Labels are applied to Model3D, then Model2D5, then the snedes in order, so a later label
      // for the same axis replaces an earlier one.
      string XNaam = "ExtrusieX";
      string XToonNaam = "ExtrusieXTonen";
      string YNaam = "ExtrusieY";
      string YToonNaam = "ExtrusieYTonen";
      string ZNaam = "ExtrusieZ";
      string ZToonNaam = "ExtrusieZTonen";

      // Model3D
      VerwerkControlePuntLabel("ControlePunt1X", DhgBron.Model3D, DhGeRichting.XAs(), ref XNaam, ref YNaam, ref ZNaam);
      VerwerkControlePuntLabel("ControlePunt1Xtonen", DhgBron.Model3D, DhGeRichting.XAs(), ref XToonNaam, ref YToonNaam, ref ZToonNaam);
      VerwerkControlePuntLabel("ControlePunt1Y", DhgBron.Model3D, DhGeRichting.YAs(), ref XNaam, ref YNaam, ref ZNaam);
      VerwerkControlePuntLabel("ControlePunt1Ytonen", DhgBron.Model3D, DhGeRichting.YAs(), ref XToonNaam, ref YToonNaam, ref ZToonNaam);
      VerwerkControlePuntLabel("ControlePunt1Z", DhgBron.Model3D, DhGeRichting.ZAs(), ref XNaam, ref YNaam, ref ZNaam);
      VerwerkControlePuntLabel("ControlePunt1Ztonen", DhgBron.Model3D, DhGeRichting.ZAs(), ref XToonNaam, ref YToonNaam, ref ZToonNaam);

      // Model2D5
      VerwerkControlePuntLabel("ControlePunt1X", DhgBron.Model2D5, DhGeRichting.XAs(), ref XNaam, ref YNaam, ref ZNaam);
      VerwerkControlePuntLabel("ControlePunt1Xtonen", DhgBron.Model2D5, DhGeRichting.XAs(), ref XToonNaam, ref YToonNaam, ref ZToonNaam);
      VerwerkControlePuntLabel("ControlePunt1Y", DhgBron.Model2D5, DhGeRichting.YAs(), ref XNaam, ref YNaam, ref ZNaam);
      VerwerkControlePuntLabel("ControlePunt1Ytonen", DhgBron.Model2D5, DhGeRichting.YAs(), ref XToonNaam, ref YToonNaam, ref ZToonNaam);
      VerwerkControlePuntLabel("ControlePunt1Z", DhgBron.Model2D5, DhGeRichting.ZAs(), ref XNaam, ref YNaam, ref ZNaam);
      VerwerkControlePuntLabel("ControlePunt1Ztonen", DhgBron.Model2D5, DhGeRichting.ZAs(), ref XToonNaam, ref YToonNaam, ref ZToonNaam);

      // Snedes
      for (int i = 0; i < DhgBron.Snedes.Count; i++)
      {
        // For a snede the axis comes from its section plane. "ControlePunt1X" on a snede whose
        // plane X axis lies along global Y renames the Y parameter, and the plane normal stands
        // for Z.
        VerwerkControlePuntLabel("ControlePunt1X", DhgBron.Snedes[i], DhgBron.Snedes[i].SnedeVlak.XAs, ref XNaam, ref YNaam, ref ZNaam);
        VerwerkControlePuntLabel("ControlePunt1Xtonen", DhgBron.Snedes[i], DhgBron.Snedes[i].SnedeVlak.XAs, ref XToonNaam, ref YToonNaam, ref ZToonNaam);
        VerwerkControlePuntLabel("ControlePunt1Y", DhgBron.Snedes[i], DhgBron.Snedes[i].SnedeVlak.YAs, ref XNaam, ref YNaam, ref ZNaam);
        VerwerkControlePuntLabel("ControlePunt1Ytonen", DhgBron.Snedes[i], DhgBron.Snedes[i].SnedeVlak.YAs, ref XToonNaam, ref YToonNaam, ref ZToonNaam);
        VerwerkControlePuntLabel("ControlePunt1Z", DhgBron.Snedes[i], DhgBron.Snedes[i].SnedeVlak.Normaal, ref XNaam, ref YNaam, ref ZNaam);
        VerwerkControlePuntLabel("ControlePunt1Ztonen", DhgBron.Snedes[i], DhgBron.Snedes[i].SnedeVlak.Normaal, ref XToonNaam, ref YToonNaam, ref ZToonNaam);
      }

      // Algemeen
      DhGeParameter ParamX = DhgBron.Parameters[XNaam];
      // Missing parameters, non-double values and values within HoekTolerantie of zero are
      // ignored. Example: ExtrusieX = 2400.0 calls ZetFixatie(2400) on the X entry; ExtrusieX = 0
      // leaves X free.
      if (ParamX != null && ParamX.WaardeType == eItemWaardeType.DhDouble)
      {
        double XWaarde = (double)ParamX.Waarde;
        if (Math.Abs(XWaarde) > DhGeRichting.HoekTolerantie)
        {
          DhGeRichtingInfo RichtingsInfo = RichtingsInformatie[DhGeRichting.XAs()];
          if (RichtingsInfo == null)
          {
            RichtingsInfo = new DhGeRichtingInfo(DhGeRichting.XAs());
            RichtingsInformatie.Add(RichtingsInfo);
          }
          RichtingsInfo.ZetFixatie(XWaarde);
        }
      }
      // The "Tonen" parameter sets only ToonWaarde, with no fixation; WijzigFixeerXYZInfo uses it
      // just for directions that are not fixed.
      DhGeParameter ParamXT = DhgBron.Parameters[XToonNaam];
      if (ParamXT != null && ParamXT.WaardeType == eItemWaardeType.DhDouble)
      {
        double ToonWaarde = (double)ParamXT.Waarde;
        if (Math.Abs(ToonWaarde) > DhGeRichting.HoekTolerantie)
        {
          DhGeRichtingInfo RichtingsInfo = RichtingsInformatie[DhGeRichting.XAs()];
          if (RichtingsInfo == null)
          {
            RichtingsInfo = new DhGeRichtingInfo(DhGeRichting.XAs());
            RichtingsInformatie.Add(RichtingsInfo);
          }
          RichtingsInfo.ToonWaarde = ToonWaarde;
        }
      }

      DhGeParameter ParamY = DhgBron.Parameters[YNaam];
      if (ParamY != null && ParamY.WaardeType == eItemWaardeType.DhDouble)
      {
        double YWaarde = (double)ParamY.Waarde;
        if (Math.Abs(YWaarde) > DhGeRichting.HoekTolerantie)
        {
          DhGeRichtingInfo RichtingsInfo = RichtingsInformatie[DhGeRichting.YAs()];
          if (RichtingsInfo == null)
          {
            RichtingsInfo = new DhGeRichtingInfo(DhGeRichting.YAs());
            RichtingsInformatie.Add(RichtingsInfo);
          }
          RichtingsInfo.ZetFixatie(YWaarde);
        }
      }
      DhGeParameter ParamYT = DhgBron.Parameters[YToonNaam];
      if (ParamYT != null && ParamYT.WaardeType == eItemWaardeType.DhDouble)
      {
        double ToonWaarde = (double)ParamYT.Waarde;
        if (Math.Abs(ToonWaarde) > DhGeRichting.HoekTolerantie)
        {
          DhGeRichtingInfo RichtingsInfo = RichtingsInformatie[DhGeRichting.YAs()];
          if (RichtingsInfo == null)
          {
            RichtingsInfo = new DhGeRichtingInfo(DhGeRichting.YAs());
            RichtingsInformatie.Add(RichtingsInfo);
          }
          RichtingsInfo.ToonWaarde = ToonWaarde;
        }
      }

      DhGeParameter ParamZ = DhgBron.Parameters[ZNaam];
      if (ParamZ != null && ParamZ.WaardeType == eItemWaardeType.DhDouble)
      {
        double ZWaarde = (double)ParamZ.Waarde;
        if (Math.Abs(ZWaarde) > DhGeRichting.HoekTolerantie)
        {
          DhGeRichtingInfo RichtingsInfo = RichtingsInformatie[DhGeRichting.ZAs()];
          if (RichtingsInfo == null)
          {
            RichtingsInfo = new DhGeRichtingInfo(DhGeRichting.ZAs());
            RichtingsInformatie.Add(RichtingsInfo);
          }
          RichtingsInfo.ZetFixatie(ZWaarde);
        }
      }
      DhGeParameter ParamZT = DhgBron.Parameters[ZToonNaam];
      if (ParamZT != null && ParamZT.WaardeType == eItemWaardeType.DhDouble)
      {
        double ToonWaarde = (double)ParamZT.Waarde;
        if (Math.Abs(ToonWaarde) > DhGeRichting.HoekTolerantie)
        {
          DhGeRichtingInfo RichtingsInfo = RichtingsInformatie[DhGeRichting.ZAs()];
          if (RichtingsInfo == null)
          {
            RichtingsInfo = new DhGeRichtingInfo(DhGeRichting.ZAs());
            RichtingsInformatie.Add(RichtingsInfo);
          }
          RichtingsInfo.ToonWaarde = ToonWaarde;
        }
      }

    }


    /// <summary>
    /// Reads the label from the model's info. A non-empty value replaces the parameter name of the
    /// first global axis XYOfZAs is parallel to, checked in X, Y, Z order. An empty label, or an
    /// axis parallel to none of the three, leaves all names as they are.
    /// </summary>
    void VerwerkControlePuntLabel(string ControlePuntLabel, DhGeElementen Model, DhGeRichting XYOfZAs, ref string NaamX, ref string NaamY, ref string NaamZ)
    {
      string Naam = Model.GeefInfo(ControlePuntLabel);

      if (Naam != "")
      {
        if (XYOfZAs.IsParallel(DhGeRichting.XAs()))
        {
          NaamX = Naam;
          return;
        }
        if (XYOfZAs.IsParallel(DhGeRichting.YAs()))
        {
          NaamY = Naam;
          return;
        }
        if (XYOfZAs.IsParallel(DhGeRichting.ZAs()))
        {
          NaamZ = Naam;
          return;
        }
      }
    }

    #endregion

    ////////////////////////////////////////////////////
    #region "Gat"
    void MaakGatIndienNodig(DhGeGeometrie DhgBron)
    {
      // The gate is drawn only when there is no gate definition, or when no placement in Model3D,
      // Model2D5 or any snede uses its code; one existing placement anywhere suppresses it.
      bool GatTekenen = DhgBron.ModelDefinities[DhGeCadCode.GatDefinitieCode] == null;

      if (!GatTekenen)
      {
        GatTekenen = DhgBron.Model3D.GeefModelPlaatsingenMetCode(DhGeCadCode.GatDefinitieCode).Count == 0;
        if (GatTekenen) GatTekenen = DhgBron.Model2D5.GeefModelPlaatsingenMetCode(DhGeCadCode.GatDefinitieCode).Count == 0;
        // The loop stops at the first snede that already places the gate.
        for (int i = 0; i < DhgBron.Snedes.Count && GatTekenen != false; i++)
          GatTekenen = DhgBron.Snedes[i].GeefModelPlaatsingenMetCode(DhGeCadCode.GatDefinitieCode).Count == 0;
      }

      DhGeBoundingBox GlobaalGatBB = null;

      if (GatTekenen)
        GlobaalGatBB = GeefGlobaleInvoegBox(DhgBron);

      if (GlobaalGatBB != null)
      {
        // A box that is flat along an axis is widened there to the extent of the whole geometry;
        // when that is flat too, fixed fallback ranges are used. Example: insertion points with no
        // Z extent and a geometry depth of 0 to 300 give the gate Z from 0 to 300.
        if (GlobaalGatBB.Lengte < DhGePunt.PuntTolerantie || GlobaalGatBB.Hoogte < DhGePunt.PuntTolerantie || GlobaalGatBB.Diepte < DhGePunt.PuntTolerantie)
				{
          DhGeBoundingBox GeometrieBB = DhgBron.GeefBoundingBox(false, false, false, new DhGeSchaalSet(true));
          DhGePunt LinksOnderVoor = GlobaalGatBB.LinksOnderVoor;
          DhGePunt RechtsBovenAchter = GlobaalGatBB.RechtsBovenAchter;
					if (GlobaalGatBB.Lengte < DhGePunt.PuntTolerantie)
					{
						if (GeometrieBB.Lengte >= DhGePunt.PuntTolerantie)
						{
							LinksOnderVoor.x = GeometrieBB.XMin;
							RechtsBovenAchter.x = GeometrieBB.XMax;
						}
						else
						{
							LinksOnderVoor.x = 0;
							RechtsBovenAchter.x = 1;
						}
					}
					if (GlobaalGatBB.Hoogte < DhGePunt.PuntTolerantie)
          {
						if (GeometrieBB.Hoogte >= DhGePunt.PuntTolerantie)
						{
							LinksOnderVoor.y = GeometrieBB.YMin;
							RechtsBovenAchter.y = GeometrieBB.YMax;
						}
						else
						{
							LinksOnderVoor.y = -0.05;
							RechtsBovenAchter.y = 0.05;
						}
					}
					if (GlobaalGatBB.Diepte < DhGePunt.PuntTolerantie)
          {
						if (GeometrieBB.Diepte >= DhGePunt.PuntTolerantie)
						{
							LinksOnderVoor.z = GeometrieBB.ZMin;
							RechtsBovenAchter.z = GeometrieBB.ZMax;
						}
						else
						{
							LinksOnderVoor.z = 0;
							RechtsBovenAchter.z = 1;
						}
					}
          // Uniting the adjusted corners into the box extends it over the widened ranges before
          // AddGate reads its sizes.
          GlobaalGatBB.Verenig(LinksOnderVoor);
          GlobaalGatBB.Verenig(RechtsBovenAchter);
        }


				AddGate(DhgBron, GlobaalGatBB);

      }

    }


    /// <summary>
    /// Bounds all DhGeInvoegPunt elements of the source in global coordinates, or returns null when
    /// none count. Points of Model3D and Model2D5 count on all three axes. A snede's points are
    /// first transformed to global and then count only on the axes its plane normal is not parallel
    /// to.
    /// </summary>
    DhGeBoundingBox GeefGlobaleInvoegBox(DhGeGeometrie DhgBron)
    {
      DhGePunten GlobalePunten = new DhGePunten();

      // Model3D
      for (int i = 0; i < DhgBron.Model3D.Count; i++)
        if (DhgBron.Model3D[i] is DhGeInvoegPunt)
          GlobalePunten.Add((DhgBron.Model3D[i] as DhGeInvoegPunt).Punt);

      // Model2D5
      for (int i = 0; i < DhgBron.Model2D5.Count; i++)
        if (DhgBron.Model2D5[i] is DhGeInvoegPunt)
          GlobalePunten.Add((DhgBron.Model2D5[i] as DhGeInvoegPunt).Punt);

      // Infinite start values mark an axis no point has reached yet; the first point sets both its
      // minimum and its maximum.
      double XMin = double.PositiveInfinity;
      double XMax = double.NegativeInfinity;
      double YMin = double.PositiveInfinity;
      double YMax = double.NegativeInfinity;
      double ZMin = double.PositiveInfinity;
      double ZMax = double.NegativeInfinity;

      if (GlobalePunten.Count > 0)
			{
				DhGeBoundingBox Box = new DhGeBoundingBox(GlobalePunten);
				XMin = Box.XMin;
				XMax = Box.XMax;
				YMin = Box.YMin;
				YMax = Box.YMax;
				ZMin = Box.ZMin;
				ZMax = Box.ZMax;
			}

      // Snedes
      for (int i = 0; i < DhgBron.Snedes.Count; i++)
        for (int j = 0; j < DhgBron.Snedes[i].Count; j++)
          if (DhgBron.Snedes[i][j] is DhGeInvoegPunt)
          {
            DhGePunt RelatiefPunt = (DhgBron.Snedes[i][j] as DhGeInvoegPunt).Punt;
            DhGePunt AbsoluutPunt = DhgBron.Snedes[i].TransformeerNaarGlobaal(RelatiefPunt);

            // Example: a snede whose normal is parallel to Z, with a point at global (500, 300,
            // 0), widens only the X and Y ranges.
            if (!DhgBron.Snedes[i].SnedeVlak.Normaal.IsParallel(DhGeRichting.XAs()))
            {
              if (AbsoluutPunt.x < XMin) XMin = AbsoluutPunt.x;
              if (AbsoluutPunt.x > XMax) XMax = AbsoluutPunt.x;
            }
            if (!DhgBron.Snedes[i].SnedeVlak.Normaal.IsParallel(DhGeRichting.YAs()))
            {
              if (AbsoluutPunt.y < YMin) YMin = AbsoluutPunt.y;
              if (AbsoluutPunt.y > YMax) YMax = AbsoluutPunt.y;
            }
            if (!DhgBron.Snedes[i].SnedeVlak.Normaal.IsParallel(DhGeRichting.ZAs()))
            {
              if (AbsoluutPunt.z < ZMin) ZMin = AbsoluutPunt.z;
              if (AbsoluutPunt.z > ZMax) ZMax = AbsoluutPunt.z;
            }
          }

      // Null only when no axis got a point. An axis without points becomes 0..0, which
      // MaakGatIndienNodig then treats as flat and widens.
      if (XMin > XMax && YMin > YMax && ZMin > ZMax)
        return null;

      if (double.IsPositiveInfinity(XMin)) { XMin = 0; XMax = 0; }
      if (double.IsPositiveInfinity(YMin)) { YMin = 0; YMax = 0; }
      if (double.IsPositiveInfinity(ZMin)) { ZMin = 0; ZMax = 0; }

      return new DhGeBoundingBox(XMin, XMax, YMin, YMax, ZMin, ZMax);
    }

    /// <summary>
    /// Adds the lucht definition and the gate definition, each only when no definition with its
    /// code exists, so a second call adds nothing. The gate definition is a planar definition with
    /// one offset placement. That placement refers to the lucht definition by code, shows in 2D,
    /// 2D5 and 3D, uses the lucht material and has an empty style id.
    /// </summary>
    public static void MaakGatDefinitieWeergaves(DhGeGeometrie DhgBron)
    {
			if (DhgBron.ModelDefinities[mDeLucht] == null)
        VoegLuchtToe(DhgBron);

			if (DhgBron.ModelDefinities[DhGeCadCode.GatDefinitieCode] == null)
      {
        DhGe2DVlakvormigeDefinitie GatModelDefinitie = new DhGe2DVlakvormigeDefinitie(DhGeCadCode.GatDefinitieCode);
        DhGe2DOffsetPlaatsing Plaats = new DhGe2DOffsetPlaatsing();
				Plaats.Code = mDeLucht;
				Plaats.VanOffset = 0.0;
				Plaats.TotOffset = 1000;
				Plaats.OnderdrukRand = false;
				Plaats.SchaalSet = new DhGeSchaalSet(true);
				Plaats.Laag = new DhGeLaag(mStandaardLaagSubLaag);
				Plaats.AfbeeldenIn2D = true;
				Plaats.AfbeeldenIn2D5 = true;
				Plaats.AfbeeldenIn3D = true;
				Plaats.MateriaalOverschrijven = false;
				Plaats.MateriaalId = new DhGeObjectId(mLuchtMateriaal);
				Plaats.StijlDefObjectId = Guid.Empty;
				Plaats.AfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
				Plaats.HoogteInfo = new DhGeHoogteInfo(0.0);
				GatModelDefinitie.Add(Plaats);
				DhgBron.ModelDefinities.Add(GatModelDefinitie);
			}
    }

	  /// <summary>
	  /// The gate is a rectangle of the box's length by height, moved to (XMin, YMin) and given the
	  /// depth as height from ZMin; it goes into Model3D, and a copy into Model2D5. Snedes of type
	  /// SnedeNaarOnder and BovenAanzicht get copies of it when present. SnedeNaarAchter and
	  /// VoorAanzicht get a length-by-depth rectangle at (XMin, ZMin), with height from YMin over
	  /// minus the box height.
	  /// </summary>
	  public static void AddGate(DhGeGeometrie DhgBron, DhGeBoundingBox BBGat)
		{
			MaakGatDefinitieWeergaves(DhgBron);

			DhGePunten GatHoekPunten2D = new DhGePunten();
			GatHoekPunten2D.Add(new DhGePunt(0, 0, 0));
			GatHoekPunten2D.Add(new DhGePunt(BBGat.Lengte, 0, 0));
			GatHoekPunten2D.Add(new DhGePunt(BBGat.Lengte, BBGat.Hoogte, 0));
			GatHoekPunten2D.Add(new DhGePunt(0, BBGat.Hoogte, 0));
			DhGePolygoon GatPolygoon2D = new DhGePolygoon(GatHoekPunten2D);
			GatPolygoon2D.Sluit();
			DhGeOppervlak GatOpp2D = new DhGeOppervlak(new DhGeBasisVlakPlat(), GatPolygoon2D);
			DhGe2DVlakvormigePlaatsing Plaats2D = new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, GatOpp2D, new DhGeSchaalSet(true));
			DhGeTransformatie Transf2D = new DhGeTransformatie();
			// Example: a box from (100, 0, 0) to (1100, 50, 2400) gives a 1000 by 50 rectangle
			// moved to (100, 0), with height info from 0 over 2400.
			Transf2D.Verplaats(new DhGePunt(BBGat.XMin, BBGat.YMin, 0));
			Plaats2D.Transformeer(Transf2D);
			Plaats2D.HoogteInfo = new DhGeHoogteInfo(BBGat.ZMin, BBGat.Diepte);
			DhgBron.Model3D.Add(Plaats2D);
			DhGe2DVlakvormigePlaatsing Plaats2D5 = Plaats2D.Copy() as DhGe2DVlakvormigePlaatsing;
			DhgBron.Model2D5.Add(Plaats2D5);
      // Snede naar onder
      DhGe2DModel Model = DhgBron.Snedes[SnedeType.SnedeNaarOnder];
      // A snede type the source lacks is skipped.
      if (Model != null)
      {
        DhGe2DVlakvormigePlaatsing PlaatsSnede = Plaats2D.Copy() as DhGe2DVlakvormigePlaatsing;
        Model.Add(PlaatsSnede);
      }

			// Bovenaanzicht
			Model = DhgBron.Snedes[SnedeType.BovenAanzicht];
			if (Model != null)
			{
				DhGe2DVlakvormigePlaatsing PlaatsSnedeBoven = Plaats2D.Copy() as DhGe2DVlakvormigePlaatsing;
				Model.Add(PlaatsSnedeBoven);
			}

			// Snede naar achter
			Model = DhgBron.Snedes[SnedeType.SnedeNaarAchter];
			if (Model != null)
			{
				DhGePunten GatHoekPunten3D = new DhGePunten();
				GatHoekPunten3D.Add(new DhGePunt(0, 0, 0));
				GatHoekPunten3D.Add(new DhGePunt(BBGat.Lengte, 0, 0));
				GatHoekPunten3D.Add(new DhGePunt(BBGat.Lengte, BBGat.Diepte, 0));
				GatHoekPunten3D.Add(new DhGePunt(0, BBGat.Diepte, 0));
				GatPolygoon2D = new DhGePolygoon(GatHoekPunten3D);
				GatPolygoon2D.Sluit();
				GatOpp2D = new DhGeOppervlak(new DhGeBasisVlakPlat(), GatPolygoon2D);
				DhGe2DVlakvormigePlaatsing PlaatsSnede = new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, GatOpp2D, new DhGeSchaalSet(true));
				Transf2D = new DhGeTransformatie();
				// With the example box this rectangle is 1000 by 2400, moved to (100, 0), with
				// height info from 0 over -50.
				Transf2D.Verplaats(new DhGePunt(BBGat.XMin, BBGat.ZMin, 0));
				PlaatsSnede.Transformeer(Transf2D);
				PlaatsSnede.HoogteInfo = new DhGeHoogteInfo(BBGat.YMin, -BBGat.Hoogte);
				Model.Add(PlaatsSnede);
			}

			// Vooraanzicht
			Model = DhgBron.Snedes[SnedeType.VoorAanzicht];
			if (Model != null)
			{
				DhGePunten GatHoekPunten3D = new DhGePunten();
				GatHoekPunten3D.Add(new DhGePunt(0, 0, 0));
				GatHoekPunten3D.Add(new DhGePunt(BBGat.Lengte, 0, 0));
				GatHoekPunten3D.Add(new DhGePunt(BBGat.Lengte, BBGat.Diepte, 0));
				GatHoekPunten3D.Add(new DhGePunt(0, BBGat.Diepte, 0));
				GatPolygoon2D = new DhGePolygoon(GatHoekPunten3D);
				GatPolygoon2D.Sluit();
				GatOpp2D = new DhGeOppervlak(new DhGeBasisVlakPlat(), GatPolygoon2D);
				DhGe2DVlakvormigePlaatsing PlaatsSnede = new DhGe2DVlakvormigePlaatsing(DhGeCadCode.GatDefinitieCode, GatOpp2D, new DhGeSchaalSet(true));
				Transf2D = new DhGeTransformatie();
				Transf2D.Verplaats(new DhGePunt(BBGat.XMin, BBGat.ZMin, 0));
				PlaatsSnede.Transformeer(Transf2D);
				PlaatsSnede.HoogteInfo = new DhGeHoogteInfo(BBGat.YMin, -BBGat.Hoogte);
				Model.Add(PlaatsSnede);
			}
		}

		////////////////////////////////////////////////////
    static void VoegLuchtToe(DhGeGeometrie DhgBron)
    {
			// Adds an afbeeldstijl named "lucht" with one default DhGeTekenStijlDefinitie. It also
			// adds the model definition under mDeLucht, which holds two offset placements over the
			// offset range 0 to 1000. Both placements use the standard layer, the lucht material
			// and this style. The first shows in 2D5 and 3D with its edge suppressed.
			DhGeDefinities Stijlen = new DhGeDefinities();
			Stijlen.Add(new DhGeTekenStijlDefinitie());

			DhGeAfbeeldstijlDefinitie AfbeeldDefinitieLucht = new DhGeAfbeeldstijlDefinitie("lucht", Stijlen);

			DhgBron.AfbeeldDefinities.Add(AfbeeldDefinitieLucht);

			DhGe2DVlakvormigeDefinitie LuchtModelDefinitie = new DhGe2DVlakvormigeDefinitie(mDeLucht);
			DhGe2DOffsetPlaatsing Plaats = new DhGe2DOffsetPlaatsing();
			Plaats.VanOffset = 0.0;
			Plaats.TotOffset = 1000;
			Plaats.OnderdrukRand = true;
			Plaats.SchaalSet = new DhGeSchaalSet(true);
			Plaats.Laag = new DhGeLaag(mStandaardLaag);
			Plaats.AfbeeldenIn2D = false;
			Plaats.AfbeeldenIn2D5 = true;
			Plaats.AfbeeldenIn3D = true;
			Plaats.MateriaalOverschrijven = false;
			Plaats.MateriaalId = new DhGeObjectId(mLuchtMateriaal);
			Plaats.StijlDefObjectId = AfbeeldDefinitieLucht.ObjectId;
			Plaats.AfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
			Plaats.HoogteInfo = new DhGeHoogteInfo(0.0);
			LuchtModelDefinitie.Add(Plaats);

			// The second placement shows only in 2D and draws its edge, so each view gets exactly
			// one of the two.
			Plaats = new DhGe2DOffsetPlaatsing();
			Plaats.VanOffset = 0.0;
			Plaats.TotOffset = 1000;
			Plaats.OnderdrukRand = false;
			Plaats.SchaalSet = new DhGeSchaalSet(true);
			Plaats.Laag = new DhGeLaag(mStandaardLaag);
			Plaats.AfbeeldenIn2D = true;
			Plaats.AfbeeldenIn2D5 = false;
			Plaats.AfbeeldenIn3D = false;
			Plaats.MateriaalOverschrijven = false;
			Plaats.MateriaalId = new DhGeObjectId(mLuchtMateriaal);
			Plaats.StijlDefObjectId = AfbeeldDefinitieLucht.ObjectId;
			Plaats.AfbeeldInfo.Kijkwijze = KijkwijzeType.Snede;
			Plaats.HoogteInfo = new DhGeHoogteInfo(0.0);
			LuchtModelDefinitie.Add(Plaats);

			DhgBron.ModelDefinities.Add(LuchtModelDefinitie);
    }




    /// <summary>
    /// Where an entry has no placement, its Elementen, if any, replace the model's contents. Where
    /// it has one, the placement is expanded into the model when no code is derived. With a code,
    /// the definition is registered under that code and the model keeps only the placement. The
    /// display point then moves from the definition to the model and is cleared on the definition.
    /// </summary>
    void MaakPlaatsingen(DhGeGeometrie DhgBron, DhGeModellenInfo ModellenInfo)
		{
			// Model3D
			DhGeModelInfo ModelInfo = ModellenInfo[0];
      string S = Vul3DCadCodeAan(mCadCode, DhGe3DModelType.ModelType3D);
			if (ModelInfo.Plaatsing == null)
			{
				if (ModelInfo.Elementen != null)
				{
					DhgBron.Model3D.Clear();
					DhgBron.Model3D.AddRange(ModelInfo.Elementen);
				}
			}
			else
			{
        IDhGeModelDefinitie ModelDefinitie = ModelInfo.Elementen as IDhGeModelDefinitie;

				DhGePunt AfbeeldPunt = ModelDefinitie.Elementen.GeefAfbeeldPunt();

				// Without a code, the definition is placed into an element-free copy of Model3D,
				// which replaces the model; ModelDefinities gets nothing.
				if (S == "")
        {
          DhGe3DModel Model = DhgBron.Model3D.CopyElementloos() as DhGe3DModel;
          ModelDefinitie.PlaatsAfhankelijkeElementen(ModelInfo.Plaatsing, Model, new DhGeObjectId(System.Guid.Empty), true, null);
					Model.ZetAfbeeldPunt(AfbeeldPunt);
					DhgBron.Model3D = Model;
				}
        else
        {
					// When a definition with this code already exists it is kept and the new one
					// is not added, yet the placement still takes the code.
					ModelDefinitie.Code = S;
					ModelInfo.Plaatsing.Code = S;
					if (DhgBron.ModelDefinities[S] == null)
        	  DhgBron.ModelDefinities.Add(ModelDefinitie);
					DhgBron.Model3D.Clear();
					DhgBron.Model3D.Add(ModelInfo.Plaatsing);
					DhgBron.Model3D.ZetAfbeeldPunt(AfbeeldPunt);
					ModelDefinitie.Elementen.ZetAfbeeldPunt(null);

				}
			}

      // Model2D5
			ModelInfo = ModellenInfo[1];
      S = Vul3DCadCodeAan(mCadCode, DhGe3DModelType.ModelType2D5);
			if (ModelInfo.Plaatsing == null)
			{
				if (ModelInfo.Elementen != null)
				{
					DhgBron.Model2D5.Clear();
					DhgBron.Model2D5.AddRange(ModelInfo.Elementen);
				}
			}
			else
			{
        IDhGeModelDefinitie ModelDefinitie = ModelInfo.Elementen as IDhGeModelDefinitie;

				DhGePunt AfbeeldPunt = ModelDefinitie.Elementen.GeefAfbeeldPunt();

				if (S == "")
        {
          DhGe3DModel Model = DhgBron.Model2D5.CopyElementloos() as DhGe3DModel;
          ModelDefinitie.PlaatsAfhankelijkeElementen(ModelInfo.Plaatsing, Model, new DhGeObjectId(System.Guid.Empty), true, null);
					Model.ZetAfbeeldPunt(AfbeeldPunt);
					DhgBron.Model2D5 = Model;
				}
        else
        {
					ModelDefinitie.Code = S;
					ModelInfo.Plaatsing.Code = S;
					if (DhgBron.ModelDefinities[S] == null)
        	  DhgBron.ModelDefinities.Add(ModelDefinitie);
					DhgBron.Model2D5.Clear();
					DhgBron.Model2D5.Add(ModelInfo.Plaatsing);
					DhgBron.Model2D5.ZetAfbeeldPunt(AfbeeldPunt);
					ModelDefinitie.Elementen.ZetAfbeeldPunt(null);
				}
			}

      // Snedes
      int DorsnedenUitgevuld = 0;

      for (int i = 0; i < DhgBron.Snedes.Count; i++)
      {
        // Snedes whose info CoderingIsGeregeld is "True" are left as they are: no placement, no
        // code.
        if (DhgBron.Snedes[i].GeefInfo("CoderingIsGeregeld") == "True")
          continue;

        string InfoCadCode = DhgBron.Snedes[i].GeefInfo("CadCode");

        ModelInfo = ModellenInfo[i + 2];
				S = InfoCadCode;

        // A CadCode info on the snede wins over a derived code and is then cleared. Only without
        // it is a code derived, which can advance the counter for unknown snede names.
        if (S == "")
          S = Vul2DCadCodeAan(mCadCode, DhgBron.Snedes[i].SnedeNaam, ref DorsnedenUitgevuld);
        else
          DhgBron.Snedes[i].ZetInfo("CadCode", "");

        if (ModelInfo.Plaatsing == null)
        {
          if (ModelInfo.Elementen != null)
            DhgBron.Snedes[i] = ModelInfo.Elementen as DhGe2DModel;
        }
        else
        {
          IDhGeModelDefinitie ModelDefinitie = ModelInfo.Elementen as IDhGeModelDefinitie;

          DhGe2DModel Model = ModelDefinitie.Elementen.CopyElementloos() as DhGe2DModel;
          DhGePunt AfbeeldPunt = ModelDefinitie.Elementen.GeefAfbeeldPunt();

          if (S == "")
          {
            ModelDefinitie.PlaatsAfhankelijkeElementen(ModelInfo.Plaatsing, Model, new DhGeObjectId(System.Guid.Empty), true, null);
						Model.ZetAfbeeldPunt(AfbeeldPunt);
						DhgBron.Snedes[i] = Model;
          }
					else
					{
						Model.Clear();
						DhgBron.Snedes[i] = Model;
						ModelDefinitie.Code = S;
						ModelInfo.Plaatsing.Code = S;
						if (DhgBron.ModelDefinities[S] == null)
							DhgBron.ModelDefinities.Add(ModelDefinitie);
						Model.Add(ModelInfo.Plaatsing);
						Model.ZetAfbeeldPunt(AfbeeldPunt);
						ModelDefinitie.Elementen.ZetAfbeeldPunt(null);
					}
        }
      }
    }

    /// <summary>
    /// Inserts a one-letter model marker, "Z" for ModelType3D and "z" otherwise, into the base
    /// code. Codes shorter than 7 give "". A 7-character code gets the marker appended; a longer
    /// one gets it after the first character. Example: "ABCDEFG" gives "ABCDEFGZ"; "ABCDEFGH" gives
    /// "AZBCDEFGH".
    /// </summary>
    String Vul3DCadCodeAan(string BasisCode, DhGe3DModelType ModelType3D)
    {
			string Extra = "z";
      if (ModelType3D == DhGe3DModelType.ModelType3D) Extra = "Z";

      if (BasisCode.Length < 7) return "";

			if (BasisCode.Length == 7) return BasisCode + Extra;

			return BasisCode.Substring(0, 1) + Extra + BasisCode.Substring(1);
    }

		/// <summary>
		/// Inserts a projection-type code, chosen from the lower-cased snede name, into the base
		/// code, the same way Vul3DCadCodeAan inserts its marker. Names matched by no case draw a
		/// numbered OnbekendeSnede code from VolgNummer. That counter is shared by all snedes of
		/// one MaakPlaatsingen run.
		/// </summary>
		string Vul2DCadCodeAan(string BasisCode, string SnedeNaam, ref int VolgNummer)
		{
			if (BasisCode.Length < 7) return "";

			string Extra = "";

			// Base codes starting with '<' or '>' use the GeefProjectieTypeCode overload with
			// true. There is no "symbool" case here, so a symbool snede falls through to the
			// unknown numbering.
			if (BasisCode[0] == '<' || BasisCode[0] == '>')
			{
				switch (SnedeNaam.ToLower())
				{
					case "vooraanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.VoorAanzicht, true); break;
					case "linkeraanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.LinkerAanzicht, true); break;
					case "rechteraanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.RechterAanzicht, true); break;
					case "achteraanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.AchterAanzicht, true); break;
					case "bovenaanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.BovenAanzicht, true); break;
					case "onderaanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.OnderAanzicht, true); break;

					case "snede naar onder": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarOnder, true); break;
					case "snede naar links": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarLinks, true); break;
					case "snede naar rechts": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarRechts, true); break;
					case "snede naar achter": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarAchter, true); break;
					case "snede naar voor": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarVoor, true); break;
					case "snede naar boven": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarBoven, true); break;
				}
			}
			else
			{
				switch (SnedeNaam.ToLower())
				{
					case "symbool": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.Symbool); break;
					case "vooraanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.VoorAanzicht); break;
					case "linkeraanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.LinkerAanzicht); break;
					case "rechteraanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.RechterAanzicht); break;
					case "achteraanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.AchterAanzicht); break;
					case "bovenaanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.BovenAanzicht); break;
					case "onderaanzicht": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.OnderAanzicht); break;
					case "snede naar onder": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarOnder); break;
					case "snede naar links": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarLinks); break;
					case "snede naar rechts": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarRechts); break;
					case "snede naar achter": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarAchter); break;
					case "snede naar voor": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarVoor); break;
					case "snede naar boven": Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.SnedeNaarBoven); break;
				}
			}

			// Unknown names take the numbers 0 to 4. From the sixth one on the result is "", so
			// MaakPlaatsingen expands that snede without a code.
			if (Extra == "")
			{
				if (VolgNummer < 5)
				{
					Extra = DhGeCadCode.GeefProjectieTypeCode(SnedeType.OnbekendeSnede, VolgNummer);
					VolgNummer++;
				}
				else
					return "";
			}

			if (BasisCode.Length == 7) return BasisCode + Extra;

			return BasisCode.Substring(0, 1) + Extra + BasisCode.Substring(1);
		}
    #endregion

    ////////////////////////////////////////////////////
    #region "Verzamelblad"
    void MaakVerzamelblad(DhGeGeometrie DhgBron, DhGeModellenInfo ModellenInfo)
    {
      // Celletjes is indexed [column][row], six rows per column. Named views have fixed cells
      // around vooraanzicht at column 2, row 2; other views fill row 2 from column 7 on. Column
      // widths and row heights are the largest box sizes in them, and the smallest box side found
      // is the gap between them. The grid is then shifted so the centre view keeps its lower-left
      // corner, and all cells go into one new Verzamelblad snede.
      List<List<DhGeSnedeBoundingBoxInfo>> Celletjes = new List<List<DhGeSnedeBoundingBoxInfo>>();
      // Creates columns 0 to 2 without filling a cell, so the fixed indices into column 2 below
      // stay valid when no view lands there.
      VoegCelToe(Celletjes, 2, 3, null, null);

      bool AchterVooruit = false;
      bool VoorAchteruit = false;

      int RijIndex = 7;

      // AantalSnedes counts the views that take part. Snedes with Is2DSymboolDefinitie, a snede
      // named "symbool" and names reaching the default case are subtracted; default-case snedes
      // still get a cell.
      int AantalSnedes = DhgBron.Snedes.Count;
      for (int i = 0; i < DhgBron.Snedes.Count; i++)
      {
        if (DhgBron.Snedes[i].Is2DSymboolDefinitie)
        {
          AantalSnedes--;
          continue;
        }

        DhGeModelInfo ModelInfo = ModellenInfo[i + 2];

        switch (DhgBron.Snedes[i].SnedeNaam.ToLower())
        {
        case "symbool": AantalSnedes--; break;
        case "vooraanzicht": VoegCelToe(Celletjes, 2, 2, DhgBron.Snedes[i], ModelInfo.Plaatsing); AchterVooruit = true; break;
        case "linkeraanzicht": VoegCelToe(Celletjes, 0, 2, DhgBron.Snedes[i], ModelInfo.Plaatsing); break;
        case "rechteraanzicht": VoegCelToe(Celletjes, 4, 2, DhgBron.Snedes[i], ModelInfo.Plaatsing); break;
        case "achteraanzicht": VoegCelToe(Celletjes, 5, 2, DhgBron.Snedes[i], ModelInfo.Plaatsing); VoorAchteruit = true; break;
        case "bovenaanzicht": VoegCelToe(Celletjes, 2, 0, DhgBron.Snedes[i], ModelInfo.Plaatsing); break;
        case "onderaanzicht": VoegCelToe(Celletjes, 2, 4, DhgBron.Snedes[i], ModelInfo.Plaatsing); break;

				case "snede naar onder": VoegCelToe(Celletjes, 2, 1, DhgBron.Snedes[i], ModelInfo.Plaatsing); break;
        case "snede naar links": VoegCelToe(Celletjes, 3, 2, DhgBron.Snedes[i], ModelInfo.Plaatsing); break;
        case "snede naar rechts": VoegCelToe(Celletjes, 1, 2, DhgBron.Snedes[i], ModelInfo.Plaatsing); break;
        case "snede naar achter": VoegCelToe(Celletjes, 2, 3, DhgBron.Snedes[i], ModelInfo.Plaatsing); AchterVooruit = true; break;
        case "snede naar voor": VoegCelToe(Celletjes, 6, 2, DhgBron.Snedes[i], ModelInfo.Plaatsing); VoorAchteruit = true; break;
        case "snede naar boven": VoegCelToe(Celletjes, 2, 5, DhgBron.Snedes[i], ModelInfo.Plaatsing); break;

        // These names take the next free column from 7 upward, one per snede, in row 2.
        case "binnenaanzicht":
				case "buitenaanzicht":
				case "aanzicht":
				case "snede":
					VoegCelToe(Celletjes, RijIndex, 2, DhgBron.Snedes[i], ModelInfo.Plaatsing);
          RijIndex++;
          break;

				default:
					VoegCelToe(Celletjes, RijIndex, 2, DhgBron.Snedes[i], ModelInfo.Plaatsing);
					RijIndex++;
					AantalSnedes--;
					break;
			}
      }

      // With at most one counted view no Verzamelblad is made.
      if (AantalSnedes <= 1)
        return;

      // When achteraanzicht or snede naar voor is present but neither vooraanzicht nor snede naar
      // achter, row 2 is mirrored. The left views swap from columns 0 and 3 to 3 and 0, and the
      // right views from 4 and 1 to 1 and 4.
      if (!AchterVooruit)
      {
        // 15 jun 2006: probeeren de gevraagde volgorde te bereiken
        if (VoorAchteruit)
        {
          // Omwisselen van de kolommen links en rechts
          DhGeSnedeBoundingBoxInfo Temp;
          Temp = Celletjes[0][2];
          Celletjes[0][2] = Celletjes[3][2];
          Celletjes[3][2] = Temp;

          Temp = Celletjes[1][2];
          Celletjes[1][2] = Celletjes[4][2];
          Celletjes[4][2] = Temp;
        }
      }

		  // An empty centre takes the first view in column 2, in the order row 3, 1, 0, 4, 5, and
		  // that cell is emptied.
		  if (Celletjes[2][2] == null)
		  {
			  Celletjes[2][2] = Celletjes[2][3];
			  Celletjes[2][3] = null;
		  }
		  if (Celletjes[2][2] == null)
		  {
			  Celletjes[2][2] = Celletjes[2][1];
			  Celletjes[2][1] = null;
		  }
		  if (Celletjes[2][2] == null)
		  {
			  Celletjes[2][2] = Celletjes[2][0];
			  Celletjes[2][0] = null;
		  }
		  if (Celletjes[2][2] == null)
		  {
			  Celletjes[2][2] = Celletjes[2][4];
			  Celletjes[2][4] = null;
		  }
		  if (Celletjes[2][2] == null)
		  {
			  Celletjes[2][2] = Celletjes[2][5];
			  Celletjes[2][5] = null;
		  }

      List<double> KolomBreedtes = new List<double>(Celletjes.Count);
      for (int i = 0; i < Celletjes.Count; i++)
        KolomBreedtes.Add(0);

      List<double> RijHoogtes = new List<double>(6);
      for (int i = 0; i < 6; i++)
        RijHoogtes.Add(0);

      // MarkeerAfstand becomes the smallest length or height of any cell's box, with -1 meaning
      // none seen yet. Example: boxes of 1000 by 2400 and 300 by 2400 give a gap of 300.
      double MarkeerAfstand = -1;
      double MaxBreedte = 0;
      double MaxHoogte = 0;
      for (int i = 0; i < Celletjes.Count; i++)
      {
        // Breedtes van kolommen zoeken
        for (int j = 0; j < 6; j++)
        {
          if (Celletjes[i][j] != null)
          {
            if (Celletjes[i][j].BoundingBox.Lengte > KolomBreedtes[i])
            {
              KolomBreedtes[i] = Celletjes[i][j].BoundingBox.Lengte;
              if (KolomBreedtes[i] > MaxBreedte)
                MaxBreedte = KolomBreedtes[i];
            }

            // Afstanden tussenmarkeren zoeken
            if (MarkeerAfstand == -1 || MarkeerAfstand > Celletjes[i][j].BoundingBox.Lengte)
              MarkeerAfstand = Celletjes[i][j].BoundingBox.Lengte;

            // Hoogtes van rijen bepalen
            if (Celletjes[i][j].BoundingBox.Hoogte > RijHoogtes[j])
            {
              RijHoogtes[j] = Celletjes[i][j].BoundingBox.Hoogte;
              if (RijHoogtes[j] > MaxHoogte)
                MaxHoogte = RijHoogtes[j];
            }
            // Afstanden tussenmarkeren zoeken
            if (MarkeerAfstand == -1 || MarkeerAfstand > Celletjes[i][j].BoundingBox.Hoogte)
              MarkeerAfstand = Celletjes[i][j].BoundingBox.Hoogte;

            // 16 apr 2007: Snedes die niet passen naar rechtsboven
            if (Celletjes[2][2] == null)
            {
              // If the centre is still empty, the first occupied cell in column-major order moves
              // into it; its size has already been counted for its old column and row.
              Celletjes[2][2] = Celletjes[i][j];
              Celletjes[i][j] = null;
            }
          }
        }
      }

      // Columns run left to right from 0; an empty column adds neither width nor gap. Example:
      // widths 1000, 0, 300 with gap 300 give positions 0, 1300, 1300.
      List<double> KolomPosities = new List<double>(KolomBreedtes.Count);
      KolomPosities.Add(0);

      for (int i = 0; i < KolomBreedtes.Count - 1; i++)
      {
        if (KolomBreedtes[i] > 0)
          KolomPosities.Add(KolomPosities[i] + KolomBreedtes[i] + MarkeerAfstand);
        else
          KolomPosities.Add(KolomPosities[i]);
      }
      // Rows run downward: each next row lies below the previous position by its own height plus
      // the gap, so RijPosities[j] is the lower edge of row j. Example: heights 500 and 2400 with
      // gap 300 give 0 and -2700.
      List<double> RijPosities = new List<double>(RijHoogtes.Count);
      RijPosities.Add(0);

      for (int i = 0; i < RijHoogtes.Count - 1; i++)
      {
        if (RijHoogtes[i + 1] > 0)
          RijPosities.Add(RijPosities[i] - RijHoogtes[i + 1] - MarkeerAfstand);
        else
          RijPosities.Add(RijPosities[i]);
      }

      // Het geheel rechtsonder goedzetten
      DhGePunt RechtsBovenPunt = Celletjes[2][2].BoundingBox.LinksOnderVoor;
      // Subtracting the offset puts column 2 and row 2 exactly on the centre view's lower-left
      // corner, so the centre view itself is not moved.
      if (RechtsBovenPunt != null)
      {
        double VerplaatsingInX = KolomPosities[2] - RechtsBovenPunt.x;
        double VerplaatsingInY = RijPosities[2] - RechtsBovenPunt.y;
        for (int i = 0; i < KolomPosities.Count; i++)
          KolomPosities[i] -= VerplaatsingInX;
        for (int i = 0; i < RijPosities.Count; i++)
          RijPosities[i] -= VerplaatsingInY;
      }

      DhGe2DVormvasteDefinitie Sneden = new DhGe2DVormvasteDefinitie();
      Sneden.SnedeVlak = DhGe2DModel.SnedeNaarBasisVlak(SnedeType.Verzamelblad);
      Sneden.SnedeNaam = DhGe2DModel.SnedeNaarString(SnedeType.Verzamelblad);
      DhgBron.Snedes.Add(Sneden);
      for (int i = 0; i < Celletjes.Count; i++)
      {
        for (int j = 0; j < 6; j++)
        {
          if (Celletjes[i][j] != null)
          {
            // Cells with a coded placement contribute a copy of that placement in a new model; the
            // others a copy of the whole snede.
            DhGeElementen Elementen;
            if(Celletjes[i][j].Plaatsing == null)
              Elementen = Celletjes[i][j].Snede.Copy() as DhGe2DModel;
            else
            {
              Elementen = new DhGe2DModel();
              Elementen.Add(Celletjes[i][j].Plaatsing.Copy() as DhGeElement);
            }
            DhGeTransformatie Transformatie = new DhGeTransformatie();
            DhGePunt Verschuiven = Celletjes[i][j].BoundingBox.LinksOnderVoor;
            if (Verschuiven != null)
            {
              // Cells in column 2 use the centre corner's x and cells in row 2 its y as reference,
              // so they keep that coordinate and stay aligned with the centre view. Every other
              // cell moves its box corner onto its column and row position.
              if (i == 2 && RechtsBovenPunt != null)
                Verschuiven.x = RechtsBovenPunt.x;
              if (j == 2 && RechtsBovenPunt != null)
                Verschuiven.y = RechtsBovenPunt.y;
              DhGePunt Afstand = new DhGePunt(KolomPosities[i], RijPosities[j], 0) - Verschuiven;
              Transformatie.Verplaats(Afstand);
              for (int k = 0; k < Elementen.Count; k++)
                Elementen[k].Transformeer(Transformatie);
            }
            Sneden.AddRange(Elementen);     
          }
        }
      }
		}

		/// <summary>
		/// Adds columns of six empty rows until column X exists; a null Snede only grows the grid.
		/// The box comes from the snede itself, or, with a placement, from a temporary model
		/// holding the placement's expanded, independent elements. A placement with an empty code
		/// needs Snede to be a DhGe2DModelDefinitie, because it is cast to one.
		/// </summary>
		void VoegCelToe(List<List<DhGeSnedeBoundingBoxInfo>> Celletjes, int X, int Y, DhGe2DModel Snede, DhGeModelPlaatsing ModelPlaatsing)
    {
      while (Celletjes.Count <= X)
      {
        Celletjes.Add(new List<DhGeSnedeBoundingBoxInfo>());
        int i = Celletjes.Count - 1;
        for (int j = 0; j < 6; j++)
          Celletjes[i].Add(null);
      }

      if (Snede != null)
      {
        DhGeSnedeBoundingBoxInfo Info = new DhGeSnedeBoundingBoxInfo();
        Info.Snede = Snede;
        if (ModelPlaatsing != null && ModelPlaatsing.Code != "")
          Info.Plaatsing = ModelPlaatsing;        // Dit is nodig om het verschuiven later goed te doen.

        if (ModelPlaatsing == null)
          Info.BoundingBox = Snede.GeefBoundingBox(true, true, true, new DhGeSchaalSet(true));
        else
        {
          DhGe2DModel CopySnede = new DhGe2DModel();
          if (ModelPlaatsing.Parent == null)
            ModelPlaatsing.Parent = Snede;
          if (ModelPlaatsing.Code == "")
          {
            ((DhGe2DModelDefinitie)Snede).PlaatsAfhankelijkeElementen(ModelPlaatsing, CopySnede, new DhGeObjectId(System.Guid.Empty), false, null);
            // Nog een keer, zodat edits op de snede worden doorgevoerd op Info.Snede
            Info.Snede = new DhGe2DModel();
            ((DhGe2DModelDefinitie)Snede).PlaatsAfhankelijkeElementen(ModelPlaatsing, Info.Snede, new DhGeObjectId(System.Guid.Empty), true, null);
          }
          else
            ModelPlaatsing.PlaatsAfhankelijkeElementen(CopySnede);
          CopySnede.MaakElementenOnafhankelijk();
          Info.BoundingBox = CopySnede.GeefBoundingBox(true, true, true, new DhGeSchaalSet(true));
        }

        Celletjes[X][Y] = Info;
      }
    }

    /// <summary>
    /// Moves the snedes named in Volgorde to the front, in that order. For each name, the snede
    /// returned by Snedes.IndexOf goes first, then every later snede whose lower-cased name starts
    /// with that name, in their existing order. Unlisted snedes end up behind all listed ones, also
    /// in their existing order. Example: ["vooraanzicht 2", "verzamelblad", "linkeraanzicht"]
    /// becomes ["verzamelblad", "vooraanzicht 2", "linkeraanzicht"].
    /// </summary>
    void SorteerSnedes(DhGeGeometrie DhgBron)
    {
      List<string> Volgorde = new List<string>();
      Volgorde.Add("verzamelblad");
      Volgorde.Add("snede naar onder");
      Volgorde.Add("bovenaanzicht");
      Volgorde.Add("vooraanzicht");
      Volgorde.Add("snede naar achter");
      Volgorde.Add("achteraanzicht");
      Volgorde.Add("snede naar voor");
      Volgorde.Add("onderaanzicht");
      Volgorde.Add("snede naar boven");
      Volgorde.Add("rechteraanzicht");
      Volgorde.Add("snede naar links");
      Volgorde.Add("linkeraanzicht");
      Volgorde.Add("snede naar rechts");

			int Vanaf = 0;
			for (int i = 0; i < Volgorde.Count; i++)
			{
				int Gevonden = DhgBron.Snedes.IndexOf(Volgorde[i]);
				if (Gevonden >= 0)
				{
					if (Gevonden != Vanaf)
					{
						DhGe2DModel Snede = DhgBron.Snedes[Gevonden];
						DhgBron.Snedes.RemoveAt(Gevonden);
						DhgBron.Snedes.Insert(Vanaf, Snede);
					}
					Vanaf++;
				}
				// The search starts at Vanaf, so snedes already placed are not matched again.
				for (Gevonden = Vanaf; Gevonden < DhgBron.Snedes.Count; Gevonden++)
				{
					if (DhgBron.Snedes[Gevonden].SnedeNaam.ToLower().StartsWith(Volgorde[i]))
					{
						if (Gevonden != Vanaf)
						{
							DhGe2DModel Snede = DhgBron.Snedes[Gevonden];
							DhgBron.Snedes.RemoveAt(Gevonden);
							DhgBron.Snedes.Insert(Vanaf, Snede);
						}
						Vanaf++;
					}
				}
			}
    }
		#endregion

		////////////////////////////////////////////////////
		#region "Verwerk FixeerInformatie"
		static void FixeerRichtingenIn3D(DhGeGeometrie DhgBron, DhGeRichtingenInfo RichtingInformatie, DhGeModellenInfo ModellenInfo)
		{
			// Model3D and Model2D5 are both fixed from the freedoms of Model2D5 (entry 1). Those
			// freedoms become per-axis flags, FixeerWaarden and ToonWaarden. The overload below
			// converts each model, and MaakPlaatsingenIn3D then gives each its placement.
			DhGeRichtingen Vrijheden = ModellenInfo[1].Vrijheden;

			bool[] Fixeren = new bool[3];
			for (int i=0;i<3;i++)
				Fixeren[i] = false;

			DhGePunt FixeerWaarden = new DhGePunt();
			DhGePunt ToonWaarden = new DhGePunt();

			for (int i=0;i<Vrijheden.Count;i++)
        WijzigFixeerXYZInfo(RichtingInformatie[Vrijheden[i]], Vrijheden[i], Fixeren, FixeerWaarden, ToonWaarden);

      DhGeModelPlaatsing ToonPlaatsing = null;
      DhGeModelPlaatsing FixeerPlaatsing = null;
      bool GemaaktVanControlePunt = false;
      // Als de ControlePunten van Model2D5 worden gebruikt voor FixeerRichtingenIn3D dan moet de Model3D ook die waarden hebben *zonder* dat ze worden gefixeerd.
      for (int i = 0; i < DhgBron.Model2D5.Count; i++)
        if (DhgBron.Model2D5[i] is DhGeControlePunt)
        {
          DhgBron.Model3D.Add(DhgBron.Model2D5[i].Copy() as DhGeElement);
          GemaaktVanControlePunt = true;
          }

      // FixeerPlaatsing and ToonPlaatsing come back set only when the overload took its non-3D
      // branch and built a DhGe2DObleroParametrischePlaatsing.
      ModellenInfo[0].Elementen = FixeerRichtingenIn3D(DhgBron.Model3D, Fixeren, FixeerWaarden, ToonWaarden, out FixeerPlaatsing);
      ModellenInfo[1].Elementen = FixeerRichtingenIn3D(DhgBron.Model2D5, Fixeren, FixeerWaarden, ToonWaarden, out ToonPlaatsing);
			
			DhGeRichting EersteVrijheid = null;
			bool VrijheidNaarZAs = false;
			// EersteVrijheid is set only when there are freedoms and no control point was copied
			// from Model2D5. VrijheidNaarZAs can be true only then, which MaakPlaatsingenIn3D
			// needs before it reads EersteVrijheid.
			if (Vrijheden.Count > 0)
			{
				if (!GemaaktVanControlePunt)
				{
					EersteVrijheid = Vrijheden[0];
					VrijheidNaarZAs = ModellenInfo[1].Elementen is DhGe3DVormvasteDefinitie;
				}
			}

			MaakPlaatsingenIn3D(ModellenInfo[0], Fixeren, ToonWaarden, EersteVrijheid, VrijheidNaarZAs, FixeerPlaatsing);
			MaakPlaatsingenIn3D(ModellenInfo[1], Fixeren, ToonWaarden, EersteVrijheid, VrijheidNaarZAs, ToonPlaatsing);
		}

		/// <summary>
		/// Returns null for an empty model. Without a control point, the model becomes a
		/// DhGe3DVormvasteDefinitie whose variable heights may be fixed. With one, the point is
		/// moved to the fixed or ToonWaarden values. A ModelType3D model is then parametrised with
		/// a DhGeParameterRekPunt; any other model is projected into a base plane as a
		/// DhGe2DObleroParametrischeDefinitie and may return a ready Plaatsing.
		/// </summary>
		static DhGeElementen FixeerRichtingenIn3D(DhGe3DModel Model3D, bool[] Fixeren, DhGePunt FixeerWaarden, DhGePunt ToonWaarden, out DhGeModelPlaatsing Plaatsing)
		{
			// We kunnen van drie soorten ExtrusieModel3D vertrekken:
			// 1: met ControlePunt, die vrij generiek in z en in de laaguitslag naar de y is uitgetrokken (en dus in eerste aanleg naar de z ligt)
			// 2: Met ControlePunt, en verder naar de z uitgerekt
			// 3: Dwarsprofielvrij, die vanuit de z, in de laaguitslag en naar de y is uitgerekt.
			Plaatsing = null;

			DhGeElementen Ext = null;
			if (Model3D.Count == 0) return Ext;

			DhGePunten RandPunten = new DhGePunten();

			// The first control point drives the conversion; later control points become edge
			// points of the parametric placement.
			DhGeControlePunt Ctrl = null;
			int CtrlIndex = -1;

			// Kijk of het ExtrusieProfiel een ControlePunt heeft
			for (int i = 0; i < Model3D.Count; i++)
			{
        if (Model3D[i] is DhGeControlePunt)
        {
          if (Ctrl == null)
          {
            Ctrl = Model3D[i] as DhGeControlePunt;
            CtrlIndex = i;
          }
          else
            RandPunten.Add((Model3D[i] as DhGeControlePunt).Punt.Copy() as DhGePunt);
				}
			}

			if (Ctrl == null)
			{
				Ext = new DhGe3DVormvasteDefinitie(Model3D);
				for (int i = 0; i < Ext.Count && Ctrl == null; i++)
				{
					if (Ext[i].HoogteInfo != null && Ext[i].HoogteInfo.ElementHoogteVariabel)
					{
						// The fixed value along the element's height direction becomes its
						// absolute height; a projection within HoekTolerantie of zero leaves the
						// height variable. Example: direction Z, FixeerWaarden (0, 0, 2400) and
						// ReferentieHoogte 100 give ElementHoogte 2300.
						double Hoogte = Ext[i].GeefHoogteRichting().InProduct(FixeerWaarden);
						if (Math.Abs(Hoogte) > DhGeRichting.HoekTolerantie)
						{
							Ext[i].HoogteInfo.ElementHoogteVariabel = false;
							Ext[i].HoogteInfo.ElementHoogte = Hoogte - Ext[i].HoogteInfo.ReferentieHoogte;
						}
					}
				}
			}
			else
			{
				// Nu het ControlePunt corrigeren
				DhGePunt CtrlPunt = Ctrl.Punt.Copy() as DhGePunt;
				// Only non-zero coordinates change: a fixed non-zero value wins, otherwise a
				// non-zero ToonWaarde. Example: (0, 0, 1000) with Z fixed at 2400 becomes (0, 0,
				// 2400); its zero X and Y stay 0 whatever values are given.
				for (int i = 0; i < 3; i++)
				{
					if (Math.Abs(CtrlPunt[i]) > DhGeRichting.HoekTolerantie && Fixeren[i] && Math.Abs(FixeerWaarden[i]) > DhGeRichting.HoekTolerantie)
						CtrlPunt[i] = FixeerWaarden[i];
					else if (Math.Abs(CtrlPunt[i]) > DhGeRichting.HoekTolerantie && Math.Abs(ToonWaarden[i]) > DhGeRichting.HoekTolerantie)
						CtrlPunt[i] = ToonWaarden[i];
				}
        // The DhGeParameterRekPunt sits at half the original point. Each formula holds the shift
        // times the sign of the new coordinate, written with InvariantCulture so the decimal
        // separator is a point. Example: (0, 0, 1000) moved to (0, 0, 2400) gives a point at (0,
        // 0, 500) with ZFormule "1400".
        if (Model3D.ModelType == DhGe3DModelType.ModelType3D)
        {
					DhGeParameterRekPunt CtrlPnt = new DhGeParameterRekPunt(0.5 * Ctrl.Punt);
          DhGePunt DeltaPunt = CtrlPunt - Ctrl.Punt;
          CtrlPnt.XFormule = (DeltaPunt.x * Math.Sign(CtrlPunt.x)).ToString(CultureInfo.InvariantCulture);
          CtrlPnt.YFormule = (DeltaPunt.y * Math.Sign(CtrlPunt.y)).ToString(CultureInfo.InvariantCulture);
          CtrlPnt.ZFormule = (DeltaPunt.z * Math.Sign(CtrlPunt.z)).ToString(CultureInfo.InvariantCulture);
          CtrlPnt.SchaalSet = new DhGeSchaalSet(true);
          // The control point is removed and the DhGeParameterRekPunt appended only for
          // Parametriseer. RemoveLast drops the appended point again, which leaves Model3D without
          // its first control point.
          Model3D.RemoveAt(CtrlIndex);
          Model3D.Add(CtrlPnt);
          DhResultaat R = new DhResultaat();
					DhGe3DModel M = Model3D.Parametriseer(new DhGeParameters(), R);
					Model3D.RemoveLast();

					// With any axis fixed, the parametrised model is wrapped in a
					// DhGe3DVormvasteDefinitie; otherwise it is returned as it is.
					if (Fixeren[0] || Fixeren[1] || Fixeren[2])
						Ext = new DhGe3DVormvasteDefinitie(M);
					else
						Ext = M;
				}
				else
				{
					DhGeBasisVlakPlat BasisVlak;
					bool[] NieuweFixeren = new bool[3];
					// The plane follows the original control point: a zero Z gives the XY plane,
					// else a zero Y gives XZ, else YZ. The flags are reordered to the plane's
					// local axes; for XZ, the global Z flag becomes local Y and global Y becomes
					// local Z.
					if (Math.Abs(Ctrl.Punt.z) < DhGePunt.PuntTolerantie)
					{
						BasisVlak = new DhGeBasisVlakPlat(DhGeRichting.XAs(), DhGeRichting.YAs(), new DhGePunt());
						NieuweFixeren[0] = Fixeren[0];
						NieuweFixeren[1] = Fixeren[1];
						NieuweFixeren[2] = Fixeren[2];
					}
					else if (Math.Abs(Ctrl.Punt.y) < DhGePunt.PuntTolerantie)
					{
						BasisVlak = new DhGeBasisVlakPlat(DhGeRichting.XAs(), DhGeRichting.ZAs(), new DhGePunt());
						NieuweFixeren[0] = Fixeren[0];
						NieuweFixeren[1] = Fixeren[2];
						NieuweFixeren[2] = Fixeren[1];

					}
					else
					{
						BasisVlak = new DhGeBasisVlakPlat(DhGeRichting.YAs(), DhGeRichting.ZAs(), new DhGePunt());
						NieuweFixeren[0] = Fixeren[1];
						NieuweFixeren[1] = Fixeren[2];
						NieuweFixeren[2] = Fixeren[0];
					}

					// The elements are copied into the plane's local coordinates, with 3D elements
					// hidden in 2D; FixeerWaarden is transformed into T the same way.
					Ext = new DhGe2DObleroParametrischeDefinitie(Model3D);
					for (int i = 0; i < Model3D.Count; i++)
					{
						DhGeElement Copy = Model3D[i].Copy() as DhGeElement;
						Copy.Transformeer(BasisVlak.NaarLokaal);
            if (Copy is DhGe3DElement)
              (Copy as DhGe3DElement).AfbeeldenIn2D = false;
            Ext.Add(Copy);
          }
          DhGePunt T = new DhGePunt(FixeerWaarden);
          BasisVlak.NaarLokaal.Transformeer(T);
          // FixeerRichtingen is called with the parent set to the geometry's snede collection, and
          // it may return a type other than DhGe2DObleroParametrischeDefinitie, which the next
          // check separates.
          if (NieuweFixeren[0] || NieuweFixeren[1] || NieuweFixeren[2])
          {
						Ext.Parent = (Model3D.Parent as DhGeGeometrie).Snedes;
						Ext = (Ext as DhGe2DObleroParametrischeDefinitie).FixeerRichtingen(NieuweFixeren, T, true);
					}

          // A result that is still parametric keeps its local elements and gets a placement with
          // the local control point and edge points, moved back to global. Any other result is
          // itself transformed back to global.
          if (Ext is DhGe2DObleroParametrischeDefinitie)
          {
						DhGePunten CtrlPnts = new DhGePunten();
            BasisVlak.NaarLokaal.Transformeer(CtrlPunt);
            CtrlPnts.Add(CtrlPunt);
            BasisVlak.NaarLokaal.Transformeer(RandPunten);
            CtrlPnts.AddRange(RandPunten);
            Plaatsing = new DhGe2DObleroParametrischePlaatsing("", new DhGeTransformatie(), CtrlPnts, new DhGeSchaalSet(true));
            Plaatsing.Transformeer(BasisVlak.NaarGlobaal);
          }
          else
            Ext.Transformeer(BasisVlak.NaarGlobaal);
        }
			}

			// A 2D result is parented to the geometry's Snedes, which needs Model3D.Parent to be a
			// DhGeGeometrie; other results take the model's own parent.
			if (Ext is DhGe2DModel)
				Ext.Parent = (Model3D.Parent as DhGeGeometrie).Snedes;
			else
				Ext.Parent = Model3D.Parent;
			return Ext;
		}

		/// <summary>
		/// A 2D definition takes the ready placement when there is one, otherwise a new one at
		/// ToonWaarden. A 3D definition is placed at ToonWaarden, and its height stays variable
		/// unless the axis serving as height is fixed. Other element types get no placement.
		/// </summary>
		static void MaakPlaatsingenIn3D(DhGeModelInfo ModelInfo, bool[] Fixeren, DhGePunt ToonWaarden, DhGeRichting EersteVrijheid, bool VrijheidNaarZAs, DhGeModelPlaatsing AlGemaaktePlaatsing)
		{
			if (ModelInfo.Elementen is DhGe2DModelDefinitie)
			{
				DhGe2DModelDefinitie Def = ModelInfo.Elementen as DhGe2DModelDefinitie;
				if (AlGemaaktePlaatsing == null)
				{
					ModelInfo.Plaatsing = Def.MaakPlaatsing(ToonWaarden.x, ToonWaarden.y, ToonWaarden.z);
					ModelInfo.Elementen.ZetAfbeeldPunt(ToonWaarden);
				}
				else
					ModelInfo.Plaatsing = AlGemaaktePlaatsing;
			}
			else if (ModelInfo.Elementen is DhGe3DModelDefinitie)
			{
				DhGe3DModelDefinitie Def = ModelInfo.Elementen as DhGe3DModelDefinitie;

				bool vasthoogte = Fixeren[2];
				// The definition is turned a quarter turn about Y for an X freedom, or about X for
				// a Y freedom. ToonWaarden are turned alike for MaakPlaatsing, and the placement
				// is turned back with the inverse. The elements stay turned, and that axis's flag
				// decides vasthoogte.
				if (VrijheidNaarZAs)
				{
					DhGeTransformatie Transformatie = new DhGeTransformatie();
					if (EersteVrijheid.Equals(DhGeRichting.XAs()))
					{
            Transformatie.RoteerY(-Math.PI / 2);
            vasthoogte = Fixeren[0];
					}
					else if (EersteVrijheid.Equals(DhGeRichting.YAs()))
					{
            Transformatie.RoteerX(Math.PI / 2);
            vasthoogte = Fixeren[1];
          }

          DhGeTransformatie Terug = Transformatie.Inverteer();

					ModelInfo.Elementen.Transformeer(Transformatie);

					DhGePunt TeTransformereren = ToonWaarden.Copy() as DhGePunt;
					Transformatie.Transformeer(TeTransformereren);

					ModelInfo.Plaatsing = Def.MaakPlaatsing(TeTransformereren.x, TeTransformereren.y, TeTransformereren.z);
					ModelInfo.Plaatsing.Transformeer(Terug);
				}
				else
					ModelInfo.Plaatsing = Def.MaakPlaatsing(ToonWaarden.x, ToonWaarden.y, ToonWaarden.z);

				ModelInfo.Elementen.ZetAfbeeldPunt(ToonWaarden);
				// A placement without HoogteInfo is left as it is.
				if (!vasthoogte && ModelInfo.Plaatsing.HoogteInfo != null)
					ModelInfo.Plaatsing.HoogteInfo.ElementHoogteVariabel = true;
			}
		}
		
		/// <summary>
		/// Works per snede in its own local coordinates. Its freedoms and reference point are
		/// turned into flags and values. When any axis is fixed, the snede's FixeerRichtingen
		/// result replaces the entry's Elementen. A DhGe2DModelDefinitie then gets a placement at
		/// ToonWaarden, with variable height unless local Z is fixed.
		/// </summary>
		static void FixeerRichtingenIn2D(DhGeGeometrie DhgBron, DhGeRichtingenInfo RichtingInformatie, DhGeModellenInfo ModellenInfo)
		{
			for (int i=0;i<DhgBron.Snedes.Count;i++)		// Zoek in snedes[i] naar de melding dat iets vast moet worden gezet
			{
				DhGe2DModel Snede = DhgBron.Snedes[i];
				DhGeModelInfo ModelInfo = ModellenInfo[i+2];

				DhGeRichtingen Vrijheden = ModelInfo.Vrijheden;

				bool[] Fixeren = new bool[3];
				for (int j=0;j<3;j++)
					Fixeren[j] = false;

				DhGePunt FixeerWaarden = new DhGePunt();
				// ToonWaarden start at the snede's reference point in local coordinates, so an
				// axis with neither fixation nor ToonWaarde keeps that coordinate.
				DhGePunt ToonWaarden = Snede.TransformeerNaarLokaal(ModelInfo.EersteControlePunt);

				for (int j=0;j<Vrijheden.Count;j++)
				{
					DhGeRichting Richting = Snede.TransformeerNaarLokaal(Vrijheden[j]);
					WijzigFixeerXYZInfo(RichtingInformatie[Vrijheden[j]], Richting, Fixeren, FixeerWaarden, ToonWaarden);
				}

				if (Fixeren[0] || Fixeren[1] || Fixeren[2])
        {
					// The result takes the snede's parent; a null result gets none.
					ModellenInfo[i + 2].Elementen = Snede.FixeerRichtingen(Fixeren, FixeerWaarden);
					if (ModellenInfo[i + 2].Elementen != null)
						ModellenInfo[i + 2].Elementen.Parent = Snede.Parent;
				}

        if (ModellenInfo[i + 2].Elementen is DhGe2DModelDefinitie)
        {
          DhGe2DModelDefinitie Def = ModellenInfo[i + 2].Elementen as DhGe2DModelDefinitie;
					ModellenInfo[i + 2].Plaatsing = Def.MaakPlaatsing(ToonWaarden.x, ToonWaarden.y, ToonWaarden.z);
					ModellenInfo[i + 2].Elementen.ZetAfbeeldPunt(ToonWaarden);
					if (!Fixeren[2] && ModellenInfo[i + 2].Plaatsing.HoogteInfo != null)
						ModellenInfo[i + 2].Plaatsing.HoogteInfo.ElementHoogteVariabel = true;
				}
			}
		}

		/// <summary>
		/// A fixed direction sets its axis flag and fixation value; an unfixed one with a
		/// ToonWaarde beyond HoekTolerantie sets that coordinate. Negative axes store the negated
		/// value, and a direction equal to none of the six axis directions changes nothing.
		/// Example: -Y fixed at 300 sets Fixeren[1] and FixeerWaarden.y = -300.
		/// </summary>
		static void WijzigFixeerXYZInfo(DhGeRichtingInfo RichtingInfo, DhGeRichting LokaleRichting, bool[] Fixeren, DhGePunt FixeerWaarden, DhGePunt ToonWaarden)
		{
			if (RichtingInfo.Fixeer)
			{
				if (LokaleRichting.Equals(DhGeRichting.XAs()))
				{
					Fixeren[0] = true;
					FixeerWaarden.x = RichtingInfo.FixeerWaarde;
				}
				else if (LokaleRichting.Equals(-DhGeRichting.XAs()))
				{
					Fixeren[0] = true;
					FixeerWaarden.x = -RichtingInfo.FixeerWaarde;
				}
				else if (LokaleRichting.Equals(DhGeRichting.YAs()))
				{
					Fixeren[1] = true;
					FixeerWaarden.y = RichtingInfo.FixeerWaarde;
				}
				else if (LokaleRichting.Equals(-DhGeRichting.YAs()))
				{
					Fixeren[1] = true;
					FixeerWaarden.y = -RichtingInfo.FixeerWaarde;
				}
				else if (LokaleRichting.Equals(DhGeRichting.ZAs()))
				{
					Fixeren[2] = true;
					FixeerWaarden.z = RichtingInfo.FixeerWaarde;
				}
				else if (LokaleRichting.Equals(-DhGeRichting.ZAs()))
				{
					Fixeren[2] = true;
					FixeerWaarden.z = -RichtingInfo.FixeerWaarde;
				}
			}
			else if (Math.Abs(RichtingInfo.ToonWaarde) > DhGeRichting.HoekTolerantie)
			{
				// ToonWaarden never set a flag, so these axes stay free.
				if (LokaleRichting.Equals(DhGeRichting.XAs()))
					ToonWaarden.x = RichtingInfo.ToonWaarde;
				else if (LokaleRichting.Equals(-DhGeRichting.XAs()))
					ToonWaarden.x = -RichtingInfo.ToonWaarde;
				else if (LokaleRichting.Equals(DhGeRichting.YAs()))
					ToonWaarden.y = RichtingInfo.ToonWaarde;
				else if (LokaleRichting.Equals(-DhGeRichting.YAs()))
					ToonWaarden.y = -RichtingInfo.ToonWaarde;
				else if (LokaleRichting.Equals(DhGeRichting.ZAs()))
					ToonWaarden.z = RichtingInfo.ToonWaarde;
				else if (LokaleRichting.Equals(-DhGeRichting.ZAs()))
					ToonWaarden.z = -RichtingInfo.ToonWaarde;
			}
		}

    /// <summary>
    /// When Model3D or Model2D5 holds exactly one DhGe2DObleroParametrischePlaatsing with exactly
    /// one global control point, that point is added as a DhGeControlePunt. That is the element
    /// type GeefVrijheidsRichtingen and FixeerRichtingenIn3D search for. Models with more elements
    /// or more control points stay unchanged.
    /// </summary>
    void BewerkObleroParametrischeDefinities(DhGeGeometrie DhgBron)
    {
			if (DhgBron.Model3D.Count == 1 && DhgBron.Model3D[0] is DhGe2DObleroParametrischePlaatsing)
			{
				DhGePunten ControlePunten = (DhgBron.Model3D[0] as DhGe2DObleroParametrischePlaatsing).GlobaleControlePunten;
				if (ControlePunten.Count == 1)
				{
					DhGeControlePunt ControlePunt = new DhGeControlePunt(ControlePunten[0]);
					DhgBron.Model3D.Add(ControlePunt);
				}
			}
			if (DhgBron.Model2D5.Count == 1 && DhgBron.Model2D5[0] is DhGe2DObleroParametrischePlaatsing)
			{
				DhGePunten ControlePunten = (DhgBron.Model2D5[0] as DhGe2DObleroParametrischePlaatsing).GlobaleControlePunten;
				if (ControlePunten.Count == 1)
				{
					DhGeControlePunt ControlePunt = new DhGeControlePunt(ControlePunten[0]);
					DhgBron.Model2D5.Add(ControlePunt);
				}
			}
			// Snedes get the same treatment, but only when the snede itself is a
			// DhGe2DObleroParametrischeDefinitie.
			for (int i = 0; i < DhgBron.Snedes.Count; i++)
			{
				if (DhgBron.Snedes[i] is DhGe2DObleroParametrischeDefinitie && DhgBron.Snedes[i].Count == 1 && DhgBron.Snedes[i][0] is DhGe2DObleroParametrischePlaatsing)
				{
					DhGePunten ControlePunten = (DhgBron.Snedes[i][0] as DhGe2DObleroParametrischePlaatsing).GlobaleControlePunten;
					if (ControlePunten.Count == 1)
					{
						DhGeControlePunt ControlePunt = new DhGeControlePunt(ControlePunten[0]);
						DhgBron.Snedes[i].Add(ControlePunt);
					}
				}
			}
		}
    #endregion
  }
}
