/*
 * Generates nine sample roof-definition files from hand-placed polylines labelled goot or nok.
 * Maakvoorbeelden builds each sample as a list of (label, polyline) pairs, then constructs one
 * instance per sample. The constructor does all the work: it creates a fresh geometry holding the
 * shared line definition, places every polyline with its label as the Type text value, and writes
 * the result. The files are named by sample index inside pad, dakdefinitie0.dhg through
 * dakdefinitie8.dhg.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LorsaLin;
using DhDaken;
using DhGeometrie;
using p = DhGeometrie.DhGePunt;

namespace DhDaken
{
    public class DhDakVoorbeeldenHoogteKaartUitwisseling
    {
        /// <summary>
        /// Point lists are reused across samples; for example, punten1 serves as a goot in samples
        /// 0, 1, 2, 7 and 8, so changing its coordinates changes all five files.
        /// </summary>
        public static void Maakvoorbeelden(string pad)
        {
            List<List<Tuple<string, DhGePolylijn>>> voorbeelden =
                new List<List<Tuple<string, DhGePolylijn>>>();
            DhGePunten punten1 = new DhGePunten();
            DhGePunten punten2 = new DhGePunten();
            DhGePunten punten3 = new DhGePunten();
            // Sample 0 has two roughly parallel goot lines near x 1500 and x 7500 at about z 5500,
            // with one nok midway at x about 4500 and z 8000.
            punten1.Add(new p(1500, 2500, 5500));
            punten1.Add(new p(1502, 8500, 5501));
            punten2.Add(new p(7502, 2502, 5500));
            punten2.Add(new p(7501, 8499, 5500));
            punten3.Add(new p(4502, 2501, 8000));
            punten3.Add(new p(4498, 8501, 8000));
            DhGePunten punten4 = new DhGePunten();
            punten4.Add(new p(4500, 4500, 8000));
            punten4.Add(new p(4500, 6500, 8000));
            List< Tuple< string,DhGePolylijn>> polylijnen1 = new List<Tuple<string, DhGePolylijn>>();
            polylijnen1.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten1)));
            polylijnen1.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten2)));
            polylijnen1.Add(new Tuple<string, DhGePolylijn>("nok",new DhGePolylijn(punten3)));
            voorbeelden.Add(polylijnen1);
            
            DhGePunten punten5 = new DhGePunten();
            DhGePunten punten6 = new DhGePunten();
            punten5.Add(new p(3001, 2500, 7502));
            punten5.Add(new p(3000, 8501, 7500));
            punten6.Add(new p(6003, 2500, 7504));
            punten6.Add(new p(6003, 8500, 7503));
            List<Tuple<string, DhGePolylijn>> polylijnen2 = new List<Tuple<string, DhGePolylijn>>();
            polylijnen2.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten1)));
            polylijnen2.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten2)));
            polylijnen2.Add(new Tuple<string, DhGePolylijn>("nok", new DhGePolylijn(punten3)));
            // Sample 1 repeats sample 0 and adds two more nok lines near x 3000 and x 6000 at
            // about z 7500.
            polylijnen2.Add(new Tuple<string, DhGePolylijn>("nok", new DhGePolylijn(punten5)));
            polylijnen2.Add(new Tuple<string, DhGePolylijn>("nok", new DhGePolylijn(punten6)));
            voorbeelden.Add(polylijnen2);
            
            List<Tuple<string, DhGePolylijn>> polylijnen3 = new List<Tuple<string, DhGePolylijn>>();
            polylijnen3.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten1)));
            polylijnen3.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten2)));
            polylijnen3.Add(new Tuple<string, DhGePolylijn>("nok", new DhGePolylijn(punten4)));
            // Sample 2 closes the outline: these two goot segments join the last points and the
            // first points of punten1 and punten2, while the shorter nok punten4 runs only from y
            // 4500 to 6500.
            polylijnen3.Add(new Tuple<string, DhGePolylijn>("goot",
                new DhGePolylijn(punten1.Last(), punten2.Last())));
            polylijnen3.Add(new Tuple<string, DhGePolylijn>("goot",
                          new DhGePolylijn(punten1.First(), punten2.First())));
            voorbeelden.Add(polylijnen3);

            DhGePunten punten7 = new DhGePunten();
            DhGePunten punten8 = new DhGePunten();
            DhGePunten punten9 = new DhGePunten();
            // Sample 3 uses three-point polylines, so each goot and the nok bend once at a corner.
            punten7.Add(new p(1502, 1, 5500));
            punten7.Add(new p(1500, 8500, 5500));
            punten7.Add(new p(12000, 8500, 5500));
            punten8.Add(new p(7500, 3, 5500));
            punten8.Add(new p(7500, 2500, 5500));
            punten8.Add(new p(12000, 2500, 5500));
            punten9.Add(new p(4502, 3, 8001));
            punten9.Add(new p(4501, 4247, 8002));
            punten9.Add(new p(11999, 4248, 8005));
            List<Tuple<string, DhGePolylijn>> polylijnen4 = new List<Tuple<string, DhGePolylijn>>();
            polylijnen4.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten7)));
            polylijnen4.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten8)));
            polylijnen4.Add(new Tuple<string, DhGePolylijn>("nok", new DhGePolylijn(punten9)));
            voorbeelden.Add(polylijnen4);

            DhGePunten punten10 = new DhGePunten();
            // Sample 4 is a single goot polyline through four corners, with no nok.
            punten10.Add(new p(1500, 2500, 5500));
            punten10.Add(new p(1500, 8500, 5500));
            punten10.Add(new p(7500, 8500, 5500));
            punten10.Add(new p(7500, 2500, 5500));
            List<Tuple<string, DhGePolylijn>> polylijnen5 = new List<Tuple<string, DhGePolylijn>>();
            polylijnen5.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten10)));
            voorbeelden.Add(polylijnen5);

            List<Tuple<string, DhGePolylijn>> polylijnen6 = new List<Tuple<string, DhGePolylijn>>();
            // Sample 5 reuses punten7 and punten9 without punten8, leaving one goot and one nok.
            polylijnen6.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten7)));
            polylijnen6.Add(new Tuple<string, DhGePolylijn>("nok", new DhGePolylijn(punten9)));
            voorbeelden.Add(polylijnen6);
            
            DhGePunten punten11 = new DhGePunten();
            DhGePunten punten12 = new DhGePunten();
            DhGePunten punten13 = new DhGePunten();
            // Sample 6 has a bent goot, a short straight goot from y 0 to 2500, and a nok that
            // turns at y 4250.
            punten11.Add(new p(1500, 0, 5500));
            punten11.Add(new p(1500, 8500, 5500));
            punten11.Add(new p(7500, 8500, 5500));
            punten12.Add(new p(7500, 0, 5500));
            punten12.Add(new p(7500, 2500, 5500));
            punten13.Add(new p(4500, 0, 8000));
            punten13.Add(new p(4500, 4250, 8000));
            punten13.Add(new p(7500, 4250, 8000));
            List<Tuple<string, DhGePolylijn>> polylijnen7 = new List<Tuple<string, DhGePolylijn>>();
            polylijnen7.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten11)));
            polylijnen7.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten12)));
            polylijnen7.Add(new Tuple<string, DhGePolylijn>("nok", new DhGePolylijn(punten13)));
            voorbeelden.Add(polylijnen7);

            DhGePunten punten14 = new DhGePunten();
            punten14.Add(new p(7502, 2501, 8000));
            punten14.Add(new p(7501, 8501, 8000));
            List<Tuple<string, DhGePolylijn>> polylijnen8 = new List<Tuple<string, DhGePolylijn>>();
            polylijnen8.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten1)));
            // Sample 7 pairs goot punten1 with a single nok near x 7500 at z 8000.
            polylijnen8.Add(new Tuple<string, DhGePolylijn>("nok", new DhGePolylijn(punten14)));
            voorbeelden.Add(polylijnen8);
            

            DhGePunten punten15 = new DhGePunten();
            punten15.Add(new p(7502, 2501, 8000));
            punten15.Add(new p(7501, 5505, 8000));
            List<Tuple<string, DhGePolylijn>> polylijnen9 = new List<Tuple<string, DhGePolylijn>>();
            DhGePunten punten16 = new DhGePunten();
            // Sample 8 has punten15 ending near y 5505, while punten16 starts at y 5500 at the
            // lower height z 6750.
            punten16.Add(new p(4502, 5500, 6750));
            punten16.Add(new p(4498, 8501, 6750));
            polylijnen9.Add(new Tuple<string, DhGePolylijn>("goot", new DhGePolylijn(punten1)));
            polylijnen9.Add(new Tuple<string, DhGePolylijn>("nok", new DhGePolylijn(punten15)));
            polylijnen9.Add(new Tuple<string, DhGePolylijn>("nok", new DhGePolylijn(punten16)));
            voorbeelden.Add(polylijnen9);

            // The index i names the output file, so the order in which samples are added fixes
            // their file names.
            for (int i = 0; i < voorbeelden.Count; i++)
            {
                new DhDakVoorbeeldenHoogteKaartUitwisseling(voorbeelden[i], i,pad);
            }
        }
        /// <summary>
        /// Adds the line definition at most once per geometry; the early return leaves an existing
        /// definition with that name unchanged.
        /// </summary>
        private void MaakBasisDefinitieLijnVormig(string componentNaam, DhGeGeometrie DoelDatabase)
        {
            if (DoelDatabase.ModelDefinities[componentNaam] != null)
                return;

            DhGe2DLijnvormigeDefinitie rc = new DhGe2DLijnvormigeDefinitie(componentNaam);
            rc.Add(new DhGeReferentiePunt());

            DhGeTekenStijl ts = new DhGeTekenStijl();
            ts.LijnStijl = new DhGeLijnStijl();
            // Gives a black line of thickness 0.25 and an opaque white fill, each with
            // DhGeSchaalSet(true).
            ts.LijnStijl.Add(new DhGeSchaalLijnStijl(System.Drawing.Color.Black, new DhGeSchaalSet(true)) { Dikte = 0.25 });
            ts.VlakStijl = new DhGeVlakStijl();
            System.Drawing.Color hulpkleur = System.Drawing.Color.FromArgb(255, 255, 255, 255);
            ts.VlakStijl.Add(new DhGeVlakMassief(hulpkleur, new DhGeSchaalSet(true)));
            // The fresh Guid links the draw style to the definition: it becomes the style's
            // ObjectId and is also the id passed to the offset placement below, so both must use
            // the same value.
            System.Guid hulpguid = System.Guid.NewGuid();
            ts.ObjectId = hulpguid;
            DoelDatabase.AfbeeldDefinities.Add(ts);

            DhGe2DOffsetPlaatsing op = new DhGe2DOffsetPlaatsing("", 0, 0, hulpguid);
            op.SchaalSet = new DhGeSchaalSet(true);
            rc.Add(op);
            // The style is already in AfbeeldDefinities before the definition that refers to it is
            // added.
            DoelDatabase.ModelDefinities.Add(rc);
        }
        private DhGeGeometrie MaakBasisGeometrie()
        {
            DhGeGeometrie rc = new DhGeGeometrie();

            // The definition must exist before the constructor places polylines that refer to it
            // by the name DakDefLijn.
            MaakBasisDefinitieLijnVormig("DakDefLijn", rc);
            rc.Model3D = new DhGe3DModel();
            return rc;
        }
        public DhDakVoorbeeldenHoogteKaartUitwisseling(List<Tuple<string, DhGePolylijn>> voorbeeld, int index, string pad)
        {
            DhGeGeometrie geo = MaakBasisGeometrie();
            foreach (var lijn in voorbeeld)
            {
                // Every polyline uses the same definition, so only the Type text value, goot or
                // nok, tells them apart in the file.
                DhGe2DLijnvormigePlaatsing pl = new DhGe2DLijnvormigePlaatsing("DakDefLijn", lijn.Item2, new DhGeSchaalSet(true));
                pl.WeergaveStatus = WeergaveStatusType.Verplicht;
                pl.ZetTekstWaarde("Type", lijn.Item1);
                geo.Model3D.Add(pl);
            }
            // The file name joins pad and the index with a backslash; for example, index 3 writes
            // dakdefinitie3.dhg inside pad.
            geo.Write($"{pad}\\dakdefinitie{index}.dhg");
        }
    }


}
