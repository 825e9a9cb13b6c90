using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using LorsaLin;

namespace ZenneZo
{
    public partial class ElementMetLagen
    {
        //========================================================================================
        // ws66+ De nodige data van de wand met lagen.
        //========================================================================================
        public class wandData
        {
            //ws66 het Revit.id van de wand
            public ElementId Wandid;

            //ws66 de dikte van de bouwdeel
            public double m_dikte;

            //ws66 plaatselijke constructielijnen die de wand bevat
            public List<curveData> curveList = new List<curveData>();

            //ws66 de hoogte van de wand boven het verdiep
            public double hoogte;

            /// <summary>
            /// Id of the level taken from the element's LevelId.
            /// </summary>
            public ElementId Levelid;

            //ws66 het wandtype van de wand
            public WallType wandType;        // id202402291030

            //ws66 de dikte van de wand
            public double dikte
            {
                get
                {
                    // The property and m_dikte share one value, so setting either one changes
                    // both.
                    return m_dikte;
                }
                set
                {
                    m_dikte = value;
                }
            }

            //ws66 inserts in deze wand 
            public List<ElementId> wandInserts;

            // ws66 natuur
            public List<Element> koppelingen;

            /// <summary>
            /// Id of the phase in which the element was created.
            /// </summary>
            public ElementId PhaseCreted;

            //ws66 natuur
            public List<Parameter> Parameters = new List<Parameter>();

            //ws66 de index van het structurele materiaal van de wand 
            public int matStruct;

            //ws66 openingen in de bouwdeel
            public List<insertData> openingen = new List<insertData>();

            //ws66 de buitenzijde van de wand
            public XYZ buitenkant;
        }

        //========================================================================================
        // ws66 De nodige insert data van een Wand element
        //========================================================================================
        public class insertData
        {
            // ws66 Revit.Id van host
            public ElementId Wandid;

            //aconstructielijn van de insert
            public XYZ LocatiePunt;

            public double rotatie;

            //ws66 constructielijn van de insert (lijn: of boog)
            public Curve locatieCurve;

            //het elementType van de insert
            public FamilySymbol symbool;

            /// <summary>
            /// Which side of the host the insert is on.
            /// </summary>
            public bool Zijde;

            public bool handFlip;

            public bool facingFlip;

            public XYZ handRichting;

            public XYZ faceRichting;

            //ws66 het tweede punt van een arc opening
            public XYZ tweedePunt;

            //ws66 natuur
            public List<Parameter> Parameters = new List<Parameter>();

            public ElementId PhaseCreted;

            //ws66 de wand laag waar de insert in gesitueerd is
            public ElementId laagId;
        }

        //========================================================================================
        // ws66 De nodige lijnsegment data van een Wand element
        //========================================================================================
        public class curveData
        {
            //ws66 een constructielijn in of een Wand, Vloer, Dak, Plafond, bouwdeel
            public Curve curve;

            //ws66 het Revit material ID van de laag
            public ElementId matId;

            //ws66 de dikte van de (wand)laag
            public double dikte;

            //ws66 het wandtype van deze constructielijn
            public WallType wandType;

            //ws66 pure basis
            public bool matStruct;

            //ws66 materiaalnaam
            public string materialName;

            //ws66 de functie van de laag
            public MaterialFunctionAssignment function;

            /// <summary>
            /// True when the layer lies between the core boundaries; always false when there is no
            /// core.
            /// </summary>
            public bool InCore;


        }

        //========================================================================================
        // ws66+ De nodige data van een ElementMetLagen.
        //========================================================================================
        public class ElementMetLagenData
        {
            //ws66 het Revit.id van de HostObject (Wand, Vloer, Dak, Plafond, bouwdeel)
            public ElementId Wandid;

            //ws66 natuur 
            public ElementId MaterialId;

            //ws66 de dikte van het volledige HostObject (Wand, Vloer, Dak, Plafond, bouwdeel)
            public double dikte;

            //ws66 de hoogte van de HostObject (Wand, Plafond, bouwdeel) boven het verdiep
            public double hoogte;

            //ws66 Level.ID
            public ElementId Levelid;

            //ws66 het wandtype van de wand
            public WallType wandType;        // id202402291030

            //ws66 inserts in deze HostObject (Wand, Vloer, Dak, Plafond)  
            public List<ElementId> wandInserts;

            // ws66 natuur
            public List<Element> koppelingen;

            /// <summary>
            /// Id of the phase in which the host was created.
            /// </summary>
            public ElementId PhaseCreted;

            //ws66 de index van het structurele materiaal 
            public int matStruct;

            //ws66 natuur
            public List<Parameter> Parameters = new List<Parameter>();

            //ws66 openingen in de HostObject (Wand, Vloer, Dak, Plafond)
            public List<InsertInElementMetLagen> openingen = new List<InsertInElementMetLagen>();

            //ws66 de buitenzijde van de wand
            public XYZ buitenkant;

            //ws66+ De nodige data van de structuur lagen van een ElementMetLagen.
            public List<LaagData> LagenList = new List<LaagData>();


        }

        //========================================================================================
        // ws66+ De nodige insert data van een Wand element
        //========================================================================================
        public class InsertInElementMetLagen
        {
            // ws66 Revit.Id van host
            public ElementId Wandid;

            //aconstructielijn van de insert
            public XYZ LocatiePunt;

            public double rotatie;

            //ws66 constructielijn van de insert (lijn: of boog)
            public Curve locatieCurve;

            //het elementType van de insert
            public FamilySymbol symbool;

            /// <summary>
            /// Which side of the host the insert is on.
            /// </summary>
            public bool Zijde;

            public bool handFlip;

            public bool facingFlip;

            public XYZ handRichting;

            public XYZ faceRichting;

            //ws66 het tweede punt van een arc opening
            public XYZ tweedePunt;

            //ws66 natuur
            public List<Parameter> Parameters = new List<Parameter>();

            /// <summary>
            /// Id of the phase in which the insert was created.
            /// </summary>
            public ElementId PhaseCreted;

            //ws66 de laag waar de insert in gesitueerd is
            public ElementId laagId;

        }

        //========================================================================================
        // ws66 De nodige lijnsegment data van een Wand element
        //========================================================================================
        public class LaagData
        {
            //ws66 een constructielijn in of een Wand, Vloer, Dak, Plafond, bouwdeel
            public Curve curve;

            //ws66 de dikte van de (wand)laag
            public double dikte;

            //ws66 het wandtype van deze constructielijn
            public WallType wandType;

            //ws66 pure basis
            public bool matStruct;

            //ws66 natuur 
            public ElementId matId;
        }

    }
}
