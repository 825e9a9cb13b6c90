/*
 * Services that create, find, copy, re-parent and delete part objects (DeelObject) and manage the
 * brand/series entries kept under a building-object type's group property type. Each DeelObject
 * wraps a stored DhDeelObject. The stored object is added to Model.Objecten and gets a change
 * status and a BoomOuder id. The wrapper is obtained through DeelObject.MaakOfZoek, then linked to
 * its in-memory parent and given its items through ItemDiensten.ZetItems. Lookups rebuild the tree
 * from BoomOuder ids each time. Most changes end with DirtyEvent.Stuur or a NieuwDeelObjectEvent.
 */
using LorsaLin;
using DorviNo;
using JalviRix.Support;
using DhObject;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;

namespace JalviRix.ObjectenLaag
{
    public class DeelObjectDiensten : DienstenBasis
    {
        /// <summary>
        /// Builds the container wrapper for the type's container object in the model, then lets
        /// ItemDiensten fill its items, passing bestaatAl through unchanged.
        /// </summary>
        public static DeelObject GeefItemContainer(DeelObjectType dot, bool bestaatAl)
        {
            DhDeelObject obj = Model.GeefItemContainer(dot.DhObjectType.KlasseEnum) as DhDeelObject;

            DeelObject containerObject = DeelObject.MaakItemContainer(obj, dot);
            ItemDiensten.ZetItemsVoorContainer(containerObject, dot, bestaatAl);
            return containerObject;
        }

        /// <summary>
        /// Creates a new stored object of the parent's class with popularity 98 and status new. The
        /// tree parent is set and the in-memory link made only when the parent is not an item
        /// container, so children of a container stay at root level. Items are set last, after the
        /// wrapper and its link exist.
        /// </summary>
        public static DeelObject MaakDeelObject(DeelObject ouder)
        {
            DhDeelObject dhDeelObject = DhModel.MaakObject(AldeRenDictionary.ObjectType(ouder.DhDeelObject.KlasseId).KlasseEnum) as DhDeelObject;
            dhDeelObject.Populariteit = 98;
            Model.Objecten.Add(dhDeelObject);
            dhDeelObject.WijzigStatus = eWijzigStatus.DhNieuw;

            if (!ouder.DhDeelObject.IsItemContainer)
            {
                dhDeelObject.BoomOuder = ouder.DhDeelObject.ObjectId;
            }
            DeelObject newDeelObject = DeelObject.MaakOfZoek(dhDeelObject,ouder.DeelObjectType);
            if (!ouder.DhDeelObject.IsItemContainer)
            {
                newDeelObject.KoppelMetOuder(ouder);
            }
            ItemDiensten.ZetItems(newDeelObject, false);
            
            return newDeelObject;
        }

        /// <summary>
        /// Copies a part object and its items under an optional parent; the prefix goes on the
        /// language rule when one exists, otherwise on the plain name.
        /// </summary>
        public static DeelObject DupliceerDeelObject(BouwObject bronBouwObject, DeelObject oudDeelObject, DeelObject? ouder, string taalRegelPrefix, bool kopieerCadCodeKenmerkNiet)
        {
            string nam = oudDeelObject.DhDeelObject.NaamTaalRegel;
            string naam = "";
            // With a language rule "R" and prefix "P", nam becomes "PR" and naam stays empty.
            // Without one, naam becomes "P" plus the plain name and nam stays empty, so only one
            // of the two is ever filled.
            if (nam.Length > 0)
                nam = taalRegelPrefix + nam;
            else
                naam = taalRegelPrefix + oudDeelObject.NaamZonderTaalRegel;

            DeelObject nieuwDeelObject = DeelObject.MaakOfZoek(MaakNieuwDeelObjectIntern(oudDeelObject.DeelObjectType, ouder?.DhDeelObject, oudDeelObject.Populariteit, naam, nam), oudDeelObject.DeelObjectType);
            // Items are copied one by one into the new object, and the CadCode_Kenmerk item can be
            // left out on request.
            foreach (Item item in oudDeelObject.Items.Values)
            {
                if (kopieerCadCodeKenmerkNiet && item.Naam == "CadCode_Kenmerk")
                    continue;
                ItemDiensten.DupliceerDeelObjectItem(bronBouwObject, item, nieuwDeelObject);
            }
            DirtyEvent.Stuur();
            if (ouder != null)
            {
                nieuwDeelObject.KoppelMetOuder(ouder);
            }

            // The name is recalculated only when a language rule was copied, because then Naam was
            // stored empty.
            if (nieuwDeelObject.TaalRegel.Length > 0)
            {
                nieuwDeelObject.HerberekenNaam();
            }
            ItemDiensten.ZetItems(nieuwDeelObject, false);
            return nieuwDeelObject;
        }

        /// <summary>
        /// Shared creation step: adds the stored object to the model, marks it new and the model
        /// changed, and sets the tree parent only when one is given. It does not create a wrapper
        /// or link one.
        /// </summary>
        private static DhDeelObject MaakNieuwDeelObjectIntern(DeelObjectType dot, DhDeelObject? ouder, int populariteit, string Naam, string Taalregel)
        {
            DhDeelObject dhDeelObject = DhModel.MaakObject(dot.DhObjectType.KlasseEnum) as DhDeelObject;
            dhDeelObject.NaamTaalRegel = Taalregel;
            dhDeelObject.Naam = Naam;
            dhDeelObject.Populariteit = populariteit;
            Model.Objecten.Add(dhDeelObject);
            dhDeelObject.WijzigStatus = eWijzigStatus.DhNieuw;
            Model.WijzigStatus = eWijzigStatus.DhGewijzigd;
            if (ouder != null)
                dhDeelObject.BoomOuder = ouder.ObjectId;
            return dhDeelObject;

        }

        /// <summary>
        /// Finds a root part object by main name and, below it, a child by sub name, creating the
        /// child with popularity 99 when it is missing. Returns null when the type has no property
        /// type or the main object is not found. An empty sub name returns the main object itself,
        /// which may be null.
        /// </summary>
        public static DeelObject? GeefOfMaakSubKenmerk(BouwObjectType bot, string hoofdKenmerk,string subKenmerk)
        {
            if (bot.KenmerkType == null)
                return null;

            DeelObject? deelObject = GeefRootDeelObjectMetNaam(bot.KenmerkType, hoofdKenmerk);

            if (subKenmerk == "")
                return deelObject;
            if (deelObject == null)
                return null;

            // Only direct children are searched, by Naam; the first match wins.
            List<DeelObject> lijst = GeefDeelObjecten(deelObject.DeelObjectType, deelObject);
            DeelObject? sub = null;
            foreach (DeelObject dao in lijst)
            {
                if (dao.Naam == subKenmerk)
                {
                    sub = dao; 
                    break;
                }
            }
            if (sub == null)
            {
                // The new child gets its parent only through BoomOuder; KoppelMetOuder is not
                // called here.
                sub = DeelObject.MaakOfZoek(MaakNieuwDeelObjectIntern(bot.KenmerkType,deelObject.DhDeelObject, 99, subKenmerk, ""), bot.KenmerkType);
            }
            return sub;
        }

        /// <summary>
        /// Deletion is allowed only when no back-reference list of the object has any referrers.
        /// </summary>
        private static bool MagVerwijderen(Guid ObjectId)
        {
            // geen verwijzingen meer naar
            DhDbObjectTerugVerwijzingen? teVerwijderenTerugVerwijzing = Model.GeefAlleTerugVerwijzingen(ObjectId);
            if (teVerwijderenTerugVerwijzing != null)
            {
                for (int i = 0; i < teVerwijderenTerugVerwijzing.Count; i++)
                {
                    DhTerugVerwijzingen r = teVerwijderenTerugVerwijzing[i];
                    if (r.Verwijzers.Count > 0)
                    {// er bestaan verwijzingen naar het te verwijderen object
                        // A referrer of tree, part-object or build-up type blocks deletion; a
                        // referrer of any other type throws instead of returning.
                        switch (r.VerwijzingsType)
                        {
                            case eVerwijzingsType.DhBoom:
                            case eVerwijzingsType.DhDeelObject:
                            case eVerwijzingsType.DhOpbouw:
                                return false;
                            default:
                                throw new DhException("Illegaal verwijzingstype in DhModel.VerwijderObject");
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Deletes children first when asked, recursing depth-first, then the object itself if
        /// nothing refers to it. A child's refusal does not stop the parent from being tried.
        /// </summary>
        internal static bool VerwijderDeelObject(DeelObject teVerwijderen, bool ookOnderliggende)
        {
            
            // verwijder de onderliggende class
            if (ookOnderliggende)
            {
                foreach (var child in teVerwijderen.Kinderen)
                {
                    VerwijderDeelObject(child, true);
                }
            }
            if (!MagVerwijderen(teVerwijderen.ObjectId))
                return false;
            // geen verwijzingen meer naar
            Model.Objecten.Remove(teVerwijderen.DhDeelObject);
            DirtyEvent.Stuur();
            return true;
        }

        /// <summary>
        /// Removes a part object from a building object: a referenced object is left untouched and
        /// false returned.
        /// </summary>
        internal static bool VerwijderDeelObject(BouwObject bouwobject, DeelObject teVerwijderen)
        {
            // geen verwijzingen meer naar
            if (!MagVerwijderen(teVerwijderen.ObjectId))
                return false;
            // Build-up items are relinked to an empty list first, so their links are cleared
            // before the object is removed.
            foreach (Item it in teVerwijderen.Items.Values)
            {
                if (it.GeefWaardeType() == eItemWaardeType.DhOpbouw)
                {
                    OpbouwDiensten.OpbouwKoppelenLijst(it, new List<OpbouwDiensten.OpbouwKoppeling>());
                }
            }

            // verwijder de onderliggende class
            DhItem it1 = bouwobject.DhBouwObject.Items[teVerwijderen.DeelObjectType.DhObjectType.DeelobjectItemGuid];
            bouwobject.DhBouwObject.VerwijderDeelObject(teVerwijderen.DhDeelObject);
            it1.WijzigStatus = eWijzigStatus.DhGewijzigd;
            Model.Objecten.Remove(teVerwijderen.DhDeelObject);
    
            bouwobject.DhBouwObject.WijzigStatus = eWijzigStatus.DhGewijzigd;
            // The in-memory list for the type is kept in step with the stored removal.
            bouwobject.DeelObjecten[teVerwijderen.DeelObjectType].Remove(teVerwijderen);
            
            DirtyEvent.Stuur();
            return true;
        }

        /// <summary>
        /// Creates a new property object of the building object's property type and attaches it.
        /// The parent is optional.
        /// </summary>
        public static Kenmerk VoegKenmerkToe(BouwObject bouwobject, DeelObject ouder)
        {
            DhBouwObject bo = bouwobject.DhBouwObject;

            DhKenmerk k = DhModel.MaakObject(bouwobject.BouwObjectType.KenmerkType.DhObjectType.KlasseEnum) as DhKenmerk;
            k.Populariteit = 98;
            Model.Objecten.Add(k);
            k.WijzigStatus = eWijzigStatus.DhNieuw;
            if (ouder!=null)
                k.BoomOuder = ouder.DhDeelObject.ObjectId;
            // Attaching is skipped when the building object does not allow it or already has it.
            // The relation item and building object are still marked changed.
            if (bouwobject.DhBouwObject.MagDeelObject(k) && !bouwobject.DhBouwObject.HeeftDeelObject(k))
            {
                bouwobject.DhBouwObject.VoegDeelObjectToe(k, false);
            }
            bouwobject.DhBouwObject.Items[bo.KenmerkRelatie].WijzigStatus = eWijzigStatus.DhGewijzigd;
            bouwobject.DhBouwObject.WijzigStatus = eWijzigStatus.DhGewijzigd;

            DirtyEvent.Stuur();
            Kenmerk nieuwKenmerk = Kenmerk.MaakOfZoekKenmerk(k);
            // The in-memory property list is updated only when it has been loaded.
            if (bouwobject.Kenmerken != null)
            {
                bouwobject.Kenmerken.Add(nieuwKenmerk);
            }
            return nieuwKenmerk;
        }

        /// <summary>
        /// Gathers the root objects that GeefAlleDeelObjecten pushes, with no root filter; a
        /// Subject delivers OnNext to its subscriber in the same call, so the list is complete on
        /// return.
        /// </summary>
        public static List<DeelObject> GeefAlleDeelObjectenAlsLijst(DeelObjectType dot)
        {
            List<DeelObject> resultaat = new List<DeelObject>();
            var subject = new Subject<DeelObject>();
            subject.Subscribe(d => resultaat.Add(d));
            GeefAlleDeelObjecten(subject, dot, null);
            return resultaat;
        }

        /// <summary>
        /// Depth-first, pre-order walk: each object is added before its children. For roots A
        /// (children A1, A2) and B, the result is A, A1, A2, B.
        /// </summary>
        private static void SlaDeelObjectenPlat(List<DeelObject> hierarchy, List<DeelObject> resultaat)
        {
            
            foreach (DeelObject deelobj in hierarchy)
            {
                 resultaat.Add(deelobj);
                SlaDeelObjectenPlat(deelobj.Kinderen, resultaat);

            }

        }

        /// <summary>
        /// Returns every object of the type as one flat list in tree order, built from the linked
        /// root tree.
        /// </summary>
        public static List<DeelObject> GeefAlleDeelObjectenAlsPlatteLijst(DeelObjectType dot)
        {
            List<DeelObject> resultaat = new List<DeelObject>();
            SlaDeelObjectenPlat(GeefAlleDeelObjectenAlsLijst(dot), resultaat);
            return resultaat;
        }


        /// <summary>
        /// Returns the direct children of ouder by comparing BoomOuder ids over all model objects
        /// of the type's class. With no parent, an object counts as root when its BoomOuder is the
        /// type's item container or Guid.Empty.
        /// </summary>
        public static List<DeelObject> GeefDeelObjecten(DeelObjectType dot, DeelObject? ouder)
        {
            DhModel m = SyveNexObjectDocument.Model;
            DhBasisGuidLijst dgl = m.GeefObjecten(dot.DhObjectType.KlasseEnum);
            List<DeelObject> resultaat = new List<DeelObject>();
            for (int i = 0; i < dgl.Count; i++)
            {
                DhDbObject o = m[dgl[i]];
                var z = false;
                if (ouder == null && (o.BoomOuder == dot.ItemContainer.DhDeelObject.ObjectId || o.BoomOuder == Guid.Empty))
                { // object is een root object
                    z = true;                   
                }
                if (ouder != null && o.BoomOuder == ouder.DhDeelObject.ObjectId)
                {
                    z = true;
                }
                if (z)
                {
                    DeelObject dao = DeelObject.MaakOfZoek(o as DhDeelObject, dot);
                    resultaat.Add(dao);
                }
            }
            return resultaat;
        }

        /// <summary>
        /// Builds the whole tree for a type in two passes and pushes the sorted root objects to the
        /// observer.
        /// </summary>
        public static void GeefAlleDeelObjecten(IObserver<DeelObject> bouwobjectResultaat, DeelObjectType dot, Func<string,bool>? rootFilter)
        {
            Dictionary<Guid, DeelObject> resultaat = new Dictionary<Guid, DeelObject>();
            DhModel m = SyveNexObjectDocument.Model;
            DhBasisGuidLijst dgl = m.GeefObjecten(dot.DhObjectType.KlasseEnum);
            // First pass: a wrapper for every object, keyed by id, so every parent exists before
            // any child is linked.
            for (int i = 0; i < dgl.Count; i++)
            {
                Guid guid = dgl[i];
                DhDbObject o = m[guid];

                resultaat[guid] = DeelObject.MaakOfZoek(o as DhDeelObject, dot);
            }

            // Second pass: links each object to its parent by BoomOuder. A parent id that is not
            // among these objects is reported on the console and leaves the object unlinked, so it
            // is treated as a root below. Items are set here for every object.
            foreach (DeelObject dao in resultaat.Values)
            {
                Guid parentGuid = m[dao.DhDeelObject.ObjectId].BoomOuder;
                if (resultaat.ContainsKey(parentGuid))
                {
                    DeelObject parent = resultaat[parentGuid];
                    dao.KoppelMetOuder(parent);
                }
                else if (parentGuid != Guid.Empty)
                {
                    Console.WriteLine("DeelObject niet gevonden\n");
                }
                ItemDiensten.ZetItems(dao, false);
            }
            // Roots are the objects that got no parent in the second pass. They are sorted by
            // plain name with StringLogicalComparer.
            var query = resultaat.Values.Where(d => d.Ouder == null).ToList(); 

            query.Sort((a, b) => StringLogicalComparer.Compare(a.NaamZonderTaalRegel, b.NaamZonderTaalRegel));
            foreach (DeelObject d in query)
            {
                // The filter is tested against each root's plain name. Only roots that pass have
                // their children sorted and are pushed.
                if (rootFilter == null || rootFilter(d.NaamZonderTaalRegel))
                {
                    d.SorteerKinderen();
                    bouwobjectResultaat.OnNext(d);
                }
            }
        }

        /// <summary>
        /// First root object whose Naam equals the given name, or null.
        /// </summary>
        internal static DeelObject? GeefRootDeelObjectMetNaam(DeelObjectType dot, string naam)
        {
            var resultaat = GeefDeelObjecten(dot, null);
            return resultaat.FirstOrDefault(d => d.Naam == naam);
        }

        /// <summary>
        /// First direct child of ouder with the given object id, or null.
        /// </summary>
        internal static DeelObject? GeefSubDeelObjectMetGuid(DeelObject ouder, Guid g)
        {
            var resultaat = GeefDeelObjecten(ouder.DeelObjectType, ouder);
            return resultaat.FirstOrDefault(d => d.ObjectId == g);
        }

        /// <summary>
        /// Fixed ids per building-object class of the abstract root entry and of the sub-map that
        /// holds it; used only by GeefBOTAbstractRootGuid and GeefMerkSerie.
        /// </summary>
        private static readonly Guid ms_MateriaalAbstractRoot = new Guid("5dfede5e-8079-47c3-9a6f-cca1aeec8c6e");
        private static readonly Guid ms_MateriaalAbstractRootSubmap = new Guid("a1f7fcf2-8c0c-4a8b-9294-f372f604002f");
        private static readonly Guid ms_OnderdeelAbstractRoot = new Guid("df97e305-246c-453b-9f6b-a255994329a7");
        private static readonly Guid ms_OnderdeelAbstractRootSubmap = new Guid("36f2e3d4-b6eb-47e7-82cb-9fc787692600");
        private static readonly Guid ms_BouwDeelAbstractRoot = new Guid("34631c61-9d9e-471f-9f4e-f903e7a97fd4");
        private static readonly Guid ms_BouwDeelAbstractRootSubMap = new Guid("a223cfad-8db3-4ab6-a4f8-f47dd6c02578");
        private static readonly Guid ms_BouwDeelgroepAbstractRoot = new Guid("af4ef91e-d731-45b3-b6da-fb435108bdb2");
        private static readonly Guid ms_BouwDeelgroepAbstractRootSubMap = new Guid("35bbfc3a-997c-45fb-8ce4-9d5eb4d1b42c");

        /// <summary>
        /// Looks up a brand as a root of the group property type and, beneath it, the entry whose
        /// "serie" item equals serie. Returns true only when that entry is found; returns false
        /// with both outputs null when the brand is missing.
        /// </summary>
        internal static bool GeefMerkSerie(BouwObjectType bot, string merk, string serie, out DeelObject merkDeelObject, out DeelObject? merkserieDeelObject)
        {

            merkserieDeelObject = null;
            merkDeelObject = GeefRootDeelObjectMetNaam(bot.GroepsKenmerkType, merk);
            if (merkDeelObject == null)
            {
                // niet gevonden 
                return false;
            }

            // The brand "Abstract" with an empty series is special: its entry is the fixed
            // abstract root found inside the fixed sub-map for the building-object class, and
            // either one missing throws.
            if (merk == "Abstract" && serie == "")
            {
                Guid sub;
                Guid abs = GeefBOTAbstractRootGuid(bot, out sub);

                DeelObject? submap = GeefSubDeelObjectMetGuid(merkDeelObject, sub);
                if (submap == null)
                {
                    throw new ApplicationException("Abstract temp submap niet gevonden in merk/serie lijst");
                }

                merkserieDeelObject = submap.Kinderen.FirstOrDefault(d => d.GeefItemStringWaardeViaNaam("serie") == serie && d.ObjectId == abs);
                if (merkserieDeelObject == null)
                {
                    throw new ApplicationException("Abstract temp deelobject niet gevonden");
                }
            }
            else
            {
                // For every other case the entry is a direct child of the brand. An empty series
                // matches a child whose "serie" item string equals "".
                merkserieDeelObject = merkDeelObject.Kinderen.FirstOrDefault(d => d.GeefItemStringWaardeViaNaam("serie") == serie);
            }

            return merkserieDeelObject != null;

        }

        /// <summary>
        /// Maps the building-object class to its abstract root id and its sub-map id. Any other
        /// class gives Guid.Empty for both.
        /// </summary>
        private static Guid GeefBOTAbstractRootGuid(BouwObjectType bot, out Guid submap)
        {
            switch (bot.DhObjectType.KlasseEnum)
            {
                case DhDbKlasseEnum.Bouwdeel: submap = ms_BouwDeelAbstractRootSubMap; return ms_BouwDeelAbstractRoot;
                case DhDbKlasseEnum.Bouwdeelgroep: submap = ms_BouwDeelgroepAbstractRootSubMap; return ms_BouwDeelgroepAbstractRoot;
                case DhDbKlasseEnum.Onderdeel: submap = ms_OnderdeelAbstractRootSubmap; return ms_OnderdeelAbstractRoot;
                case DhDbKlasseEnum.Materiaal: submap = ms_MateriaalAbstractRootSubmap; return ms_MateriaalAbstractRoot;
            }
            submap = Guid.Empty;
            return Guid.Empty;
        }

        /// <summary>
        /// Creates the brand and/or brand-series entry when it does not exist yet, and returns null
        /// when it already exists. A series gets language rule "[serie]" for brand "Abstract" or
        /// "[merk] - [serie]" otherwise, with popularity 0. A brand-only entry gets "[merk]" with
        /// popularity 98.
        /// </summary>
        internal static DeelObject? MaakMerkSerie(BouwObjectType bot, string merk, string serie)
        {
            string taalRegel;
            int populariteit;
            if (serie.Length > 0)
            {
                if (merk == "Abstract")
                    taalRegel = "[serie]";
                else
                    taalRegel = "[merk] - [serie]";
                populariteit = 0;
            }
            else
            {
                taalRegel = "[merk]";
                populariteit = 98;
            }

            DeelObject? merkSerie, merkSerieSub;
            if (GeefMerkSerie(bot, merk, serie, out merkSerie, out merkSerieSub))
            {
                return null;
            }
            // A missing brand is created as a root under the group property type's item container
            // with popularity 99, and listeners are told about it.
            if (merkSerie == null)
            {
                merkSerie = MaakDeelObject(bot.GroepsKenmerkType.ItemContainer);
                merkSerie.Naam = merk;
                merkSerie.Populariteit = 99;
                Context.Messenger.Send<NieuwDeelObjectEvent>(new NieuwDeelObjectEvent() { DeelObject = merkSerie });
            }


            // When the brand exists but the entry does not, the entry is created as its child.
            if (merkSerieSub == null)
            {
                merkSerieSub = MaakDeelObject(merkSerie);
                merkSerieSub.TaalRegel = taalRegel;
                merkSerieSub.Populariteit = populariteit;
                Context.Messenger.Send<NieuwDeelObjectEvent>(new NieuwDeelObjectEvent() { DeelObject = merkSerieSub });
            }

            // The merk item, and the serie item when a series is given, are created on the entry.
            // They must be filled before HerberekenNaam so the language rule can resolve them.
            ItemEigenschap item = bot.GeefItemEigenschapViaNaam("merk");
            Item merkItem = ItemDiensten.MaakDeelObjectItem(null, item, merkSerieSub);
            merkItem.DhItem.Waarde = merk;
            if (serie.Length > 0)
            {
                item = bot.GeefItemEigenschapViaNaam("serie");
                Item serieItem = ItemDiensten.MaakDeelObjectItem(null, item, merkSerieSub);
                serieItem.DhItem.Waarde = serie;
            }
            merkSerieSub.HerberekenNaam();
            merkSerieSub.Ververs();
            merkSerieSub.Naam = merkSerieSub.Naam;
            return merkSerieSub;
        }


        /// <summary>
        /// Moves an object under a new parent, both in storage (BoomOuder and status changed) and
        /// in the in-memory Ouder/Kinderen lists, removing it from the old parent's children first.
        /// </summary>
        internal static void VerhangDeelObject(DeelObject kenmerk, DeelObject papa)
        {
            kenmerk.DhDeelObject.BoomOuder = papa.DhDeelObject.ObjectId;
            kenmerk.DhDeelObject.WijzigStatus = eWijzigStatus.DhGewijzigd;
            if (kenmerk.Ouder != null)
            {
                kenmerk.Ouder.Kinderen.Remove(kenmerk);
            }
            kenmerk.Ouder = papa;
            if (kenmerk.Ouder != null)
            {
                kenmerk.Ouder.Kinderen.Add(kenmerk);
            }
        }

        /// <summary>
        /// Recomputes the item value statuses of the stored object.
        /// </summary>
        internal static void RepareerWaardeStatussen(DeelObject deelobject)
        {
            deelobject.DhDeelObject.BepaalItemWaardeStatussen(true);
        }

        /// <summary>
        /// Replaces the brand series of a building object. It checks first that a company with the
        /// brand as short name exists and that the building object is linked to exactly one
        /// company; it sends a user message and returns false when either check fails.
        /// </summary>
        internal static bool VervangMerkSerie(BouwObject bouwObject, DeelObject merkSerie, string merk, DeelObject serieDeelObject)
        {
            BouwObject? bedrijf = ZoekBedrijfMetVerkorteNaam(merk);
            if (bedrijf == null)
            {
                GebruikerBerichtEvent.Stuur("Kan geen bedrijf vinden bij opgegeven merk");
                return false;
            }
            List<BouwObject> bedrijven = BouwObjectDiensten.GeefBedrijven(bouwObject);
            if (bedrijven.Count != 1)
            {
                GebruikerBerichtEvent.Stuur("Huidig bouwobject is gekoppeld aan meerdere bedrijven.");
                return false;
            }
            // When the brand belongs to a different company, the swap is allowed only with at most
            // one group property. The company link is then moved and the object's own
            // CadCode_Kenmerk values are removed.
            if (bedrijf != bedrijven[0])
            {
                if (bouwObject.GroepsKenmerken.Count > 1)
                {
                    GebruikerBerichtEvent.Stuur("Huidig bouwobject is gekoppeld aan een ander bedrijf.");
                    return false;
                }
                OpbouwDiensten.KoppelBedrijf(bedrijven[0], bouwObject, KoppelEnum.KoppelAf, false);
                OpbouwDiensten.KoppelBedrijf(bedrijf, bouwObject, KoppelEnum.KoppelAan, false);
                VervangMerkSerie_VerwijderBouwobjectKenmerkCadCode(bouwObject);
            }
            // The old series is detached before the new one is attached, and the name is
            // recalculated afterwards.
            BouwObjectDiensten.KoppelDeelObjecten(bouwObject, merkSerie, KoppelEnum.KoppelAf);
            BouwObjectDiensten.KoppelDeelObjecten(bouwObject, serieDeelObject, KoppelEnum.KoppelAan);
            bouwObject.HerberekenNaam();

            return true;
        }



        /// <summary>
        /// Returns the existing entry or creates one; when MaakMerkSerie reports the entry already
        /// exists it returns null.
        /// </summary>
        public static DeelObject? GeefOfMaakMerkSerie(BouwObject bouwObject, string merk, string serie)
        {
            DeelObject merkSerieDeelObject, merkDeelObject;
            if (!GeefMerkSerie(bouwObject.BouwObjectType, merk, serie, out merkDeelObject, out merkSerieDeelObject))
            {
                merkSerieDeelObject = MaakMerkSerie(bouwObject.BouwObjectType, merk, serie);
            }
            return merkSerieDeelObject;
        }

        /// <summary>
        /// Moves the series items that this building object does not have onto the other building
        /// objects linked to the series, then removes those items from the series. Copying happens
        /// before the series item is deleted, so its value is still available to copy.
        /// </summary>
        public static void VerplaatsNietGefiatteerdeEigenschappen(BouwObject bouwObject, DeelObject serieDeelObject,
            List<string> uitzonderingen)
        {
            // Distinct is needed because GeefNietGefiatteerdeEigenschappen can yield the same
            // property once per part object that lacks it.
            List<ItemEigenschap> nietGefiatteerdEigenschappen = GeefNietGefiatteerdeEigenschappen(bouwObject, serieDeelObject, uitzonderingen).Distinct().ToList();
            List<BouwObject> bouwobjecten = BouwObjectDiensten.GeefBouwObjectenNaarDeelObject(serieDeelObject, false, false).Distinct().ToList();

            foreach (ItemEigenschap which in nietGefiatteerdEigenschappen)
            {
                foreach (BouwObject bo in bouwobjecten)
                {
                    if (bo == bouwObject)
                    {
                        continue;
                    }

                    // Copying is done only for building objects that themselves have the property,
                    // that is, where it is not in their own missing list.
                    if (!GeefNietGefiatteerdeEigenschappen(bo, serieDeelObject, uitzonderingen).ToList().Contains(which))
                    {
                        foreach (DeelObject d in bo.Kenmerken)
                        {
                            BouwObjectDiensten.KopieerGroepskenmerkNaarKenmerken(bo.DhBouwObject, serieDeelObject.Items[which], false, null, true);
                        } 
                    }
                }
                ItemDiensten.VerwijderDeelObjectItem(serieDeelObject.Items[which], serieDeelObject, false);
            }
        }

        /// <summary>
        /// Sets items on every property of the building object and removes a CadCode_Kenmerk item
        /// only where it holds its own value.
        /// </summary>
        private static void VervangMerkSerie_VerwijderBouwobjectKenmerkCadCode(BouwObject bouwObject)
        {
            if (bouwObject.HeeftKenmerken)
            {
                foreach (DeelObject kenm in bouwObject.Kenmerken)
                {
                    ItemDiensten.ZetItems(kenm, false);
                    Item? cadCodeKenmerk = kenm.GeefItemViaNaam("CadCode_Kenmerk");
                    if ((cadCodeKenmerk != null) && (cadCodeKenmerk.DhItem.HeeftEigenWaarde))
                    {
                        ItemDiensten.VerwijderDeelObjectItem(cadCodeKenmerk, kenm, false);
                    }
                }
            }
        }


        /// <summary>
        /// True when any item other than merk and serie holds its own value.
        /// </summary>
        private static bool HeeftMerkSerieEigenItems(DeelObject merkSerie)
        {
            foreach (Item item in merkSerie.Items.Values)
            {
                if (item.Naam != "merk" && item.Naam != "serie")
                {
                    if (item.HeeftEigenWaarde)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Walks all building objects of type "Bedrijf/Instantie" in sorted order and returns the
        /// first whose "verkorte naam" value, as a string, equals merk exactly; null when none
        /// matches.
        /// </summary>
        private static BouwObject? ZoekBedrijfMetVerkorteNaam(string merk)
        {
            List<BouwObject> bedrijven = BouwObjectDiensten.GeefBouwObjectenGesorteerdAlsLijst("", BouwObjectType.GeefViaNaam("Bedrijf/Instantie"), null, false);
            foreach (BouwObject bedrijf in bedrijven)
            {
                ItemDiensten.ZetItems(bedrijf, false);
                Item? item = bedrijf.GeefItemViaNaam("verkorte naam");
                if (item != null)
                    if (ItemDiensten.GeefDhItemWaarde(item.DhItem, "ZoekBedrijfMetVerkorteNaam").ToString() == merk)
                        return bedrijf;

            }
            return null;
        }

        /// <summary>
        /// Yields each series property, except those named in uitzonderingen, once for every part
        /// object of that property's type on the building object that lacks it. A property lacking
        /// on two objects is yielded twice, and a type with no part objects yields nothing.
        /// </summary>
        private static IEnumerable<ItemEigenschap> GeefNietGefiatteerdeEigenschappen(BouwObject bouwobject, DeelObject deelobject, List<string> uitzonderingen)
        {
            foreach (ItemEigenschap ie in deelobject.Items.Keys)
            {
                if (uitzonderingen.Contains(ie.Naam))
                    continue;

                foreach (DeelObject d in bouwobject.DeelObjecten[ie.DeelObjectType])
                {
                    if (!d.Items.Keys.Contains(ie))
                    {
                        yield return ie;
                    }
                }

            }
        }

        /// <summary>
        /// Reports whether the target building object lacks some property of the series. When no
        /// series object is given it is looked up by brand and series, and false is returned if
        /// none is found. False is also returned when nothing is lacking.
        /// </summary>
        internal static bool MerkSerieHeeftNietGefiatteerdeEigenschappen(BouwObject doelObject, DeelObject? serieDeelObject, string merk, string serie,
            List<string> uitzonderingen, out bool kanKopieren)
        {
            kanKopieren = true;
            if ((serieDeelObject == null) && (!GeefMerkSerie(doelObject.BouwObjectType, merk, serie, out _, out serieDeelObject)))
            {
                return false;
            }

            List<ItemEigenschap> nietGefiatteerdeEigenschapNamen = GeefNietGefiatteerdeEigenschappen(doelObject, serieDeelObject, uitzonderingen).ToList();

            if (nietGefiatteerdeEigenschapNamen.Count == 0)
            {
                return false;
            }

            // The other building objects linked to the series are checked only if they lack at
            // least one of the same properties.
            foreach (BouwObject bo in BouwObjectDiensten.GeefBouwObjectenNaarDeelObject(serieDeelObject, false, false).Distinct().ToList())
            {
                if (bo == doelObject)
                {
                    continue;
                }
                int aantalNietGefiateerdeEigenschappen = GeefNietGefiatteerdeEigenschappen(bo, serieDeelObject, uitzonderingen)
                    .ToList().Intersect(nietGefiatteerdeEigenschapNamen).Count();
                if (aantalNietGefiateerdeEigenschappen > 0)
                {
                    // For such an object, another group property that holds one of those
                    // properties makes the result false.
                    foreach (DeelObject d in bo.GroepsKenmerken)
                    {
                        if (d == serieDeelObject)
                            continue;
                        if (d.Items.Keys.Intersect(nietGefiatteerdeEigenschapNamen).Count() > 0)
                            return false;
                    }
                    // Any property of such an object that is not used uniquely clears kanKopieren,
                    // but the result stays true.
                    foreach (DeelObject d in bo.Kenmerken)
                    {
                        if (!BouwObjectDiensten.WordtUniekGebruikt(d, bo.BouwObjectType))
                        {
                            kanKopieren = false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a series to a building object only when it is linked to exactly one company and
        /// that company has the brand as short name. A brand with no matching company also fails,
        /// because null never equals the linked company.
        /// </summary>
        internal static bool VoegtoeMerkSerie(BouwObject bouwObject, string merk, DeelObject serieDeelObject)
        {
            BouwObject? bedrijf = ZoekBedrijfMetVerkorteNaam(merk);
            List<BouwObject> bedrijven = BouwObjectDiensten.GeefBedrijven(bouwObject);
            if (bedrijven.Count != 1)
            {
                GebruikerBerichtEvent.Stuur("Huidig bouwobject is gekoppeld aan meerdere bedrijven.");
                return false;
            }
            if (bedrijf != bedrijven[0])
            {
                GebruikerBerichtEvent.Stuur("Huidig bouwobject is gekoppeld aan een ander bedrijf.");
                return false;
            }
            BouwObjectDiensten.KoppelDeelObjecten(bouwObject, serieDeelObject, KoppelEnum.KoppelAan);
            bouwObject.HerberekenNaam();

            return true;
        }


        /// <summary>
        /// Detaches the brand series from the building object without recalculating its name.
        /// </summary>
        internal static void OntkoppelMerkSerie(BouwObject bouwObject, DeelObject merkSerie)
        {
            BouwObjectDiensten.KoppelDeelObjecten(bouwObject, merkSerie, KoppelEnum.KoppelAf);
        }
    }

}
