using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LorsaLin;
using System.Xml;
using DhAppDhInfoLos;

namespace DhObject
{
    /// <summary>
    /// Calculation method that depends on an external application chosen through DhApplicatieEnum.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhMethodeApplicatie : DhMethode
    {
        private const string mKlasseNaam = "DhObject.DhMethodeApplicatie";
        DhApplicatieEnum mApplicatie;


        #region Constructor
        /// <summary>
        /// Defaultconstructor.
        /// </summary>
        public DhMethodeApplicatie()
            : base()
        {
            mApplicatie = DhApplicatieEnum.DhOnbekend;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="Object">DhMethodeApplicatie object</param>
        public DhMethodeApplicatie(DhMethodeApplicatie Object)
            : base(Object)
        {
            mApplicatie = Object.mApplicatie;
        }

        public DhMethodeApplicatie(DhApplicatieEnum AppEnum)
            : base()
        {
            mApplicatie = AppEnum;
        }

        /// <summary>
        /// Used only by ContextCopy to turn a base context copy into this type; the application is
        /// set afterwards by the caller.
        /// </summary>
        private DhMethodeApplicatie(DhMethode Methode)
        {
            ObjectId = Methode.ObjectId;
            // Only the base context is taken over from Methode; the object id is copied separately
            // just above.
            base.ContextReplace(Methode);

            mApplicatie = DhApplicatieEnum.DhOnbekend;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Applicatie gebruikt voor het doorrekenen
        /// </summary>
        public DhApplicatieEnum Applicatie
        {
            get { return mApplicatie; }
            set { mApplicatie = value; }
        }

        #endregion

        #region Functies


        /// <summary>
        /// Vergelijkingsfunctie.
        /// </summary>
        /// <param name="PA">IDhBasisObject</param>
        /// <returns>Waar als objecten equal</returns>
        public override bool Equals(IDhBasisObject PA)
        {
            if (PA is DhMethodeApplicatie)
            {
                DhMethodeApplicatie ApplMethode = PA as DhMethodeApplicatie;
                // The application is compared only when PA is a DhMethodeApplicatie; other types
                // fall through to the base comparison.
                if (!mApplicatie.Equals(ApplMethode.mApplicatie))
                {
                    return false;
                }
            }

            return base.Equals(PA);
        }

        /// <summary>
        /// Standaard functie voor het maken van een kopie van een DhMethodeApplicatie object.
        /// </summary>
        /// <returns>Kopie van DhMethodeApplicatie object</returns>
        public override IDhBasisObject Copy()
        {
            return new DhMethodeApplicatie(this);
        }

        /// <summary>
        /// Vergelijk de inhoud van twee context objecten.
        /// </summary>
        /// <param name="Obj">Te vergelijken context object</param>
        /// <returns>Waar als objecten gelijk</returns>
        public override bool ContextEquals(IDhBasisObject Obj)
        {
            if (!(Obj is DhMethodeApplicatie))
            {
                throw new DhException("Illegale aanroep van DhMethodeApplicatie.ContextEquals");
            }

            DhMethodeApplicatie PA = Obj as DhMethodeApplicatie;

            if (mApplicatie != PA.mApplicatie)
            {
                return false;
            }

            return base.ContextEquals(Obj);
        }

        /// <summary>
        /// Maak een kopie van dit context object.
        /// </summary>
        /// <returns>Kopie van dit context object</returns>
        public override IDhBasisObject ContextCopy()
        {
            // The base ContextCopy has to return a DhMethode; the private constructor reads its
            // ObjectId.
            DhMethodeApplicatie Obj = new DhMethodeApplicatie(base.ContextCopy() as DhMethode);

            Obj.mApplicatie = mApplicatie;
			
			return Obj;
        }

        /// <summary>
        /// Vervang de inhoud van dit context object door het opgegeven context object.
        /// </summary>
        /// <param name="Obj">Dit object wordt vervangen door het in Obj opgegeven object</param>
        public override void ContextReplace(IDhBasisObject Obj)
        {
            if (!(Obj is DhMethodeApplicatie))
            {
                throw new DhException("Illegale aanroep van DhMethodeApplicatie.ContextReplace");
            }

            DhMethodeApplicatie PA = Obj as DhMethodeApplicatie;

            mApplicatie = PA.mApplicatie;
			
			base.ContextReplace(Obj);
        }

        /// <summary>
        /// Schrijft dit object naar een BinaryWriter.
        /// </summary>
        /// <param name="Bestand">BinaryWriter</param>
        public override void Write(System.IO.BinaryWriter Bestand)
        {
            int Versienummer = 1;	// Versie 1
            Bestand.Write(Versienummer);

            // Layout: version, application as int32, then the base data; Read keeps the same
            // order.
            int Temp = (int)mApplicatie;
            Bestand.Write(Temp);
			
			base.Write(Bestand);
        }

        /// <summary>
        /// Leest dit object vanuit een BinaryReader.
        /// </summary>
        /// <param name="Bestand">BinaryReader</param>
        public override void Read(System.IO.BinaryReader Bestand)
        {
            int Versienummer = Bestand.ReadInt32();

            if (Versienummer < 1 || Versienummer > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van DhMethodeApplicatie");
            }

            if (Versienummer >= 1)
            {
                int Temp = Bestand.ReadInt32();
                mApplicatie = (DhApplicatieEnum)Temp;
				
				base.Read(Bestand);
	        }
        }

        /// <summary>
        /// [xmlwrite]
        /// Schrijft dit object naar XML.
        /// </summary>
        /// <param name="ParentNode">XML parent node</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, 1);
			base.XmlWrite(Node);

            int Temp = (int)mApplicatie;
            DhXml.XmlWriteAttribute(Node, "Applicatie", Temp);
        }

        /// <summary>
        /// [xmlread]
        /// Leest dit object vanuit XML.
        /// </summary>
        /// <param name="Node">XML node</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement XMLver = DhXml.XmlGetElement(Node);
            int Versienummer = DhXml.XmlReadVersion(XMLver, 1, mKlasseNaam);
            if (Versienummer >= 1)
            {
                base.XmlRead(XMLver.ChildNodes[0]);

                int Temp = DhXml.XmlReadInt(XMLver, "Applicatie", mKlasseNaam);
                mApplicatie = (DhApplicatieEnum)Temp;
            }
        }


        /// <summary>
        /// Geeft de parameters van de applicatie voor het opgegeven object terug.
        /// </summary>
        /// <param name="DbObject">Object waarvoor de parameters worden bepaald</param>
        /// <returns>Lijst met parameter variabelen</returns>
        public DhBasisVariabelen GeefParameters(DhDbObject DbObject)
        {
            // With no registered application there are no parameters and an empty list is
            // returned.
            DhApplicatie Appl = DhApplicatieRegistratie.GeefApplicatie(mApplicatie);
            if (Appl == null)
            {
                return new DhBasisVariabelen();
            }

            List<string> BepalendeEigenschappen = new List<string>();
            string EigenschapTref = Appl.TrefwoordBepalendeEigenschap;
            // The keyword of the application picks the property item whose value decides which
            // parameter set applies.
            DhItemEigenschap Eigenschap = DbObject.Items[EigenschapTref] as DhItemEigenschap;
            if (Eigenschap != null && Eigenschap.WaardeType == eItemWaardeType.DhString)
            {
                object Waarde = Eigenschap.Waarde;
                // With no value set, every string in the list ranges of the strictest range is
                // used, so the parameters of all possible choices are merged.
                if (Waarde == null)
                {
                    DhBereik StrengsteBereik = Eigenschap.StrengsteBereik;
                    if (StrengsteBereik != null)
                    {
                        for (int i = 0; i < StrengsteBereik.Count; i++)
                        {
                            DhBereikLijst BereikLijst = StrengsteBereik[i] as DhBereikLijst;

                            if (BereikLijst != null)
                            {
                                for (int j = 0; j < BereikLijst.Waarden.Count; j++)
                                {
                                    BepalendeEigenschappen.Add(BereikLijst.Waarden[j] as string);
                                }
                            }
                        }
                    }
                }
                else
                {
                    BepalendeEigenschappen.Add(Waarde as string);
                }
            }

            if (BepalendeEigenschappen.Count == 0)
            {
                // With no deciding value, the empty string is passed to ask for the default
                // parameter set.
                return Appl.GeefParameters("");
            }

            DhBasisVariabelen Variabelen = null;

            for (int i = 0; i < BepalendeEigenschappen.Count; i++)
            {
                if (Variabelen == null)
                {
                    // The first result becomes the list, and later results are appended to it, so
                    // parameters shared by several choices can appear more than once.
                    Variabelen = Appl.GeefParameters(BepalendeEigenschappen[i]);
                }
                else
                {
                    Variabelen.AddRange(Appl.GeefParameters(BepalendeEigenschappen[i]));
                }
            }

            return Variabelen;
        }

        public override void MergeVariabelen(DhMethode OudeMethode, DhDbObject DbObject, bool ItemContainersMag)
        {
            DhBasisVariabelen ParameterVariabelen = GeefParameters(DbObject);
            // Parameters are added to the variables before the base merge, so the merge with the
            // old method sees them.
            Variabelen.AddRange(ParameterVariabelen);

            base.MergeVariabelen(OudeMethode, DbObject, ItemContainersMag);
        }

        /// <summary>
        /// Evalueer de expressie tijdens een berekening.
        /// </summary>
        /// <returns>Resultaat</returns>
        protected override LorsaLin.DhResultaat VoerUit(DhDbObject DbObject, eRefWaardeIndicatie Indicatie
            , ref object Waarde, ref DhBasisVariabelen LaatsteWaarden, ref DhObject.DhAbsoluteReferentieLijst GebruikteReferenties
            , bool GebruikTestVars)
        {
            // This method does not compute anything itself; it returns a null value with a default
            // result.
            Waarde = null;
            return new LorsaLin.DhResultaat();
        }
        
        /// <summary>
        /// Haalt alle variabelen op behorend bij deze methode.
        /// </summary>
        /// <returns>Lijst met variabelen</returns>
        protected override DhBasisVariabelen GeefBestandsVariabelen()
        {
            return GeefParameters(DbObject);
        }

        #endregion
    }
}
