using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.Kluis2;
using DhDocument;
using DhObject;
using DorviNo;
using LorsaLin;
using Regelgeving;
using Regelgeving.Rapportage;
using K = DorviNo.DhDbKlasseEnum;
using DhDll = DhObject.DhDll;

namespace Examples
{
    /// <summary>
    /// Gebouwtoets MAP INVOER.txt: a building model in MAP made from INVOER, checked for purge ventilation (114) and fire
    /// safety (090); per check the verdict and each finding (result, part, message, requirement, achieved). INVOER lines:
    /// `groep NAAM SOORT;TYPE [BOVEN...] [EIGENSCHAP=GETAL...]` a room group (the first is the building; kinds as the model
    /// names them, `_` for a space: Oppervlakte_NEN_2580;Gebruiksoppervlakte_NEN_2580, Woonfunctie, Bouwbesluitgebied;Verblijfsgebied,
    /// Brandcompartiment, Subbrandcompartiment; properties vloeroppervlakte, gebruiksoppervlakte, aantal_personen),
    /// `ruimte NAAM GROEP M2` a habitable room with a wall to outside air, `raam RUIMTE M2 HOEK` a window in that wall.
    /// </summary>
    public static class Gebouwtoets
    {
        static readonly Dictionary<string, Guid> mIds = new Dictionary<string, Guid>();
        static readonly Dictionary<string, DhBasisGuidLijst> mDelen = new Dictionary<string, DhBasisGuidLijst>();

        public static void Run(string[] args)
        {
            DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.TestApplicatie01;
            string map = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(Path.Combine(map, "model"));
            DhDbFiler.SupportDirPad = map;
            DhDll.Opstarten();
            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            // Lines are split on single spaces, so a double space gives an empty word. Lines of
            // fewer than three words are dropped.
            var regels = File.ReadAllLines(args[1]).Select(r => r.Split(' ')).Where(r => r.Length > 2).ToList();
            Guid db = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("magazijn", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            DhDbKluis2Manager.ZetPartitieWriterGroep(db, db, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
            var m = new DhModel { DatabaseId = db };
            // This kind is created first with a fixed id, so a group of kind Brandcompartiment
            // reuses this object.
            Object(m, K.RUGSO, "Brandcompartiment", DeelObjectIds.Brand);
            // There is one building object per distinct SOORT;TYPE pair, named by that pair, which
            // is how Nieuw finds it for each groep line.
            foreach (var soort in regels.Where(r => r[0] == "groep").Select(r => r[2].Replace('_', ' ').Split(';')).Select(s => (s[0], s.Length > 1 ? s[1] : "")).Distinct())
                Bo(m, K.RUG, soort.Item1 + ";" + soort.Item2, (K.RUGSO, soort.Item1), (K.RUGST, soort.Item2), (K.RUGOPB, ""), (K.RUGKM, "Standaard"));
            Bo(m, K.RU, "kamer", (K.RUSO, "Verblijfsruimte"), (K.RUST, ""), (K.RUOPB, ""), (K.RUKM, "Standaard"));
            Bo(m, K.RU, "buiten", (K.RUSO, "Buiten"), (K.RUST, "Lucht"), (K.RUOPB, ""), (K.RUKM, "Standaard"));
            Bo(m, K.CON, "gevel", (K.CONSO, "Wand"), (K.CONST, "Buitenwand"), (K.CONVO, "Vlak"), (K.CONKM, "Standaard"));
            Bo(m, K.BD, "kozijn", (K.BDSO, "Kozijn"), (K.BDPA, ""), (K.BDOPB, ""), (K.BDMS, ""), (K.BDKM, "Standaard"));
            Bo(m, K.OD, "raam", (K.ODSO, "Raam"), (K.ODPA, ""), (K.ODOPB, ""), (K.ODMS, ""), (K.ODKM, "Standaard"));
            // These names are the keys the property writes below use. Underscores in EIGENSCHAP
            // become spaces to match "aantal personen".
            foreach (var e in new[] { (K.RUGKM, "vloeroppervlakte"), (K.RUGKM, "gebruiksoppervlakte"), (K.RUGKM, "aantal personen"), (K.RUGKM, "naam"),
                (K.RUKM, "vloeroppervlakte"), (K.RUKM, "naam"), (K.ODKM, "oppervlakte"), (K.ODKM, "hoek"), (K.CONKM, "oriëntatie") })
            {
                // Names and orientation are text, the person count is an integer, and everything
                // else is a double.
                var type = e.Item2 == "naam" || e.Item2 == "oriëntatie" ? eItemWaardeType.DhString : e.Item2 == "aantal personen" ? eItemWaardeType.DhInt : eItemWaardeType.DhDouble;
                var item = new DhItemEigenschap(Guid.NewGuid()) { Naam = e.Item2, WaardeType = type };
                m.GeefItemContainer(e.Item1).Items.Add(item);
                item.WijzigStatus = eWijzigStatus.DhNieuw;
                DhItem i = item.MaakAfhankelijkItem(item);
                // This needs the "Standaard" characteristic that Bo created for each class.
                m[mIds[(int)e.Item1 + "Standaard"]].Items.Add(i);
                i.WijzigStatus = eWijzigStatus.DhNieuw;
            }
            Console.WriteLine("magazijn: " + new DhObjectDocument { DatabaseId = db, BestandsNaam = Path.Combine(map, "magazijn.xml"), Inhoud = m }.Opslaan().Resultaat);
            var magazijn = new DhModel { DatabaseId = db, DatabaseGroepId = db };
            magazijn.LezenIncompleet(false);
            var gm = new DhGebouwModel.DhGebouwModel();
            gm.Open(magazijn, Path.Combine(map, "model", "Opslag.sdf"), true);

            var inst = new Dictionary<string, Guid>();
            // One outside-air instance is shared by every facade.
            Guid buiten = Nieuw(gm, "buiten");
            // Lines are handled in file order. BOVEN, GROEP and RUIMTE must be defined on an
            // earlier line, or the lookup throws.
            foreach (var r in regels)
            {
                if (r[0] == "groep")
                {
                    string[] s = r[2].Replace('_', ' ').Split(';');
                    // Groups, rooms and the "gevel " keys share one name map, so a repeated name
                    // replaces the earlier instance.
                    Guid g = inst[r[1]] = Nieuw(gm, s[0] + ";" + (s.Length > 1 ? s[1] : ""));
                    gm.WijzigInstantieNaam(g, r[1]);
                    gm.WijzigInstantieEigenschapWaarde(g, "naam", r[1]);
                    foreach (string w in r.Skip(3))
                        if (w.Contains('=')) gm.WijzigInstantieEigenschapWaarde(g, w.Split('=')[0].Replace('_', ' '), w.StartsWith("aantal") ? (object)int.Parse(w.Split('=')[1]) : double.Parse(w.Split('=')[1]));
                        else gm.KoppelRuimtegroep(g, inst[w]);
                }
                else if (r[0] == "ruimte")
                {
                    Guid ru = inst[r[1]] = Nieuw(gm, "kamer");
                    gm.WijzigInstantieNaam(ru, r[1]);
                    gm.WijzigInstantieEigenschapWaarde(ru, "naam", r[1]);
                    gm.WijzigInstantieEigenschapWaarde(ru, "vloeroppervlakte", double.Parse(r[3]));
                    gm.KoppelRuimte(ru, inst[r[2]]);
                    // Each room gets its own facade, always facing "Z", which connects the room to
                    // the outside air.
                    Guid gevel = inst["gevel " + r[1]] = Nieuw(gm, "gevel");
                    gm.WijzigInstantieEigenschapWaarde(gevel, "oriëntatie", "Z");
                    gm.KoppelConstructie(gevel, ru);
                    gm.KoppelConstructie(gevel, buiten);
                }
                else if (r[0] == "raam")
                {
                    Guid kozijn = Nieuw(gm, "kozijn"), raam = Nieuw(gm, "raam");
                    // The window goes into the facade of its room, so the room's line must come
                    // first.
                    gm.KoppelBouwdeel(kozijn, inst["gevel " + r[1]]);
                    gm.KoppelOnderdeel(raam, kozijn);
                    gm.WijzigInstantieEigenschapWaarde(raam, "oppervlakte", double.Parse(r[2]));
                    gm.WijzigInstantieEigenschapWaarde(raam, "hoek", double.Parse(r[3]));
                }
            }
            RegelgevingValidatie opmerkingen;
            // The building is the group on the first groep line.
            var spui = new global::Regelgeving.Spui.Berekening { Gebouwmodel = gm, GebouwId = inst[regels.First(r => r[0] == "groep")[1]] };
            Toon("doorspuibaarheid", spui.VoldoetDoorspuibaarheid(new RegelgevingRapport(), out opmerkingen), opmerkingen);
            Toon("brandveiligheid", new global::Regelgeving.Brand.Berekening { Gebouwmodel = gm }.VoldoetBrandveiligheid(new RegelgevingRapport(), out opmerkingen), opmerkingen);
        }

        static void Toon(string toets, bool voldoet, RegelgevingValidatie opmerkingen)
        {
            Console.WriteLine(toets + ": " + (voldoet ? "voldoet" : "voldoet niet"));
            foreach (var o in opmerkingen.Items)
                Console.WriteLine($"  {new[] { "OK", "info", "waarschuwing", "fout" }[(int)o.Resultaat]} [{o.Onderdeel}] {o.Melding} (eis {o.EisUitleg}, gehaald {o.GehaaldUitleg})");
        }

        /// <summary>
        /// This creates an instance of the named building object together with its part list from
        /// Bo.
        /// </summary>
        static Guid Nieuw(DhGebouwModel.DhGebouwModel gm, string naam) => gm.VoegInstantieToe(mIds[naam], mDelen[naam]);

        static void Bo(DhModel m, K klasse, string naam, params (K klasse, string naam)[] delen)
        {
            var bo = (DhBouwObject)Object(m, klasse, naam);
            mIds[naam] = bo.ObjectId;
            mDelen[naam] = new DhBasisGuidLijst();
            foreach (var d in delen) { var o = (DhDeelObject)Object(m, d.klasse, d.naam); bo.VoegDeelObjectToe(o); mDelen[naam].Add(o.ObjectId); }
        }

        static DhDbObject Object(DhModel m, K klasse, string naam, Guid id = default(Guid))
        {
            // A repeat class and name returns the existing object, and the id argument is then
            // ignored.
            if (mIds.TryGetValue((int)klasse + naam, out Guid bestaand)) return m[bestaand];
            DhDbObject o = DhModel.MaakObject(klasse);
            if (id != Guid.Empty) o.ObjectId = id;
            o.NaamTaalRegel = "";
            o.Naam = naam;
            m.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            mIds[(int)klasse + naam] = o.ObjectId;
            return o;
        }
    }
}
