/*
 * Imports a .dhg geometry file into the open Revit project. Execute asks for the file, reads it
 * into mGeom and copies the configuration dialog's choices into the stage flags and join
 * tolerances. It then runs ImportVanGeometrie, the WoonConnectIn conversion, or both.
 * ImportVanGeometrie splits selected placements into their pieces and runs each enabled stage in a
 * fixed order; each stage runs in its own start/commit of one shared transaction. wandData,
 * KozijnData and KozijnInfo hold the wall and opening data shared by those stages. The two roof
 * helpers turn placements marked "dakgat" into extruded opening solids for a given roof segment.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using LorsaLin;
using DhDocument;
using DhGeometrie;
using ZenneZo;
using DhRevitCommonUI;
using DhRevitDBBCommon;
using WinForms = System.Windows.Forms;
using ElementId = Autodesk.Revit.DB.ElementId;
using Line = Autodesk.Revit.DB.Line;
using Wall = Autodesk.Revit.DB.Wall;
using XYZ = Autodesk.Revit.DB.XYZ;


namespace RevitDBBImport
{
    /// <summary>
    /// Pairs a wall's ElementId with the opening polygons collected for it; the list starts empty,
    /// so callers can add to it without a null check.
    /// </summary>
    public class wandData
    {
        public ElementId WallId;
        public List<DhGePolygoon> WallOpeningen = new List<DhGePolygoon>();


        public wandData(ElementId id)
        {
            WallId = id;
        }
    }
    /// <summary>
    /// Links one opening polygon to a wall id with a distance value; minHoogteGat starts at 0 until
    /// a caller sets it.
    /// </summary>
    public class KozijnData
    {
        public ElementId WallId;
        public DhGePolygoon polygon;
        public double dist;
        public double minHoogteGat;
        public KozijnData(ElementId id, DhGePolygoon polyGat, double afstand)
        {
            WallId = id;
            polygon = polyGat;
            dist = afstand;
            minHoogteGat = 0;
        }
    }
    /// <summary>
    /// The constructor fills every field except mGaten, which stays null until a caller assigns a
    /// list.
    /// </summary>
    public class KozijnInfo
    {
        public XYZ mInsert;
        public double mHoek;
        public DhGeTransformatie mRotatie;
        public int mNlsfb;
        public string mWuid;
        public bool mCutWithVoids;
        public string mMerk;
        public List<KozijnData> mGaten;
        public KozijnInfo(XYZ insert, double hoek, DhGeTransformatie rotatie, int nlsfb, string wuid, string merk, bool cutWithVoids)
        {
            mHoek = hoek; mInsert = insert; mRotatie = rotatie; mNlsfb = nlsfb; mWuid = wuid; mMerk = merk; mCutWithVoids = cutWithVoids;
        }
    }

	public partial class WCGebouwImport : IExternalCommand
	{
        private List<DhGe2DObleroParametrischePlaatsing> wandGaten = new List<DhGe2DObleroParametrischePlaatsing>();
        /// <summary>
        /// Keyed by wall ElementId; ImportVanGeometrie replaces it with a new, empty dictionary at
        /// the start of each import.
        /// </summary>
        private Dictionary<ElementId, wandData> mKozijnWallData = new Dictionary<ElementId, wandData>();

        //bouw elementen
        bool wandenVerwerken = true;
        bool vloerenVerwerken = true;
        bool dakenVerwerken = true;
        bool kozijnenVerwerken = true;
        bool GUIDSVerwerken = true;
        bool overigeVerwerken = true;
        bool roomsVerwerken = true;
        bool joinsUitVoeren = true;
        bool tekstenVerwerken = true;
        bool matenVerwerken = true;
        bool drsnVerwerken = true;
        bool stramienVerwerken = true;

        //join
        double angleAccuracy = 0.01;
        /// <summary>
        /// Together with angleAccuracy, this is handed to CElementJoiner in the join stage; Execute
        /// overwrites both with the values typed in the configuration dialog.
        /// </summary>
        double distAccuracy = 0.01;

		/// <summary>
		/// Read through ErrorLog; if it holds any entries when ImportVanGeometrie finishes, they
		/// are shown in an error dialog instead of the completion message.
		/// </summary>
		private List<string> mErrorLog = new List<string>();

		/// <summary>
		/// Returns an area plan for the storey at verdiepingshoogte, reusing an existing plan when
		/// one fits. It creates a new one on the level from GeefLevel only when the named
		/// AreaScheme exists. It returns null when the project has no scheme of that name.
		/// </summary>
		ViewPlan GeefAreaPlan(double verdiepingshoogte, string areaScheme)
		{
            double hoogte = verdiepingshoogte.MToF();

            FilteredElementCollector f = new FilteredElementCollector(mProjDoc).OfClass(typeof(ViewPlan));
			ViewPlan vp = null;
			if (f.Count() > 0)
			{
				// A plan is reused only when its area scheme name matches and its level elevation
				// equals the MToF-converted height exactly (==).
				vp = f.FirstOrDefault(v => (v as ViewPlan).AreaScheme != null && (v as ViewPlan).AreaScheme.Name == areaScheme
					&& v.getLevelOfElement().Elevation == hoogte) as ViewPlan;
			}
			if (vp == null)
			{
				f = new FilteredElementCollector(mProjDoc).OfClass(typeof(AreaScheme));
				AreaScheme area = null;
				if (f.Count() > 0)
				{
					// If no scheme has this name, area is null and no area plan is created.
					area = f.FirstOrDefault(s => s.Name == areaScheme) as AreaScheme;
					if (area == null)
						return null;
					double verdiepingsslot;
                    // GeefLevel also returns verdiepingsslot, which passes through MToF before
                    // ZetLevel applies it to the new plan.
                    Level lg = GeefLevel(verdiepingshoogte, out verdiepingsslot);
					vp = ViewPlan.CreateAreaPlan(mProjDoc, area.Id, lg.Id);
                    ZetLevel(vp, lg, verdiepingsslot.MToF());
				}
			}
			return vp;
		}
		/// <summary>
		/// Geeft sparingen in daken met polylijnen
		/// </summary>
		private List<DhGeExtrudedPolygon> GeefDakOpeningenVanLijn(List<DhGe2DVlakvormigePlaatsing> candidaten, DhGeLijnSegment daksegment)
		{
			List<DhGeExtrudedPolygon> openingen = new List<DhGeExtrudedPolygon>();
			// Both tolerances are static, so the looser values (angle 0.00002, point 0.18) apply
			// to all geometry code until they are set back to 0.00001 and 0.05 below.
			DhGeRichting.HoekTolerantie = 0.00002;
            DhGePunt.PuntTolerantie = 0.18;
			foreach (DhGe2DVlakvormigePlaatsing vvp in candidaten)
			{
				if (((DhGeModelPlaatsing)vvp).TekstWaardes["Markering"].Contains("dakgat"))
				{
					// The diagonal from outline point 0 to point 2 stands for the opening's line;
					// it is built in the placement's local coordinates.
					DhGeLijnSegment snd = new DhGeLijnSegment(((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[0], ((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[2]);//naar lokaal brengen
					// Placement transform is the location transform times NaarGlobaal, then moved
					// by vvp.Punt; the same transform later places the rectangle built below.
					DhGeTransformatie plaatsing = ((DhGeModelPlaatsing)vvp).GeefLokatieTransformatie() * ((DhGeModelPlaatsing)vvp).NaarGlobaal;
					plaatsing.Verplaats(vvp.Punt);
					snd.Transformeer(plaatsing); //en terugschuiven naar globaal
					// Only openings whose diagonal lies on the same carrier as the roof segment,
					// within the loosened tolerances, become openings of this roof.
					if (((DhGeSegment)snd).ZelfdeDrager((DhGeSegment)daksegment))
					{	//dicht bij het sparinglijnsegment: 
						// Builds a closed vertical rectangle over the diagonal: outline points 0
						// and 2 at ReferentieHoogte, the same points at ReferentieHoogte +
						// ElementHoogte, and point 0 repeated to close it.
						DhGePunten pnts = new DhGePunten();
						pnts.Add(new DhGePunt(((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[0].x, ((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[0].y, ((DhGeElement)vvp).HoogteInfo.ReferentieHoogte));
						pnts.Add(new DhGePunt(((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[2].x, ((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[2].y, ((DhGeElement)vvp).HoogteInfo.ReferentieHoogte));
						pnts.Add(new DhGePunt(((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[2].x, ((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[2].y, ((DhGeElement)vvp).HoogteInfo.ReferentieHoogte + ((DhGeElement)vvp).HoogteInfo.ElementHoogte));
						pnts.Add(new DhGePunt(((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[0].x, ((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[0].y, ((DhGeElement)vvp).HoogteInfo.ReferentieHoogte + ((DhGeElement)vvp).HoogteInfo.ElementHoogte));
						pnts.Add(new DhGePunt(((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[0].x, ((DhGePolylijn)vvp.Oppervlak.Buitenkant).PolylijnPunten[0].y, ((DhGeElement)vvp).HoogteInfo.ReferentieHoogte));

						DhGePolygoon externePerimeter = new DhGePolygoon(pnts);
						externePerimeter.Transformeer(plaatsing);

						DhGeOppervlak oppervlak = new DhGeOppervlak(externePerimeter);
						// Copies the plane's NaarGlobaal and moves it by its own third column. The
						// outline is then extruded by -300 in that frame, producing the opening
						// solid.
						DhGeTransformatie projectietransform = ((DhGeObject)((DhGeBasisVlakPlat)oppervlak.BasisVlak).NaarGlobaal).Copy() as DhGeTransformatie;
						projectietransform.Verplaats(projectietransform.GeefKolommen()[2]);
						DhGeExtrudedPolygon dakgat = new DhGeExtrudedPolygon(oppervlak.Buitenkant, -300, projectietransform);
						openingen.Add(dakgat);
					}
				}
			}
			DhGeRichting.HoekTolerantie = 0.00001;
            DhGePunt.PuntTolerantie = 0.05;
            return openingen;
		}
		/// <summary>
		/// Geeft sparingen in daken met vlakken
		/// </summary>
		private List<DhGeExtrudedPolygon> GeefDakOpeningenVanVlak(List<DhGe2DVlakvormigePlaatsing> candidaten, DhGeLijnSegment daksegment)
		{
			List<DhGeExtrudedPolygon> openingen = new List<DhGeExtrudedPolygon>();
			// The roof segment is wrapped in a polyline so the opening outline can be intersected
			// with it.
			DhGePolylijn plSegment = new DhGePolylijn(daksegment);//als polylijn voor snijden
			foreach (DhGe2DVlakvormigePlaatsing vvp in candidaten)
			{
				if (((DhGeModelPlaatsing)vvp).TekstWaardes["Markering"].Contains("dakgat"))
				{
					DhGePolylijn op = new DhGePolygoon(vvp.Oppervlak.Buitenkant);//als polygoon voor oppervlak
					DhGeTransformatie plaatsing = ((DhGeModelPlaatsing)vvp).GeefLokatieTransformatie() * ((DhGeModelPlaatsing)vvp).NaarGlobaal;
					// The local point (0, 0, ReferentieHoogte) is transformed before the vvp.Punt
					// shift, so center holds only the location and NaarGlobaal part of the
					// placement.
					DhGePunt center = new DhGePunt(0, 0, ((DhGeElement)vvp).HoogteInfo.ReferentieHoogte);
					plaatsing.Transformeer(center);
					plaatsing.Verplaats(vvp.Punt);
					op.Transformeer(plaatsing);
					// The opening belongs to this roof when its placed outline crosses the segment
					// at least once.
					if (op.Snij(plSegment).Count > 0)
					{	//dicht bij het sparinglijnsegment
						plaatsing.Verplaats(center);
						// The untransformed outer boundary is extruded by ElementHoogte; placing
						// it is left to the transform, which by now also carries the center shift.
						DhGeExtrudedPolygon dakgat = new DhGeExtrudedPolygon(vvp.Oppervlak.Buitenkant, ((DhGeElement)vvp).HoogteInfo.ElementHoogte, plaatsing);
						openingen.Add(dakgat);
					}
				}
			}
			return openingen;
		}
		public void ImportVanGeometrie(UIApplication UIApplication, DhGeGeometrie geometrie)
		{
			mApplication = UIApplication.Application;
			mProjDoc = UIApplication.ActiveUIDocument.Document;
			// The import stops with a message while the project has no path, so an unsaved project
			// gets no changes.
			if (String.IsNullOrWhiteSpace(mProjDoc.PathName))
			{
				UIHelperFuncties.ProjectMoetEerstOpgeslagenWordenMelding();
				return;
			}
			mKozijnWallData = new Dictionary<ElementId, wandData>();

			DhGe3DModel rest = new DhGe3DModel();
            Autodesk.Revit.DB.FailureHandlingOptions failOpt;
            warning failure;
            // Matching placements are replaced by their split pieces, and i is reset to the list
            // end so those pieces are examined too. Example: [A,B,C] with C split into C1,C2
            // becomes [A,B,C1,C2] with i=4, and after i-- the loop checks C2. The loop ends only
            // once no piece matches a filter.
            for (int i = geometrie.Model3D.Count - 1; i >= 0; i--)
			{
                //filteren dwb's
                if (((DhGeElement)geometrie.Model3D[i] as DhGeModelPlaatsing) is DhGeModelPlaatsing)
				{
					DhGeModelPlaatsing mp = ((DhGeElement)geometrie.Model3D[i] as DhGeModelPlaatsing);
					// Placements on a layer whose name contains "01" are split unless their code
					// is "D31FD-3D".
					if (mp.Laag.Naam.Contains("01") && mp.Code != "D31FD-3D")
					{	//eerst in atomaire stukken kappen
						geometrie.Model3D.AddRange(mp.Splits());
						geometrie.Model3D.RemoveAt(i);
						i = geometrie.Model3D.Count;
						continue;
					}
				}// filteren sparingen
				if ((geometrie.Model3D[i] as DhGe2DVormvastePlaatsing) is DhGe2DVormvastePlaatsing)
				{ 
					DhGe2DVormvastePlaatsing vvp = ((DhGeElement)geometrie.Model3D[i] as DhGe2DVormvastePlaatsing);
					// Vormvaste placements are split unless their layer name contains "30" or "31"
					// or their code is "D31FD-3D".
					if (!vvp.Laag.Naam.Contains("30") && !vvp.Laag.Naam.Contains("31") && ((DhGeModelPlaatsing)vvp).Code != "D31FD-3D")
					{	//eerst in atomaire stukken kappen
						geometrie.Model3D.AddRange(((DhGeModelPlaatsing)vvp).Splits());
						geometrie.Model3D.RemoveAt(i);
						i = geometrie.Model3D.Count;
						continue;
					}
				}
				// filteren deuren en stramienen
				if ((geometrie.Model3D[i] as DhGe2DObleroParametrischePlaatsing) is DhGe2DObleroParametrischePlaatsing)
				{
					DhGe2DObleroParametrischePlaatsing ap = geometrie.Model3D[i] as DhGe2DObleroParametrischePlaatsing;
					// No continue here, but the loop's i-- has the same effect and resumes at the
					// new last element.
					if (ap.Laag.Naam.Contains("21") || ap.Laag.Naam.Contains("22") || ap.Code.Contains("STRASL1M"))
					{
						geometrie.Model3D.AddRange(ap.Splits());
						geometrie.Model3D.RemoveAt(i);
						i = geometrie.Model3D.Count;
					}
				}
			}
			// bewaren voor later
			mGeom = geometrie;
			mGedaan = new DhGe3DModel();
			// bouwdelen
			mTransaction = new Transaction(mProjDoc, "Verwerk dhg");
            failOpt = mTransaction.GetFailureHandlingOptions();
            failure = new warning();
            failOpt.SetFailuresPreprocessor(failure);
            mTransaction.SetFailureHandlingOptions(failOpt);
            if (wandenVerwerken)
			{
				mTransaction.Start();
				VerwerkWanden();
				mTransaction.Commit();
			}
			if (vloerenVerwerken)
			{
				mTransaction.Start();
				VerwerkVloeren();
				mTransaction.Commit();
			}
            if (dakenVerwerken)
			{
				mTransaction.Start();
				VerwerkDak();
				mTransaction.Commit();
			}
            if (kozijnenVerwerken)
			{
				mTransaction.Start();
				VerwerkKozijnen();
				mTransaction.Commit();
			}
			//Sparingen in BCB-objecten
			for (int i = mGeom.Model3D.Count - 1; i >= 0; i--)
			{
				// Runs backwards, so removing element i never shifts the unvisited ones. Split
				// pieces are appended past i and are not revisited; a placement whose split is
				// empty is just removed.
				if ((mGeom.Model3D[i] as DhGeModelPlaatsing) != null && (mGeom.Model3D[i] as DhGeModelPlaatsing) is DhGe2DVormvastePlaatsing && !BCBCodering.AFIsHDHBOTCode((mGeom.Model3D[i] as DhGeModelPlaatsing).Code))
				{	// eigen sparingen negeren - die zijn allang meegenomen in kozijnen :)
					DhGeElementen pls = null;
					pls = (mGeom.Model3D[i] as DhGeModelPlaatsing).Splits();
					mGeom.Model3D.RemoveAt(i);
					if (pls.Count > 0)
					{
						mGeom.Model3D.AddRange(pls);
					}
				}
			}
			if (GUIDSVerwerken)
			{
				mTransaction.Start();
				String appendChars = String.Empty;
                VerwerkGeneriekeObjectenMetWUID(appendChars);
				mTransaction.Commit();
			}
			if (overigeVerwerken)
			{
				mTransaction.Start();
				VerwerkOverigeObjecten();
				mTransaction.Commit();
			}
            //ruimtes moeten na overige verwerken
			if (roomsVerwerken)
			{
				mTransaction.Start();
				VerwerkRoomsEnAreas();
				mTransaction.Commit();
			}
            //joins uitvoeren na verwerken ruimten
            if (joinsUitVoeren)
			{
				// One joiner and one filter are reused: the category is changed and set again
				// before each run, for walls, then floors, then roofs.
				CFilter catfilter = new CFilter(BuiltInCategory.OST_Walls);
				CElementJoiner eleJoin = new CElementJoiner(catfilter);
				eleJoin.AngleAccuracy = angleAccuracy;
				eleJoin.DistanceAccuracy = distAccuracy;
				eleJoin.execute(mProjDoc);

				// floor
				catfilter.filter = BuiltInCategory.OST_Floors;
				eleJoin.setFilter(catfilter);
				eleJoin.execute(mProjDoc);

				// roof
				catfilter.filter = BuiltInCategory.OST_Roofs;
				eleJoin.setFilter(catfilter);
				eleJoin.execute(mProjDoc);
			}
            if (tekstenVerwerken)
			{
				mTransaction.Start();
                VerwerkTeksten();
				mTransaction.Commit();
			}
            if (matenVerwerken)
			{
				mTransaction.Start();
                VerwerkMaten();
				mTransaction.Commit();
			}
            if (stramienVerwerken)
			{
				mTransaction.Start();
				verwerkStramienen();
				mTransaction.Commit();
			}
            if (drsnVerwerken)
			{
				mTransaction.Start();
				verwerkDoorsneden();
				mTransaction.Commit();
			}
			// Entries gathered by any stage are listed in the error dialog; with none, a short
			// completion message is shown.
			if (ErrorLog.Count > 0)
			{
				WCGebouwImportErrorLog errorMessage = new WCGebouwImportErrorLog();
				errorMessage.ErrorLog.AddRange(ErrorLog);
				errorMessage.ShowDialog();
			}
			else
			{
                TaskDialog.Show("Melding", "Import voltooid.");
			}
		}

        public List<string> ErrorLog
		{
			get { return mErrorLog; }
		}
        #region IExternalCommand Members
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
		{

			// The three libraries are started before any dhg geometry is read or created.
			LorsaLin.DhDll.Opstarten();
			DhGeometrie.DhDll.Opstarten();
            DhDocument.DhDll.Opstarten();
            mProjDoc = commandData.Application.ActiveUIDocument.Document;
			mApplication = commandData.Application.Application;
			string filenaam = null;
			// The dialog proposes "3D.dhg"; cancelling it ends the command with Result.Succeeded
			// and no changes.
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.DefaultExt = "dhg";
				dialog.FileName = "3D.dhg";
				dialog.Filter = "Geometrie bestanden (*.dhg)|*.dhg|Alle bestanden (*.*)|*.*";
				dialog.Title = "Openen";
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					filenaam = dialog.FileName;
				}
                else return Result.Succeeded;
            }
			if (String.IsNullOrWhiteSpace(filenaam))
				return Result.Succeeded;
			// inlezen van het dhg bestand met parameter uit de dialoog.
			mGeom = new DhGeGeometrie();
			try
			{
				// A read failure returns Result.Failed, with the exception text in message for
				// Revit to show.
				mGeom.Read(filenaam);
			}
			catch (Exception ex)
			{
				message = "Fout bij inlezen van dhg-bestand. Details: " + ex.Message;
				return Result.Failed;
			}
			WCGebouwImportConfig importConfig = new WCGebouwImportConfig();
			// Cancelling the configuration ends the command with Result.Cancelled after the file
			// has already been read.
			if (importConfig.ShowDialog() != DialogResult.OK)
			{
				return Result.Cancelled;
			}
			wandenVerwerken = importConfig.wandenVerwerken.Checked;
			vloerenVerwerken = importConfig.vloerenVerwerken.Checked;
			dakenVerwerken = importConfig.dakenVerwerken.Checked;
			kozijnenVerwerken = importConfig.kozijnenVerwerken.Checked;
			GUIDSVerwerken = importConfig.generiekeGUID.Checked;
			overigeVerwerken = importConfig.overigeVerwerken.Checked;
			roomsVerwerken = importConfig.roomsVerwerken.Checked;
			joinsUitVoeren = importConfig.join.Checked;
			tekstenVerwerken = importConfig.tekstenVerwerken.Checked;
			matenVerwerken = importConfig.maatlijnenVerwerken.Checked;
			stramienVerwerken = importConfig.stramienVerwerken.Checked;
			drsnVerwerken = importConfig.drsnVerwerken.Checked;

			// The text must be a number with a period as decimal separator; parsing uses the
			// invariant culture whatever the system locale.
			angleAccuracy = Double.Parse(importConfig.Hoeknauwkeurigheid.Text, CultureInfo.InvariantCulture);
			distAccuracy = Double.Parse(importConfig.Afstandnauwkeurigheid.Text, CultureInfo.InvariantCulture);

			// The two import options are independent; when both are checked, the Revit import runs
			// first.
			if (importConfig.checkBoxImportRevit.Checked)
			{
				ImportVanGeometrie(commandData.Application, mGeom);
			}
			if (importConfig.checkBoxImportAutoCAD.Checked)
			{
				// Both names sit in the chosen file's folder. For a file in folder D, the input is
				// D\woning.dhg and the result D\woning.dwg.
				string filenaamImport = Path.GetDirectoryName(filenaam) + @"\woning.dhg";
				string filenaamEindResultaat = Path.GetDirectoryName(filenaam) + @"\" + Path.GetFileNameWithoutExtension(filenaamImport) + ".dwg";
				// The DLL search path is set to the general program path before the call; any
				// exception WoonConnectIn throws is discarded and the command still returns
				// Succeeded.
				SetDllDirectory(LorsaLin.DhConfiguratie.GeefAlgemeenProgrammaPad());
				try
				{
					WoonConnectIn(filenaamImport, filenaamEindResultaat);
				}
				catch (Exception) { }
			}
			return Result.Succeeded;
		}
        #endregion
        /// <summary>
        /// Joins parallel basic walls on the same level whose type name starts with "21" and whose
        /// curve length is at least 2.
        /// </summary>
        public void WallJoins()
        {
            FilteredElementCollector col = new FilteredElementCollector(mProjDoc).OfClass(typeof(Wall));
            List<Wall> allwalls = new List<Wall>();

            foreach (Wall wall in col)
            {
                WallType wallType = wall.WallType;
                if ((wall.Location as LocationCurve).Curve.Length >= 2 && wall.WallType.Kind == WallKind.Basic && wallType.Name.Substring(0, 2).Equals("21"))
                {
                    allwalls.Add(wall);
                }
            }
            Transaction t = new Transaction(mProjDoc);
            Autodesk.Revit.DB.FailureHandlingOptions failOpt = t.GetFailureHandlingOptions();
            warning failure = new warning();
            failOpt.SetFailuresPreprocessor(failure);
            for (int i = 0; i < allwalls.Count; i++)
            {
                Wall firstTo = allwalls[i];
                // Each pass takes the first remaining wall and removes it, so each pair is tried
                // once. Example: [W1,W2,W3] gives W1 against W2 and W3, then W2 against W3, then
                // W3 against nothing.
                allwalls.RemoveAt(i--);
                Curve firstCurve = (firstTo.Location as LocationCurve).Curve;
                XYZ firstOrientation = firstTo.Orientation;
                for (int j = 0; j < allwalls.Count; j++)
                {
                    Wall secondTo = allwalls[j];
                    if (!JoinGeometryUtils.AreElementsJoined(mProjDoc, firstTo, secondTo) && !firstTo.Id.Equals(secondTo.Id))
                    {
                        if (firstTo.LevelId.Equals(secondTo.LevelId))
                        {
                            try
                            {
                                XYZ secondOrientation = secondTo.Orientation;
                                // Orientations count as parallel only when the absolute dot
                                // product equals exactly 1.
                                if (Math.Abs(firstOrientation.DotProduct(secondOrientation)).Equals(1))
                                {
                                    XYZ secondStartPoint = (secondTo.Location as LocationCurve).Curve.GetEndPoint(0);
                                    double distance = firstCurve.Distance(secondStartPoint);
                                    // Joins only when the second wall's start point lies between
                                    // 0.01 and 1.64 from the first wall's curve; exceptions from a
                                    // pair are caught and that pair is skipped.
                                    if (distance <= 1.64)
                                    {
                                        if (distance >= 0.01)
                                        {
                                            JoinGeometryUtils.JoinGeometry(mProjDoc, firstTo, secondTo);

                                        }
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                e.ToString();
                            }
                        }
                    }
                }
            }
        }
    }
}
