using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.Kluis2;
using DhDocument;
using DhObject;
using DorviNo;
using GalreLin;
using LorsaLin;
using Regelgeving;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using K = DorviNo.DhDbKlasseEnum;

namespace Examples
{
    /// <summary>
    /// Maatwerkadvies MAP THERMOSTAAT:KOOKGAS[:FUNCTIE]... : a building model in MAP with a building (R_c increase 0.3, AOR
    ///                                  factor 0.8), its usable area, one climate zone and per argument a calculation zone
    ///                                  (thermostat setting) holding a usage function (Woonfunctie or Kantoorfunctie; gas for
    ///                                  cooking); the custom-advice parameters (MaatwerkadviesAnalysis) and the messages.
    /// </summary>
    public static class Maatwerkadvies
    {
        public static void Run(string[] args)
        {
            DhObject.DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.TestApplicatie01;
            Directory.CreateDirectory(args[0]);
            DhDbFiler.SupportDirPad = Path.GetFullPath(args[0]);
            DhObject.DhDll.Opstarten();
            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            // The building passed in is new and empty; everything comes from the model.
            MWAData mwa = MaatwerkadviesAnalysis.AnalyseParametersMWA(Model(Path.GetFullPath(args[0]), args.Skip(1).ToArray()), new NTA8800Building(), out RegelgevingValidatie res);
            Console.WriteLine($"R_c-toename {mwa.DeltaHeatResistance}, AOR-factor {mwa.CorrectionFactorAOR}, thermostaat {mwa.SetpointHeating}, kookgas {mwa.GasUseCooking}");
            foreach (RegelgevingValidatieItem i in res.Items) Console.WriteLine(i.Resultaat + ": " + i.Melding);
        }

        /// <summary>
        /// Keys are the class's enum name plus the object name, for example "RUGKM". Every Nieuw
        /// overwrites the key for its class and name.
        /// </summary>
        static readonly Dictionary<string, Guid> mIds = new Dictionary<string, Guid>();
        /// <summary>
        /// These four properties live on the one room-group characteristic, so every group can hold
        /// them.
        /// </summary>
        static readonly Guid[] mEigenschappen = { Property.RoomGroupMWADeltaHeatResistance, Property.RoomGroupMWAReductionFactorAOR, Property.RoomGroupThermostatSetting, Property.RoomGroupMWAGasUseCooking };

        /// <summary>The store (room-group kinds with the properties above on their characteristic) and the model on it.</summary>
        public static DhGebouwModel.DhGebouwModel Model(string map, string[] zones)
        {
            Directory.CreateDirectory(Path.Combine(map, "model"));
            Guid db = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("magazijn", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            DhDbKluis2Manager.ZetPartitieWriterGroep(db, db, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
            var m = new DhModel { DatabaseId = db };
            // The RUG object must come first, because Nieuw adds every later object to it as a
            // part.
            Nieuw(m, K.RUG, "", Guid.NewGuid());
            // The building kind keeps the fixed id DeelObjectIds.GebouwType.
            Nieuw(m, K.RUGSO, "Gebouw", DeelObjectIds.GebouwType);
            // Only these names exist as kinds. A FUNCTIE other than Woonfunctie or Kantoorfunctie
            // fails in Groep.
            foreach (string s in new[] { "Oppervlakte NEN 2580", "Energieprestatiegroep", "Woonfunctie", "Kantoorfunctie" }) Nieuw(m, K.RUGSO, s, Guid.NewGuid());
            // The empty type is used by the building, the area group and the function groups.
            foreach (string s in new[] { "", "Klimatiseringszone", "Rekenzone" }) Nieuw(m, K.RUGST, s, Guid.NewGuid());
            Nieuw(m, K.RUGOPB, "", Guid.NewGuid());
            Nieuw(m, K.RUGKM, "", Guid.NewGuid());
            foreach (Guid p in mEigenschappen)
            {
                var item = new DhItemEigenschap(p) { Naam = p.ToString(), WaardeType = eItemWaardeType.DhDouble };
                m.GeefItemContainer(K.RUGKM).Items.Add(item);
                item.WijzigStatus = eWijzigStatus.DhNieuw;
                DhItem i = item.MaakAfhankelijkItem(item);
                m[mIds[K.RUGKM + ""]].Items.Add(i);
                i.WijzigStatus = eWijzigStatus.DhNieuw;
            }
            // The store has to be saved before it is reread below.
            if (!new DhObjectDocument { DatabaseId = db, BestandsNaam = Path.Combine(map, "magazijn.xml"), Inhoud = m }.Opslaan().Resultaat) throw new IOException("magazijn niet opgeslagen");
            var magazijn = new DhModel { DatabaseId = db, DatabaseGroepId = db };
            magazijn.LezenIncompleet(false);

            var gm = new DhGebouwModel.DhGebouwModel();
            if (!gm.Open(magazijn, Path.Combine(map, "model", "Opslag.sdf"), true).Resultaat) throw new IOException("model niet geopend");
            // The building group is at the top; Guid.Empty means it gets no link upward.
            Guid gebouw = Groep(gm, "Gebouw", "", Guid.Empty);
            gm.WijzigInstantieEigenschapWaarde(gebouw, Property.RoomGroupMWADeltaHeatResistance, 0.3);
            gm.WijzigInstantieEigenschapWaarde(gebouw, Property.RoomGroupMWAReductionFactorAOR, 0.8);
            // This makes the chain building, area group, climate zone; each calculation zone then
            // goes under the climate zone.
            Guid klimaat = Groep(gm, "Energieprestatiegroep", "Klimatiseringszone", Groep(gm, "Oppervlakte NEN 2580", "", gebouw));
            foreach (string z in zones)
            {
                // Each argument is THERMOSTAAT:KOOKGAS[:FUNCTIE], with numbers in invariant
                // culture. Without KOOKGAS the line throws.
                string[] w = z.Split(':');
                Guid zone = Groep(gm, "Energieprestatiegroep", "Rekenzone", klimaat);
                gm.WijzigInstantieEigenschapWaarde(zone, Property.RoomGroupThermostatSetting, double.Parse(w[0], System.Globalization.CultureInfo.InvariantCulture));
                // The usage function is a group under its calculation zone, and it holds the
                // cooking gas value.
                gm.WijzigInstantieEigenschapWaarde(Groep(gm, w.Length > 2 ? w[2] : "Woonfunctie", "", zone), Property.RoomGroupMWAGasUseCooking, double.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture));
            }
            return gm;
        }

        static Guid Groep(DhGebouwModel.DhGebouwModel gm, string soort, string type, Guid boven)
        {
            // All groups share one RUG object, one opening and one characteristic; only the kind
            // and the type differ.
            Guid id = gm.VoegRuimtegroepToe(mIds[K.RUG + ""], mIds[K.RUGSO + soort], mIds[K.RUGST + type], mIds[K.RUGOPB + ""], mIds[K.RUGKM + ""]);
            if (boven != Guid.Empty) gm.KoppelRuimtegroep(id, boven);
            return id;
        }

        static void Nieuw(DhModel m, K klasse, string naam, Guid id)
        {
            DhDbObject o = DhModel.MaakObject(klasse);
            o.ObjectId = id;
            o.NaamTaalRegel = "";
            o.Naam = naam;
            m.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            mIds[klasse + naam] = id;
            // Every object except the RUG becomes a part of the RUG.
            if (klasse != K.RUG) ((DhBouwObject)m[mIds[K.RUG + ""]]).VoegDeelObjectToe((DhDeelObject)o);
        }
    }
}
