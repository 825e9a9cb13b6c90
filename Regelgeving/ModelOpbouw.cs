/*
 * Checks whether one building-model object may be placed under another, links objects under each
 * other in the model, and builds the choice lists an editor offers when adding objects next to or
 * below an instance. Every method reads the shared Gebouwmodel and sorts instances with predicates
 * from GebouwModelDataExtractor and RegelgevingDataExtractor. It then branches on the class or
 * kind it finds. MagRelatie resolves both classes first and hands group-on-group and room-on-group
 * pairs to the two private helpers. GeefMogelijkeOpbouw either collects (key, text) tuples and
 * copies them into arrays at the end, or fills arrays directly from GeefAlleGebruiksfuncties.
 * KoppelInstanties performs the link calls with its own class-pair table, apart from the
 * permission rules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using DorviNo;
using LorsaLin;
using DhGebouwModel;

namespace Regelgeving
{
    /// <summary>
    /// Decides which building-model objects may be placed under which, links them through the
    /// model's own coupling calls, and supplies the choice lists for adding objects at the same
    /// level or below a given instance for each type of check.
    /// </summary>
    public class ModelOpbouw
    {

        /// <summary>
        /// Without a model every permission check in MagRelatie returns false until Gebouwmodel is
        /// set.
        /// </summary>
        public ModelOpbouw()
        {
            // Only MagRelatie tests for a null model. KoppelInstanties calls methods on it
            // directly, and the other public methods pass it unchecked to the extractor classes,
            // so this constructor needs the property set before those are used.
            Gebouwmodel = null;
        }

        /// <summary>
        /// The reference is stored as given, a null argument included, and the property can replace
        /// it later.
        /// </summary>
        public ModelOpbouw(DhGebouwModel.DhGebouwModel Model)
        {
            Gebouwmodel = Model;
        }

        /// <summary>
        /// The only state in the class, shared by every method. No method caches anything from it,
        /// so after it is replaced every later call works on the new model.
        /// </summary>
        public DhGebouwModel.DhGebouwModel Gebouwmodel { get; set; }

        /// <summary>
        /// Passes int.MinValue as a marker meaning "no limit given", so the default limit chosen
        /// further down applies.
        /// </summary>
        public bool MagRelatie(Guid OuderId, Guid KindId)
        {
            // For a construction under a room this means at most two rooms per construction. For
            // every other class pair the limit is not used at all.
            return MagRelatie(OuderId, KindId, int.MinValue);
        }

        /// <summary>
        /// Returns true only for the parent/child class pairs handled below; any other pair, or a
        /// missing model, gives false. maxAantalKinderenToegestaan only matters when a construction
        /// is placed under a room.
        /// </summary>
        public bool MagRelatie(Guid OuderId, Guid KindId, int maxAantalKinderenToegestaan)
        {
            // Starts false, so any class pair without a matching branch below falls through to a
            // refusal.
            bool ret = false;

            // Guards the calls on Gebouwmodel below, so an unset model gives false instead of an
            // exception.
            if (Gebouwmodel == null)
            {
                return false;
            }

            // Both ids are turned into their model class first. The chain below tests the parent
            // class, then the child class within it.
            DhDbKlasseEnum parentKlasse = Gebouwmodel.GeefInstantieType(OuderId);
            DhDbKlasseEnum kindKlasse = Gebouwmodel.GeefInstantieType(KindId);

            // Group under group and room under group are not decided by class alone; the private
            // helpers look at what kind of group or room each one is.
            if (parentKlasse == DhDbKlasseEnum.RUG)
            {
                //mogelijke gevallen
                if (kindKlasse == DhDbKlasseEnum.RUG)
                {
                    // Group under group is decided by the kind of each group, not by class alone.
                    ret = MagRelatieVanRugBovenRug(OuderId, KindId);
                }
                else if (kindKlasse == DhDbKlasseEnum.RU)
                {
                    // Room under group is decided by the kind of group and the kind of room.
                    ret = MagRelatieVanRugBovenRu(OuderId, KindId);
                }
                else if (kindKlasse == DhDbKlasseEnum.Aktiviteit)
                {
                    // An activity may sit under any group, whatever kind that group is.
                    ret = true;
                }
            }
            else if (parentKlasse == DhDbKlasseEnum.Aktiviteit)
            {
                //mogelijke gevallen
                if (kindKlasse == DhDbKlasseEnum.Persoon)
                {
                    // A person is the only child an activity accepts.
                    ret = true;
                }
            }
            else if (parentKlasse == DhDbKlasseEnum.RU)
            {
                //mogelijke gevallen
                if (kindKlasse == DhDbKlasseEnum.CON)
                {
                    // int.MinValue stands for "not supplied" and becomes 2. Other values, zero or
                    // negative ones included, are used as given, and zero or less means no
                    // construction can ever be linked this way.
                    int lMaxAantalKinderenToegestaan = maxAantalKinderenToegestaan;
                    // Example: the two-argument overload arrives here with int.MinValue and gets
                    // 2. A caller passing 1 allows a construction under one room only, and passing
                    // 3 allows a third room.
                    if (lMaxAantalKinderenToegestaan == int.MinValue)
                        lMaxAantalKinderenToegestaan = 2;

                    // Counts how many rooms the construction already sits under, not how many
                    // children the room has. With the default limit of 2, a construction shared by
                    // two rooms is refused a third.
                    if (Gebouwmodel.GeefSubInstantieInstanties(KindId, DhDbKlasseEnum.RU).Count < lMaxAantalKinderenToegestaan)
                    {
                        // Provisionally allowed. The outdoor-room check below can still withdraw
                        // it.
                        ret = true;

                        // A construction under an outdoor room must belong to that particular
                        // outdoor room. This is checked through its first building part only; a
                        // construction with no building parts skips the check and stays allowed.
                        if (GebouwModelDataExtractor.IsBuiten(Gebouwmodel, OuderId))
                        {
                            // The building parts held under the construction, taken as its
                            // subinstances of class BD.
                            DhBasisGuidLijst lijst = Gebouwmodel.GeefInstantieSubInstanties(KindId, DhDbKlasseEnum.BD);
                            // Only lijst[0] is examined below. Any further building parts in the
                            // list are not compared with the outdoor room.
                            if (lijst.Count > 0)
                            {
                                //Kijken of hij onderhorend is aan de buitenruimte
                                Guid lBouwdeelId = lijst[0];
                                // Asks the extractor for the outdoor room of the environment that
                                // this building part belongs to. The result is then compared with
                                // the room the construction is being placed under.
                                Guid lOmgevingId = GebouwModelDataExtractor.GeefBuitenRuimteVanOmgeving(Gebouwmodel, lBouwdeelId);

                                // An empty result means the building part has no outdoor room of
                                // an environment, and that is refused just like a different
                                // outdoor room.
                                if (lOmgevingId == Guid.Empty || lOmgevingId != OuderId)
                                    ret = false;
                            }
                        }
                    }
                }
                else if (kindKlasse == DhDbKlasseEnum.BD)
                {
                    // An installation room may not hold building parts directly.
                    if (GebouwModelDataExtractor.IsInstallatieRuimte(Gebouwmodel, OuderId))
                    {
                        ret = false;
                    }
                    else
                    {
                        // Any other room, an outdoor room included, takes building parts directly
                        // with no further test.
                        ret = true;
                    }
                }
                else if (kindKlasse == DhDbKlasseEnum.OD)
                {
                    // OD children and measurements are accepted under any room without further
                    // checks, installation rooms included.
                    ret = true;
                }
                else if (kindKlasse == DhDbKlasseEnum.Meting)
                {
                    ret = true;
                }
            }
            else if (parentKlasse == DhDbKlasseEnum.CON)
            {
                //mogelijke gevallen
                if (kindKlasse == DhDbKlasseEnum.BD)
                {
                    // Ordinary constructions take any number of building parts. Only a calculation
                    // construction is limited in the check below.
                    ret = true;

                    // A calculation construction that already holds any gap, node line or building
                    // part gets no further building part. GeefMogelijkeOpbouw hides the
                    // building-part choices by the same rule.
                    if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, OuderId))
                    {
                        // Once the count is one or more, no further building part is allowed. So
                        // the first gap, node line or building part closes a calculation
                        // construction to building parts.
                        if (Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(OuderId).Count > 0)
                            ret = false;
                    }
                }
                else if (kindKlasse == DhDbKlasseEnum.Meting)
                {
                    // Measurements and node lines have no count check. They are accepted even
                    // under a calculation construction that already holds a building part.
                    ret = true;
                }
                else if (kindKlasse == DhDbKlasseEnum.Knooplijn)
                {
                    ret = true;
                }
            }
            else if (parentKlasse == DhDbKlasseEnum.BD)
            {
                //mogelijke gevallen
                if (kindKlasse == DhDbKlasseEnum.OD)
                {
                    // A building part takes only OD children here.
                    ret = true;
                }
            }
            else if (parentKlasse == DhDbKlasseEnum.Knooplijn)
            {
                //mogelijke gevallen
                if (kindKlasse == DhDbKlasseEnum.OD)
                {
                    // A node line takes only OD children in this check, while KoppelInstanties
                    // also links building parts under a node line.
                    ret = true;
                }
            }
            // GEB, Gat, OD and any parent class not listed above never reach a true branch, so
            // they give false here, even though KoppelInstanties does link children under GEB, Gat
            // and OD parents.
            return ret;
        }

        /// <summary>
        /// Passes the shared model straight to the extractor. With Gebouwmodel unset, that null is
        /// what the extractor receives.
        /// </summary>
        public DhDbKlasseEnum GeefParentKlasseType(Guid childId)
        {
            return GebouwModelDataExtractor.GeefParentKlasseType(Gebouwmodel, childId);
        }

        /// <summary>
        /// Fills two lists of (key, display text) pairs: objects that can be added next to the
        /// instance and objects that can be added under it. Each comes back as an n-by-2 array, or
        /// null when nothing applies. The first matching branch wins, so the order of the checks
        /// below decides which kind an instance counts as.
        /// </summary>
        public virtual void GeefMogelijkeOpbouw(DhBouwbesluitBerekeningType toets, Guid InstantieId, out string[,] OpbouwZelfdeNivo, out string[,] OpbouwOnderNivo)
        {
            // Out parameters must be assigned on every path. Null is what a caller sees for a list
            // when no branch fills it.
            OpbouwZelfdeNivo = null;
            OpbouwOnderNivo = null;

            // Branches that build their choices item by item add to these two lists. The copy at
            // the end turns them into n-by-2 arrays, key in column 0 and display text in column 1,
            // in the order the items were added.
            List<Tuple<string, string>> lOpbouwOnderNivo = new List<Tuple<string, string>>();
            List<Tuple<string, string>> lOpbouwZelfdeNivo = new List<Tuple<string, string>>();

            // These unheated and ventilated space kinds are handled by the room branch even when
            // IsRuimte does not hold for them, and they get their own same-level choices there.
            bool lIsAOR = GebouwModelDataExtractor.IsAOR(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsAOS(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsKruipruimte(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsSterkGeventileerdeSerre(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsOnverwarmdeZolder(Gebouwmodel, InstantieId);

            // Every usage function is offered at the same level, and the area kinds and
            // residential activity below it.
            if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, InstantieId))
            {
                // The full usage-function array is assigned directly. The same-level list stays
                // empty in this branch, so the final copy step leaves this array in place.
                OpbouwZelfdeNivo = GeefAlleGebruiksfuncties();

                // Short keys such as these are plain names. The longer keys elsewhere spell out
                // the object in fields separated by '|', each written as a label, a colon and a
                // value.
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Verblijfsgebied", "Verblijfsgebied"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Functiegebied", "Functiegebied"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Restgebied", "Restgebied"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("AktiviteitWonen", "Activiteit wonen"));
            }
            //International dispuut
            else if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, InstantieId))
            {
                // An area offers the three area kinds as siblings. The remainder-area and
                // function-area branches below offer the same three.
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Verblijfsgebied", "Verblijfsgebied"));
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Functiegebied", "Functiegebied"));
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Restgebied", "Restgebied"));

                // The living-room variants and the unnamed room follow the rule in
                // MagRelatieVanRugBovenRu for this area, which accepts living rooms and unnamed
                // rooms.
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Verblijfsruimte", "Verblijfsruimte"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Bedruimte", "Verblijfsruimte bedruimte"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verblijfsruimte|Soort type:cel|Kenmerk:", "Verblijfsruimte cel"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verblijfsruimte|Soort type:logiesverblijf|Kenmerk:", "Verblijfsruimte logiesverblijf"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Onbenoemderuimte", "Onbenoemde ruimte"));
            }
            //International dispuut
            else if (RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, InstantieId))
            {
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Verblijfsgebied", "Verblijfsgebied"));
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Functiegebied", "Functiegebied"));
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Restgebied", "Restgebied"));

                // These are the remainder-area rooms every check type gets. Two switches below
                // append more depending on toets.
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Toiletruimte", "Toiletruimte"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Badruimte", "Badruimte"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("BadruimteMetToilet", "Badkamer met toilet"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Meterruimte", "Meterruimte"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("TechnischeRuimte", "Technische ruimte"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Buitenberging", "Buitenberging"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Overigeruimte", "Overige ruimte"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verkeersruimte|Soort type:|Kenmerk:", "Verkeersruimte"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verkeersruimte|Soort type:liftkooi (ruimte)|Kenmerk:", "Verkeersruimte liftkooi"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verkeersruimte|Soort type:rooksluis|Kenmerk:", "Verkeersruimte rooksluis"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verkeersruimte|Soort type:trappenhuis|Kenmerk:", "Verkeersruimte trappenhuis"));

                // Brand and EPA leave out the two adjacent-unheated choices; every other check
                // type gets them.
                switch (toets)
                {
                    // These two cases only break, so Brand and EPA skip the adjacent-unheated pair
                    // added in the default case.
                    case DhBouwbesluitBerekeningType.Brand:
                    case DhBouwbesluitBerekeningType.EPA:
                        break;
                    default:
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:aangrenzend onverwarmde ruimte|Kenmerk:", "Aangrenzend onverwarmde ruimte"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:aangrenzend onverwarmde serre|Kenmerk:", "Aangrenzend onverwarmde serre"));
                        break;
                }
                // Only Algemeen and the two EPG types offer crawl space and strongly ventilated
                // room under a remainder area.
                switch (toets)
                {
                    // This is a separate switch, so a check type can match both. Algemeen, EPG and
                    // EPGBestaand get the adjacent-unheated pair from the first switch and the
                    // crawl space and ventilated room from this one. Brand and EPA get neither
                    // set.
                    case DhBouwbesluitBerekeningType.Algemeen:
                    case DhBouwbesluitBerekeningType.EPG:
                    case DhBouwbesluitBerekeningType.EPGBestaand:
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:overige ruimte|Soort type:kruipruimte|Kenmerk:", "Kruipruimte"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:sterk geventileerde ruimte|Kenmerk:", "Sterk geventileerde ruimte"));
                        break;
                }
            }
            //International dispuut
            else if (RegelgevingDataExtractor.IsFunctiegebied(Gebouwmodel, InstantieId))
            {
                // Function areas offer the same three area siblings as the other area branches.
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Verblijfsgebied", "Verblijfsgebied"));
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Functiegebied", "Functiegebied"));
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Restgebied", "Restgebied"));

                // Function rooms and unnamed rooms below follow the rule in
                // MagRelatieVanRugBovenRu for a function area.
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Functieruimte", "Functieruimte"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Onbenoemderuimte", "Onbenoemde ruimte"));
            }
            else if (RegelgevingDataExtractor.IsRuimte(Gebouwmodel, InstantieId) | lIsAOR)
            {
                // An installation room only offers the EPG installation as a child, whatever the
                // check type.
                if (GebouwModelDataExtractor.IsInstallatieRuimte(Gebouwmodel, InstantieId))
                {
                    // This replaces the check-type switch entirely, so no building parts are
                    // offered here. That keeps the list in step with MagRelatie, which refuses
                    // building parts directly under an installation room.
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("EPG_installatie", "EPG installatie"));
                }
                else
                {
                    // Check types not listed here (for example Gebieden is listed, others are not)
                    // add no child choices for an ordinary room.
                    switch (toets)
                    {
                        // Seven check types share the full list: obstruction, overhang and frame,
                        // a separator, and then seven building-part kinds.
                        case DhBouwbesluitBerekeningType.Algemeen:
                        case DhBouwbesluitBerekeningType.Gebieden:
                        case DhBouwbesluitBerekeningType.Brand:
                        case DhBouwbesluitBerekeningType.EPG:
                        case DhBouwbesluitBerekeningType.EPGBestaand:
                        case DhBouwbesluitBerekeningType.EPA:
                        case DhBouwbesluitBerekeningType.Geluid:
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("Belemmering", "Belemmering"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("Overstek", "Overstek"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("Kozijn", "Kozijn"));
                            // The "-" entry is a separator row in the list, not an object kind.
                            // Callers that turn keys into objects must skip it.
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("-", "-"));
                            // Each building-part key names its build-up, kind, layer pattern and
                            // an Rc feature. The basement wall and basement floor carry 'berekend'
                            // where the other five carry 'variabel'.
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:begane grondvloer|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Begane grondvloer"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:binnenwand|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Binnenwand"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:buitenwand|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Buitenwand"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:dak|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Dak"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:verdiepingsvloer|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Verdiepingsvloer"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:kelderwand|Patroon:lagen stapelen|Kenmerk:Rc=berekend|Merk serie:", "Kelderwand"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:keldervloer|Patroon:lagen stapelen|Kenmerk:Rc=berekend|Merk serie:", "Keldervloer"));
                            // Bath and shower are added only for EPG and only for bathrooms, so
                            // EPGBestaand does not get them.
                            switch (toets)
                            {
                                // The nested switch tests toets again inside the shared case. EPG
                                // is the only one of the seven that matches it.
                                case DhBouwbesluitBerekeningType.EPG:
                                    if (RegelgevingDataExtractor.IsBadruimte(Gebouwmodel, InstantieId))
                                    {
                                        // A second separator row sets bath and shower apart from
                                        // the building parts above them.
                                        lOpbouwOnderNivo.Add(new Tuple<string, string>("-", "-"));
                                        lOpbouwOnderNivo.Add(new Tuple<string, string>("Bad", "Bad"));
                                        lOpbouwOnderNivo.Add(new Tuple<string, string>("Douche", "Douche"));
                                    }
                                    break;
                            }

                            break;
                        // Ventilatie gets the frame and the outer wall and roof only, with no
                        // floors and no inner wall.
                        case DhBouwbesluitBerekeningType.Ventilatie:
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("Kozijn", "Kozijn"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:buitenwand|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Buitenwand"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:dak|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Dak"));
                            break;
                        // Daglicht gets the same first three entries as the full list but no
                        // building parts.
                        case DhBouwbesluitBerekeningType.Daglicht:
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("Belemmering", "Belemmering"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("Overstek", "Overstek"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("Kozijn", "Kozijn"));
                            break;
                        // Spui offers only a frame below a room.
                        case DhBouwbesluitBerekeningType.Spui:
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("Kozijn", "Kozijn"));
                            break;
                    }
                }

                // The same-level choices follow the room's own kind, so siblings keep to the kind
                // of area the room belongs to.
                if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, InstantieId))
                {
                    // Living-room siblings repeat exactly the list offered below a living area.
                    lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Verblijfsruimte", "Verblijfsruimte"));
                    lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Bedruimte", "Verblijfsruimte bedruimte"));
                    lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verblijfsruimte|Soort type:cel|Kenmerk:", "Verblijfsruimte cel"));
                    lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verblijfsruimte|Soort type:logiesverblijf|Kenmerk:", "Verblijfsruimte logiesverblijf"));
                    lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Onbenoemderuimte", "Onbenoemde ruimte"));
                }
                else if (RegelgevingDataExtractor.IsFunctieruimte(Gebouwmodel, InstantieId))
                {
                    // Function-room siblings repeat exactly the list offered below a function
                    // area.
                    lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Functieruimte", "Functieruimte"));
                    lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Onbenoemderuimte", "Onbenoemde ruimte"));
                }
                else
                {
                    // Ordinary rooms get the remainder-area room kinds. The unheated and
                    // ventilated spaces get only the energy kinds below, so the two sets never
                    // mix.
                    if (!lIsAOR)
                    {
                        // This sibling list is not the same as the remainder-area child list. It
                        // has Buitenruimte and lacks Technische ruimte.
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Toiletruimte", "Toiletruimte"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Badruimte", "Badruimte"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("BadruimteMetToilet", "Badkamer met toilet"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Meterruimte", "Meterruimte"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Buitenruimte", "Buitenruimte"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Buitenberging", "Buitenberging"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Overigeruimte", "Overige ruimte"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verkeersruimte|Soort type:|Kenmerk:", "Verkeersruimte"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verkeersruimte|Soort type:liftkooi (ruimte)|Kenmerk:", "Verkeersruimte liftkooi"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verkeersruimte|Soort type:rooksluis|Kenmerk:", "Verkeersruimte rooksluis"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:verkeersruimte|Soort type:trappenhuis|Kenmerk:", "Verkeersruimte trappenhuis"));
                    }
                    // A second if rather than an else, but its test is the negation of the one
                    // above, so exactly one of the two blocks runs.
                    if (lIsAOR)
                    {
                        // Every check type except Brand gets the adjacent unheated pair here. EPA
                        // is included, although the remainder-area branch leaves EPA out.
                        if (toets != DhBouwbesluitBerekeningType.Brand)
                        {
                            lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:aangrenzend onverwarmde ruimte|Kenmerk:", "Aangrenzend onverwarmde ruimte"));
                            lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:aangrenzend onverwarmde serre|Kenmerk:", "Aangrenzend onverwarmde serre"));
                        }
                        // The unheated attic, crawl space and strongly ventilated room are offered
                        // for four check types. Brand, Gebieden and the other types get none of
                        // the three.
                        switch (toets)
                        {
                            case DhBouwbesluitBerekeningType.Algemeen:
                            case DhBouwbesluitBerekeningType.EPG:
                            case DhBouwbesluitBerekeningType.EPGBestaand:
                            case DhBouwbesluitBerekeningType.EPA:
                                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:overige ruimte|Soort type:onverwarmde zolder|Kenmerk:", "Onverwarmde zolder"));
                                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:overige ruimte|Soort type:kruipruimte|Kenmerk:", "Kruipruimte"));
                                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:sterk geventileerde ruimte|Kenmerk:", "Sterk geventileerde ruimte"));
                                break;
                        }
                    }
                }
            }
            else if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, InstantieId))
            {
                // Mirrors the MagRelatie rule: the building-part and frame choices appear only
                // while the calculation construction has no gap, node line or building part yet.
                // Obstruction and overhang are always offered.
                if (Gebouwmodel.GeefRuimteConstructieGatKnooplijnBouwdelen(InstantieId).Count < 1)
                {
                    // The frame sits inside the same gate as the building parts, so it disappears
                    // too once the construction holds a gap, node line or building part.
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("Kozijn", "Kozijn"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:begane grondvloer|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Begane grondvloer"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:binnenwand|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Binnenwand"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:buitenwand|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Buitenwand"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:dak|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Dak"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Bouwdeel|Opbouw:schil|Soort:verdiepingsvloer|Patroon:lagen stapelen|Kenmerk:Rc=variabel|Merk serie:", "Verdiepingsvloer"));
                }
                // Added outside the gate, so these two stay on offer after the construction is
                // full.
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Belemmering", "Belemmering"));
                lOpbouwOnderNivo.Add(new Tuple<string, string>("Overstek", "Overstek"));
            }
            else if (RegelgevingDataExtractor.IsKozijn(Gebouwmodel, InstantieId))
            {
                // A frame offers siblings only. It gets no child choices and leaves the
                // below-level output null.
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Belemmering", "Belemmering"));
                lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Overstek", "Overstek"));
            }
            else if (!RegelgevingDataExtractor.IsGebouw(Gebouwmodel, InstantieId))
            {
                // A building never gets this far, because the enclosing test excludes it. It falls
                // through every branch and gets null for both outputs.
                if (GebouwModelDataExtractor.IsOmgeving(Gebouwmodel, InstantieId))
                {
                    // Outside the plot only neighbour rooms are offered. The environment within
                    // the plot instead offers outdoor-air sources and traffic rooms.
                    if (GebouwModelDataExtractor.IsOmgevingBuitenPerceel(Gebouwmodel, InstantieId))
                    {
                        // Five neighbour-room keys that differ only in the Kenmerk value naming
                        // the side.
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:binnenruimte|Soort type:buren|Kenmerk:achterburen", "Binnenruimte achterburen"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:binnenruimte|Soort type:buren|Kenmerk:bovenburen", "Binnenruimte bovenburen"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:binnenruimte|Soort type:buren|Kenmerk:buren links", "Binnenruimte buren links"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:binnenruimte|Soort type:buren|Kenmerk:buren rechts", "Binnenruimte buren rechts"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:binnenruimte|Soort type:buren|Kenmerk:onderburen", "Binnenruimte onderburen"));
                    }
                    else
                    {
                        // A sibling environment outside the plot is offered next to this one. This
                        // entry is the single same-level choice.
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimtegroep|Opbouw:|Soort:omgeving (buiten perceel)|Soort type:|Kenmerk:", "Omgeving (buiten perceel)"));
                        // Outdoor-air sources use plain underscore keys, not the field-separated
                        // form.
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("lucht_buiten_havenspoorlijn_Rotterdam", "Lucht buiten havenspoorlijn Rotterdam"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("lucht_buiten_house_muziek", "Lucht buiten house muziek"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("lucht_buiten_luchtverkeer", "Lucht buiten luchtverkeer"));
                        // Some keys appear twice with different capitalisation in the display
                        // text, so the list shows them twice. Code that looks entries up by key
                        // gets the first one.
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("lucht_buiten_overig", "lucht buiten overig"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("lucht_buiten_luchtverkeer", "Lucht buiten luchtverkeer"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("lucht_buiten_overig", "Lucht buiten overig"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("lucht_buiten_popmuziek", "lucht buiten popmuziek"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("lucht_buiten_railverkeer", "lucht buiten railverkeer"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("lucht_buiten_wegverkeer", "lucht buiten wegverkeer"));
                        // The Kenmerk part after the caret is copied into the new object as is.
                        // Its meaning comes from the model and is not decided here.
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:|Soort:verkeersruimte|Soort type:|Kenmerk:^d6ede754-1788-44d1-aad0-591b9f3f0f9e:nee", "Verkeersruimte"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:|Soort:verkeersruimte|Soort type:liftkooi (ruimte)|Kenmerk:^d6ede754-1788-44d1-aad0-591b9f3f0f9e:nee", "Verkeersruimte liftkooi"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:|Soort:verkeersruimte|Soort type:rooksluis|Kenmerk:^d6ede754-1788-44d1-aad0-591b9f3f0f9e:nee", "Verkeersruimte rooksluis"));
                        lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:|Soort:verkeersruimte|Soort type:trappenhuis|Kenmerk:^d6ede754-1788-44d1-aad0-591b9f3f0f9e:nee", "Verkeersruimte trappenhuis"));
                    }
                }
                else if (RegelgevingDataExtractor.IsBrandcompartiment(Gebouwmodel, InstantieId))
                {
                    // Filled arrays are returned directly here. The list-to-array copy at the end
                    // is skipped for these because the lists stay empty. Size 25 = 3 fixed rows
                    // plus compartments 01 to 22.
                    OpbouwZelfdeNivo = new string[25, 2];

                    // Row 0 offers a remainder area next to a fire compartment. It is the same
                    // short key the area branches use.
                    OpbouwZelfdeNivo[0, 0] = "Restgebied";
                    OpbouwZelfdeNivo[0, 1] = "Restgebied";
                    // Rows 1 and 2 offer the two escape-route kinds as groups, written in the
                    // field-separated form with an empty build-up.
                    OpbouwZelfdeNivo[1, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:vluchtroute|Soort type:extra beschermde|Kenmerk:";
                    OpbouwZelfdeNivo[1, 1] = "Extra beschermde vluchtroute";
                    OpbouwZelfdeNivo[2, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:vluchtroute|Soort type:veiligheids|Kenmerk:";
                    OpbouwZelfdeNivo[2, 1] = "Veiligheidsvluchtroute";
                    // Row i holds compartment number i - 2, for example row 3 gives "01" and row
                    // 24 gives "22". D2 pads to two digits, so keys sort in order.
                    for (int i = 3; i < 25; i++)
                    {
                        OpbouwZelfdeNivo[i, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:brandcompartiment|Soort type:|Kenmerk:" + (i - 2).ToString("D2");
                        OpbouwZelfdeNivo[i, 1] = "Brandcompartiment " + (i - 2).ToString("D2");
                    }


                    // 24 rows = 2 fixed rows plus sub-compartments 01 to 22 (row i gives number i
                    // - 1).
                    OpbouwOnderNivo = new string[24, 2];
                    // Two fixed rows come before the sub-compartments, so the loop below starts at
                    // row 2.
                    OpbouwOnderNivo[0, 0] = "Restgebied";
                    OpbouwOnderNivo[0, 1] = "Restgebied";
                    OpbouwOnderNivo[1, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:vluchtroute|Soort type:beschermde|Kenmerk:";
                    OpbouwOnderNivo[1, 1] = "Beschermde vluchtroute";
                    for (int i = 2; i < 24; i++)
                    {
                        OpbouwOnderNivo[i, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:subbrandcompartiment|Soort type:|Kenmerk:" + (i - 1).ToString("D2"); ;
                        OpbouwOnderNivo[i, 1] = "Subbrandcompartiment " + (i - 1).ToString("D2");
                    }


                }
                else if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, InstantieId))
                {
                    // These are the same 24 rows as the below-level list of a fire compartment, so
                    // a sub-compartment's siblings match what its parent offers below.
                    OpbouwZelfdeNivo = new string[24, 2];

                    OpbouwZelfdeNivo[0, 0] = "Restgebied";
                    OpbouwZelfdeNivo[0, 1] = "Restgebied";
                    OpbouwZelfdeNivo[1, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:vluchtroute|Soort type:beschermde|Kenmerk:";
                    OpbouwZelfdeNivo[1, 1] = "Beschermde vluchtroute";
                    for (int i = 2; i < 24; i++)
                    {
                        OpbouwZelfdeNivo[i, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:subbrandcompartiment|Soort type:|Kenmerk:" + (i - 1).ToString("D2");
                        OpbouwZelfdeNivo[i, 1] = "Subbrandcompartiment " + (i - 1).ToString("D2");
                    }


                    // Usage functions start at index 25, so the returned array has 60 rows, and
                    // rows 0 to 24 are filled with the fixed and protected entries below before
                    // any function.
                    OpbouwOnderNivo = GeefAlleGebruiksfuncties(25);
                    // These writes fill rows that GeefAlleGebruiksfuncties left null below
                    // StartIndex. They must stay below row 25, or they would overwrite the first
                    // usage functions.
                    OpbouwOnderNivo[0, 0] = "Restgebied";
                    OpbouwOnderNivo[0, 1] = "Restgebied";
                    OpbouwOnderNivo[1, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:loopafstand|Soort type:werkelijk|Kenmerk:";
                    OpbouwOnderNivo[1, 1] = "Loopafstand werkelijk"; 
                    OpbouwOnderNivo[2, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:loopafstand|Soort type:gecorrigeerd|Kenmerk:";
                    OpbouwOnderNivo[2, 1] = "Loopafstand gecorrigeerd";
                    // Row i gives protected sub-compartment number i - 2, for rows 3 to 24 that is
                    // 01 to 22, which ends right before the usage functions at index 25.
                    for (int i = 3; i < 25; i++)
                    {
                        // Row 24 is the last one written here and gives number 22. Row 25 already
                        // holds Woonfunctie.
                        OpbouwOnderNivo[i, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:beschermd subbrandcompartiment|Soort type:|Kenmerk:" + (i - 2).ToString("D2");
                        OpbouwOnderNivo[i, 1] = "Beschermd subbrandcompartiment " + (i - 2).ToString("D2");
                    }
                }
                else if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, InstantieId))
                {
                    // The siblings of a protected sub-compartment are a remainder area, the two
                    // walking-distance groups and further protected sub-compartments.
                    OpbouwZelfdeNivo = new string[24, 2];

                    OpbouwZelfdeNivo[0, 0] = "Restgebied";
                    OpbouwZelfdeNivo[0, 1] = "Restgebied";
                    OpbouwZelfdeNivo[1, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:loopafstand|Soort type:werkelijk|Kenmerk:";
                    OpbouwZelfdeNivo[1, 1] = "Loopafstand werkelijk";
                    OpbouwZelfdeNivo[2, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:loopafstand|Soort type:gecorrigeerd|Kenmerk:";
                    OpbouwZelfdeNivo[2, 1] = "Loopafstand gecorrigeerd"; 
                    // The loop runs only to 23, so this same-level list has protected
                    // sub-compartments 01 to 21, one fewer than the below-level list of a sub-fire
                    // compartment offers.
                    for (int i = 3; i < 24; i++)
                    {
                        OpbouwZelfdeNivo[i, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:beschermd subbrandcompartiment|Soort type:|Kenmerk:" + (i - 2).ToString("D2");
                        OpbouwZelfdeNivo[i, 1] = "Beschermd subbrandcompartiment " + (i - 2).ToString("D2");
                    }


                    // StartIndex 3 leaves rows 0 to 2 for the remainder area and the two
                    // walking-distance entries. The usage functions follow from row 3, 38 rows in
                    // all.
                    OpbouwOnderNivo = GeefAlleGebruiksfuncties(3);
                    // These fill rows 0 to 2, which were left null. Rows 3 to 37 keep the usage
                    // functions.
                    OpbouwOnderNivo[0, 0] = "Restgebied";
                    OpbouwOnderNivo[0, 1] = "Restgebied";
                    OpbouwOnderNivo[1, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:loopafstand|Soort type:werkelijk|Kenmerk:";
                    OpbouwOnderNivo[1, 1] = "Loopafstand werkelijk"; 
                    OpbouwOnderNivo[2, 0] = "bouwobjecttype:Ruimtegroep|Opbouw:|Soort:loopafstand|Soort type:gecorrigeerd|Kenmerk:";
                    OpbouwOnderNivo[2, 1] = "Loopafstand gecorrigeerd";
                }
                else if (RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, InstantieId))
                {
                    // An escape route offers every usage function below it and leaves the
                    // same-level output null.
                    OpbouwOnderNivo = GeefAlleGebruiksfuncties();
                }
                else if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, InstantieId))
                {
                    // A calculation zone offers further calculation zones as siblings and lighting
                    // zones below. MagRelatieVanRugBovenRug accepts a lighting zone, or a usage
                    // function, under a calculation zone.
                    lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Rekenzone", "Rekenzone"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("Verlichtingszone", "Verlichtingszone"));
                }
                else if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, InstantieId))
                {
                    // A climate zone offers calculation zones and the EPG_installatie_ruimte
                    // choice below. These match the climate-zone rules in both private MagRelatie
                    // helpers.
                    lOpbouwZelfdeNivo.Add(new Tuple<string, string>("Klimatiseringszone", "Klimatiseringszone"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("Rekenzone", "Rekenzone"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("EPG_installatie_ruimte", "EPG installatie ruimte"));
                }
                //gemeenschappelijke dispuut internationaaal
                else if (RegelgevingDataExtractor.IsAktiviteitWonen(Gebouwmodel, InstantieId))
                {
                    // The only same-level choice for a residential activity is another residential
                    // activity.
                    lOpbouwZelfdeNivo.Add(new Tuple<string, string>("AktiviteitWonen", "Activiteit wonen"));

                    // There are four person choices. The keys name the group only, and the display
                    // text carries the age bands.
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("PersoonSenior", "senior (> 65 jr)"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("PersoonVolwassene", "volwassene (18 - 65 jr)"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("PersoonJongere", "jongere (12 - 18 jr)"));
                    lOpbouwOnderNivo.Add(new Tuple<string, string>("PersoonKind", "kind (0 - 12 jr)"));
                }
                else if (GebouwModelDataExtractor.IsEnergiegebouw(Gebouwmodel, InstantieId))
                {
                    // An energy building only offers choices for EPG and EPGBestaand; other check
                    // types give null for both lists.
                    switch (toets)
                    {
                        // The sibling is an unheated zone and the child is a climate zone.
                        // MagRelatieVanRugBovenRug lets a GBO group hold both kinds.
                        case DhBouwbesluitBerekeningType.EPG:
                        case DhBouwbesluitBerekeningType.EPGBestaand:
                            lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimtegroep|Opbouw:|Soort:energieprestatiegroep|Soort type:onverwarmde zone|Kenmerk:energieprestatie ruimte", "Onverwarmde zone"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("Klimatiseringszone", "Klimatiseringszone"));
                            break;
                    }
                }
                else if (GebouwModelDataExtractor.IsOnverwarmdeZone(Gebouwmodel, InstantieId))
                {
                    // Unlike an energy building, an unheated zone offers nothing at the same
                    // level. It offers only the five unheated room kinds below, and only for these
                    // four check types.
                    switch (toets)
                    {
                        case DhBouwbesluitBerekeningType.Algemeen:
                        case DhBouwbesluitBerekeningType.EPG:
                        case DhBouwbesluitBerekeningType.EPGBestaand:
                        case DhBouwbesluitBerekeningType.EPA:
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:aangrenzend onverwarmde ruimte|Kenmerk:", "Aangrenzend onverwarmde ruimte"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:aangrenzend onverwarmde serre|Kenmerk:", "Aangrenzend onverwarmde serre"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:overige ruimte|Soort type:onverwarmde zolder|Kenmerk:", "Onverwarmde zolder"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:overige ruimte|Soort type:kruipruimte|Kenmerk:", "Kruipruimte"));
                            lOpbouwOnderNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:sterk geventileerde ruimte|Kenmerk:", "Sterk geventileerde ruimte"));
                            break;
                    }
                }
                else if (GebouwModelDataExtractor.IsAOR(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsAOS(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsKruipruimte(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsSterkGeventileerdeSerre(Gebouwmodel, InstantieId) || GebouwModelDataExtractor.IsOnverwarmdeZolder(Gebouwmodel, InstantieId))
                {
                    // The same sibling rules as the unheated-space part of the room branch: the
                    // adjacent pair for every type but Brand, and the other three for four check
                    // types.
                    if (toets != DhBouwbesluitBerekeningType.Brand)
                    {
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:aangrenzend onverwarmde ruimte|Kenmerk:", "Aangrenzend onverwarmde ruimte"));
                        lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:aangrenzend onverwarmde serre|Kenmerk:", "Aangrenzend onverwarmde serre"));
                    }
                    switch (toets)
                    {
                        case DhBouwbesluitBerekeningType.Algemeen:
                        case DhBouwbesluitBerekeningType.EPG:
                        case DhBouwbesluitBerekeningType.EPGBestaand:
                        case DhBouwbesluitBerekeningType.EPA:
                            lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:overige ruimte|Soort type:onverwarmde zolder|Kenmerk:", "Onverwarmde zolder"));
                            lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:overige ruimte|Soort type:kruipruimte|Kenmerk:", "Kruipruimte"));
                            lOpbouwZelfdeNivo.Add(new Tuple<string, string>("bouwobjecttype:Ruimte|Opbouw:standaard|Soort:energieprestatie ruimte|Soort type:sterk geventileerde ruimte|Kenmerk:", "Sterk geventileerde ruimte"));
                            break;
                    }
                }
            }

            // Only a non-empty list replaces the output. A branch that filled an array directly
            // keeps it, and one that added nothing leaves null, never an empty array.
            if (lOpbouwZelfdeNivo != null && lOpbouwZelfdeNivo.Count > 0)
            {
                // Rows keep the order of the Add calls above, so that order is the order a caller
                // shows.
                OpbouwZelfdeNivo = new string[lOpbouwZelfdeNivo.Count, 2];
                for (int i = 0; i < lOpbouwZelfdeNivo.Count; i++)
                {
                    OpbouwZelfdeNivo[i, 0] = lOpbouwZelfdeNivo[i].Item1;
                    OpbouwZelfdeNivo[i, 1] = lOpbouwZelfdeNivo[i].Item2;
                }
            }
            if (lOpbouwOnderNivo != null && lOpbouwOnderNivo.Count > 0)
            {
                // The same copy for the below-level list. An array assigned directly in a branch
                // is replaced only if this list also got entries, and no branch does both.
                OpbouwOnderNivo = new string[lOpbouwOnderNivo.Count, 2];
                for (int i = 0; i < lOpbouwOnderNivo.Count; i++)
                {
                    OpbouwOnderNivo[i, 0] = lOpbouwOnderNivo[i].Item1;
                    OpbouwOnderNivo[i, 1] = lOpbouwOnderNivo[i].Item2;
                }
            }
        }

        private static string[,] GeefAlleGebruiksfuncties()
        {
            // StartIndex 0 gives a 35-row array with every row filled, so no rows are left for a
            // caller to fill.
            return GeefAlleGebruiksfuncties(0);
        }

        /// <summary>
        /// Returns 35 usage functions starting at StartIndex. Rows before StartIndex are left null
        /// for the caller to fill. For example, StartIndex 3 gives a 38-row array with functions in
        /// rows 3 to 37. The 35 must be kept equal to the number of rows written below, or the last
        /// writes overflow the array.
        /// </summary>
        private static string[,] GeefAlleGebruiksfuncties(int StartIndex)
        {
            string[,] result = new string[35 + StartIndex, 2];

            // Each line post-increments i only in its second assignment, so both columns of a row
            // share one index before i moves on.
            int i = StartIndex;
            result[i, 0] = "Woonfunctie"; result[i++, 1] = "Woonfunctie";
            result[i, 0] = "Woonfunctie_gelegen_in_een_woongebouw"; result[i++, 1] = "Woonfunctie gelegen in een woongebouw";
            result[i, 0] = "woonfunctie_voor_particulier_eigendom"; result[i++, 1] = "Woonfunctie voor particulier eigendom";
            result[i, 0] = "woonfunctie_voor_studenten"; result[i++, 1] = "Woonfunctie voor studenten";
            result[i, 0] = "woonfunctie_voor_zorg"; result[i++, 1] = "Woonfunctie voor zorg";
            result[i, 0] = "woonfunctie_voor_kamergewijze_verhuur"; result[i++, 1] = "Woonfunctie voor kamergewijze verhuur";
            result[i, 0] = "woonfunctie_van_een_woonwagen"; result[i++, 1] = "Woonfunctie van een woonwagen";

            // The seven residential entries take rows StartIndex to StartIndex + 6, so the
            // assembly functions start at StartIndex + 7.
            result[i, 0] = "Bijeenkomstfunctie"; result[i++, 1] = "Bijeenkomstfunctie";
            result[i, 0] = "Bijeenkomstfunctie_voor_alcohol_gebruik"; result[i++, 1] = "Bijeenkomstfunctie voor alcoholgebruik";
            result[i, 0] = "Bijeenkomstfunctie_voor_het_aanschouwen_van_sport"; result[i++, 1] = "Bijeenkomstfunctie voor het aanschouwen van sport";
            result[i, 0] = "Bijeenkomstfunctie_voor_kinderopvang"; result[i++, 1] = "Bijeenkomstfunctie voor kinderopvang";
            result[i, 0] = "Bijeenkomstfunctie_voor_kinderopvang_tot_4_jaar"; result[i++, 1] = "Bijeenkomstfunctie voor kinderopvang tot 4 jaar";
            result[i, 0] = "Bijeenkomstfunctie_voor_kinderopvang_met_bedgebied"; result[i++, 1] = "Bijeenkomstfunctie voor kinderopvang met bedgebied";
            result[i, 0] = "Bijeenkomstfunctie_voor_kinderopvang_tot_4_jaar_met_bedgebied"; result[i++, 1] = "Bijeenkomstfunctie voor kinderopvang tot 4 jaar met bedgebied";

            result[i, 0] = "Celfunctie"; result[i++, 1] = "Celfunctie";
            result[i, 0] = "Celfunctie_gelegen_in_cellengebouw"; result[i++, 1] = "Celfunctie gelegen in een cellengebouw";

            result[i, 0] = "Gezondheidszorgfunctie"; result[i++, 1] = "Gezondheidszorgfunctie";
            result[i, 0] = "Gezondheidszorgfunctie_met_bedgebied"; result[i++, 1] = "Gezondheidszorgfunctie met bedgebied";

            result[i, 0] = "Industriefunctie"; result[i++, 1] = "Industriefunctie";
            result[i, 0] = "Industriefunctie_lichte_industrie"; result[i++, 1] = "Lichte industriefunctie";
            result[i, 0] = "Lichte_industriefunctie_voor_bedrijfsmatig_houden_van_dieren"; result[i++, 1] = "Lichte industriefunctie voor bedrijfsmatig houden van dieren";

            result[i, 0] = "Kantoorfunctie"; result[i++, 1] = "Kantoorfunctie";

            result[i, 0] = "Logiesfunctie"; result[i++, 1] = "Logiesfunctie";
            result[i, 0] = "Logiesfunctie_gelegen_in_logiesgebouw"; result[i++, 1] = "Logiesfunctie gelegen in een logiesgebouw";

            result[i, 0] = "Onderwijsfunctie"; result[i++, 1] = "Onderwijsfunctie";
            result[i, 0] = "Onderwijsfunctie_voor_het_basisonderwijs"; result[i++, 1] = "Onderwijsfunctie voor basisonderwijs";

            result[i, 0] = "Sportfunctie"; result[i++, 1] = "Sportfunctie";
            result[i, 0] = "Sportfunctie_matig_verwarmd"; result[i++, 1] = "Sportfunctie matig verwarmd";

            result[i, 0] = "Winkelfunctie"; result[i++, 1] = "Winkelfunctie";

            result[i, 0] = "Overige_gebruiksfunctie"; result[i++, 1] = "Overige gebruiksfunctie";
            result[i, 0] = "Overige_gebruiksfunctie_voor_het_personenvervoer"; result[i++, 1] = "Overige gebruiksfunctie voor het personen vervoer";
            result[i, 0] = "Overige_gebruiksfunctie_voor_het_stallen_van_motorvoertuigen"; result[i++, 1] = "Overige gebruiksfunctie voor het stallen van motorvoertuigen";

            result[i, 0] = "Bouwwerk_geen_gebouw_zijnde"; result[i++, 1] = "Bouwwerk geen gebouw zijnde";
            result[i, 0] = "Bouwwerk_geen_gebouw_zijnde_tunnel_of_tunnelvormig_bouwwerk_voor_verkeer"; result[i++, 1] = "Tunnel of tunnelvormig bouwwerk voor verkeer";

            // This is the 35th entry. It lands at StartIndex + 34, the last row of the array.
            result[i, 0] = "Gemeenschappelijke_functie"; result[i++, 1] = "Gemeenschappelijke functie";

            return result;
        }

        /// <summary>
        /// Links the child under the parent by class pair and returns whether a link call was made.
        /// Any exception from the model is swallowed and reported as false. This does not consult
        /// MagRelatie, and it accepts pairs MagRelatie refuses, such as a material under a room.
        /// </summary>
        public bool KoppelInstanties(Guid parentId, Guid childId)
        {
            // Stays false unless one of the link calls below completes without throwing.
            bool ret = false;

            // These run outside the try, so an unset Gebouwmodel throws here instead of returning
            // false.
            DhDbKlasseEnum parentKlasse = Gebouwmodel.GeefInstantieType(parentId);
            DhDbKlasseEnum kindKlasse = Gebouwmodel.GeefInstantieType(childId);

            try
            {
                //Probeer eerst determistisch

                //mogelijkheid-9 (doorkoppeling)
                if (parentKlasse == DhDbKlasseEnum.GEB && kindKlasse == DhDbKlasseEnum.RUG)
                {
                    // Every Koppel call here takes the child id first and the parent id second.
                    Gebouwmodel.KoppelRuimtegroep(childId, parentId);
                    // This if stands outside the else-if chain below. A GEB parent matches none of
                    // those branches, so this is the only link it can get.
                    ret = true;
                }

                //mogelijke gevallen 1
                if (parentKlasse == DhDbKlasseEnum.RUG)
                {
                    if (kindKlasse == DhDbKlasseEnum.RUG)
                    {
                        // Group under group is linked without looking at the kind of either group.
                        // Those kinds are only tested in MagRelatieVanRugBovenRug.
                        Gebouwmodel.KoppelRuimtegroep(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.RU)
                    {
                        Gebouwmodel.KoppelRuimte(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.Aktiviteit)
                    {
                        Gebouwmodel.KoppelAktiviteit(childId, parentId);
                        ret = true;
                    }
                }
                else if (parentKlasse == DhDbKlasseEnum.Aktiviteit)
                {
                    //mogelijke gevallen 2
                    if (kindKlasse == DhDbKlasseEnum.Persoon)
                    {
                        Gebouwmodel.KoppelPersoon(childId, parentId);
                        ret = true;
                    }
                }
                else if (parentKlasse == DhDbKlasseEnum.RU)
                {
                    //mogelijke gevallen 3
                    if (kindKlasse == DhDbKlasseEnum.CON)
                    {
                        // No room count is checked here, so a construction can be linked under
                        // more rooms than the MagRelatie limit allows.
                        Gebouwmodel.KoppelConstructie(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.BD)
                    {
                        // Installation rooms are not excluded here, although MagRelatie refuses
                        // building parts directly under them.
                        Gebouwmodel.KoppelBouwdeel(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.OD)
                    {
                        Gebouwmodel.KoppelOnderdeel(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.Meting)
                    {
                        // Measurements and materials under a room go through the generic link
                        // call, because there is no dedicated one for them here.
                        Gebouwmodel.KoppelInstantie(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.Materiaal)
                    {
                        Gebouwmodel.KoppelInstantie(childId, parentId);
                        ret = true;
                    }
                }
                else if (parentKlasse == DhDbKlasseEnum.CON)
                {
                    //mogelijke gevallen 4
                    if (kindKlasse == DhDbKlasseEnum.BD)
                    {
                        // The calculation-construction limit that MagRelatie applies is not
                        // checked here.
                        Gebouwmodel.KoppelBouwdeel(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.Meting)
                    {
                        Gebouwmodel.KoppelInstantie(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.Gat)
                    {
                        // Gaps are linked only here. MagRelatie gives false for a gap under a
                        // construction, since its construction branch has no gap case.
                        Gebouwmodel.KoppelGat(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.Knooplijn)
                    {
                        Gebouwmodel.KoppelKnooplijn(childId, parentId);
                        ret = true;
                    }
                }
                else if (parentKlasse == DhDbKlasseEnum.Gat)
                {
                    //mogelijke gevallen 5
                    if (kindKlasse == DhDbKlasseEnum.BD)
                    {
                        // A gap accepts building parts and node lines. MagRelatie has no gap
                        // branch and refuses both.
                        Gebouwmodel.KoppelBouwdeel(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.Knooplijn)
                    {
                        Gebouwmodel.KoppelKnooplijn(childId, parentId);
                        ret = true;
                    }
                }
                else if (parentKlasse == DhDbKlasseEnum.Knooplijn)
                {
                    //mogelijke gevallen 6
                    if (kindKlasse == DhDbKlasseEnum.BD)
                    {
                        Gebouwmodel.KoppelBouwdeel(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.OD)
                    {
                        Gebouwmodel.KoppelOnderdeel(childId, parentId);
                        ret = true;
                    }
                }
                else if (parentKlasse == DhDbKlasseEnum.OD)
                {
                    //mogelikjke gevallen 7
                    if (kindKlasse == DhDbKlasseEnum.Materiaal)
                    {
                        // An OD parent takes materials and further OD children, so OD objects can
                        // nest to any depth through this call.
                        Gebouwmodel.KoppelMateriaal(childId, parentId);
                        ret = true;
                    }
                    else if (kindKlasse == DhDbKlasseEnum.OD)
                    {
                        Gebouwmodel.KoppelOnderdeel(childId, parentId);
                        ret = true;
                    }
                }
                else if (parentKlasse == DhDbKlasseEnum.BD)
                {
                    //mogelijke gevallen 8
                    if (kindKlasse == DhDbKlasseEnum.OD)
                    {
                        Gebouwmodel.KoppelOnderdeel(childId, parentId);
                        ret = true;
                    }
                }
            }
            catch
            {
                // The exception is discarded, so a caller cannot tell a pair with no branch from a
                // link call that failed. Nothing here undoes any part of a link made before the
                // throw.
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Only the building and the GBO group count as determining; everything else gives false.
        /// </summary>
        public virtual bool IsBepalend(Guid InstantieId)
        {
            bool ret = false;

            // A building is tested before a GBO group. Both give true, so the order does not
            // change the result.
            if (RegelgevingDataExtractor.IsGebouw(Gebouwmodel, InstantieId))
            {
                ret = true;
            }
            else if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, InstantieId))
            {
                ret = true;
            }

            return ret;
        }        

        /// <summary>
        /// Lists the property names that matter for the kind of instance; other kinds get an empty
        /// list.
        /// </summary>
        public virtual List<string> GeefRelevanteEigenschappen(Guid InstantieId)
        {
            // A new list is built on every call, and callers get an empty one for any kind not
            // matched below.
            List<string> ret = new List<string>();

            if (RegelgevingDataExtractor.IsGebouw(Gebouwmodel, InstantieId))
            {
                // A building gets two property names. A GBO group, a usage function or a
                // non-building structure each get one.
                ret.Add("noordrichting");
                ret.Add("meetniveau");
            }
            else if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, InstantieId))
            {
                ret.Add("vloeroppervlakte");
            }
            else if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, InstantieId) ||
                     GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, InstantieId))
            {
                ret.Add("gebruiksoppervlakte");
            }
            return ret;
        }

        #region Private functions

        /// <summary>
        /// Rules for one group under another, based on what kind of group each is. The first
        /// matching parent kind decides, and a child kind not listed for it gives false.
        /// </summary>
        private bool MagRelatieVanRugBovenRug(Guid OuderId, Guid KindId)
        {
            // Stays false unless the branch for the parent's kind lists the child's kind.
            bool ret = false;

            // A building-kind group takes only GBO and BVO groups as children.
            if (RegelgevingDataExtractor.IsGebouw(Gebouwmodel, OuderId))
            {
                if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsBVO(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, OuderId))
            {
                // A GBO group accepts the widest range of group kinds, through seven branches in
                // all.
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, KindId) || GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsBrandcompartiment(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (GebouwModelDataExtractor.IsEnergiegebouw(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (GebouwModelDataExtractor.IsOnverwarmdeZone(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            //International dispuut
            else if (RegelgevingDataExtractor.IsBrandcompartiment(Gebouwmodel, OuderId))
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, KindId) || GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            //International dispuut
            else if (RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, OuderId))
            {
                // A sub-fire compartment accepts usage functions, protected sub-compartments,
                // escape routes, the three area kinds and both walking-distance groups.
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, KindId) || GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, KindId) || RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, KindId) || RegelgevingDataExtractor.IsFunctiegebied(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsLoopafstandGecorrigeerd(Gebouwmodel, KindId) || RegelgevingDataExtractor.IsLoopafstandWerkelijk(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            //International dispuut
            else if (RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, OuderId))
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, KindId) || GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsVluchtrouteSubBrandcompartiment(Gebouwmodel, KindId))
                {
                    // Escape routes are accepted here only through
                    // IsVluchtrouteSubBrandcompartiment, not through the general IsVluchtroute
                    // test the other compartments use.
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, KindId) || RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, KindId) || RegelgevingDataExtractor.IsFunctiegebied(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsLoopafstandGecorrigeerd(Gebouwmodel, KindId) || RegelgevingDataExtractor.IsLoopafstandWerkelijk(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, OuderId))
            {
                // A climate zone takes only calculation zones as child groups. Rooms under it are
                // decided in MagRelatieVanRugBovenRu.
                if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, OuderId))
            {
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, KindId) || GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsVerlichtingszone(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, OuderId) || GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, OuderId))
            {
                // A usage function, or a structure that is not a building, takes only the three
                // area kinds as child groups.
                if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, KindId) || RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, KindId) || RegelgevingDataExtractor.IsFunctiegebied(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, OuderId))
            {
                // Both checks can be true at once; either one allows the child.
                if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, KindId) || GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, KindId) || RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, KindId) || RegelgevingDataExtractor.IsFunctiegebied(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (GebouwModelDataExtractor.IsEnergiegebouw(Gebouwmodel, OuderId))
            {
                // An energy building takes only climate zones as child groups.
                if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Rules for a room under a group, based on the kind of group and the kind of room. The
        /// check order matters: an environment outside the plot is tested before the general
        /// environment, so it takes the neighbour rule.
        /// </summary>
        private bool MagRelatieVanRugBovenRu(Guid OuderId, Guid KindId)
        {
            bool ret = false;

            if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, OuderId))
            {
                if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsOnbenoemdeRuimte(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, OuderId))
            {
                // The onverwarmde zolder is not in this list, although the unheated-zone rule
                // further down does accept it.
                if (RegelgevingDataExtractor.IsToiletruimte(Gebouwmodel, KindId) ||
                    RegelgevingDataExtractor.IsBadruimte(Gebouwmodel, KindId) ||
                    RegelgevingDataExtractor.IsTechnischeRuimte(Gebouwmodel, KindId) ||
                    RegelgevingDataExtractor.IsBeslotenVerkeersruimte(Gebouwmodel, KindId) ||
                    RegelgevingDataExtractor.IsBergruimte(Gebouwmodel, KindId) ||
                    RegelgevingDataExtractor.IsOverigeruimte(Gebouwmodel, KindId) ||
                    RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, KindId) ||
                    GebouwModelDataExtractor.IsAOR(Gebouwmodel, KindId) ||
                    GebouwModelDataExtractor.IsAOS(Gebouwmodel, KindId) ||
                    GebouwModelDataExtractor.IsKruipruimte(Gebouwmodel, KindId) ||
                    GebouwModelDataExtractor.IsSterkGeventileerdeSerre(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (RegelgevingDataExtractor.IsFunctiegebied(Gebouwmodel, OuderId))
            {
                if (RegelgevingDataExtractor.IsFunctieruimte(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsOnbenoemdeRuimte(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (GebouwModelDataExtractor.IsOmgevingBuitenPerceel(Gebouwmodel, OuderId))
            {
                // Outside the plot, both neighbour rooms and outdoor rooms are accepted.
                if (RegelgevingDataExtractor.IsBuren(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsBuiten(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (GebouwModelDataExtractor.IsOmgeving(Gebouwmodel, OuderId))
            {
                // Inside the plot, outdoor rooms and traffic rooms that are not enclosed are
                // accepted.
                if (RegelgevingDataExtractor.IsBuiten(Gebouwmodel, KindId))
                {
                    ret = true;
                }
                else if (RegelgevingDataExtractor.IsNietBeslotenVerkeersruimte(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            //International dispuut
            else if (RegelgevingDataExtractor.IsBrandcompartiment(Gebouwmodel, OuderId) || RegelgevingDataExtractor.IsSubBrandcompartiment(Gebouwmodel, OuderId) || RegelgevingDataExtractor.IsBeschermdSubBrandcompartiment(Gebouwmodel, OuderId))
            {
                // Fire compartments and escape routes accept any room, whatever its kind.
                if (RegelgevingDataExtractor.IsRuimte(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (RegelgevingDataExtractor.IsVluchtroute(Gebouwmodel, OuderId))
            {
                // An escape route accepts any room, the same as the compartments above. It gets
                // its own branch because it is tested after them.
                if (RegelgevingDataExtractor.IsRuimte(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, OuderId))
            {
                // Only installation rooms go under a climate zone. This matches the
                // EPG_installatie_ruimte choice that GeefMogelijkeOpbouw offers below a climate
                // zone.
                if (GebouwModelDataExtractor.IsInstallatieRuimte(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            else if (GebouwModelDataExtractor.IsOnverwarmdeZone(Gebouwmodel, OuderId))
            {
                // These are the same five predicates that lIsAOR combines in GeefMogelijkeOpbouw.
                // Unlike the remainder-area rule, this one accepts the unheated attic.
                if (GebouwModelDataExtractor.IsAOR(Gebouwmodel, KindId) || GebouwModelDataExtractor.IsAOS(Gebouwmodel, KindId) || GebouwModelDataExtractor.IsKruipruimte(Gebouwmodel, KindId) || GebouwModelDataExtractor.IsSterkGeventileerdeSerre(Gebouwmodel, KindId) || GebouwModelDataExtractor.IsOnverwarmdeZolder(Gebouwmodel, KindId))
                {
                    ret = true;
                }
            }
            return ret;
        }

        #endregion
    }
}
