using System.Collections.Generic;

namespace DhGeometrieBewerkingen
{
    /// <summary>
    /// Deze klasse maakt het mogelijk om snel een bestaan object te vervangen door een nieuw object.
    /// </summary>    
    public class DhGePlaatsOfVervangGeometrie
    {
        /// <summary>
        /// Deze methode plaats een nieuw object op de locatie van een bestaand of vervangt het.
        /// </summary>
        /// <param name="BronModel">Model, bewerking, plaatsing of definitie met geometrie per domein waarvan de geometrie bestaat</param>
        /// <param name="XRekking">Rekking in X-richting van de verticale as</param>
        /// <param name="YRekking">Rekking in Y-richting van de verticale as</param>
        /// <param name="ZRekking">Rekking in Z-richting van de verticale as</param>
        /// <param name="Code">Code van de plaatsing in het DoelModel</param>
        /// <param name="DoelModel">Container van het gewenste resultaat</param>
        /// <param name="ObjectVerwijzing">Object verwijzing die aan eventuele RealisatieModellen wordt toegekend (default "")</param>
        public static void PlaatsOfVervangGeometrie(DhGeometrie.DhGeElementen BronModel, double XRekking, double YRekking, double ZRekking,
            string Code, DhGeometrie.DhGeElementen DoelModel, string ObjectVerwijzing = "")
        {
            if (BronModel.Count == 0) return;
            //Voeg geometrie en definities toe aan de doelcontainer
            DhGeometrie.DhGeGeometrie Doelcontainer = DoelModel.NaarContainer();
            // The definition is created or looked up before the source may be cleared below, so it
            // keeps a copy of the source elements.
            DhGeometrie.IDhGeModelDefinitie Definitie = MaakDefinitie(BronModel, Code, Doelcontainer);
            //Bepaal de verwachte rekking
            if (BronModel is DhGeometrie.DhGe3DModel)
            {
                DhGeometrie.DhGeRichting RichtingVanExtrusie = DhGeometrie.DhGeRichting.ZAs();
                double MinimaleRekking = ZRekking;
                for (int n = 0; n < BronModel.Count; n++)
                {
                    if (BronModel[n] is DhGeometrie.DhGeModelPlaatsing)
                    {
                        RichtingVanExtrusie = (BronModel[n] as DhGeometrie.DhGeModelPlaatsing).Normaal;
                        // The stretch along the extrusion direction is the dot product of the X, Y
                        // and Z stretches with that direction, for example stretches (0, 0, 3) on
                        // direction (0, 0, 1) give 3. Only the last placement or extrusion found
                        // decides the value.
                        MinimaleRekking = XRekking * RichtingVanExtrusie.x + YRekking * RichtingVanExtrusie.y + ZRekking * RichtingVanExtrusie.z;
                    }
                    else if (BronModel[n] is DhGeometrie.DhGeMassiefElement)
                    {
                        DhGeometrie.DhGeMassiefElement MassiefElement = BronModel[n] as DhGeometrie.DhGeMassiefElement;
                        List<DhGeometrie.DhGeExtrudedPolygon> extrusies = new List<DhGeometrie.DhGeExtrudedPolygon>();
                        VerzamelExtrusies(MassiefElement.Vorm, ref extrusies);
                        foreach(DhGeometrie.DhGeExtrudedPolygon extr in extrusies)
                        {
                            // The third column of the global transformation is taken as the
                            // extrusion direction of this extruded polygon.
                            RichtingVanExtrusie = new DhGeometrie.DhGeRichting(extr.GeefTransformatieNaarGlobaal().GeefKolommen()[2]);
                            MinimaleRekking = XRekking * RichtingVanExtrusie.x + YRekking * RichtingVanExtrusie.y + ZRekking * RichtingVanExtrusie.z;
                        }
                    }
                }
                // Placement code below then receives this projected stretch as its Z stretch in
                // place of the given ZRekking.
                ZRekking = MinimaleRekking;
            }
            //Als bron en doelcontainer hetzelfde object is dient het te worden geweist
            if (BronModel == DoelModel)
            {
                if (BronModel is DhGeometrie.DhGe3DModel)    BronModel.Clear();
                else
                {
                    DhGeometrie.DhGe2DModel SnedeModel = BronModel as DhGeometrie.DhGe2DModel;
                    if (BronModel is DhGeometrie.IDhGeModelDefinitie)
                    {
                        DhGeometrie.IDhGeModelDefinitie DoelDefinitie = BronModel as DhGeometrie.IDhGeModelDefinitie;
                        DoelModel = new DhGeometrie.DhGe2DVormvasteDefinitie(BronModel.Info, SnedeModel.SnedeVlak, DoelDefinitie.Code, 
                            DoelDefinitie.PlaatsLaag, DoelDefinitie.PlaatsAfbeeldInfo);
                    }
                    else
                        DoelModel = new DhGeometrie.DhGe2DModel(BronModel.Info, SnedeModel.SnedeVlak);
                    // The 2D model is replaced by an empty one at the same index, so the order of
                    // the sections is kept. The new object takes only the info, section plane and,
                    // for a definition, its code, layer and display info from the old one.
                    int Plaats = Doelcontainer.Snedes.IndexOf(SnedeModel);
                    Doelcontainer.Snedes.RemoveAt(Plaats);

                    Doelcontainer.Snedes.Insert(Plaats,DoelModel as DhGeometrie.DhGe2DModel);
                }
            }
            //Plaats de geometrie en definitie
            DhGeometrie.DhGeModelPlaatsing ModelPlaatsing = Definitie.MaakPlaatsing(XRekking, YRekking, ZRekking);
            DoelModel.Add(ModelPlaatsing);
            if (Code == "")
            {
                //splits de plaatsing uit zodat het vormvaste deel in het doelmodel komt.
                DhGeometrie.DhGeElementen Opgesplitst = ModelPlaatsing.Splits();
                // The unsplit placement, added last just above, is taken out again so only the
                // split parts remain.
                DoelModel.RemoveLast();
                for (int i = 0; i < Opgesplitst.Count; i++ ){
                    // A null ObjectVerwijzing leaves the object reference of the split placements
                    // untouched, while an empty string is written as a value.
                    if (Opgesplitst[i] is DhGeometrie.DhGeModelPlaatsing && ObjectVerwijzing != null)
                        (Opgesplitst[i] as DhGeometrie.DhGeModelPlaatsing).ZetTekstWaarde(DhGeometrie.DhGeCadCode.ObjectVerwijzingCode, ObjectVerwijzing);
                    DoelModel.Add(Opgesplitst[i]);
                }
                //de model definitie mag alleen toegevoegd worden aan de geometrie als het geen vormvaste plaatsing is.
                Doelcontainer.ModelDefinities.Remove(Definitie);
            }
            else
            {
                // A target whose CadCode equals the placement code, ignoring case, has its CadCode
                // cleared.
                if (string.Compare(DoelModel.GeefInfo("CadCode"), ModelPlaatsing.Code, true) == 0)
                    DoelModel.ZetInfo("CadCode", "");
            }
        }

        /// <summary>
        /// Deze methode zet een parametrische 2D5-plaatsing om naar een vormvaste 3D-plaatsing met bijbehorende definitie,
        /// tenzij het 3D-model al een vormvaste 3D-plaatsing bevat.
        /// </summary>
        /// <param name="dhgIn">De geometrie van het oude bestand.</param>
        /// <param name="dhgnaar">De geometrie waaraan de nieuwe geometrie wordt toegevoegd.</param>
        /// <param name="Model3DCode">De code waaronder de gecorrigeerde 3D-geometrie wordt opgeslagen.</param>
        /// <returns>De gecorrigeerde geometrie van het oude bestand.</returns>
        public static DhGeometrie.DhGeGeometrie CorrigeerModel3DVoor1Plaatsing(DhGeometrie.DhGeGeometrie dhgIn, DhGeometrie.DhGeGeometrie dhgnaar, out string Model3DCode)
        {
            Model3DCode = "";
            DhGeometrie.DhGePunt opleggingspunt = null;
            for (int i = 0; i < dhgIn.Model3D.Count; i++)
            {
                //Als er al een vormvaste 3D-plaatsing is, hoeft er niets te worden omgezet.
                if (dhgIn.Model3D[i] is DhGeometrie.DhGe3DVormvastePlaatsing)
                {
                    string s = (dhgIn.Model3D[i] as DhGeometrie.DhGe3DVormvastePlaatsing).Code;
                    // Only codes whose second character is an uppercase 'Z' count as existing 3D
                    // placements. In that case the input is returned unchanged.
                    if (string.IsNullOrEmpty(s) == false && s.Length > 1 && s[1] == 'Z')
                    {
                        Model3DCode = s;
                        return dhgIn;
                    }
                }
            }
            opleggingspunt = null;
            for (int i = 0; i < dhgIn.Model2D5.Count; i++)
            {
                if (dhgIn.Model2D5[i] is DhGeometrie.DhGe2DObleroParametrischePlaatsing)
                {
                    string s = (dhgIn.Model2D5[i] as DhGeometrie.DhGe2DObleroParametrischePlaatsing).Code;
                    // A 2D5 parametric placement code with a lowercase 'z' as its second character
                    // maps to the 3D code with an uppercase 'Z', for example "az12" becomes
                    // "aZ12". Only the first match is used.
                    if (string.IsNullOrEmpty(s) == false && s.Length > 2 && s[1] == 'z')
                    {
                        Model3DCode = s.Substring(0, 1) + "Z" + s.Substring(2);
                        opleggingspunt = ((dhgIn.Model2D5[i] as DhGeometrie.DhGe2DObleroParametrischePlaatsing) as DhGeometrie.DhGe0DElement).Punt;
                        break;
                    }
                }
            }
            // Without a 3D placement or a suitable 2D5 placement there is nothing to convert.
            if (string.IsNullOrEmpty(Model3DCode)) return dhgIn;
            //Vul de definities van het model3D.
            if (dhgIn.ModelDefinities[Model3DCode] == null)
            {
                // The current Model3D content becomes the definition before Model3D is cleared, so
                // this must happen first. An existing definition with this code is kept and the
                // current content is then discarded.
                DhGeometrie.DhGe3DVormvasteDefinitie def = new DhGeometrie.DhGe3DVormvasteDefinitie(dhgIn.Model3D);
                def.Code = Model3DCode;
                dhgIn.ModelDefinities.Add(def);
            }
            //Verwijder de vormloze plaatsing
            dhgIn.Model3D.Clear();
            //Voeg de nieuwe plaatsingen met het detail toe.
            dhgIn.Model3D.Add(new DhGeometrie.DhGe3DVormvastePlaatsing(Model3DCode, new DhGeometrie.DhGeTransformatie(opleggingspunt), new DhGeometrie.DhGeSchaalSet(true)));
            return dhgIn;
        }

        /// <summary>
        /// Returns the definition's elements when Model3D already holds a fixed 3D placement whose
        /// code has 'Z' as its second character; otherwise it converts a parametric 2D5 placement
        /// first, changing dhgIn as a side effect, and returns the new Model3D.
        /// </summary>
        public static DhGeometrie.DhGeElementen GeefBoundingBoxElementenModel3D(DhGeometrie.DhGeGeometrie dhgIn, out string Model3DCode)
        {
            DhGeometrie.DhGeElementen Model3D = dhgIn.Model3D;
            Model3DCode = "";
            //Hier wordt de plaatsing met detail van de 3D-plaatsing uit het model3D of de 3D-plaatsing gehaald uit een 2D5-plaatsing. 
            DhGeometrie.DhGePunt opleggingspunt = null;
            for (int i = 0; i < dhgIn.Model3D.Count; i++)
            {
                //Als er 1 3D-plaatsing is gevonden, dan wordt de definitie daarvan teruggegeven.
                if (dhgIn.Model3D[i] is DhGeometrie.DhGe3DVormvastePlaatsing)
                {
                    string s = (dhgIn.Model3D[i] as DhGeometrie.DhGe3DVormvastePlaatsing).Code;
                    if (string.IsNullOrEmpty(s) == false && s.Length > 1 && s[1] == 'Z')
                    {
                        Model3DCode = s;
                        Model3D = dhgIn.ModelDefinities[Model3DCode] as DhGeometrie.DhGeElementen;
                        return Model3D;
                    }
                }
            }
            //Er is geen 3D-plaatsing op model3D gevonden, zocht een parametrische plaatsing die kan worden uitgeplaats.
            opleggingspunt = null;
            for (int i = 0; i < dhgIn.Model2D5.Count; i++)
            {
                if (dhgIn.Model2D5[i] is DhGeometrie.DhGe2DObleroParametrischePlaatsing)
                {
                    string s = (dhgIn.Model2D5[i] as DhGeometrie.DhGe2DObleroParametrischePlaatsing).Code;
                    if (string.IsNullOrEmpty(s) == false && s.Length > 2 && s[1] == 'z')
                    {
                        Model3DCode = s.Substring(0, 1) + "Z" + s.Substring(2);
                        opleggingspunt = ((dhgIn.Model2D5[i] as DhGeometrie.DhGe2DObleroParametrischePlaatsing) as DhGeometrie.DhGe0DElement).Punt;
                        break;
                    }
                }
            }
            // Without any suitable placement, the unchanged Model3D of the input is returned.
            if (string.IsNullOrEmpty(Model3DCode)) return Model3D;
            //Vul model3DDefinities en Model3D met zowel plaatsing als definitie.
            if (dhgIn.ModelDefinities[Model3DCode] == null)
            {
                DhGeometrie.DhGe3DVormvasteDefinitie def = new DhGeometrie.DhGe3DVormvasteDefinitie(dhgIn.Model3D);
                def.Code = Model3DCode;
                dhgIn.ModelDefinities.Add(def);
            }
            //Verwijder de vormloze plaatsing
            dhgIn.Model3D.Clear();
            //Voeg de nieuwe plaatsingen met het detail toe.
            dhgIn.Model3D.Add(new DhGeometrie.DhGe3DVormvastePlaatsing(Model3DCode, new DhGeometrie.DhGeTransformatie(opleggingspunt), new DhGeometrie.DhGeSchaalSet(true)));
            return dhgIn.Model3D;
        }
        private static void VerzamelExtrusies(DhGeometrie.DhGeRDFEngineConcept csgboomtop, ref List<DhGeometrie.DhGeExtrudedPolygon> extrusies)
        {
            if (csgboomtop == null) return;
            // Only the exact type names are matched here, so subclasses of these collection or
            // boolean types fall to the default branch.
            switch (csgboomtop.GetType().ToString())
            {
                case "DhGeometrie.DhGePrimitivesCollection":
                    DhGeometrie.DhGePrimitivesCollection vormen = csgboomtop as DhGeometrie.DhGePrimitivesCollection;
                    for (int n = 0; n < vormen.Count; n++) VerzamelExtrusies(vormen[n], ref extrusies);
                    break;
                case "DhGeometrie.DhGeBooleanOperation":
                    DhGeometrie.DhGeBooleanOperation testOp = csgboomtop as DhGeometrie.DhGeBooleanOperation;
                    // Both operands are collected, whatever the kind of boolean operation.
                    VerzamelExtrusies(testOp.EersteElement, ref extrusies);
                    VerzamelExtrusies(testOp.TweedeElement, ref extrusies);
                    break;
                default:
                    if (csgboomtop is DhGeometrie.DhGeExtrudedPolygon)
                        extrusies.Add(csgboomtop as DhGeometrie.DhGeExtrudedPolygon);
                    break;
            }
        }
        private static DhGeometrie.IDhGeModelDefinitie MaakDefinitie(DhGeometrie.DhGeElementen BronModel, string Code, DhGeometrie.DhGeGeometrie DoelContainer)
        {
            // Dependent elements are removed from the source itself, not from a copy, before
            // anything is copied.
            BronModel.VerwijderAfhankelijkeElementen();
            // An existing definition with the same code is reused unchanged and the source
            // geometry is then ignored.
            DhGeometrie.IDhGeModelDefinitie Definitie = DoelContainer.ModelDefinities[Code];
            if (Definitie == null)
            {
                if (BronModel is DhGeometrie.IDhGeModelDefinitie)
                {
                    // A source that is already a definition is copied whole and only gets the new
                    // code.
                    Definitie = BronModel.Copy() as DhGeometrie.IDhGeModelDefinitie;
                    Definitie.Code = Code;
                }
                else if (BronModel is DhGeometrie.DhGe3DModel)
                {
                    Definitie = new DhGeometrie.DhGe3DVormvasteDefinitie(BronModel.Info, Code, null, new DhGeometrie.DhGeAfbeeldInfo(true));
                    for (int i = 0; i < BronModel.Count; i++)   Definitie.Elementen.Add(BronModel[i].Copy() as DhGeometrie.DhGeElement);
                }
                else
                {
                    Definitie = new DhGeometrie.DhGe2DVormvasteDefinitie(BronModel.Info, new DhGeometrie.DhGeBasisVlakPlat(), Code, null, new DhGeometrie.DhGeAfbeeldInfo(true));
                    for (int i = 0; i < BronModel.Count; i++) Definitie.Elementen.Add(BronModel[i].Copy() as DhGeometrie.DhGeElement);
                }
                DoelContainer.ModelDefinities.Add(Definitie);
            }
            return Definitie;
        }
    }
}
