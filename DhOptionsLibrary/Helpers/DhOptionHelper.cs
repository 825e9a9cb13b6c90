using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel.Grid;
using DhObject;
using DhStramien;
using GalreLin;
using DhGebouwModel;
using Common.Logging;

namespace DhOptionsLibrary.Helpers
{
    /// <summary>
    /// Helper classes provides all necessary functionality for examining instances from the template model. It also provides communication with the target model.
    /// </summary>
    /// <remarks>
    /// It was initially developed to support optimization of instances with the help of option definitions, but may be used for other purposes.
    /// It uses the so called EBO knowledge in the form of a search/template DhModel. This knowledge model must be initialized separately prior to use of the helper class.
    /// Given an instance from the search model it provides the following functions:
    /// <list type="bullet">
    /// <item><description>extract a price and unit from an instance;</description></item>
    /// <item><description>extract instances with the same meaning from an order instance.</description></item>
    /// </list>
    /// Examples of template instances and usage can be found in defining 'option definitions'.
    /// 
    /// 'Option definitions' apply the functionality from this helper class to provide more specific functionality for optimizing model instances.
    /// </remarks>
    public class DhOptionHelper
    {
        /// <summary>
        /// Set this helper class to strict mode or to graceful mode. Strict means that an exception is thrown when an error situation arises; otherwise the error is logged.
        /// </summary>
        public bool Strict { get; internal set; } = true;

        /// <summary>
        /// The logger used in here.
        /// </summary>
        private static readonly ILog m_Logger = LogManager.GetLogger<DhOptionHelper>();

        /// <summary>
        /// Backing field for SearchModel; the setter keeps it equal to the EboCache model, so this
        /// field should only be assigned through the property.
        /// </summary>
        private DhModel m_SearchModel;

        /// <summary>
        /// The search model that provides the 'template instances' as knowledge.
        /// </summary>
        public DhModel SearchModel
        {
            get { return m_SearchModel; }
            // The same model is pushed into EboCache, because item-based EBO lookups resolve the
            // defining part object through EboCache.SearchModel and not through this helper.
            set { m_SearchModel = EboCache.SearchModel = value; }
        }

        /// <summary>
        /// The template instances are optimization instances of the target model, which may be changed during the various phases in the optimization process
        /// </summary>
        public DhInstantiesModel TargetModel { get; set; }

        /// <summary>
        /// Retrieves the selling price from a given instance
        /// </summary>
        /// <param name="instance">The instance from the search model from which the information has to be extracted</param>
        /// <returns>The selling price</returns>
        internal decimal GetSellingPrice(DhInstantie instance)
        {
            // A missing selling price falls back to 0.0, so callers cannot tell an absent price
            // from a price of zero.
            return (decimal)instance.GeefEigenschapWaarde(Property.SellingPrice(instance), 0.0, true, true);
        }

        /// <summary>
        /// Retrieves the unit of the given instance
        /// </summary>
        /// <param name="instance">The instance from the search model from which the information has to be extracted</param>
        /// <returns>The unit</returns>
        internal string GetUnit(DhInstantie instance)
        {
            // A missing unit gives null, not an empty string.
            return instance.GeefEigenschapWaarde<string>(Property.Unit(instance), null, true, true);
        }

        /// <summary>
        /// Factory method for the helper class that may provide generically similar EBO's following instances.
        /// </summary>
        internal HelperFindSimilarEbo CreateHelperFindSimilarEbo()
        {
            return HelperFindSimilarEbo.Create();
        }

        /// <summary>
        /// To support coupling from two instance structures of deelobjecten choices of a given the given construction construction with the name 'name'
        /// </summary>
        /// <param name="source">The bouwobject instance from which to extract the structure</param>
        /// <param name="name">The name of the Opbouw</param>
        /// <returns>The instance corresponding with the Opbouw 'name' in the tree source</returns>
        [Obsolete("Gebruik GUID variant")]
        internal DhInstantie GetStructureInstance(DhInstantie source, string name)
        {
            var opbouwItem = source.GeefItem(name) as DhItemOpbouw;
            // Only the first related instance is returned; if the Opbouw has no relation, or the
            // name is unknown, the result is null.
            return GetStructureFromItem(source, opbouwItem).FirstOrDefault();
        }

        internal DhInstantie GetStructureInstance(DhInstantie source, Guid itemId)
        {
            return GetStructureInstances(source, itemId).FirstOrDefault();
        }

        internal List<DhInstantie> GetStructureInstances(DhInstantie source, Guid itemId)
        {
            var opbouwItem = source.GeefItem(itemId) as DhItemOpbouw;
            return GetStructureFromItem(source, opbouwItem);
        }


        /// <summary>
        /// Returns an empty list if the item is null or its value is not a DhRelatie. Entries are
        /// looked up in the source's own model, so a relation id that does not resolve to a
        /// DhInstantie adds a null entry.
        /// </summary>
        private static List<DhInstantie> GetStructureFromItem(DhInstantie source, DhItemOpbouw structureItem)
        {
            List<DhInstantie> ret = new List<DhInstantie>();
            if (structureItem == null)
            {
                return ret;
            }

            if (structureItem.Waarde is DhRelatie r)
            {
                for (int j = 0; j < r.Count; j++)
                {
                    ret.Add(source.Model[r[j]] as DhInstantie);
                }
            }

            return ret;
        }

        /// <summary>
        /// Replaces in the target model instance the connections to the source object with target object. 
        /// </summary>
        /// <param name="nieuw">The object that has to be placed into the relation</param>
        /// <param name="bestaand">The original object in the relation</param>
        /// <returns>The number of objects correct in the model</returns>
        internal int ReplaceObject(DhInstantie nieuw, DhInstantie bestaand)
        {
            // Relations hold object ids that only have meaning inside one model, so both instances
            // must live in the same model.
            if (bestaand.Model != nieuw.Model)
            {
                throw new DhException("ReplaceObject: Kan object niet vervangen want objecten zitten niet in hetzelfde model");
            }

            if (!(bestaand.Model.InstantiesModel is DhInstantiesModel target))
            {
                throw new DhException("ReplaceObject: Kan het instantiesmodel niet vinden");
            }

            // Haal alle items op waar bestaand in voorkomt
            DhTerugVerwijzingen terugVerwijzingen = bestaand.Model.GeefTerugVerwijzingen(bestaand, eVerwijzingsType.DhOpbouw);
            if (terugVerwijzingen == null)
            { return 0; }
            // The back references are copied into a list first, because rewriting relations below
            // changes the back references of the model while they are being enumerated.
            List<DhItemReferentie> lijst = new List<DhItemReferentie>();
            foreach (DhItemReferentie itemRef in terugVerwijzingen.Verwijzers)
            {
                lijst.Add(itemRef);
            }
            int ret = 0;

            foreach (DhItemReferentie refe in lijst)
            {
                // Each referrer item is assumed to be a DhItemOpbouw; any other kind of item ends
                // in a null dereference.
                DhRelatie relatie = (bestaand.Model[refe.ObjectId].Items[refe.ItemId] as DhItemOpbouw).Relatie;

                for (int j = 0; j < relatie.Count; j++)
                {
                    if (relatie[j] == bestaand.ObjectId)
                    {
                        // The relation is marked as changed before the slot is rewritten, so the
                        // change is picked up as a modification.
                        relatie.WijzigStatus = eWijzigStatus.DhGewijzigd;

                        // Every occurrence is replaced, so a relation that lists the old object
                        // twice is rewritten in both places.
                        relatie[j] = nieuw.ObjectId;
                        ret++;
                    }
                }

                // The count goes up once per referrer as well as once per replaced slot, so one
                // referrer with one match adds 2.
                ret++;
            }

            // Any reference still pointing at the old object after the rewrite is either thrown in
            // strict mode or only logged.
            if (bestaand.Model.HeeftTerugVerwijzingen(bestaand))
            {
                if (Strict)
                {
                    throw new DhException("Niet alle verwijzgingen omgezet");
                }
                m_Logger.Error("Niet alle verwijzingen omgezet");
            }

            // Grid placement is copied last, after the references have moved, so the new object
            // also takes over the old one's position.
            CopyGridPlacement(nieuw, bestaand);

            return ret;
        }

        /// <summary>
        /// Copy the grid stuff from source to target.
        /// </summary>
        internal void CopyGridPlacement(DhInstantie target, DhInstantie source)
        {
            if (source.Items[Property.GridLocation(source)] != null)
            {
                ConstructionGeometry.SetGridPlacement(target, ConstructionGeometry.GetGridPlacement(source));
            }
            else if (source.Items[Property.ConstructionGridPolygon] != null)
            {
                ConstructionGeometry.SetGridSurface(target, ConstructionGeometry.GetGridSurface(source));
            }
            else if (source.Items[Property.JointGridLine] != null)
            {
                ConstructionGeometry.SetGridLine(target, ConstructionGeometry.GetGridLine(source));
            }
        }

        /// <summary>
        /// Creates a copy of the template instance given the ebo information to the target model
        /// </summary>
        /// <param name="ebo">The ebo for which to make the copy in the target model</param>
        /// <returns>An instance that is a copy of the EBO in the model</returns>
        internal DhInstantie CreateInstanceFromEboAndTemplate(EBOInfoCache ebo, DhInstantie templateInstance)
        {
            var guidList = CreateBasicGuidList(ebo);

            // The template instance is handed to MaakInstantie and its properties are also
            // propagated afterwards, so values on the template carry over to the new instance.
            var ret = InstantieManager.MaakInstantie(SearchModel, ebo.BOID, guidList, Guid.Empty, TargetModel,
                null, templateInstance, null, null);
            InstantieManager.PropageerInstantieEigenschappen(ret, templateInstance);
            return ret;
        }

        internal DhInstantie CreateInstanceFromGuidsAndTemplate(Guid boid, DhBasisGuidLijst guidlijst, DhInstantie templateInstance)
        {
            var ret = InstantieManager.MaakInstantie(SearchModel, boid, guidlijst, Guid.Empty, TargetModel,
                null, templateInstance, null, null);
            InstantieManager.PropageerInstantieEigenschappen(ret, templateInstance);
            return ret;
        }

        internal void TransferProperties( DhInstantie target, DhInstantie source)
        {
            InstantieManager.PropageerInstantieEigenschappen(target, source);
        }

        /// <summary>
        /// Creates a copy of the template instance given the ebo information to the target model
        /// </summary>
        /// <param name="ebo">The ebo for which to make the copy in the target model</param>
        /// <returns>An instance that is a copy of the EBO in the model</returns>
        internal DhInstantie CreateInstanceFromEbo(EBOInfoCache ebo)
        {
            // Unlike the template variant, no properties are copied, so the new instance has only
            // what MaakInstantie gives it from the EBO.
            var guidList = CreateBasicGuidList(ebo);
            var ret = InstantieManager.MaakInstantie(SearchModel, ebo.BOID, guidList, Guid.Empty, TargetModel,
                null, null, null, null);
            return ret;
        }

        /// <summary>
        /// Creates a new instance and indicates its place in the hierarchy of a given tree of a package.
        /// </summary>
        /// <param name="inst">The instance that must have this Opbouw</param>
        /// <param name="OpbouwItemId">The Opbouw in the inst</param>
        /// <param name="ebo">The EBO used to determine the composition of the new information</param>
        internal DhInstantie CreateInstanceInConstruction(DhInstantie inst, Guid OpbouwItemId, EBOInfoCache ebo)
        {
            // The part object that defines this Opbouw item is looked up in the search model. If
            // there is none, searchPartObject is null and the ObjectId access below throws.
            DhItem item = inst.GeefItem(OpbouwItemId);
            DhDeelObject searchPartObject = DhOptionHelperUtils.GetDefiningObject(SearchModel, item);

            DhBasisGuidLijst guidList = new DhBasisGuidLijst();

            foreach(var d in ebo.GeefDOs())
            {
                guidList.Add(d.ID);
            }

            DhInstantie ret = InstantieManager.MaakInstantie(SearchModel, ebo.BOID, guidList, Guid.Empty, TargetModel,
                null, null, searchPartObject.ObjectId, OpbouwItemId);
            return ret;
        }

        /// <summary>
        /// Turns the part-object ids of the EBO into a guid list, keeping their order.
        /// </summary>
        private static DhBasisGuidLijst CreateBasicGuidList(EBOInfoCache ebo)
        {
            List<Guid> lijst = ebo.GeefDOs().Select(d => d.ID).ToList();
            var guidList = new DhBasisGuidLijst();
            lijst.ForEach(d => guidList.Add(d));
            return guidList;
        }

        internal List<EBOVerzInfoCache> GetEbosFromItem(DhInstantie instance, string itemname)
        {
            DhItem opbouwItem = instance.GeefItem(itemname);
            // This passes the item's ObjectId, so an unknown item name gives a null opbouwItem and
            // throws here.
            return GetEbosFromItem(instance, opbouwItem.ObjectId);
        }

        /// <summary>
        /// Retrieves all possible EBO's for a given subscribe and instance in the form of a list of EBO's, which are list of
        /// basic information histories.
        /// </summary>
        /// <param name="instance">The instance of which an Opbouw is active and where the influence of the structure is sought over other EBO's</param>
        /// <param name="itemid">the ID of the item to check</param>
        internal List<EBOVerzInfoCache> GetEbosFromItem(DhInstantie instance, Guid itemid)
        {
            return EboCache.GetEbosFromItem(instance, itemid);
        }

        /// <summary>
        /// Reads all mogelijkheden to realize a deelobject. Returns a lijst of mogelijkheden
        /// </summary>
        /// <param name="partobject">The search part object that must be realized</param>
        /// <returns>All EBOs that satisfy the recognition of this part object</returns>
        [Obsolete("Gebruik GUID variant")]
        internal List<EBOVerzInfoCache> GetEbosFromPartobject(string partobject)
        {
            return EboCache.GetEbosFromPartobject(partobject);
        }

        /// <summary>
        /// Reads all mogelijkheden to realize a deelobject. Returns a lijst of mogelijkheden
        /// </summary>
        /// <param name="partobjectGuid">The search part object that must be realized</param>
        /// <returns>All EBOs that satisfy the recognition of this part object</returns>
        internal List<EBOVerzInfoCache> GetEbosFromPartobject(Guid partobjectGuid)
        {
            return EboCache.GetEbosFromPartobject(partobjectGuid);
        }

        /// <summary>
        /// Retrieve the part object from an instance where the import object is set to the import class.
        /// </summary>
        /// <param name="instance">The instance to check</param>
        /// <param name="klasse">The class of the part object for which the instance must have been sought</param>
        /// <returns>The part object with the class sought</returns>
        internal DhDeelObject GetInstancePartObject(DhInstantie instance, DhDbKlasseEnum klasse)
        {
            DhDbObjectenLijst lijst = instance.GeefDeelObjecten();
            for (var i = 0; i < lijst.Count; i++)
            {
                if (lijst[i] is DhDeelObject d && d.Klasse == klasse)
                {
                    return d;
                }
            }

            return null;
        }

        /// <summary>
        /// Ordinal substring match against each part object name; an empty v matches any instance
        /// that has part objects.
        /// </summary>
        internal bool HasPartObjectWithPartlyName(DhInstantie instance, string v)
        {
            DhDbObjectenLijst lijst = instance.GeefDeelObjecten();
            for (var i = 0; i < lijst.Count; i++)
            {
                if (lijst[i].Naam.Contains(v))
                {
                    return true;
                }
            }

            return false;
        }

        internal DhInstantie AddActivity(DhInstantie inst, string activityName)
        {
            // The "werkzaamheid" item is searched for candidate EBOs. The first EBO with a part
            // object whose system name contains activityName is instantiated, and then the loop
            // stops.
            var ebo = this.GetEbosFromItem(inst, "werkzaamheid");
            foreach (EBOVerzInfoCache e in ebo)
            {
                foreach (EBOInfoCache b in e.EBOs)
                {
                    if (b.GeefDOs().Any(d => d.SysNaam.Contains(activityName)))
                    {
                        DhInstantie i = CreateInstanceFromEbo(b);
                        AddInstanceToItem(inst, "werkzaamheid", i);
                        // Returns the parent instance, not the new activity; null means no
                        // candidate matched.
                        return inst;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Creates an instance that corresponds to the activity object that must be performed 
        /// </summary>
        /// <param name="BouwObjectId">The activity object that must be added/calculated</param>
        /// <param name="filter">An agreement to filter the construction object based on a specific object that must be connected there.</param>
        /// <returns>An instance in which positions are calculated the labour</returns>
        internal DhInstantie AddActivityObject(Guid BouwObjectId, Guid filter = default(Guid))
        {
            DhBasisGuidLijst beo = ((SearchModel[BouwObjectId]) as DhBouwObject).GeefDeelObjectIds();
            // An activity object is only created when exactly two part objects are left. Without a
            // filter, any other count is always an exception, whether or not strict mode is on.
            if (beo.Count != 2)
            {
                if (filter == Guid.Empty)
                {
                    throw new ApplicationException("Niet ondersteund");
                }
                DhDeelObject filterDeelObject = (SearchModel[filter]) as DhDeelObject;
                // The filter keeps the part objects of other classes and, within the filter's
                // class, only the filter object itself. For example, ids of classes A, A', B with
                // filter A' leave A' and B.
                beo = removeOthers(beo, filterDeelObject);
                if (beo.Count != 2)
                {
                    if (Strict)
                    {
                        throw new ApplicationException("Niet ondersteund");
                    }
                    m_Logger.Error("AddActivityObject: Aantal objecten voor activity niet precies 2.");
                    return null;
                }
            }

            DhInstantie init = InstantieManager.MaakInstantie(SearchModel, BouwObjectId, beo, TargetModel, null, null, null, null);
            return init;
        }

        /// <summary>
        /// The original list is not changed; a new filtered list is returned.
        /// </summary>
        private DhBasisGuidLijst removeOthers(DhBasisGuidLijst deelObjectIds, DhDeelObject overhoudenNaFiltering)
        {
            DhBasisGuidLijst new_lijst = new DhBasisGuidLijst();

            for (int i = 0; i < deelObjectIds.Count; i++)
            {
                DhDeelObject u = (SearchModel[deelObjectIds[i]] as DhDeelObject);
                if (u.Klasse != overhoudenNaFiltering.Klasse || overhoudenNaFiltering.ObjectId == u.ObjectId)
                {
                    new_lijst.Add(deelObjectIds[i]);
                }
            }
            return new_lijst;
        }

        internal DhOptionActivity AddActivityLabour(Guid bouwObjectId, DhOptionActivity optionActivity, Guid filterPartObject = default(Guid))
        {
            DhInstantie init = AddActivityObject(bouwObjectId, filterPartObject);
            if (init == null)
            {
                return null;
            }

            // The instance is only created so its computed price, unit and quantity can be read;
            // it is removed again further down.
            decimal activityPrice = (decimal)init.GeefEigenschapWaarde(Property.ActivityPrice, 0.0, true, true);
            string activityUnit = init.GeefEigenschapWaarde<string>(Property.ActivityUnit, null, true, true);
            decimal quantity = (decimal)init.GeefEigenschapWaarde(Property.ActivityQuantity, 0.0, true, true);
            // A quantity of zero is treated as 1, so the activity still counts once at its unit
            // price.
            if (quantity == decimal.Zero)
            {
                quantity = decimal.One;
            }

            RemoveObject(init);

            optionActivity.AddActivity(EfficacyType.Labour, activityPrice, activityUnit, quantity, TaxType.High);
            return optionActivity;
        }

        internal DhOptionActivity AddActivityLabour(Guid bouwObjectId, DhOptionActivity optionActivity, double quantity, Guid filterPartObject = default(Guid))
        {
            DhInstantie init = AddActivityObject(bouwObjectId, filterPartObject);
            if (init == null)
            {
                return null;
            }

            string activityUnit = init.GeefEigenschapWaarde<string>(Property.ActivityUnit, null, true, true);
            decimal activityPrice = (decimal)init.GeefEigenschapWaarde(Property.ActivityPrice, 0.0, true, true);
            decimal minPrice = (decimal)init.GeefEigenschapWaarde(Property.ActivityMinimumPrice, 0.0, true, true);

            // A minimum price applies. If quantity times price falls below it, the labour is
            // booked as one piece ("pst") at the minimum price. For example, 2 × 10 = 20 < 50
            // gives 1 pst at 50.
            if ((decimal)quantity * activityPrice < minPrice)
            {
                activityPrice = minPrice;

                optionActivity.AddActivity(EfficacyType.Labour, activityPrice, "pst", decimal.One, TaxType.High);
            }
            else
            {
                optionActivity.AddActivity(EfficacyType.Labour, activityPrice, activityUnit, (decimal)quantity, TaxType.High);
            }

            // The temporary activity instance is removed from the target model after its values
            // have been read.
            RemoveObject(init);

            return optionActivity;
        }

       

        internal bool AddInstanceToItem(DhInstantie target, string name, DhInstantie relation)
        {
            DhItem d = target.GeefItem(name);
            if (d == null)
            {
                return false;
            }

            // An item with no value yet gets a new empty relation before anything is added; a
            // value that is not a DhRelatie makes the Add below throw.
            if (d.Waarde == null)
            {
                d.Waarde = new DhRelatie();
            }
          
            (d.Waarde as DhRelatie).Add(relation.ObjectId);
            (d.Waarde as DhRelatie).WijzigStatus = eWijzigStatus.DhGewijzigd;
            return true;
        }

        internal bool RemoveObject(DhInstantie activityInstance)
        {
            // WisInstantie runs against the instance's own instances model, which is not
            // necessarily TargetModel.
            return InstantieManager.WisInstantie(activityInstance.ObjectId, activityInstance.Model.InstantiesModel as DhInstantiesModel);
        }

        /// <summary>
        /// A cache instance per helper, but the lookup dictionaries inside EboCache are static and
        /// shared by every instance.
        /// </summary>
        public EboCache EboCache = new EboCache();
    }
}
