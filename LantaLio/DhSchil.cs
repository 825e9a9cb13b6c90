using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using CYMELIA;

using DorviNo;
using LorsaLin;
using DhDocument;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using GalreLin;
using FenleRex;

namespace LantaLio
{
    /// <summary>
    /// Wraps one build-up instance and keeps a list row per layer, with the core string held on the
    /// instance kept in step with those rows.
    /// </summary>
    public class DhSchil
    {
        /// <summary>
        /// The first character of each of these marks one layer's core state; the stored core
        /// string has one character per layer, in layer order.
        /// </summary>
        public const string CoreOngebruikteSchil = ".";
        public const string CoreSchil = "Ѵ";
        public const string CoreSchilData = "x";
        public const string NietCoreSchil = "-";

        /// <summary>
        /// These are static, so every DhSchil shares one row list and one result; assigning
        /// Instantie on any object overwrites what another object returned earlier.
        /// </summary>
        public static List<Opbouw_ListViewData> lvData = new List<Opbouw_ListViewData>();
        public static Opbouw_ListViewResultaat lvResultaat = new Opbouw_ListViewResultaat();

        private DhInstantie mInstantie;

        // Instance whose layers the shared rows in lvData currently hold.
        private static DhInstantie lvDataInstantie;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">Instantie to wrap</param>
        public DhSchil(DhInstantie instantie)
        {
            Instantie = instantie;
        }

        /// <summary>
        /// Instantie to wrap
        /// </summary>
        public DhInstantie Instantie
        {
            get
            {
                return mInstantie;
            }
            set
            {
                mInstantie = value;
                // Setting the instance rebuilds the shared rows at once, so Instantie must be
                // non-null here, since VulListViewData calls its methods directly.
                VulListViewData();
            }
        }

        /// <summary>
        /// Name of the Renovatie Schil
        /// </summary>
        public String Naam
        {
            get
            {
                if (mInstantie == null)
                {
                    return "";
                }
                return mInstantie.Naam;
            }
        }

        /// <summary>
        /// Leest de gegevens en vult de listview gegevens
        /// </summary>
        public void VulListViewData()
        {
            DhItemLijst opbouwItems = Instantie.GeefOpbouwItems();
            lvData.Clear();
            lvDataInstantie = Instantie;
            Object eigWaarde;
            string dikte = " ";
            string rW_waarde = " ";

            // A stored core string whose length differs from the layer count cannot be mapped to
            // layers by position.
            string coreStr = RevitCore;
            if (!string.IsNullOrEmpty(coreStr) && coreStr.Count() != opbouwItems.Count)
            {
                //CoreStr onbruikbaar maken
                //Tellen hoeveel items niet leeg zijn
                int aantalNietLeeg = 0;
                int EenNotLeegIndex = -1;
                foreach (DhItemOpbouw opbouwItem in opbouwItems)
                {
                    if (opbouwItem.Waarde != null)
                    {
                        aantalNietLeeg++;
                        EenNotLeegIndex = opbouwItem.VolgNummer;
                    }
                }

                // Only one filled layer: rebuild the string as all '.' with 'x' at that layer.
                // With 4 layers and layer 3 filled this gives "..x.", which is written back.
                if (aantalNietLeeg == 1 && EenNotLeegIndex != -1)   // Maar 1 not leeg, nieuwe string maken
                {
                    try
                    {
                        List<char> newCoreString = new List<char>(opbouwItems.Count);
                        for (int i = 0; i < opbouwItems.Count; i++)
                        {
                            newCoreString.Add('.');
                        }
                        // VolgNummer is 1-based; if it falls outside the list the index throws and
                        // the empty catch leaves coreStr at its mismatched value.
                        newCoreString[EenNotLeegIndex - 1] = CoreSchilData[0];
                        coreStr = new string(newCoreString.ToArray());
                        RevitCore = coreStr;
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                    coreStr = "";
            }


            foreach(DhItemOpbouw opbouwItem in opbouwItems)
            {
                string colorSet = CoreOngebruikteSchil;
                string nSfbcategory = opbouwItem.BronItem.Naam;
                Guid nSfbCategoryId = opbouwItem.BronItem.ObjectId;

                DhInstantie materiaalInstantie = null;
                dikte = " ";
                string materiaalName = " ";
                string rc_waarde = "--";
                rW_waarde = " ";
                string functie = "";
                string lambda = "";
                bool eigWaardeIsEditable = false;
                bool isVerwijderbaar = false;

                if (opbouwItem.Waarde != null)
                {
                    dikte = " ";
                    materiaalName = " ";
                    rc_waarde = "--";
                    rW_waarde = " ";
                    functie = "--";

                    // Only the first relation target is used as the layer's material instance.
                    materiaalInstantie = Instantie.Model[(opbouwItem.Waarde as DhRelatie)[0]] as DhInstantie;
                    materiaalName = materiaalInstantie.ToString();
                    OpbouwboomController.OpbouwTak opbouwTak = new OpbouwboomController.OpbouwTak(materiaalInstantie, true);

                    DhItemOpbouw opbouwItem1 = opbouwItem;
                    DhItem bronItem = CYMELIA.DataExtractor.BepaalMagazijnBronOpbouwItemOpbouw(CYMELIA.Zoektocht.Model, opbouwItem1);
                    CYMELIA.DOInfo doInfo = CYMELIA.DOInfo.DOBijDOID[bronItem.DbObject.ObjectId] as CYMELIA.DOInfo;

                    OpbouwboomController.OpbouwTak opbouwTak2 = new OpbouwboomController.OpbouwTak(opbouwTak, opbouwItem1, doInfo, null, true);
                    isVerwijderbaar = opbouwTak2.IsWisbaar;


                    object waarde;
                    // Editability is only taken from Dikte; when the Hoogte fallback is used for
                    // floors and roofs its own editability overwrites that result.
                    if (LeesEigWaarde(materiaalInstantie, "Dikte", eItemWaardeType.DhDouble, out waarde, out eigWaardeIsEditable))
                    {
                        double dDikte = Convert.ToDouble(waarde);
                        dikte = dDikte.ToString();
                    }
                    else if (Naam.Contains("vloer") || Naam.Contains("dak"))
                    {
                        // hoogte i.p.v. dikte
                        if (LeesEigWaarde(materiaalInstantie, "Hoogte", eItemWaardeType.DhDouble, out waarde, out eigWaardeIsEditable))
                        {
                            double dHoogte = Convert.ToDouble(waarde);
                            dikte = dHoogte.ToString();
                        }
                    }
                    if (LeesEigWaarde(materiaalInstantie, "NL-SfB tabel 1", eItemWaardeType.DhString, out waarde))
                    {
                        // The table value is shown in the Tabel1 column; the name rc_waarde does
                        // not match it.
                        rc_waarde = waarde.ToString();
                    }
                    if (LeesEigWaarde(materiaalInstantie, "R-waarde", eItemWaardeType.DhDouble, out waarde))
                    {
                        double d_rW_waarde = Convert.ToDouble(waarde);
                        rW_waarde = d_rW_waarde.ToString();
                    }
                    // Functie ophalen. 
                    if (LeesEigWaarde(materiaalInstantie, new Guid("c1a1ec02-1a50-474c-8efa-4a6fb3b7f79a"), eItemWaardeType.DhString, out waarde))
                    {
                        functie = waarde.ToString();
                    }

                    // Materiaal lambdaCalc ophalen.
                    if (LeesEigWaarde(materiaalInstantie, "GR_ID", eItemWaardeType.DhString, out waarde))
                    {
                        try
                        {
                            string materiaalIdStr = waarde.ToString();
                            if (!string.IsNullOrEmpty(materiaalIdStr))
                            {
                                // Guid.Parse throws on a malformed GR_ID; the empty catch leaves
                                // lambda empty.
                                Guid materiaalId = Guid.Parse(materiaalIdStr);
                                DhDbObject materiaalObj = CYMELIA.Zoektocht.Model[materiaalId];
                                if (materiaalObj != null)
                                {
                                    DhItem lmdItem = materiaalObj.Items["lambda calc"];
                                    if (lmdItem != null)
                                    {
                                        if (LeesEigWaarde(lmdItem, eItemWaardeType.DhDouble, out waarde))
                                        {
                                            double dLmd = Convert.ToDouble(waarde);
                                            lambda = dLmd.ToString();
                                        }
                                    }
                                }
                            }
                        }
                        catch 
                        {
                        }
                    }

                    // Core berekenen
                    colorSet = NietCoreSchil;
                    // A filled layer with no usable core string stays '-'; only a character that
                    // is neither '-' nor '.' at its position makes it core.
                    if (!string.IsNullOrEmpty(coreStr))
                    {
                        int idx = opbouwItem.VolgNummer - 1;
                        if (idx >= 0 && 
                            idx < coreStr.Length && 
                            coreStr[idx] != '-' && // Niet missend
                            coreStr[idx] != '.')   // Niet Ongebruikt
                            colorSet = CoreSchil;
                    }
                        

                    // Controleren of geometrie een patroon heeft
                    DhItem geomItem = materiaalInstantie.Items["geometrie"];
                    // These geometry checks run last, so they override the core result: without an
                    // offset placement in the front or detail section, the layer is marked
                    // unusable for core.
                    if (geomItem == null)
                    {
                        colorSet = CoreOngebruikteSchil;
                    }
                    else
                    {
                        DhGeGeometrie geom = geomItem.Waarde as DhGeGeometrie;
                        if (geom != null)
                        {
                            DhGe2DModel model = geom.Snedes[SnedeType.VoorAanzicht];
                            if (model == null)
                            {
                                model = geom.Snedes[SnedeType.Detail];
                            }
                            if (model == null || model.Where(d => d is DhGe2DOffsetPlaatsing).Count() < 1)
                            {
                                colorSet = CoreOngebruikteSchil;         // Geen patroon --> Core niet mogelijk
                            }

                        }
                        else
                        {
                            colorSet = CoreOngebruikteSchil;
                        }
                    }
                }

                // Empty layers keep '.' and the placeholder values, so they still appear as rows.
                lvData.Add(new Opbouw_ListViewData() { Tabel1 = rc_waarde, Categorie = nSfbcategory, OpbouwItem = opbouwItem, Materiaal = materiaalName, Lambda = lambda, RWaarde = rW_waarde, Dikte = dikte, DikteWijzigbaar = eigWaardeIsEditable, VolgNr = opbouwItem.VolgNummer, SchilInstantie = materiaalInstantie, Functie = functie, RevitCore = colorSet, ColorSet = "White", IsVerwijderbaar = isVerwijderbaar });
            }

            // Rows are sorted by VolgNr so row order matches core string positions.
            lvData.Sort((x, y) => x.VolgNr.CompareTo(y.VolgNr));

            // dikte and rW_waarde still hold the last layer's values; if the instance itself lacks
            // these properties the result shows that layer's values.
            if (LeesEigWaarde(Instantie, "Dikte", eItemWaardeType.DhDouble, out eigWaarde))
            {
                double dDikte = Convert.ToDouble(eigWaarde);
                dikte = dDikte.ToString();
            }
            if (LeesEigWaarde(Instantie, (new Guid("{7A7CC816-B219-40D8-B5D8-9363554A1A4C}")), eItemWaardeType.DhDouble, out eigWaarde))
            {
                rW_waarde = Convert.ToDouble(eigWaarde).ToString();
            }

            lvResultaat.Dikte = dikte;
            lvResultaat.Rc_waarde = rW_waarde;

        }

        /// <summary>
        /// Leest een gevraagde eigenschap waarde van een gevraagde instantie met een gevraagd type. Het resultaat wordt in 
        /// een parameter teruggegeven, en kan zelf()/null/"" zijn
        /// </summary>
        /// <param name="instantie">De te lezen instantie.</param>
        /// <param name="eigenschap">De te lezen eigenschap.</param>
        /// <param name="waardeType">Het gevraagde type</param>
        /// <param name="waarde">De uitvoerder. null/""/zelf()</param>
        /// <returns>True als de waarde op de eigenschap staat</returns>
        public static bool LeesEigWaarde(DhInstantie instantie, string eigenschap, eItemWaardeType waardeType, out Object waarde)
        {
            // Throws if instantie is null; a missing item returns false.
            return LeesEigWaarde(instantie.Items[eigenschap], waardeType, out waarde);
        }


        public static bool LeesEigWaarde(DhInstantie instantie, string eigenschap, eItemWaardeType waardeType, out Object waarde, out bool Wijzigbaar)
        {
            DhItem item = instantie.Items[eigenschap];
            // Only a value owned by the item itself counts as editable.
            if (item != null && item.WaardeStatus == eItemWaardeStatus.DhInvoer)
            {
                Wijzigbaar = true;
            }
            else
            {
                Wijzigbaar = false;
            }
            return LeesEigWaarde(item, waardeType, out waarde);
        }

        /// <summary>
        /// Leest een gevraagde eigenschap waarde van een gevraagde instantie met een gevraagd type. Het resultaat wordt in 
        /// een parameter teruggegeven, en kan zelf()/null/"" zijn
        /// </summary>
        /// <param name="instantie">De te lezen instantie.</param>
        /// <param name="eigenschap">De te lezen eigenschap.</param>
        /// <param name="waardeType">Het gevraagde type</param>
        /// <param name="waarde">De uitvoerder. null/""/zelf()</param>
        /// <returns>True als de waarde op de eigenschap staat</returns>
        public static bool LeesEigWaarde(DhInstantie instantie, Guid eigenschap, eItemWaardeType waardeType, out Object waarde)
        {
            return LeesEigWaarde(instantie.Items[eigenschap], waardeType, out waarde);
        }

        /// <summary>
        /// Schrijft een gevraagde eigenschap waarde via een gevraagde instantie met een gevraagd type. 
        /// </summary>
        /// <param name="instantie">De te schrijven instantie.</param>
        /// <param name="eigenschap">De te schrijven eigenschap.</param>
        /// <param name="waardeType">Het schrijftype</param>
        /// <param name="waarde">De schrijfer. null/""/zelf()</param>
        /// <returns>True als het item bestaat</returns>
        public static bool SchrijfEigWaarde(DhInstantie instantie, Guid eigenschap, eItemWaardeType waardeType, Object waarde)
        {
            return SchrijfEigWaarde(instantie.Items[eigenschap], waardeType, waarde);
        }


        /// <summary>
        /// Leest een gevraagde eigenschap waarde van een gevraagde DhItem met een gevraagd type. Het resultaat wordt in 
        /// een parameter teruggegeven, en kan zelf()/null/"" zijn
        /// </summary>
        /// <param name="item">Het item dat moet worden gelezen.</param>
        /// <param name="waardeType">Het gevraagde type</param>
        /// <param name="waarde">De uitvoerder. null/""/zelf()</param>
        /// <returns>True als de waarde op de eigenschap staat</returns>
        public static bool LeesEigWaarde(DhItem item, eItemWaardeType waardeType, out Object waarde)
        {
            waarde = null;
            // A type mismatch returns false with waarde null. Otherwise Waarde wins over
            // DefaultWaarde; when both are null it returns false.
            if (item != null && item.WaardeType == waardeType)
            {
                if (item.Waarde == null && item.DefaultWaarde == null)
                {
                    return false;
                }
                switch (waardeType)
                {
                    case eItemWaardeType.DhBool:
                        waarde = (item.Waarde != null ? Convert.ToBoolean(item.Waarde) : false);
                        if (item.Waarde == null)
                        {
                            waarde = (item.DefaultWaarde != null ? Convert.ToBoolean(item.DefaultWaarde) : false);
                        }
                        break;
                    case eItemWaardeType.DhDouble:
                        waarde = (item.Waarde != null ? Convert.ToDouble(item.Waarde) : 0.0);
                        if (item.Waarde == null)
                        {
                            waarde = (item.DefaultWaarde != null ? Convert.ToDouble(item.DefaultWaarde) : 0.0);
                        }
                        break;
                    case eItemWaardeType.DhInt:
                        waarde = (item.Waarde != null ? Convert.ToInt32(item.Waarde) : 0);
                        if (item.Waarde == null)
                        {
                            waarde = (item.DefaultWaarde != null ? Convert.ToInt32(item.DefaultWaarde) : 0);
                        }
                        break;
                    case eItemWaardeType.DhString:
                        waarde = (item.Waarde != null ? item.Waarde.ToString() : "");
                        if (item.Waarde == null)
                        {
                            waarde = (item.DefaultWaarde != null ? Convert.ToString(item.DefaultWaarde) : "");
                        }
                        break;
                }
            }
            // For a matching type waarde is never null here, so this returns true whenever either
            // value exists.
            return waarde != null;
        }

        /// <summary>
        /// Schrijft een gevraagde eigenschap waarde via een gevraagde instantie met een gevraagd type. 
        /// </summary>
        /// <param name="item">Het item waarnaar geschreven moet worden.</param>
        /// <param name="waardeType">Het schrijftype</param>
        /// <param name="waarde">De schrijfer. null/""/zelf()</param>
        /// <returns>True als het item bestaat</returns>
        public static bool SchrijfEigWaarde(DhItem item, eItemWaardeType waardeType, Object waarde)
        {
            if (item == null)
            {
                return false;
            }

            // Returns true even when the type does not match and nothing was written.
            if (item.WaardeType == waardeType)
            {
                switch (waardeType)
                {
                    case eItemWaardeType.DhBool:
                        item.Waarde = waarde;
                        break;
                    case eItemWaardeType.DhDouble:
                        item.Waarde = waarde;
                        break;
                    case eItemWaardeType.DhInt:
                        item.Waarde = waarde;
                        break;
                    case eItemWaardeType.DhString:
                        item.Waarde = waarde;
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Controleert of de schil volledig aangepast mag worden. M.a.w., er moet een deelobject opdrachtgever
        /// en een ontwerpschil met de naam 'schil' zijn.
        /// </summary>
        /// <returns></returns>
        public bool MagIkSchilVolledigAanpassen()
        {
            bool deeldObjectIsOpdrachtGever = false;
            bool deeldObjectIsOntwerpSchil = false;

            //Alleen deelobjecten
            //OpdrachtGever is gelijk aan deelobject OpdrachtGever
            //OntwerpSchil is gelijk aan schil

            DhBouwObject bouwObj = mInstantie as DhBouwObject;

            // Both sub-objects must be present, in any order. The cast gives null for a
            // non-DhBouwObject and this line then throws.
            foreach (DhDbObject deelobject in bouwObj.GeefDeelObjecten())
            {
                if (deelobject.Klasse == DhDbKlasseEnum.bkOpdrachtGever)
                {
                    deeldObjectIsOpdrachtGever = true;
                }
                else if (deelobject.Klasse == DhDbKlasseEnum.bkOntwerpSchil && deelobject.Naam.ToLower() == "schil")
                {
                    deeldObjectIsOntwerpSchil = true;
                }
                if (deeldObjectIsOpdrachtGever && deeldObjectIsOntwerpSchil)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets or gets the core type. See DhSchil constants
        /// </summary>
        public string RevitCore
        {
            get
            {
                Object coreStrObj;
                 if (LeesEigWaarde(Instantie, (new Guid("{1161a084-c76a-48b4-b079-c4bf63126db3}")), eItemWaardeType.DhString, out coreStrObj))
                 {
                    if (coreStrObj != null)
                        return coreStrObj.ToString();
                 }
                // Null when the property is missing or has the wrong type, which callers treat the
                // same as empty.
                return null; ;
            }
            set
            {
                SchrijfEigWaarde(Instantie, (new Guid("{1161a084-c76a-48b4-b079-c4bf63126db3}")), eItemWaardeType.DhString, value);
            }
        }

        /// <summary>
        /// Corrigeert de core string aan de hand van de listview gegevens.
        /// </summary>
        /// <returns>True als de core string is aangepast</returns>
        public bool CorrigeerRevitCoreString()
        {
            try
            {
                string coreStr = RevitCore;

                if (string.IsNullOrEmpty(coreStr))
                {
                    return false;       //Nothing to do. 
                }

                // The shared rows are rebuilt here when they were last filled for another
                // instance, so they always describe this instance's layers.
                if (lvData == null || lvDataInstantie != Instantie)
                {
                    VulListViewData();
                }

                if (lvData == null)
                {
                    return false;
                }
                if (lvData.Count == 0)
                {
                    return false;
                }

                string newCoreStr = "";
                foreach(Opbouw_ListViewData lv in lvData)
                {
                    // Rows without a layer item are skipped. Display 'Ѵ' is saved back as 'x',
                    // while '.' and '-' are kept, giving one character per row in VolgNr order.
                    if (lv.OpbouwItem != null)
                    {
                        char c = lv.RevitCore[0];
                        if (c == CoreSchil[0])
                            c = CoreSchilData[0];
                        newCoreStr += string.Format("{0}", c);
                    }
                }

                coreStr = newCoreStr;

                if (RevitCore != coreStr)
                {
                    RevitCore = coreStr;
                    return true;
                }

            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Geeft de lijst met ListView data terug
        /// </summary>
        /// <returns></returns>
        public List<Opbouw_ListViewData> GeefOpbouwListViewData()
        {
            return lvData;
        }

        /// <summary>
        /// Geeft de ListView resultaten terug
        /// </summary>
        /// <returns></returns>
        public Opbouw_ListViewResultaat GeefOpbouwListViewResultaat()
        {
            return lvResultaat;
        }

        /// <summary>
        /// Verwijder een schil van een Schil (Opbouw)
        /// </summary>
        /// <param name="schilInstantie">De te verwijderen schil</param>
        /// <returns>true als verwijderd</returns>
        public bool Verwijder(DhInstantie schilInstantie)
        {
            DhDbObject DhDbObject = Instantie;
            DhItemLijst lijst = DhDbObject.GeefOpbouwItems();
            // Removes only the first layer whose material matches, compared by reference.
            if (lijst == null || lijst.Count == 0) return false;
            foreach (DhItemOpbouw item in lijst)
            {
                if (item.Waarde == null) continue;

                DhInstantie rel = CYMELIA.Zoektocht.ProjectMagazijn.GeefInstantie((item.Waarde as DhRelatie)[0]);

                if (schilInstantie == rel)
                {
                    DhDbObject.VerwijderItem(item);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Algemene methode voor Verplaatsen.
        /// </summary>
        /// <param name="schilInstantie"></param>
        /// <param name="naarBuiten">True is buiten, false is binnen</param>
        /// <returns></returns>
        public bool Verplaats(DhInstantie schilInstantie, bool naarBuiten)
        {
            DhDbObject DhDbObject = Instantie;
            DhItemLijst lijst = DhDbObject.GeefOpbouwItems();
            if (lijst == null || lijst.Count == 0) return false;
            int hetGet = -1;
            int newVolgnr = -1;
            DhItemOpbouw itemHetGet = null;
            DhItemOpbouw itemNieuwOp = null;


            //VolgNr is 1-gebaseerd.
            foreach (DhItemOpbouw item in lijst)
            {
                if (item.Waarde != null && schilInstantie == CYMELIA.Zoektocht.ProjectMagazijn.GeefInstantie((item.Waarde as DhRelatie)[0]))
                {
                    hetGet = item.VolgNummer;
                    itemHetGet = item;
                    break;
                }
            }

            if (hetGet < 0) //Niet nodig. 
            {
                return false;
            }

            // Outward means a lower VolgNummer and inward a higher one; at either end no neighbour
            // exists, so the method returns false.
            newVolgnr = hetGet - 1;
            if (!naarBuiten)
            {
                //Naar binnen
                newVolgnr = hetGet + 1;
            }

            //Zoek item op 
            foreach (DhItemOpbouw item in lijst)
            {
                if (item.VolgNummer == newVolgnr)
                {
                    itemNieuwOp = item;
                    break;
                }
            }

            if (itemHetGet != null && itemNieuwOp != null)
            {
                // Wisselen
                DhRelatie swap = itemHetGet.Relatie;
                itemHetGet.Relatie = itemNieuwOp.Relatie;
                itemNieuwOp.Relatie = swap;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Verplaats een schil van een Schil (Opbouw)
        /// </summary>
        /// <param name="schilInstantie">De te verplaatsen schil</param>
        /// <returns>true als verwisseld</returns>
        public bool VerplaatsNaarBuiten(DhInstantie schilInstantie)
        {
            return Verplaats(schilInstantie, true);
        }

        /// <summary>
        /// Verplaats een schil van een Schil (Opbouw)
        /// </summary>
        /// <param name="schilInstantie">De te verplaatsen schil</param>
        /// <returns>true als verwisseld</returns>
        public bool VerplaatsNaarBinnen(DhInstantie schilInstantie)
        {
            return Verplaats(schilInstantie, false);
        }

        /// <summary>
        /// Haalt een bitmap op afhankelijk het opgegeven type snede van de
        /// geometrie behorende bij instantie.
        /// </summary>
        /// <param name="TypeSnede">Het type snede</param>
        /// <returns>De gevraagde afbeelding</returns>
        public Bitmap GeefSchilSnedeBitmap(SnedeType TypeSnede)
        {
            var geometrie = GeefSchilGeometrie();

            Bitmap bitmap = null;

            if (geometrie == null)
            {
                return null;
            }

            try
            {
                if (bitmap == null)
                {
                    // The fixed 180x150 size and scale 5 set the thumbnail framing.
                    int width = 180, height = 150;
                    using (Dh2DMapper.Dh2DMapper theMapper = new Dh2DMapper.Dh2DMapper(width, height))
                    {
                        DhGe2DModel theModel = null;
                        if (geometrie.Snedes[TypeSnede] != null)
                        {
                            // A copy is taken so that removing dimension and text elements does
                            // not change the stored geometry.
                            theModel = ((DhGeElementen)geometrie.Snedes[TypeSnede]).GeefAfbeeldModel().Copy() as DhGe2DModel;
                        }

                        if (theModel != null)
                        {
                            theModel.VerwijderMaatElementen();
                            theModel.VerwijderTekstElementen();
                            DhGeInvalshoek invalshoek = new DhGeInvalshoek(DimensieType.Dimensie2D);
                            theModel.ZetStijlObjectIdsUitDef(geometrie, invalshoek);
                            theMapper.Model = theModel;
                            invalshoek.GebruikerSmaak = GebruikerSmaakType.Technisch;
                            invalshoek.Kijkwijze = KijkwijzeType.Aanzicht;
                            DhModel model = new DhModel();
                            DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(theModel, geometrie, invalshoek, model);
                            theMapper.AfbeeldDefinities = geometrie.AfbeeldDefinities;
                            theMapper.AchtergrondKleur = Color.White;
                            theMapper.Schaal = 5;
                            theMapper.ZetZichtStandaard();
                            theMapper.ElementFilter = ElementFilters.Elementen1D | ElementFilters.Elementen2D;
                            theMapper.ToonModel(out bitmap);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and null is returned; newlines are turned into tabs to keep
                // the log entry on one line.
                DhDbLog.LogError("DDB_SCHILLEN_SCHIL_GEEFBITMAP", DhDbLogSeverity.dbFout, ex.Message.Replace(Environment.NewLine, "\t"));
            }
            return bitmap;
        }

        /// <summary>
        /// Haalt de schil geometrie op van de huidige instantie
        /// </summary>
        /// <returns></returns>
        private DhGeGeometrie GeefSchilGeometrie()
        {
            return DataExtractor.BepaalGeometrie(mInstantie);
        }

        /// <summary>
        /// Haalt de eerste afbeelding op van de huidige instantie
        /// </summary>
        /// <returns></returns>
        public Bitmap GeefBasisBitmap()
        {
            Bitmap bitmap = null;
            if (mInstantie != null)
            {
                List<ExternBestand> anies = DataExtractor.BepaalAfbeeldingen(mInstantie);
                if (anies.Count > 0)
                {
                    try
                    {
                        // Copying into a new Bitmap lets the loaded image be disposed, so it does
                        // not keep its file open.
                        using (Image afb = DhBestandsSysteem.LeesBitmap(anies[0].Pad))
                        {
                            bitmap = new Bitmap(afb);
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return bitmap;
        }

    }
}
