using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhObject;

namespace DhStramien
{
    /// <summary>
    /// Een parameter op een GeGeneratieStramien.
    /// De parameter krijgt in (vaktechnische) modellen een naam.
    /// Een parameter bestaat uit een variabele.
    /// </summary>
    public class DhStramienParameter : DhBasisVariabele
    {

        #region Constructoren.

        public DhStramienParameter()
            : base()
        {
            mExpressie = "";
            mWijzigbaar = true;
        }

        public DhStramienParameter(Guid ObjectId)
            : base(ObjectId)
        {
            mExpressie = "";
            mWijzigbaar = true;
        }

        public DhStramienParameter( DhStramienParameter Object )
            : base( Object )
        {
            mExpressie = Object.mExpressie;
            mWijzigbaar = Object.mWijzigbaar;

            // Maak een kopie van de waarde
            Waarde = DhWaarde.Copy(WaardeType, Object.Waarde);
        }

        public DhStramienParameter(string _Naam)
        {
            Naam = _Naam;
            WaardeType = eItemWaardeType.DhDouble;
            // A parameter made from only a name has no value, so HeeftWaarde stays false until a
            // value or expression is set.
            Waarde = null;
            mExpressie = "";
            mWijzigbaar = true;
        }

        public DhStramienParameter(string _Naam, double _Waarde)
        {
            Naam = _Naam;
            WaardeType = eItemWaardeType.DhDouble;
            Waarde = _Waarde;
            mExpressie = "";
            mWijzigbaar = true;
        }

        /// <summary>
        /// Builds a parameter from a plain variable by taking over its ObjectId and context; the
        /// expression starts empty and the parameter is changeable.
        /// </summary>
        private DhStramienParameter(DhBasisVariabele Object)
        {
            this.ObjectId = Object.ObjectId;
            ContextReplace(Object);
            mExpressie = "";
            mWijzigbaar = true;
        }

        #endregion


        #region Properties.

        /// <summary>
        /// De Expressie waaruit de parameter is berekend.
        /// </summary>
        public string Expressie
        {
            get
            {
                return mExpressie;
            }
            set
            {
                mExpressie = value;
            }
        }
        /// <summary>
        /// Geeft aan of de parameter een waarde heeft kan hebben, niet zoals
        /// in de basis een null waarde of string.Empty wordt
        /// gegeven op lege waarden.
        /// </summary>
        public bool HeeftWaarde
        {
            get
            {
                // A parameter counts as having a value when either a numeric value or an
                // expression is set, so a parameter with only an expression still reports true.
                return (Waarde != null) || (mExpressie != "");
            }
        }
        /// <summary>
        /// Geeft aan of de parameter mag worden afgeleid door het Generatiestramien
        /// waarop hij zit.
        /// </summary>
        public bool Wijzigbaar
        {
            get
            {
                return mWijzigbaar;
            }
            set
            {
                mWijzigbaar = value;
            }
        }
        /// <summary>
        /// Retourneert de naam van de standaard parameter voor de LengteX.
        /// </summary>
        public static string StandaardParameterLengteX
        {
            get
            {
                return mStandaardParameterLengteX;
            }
        }
        /// <summary>
        /// Retourneert de naam van de standaard parameter voor de LengteY.
        /// </summary>
        public static string StandaardParameterLengteY
        {
            get
            {
                return mStandaardParameterLengteY;
            }
        }
        /// <summary>
        /// Retourneert de naam van de standaard parameter voor de LengteZ.
        /// </summary>
        public static string StandaardParameterLengteZ
        {
            get
            {
                return mStandaardParameterLengteZ;
            }
        }

        #endregion


        #region Interface IDhBasisObject.

        public override IDhBasisObject Copy()
        {
            return new DhStramienParameter(this);
        }

        #endregion


        #region XML.

        /// <summary>
        /// Schrijft alle informatie naar een xml node.
        /// </summary>
        /// <param name="ParentNode">
        /// De xml ouder node waarvan het xml element een child wordt.</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement E = DhXml.XmlCreateElement(ParentNode, mKlasseNaam); ;
            // The version written here must match the highest version XmlRead accepts; raising it
            // means adding a branch there.
            DhXml.XmlWriteVersion(E, 3);

            base.XmlWrite(E);
            // A null value writes no Waarde element; XmlRead for version 2 and later then reads
            // the value through XmlReadObject.
            if (this.Waarde != null)
            {
                DhXml.XmlWriteObject(E, "Waarde", "WType", this.Waarde);
            }
            DhXml.XmlWriteAttribute(E, "Expressie", this.mExpressie);
        }

        /// <summary>
        /// Laadt alle informatie uit een Xml node.
        /// </summary>
        /// <param name="Node">
        /// De xml node waarbinnen wordt gezocht naar de onderdelen.</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement E = DhXml.XmlGetElement(Node);
            int Versie;

            Versie = DhXml.XmlReadVersion(E, 3, mKlasseNaam);

            // The base variable is written as the first child of this element by XmlWrite, so it
            // is read back from ChildNodes[0] before the attributes.
            base.XmlRead(E.ChildNodes[0]);
            if (Versie >= 2)
            {
                this.Waarde = DhXml.XmlReadObject(E, "Waarde", "WType", mKlasseNaam);
            }
            else
            {
                // XML written before version 2 holds no value, so such parameters are read back
                // with 1000 as their value instead of staying null.
                double Waarde = 1000;
                base.Waarde = Waarde;
            }

            if (Versie >= 3) 
            {
                mExpressie = DhXml.XmlReadString(E, "Expressie", mKlasseNaam);
            }
            else
            {
                mExpressie = "";
            }
        }

        #endregion


        #region Datamembers.

        private string mExpressie;
        private bool mWijzigbaar;
        private static string mKlasseNaam = "DhStramien.DhStramienParameter";
        private const string mStandaardParameterLengteX = "LengteX";
        private const string mStandaardParameterLengteY = "LengteY";
        private const string mStandaardParameterLengteZ = "LengteZ";

        #endregion
    }


    /// <summary>
    /// Een verzameling van stramienparameters.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhStramienParameters : DhBasisObjectenLijst
    {

        #region Creators.

        /// <summary>
        /// Maakt een lege lijst van DhStramienParameters aan.
        /// </summary>
        public DhStramienParameters()
            : base()
        {
        }

        /// <summary>
        /// Maakt een lijst aan van DhStramienParameters op basis van een andere lijst.
        /// </summary>
        /// <param name="Objecten">
        /// De te kopieren DhStramienParameters.</param>
        public DhStramienParameters(DhStramienParameters Objecten)
            : base(Objecten)
        {
        }

        /// <summary>
        /// Maakt een lege lijst aan van DhStramienParameters met een startcapaciteit.
        /// </summary>
        /// <param name="Aantal">
        /// Het aantal plaats waar mee de lijst wordt gestart.</param>
        public DhStramienParameters(int Aantal) :
            base(Aantal)
        {
        }

        /// <summary>
        /// Maakt een kopie van de DhStramienParameters.
        /// </summary>
        /// <returns>
        /// Een kopie van de DhStramienParameters.</returns>
        public override IDhBasisObject Copy()
        {
            return new DhStramienParameters(this);
        }

        #endregion


        #region Scripting Indexers.

        /// <summary>
        /// Een lijst van gegevens over stramienparameters.
        /// </summary>
        /// <param name="Index">
        /// De index.</param>
        /// <returns>
        /// De DhStramienParameter op plaats Index in de lijst.</returns>
        public new DhStramienParameter this[int Index]
        {
            get
            {
                return (DhStramienParameter)base[Index];
            }
            set
            {
                base[Index] = value;
            }
        }

        /// <summary>
        /// Een lijst van gegevens over stramienparameters.
        /// </summary>
        /// <param name="ObjectId">
        /// Het id van het object waarvan de eigenschappen worden gezocht.</param>
        /// <returns>
        /// De DhStramienParameter met ObjectId ObjectId in de lijst.</returns>
        public new DhStramienParameter this[Guid ObjectId]
        {
            get
            {
                return (DhStramienParameter)base[ObjectId];
            }
            set
            {
                base[ObjectId] = value;
            }
        }

        /// <summary>
        /// Een lijst van gegevens over stramienparameters.
        /// </summary>
        /// <param name="Naam">
        /// De naam.</param>
        /// <returns>
        /// De DhStramienParameter met naam Naam. null wanneer de DhStramienParameter niet
        /// is gevonden.</returns>
        public new DhStramienParameter this[string Naam]
        {
            get
            {
                // Lookup by name uses IndexOf, so the first parameter with a matching name wins
                // when names occur more than once.
                int i = IndexOf(Naam);

                if (i < 0)
                {
                    return null;
                }

                return (DhStramienParameter)base[i];
            }
        }

        /// <summary>
        /// Get/Set de laatste DhStramienParameter in de lijst.
        /// </summary>
        public new DhStramienParameter Last
        {
            get
            {
                return (DhStramienParameter)base.Last;
            }
            set
            {
                base.Last = value;
            }
        }

        #endregion


        #region Database import-export.

        /// <summary>
        /// Schrijft de stramien parameters naar een binair bestand.
        /// </summary>
        /// <param name="Bestand">
        /// Het bestand waarnaar wordt geschreven.</param>
        public override void Write(BinaryWriter Bestand)
        {
            int Versie = 1;
            Bestand.Write(Versie);
            base.Write(Bestand);
        }

        /// <summary>
        /// Leest de stramien parameters uit een binair bestand.
        /// </summary>
        /// <param name="Bestand">
        /// Het bestand waaruit wordt gelezen.</param>
        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            // Only version 1 is accepted; any other version number stops reading with an exception
            // before the list is touched.
            if (Versie < 1 || Versie > 1)
            {
                throw new DhException("Versienummer bij lezen van DhStramienParameters onjuist");
            }
            if (Versie >= 1)
            {
                base.Read(Bestand);
            }
        }

        /// <summary>
        /// Schrijft de stramien parameters naar de Xml node ParentNode
        /// </summary>
        /// <param name="ParentNode">
        /// De ouder xml node van het bij dit object horende xml element</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement E = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);;

            DhXml.XmlWriteVersion(E, 1);
            base.XmlWrite(E);
        }

        /// <summary>
        /// Haalt de stramien parameters uit de Xml node.
        /// </summary>
        /// <param name="Node">
        /// De node waarin het XML element, behorende bij dit object, moet worden gezocht.</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement E = DhXml.XmlGetElement(Node);

            // The list content is only read for version 1 or later, from the first child where
            // XmlWrite placed it.
            if (DhXml.XmlReadVersion(E, 1, mKlasseNaam) >= 1)
            {
                base.XmlRead(E.ChildNodes[0]);
            }
        }

        #endregion


        #region Methoden.

        /// <summary>
        /// Geeft de stramienparameters weer op het scherm.
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhStramienParameters");
            Console.Write("Variabelen: ");
            base.Dump();
        }

        /// <summary>
        /// Zoekt de index van de parameter op basis van de Naam.
        /// </summary>
        /// <param name="Naam">
        /// De Naam die gezocht moet worden.</param>
        /// <returns>
        /// De index van de parameter met de Naam. Wanneer de parameter met de Naam niet gevonden
        /// wordt, dan wordt -1 geretourneerd.</returns>
        public int IndexOf(string Naam)
        {
            return IndexOf(Naam, 0);
        }

        /// <summary>
        /// Zoekt vanaf een bepaalde plaats in de DhStramienParameters naar de Parameters
        /// met de Naam.
        /// </summary>
        /// <param name="Naam">
        /// De zoek naam.</param>
        /// <param name="Vanaf">
        /// De index vanaf waar vooruit gezocht moet worden naar de parameter met de
        /// opgegeven naam.</param>
        /// <returns>
        /// De index van de DhStramienParameter. Wanneer de DhStramienParameter niet
        /// gevonden wordt, dan wordt -1 geretourneerd.</returns>
        public int IndexOf(string Naam, int Vanaf)
        {
            // A negative Vanaf makes the indexer throw; a Vanaf at or past Count returns -1
            // without searching.
            for (int i = Vanaf; i < Count; i++)
            {
                // Names are compared with DhBasisVariabelen.Compare, so matching follows that
                // comparison and not plain string equality.
                if (DhBasisVariabelen.Compare(this[i].Naam, Naam) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Voegt de stramienparameter toe aan de bestaande lijst.
        /// </summary>
        /// <param name="Object">
        /// Het object dat toegevoegd wordt aan de lijst.</param>
        /// <returns>
        /// De index waarop de DhStramienParameter is toegevoegd.</returns>
        public int Add(DhStramienParameter Object)
        {
            return base.Add(Object);
        }

        /// <summary>
        /// Voegt alle DhStramienParameters toe aan het eind van de verzameling.
        /// </summary>
        /// <param name="Objecten">
        /// De te kopieren DhStramienParameters.</param>
        public void AddRange(DhStramienParameters Objecten)
        {
            base.AddRange(Objecten);
        }

        /// <summary>
        /// Voegt DhStramienParameters vanaf een bepaalde plaats toe aan het eind van deze
        /// verzameling.
        /// </summary>
        /// <param name="Objecten">
        /// De te kopieren DhStramienParameters.</param>
        /// <param name="StartIndex">
        /// De startplaats vanwaar kopiëren begint.</param>
        /// <param name="Aantal">
        /// Het aantal te kopiëren DhStramienParameters.</param>
        public void AddRange(DhStramienParameters Objecten, int StartIndex, int Aantal)
        {
            base.AddRange(Objecten, StartIndex, Aantal);
        }

        /// <summary>
        /// Voegt een DhStramienParameter toe op de opgegeven plaats.
        /// </summary>
        /// <param name="Index">
        /// De plaats waarop de parameter moet worden ingevoegd.</param>
        /// <param name="Object">
        /// De in te voegen parameter.</param>
        public void Insert(int Index, DhStramienParameter Object)
        {
            base.Insert(Index, Object);
        }

        /// <summary>
        /// Voegt stramienparameters op de opgegeven plaats toe.
        /// </summary>
        /// <param name="Index">
        /// De plaats waarop de stramienparameters moeten worden ingevoegd.</param>
        /// <param name="Objecten">
        /// De toe te voegen stramienparameters.</param>
        /// <param name="StartIndex">
        /// De start index in de lijst waaruit de objecten moeten
        /// worden gekopieerd.</param>
        /// <param name="Aantal">
        /// Het aantal te kopiëren objecten.</param>
        public void InsertRange
            (int Index, DhStramienParameters Objecten, int StartIndex, int Aantal)
        {
            base.InsertRange(Index, Objecten, StartIndex, Aantal);
        }

        /// <summary>
        /// Geeft de waarde van een parameter terug.
        /// </summary>
        /// <param name="VarNaam">
        /// Naam van de gezochte variabele.</param>
        /// <returns>
        /// De waarde van de variabele.</returns>
        public object GeefWaarde(string VarNaam)
        {
            // An unknown name gives null, the same result as a parameter that exists but has no
            // value.
            DhStramienParameter Var = this[VarNaam];
            if (Var == null)
            {
                return null;
            }
            return Var.Waarde;
        }

        /// <summary>
        /// Zet alle parameters wijzigbaar of onwijzigbaar.
        /// Wanneer de parameters niet wijzigbaar voor het Generatiepunt
        /// worden ze afgeleid van bovenliggende objecten indien zij
        /// bovenliggende objecten wel wijzigbaar zijn.
        /// </summary>
        /// <param name="Wijzigbaar">De nieuwe status voor de wijzigbaarheid</param>
        public void ZetWijzigbaar(bool Wijzigbaar)
        {
            foreach (DhStramienParameter Param in this)
            {
                Param.Wijzigbaar = Wijzigbaar;
            }
        }
        /// <summary>
        /// Leest de parameters uit een database.
        /// </summary>
        /// <param name="DatabaseObject">Het databaseobject waarin de parameters worden
        /// gelezen.</param>
        /// <param name="Voorvoegsel">Het voorvoegsel van de parameters in het databaseobject.</param>
        public void LeesUitModel(DhDbObject DatabaseObject, string Voorvoegsel)
        {
            // The list is cleared first, so afterwards it holds only the parameters found in this
            // database object.
            Clear();
            foreach (DhItem Item in DatabaseObject.Items)
            {
                // Only numeric properties whose name starts with the prefix followed by "parameter
                // " are taken; other items with that prefix are skipped.
                if (Item.Naam.StartsWith(Voorvoegsel + "parameter ") &&
                    (Item is DhItemEigenschap) &&
                    (Item.WaardeType == eItemWaardeType.DhDouble))
                {
                    // The parameter name is what follows the prefix and "parameter ", e.g. prefix
                    // "a." and item "a.parameter LengteX" give "LengteX".
                    string ParamNaam = Item.Naam.Substring(Voorvoegsel.Length + "parameter ".Length);
                    object Waarde = Item.Waarde;

                    // An item without a value, as SchrijfNaarModel stores a parameter without a
                    // value, gives back a parameter without a value.
                    DhStramienParameter NieuwParam = Waarde == null ? new DhStramienParameter(ParamNaam) : new DhStramienParameter(ParamNaam, (double)Waarde);
                    Add(NieuwParam);
                }
            }
        }

        /// <summary>
        /// Schrijft de stramienparameters naar een gegeven DhDbObject.
        /// </summary>
        /// <param name="DatabaseObject">Het databaseobject waarin de parameters
        /// moeten worden geschreven.</param>
        /// <param name="Voorvoegsel">Het voorvoegsel waarmee de parameters moeten
        /// worden geschreven.</param>
        public void SchrijfNaarModel(DhDbObject DatabaseObject, string Voorvoegsel)
        {
            // The parameters already stored are read first, so any that are no longer in this list
            // can be removed afterwards.
            DhStramienParameters OudeParameters = new DhStramienParameters();
            OudeParameters.LeesUitModel(DatabaseObject, Voorvoegsel);

            foreach (DhStramienParameter Param in this)
            {
                // ZekerItem is given a numeric type with default 0.0, and the value is overwritten
                // right after.
                DhItem Eigenschap = 
                    DhStramienDb.ZekerItem(DatabaseObject, 
                    Voorvoegsel + "parameter " + Param.Naam, 
                    eItemWaardeType.DhDouble, (double)0.0, null);
                Eigenschap.Waarde = Param.Waarde;
                // Every parameter still present in this list is taken off the old list, so the old
                // list ends up with only the stale parameters.
                int Index = OudeParameters.IndexOf(Param.Naam);
                if (Index >= 0)
                {
                    OudeParameters.RemoveAt(Index);
                }
            }

            // Removes from the database object only the parameters stored before but missing from
            // this list.
            OudeParameters.VerwijderUitModel(DatabaseObject, Voorvoegsel);
        }

        /// <summary>
        /// Verwijdert de DhStramienParameters uit een bepaald DhDbObject.
        /// </summary>
        /// <param name="DatabaseObject">Het databaseobject waaruit de parameters
        /// moeten worden verwijderd.</param>
        /// <param name="Voorvoegsel">Het voorvoegsel waarmee de parameters moeten
        /// worden gecontroleerd.</param>
        public void VerwijderUitModel(DhDbObject DatabaseObject, string Voorvoegsel)
        {
            foreach (DhStramienParameter Param in this)
            {
                    // The item is fetched through ZekerItem with the same name pattern as
                    // SchrijfNaarModel before it is removed.
                    DhItem Item = DhStramienDb.ZekerItem(DatabaseObject,
                        Voorvoegsel + "parameter " + Param.Naam, 
                        eItemWaardeType.DhDouble, (double)0, null);
                    DatabaseObject.VerwijderItem(Item);
            }
        }

        /// <summary>
        /// Maakt een lijst met standaard parameters aan.
        /// </summary>
        /// <returns>De lijst met standaard parameters</returns>
        public static DhStramienParameters MaakStandaardParameters()
        {
            // The standard list always holds LengteX, LengteY and LengteZ in that order, each
            // without a value.
            DhStramienParameters ResParams = new DhStramienParameters();
            DhStramienParameter NewParam = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteX);
            ResParams.Add(NewParam);
            NewParam = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteY);
            ResParams.Add(NewParam);
            NewParam = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteZ);
            ResParams.Add(NewParam);
            return ResParams;
        }

        /// <summary>
        /// Maakt een lijst met standaard parameters aan.
        /// </summary>
        /// <param name="Waarde">De waarde waarmee de parameters worden gevuld</param>
        /// <returns>De lijst met standaard parameters</returns>
        public static DhStramienParameters MaakStandaardParameters(double Waarde)
        {
            // All three standard lengths receive the same given value.
            DhStramienParameters ResParams = new DhStramienParameters();
            DhStramienParameter NewParam = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteX, Waarde);
            ResParams.Add(NewParam);
            NewParam = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteY, Waarde);
            ResParams.Add(NewParam);
            NewParam = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteZ, Waarde);
            ResParams.Add(NewParam);
            return ResParams;
        }
        #endregion


        #region Datamembers.

        private const string mKlasseNaam = "DhStramien.DhStramienParameters";

        #endregion
    }
}
