using System;
using System.Collections.Generic;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using System.Drawing;

namespace DhGeometrieBewerkingen
{
    /// <summary>
    /// Defini?ert de fixatie en toon-eigenschappen van een richting in een model (2D of 3D)
    /// </summary>
    internal class DhGeRichtingInfo
    {
        /// <summary>De richting die beschreven wordt</summary>
        private DhGeRichting mRichting;

        /// <summary>Geeft aan of de waarde van deze richting gefixeerd is</summary>
        private bool mFixeer;

        /// <summary>De waarde van de fixatie</summary>
        private double mFixeerWaarde;

        /// <summary>De waarde waarop deze richting wordt gezet (naast de gefixeerde waarde) bij volledig oplosbare modellen. </summary>
        private double mToonWaarde;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhGeRichtingInfo()
        {
            mRichting = null;
            mFixeer = false;
            mFixeerWaarde = 0;
            mToonWaarde = 0;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_Richting">De richting waarvan informatie vastgelegd wordt </param>
        public DhGeRichtingInfo(DhGeRichting _Richting)
            : this()
        {
            // The parameterless constructor runs first, so fixation stays off and both values
            // start at 0.
            mRichting = _Richting;
        }

        /// <summary>
        /// Geeft de opgelegde richting
        /// </summary>
        public DhGeRichting Richting
        {
            get { return mRichting; }
        }

        /// <summary>
        /// Geeft aan of de waarde van de richting gefixeerd is
        /// </summary>
        public bool Fixeer
        {
            get { return mFixeer; }
        }

        /// <summary>
        /// Waarde van de fixatie
        /// </summary>
        public double FixeerWaarde
        {
            get { return mFixeerWaarde; }
        }

        /// <summary>
        /// Waarde waarop de richting wordt gezet, in oplosbare modellen, indien de richting niet gefixeerd is
        /// </summary>
        public double ToonWaarde
        {
            get { return mToonWaarde; }
            // ToonWaarde can be changed after construction, while the fixation can only be
            // switched on through ZetFixatie and never cleared.
            set { mToonWaarde = value; }
        }

        /// <summary>
        /// Zet de fixatie waarden op
        /// </summary>
        public void ZetFixatie(double Waarde)
        {
            // Fixeer and FixeerWaarde are always set together; calling this again overwrites the
            // previous value and keeps the fixation on.
            mFixeer = true;
            mFixeerWaarde = Waarde;
        }
    }

    /// <summary>
    /// Defini?ert de fixatie- en toon-eigenschappen van de relevante richtingen in een model
    /// </summary>
    internal class DhGeRichtingenInfo : List<DhGeRichtingInfo>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DhGeRichtingenInfo()
            : base()
        {
        }

        /// <summary>
        /// Geeft de informatie van de opgegeven richting. Als de richting niet aanwezig is in de lijst, wordt null teruggegeven
        /// </summary>
        public DhGeRichtingInfo this[DhGeRichting Richting]
        {
            get
            {
                for (int i = 0; i < this.Count; i++)
                {
                    // Both this check and the next assume every entry has a non-null Richting. An
                    // entry built with the parameterless constructor would throw
                    // NullReferenceException here.
                    if (base[i].Richting.Equals(Richting)) return base[i];
                    // A direction and its opposite count as the same entry, so only one of them
                    // should be stored. The first matching entry in list order wins.
                    if (base[i].Richting.Equals(-Richting)) return base[i];
                }
                // Callers must handle null when neither the direction nor its opposite is listed.
                return null;
            }
        }
    }

    /// <summary>
    /// Defini?ert de elementen van een model, inclusief vrijheidsgraden en overige fixaties
    /// </summary>
    internal class DhGeModelInfo
    {
        /// <summary>De elementen in de database van de oplosser die het model beschrijven</summary>
        private DhGeElementen mElementen;

        /// <summary>De originele richtingen van elementen, naast de vrijheidsgraden</summary>
        private DhGeRichtingen mVrijheden;

        /// <summary>De plaatsing van dit model</summary>
        private DhGeModelPlaatsing mPlaatsing;

        /// <summary>Eerste controlepunt bij doorzoeken</summary>
        private DhGePunt mEersteControlePunt;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhGeModelInfo()
        {
            mElementen = null;
            mVrijheden = new DhGeRichtingen();
            mPlaatsing = null;
            // EersteControlePunt starts as a new point rather than null.
            mEersteControlePunt = new DhGePunt();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="_Elementen">De elementen van dit model</param>
        /// <param name="_Vrijheden">De richtingen voor dit model</param>
        public DhGeModelInfo(DhGeElementen _Elementen, DhGeRichtingen _Vrijheden)
            : this()
        {
            mElementen = _Elementen;
            // This replaces the empty DhGeRichtingen created by this(); a null argument leaves
            // Vrijheden null.
            mVrijheden = _Vrijheden;
        }

        /// <summary>
        /// Set/get de elementen voor dit model
        /// </summary>
        public DhGeElementen Elementen
        {
            get { return mElementen; }
            set { mElementen = value; }
        }

        /// <summary>
        /// Geeft de vrijheden van dit model
        /// </summary>
        public DhGeRichtingen Vrijheden
        {
            get { return mVrijheden; }
        }

        /// <summary>
        /// Set/get de plaatsing van dit model
        /// </summary>
        public DhGeModelPlaatsing Plaatsing
        {
            get { return mPlaatsing; }
            set { mPlaatsing = value; }
        }

        /// <summary>
        /// Set/get het eerste controlepunt
        /// </summary>
        public DhGePunt EersteControlePunt
        {
            get { return mEersteControlePunt; }
            set { mEersteControlePunt = value; }
        }
    }

    /// <summary>
    /// Defini?ert de informatie over de modellen in een model database
    /// </summary>
    internal class DhGeModellenInfo : List<DhGeModelInfo>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DhGeModellenInfo()
            : base()
        {
        }
    }

    /// <summary>
    /// Defini?ert de informatie over een snede, in combinatie met zijn boundingbox
    /// </summary>
    internal class DhGeSnedeBoundingBoxInfo
    {
        /// <summary>De 2D snede</summary>
        private DhGe2DModel mSnede;

        /// <summary>De 2D boundingbox , die kan verschillen met de bounding box van de snede</summary>
        private DhGeBoundingBox mBBox;

        /// <summary>De plaatsing ten opzichte van het basisvlak</summary>
        private DhGeModelPlaatsing mPlaatsing;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhGeSnedeBoundingBoxInfo()
        {
            mSnede = null;
            mBBox = null;
            mPlaatsing = null;
        }

        /// <summary>
        /// Set/get het model van de snede
        /// </summary>
        public DhGe2DModel Snede
        {
            get { return mSnede; }
            set { mSnede = value; }
        }

        /// <summary>
        /// Set/get de boundingbox die de snede omsluit in het basis-vlak
        /// </summary>
        public DhGeBoundingBox BoundingBox
        {
            get { return mBBox; }
            set { mBBox = value; }
        }

        /// <summary>
        /// Set/get de plaatsing van de snede ten opzichte van het basis-vlak
        /// </summary>
        public DhGeModelPlaatsing Plaatsing
        {
            get { return mPlaatsing; }
            set { mPlaatsing = value; }
        }
    }

    /// <summary>
    /// Methoden voor verschillende basis bewerkingen op geometrische database
    /// </summary>
    public class DhGeometrieBewerking
    {

        #region Static Methoden - Public

        /// <summary>
        /// Bewerking met een aangepaste punttolerantie, die na de bewerking weer wordt teruggezet naar zijn oorspronkelijke waarde
        /// </summary>
        public static void MetAangepastePuntTolerantie(double puntTolerantie, Action actie)
        {
            // PuntTolerantie is static, so the changed value is seen by all code that reads it
            // while actie runs, not just by actie.
            double oudeTolerantie = DhGePunt.PuntTolerantie;
            DhGePunt.PuntTolerantie = puntTolerantie;
            try
            {
                actie();
            }
            finally
            {
                // This restores the old tolerance even when actie throws, so a failed action never
                // leaves the temporary tolerance behind.
                DhGePunt.PuntTolerantie = oudeTolerantie;
            }
        }

        /// <summary>
        /// Bewerking met een aangepaste hoek-eenheden-tolerantie, die na de bewerking weer wordt teruggezet naar zijn oorspronkelijke waarde
        /// </summary>
        public static void MetAangepasteHoekTolerantie(double hoekTolerantie, Action actie)
        {
            // HoekTolerantie is static; the temporary value applies globally for the duration of
            // actie.
            double oudeTolerantie = DhGeRichting.HoekTolerantie;
            DhGeRichting.HoekTolerantie = hoekTolerantie;
            try
            {
                actie();
            }
            finally
            {

                // This restores the old tolerance on both normal return and exception.
                DhGeRichting.HoekTolerantie = oudeTolerantie;
            }
        }

        /// <summary>
        /// Bewerking met een aangepaste punttolerantie, die na de bewerking weer wordt teruggezet naar zijn oorspronkelijke waarde
        /// </summary>
        public static T MetAangepastePuntTolerantie<T>(double puntTolerantie, Func<T> actie)
        {
            double oudeTolerantie = DhGePunt.PuntTolerantie;
            DhGePunt.PuntTolerantie = puntTolerantie;
            try
            {
                // The finally block runs after actie has produced its result, so the value is
                // computed under the temporary tolerance while the caller sees the restored one.
                return actie();
            }
            finally
            {
                DhGePunt.PuntTolerantie = oudeTolerantie;
            }
        }

        /// <summary>
        /// Deze functie kopieert van de database haar (model en tekenstijl)definities in een nieuwe database
        /// </summary>
        /// <param name="geometrie">De database waarvan de definities worden gekopieerd naar een database</param>
        public static DhGeGeometrie KopieerDefinities(DhGeGeometrie geometrie)
        {
            // Only model and drawing-style definitions are merged into this new database; other
            // contents of the source are not copied by this method.
            DhGeGeometrie DestDatabase = new DhGeGeometrie();

            // Kopie de elementen
            ((DhBasisObjecten)DestDatabase.AfbeeldDefinities).Merge((DhBasisObjecten)geometrie.AfbeeldDefinities);
            DestDatabase.ModelDefinities.Merge(geometrie.ModelDefinities);

            // En geef de database terug
            return DestDatabase;
        }

        /// <summary>
        /// Deze functie maakt een basis definitie op, voor de creatie van lijnvormige snijvlakken in het 3D model met de multisectie methode
        /// </summary>
        public static void MaakBasisDefinitieLijnvormig(string componentNaam, DhGeGeometrie DoelDatabase, DhGeTekenStijl TekenStijl = null)
        {
            // If a definition with this name already exists, nothing is added at all, not even the
            // drawing style. Repeated calls with the same name are therefore harmless.
            if (DoelDatabase.ModelDefinities[componentNaam] != null) return;

            DhGe2DLijnvormigeDefinitie LijnModelDefinitie = new DhGe2DLijnvormigeDefinitie(componentNaam);
            LijnModelDefinitie.Add(new DhGeReferentiePunt());
            Guid DefinitieID = Guid.Empty;

            if (TekenStijl == null)
            {
                TekenStijl = new DhGeTekenStijl();

                DhGeLijnStijl LijnStijl = new DhGeLijnStijl();
                // The default style draws black lines of thickness 0.25 only; no VlakStijl is set
                // for line-shaped definitions.
                LijnStijl.Add(new DhGeSchaalLijnStijl(Color.Black, new DhGeSchaalSet(true)) { Dikte = 0.25 });
                TekenStijl.LijnStijl = LijnStijl;
                TekenStijl.ObjectId = Guid.NewGuid();
            }

            // Definieer de id van de tekenstijl
            DefinitieID = TekenStijl.ObjectId;
            // A caller-supplied TekenStijl keeps its own ObjectId; only the default style gets a
            // fresh id.

            // Voeg de tekenstijl toe indien nieuw
            if (DoelDatabase.AfbeeldDefinities[TekenStijl.ObjectId] == null)
            {
                DoelDatabase.AfbeeldDefinities.Add(TekenStijl);
            }

            // En definieer de plaatsing, die voortaan tekenstijl definieert
            var plaatsing = new DhGe2DOffsetPlaatsing("", 0, 0, TekenStijl.ObjectId);
            plaatsing.SchaalSet = new DhGeSchaalSet(true);
            LijnModelDefinitie.Add(plaatsing);

            // Voeg model toe, na wijzigingen
            DoelDatabase.ModelDefinities.Add(LijnModelDefinitie);
        }

        /// <summary>
        /// Deze functie maakt een basis definitie op, voor de creatie van vlakvormige snijvlakken in het 3D model met de multisectie methode
        /// </summary>
        public static void MaakBasisDefinitieVlakvormig(string componentNaam, DhGeGeometrie DoelDatabase, DhGeTekenStijl tekenStijl = null)
        {
            // Same rule as the line-shaped variant: an existing name makes the whole call a no-op.
            if (DoelDatabase.ModelDefinities[componentNaam] != null) return;

            DhGe2DVlakvormigeDefinitie lijnModelDefinitie = new DhGe2DVlakvormigeDefinitie(componentNaam);
            lijnModelDefinitie.Add(new DhGeReferentiePunt());

            Guid definitieID = Guid.Empty;

            if (tekenStijl == null)
            {
                tekenStijl = new DhGeTekenStijl();

                // Maak een lijn en vlak stijl
                DhGeLijnStijl lijnStijl = new DhGeLijnStijl();
                lijnStijl.Add(new DhGeSchaalLijnStijl(Color.Black, new DhGeSchaalSet(true)) { Dikte = 0.25 });

                DhGeVlakStijl vlakStijl = new DhGeVlakStijl();
                // The default style for surface-shaped definitions has a solid black fill as well
                // as a black 0.25 outline.
                vlakStijl.Add(new DhGeVlakMassief(Color.Black, new DhGeSchaalSet(true)));

                // Voeg toe aan de tekenstijl
                tekenStijl.LijnStijl = lijnStijl;
                tekenStijl.VlakStijl = vlakStijl;

                definitieID = Guid.NewGuid();
                tekenStijl.ObjectId = definitieID;
            }
            else
                definitieID = tekenStijl.ObjectId;

            // Voeg de tekenstijl toe indien nieuw
            if (tekenStijl != null && (DoelDatabase.AfbeeldDefinities[definitieID] == null))
            {
                DoelDatabase.AfbeeldDefinities.Add(tekenStijl);
            }

            // Plaatsing met een offset van 500
            var plaatsing = new DhGe2DOffsetPlaatsing("", 0, 500, definitieID);
            plaatsing.SchaalSet = new DhGeSchaalSet(true);
            lijnModelDefinitie.Add(plaatsing);

            // Voeg model toe, na wijzigingen
            DoelDatabase.ModelDefinities.Add(lijnModelDefinitie);
        }

        /// <summary>
        /// Deze functie maakt een tekenstijl, op basis van een materiaalkleur, schaalset s en doorzichtigheid
        /// </summary>
        /// <param name="DoelGeometrie">De doel-database, waar het van resulterende vlak in wordt opgeslagen</param>
        /// <param name="MassiefKleur">De gebruikte massiefkleur</param>
        /// <param name="SchaalSet">De te gebruiken schaalset</param>
        /// <param name="doorzichtig">Geeft aan of het betreffende model doorzichtig is (èn de omlijning, èn het vlak)</param>
        /// <param name="Transparantie">De transparantie. 0=ondoorzichtig, 100=volledig transparant</param>
        /// <returns>Een tekenstijl, met alpha-waardes, die een realistisch doorzichtigheidseffect opleveren</returns>
        public static DhGeTekenStijl MaakVlakTekenStijl(DhGeGeometrie DoelGeometrie, Color MassiefKleur, DhGeSchaalSet SchaalSet,
                                                        bool doorzichtig = false, int Transparantie = 100)
        {
            int DoelMetOmlijning = 1;

            // Maak de tekenstijl, en een vlakstijl met massief kleur
            DhGeTekenStijl tekenStijl = new DhGeTekenStijl();

            DhGeVlakStijl vlakStijl = new DhGeVlakStijl();
            int alphaWaarde = 255;
            // When doorzichtig is false, Transparantie is ignored and the style is fully opaque.
            if (doorzichtig)
            {
                // With Transparantie in 0..100 this maps to an alpha of 255..0. For example, 30
                // gives 255 * 0.7 = 178.5, which AwayFromZero rounds to 179, and the default of
                // 100 gives 0 (fully invisible). A value outside 0..100 yields an alpha outside
                // 0..255, and Color.FromArgb then throws ArgumentException.
                alphaWaarde = (int)Math.Round(255 * (1 - (Transparantie / 100.0)), MidpointRounding.AwayFromZero);
            }
            // The same alpha-adjusted colour is used for both the fill and the outline, so a
            // transparent style makes both equally see-through. The colour's own alpha is
            // replaced, not combined.
            Color doelKleur = Color.FromArgb(alphaWaarde, MassiefKleur);
            var massief = new DhGeVlakMassief(doelKleur, SchaalSet);
            vlakStijl.Add(massief);
            tekenStijl.VlakStijl = vlakStijl;

            // Maak, indien gewenst, een lijnstijl
            if (DoelMetOmlijning == 1)
            {
                DhGeLijnStijl lijnStijl = new DhGeLijnStijl();
                DhGeSchaalLijnStijl lijn = new DhGeSchaalLijnStijl(doelKleur, SchaalSet);
                lijnStijl.Add(lijn);

                tekenStijl.LijnStijl = lijnStijl;
            }
            else
                tekenStijl.LijnStijl = new DhGeLijnStijl();

            // Geef het id, en sla de tekenstijl op in de database
            Guid tekenStijlId = Guid.NewGuid();
            tekenStijl.ObjectId = tekenStijlId;

            // Every call adds a new style with a new id, so calling this repeatedly with the same
            // arguments produces separate, duplicate styles.
            DoelGeometrie.AfbeeldDefinities.Add(tekenStijl);

            return tekenStijl;
        }

        /// <summary>
        /// Maakt een tekenstijl, geheel op basis van Lijnen
        /// </summary>
        public static DhGeTekenStijl MaakLijnTekenStijl(DhGeGeometrie DoelGeometrie, Color Kleur, DhGeSchaalSet SchaalSet, double LijnDikte = 0.25, System.Drawing.Drawing2D.DashStyle dashStyle = System.Drawing.Drawing2D.DashStyle.Solid)
        {
            DhGeTekenStijl tekenStijl = new DhGeTekenStijl();
            DhGeLijnStijl lijnStijl = new DhGeLijnStijl();
            // Thickness and dash style apply only to the line; the fill created below ignores
            // them.
            lijnStijl.Add(new DhGeSchaalLijnStijl(Kleur, SchaalSet) { Dikte = LijnDikte, LijnType = dashStyle});
            tekenStijl.LijnStijl = lijnStijl;

            // Definieer de vlakstijl
            DhGeVlakStijl vlakStijl = new DhGeVlakStijl();
            // Only R, G and B are taken from Kleur, so the fill is always opaque even when the
            // line colour carries transparency.
            Color doelKleur = Color.FromArgb(255, Kleur.R, Kleur.G, Kleur.B);
            vlakStijl.Add(new DhGeVlakMassief(doelKleur, SchaalSet));

            // Sla de tekenstijl op
            tekenStijl.VlakStijl = vlakStijl;
            Guid tekenStijlId = Guid.NewGuid();
            tekenStijl.ObjectId = tekenStijlId;
            // Like MaakVlakTekenStijl, every call registers a new style under a fresh id.
            DoelGeometrie.AfbeeldDefinities.Add(tekenStijl);

            // En geef de tekenstijl terug
            return tekenStijl;
        }

        #endregion // Static Methoden - Public
    }
}
