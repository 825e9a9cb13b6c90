/*
 * Converts a house model from the WoningGenerator types into the BlokDefinitie model, and builds a
 * live instance from the old house's choices. Update copies the definition in a fixed order: site
 * references, camera positions, favourites, typologies, material sets, the part tree, and then
 * everything that points into that tree. Copied objects are found again by part path (GeefPad) or
 * by name, never by object identity. Part Ids are renumbered from the counter on the new Woning,
 * and each old Id is kept as PersistenceId. MaakInstantie then takes the old house and a converted
 * Woning and picks typologies, options, materials and site values for the instance and its two
 * neighbours.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CylaZo.Dependencies;
using CylaZo.WoningInstantie;
using Gebouwbrok = CylaZo.BlokDefinitie.Gebouwbrok;
using Gebouwmodule = CylaZo.BlokDefinitie.Gebouwmodule;
using Materiaalbrok = CylaZo.BlokDefinitie.Materiaalbrok;
using Invalshoek = CylaZo.BlokDefinitie.Invalshoek;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// Holds no state of its own. The counters that drive renumbering live on the objects being
    /// built: HoogsteGebouwbrokId on the new Woning, HoogsteMateriaalId on each MateriaalSet, and
    /// HoogsteOptieId on each Gebouwdeel.
    /// </summary>
    public static class WoningUpdater
    {
        /// <summary>
        /// Builds instance 1 with neighbour instances 2 (left) and 3 (right). Both neighbours point
        /// back to the main instance. Each neighbour starts with the main typology and keeps it
        /// when the old neighbour's typology name has no match.
        /// </summary>
        public static WoningInstantie.WoningInstantie MaakInstantie(WoningGenerator.Woning oudeWoning,
            Woning nieuweWoning)
        {
            // oudeWoning.ActieveTypologie is read without a null check, so the old house must have
            // an active typology before this call.
            var instantie = new WoningInstantie.WoningInstantie(1, nieuweWoning, null);
            // The typology is matched on name only. If no typology matches, ActieveTypologie is
            // null.
            instantie.ActieveTypologie = nieuweWoning.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(oudeWoning.ActieveTypologie.Naam));

            // Each neighbour link is set one way per side. The left neighbour's RechterBuur points
            // to the main instance, and its own LinkerBuur is left unset here.
            instantie.LinkerBuur = new WoningInstantie.WoningInstantie(2, nieuweWoning, null);
            instantie.LinkerBuur.ActieveTypologie = instantie.ActieveTypologie;
            instantie.LinkerBuur.RechterBuur = instantie;

            // When a left neighbour exists, its Typologie is read without a null check, so a
            // neighbour entry must carry a typology.
            if (oudeWoning.BijzondereReferenties.LinkerBuur != null)
            {
                // als een webserviceinstantie wordt aangevraagd zonder linkerbuur is oudeWoning.BijzondereReferenties.LinkerBuur leeg
                var actieveTypologie = nieuweWoning.Typologieen.FirstOrDefault(typologie =>
                    typologie.EqualsByName(oudeWoning.BijzondereReferenties.LinkerBuur.Typologie.Naam));

                // For example, if the old left neighbour used typology X and nieuweWoning has a
                // typology named X, the neighbour switches to it. If there is no X, it keeps the
                // main instance's typology, which may itself be null.
                instantie.LinkerBuur.ActieveTypologie = actieveTypologie ?? instantie.LinkerBuur.ActieveTypologie;
            }

            // The right neighbour mirrors the left one: it starts from the main typology and links
            // back through its LinkerBuur.
            instantie.RechterBuur = new WoningInstantie.WoningInstantie(3, nieuweWoning, null);
            instantie.RechterBuur.ActieveTypologie = instantie.ActieveTypologie;
            instantie.RechterBuur.LinkerBuur = instantie;

            // The same null rule as for the left neighbour applies. Without a right neighbour
            // entry, both the typology override and the reference lists below fall back to empty.
            if (oudeWoning.BijzondereReferenties.RechterBuur != null)
            {
                // als een webserviceinstantie wordt aangevraagd zonder rechterbuur is oudeWoning.BijzondereReferenties.RechterBuur leeg
                var actieveTypologie = nieuweWoning.Typologieen.FirstOrDefault(typologie =>
                    typologie.EqualsByName(oudeWoning.BijzondereReferenties.RechterBuur.Typologie.Naam));

                // The ?? keeps the main typology when no name matches, so a missing typology in
                // the new model never clears the neighbour's typology.
                instantie.RechterBuur.ActieveTypologie = actieveTypologie ?? instantie.RechterBuur.ActieveTypologie;
            }

            // Neighbour references whose part path is missing in the new model are skipped. A
            // matched part with no option of the chosen name gets a state with a null option.
            instantie.LinkerBuur.ZetActieveToestanden(new ObservableDictionary<Gebouwbrok, ActieveToestand>(
                // bereken de buurreferenties met gebouwdeelopties
                (oudeWoning.BijzondereReferenties.LinkerBuur?.Referenties ?? Enumerable.Empty<WoningGenerator.BuurReferentie>())
                    .Select(buurRef => new
                    {
                        buurRef,
                        nieuwGebouwbrok =
                            nieuweWoning.AlleGebouwbrokken.FirstOrDefault(gebouwbrok =>
                                gebouwbrok.GeefPad().SequenceEqual(buurRef.Gebouwdeel.GeefPad())) // match op basis van pad
                    })
                    .Where(a => a.nieuwGebouwbrok != null)
                    .Select(a => new {a,toestand = new GebouwdeelToestand((a.nieuwGebouwbrok as Gebouwdeel).Opties.FirstOrDefault(optie => optie.Naam == a.buurRef.Keuze.Naam))})
                    .Select(a => new ObservableKeyValuePair<Gebouwbrok, ActieveToestand>(a.a.nieuwGebouwbrok, a.toestand))));      // maak toestand met geselecteerde optie

            // Each neighbour gets its own new SiteReferentie objects as keys, not the ones in
            // nieuweWoning.BijzondereReferenties, so lookups by reference identity between the
            // main instance and a neighbour do not match.
            instantie.LinkerBuur.SiteReferentieWaardes = new ObservableDictionary<SiteReferentie, SiteReferentieWaarde>(
                // bereken de sitereferentiewaardes
                (oudeWoning.BijzondereReferenties.LinkerBuur?.SiteReferenties ?? Enumerable.Empty<WoningGenerator.SiteReferentie>())
                    .Select(siteRef =>
                    {
                        // The active choice is wrapped in a new StringWrapper built from its
                        // Value, so the instance does not hold the old model's wrapper.
                        // ActieveKeuze must not be null here.
                        var siteWaarde = new SiteReferentieWaarde()
                        {
                            ActieveKeuze = new StringWrapper(siteRef.ActieveKeuze.Value),
                            GetalWaarde = siteRef.GetalWaarde,
                            TekstWaarde = siteRef.TekstWaarde
                        };
                        // UpdateSiteReferentie carries over only the name, the flags and the
                        // choice list into the key. The selected choice and the numeric and text
                        // values travel in the paired SiteReferentieWaarde.
                        return new ObservableKeyValuePair<SiteReferentie, SiteReferentieWaarde>(UpdateSiteReferentie(siteRef), siteWaarde);
                    }));

            // Built exactly like the left neighbour's states: match each old reference by part
            // path, drop references with no match, and pick the option by name from the matched
            // part's options.
            instantie.RechterBuur.ZetActieveToestanden(new ObservableDictionary<Gebouwbrok, ActieveToestand>(
                // bereken de buurreferenties met gebouwdeelopties
                (oudeWoning.BijzondereReferenties.RechterBuur?.Referenties ?? Enumerable.Empty<WoningGenerator.BuurReferentie>())
                    .Select(buurRef => new
                    {
                        buurRef,
                        nieuwGebouwbrok =
                            nieuweWoning.AlleGebouwbrokken.FirstOrDefault(
                                gebouwbrok =>
                                    gebouwbrok.GeefPad().SequenceEqual(buurRef.Gebouwdeel.GeefPad())) // match op basis van pad
                    })
                    .Where(a => a.nieuwGebouwbrok != null)
                    .Select(a => new {a,toestand = new GebouwdeelToestand((a.nieuwGebouwbrok as Gebouwdeel).Opties.FirstOrDefault(optie => optie.Naam == a.buurRef.Keuze.Naam))})
                    .Select(a => new ObservableKeyValuePair<Gebouwbrok, ActieveToestand>(a.a.nieuwGebouwbrok, a.toestand))
            ));      // maak toestand met geselecteerde optie

            // An absent right neighbour gives an empty dictionary here rather than a null one,
            // through the ?? fallback to an empty sequence.
            instantie.RechterBuur.SiteReferentieWaardes = new ObservableDictionary<SiteReferentie, SiteReferentieWaarde>(
                // bereken de sitereferentiewaardes
                (oudeWoning.BijzondereReferenties.RechterBuur?.SiteReferenties ?? Enumerable.Empty<WoningGenerator.SiteReferentie>())
                    .Select(siteRef =>
                    {
                        // The same value copy as for the left neighbour. The choice, number and
                        // text come from the old neighbour's own site reference, not from the main
                        // house.
                        var siteWaarde = new SiteReferentieWaarde()
                        {
                            ActieveKeuze = new StringWrapper(siteRef.ActieveKeuze.Value),
                            GetalWaarde = siteRef.GetalWaarde,
                            TekstWaarde = siteRef.TekstWaarde
                        };
                        // The key is again a fresh SiteReferentie per entry, separate from the
                        // keys used on the left neighbour and on the main instance.
                        return new ObservableKeyValuePair<SiteReferentie, SiteReferentieWaarde>(UpdateSiteReferentie(siteRef), siteWaarde);
                    }));

            // Unlike the neighbours, the main instance is keyed by the very SiteReferentie objects
            // stored in nieuweWoning.BijzondereReferenties, so lookups through the definition's
            // list find these values.
            instantie.SiteReferentieWaardes = new ObservableDictionary<SiteReferentie, SiteReferentieWaarde>(
                // bereken de sitereferentiewaardes
                nieuweWoning.BijzondereReferenties.SiteReferenties
                    .Select(siteReferentie =>
                    {
                        // The old value is matched by name. Every new site reference was built
                        // from the old list, so a match normally exists; with duplicate names the
                        // first old value wins.
                        var oudeReferentie = oudeWoning.BijzondereReferenties.SiteReferenties.FirstOrDefault(referentie => referentie.Naam == siteReferentie.Naam);

                        // oudeReferentie and its ActieveKeuze are dereferenced directly, so a name
                        // with no old counterpart cannot be handled here.
                        var siteWaarde = new SiteReferentieWaarde()
                        {
                            ActieveKeuze = new StringWrapper(oudeReferentie.ActieveKeuze.Value),
                            GetalWaarde = oudeReferentie.GetalWaarde,
                            TekstWaarde = oudeReferentie.TekstWaarde
                        };
                        // One entry is produced per site reference in the new definition, in the
                        // definition's order, whatever the order of the old list.
                        return new ObservableKeyValuePair<SiteReferentie, SiteReferentieWaarde>(siteReferentie, siteWaarde);
                    }));

            // For each new part, the old part with the same path supplies the active option name.
            // If no old part matches, FirstOrDefault returns null and reading ActieveOptie throws.
            var acctieveToestandenGebouwdelen = nieuweWoning.AlleGebouwdelen
                .Select(gebouwdeel =>
                    new ObservableKeyValuePair<Gebouwbrok, ActieveToestand>(gebouwdeel,
                        new GebouwdeelToestand(gebouwdeel.Opties.FirstOrDefault(
                            optie => optie.Naam == oudeWoning.AlleGebouwdelen.FirstOrDefault(oudGebouwdeel =>
                                oudGebouwdeel.GeefPad().SequenceEqual(gebouwdeel.GeefPad())).ActieveOptie.Naam)))).ToList();

            // Materials are matched in the same way: the path finds the old material part, and the
            // name of its active material picks the new material. A missing name gives a state
            // with a null material.
            var acctieveToestandenMateriaalbrokken = nieuweWoning.AlleMateriaalBrokken.Select(materiaalbrok =>
                new ObservableKeyValuePair<Gebouwbrok, ActieveToestand>(
                    materiaalbrok, new MateriaalbrokToestand(materiaalbrok.AlleMaterialen.FirstOrDefault(materiaal => materiaal.Naam == oudeWoning.AlleMateriaalBrokken.FirstOrDefault(oudMateriaalbrok => 
                    oudMateriaalbrok.GeefPad().SequenceEqual(materiaalbrok.GeefPad())).ActiefMateriaal.Naam)))).ToList();

            // Building parts and material parts go into one dictionary. Both come from the same
            // part tree, so each part appears at most once as a key.
            instantie.ZetActieveToestanden(new ObservableDictionary<Gebouwbrok, ActieveToestand>(acctieveToestandenGebouwdelen.Concat(acctieveToestandenMateriaalbrokken)));

            // The returned main instance carries its typology, both neighbours, site values and
            // active states for every building part and material part in the new tree.
            return instantie;
        }

        /// <summary>
        /// Converts the definition only. The instance returned here carries no neighbours or active
        /// states. MaakInstantie builds those from the old house and this new definition.
        /// </summary>
        public static GeupdateWoning Update(WoningGenerator.Woning woning)
        {
            // The new Woning is filled step by step below. Later steps read collections that
            // earlier steps set on it, so the order of the assignments matters.
            var nieuweWoning = new Woning();

            // Only the site references of the special references are carried into the definition.
            // Neighbour data is not copied here; MaakInstantie reads it from the old house
            // instead.
            nieuweWoning.BijzondereReferenties = UpdateBijzondereReferenties(woning.BijzondereReferenties);

            // This is a lazy query. Every enumeration calls UpdateInvalshoek again and builds new
            // definition objects, so each camera position is resolved against its own fresh set of
            // angles.
            var nieuweInvalshoekDefinities = woning.CameraStandpunten.SelectMany(cameraStandpunt => new[] {cameraStandpunt.Invalshoek, cameraStandpunt.Invalshoek2D}).OfType<WoningGenerator.Invalshoek>().Select(UpdateInvalshoek);
            // Camera positions must exist before the parts, groups and option icon settings are
            // copied, because those look camera positions up by name in
            // nieuweWoning.CameraStandpunten. OfType drops a null Invalshoek2D before conversion.
            nieuweWoning.CameraStandpunten =
                new ObservableCollection<CameraStandpunt>(
                    woning.CameraStandpunten.Select(cameraStandpunt => UpdateCameraStandpunt(cameraStandpunt, nieuweInvalshoekDefinities.SelectMany(definitie => definitie.GeefInvalshoeken()))));

            // A favourite keeps only its path, so it needs no lookup into the new part tree.
            nieuweWoning.Favorieten =
                new ObservableCollection<Favoriet>(woning.Favorieten.Select(favoriet => UpdateFavoriet(favoriet)));

            // de Id-waardes moeten opnieuw opgebouwd worden om zeeker te weten dat deze uniek zijn
            nieuweWoning.HoogsteGebouwbrokId = 0;
            // UpdateTypologie keeps each typology's ID unchanged. Only part, material and option
            // Ids are renumbered during conversion.
            nieuweWoning.Typologieen =
                new ObservableCollection<Typologie>(woning.Typologieen.Select(UpdateTypologie));

            // Each set numbers its own materials from 1. Sets are filled before the parts because
            // material part options look sets up by name in nieuweWoning.MateriaalSets.
            nieuweWoning.MateriaalSets =
                new ObservableCollection<MateriaalSet>(woning.MateriaalSets.Select(materiaalSet =>
                    UpdateMateriaalSet(materiaalSet)));

            // Typologieen must be set before the parts are copied: the part copies look up
            // typologies by name in nieuweWoning.Typologieen, so the typology keys would be null
            // without this order.
            nieuweWoning.Gebouwbrokken =
                new ObservableCollection<Gebouwbrok>(woning.Gebouwbrokken.Select(gebouwbrok =>
                    UpdateGebouwbrok(gebouwbrok, nieuweWoning, null)).OfType<Gebouwbrok>());

            // Draw orders come after the parts, since each entry looks up its new Gebouwdeel by
            // path in nieuweWoning.AlleGebouwdelen. The string keys are copied as they are.
            nieuweWoning.AfbeeldVolgordes =
                new ObservableDictionary<string, ObservableCollection<AfbeeldInformatie>>(woning.AfbeeldVolgordes
                    .Select(kv =>
                        new ObservableKeyValuePair<string, ObservableCollection<AfbeeldInformatie>>(kv.Key,
                            new ObservableCollection<AfbeeldInformatie>(kv.Value.Select(afbeeldInfo =>
                                UpdateAfbeeldInfo(afbeeldInfo, nieuweWoning.AlleGebouwdelen))))));

            // Groups need both the finished part tree and the camera positions. A group member is
            // matched by path against all parts, modules included, not only building parts.
            nieuweWoning.GebouwdeelGroepen =
                new ObservableCollection<GebouwdeelGroep>(
                    woning.GebouwdeelGroepen.Select(gebouwdeelGroep =>
                        UpdateGebouwdeelGroep(gebouwdeelGroep, nieuweWoning.AlleGebouwbrokken,
                            nieuweWoning.CameraStandpunten)));

            // Cost chapters do not depend on the part tree. Each cost rule gets its own new
            // BtwType and KostenCategorie objects, so two rules with the same category end up with
            // separate category objects.
            nieuweWoning.KostenHoofdstukken =
                new ObservableCollection<KostenRegelHoofdstuk>(woning.KostenHoofdstukken.Select(kostenHoofdstuk =>
                    UpdateKostenHoofdstuk(kostenHoofdstuk)));

            // Materials are gathered from all sets together, so a rule's material matches the
            // first material with that name across all sets.
            var nieuweAlleMaterialen = nieuweWoning.MateriaalSets.SelectMany(materiaalSet => materiaalSet.Materialen).ToList();
            // Rules are converted after the parts and materials are in place, because each rule
            // resolves its parts and material part by path and its material by name.
            nieuweWoning.MaterialisatieRegels =
                new ObservableCollection<MaterialisatieRegel>(woning.MaterialisatieRegels.Select(materialisatieRegel =>
                    UpdateMaterialisatieRegel(materialisatieRegel, nieuweWoning.AlleGebouwbrokken, nieuweAlleMaterialen)));

            // Parameter mappings keep their Parameter and Gebouwdeel values as they are, with no
            // path lookup into the new tree.
            nieuweWoning.ParameterMappings =
                new ObservableCollection<ParameterMapping>(woning.ParameterMappings.Select(parameterMapping =>
                    UpdateParameterMapping(parameterMapping)));

            // Each mirror replace rule is rebuilt from its search and replace values only.
            nieuweWoning.SpiegelVervangRegels =
                new ObservableCollection<VervangRegel>(woning.SpiegelVervangRegels.Select(spiegelVervangRegel =>
                    UpdateSpiegelVervangRegel(spiegelVervangRegel)));

            // The font, sub folder and transmission flag are plain values, copied unchanged.
            nieuweWoning.StandaardLettertype = woning.StandaardLettertype;
            nieuweWoning.SubMap = woning.SubMap;
            // Drawing requirements are copied pair by pair into a new dictionary, so later edits
            // to the new model do not touch the old dictionary object.
            nieuweWoning.TekeningVereisten =
                new ObservableDictionary<string, string>(
                    woning.TekeningVereisten.Select(kv => new ObservableKeyValuePair<string, string>(kv.Key, kv.Value)));
            nieuweWoning.TransmissiesBerekenen = woning.TransmissiesBerekenen;
            // Views are converted last. They do not reference parts or camera positions by lookup.
            nieuweWoning.Weergaves =
                new ObservableCollection<Weergave>(
                    woning.Weergaves.Select(weergave => UpdateWeergave(weergave)));

            // This instance takes the number 1 that MaakInstantie also gives the main instance. It
            // wraps the finished definition, with every collection already assigned.
            var instantie = new CylaZo.WoningInstantie.WoningInstantie(1, nieuweWoning, null);

            // Definitie and Instantie share the same nieuweWoning object.
            return new GeupdateWoning()
            {
                Definitie = nieuweWoning, Instantie = instantie
            };
        }

        /// <summary>
        /// The old angle's name, scales, 3D flag and layers to remove are passed to ConvertLegacy.
        /// The resulting definition's GeefInvalshoeken supplies the angles that camera positions
        /// search by name.
        /// </summary>
        static InvalshoekDefinitie UpdateInvalshoek(WoningGenerator.Invalshoek invalshoek)
        {
            return InvalshoekDefinitie.ConvertLegacy(new OudeInvalshoek(invalshoek.Naam, invalshoek.Schalen, invalshoek.Is3DInvalshoek, invalshoek.TeVerwijderenLagen));
        }

        /// <summary>
        /// Koppeling and Invalshoek are passed through unchanged; only the type string is turned
        /// into a flag.
        /// </summary>
        static Weergave UpdateWeergave(WoningGenerator.Weergave weergave)
        {
            // The string compare is exact and case-sensitive. Only the literal "Camera" marks the
            // view as a camera view.
            return new Weergave(weergave.WeergaveType == "Camera", weergave.Koppeling, weergave.Invalshoek)
            {
                Iconen =
                    new ObservableCollection<WeergaveIcoon>(
                        weergave.Iconen.Select(icoon => UpdateWeergaveIcoon(icoon)))
            };
        }

        /// <summary>
        /// An icon keeps only its relation and its required flag.
        /// </summary>
        static WeergaveIcoon UpdateWeergaveIcoon(WoningGenerator.WeergaveIcoon icoon)
        {
            return new WeergaveIcoon()
            {
                Relatie = icoon.Relatie, Vereist = icoon.Vereist
            };
        }

        /// <summary>
        /// A replace rule holds just the search and replace values, so the conversion is a direct
        /// rebuild.
        /// </summary>
        static VervangRegel UpdateSpiegelVervangRegel(WoningGenerator.VervangRegel spiegelVervangRegel)
        {
            return new VervangRegel(spiegelVervangRegel.Zoek, spiegelVervangRegel.Vervang);
        }

        /// <summary>
        /// Both values are handed to the constructor as they are.
        /// </summary>
        static ParameterMapping UpdateParameterMapping(WoningGenerator.ParameterMapping parameterMapping)
        {
            return new ParameterMapping(parameterMapping.Parameter, parameterMapping.Gebouwdeel);
        }

        /// <summary>
        /// A part path with no match in the new tree puts a null entry in Gebouwdelen, because
        /// nothing filters the Select. A null Materiaal or Materiaalbrok stays null. The material
        /// is matched by name over all sets, and the ?. skips null materials in a set.
        /// </summary>
        static MaterialisatieRegel UpdateMaterialisatieRegel(WoningGenerator.MaterialisatieRegel materialisatieRegel,
            IEnumerable<Gebouwbrok> nieuweAlleGebouwbrokken, IEnumerable<Materiaal> nieuweAlleMaterialen)
        {
            // Expressie, MateriaalCode and both draw styles are copied unchanged. Wuids is copied
            // into a new list, so the rule does not share the old sequence.
            return new MaterialisatieRegel()
            {
                Afbeeldstijl = materialisatieRegel.Afbeeldstijl,
                Afbeeldstijl2D = materialisatieRegel.Afbeeldstijl2D,
                Expressie = materialisatieRegel.Expressie,
                Gebouwdelen =
                    materialisatieRegel.Gebouwdelen.Select(gebouwdeel =>
                        nieuweAlleGebouwbrokken.OfType<Gebouwdeel>().FirstOrDefault(nieuwGebouwdeel =>
                            nieuwGebouwdeel.GeefPad()
                                .SequenceEqual(gebouwdeel.GeefPad()))).ToList(),
                Materiaal = materialisatieRegel.Materiaal == null? null : nieuweAlleMaterialen.FirstOrDefault(materiaal => materiaal?.Naam == materialisatieRegel.Materiaal.Naam),
                Materiaalbrok =
                    materialisatieRegel.Materiaalbrok == null
                        ? null
                            : nieuweAlleGebouwbrokken.OfType<Materiaalbrok>().FirstOrDefault(nieuwMateriaalbrok =>
                            nieuwMateriaalbrok.GeefPad()
                                .SequenceEqual(materialisatieRegel.Materiaalbrok.GeefPad())),
                MateriaalCode = materialisatieRegel.MateriaalCode,
                Wuids = materialisatieRegel.Wuids.ToList()
            };
        }

        /// <summary>
        /// This is called once per material while the set's list is built, so Ids follow list
        /// order. A set holding A, null and B gives A Id 1 and B Id 2.
        /// </summary>
        static Materiaal UpdateMateriaal(WoningGenerator.Materiaal materiaal, MateriaalSet materiaalSet)
        {
            // A null material stays null in the set's Materialen list and takes no Id, so the
            // counter skips nothing.
            if (materiaal == null)
            {
                return null;
            }
            // Name and colour go to the constructor. The draw style fields and the colour override
            // flag are copied after the Id is set.
            var nieuwMateriaal = new Materiaal(materiaal.Naam, materiaal.Kleur);
            // The counter is per set, so material Ids start at 1 in every set. The PersistenceId
            // is a fresh Guid on every conversion, so it does not match the old model.
            materiaalSet.HoogsteMateriaalId++;
            // The Id is read right after the increment, so the first material in a set gets 1, not
            // 0.
            nieuwMateriaal.Id = materiaalSet.HoogsteMateriaalId;
            // The Guid is created per call, so converting the same model twice gives different
            // PersistenceIds.
            nieuwMateriaal.PersistenceId = Guid.NewGuid();
            nieuwMateriaal.Afbeeldstijl = materiaal.Afbeeldstijl;
            nieuwMateriaal.HeeftAfbeeldstijl = materiaal.HeeftAfbeeldstijl;
            nieuwMateriaal.KleurOverschrijven = materiaal.KleurOverschrijven;
            return nieuwMateriaal;
        }

        /// <summary>
        /// The set object is created before its materials, because UpdateMateriaal increments the
        /// counter on this very set.
        /// </summary>
        static MateriaalSet UpdateMateriaalSet(WoningGenerator.MateriaalSet materiaalSet)
        {
            var nieuweMateriaalSet = new MateriaalSet();
            nieuweMateriaalSet.Naam = materiaalSet.Naam;
            // Materials are converted in list order, so Ids follow that order and null entries
            // stay in place as nulls.
            nieuweMateriaalSet.Materialen = new ObservableCollection<Materiaal>(
                materiaalSet.Materialen.Select(materiaal => UpdateMateriaal(materiaal, nieuweMateriaalSet)));
            // The default is matched by name among the copied materials. If two materials share a
            // name, the first one wins, and a name with no match gives null.
            nieuweMateriaalSet.DefaultMateriaal = materiaalSet.DefaultMateriaal == null? null : nieuweMateriaalSet.Materialen.FirstOrDefault(materiaal => materiaal?.Naam == materiaalSet.DefaultMateriaal.Naam);
            // The returned set holds its name, its materials with fresh Ids and Guids, and a
            // default resolved by name.
            return nieuweMateriaalSet;
        }

        /// <summary>
        /// A chapter keeps its name and gets its cost rules converted in order.
        /// </summary>
        static KostenRegelHoofdstuk UpdateKostenHoofdstuk(WoningGenerator.KostenRegelHoofdstuk kostenHoofdstuk)
        {
            return new KostenRegelHoofdstuk(kostenHoofdstuk.Naam,
                kostenHoofdstuk.KostenRegels.Select(kostenRegel => UpdateKostenRegel(kostenRegel)));
        }

        static KostenRegel UpdateKostenRegel(WoningGenerator.KostenRegel kostenRegel)
        {
            // A cost rule keeps its old Id. Unit, price, quantity and texts are copied, and the
            // VAT type and category are rebuilt through the helpers below.
            return new KostenRegel(kostenRegel.Id, kostenRegel.Naam, kostenRegel.AfbeeldNaam, kostenRegel.Vereist,
                kostenRegel.Eenheid, kostenRegel.EenheidsPrijs, kostenRegel.Hoeveelheid, kostenRegel.Werkomschrijving,
                kostenRegel.Bestektekst, UpdateBtwType(kostenRegel.BtwType),
                UpdateKostenCategorie(kostenRegel.KostenCategorie));
        }

        static KostenCategorie UpdateKostenCategorie(WoningGenerator.KostenCategorie kostenCategorie)
        {
            // A category keeps its Id and name.
            return new KostenCategorie(kostenCategorie.Id, kostenCategorie.Naam);
        }

        static BtwType UpdateBtwType(WoningGenerator.BtwType btwType)
        {
            // The VAT type keeps its Id, name and percentage.
            return new BtwType(btwType.Id, btwType.Naam, btwType.Percentage);
        }

        /// <summary>
        /// Members are matched by path against every part, modules included. A path with no match
        /// becomes a null member. The camera position is matched by name.
        /// </summary>
        static GebouwdeelGroep UpdateGebouwdeelGroep(WoningGenerator.GebouwdeelGroep gebouwdeelGroep,
            IEnumerable<Gebouwbrok> nieuweAlleGebouwbrokken, IEnumerable<CameraStandpunt> nieuweCameraStandpunten)
        {
            return new GebouwdeelGroep(gebouwdeelGroep.Naam,
                    gebouwdeelGroep.Gebouwbrokken.Select(gebouwbrok =>
                        nieuweAlleGebouwbrokken.FirstOrDefault(nieuwGebouwbrok =>
                            nieuwGebouwbrok.GeefPad()
                                .SequenceEqual(gebouwbrok.GeefPad()))))
                {
                    // Afbeeldnaam is copied directly; a missing camera name gives a null
                    // CameraStandpunt.
                    Afbeeldnaam = gebouwdeelGroep.Afbeeldnaam,
                    CameraStandpunt =
                        gebouwdeelGroep.CameraStandpunt == null
                            ? null : nieuweCameraStandpunten.FirstOrDefault(standpunt =>
                                standpunt.Naam == gebouwdeelGroep.CameraStandpunt.Naam)
                };
        }

        /// <summary>
        /// The final branch treats anything that is not a Gebouwdeel, Materiaalbrok or
        /// Gebouwconstraint as a module. Any other type gives null from the as cast and throws
        /// inside UpdateGebouwmodule.
        /// </summary>
        static Gebouwbrok UpdateGebouwbrok(WoningGenerator.Gebouwbrok gebouwbrok, Woning nieuweWoning, Gebouwmodule parent)
        {
            // Building parts are tested first, then material parts, then constraints. Whatever is
            // left goes to the module branch.
            if (gebouwbrok is WoningGenerator.Gebouwdeel)
            {
                return UpdateGebouwdeel(gebouwbrok as WoningGenerator.Gebouwdeel, nieuweWoning, parent);
            }
            if (gebouwbrok is WoningGenerator.Materiaalbrok)
            {
                return UpdateMateriaalbrok(gebouwbrok as WoningGenerator.Materiaalbrok, nieuweWoning, parent);
            }
            if (gebouwbrok is WoningGenerator.Gebouwconstraint)
            {
                // The null is dropped by the OfType<Gebouwbrok>() at the caller, so constraints
                // disappear from the new tree and use no Id.
                return null;
            }
            // A module's children run back through this method, which makes the copy recursive
            // over the whole part tree.
            return UpdateGebouwmodule(gebouwbrok as WoningGenerator.Gebouwmodule, nieuweWoning, parent);
        }

        /// <summary>
        /// The module object is created before its children are copied, so each child can take it
        /// as its Parent.
        /// </summary>
        static Gebouwmodule UpdateGebouwmodule(WoningGenerator.Gebouwmodule gebouwmodule, Woning nieuweWoning,
            Gebouwmodule parent)
        {
            var nieuweGebouwmodule = new Gebouwmodule();
            // Children are copied in their old order, and constraints among them drop out through
            // OfType.
            nieuweGebouwmodule.Gebouwbrokken = new ObservableCollection<Gebouwbrok>(
                gebouwmodule.Gebouwbrokken.Select(gebouwbrok =>
                    UpdateGebouwbrok(gebouwbrok, nieuweWoning, nieuweGebouwmodule)).OfType<Gebouwbrok>());
            // The Id is taken only after the children are copied, so a module always gets a higher
            // Id than all of its parts. For a module with two parts, the parts get 1 and 2 and the
            // module gets 3.
            nieuweWoning.HoogsteGebouwbrokId++;
            nieuweGebouwmodule.Id = nieuweWoning.HoogsteGebouwbrokId;
            // The old Id is kept as PersistenceId. The new Id comes from the counter on the
            // Woning.
            nieuweGebouwmodule.PersistenceId = gebouwmodule.Id;
            // Name, Vereist and Zichtbaar are copied as they are. Parent links this module to the
            // enclosing module, or null at the top level.
            nieuweGebouwmodule.Naam = gebouwmodule.Naam;
            nieuweGebouwmodule.Parent = parent;
            nieuweGebouwmodule.Vereist = gebouwmodule.Vereist;
            nieuweGebouwmodule.Zichtbaar = gebouwmodule.Zichtbaar;

            // At this point the module holds its converted children, and its Id is higher than any
            // Id given inside it.
            return nieuweGebouwmodule;
        }

        /// <summary>
        /// A material part takes its Id as soon as it is reached, before its options are converted.
        /// Its options do not draw from the Woning counter.
        /// </summary>
        static Materiaalbrok UpdateMateriaalbrok(WoningGenerator.Materiaalbrok materiaalbrok, Woning nieuweWoning, Gebouwmodule parent)
        {
            var nieuwMateriaalBrok = new Materiaalbrok();
            // The column count is copied unchanged.
            nieuwMateriaalBrok.AantalKolommen = materiaalbrok.AantalKolommen;
            // Typology keys are matched by name. A key with no match becomes null, and two such
            // keys in one dictionary collide.
            nieuwMateriaalBrok.AfbeeldnamenPerTypologie =
                new ObservableDictionary<Typologie, string>(materiaalbrok.AfbeeldnamenPerTypologie.Select(kv =>
                    new ObservableKeyValuePair<Typologie, string>(
                        nieuweWoning.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(kv.Key.Naam)),
                        kv.Value)));
            // The camera position is found by name in nieuweWoning.CameraStandpunten. A null or
            // unmatched name gives null.
            nieuwMateriaalBrok.CameraStandpunt =
                materiaalbrok.CameraStandpunt == null
                    ? null
                    : nieuweWoning.CameraStandpunten.FirstOrDefault(cameraStandpunt =>
                        cameraStandpunt.Naam == materiaalbrok.CameraStandpunt.Naam);
            // Unlike a module, a material part takes its Id before its children, so the part's Id
            // is lower than anything taken after it.
            nieuweWoning.HoogsteGebouwbrokId++;
            nieuwMateriaalBrok.Id = nieuweWoning.HoogsteGebouwbrokId;
            // The old Id is kept as PersistenceId, so the new Id can differ from the one stored in
            // the old model.
            nieuwMateriaalBrok.PersistenceId = materiaalbrok.Id;
            nieuwMateriaalBrok.Naam = materiaalbrok.Naam;
            // Options get this new part as their Parent, which is why the part is created first.
            nieuwMateriaalBrok.Opties =
                new ObservableCollection<MateriaalbrokOptie>(
                    materiaalbrok.Opties.Select(optie => UpdateMateriaalbrokOptie(optie, nieuweWoning, nieuwMateriaalBrok)));
            // Parent is the enclosing module, or null for a material part at the top level.
            nieuwMateriaalBrok.Parent = parent;
            nieuwMateriaalBrok.Vereist = materiaalbrok.Vereist;
            nieuwMateriaalBrok.WeergaveStijl = materiaalbrok.WeergaveStijl;

            return nieuwMateriaalBrok;
        }

        /// <summary>
        /// The option's typology maps are rebuilt with typologies matched by name, as for parts.
        /// </summary>
        static MateriaalbrokOptie UpdateMateriaalbrokOptie(WoningGenerator.MateriaalbrokOptie optie,
            Woning nieuweWoning, Materiaalbrok parent)
        {   
            // Unlike building part options, material part options get no Id or PersistenceId in
            // this conversion.
            var materiaalbrokOptie = new MateriaalbrokOptie();
            // Images per typology and image names per typology are two separate maps, and each is
            // rebuilt on its own.
            materiaalbrokOptie.AfbeeldingenPerTypologie =
                new ObservableDictionary<Typologie, string>(optie.AfbeeldingenPerTypologie.Select(kv =>
                    new ObservableKeyValuePair<Typologie, string>(
                        nieuweWoning.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(kv.Key.Naam)),
                        kv.Value)));
            materiaalbrokOptie.AfbeeldnamenPerTypologie =
                new ObservableDictionary<Typologie, string>(optie.AfbeeldnamenPerTypologie.Select(kv =>
                    new ObservableKeyValuePair<Typologie, string>(
                        nieuweWoning.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(kv.Key.Naam)),
                        kv.Value)));
            // The material set is looked up by name in nieuweWoning.MateriaalSets, which Update
            // fills before the parts are copied.
            materiaalbrokOptie.MateriaalSet =
                optie.MateriaalSet == null
                    ? null
                    : nieuweWoning.MateriaalSets.FirstOrDefault(materiaalSet =>
                        materiaalSet.Naam == optie.MateriaalSet.Naam);
            // The default material is looked up only inside the resolved set. If there is no set,
            // or no old default, the default is null.
            materiaalbrokOptie.DefaultMateriaal = materiaalbrokOptie.MateriaalSet == null || optie.DefaultMateriaal == null ? null : materiaalbrokOptie.MateriaalSet.Materialen.FirstOrDefault(materiaal => materiaal?.Naam == optie.DefaultMateriaal.Naam);
            // The name is copied. MaakInstantie later matches active materials by the name on the
            // material, not on this option.
            materiaalbrokOptie.Naam = optie.Naam;
            // Parent is the new material part, not the enclosing module.
            materiaalbrokOptie.Parent = parent;
            // Each status is rebuilt through UpdateTypologieStatus, so the option does not share
            // status objects with the old model.
            materiaalbrokOptie.StatusPerTypologie =
                new ObservableDictionary<Typologie, TypologieStatus>(optie.StatusPerTypologie.Select(kv =>
                    new ObservableKeyValuePair<Typologie, TypologieStatus>(
                        nieuweWoning.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(kv.Key.Naam)),
                        UpdateTypologieStatus(kv.Value))));
            materiaalbrokOptie.Vereist = optie.Vereist;

            // The option is returned with its set and default material already resolved.
            return materiaalbrokOptie;
        }

        static TypologieStatus UpdateTypologieStatus(WoningGenerator.TypologieStatus typologieStatus)
        {
            // Only the three flags are carried over, into a new status object.
            return new TypologieStatus()
            {
                AlsStandaard = typologieStatus.AlsStandaard, IsDefault = typologieStatus.IsDefault,
                IsToegestaan = typologieStatus.IsToegestaan
            };
        }

        /// <summary>
        /// Building parts take their Id before their options, and the options number themselves
        /// from the part's own counter.
        /// </summary>
        static Gebouwdeel UpdateGebouwdeel(WoningGenerator.Gebouwdeel gebouwdeel, Woning nieuweWoning, Gebouwmodule parent)
        {
            var nieuwGebouwdeel = new Gebouwdeel();
            // The column count is copied unchanged.
            nieuwGebouwdeel.AantalKolommen = gebouwdeel.AantalKolommen;
            // Typology keys are matched by name in nieuweWoning.Typologieen, which Update fills
            // before it copies the parts.
            nieuwGebouwdeel.AfbeeldnamenPerTypologie =
                new ObservableDictionary<Typologie, string>(gebouwdeel.AfbeeldnamenPerTypologie.Select(kv =>
                    new ObservableKeyValuePair<Typologie, string>(
                        nieuweWoning.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(kv.Key.Naam)),
                        kv.Value)));
            // The camera position is resolved by name, as for material parts.
            nieuwGebouwdeel.CameraStandpunt =
                gebouwdeel.CameraStandpunt == null
                    ? null
                    : nieuweWoning.CameraStandpunten.FirstOrDefault(cameraStandpunt =>
                        cameraStandpunt.Naam == gebouwdeel.CameraStandpunt.Naam);
            // For example, if the counter is at 4 and this part has three options, the part gets
            // Id 5 and its options get 1, 2 and 3.
            nieuweWoning.HoogsteGebouwbrokId++;
            nieuwGebouwdeel.Id = nieuweWoning.HoogsteGebouwbrokId;
            // PersistenceId keeps the old part's Id.
            nieuwGebouwdeel.PersistenceId = gebouwdeel.Id;
            // The mirror flags per typology are rebuilt with name-matched typology keys.
            nieuwGebouwdeel.MeespiegelenPerTypologie =
                new ObservableDictionary<Typologie, bool>(gebouwdeel.MeespiegelenPerTypologie.Select(kv =>
                    new ObservableKeyValuePair<Typologie, bool>(
                        nieuweWoning.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(kv.Key.Naam)),
                        kv.Value)));
            // The name is copied. GeefPad on the new part depends on the names and parents set
            // here, and every path match elsewhere in this class relies on that.
            nieuwGebouwdeel.Naam = gebouwdeel.Naam;
            // Post-processing recipes are rebuilt with new input objects.
            nieuwGebouwdeel.NabewerkingsRecepten =
                new ObservableCollection<NabewerkingsRecept>(
                    gebouwdeel.NabewerkingsRecepten.Select(nabewerkingsRecept =>
                        UpdateNabewerkingsRecept(nabewerkingsRecept)));
            // Options are converted in their old order, which fixes their Ids on the part's
            // counter.
            nieuwGebouwdeel.Opties =
                new ObservableCollection<GebouwdeelOptie>(
                    gebouwdeel.Opties.Select(optie => UpdateGebouwdeelOptie(optie, nieuweWoning, nieuwGebouwdeel)));
            // Parent is set after the options are built. The options receive this part directly,
            // not through Parent.
            nieuwGebouwdeel.Parent = parent;
            // Placement point, relation, rotation, mirror flags and coordinates are copied as they
            // are.
            nieuwGebouwdeel.PlaatsingspuntGebouwdeel = gebouwdeel.PlaatsingspuntGebouwdeel;
            nieuwGebouwdeel.PlaatsingspuntPuntNaam = gebouwdeel.PlaatsingspuntPuntNaam;
            nieuwGebouwdeel.Relatie = gebouwdeel.Relatie;
            nieuwGebouwdeel.Rotatie = gebouwdeel.Rotatie;
            nieuwGebouwdeel.SpiegelXZ = gebouwdeel.SpiegelXZ;
            nieuwGebouwdeel.SpiegelYZ = gebouwdeel.SpiegelYZ;
            nieuwGebouwdeel.Vereist = gebouwdeel.Vereist;
            nieuwGebouwdeel.WeergaveStijl = gebouwdeel.WeergaveStijl;
            nieuwGebouwdeel.X = gebouwdeel.X;
            nieuwGebouwdeel.Y = gebouwdeel.Y;
            nieuwGebouwdeel.Z = gebouwdeel.Z;
            nieuwGebouwdeel.Zichtbaar = gebouwdeel.Zichtbaar;
            // The returned part carries its options, recipes, placement and typology maps.
            return nieuwGebouwdeel;
        }

        /// <summary>
        /// The option's typology maps and statuses are rebuilt against nieuweWoning.Typologieen,
        /// like those of material part options.
        /// </summary>
        static GebouwdeelOptie UpdateGebouwdeelOptie(WoningGenerator.GebouwdeelOptie optie, Woning nieuweWoning, Gebouwdeel parent)
        {
            // Functie is rebuilt from its name only. The icon settings resolve their camera
            // position by name among the new camera positions.
            var gebouwdeelOptie = new GebouwdeelOptie
            {
                AfbeeldingenPerTypologie = new ObservableDictionary<Typologie, string>(
                    optie.AfbeeldingenPerTypologie.Select(kv =>
                        new ObservableKeyValuePair<Typologie, string>(
                            nieuweWoning.Typologieen.FirstOrDefault(typologie =>
                                typologie.EqualsByName(kv.Key.Naam)), kv.Value))),
                AfbeeldingGenereren = optie.AfbeeldingGenereren,
                AfbeeldnamenPerTypologie = new ObservableDictionary<Typologie, string>(
                    optie.AfbeeldnamenPerTypologie.Select(kv =>
                        new ObservableKeyValuePair<Typologie, string>(
                            nieuweWoning.Typologieen.FirstOrDefault(typologie =>
                                typologie.EqualsByName(kv.Key.Naam)), kv.Value))),
                Functie = new FunctieStatus(optie.Functie.Naam),
                IcoonGeneratieSettings =
                    UpdateIcoonGeneratieSettings(optie.IcoonGeneratieSettings, nieuweWoning.CameraStandpunten),
                Naam = optie.Naam
            };

            // Option Ids are counted per building part and start at 1 for each part.
            parent.HoogsteOptieId++;
            // The Id is read right after the increment on the parent, so the first option of each
            // part gets 1.
            gebouwdeelOptie.Id = parent.HoogsteOptieId;
            // A fresh Guid on every conversion means the option's PersistenceId never matches the
            // old model.
            gebouwdeelOptie.PersistenceId = Guid.NewGuid();
            // Offsets, preview image, relation override, tooltip and Vereist are copied unchanged.
            gebouwdeelOptie.OffsetX = optie.OffsetX;
            gebouwdeelOptie.OffsetY = optie.OffsetY;
            gebouwdeelOptie.OffsetZ = optie.OffsetZ;
            // Parent is the new building part that owns the option's Id counter.
            gebouwdeelOptie.Parent = parent;
            gebouwdeelOptie.PreviewAfbeelding = optie.PreviewAfbeelding;
            gebouwdeelOptie.RelatieOverride = optie.RelatieOverride;
            // Each status is rebuilt as a new object under a name-matched typology key.
            gebouwdeelOptie.StatusPerTypologie =
                new ObservableDictionary<Typologie, TypologieStatus>(optie.StatusPerTypologie.Select(kv =>
                    new ObservableKeyValuePair<Typologie, TypologieStatus>(
                        nieuweWoning.Typologieen.FirstOrDefault(typologie => typologie.EqualsByName(kv.Key.Naam)),
                        UpdateTypologieStatus(kv.Value))));
            gebouwdeelOptie.Tooltip = optie.Tooltip;
            gebouwdeelOptie.Vereist = optie.Vereist;
            // The option is complete once returned. The caller adds it to the part's Opties.
            return gebouwdeelOptie;
        }

        static IcoonGeneratieSettings UpdateIcoonGeneratieSettings(WoningGenerator.IcoonGeneratieSettings icoonGeneratieSettings, IEnumerable<CameraStandpunt> nieuweCameraStandpunten)
        {
            // A null Standpunt stays null, and a name with no matching camera position also gives
            // null.
            return new IcoonGeneratieSettings(icoonGeneratieSettings.Standpunt == null? null : nieuweCameraStandpunten.FirstOrDefault(camera => camera.Naam == icoonGeneratieSettings.Standpunt.Naam));
        }

        static NabewerkingsRecept UpdateNabewerkingsRecept(WoningGenerator.NabewerkingsRecept nabewerkingsRecept)
        {
            // A recipe keeps its name, and its input is rebuilt.
            return new NabewerkingsRecept(nabewerkingsRecept.ReceptNaam,
                UpdateReceptInvoer(nabewerkingsRecept.Invoer));
        }

        static ReceptInvoer UpdateReceptInvoer(WoningGenerator.ReceptInvoer receptInvoer)
        {
            // The variables go to the constructor, and the rule lines are converted one by one.
            return new ReceptInvoer(receptInvoer.Variabelen)
            {
                ReceptInvoerRegels =
                    new ObservableCollection<ReceptInvoerRegel>(
                        receptInvoer.ReceptInvoerRegels.Select(regel => UpdateReceptInvoerRegel(regel)))
            };
        }

        static ReceptInvoerRegel UpdateReceptInvoerRegel(WoningGenerator.ReceptInvoerRegel regel)
        {
            // ToDictionary throws on a duplicate key, so the old Waardes must have unique keys.
            return new ReceptInvoerRegel(regel.Conditie,
                regel.Waardes.ToDictionary(kv => kv.Key, kv => kv.Value));
        }

        static Favoriet UpdateFavoriet(WoningGenerator.Favoriet favoriet)
        {
            // Only the path is carried over.
            return new Favoriet(favoriet.Pad);
        }

        /// <summary>
        /// Each of the two name lookups enumerates nieuweInvalshoeken separately, so the 3D and the
        /// 2D angle are found in separate enumerations.
        /// </summary>
        static CameraStandpunt UpdateCameraStandpunt(WoningGenerator.CameraStandpunt cameraStandpunt, IEnumerable<Invalshoek> nieuweInvalshoeken)
        {
            // Position, target, the firmament flag and the view angle are passed to the
            // constructor. Cropping and lighting are copied as they are.
            return new CameraStandpunt(cameraStandpunt.Naam, cameraStandpunt.X, cameraStandpunt.Y, cameraStandpunt.Z,
                cameraStandpunt.DoelX, cameraStandpunt.DoelY, cameraStandpunt.DoelZ, cameraStandpunt.IsFirmamentCamera,
                cameraStandpunt.Kijkhoek)
            {
                Afsnijden = cameraStandpunt.Afsnijden,
                Belichting = cameraStandpunt.Belichting,
                Invalshoek3D =
                    nieuweInvalshoeken.FirstOrDefault(invalshoek =>
                        invalshoek.Naam == cameraStandpunt.Invalshoek.Naam),
                Invalshoek2DTekenwerk =
                    nieuweInvalshoeken.FirstOrDefault(invalshoek =>
                        invalshoek.Naam == (cameraStandpunt.Invalshoek2D ?? cameraStandpunt.Invalshoek).Naam),
                SnijRichting = UpdateSnijRichting(cameraStandpunt.SnijRichting)
            };
        }

        static SnijRichting UpdateSnijRichting(WoningGenerator.SnijRichting snijRichting)
        {
            // The cut axis and its sign are copied.
            return new SnijRichting(snijRichting.SnijAs, snijRichting.Negatief);
        }

        static BijzondereReferenties UpdateBijzondereReferenties(WoningGenerator.BijzondereReferenties bijzondereReferenties)
        {
            // The new BijzondereReferenties receives only converted site references. The neighbour
            // parts of the old object are not carried over.
            return new BijzondereReferenties()
            {
                SiteReferenties =
                    new ObservableCollection<SiteReferentie>(
                        bijzondereReferenties.SiteReferenties.Select(siteReferentie => UpdateSiteReferentie(siteReferentie)))
            };
        }

        static SiteReferentie UpdateSiteReferentie(WoningGenerator.SiteReferentie siteReferentie)
        {
            // Only the name, the two flags and the choice list make up the definition. The active
            // choice, number and text become a SiteReferentieWaarde in MaakInstantie.
            return new SiteReferentie()
            {
                IsNumeriekeOptie = siteReferentie.IsNumeriekeOptie,
                IsTekstOptie = siteReferentie.IsTekstOptie,
                Keuzes =
                    new ObservableCollection<StringWrapper>(
                        siteReferentie.Keuzes.Select(keuze => new StringWrapper(keuze.Value))),
                Naam = siteReferentie.Naam
            };
        }

        public static Typologie UpdateTypologie(WoningGenerator.Typologie typologie)
        {
            // A typology keeps its name and ID. Other code matches typologies by name through
            // EqualsByName, so the name is the link between the old model and the new one.
            return new Typologie(typologie.Naam)
            {
                ID = typologie.ID,
            OffsetX = typologie.OffsetX,
            OffsetY = typologie.OffsetY,
            OffsetZ = typologie.OffsetZ,
            SpiegelFormule = typologie.SpiegelFormule,
            SpiegelVereiste = typologie.SpiegelVereiste
            };
        }

        /// <summary>
        /// Takes the flat list of new building parts, so a reference to a module or material part
        /// cannot be matched here.
        /// </summary>
        public static AfbeeldInformatie UpdateAfbeeldInfo(WoningGenerator.AfbeeldInformatie afbeeldinfo, IEnumerable<Gebouwdeel> nieuweAlleGebouwdelen)
        {
            // This is called again for each child, so the whole tree is copied. Entries with no
            // part path match get a null part.
            return new AfbeeldInformatie(
                afbeeldinfo.Gebouwdeel == null? null : nieuweAlleGebouwdelen.FirstOrDefault(gebouwdeel =>
                    gebouwdeel.GeefPad().SequenceEqual(afbeeldinfo.Gebouwdeel.GeefPad())), afbeeldinfo.Tonen, afbeeldinfo.ToonAanzicht)
            {
                // The group flag, group name and priority are copied as they are. The children are
                // converted with the same part list as their parent.
                IsGroep = afbeeldinfo.IsGroep,
                GroepNaam = afbeeldinfo.GroepNaam,
                Prioriteit = afbeeldinfo.Prioriteit,
                Kinderen =
                    new ObservableCollection<AfbeeldInformatie>(
                        afbeeldinfo.Kinderen.Select(kind => UpdateAfbeeldInfo(kind, nieuweAlleGebouwdelen)))
            };
        }
    }
}
