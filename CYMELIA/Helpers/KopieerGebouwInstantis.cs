using System;
using System.Linq;

using LorsaLin;
using DorviNo;
using DhDbData;
using DhDocument;
using DhGebouwModel;
using DhObject;
using FenteNia;
using GalreLin;

using DhGeometrie;
using DhGeometrieBewerkingen;

using CYMELIA.Helpers;
using System.Drawing.Imaging;
using System.Collections.Generic;

namespace CYMELIA.Helpers
{    public class KopieerGebouwInstanties
    {
        /// <summary>
        /// Copies the root instance and every linked instance accepted by cfg into doelModel and
        /// returns the copy of the root.
        /// </summary>
        public static DhInstantie DupliceerGebouwModelInstanties (KopieerGebouwInstantiesConfiguratie cfg, DhInstantie teKopieerenRootInstantie, DhGebouwModel.DhGebouwModel doelModel)
        {
            // alle instanties in het model beginnen met een status Nieuw dat voorkomt dat deze in db worden geschreven
            // zo'n status is gewenst, als het model in een andere database hoort
            return DupliceerInstantieBoomVoorModel(cfg, teKopieerenRootInstantie, doelModel);
        }

        // dupliceert de teKopieerenInstantie t/m item opbouw en regionpakket niveau voor een andere database dan zijn
        // hemelsbreed bronmodel vandaan komt, doelModel
        private static DhInstantie DupliceerInstantieBoomVoorModel (KopieerGebouwInstantiesConfiguratie cfg, DhInstantie teKopieerenInstantie,
                                                                    DhGebouwModel.DhGebouwModel doelModel)
        {
            // Maps a source ObjectId to its copy's ObjectId. Because the copies keep their source
            // ids, this also records which instances are already present in doelModel.
            Dictionary<Guid, Guid> gekopieerdeInstanties=new Dictionary<Guid, Guid>();
            return DupliceerInstantieVoorModel(cfg, doelModel, teKopieerenInstantie, gekopieerdeInstanties);
        }

        private static DhInstantie DupliceerInstantieVoorModel(KopieerGebouwInstantiesConfiguratie cfg,
                            DhGebouwModel.DhGebouwModel doelModel, DhInstantie bronInstantie, 
                            Dictionary<Guid, Guid> gekopieerdeInstanties)
        {
            DhBasisGuidLijst instantieGekopieerdeObjecten = new DhBasisGuidLijst(bronInstantie.GeefDeelObjecten());//Guid/BasisObject lijst vertalen voor kenmerken enum, tenminste voor als de kopie van kenmerk anders zou zijn dan Kenmerk. Dit is nu niet zo, daarom deze methode nog niet gebruikt

            //Kopieer de instantie met zijn items
            DhInstantie doelInstantie = bronInstantie.Copy() as DhInstantie;//instantie en alle objecten die bij hem horen worden begrepen als nieuw
            // The copy keeps the source ObjectId, so ids that refer to it in the source still
            // match in doelModel.
            doelInstantie.ObjectId = bronInstantie.ObjectId;
            foreach (DhItemOpbouw opbouwItem in doelInstantie.Items.OfType<DhItemOpbouw>())
            {
                // Relations are cleared here and rebuilt through KoppelInstantie, so they point
                // only to instances that were copied into doelModel.
                if (opbouwItem.Relatie != null)
                {
                    opbouwItem.Relatie = null;
                    // We zetten de relatie null omdat deze instantie met alle relaties gekopieerd wordt
                }
            }
            // The instance is added to the model before its items are copied, because
            // KoppelInstantie links by id within doelModel.
            doelModel.VoegInstantieToe(doelInstantie, null);
            doelInstantie.WijzigStatus = eWijzigStatus.DhGewijzigd; // we moeten een geoptimaliseerde kopie hebben
            // The entry is recorded before the items are processed, so a relation that leads back
            // to this instance links the copy instead of copying it again.
            gekopieerdeInstanties[bronInstantie.ObjectId] = doelInstantie.ObjectId;

            doelInstantie.GeefOpbouwItems();
            bronInstantie.GeefOpbouwItems();
            bronInstantie.GeefOpbouwItems(); // omdat er een relatie naar zichzelf bestaat kan het soms dat er een stackoverflow ontstaat

            // BW-specifiek: vulwaarden overschrijven indien doelInstantie een instantie uit een andere catalogus is
            // Dit is het geval voor helemaal nieuwe instanties en bij fase-bouwdelen in andere catalogi
            // Bij  bouwlagen wordt de vulwaarde in de door het project tot stand gekomen doelInstantie uitgelezen.
            foreach (DhItem item in bronInstantie.Items)
            {
                DhItem doelItem = doelInstantie.Items[item.ObjectId];
                // Items with a calculated value, or with a different value type in the copy, keep
                // the copy's own value.
                if (doelItem != null && DhWaarde.MoetBerekend(doelItem.WaardeStatus))//kopieer alleen items die geen berekende waarde hebben
                    continue;
                if (doelItem != null && doelItem.WaardeType != item.WaardeType)
                    continue;
                else
                {
                    if (item.HeeftEigenWaarde)
                    {
                        DhItemOpbouw itemopbouw = item as DhItemOpbouw;
                        if (itemopbouw != null)
                        {
                            DupliceerItemOpbouwVoorModel(cfg, doelModel, bronInstantie, gekopieerdeInstanties,
                                                         doelInstantie, itemopbouw);
                            item.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                        else if (doelItem != null)
                        {
                            doelItem.Waarde = DhWaarde.Copy(item.WaardeType, item.Waarde);
                            item.WijzigStatus = eWijzigStatus.DhGewijzigd;

                        }
                    }

                    // The building range is copied separately from the value, so an item can take
                    // its range while keeping a calculated value.
                    if (item.HeeftEigenBouwkundigBereik)
                    {
                        if (doelItem != null)
                        {
                            doelItem.BouwkundigBereik = DhWaarde.Copy(eItemWaardeType.DhBereik, item.BouwkundigBereik) as DhBereik;
                        }
                    }
                }
            }

            // BW speciaal: pas eventueel de geinstantieerde definities aan van het dubbele product.
            cfg.NaKopieEvent(doelInstantie, doelModel);
            return doelInstantie;
        }

        // duplicate the item opbouw. als dit call in het itemopbouw van instantie
        // toe. Maar instantie in het itemopbouw van voorwerp komt pas toe via de assembler
        private static void DupliceerItemOpbouwVoorModel(KopieerGebouwInstantiesConfiguratie cfg, 
                                DhGebouwModel.DhGebouwModel doelModel, DhInstantie bronInstantie,
                                Dictionary<Guid, Guid> gekopieerdeInstanties, 
                                DhInstantie doelInstantie, DhItemOpbouw OudeItemOpbouw)
        {
            DhRelatie OudeRelatie = OudeItemOpbouw.Relatie;
            DhRelatie NieuweRelatie = new DhRelatie();

            if (OudeRelatie != null)
            {
                for (int i = 0; i < OudeRelatie.Count; i++)
                {
                    Guid InstantieId = OudeRelatie[i];
                    DhInstantie bronRelatieInstantie = bronInstantie.Model[InstantieId] as DhInstantie;
                    // Linked instances that are not in the source model, or that cfg rejects, are
                    // dropped from the relation.
                    if (bronRelatieInstantie != null && cfg.MoetInstantieKopieren(bronRelatieInstantie))
                    {
                        Guid doelRelatieInstantieId = Guid.Empty;
                        // An instance that has already been copied is linked again rather than
                        // copied a second time.
                        if (gekopieerdeInstanties.ContainsKey(bronRelatieInstantie.ObjectId))
                        {
                            doelRelatieInstantieId = gekopieerdeInstanties[bronRelatieInstantie.ObjectId];
                        }
                        else
                        {
                            DhInstantie doelRelatieInstantie = DupliceerInstantieVoorModel(cfg, doelModel, bronRelatieInstantie,
                                                                                           gekopieerdeInstanties); 
                            doelRelatieInstantieId = doelRelatieInstantie.ObjectId;
                            gekopieerdeInstanties[bronRelatieInstantie.ObjectId] = doelRelatieInstantieId;
                        }
                        // kopieer de relatie
                        doelModel.KoppelInstantie(doelRelatieInstantieId, OudeItemOpbouw.ObjectId, doelInstantie.ObjectId);
                        DhItemOpbouw doelItemOpbouw = doelInstantie.Items[OudeItemOpbouw.ObjectId] as DhItemOpbouw;
                        // The default mark is carried over to the copied instance's id.
                        if (OudeItemOpbouw.IsDefault(bronRelatieInstantie.ObjectId))
                        {
                            doelItemOpbouw.VoegDefaultToe(doelRelatieInstantieId);
                        }
                        // kopieer de itemwaarde-status
                        doelItemOpbouw.WijzigStatus = eWijzigStatus.DhGewijzigd;// indirect en geen nieuw omdat deze instantie in gebouwmodel wordt opgepikt
                    }
                }
            }
        }
    }
}
