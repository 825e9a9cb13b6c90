using System;
using System.Globalization;
using LorsaLin;
using DhGeometrie;

namespace DhAlfaGeometrie
{
    /// <summary>
    /// Met deze klasse kunnen alfa files ingelezen worden voor use in het digihuis ontwerpen
    /// </summary>
    public class DhAlfaGeometrieContainer : DhBasisObject, IDhWaarde
    {
        /// <exclude/>
        /// <summary>
        /// BlockNaam
        /// </summary>
        private string mBlockNaam;

        /// <exclude/>
        /// <summary>
        /// Transformatie
        /// </summary>
        private DhGeTransformatie mTrans;

        /// <summary>
        /// Initialisatie BlockNaam op lege string
        /// Initialisatie Transformatie op lege Transformatie
        /// </summary>
        public DhAlfaGeometrieContainer()
        {
            // An empty name means no block is loaded; Read also resets to empty when the native
            // read fails.
            BlockNaam = "";
            Transformatie = new DhGeTransformatie();
        }

        /// <summary>
        /// Initialisatie van alle data
        /// </summary>
        /// <param name="Object"></param>
        public DhAlfaGeometrieContainer(DhAlfaGeometrieContainer Object)
            : base(Object)
        {
            // A loaded block is copied under a new name, so the copy has a native block of its own;
            // an empty name (no block loaded) stays empty.
            BlockNaam = string.IsNullOrEmpty(Object.BlockNaam) ? Object.BlockNaam : Object.BlockNaam + "_" + Guid.NewGuid().ToString("N");
            // The transformation is shared by reference, not duplicated; Transformeer replaces it
            // rather than mutating it, so sharing holds as long as nothing edits it in place.
            Transformatie = Object.Transformatie;
            DhAlfaParamAPI.KnockKnock();
            DhAlfaParamAPI.dhGeAlfaCopy(Object.BlockNaam, BlockNaam);
        }

        /// <summary>
        /// De bestandsnaam van de alfa file zonder pad en zonder de .dwg
        /// </summary>
        public string BlockNaam
        {
            get
            {
                return mBlockNaam;
            }
            set
            {
                mBlockNaam = value;
            }
        }

        /// <summary>
        /// De transformatie die op het alfa element is toegepast
        /// </summary>
        public DhGeTransformatie Transformatie
        {
            get
            {
                return mTrans;
            }
            set
            {
                mTrans = value;
            }
        }

        /// <summary>
        /// Kopiëren van de inhoud van dit DhAlfaGeometrieContainer
        /// </summary>
        /// <returns>Een dieptekopie van dit DhAlfaGeometrieContainer</returns>
        public override IDhBasisObject Copy()
        {
            return new DhAlfaGeometrieContainer(this);
        }

        /// <summary>
        /// Wegschrijven als atm file
        /// </summary>
        /// <param name="VolledigeBestandsNaam"></param>
        public void Write(string VolledigeBestandsNaam)
        {
            DhAlfaParamAPI.KnockKnock();
            DhAlfaParamAPI.dhGeAlfaWrite(VolledigeBestandsNaam);
        }

        /// <summary>
        /// Lees Alfa file in
        /// </summary>
        /// <param name="VolledigeBestandsNaam">Volledig bestandspad naar de alfa file</param>
        public void Read(string VolledigeBestandsNaam)
        {
            DhAlfaParamAPI.KnockKnock();
            // The native read signals success with 0; any other value leaves BlockNaam empty and
            // the transformation untouched.
            if (0 == DhAlfaParamAPI.dhGeAlfaRead(VolledigeBestandsNaam))
            {
                Transformatie = new DhGeTransformatie();
                // Only a backslash counts as a folder separator here, so a path with forward
                // slashes keeps its folders in the name.
                int intPos = VolledigeBestandsNaam.LastIndexOf("\\");
                if (intPos > -1)
                    BlockNaam = VolledigeBestandsNaam.Substring(intPos + 1); // begin bij pos + 1
                else
                    BlockNaam = VolledigeBestandsNaam;

                // Lowercased before the extension search so ".DWG" and ".ABT" are stripped too;
                // the stored name is always lowercase.
                BlockNaam = BlockNaam.ToLower();
                // ".dwg" is tried before ".abt"; for example "C:\\map\\Kast.DWG" gives "kast", and
                // a name with neither extension is kept whole.
                int j = BlockNaam.LastIndexOf(".dwg");
                if (j > -1)
                    BlockNaam = BlockNaam.Substring(0, j);
                else
                {
                    j = BlockNaam.LastIndexOf(".abt");
                    if (j > -1)
                        BlockNaam = BlockNaam.Substring(0, j);
                }
            }
            else
                BlockNaam = "";
        }
        // Verplichte interface members IDHWaarde
        #region IDhWaarde verplichte interface members
        /// <summary>
        /// Maakt string representatie van dit DhAlfaGeometrieContainer met locale CurrentCulture
        /// </summary>
        /// <returns>String</returns>
        public string WaardeToString()
        {
            // Both overloads ignore the culture and return the shared viewer text, so a container
            // never shows its own content as text.
            return DhWaarde.ViewerString;
        }

        /// <summary>
        /// Maakt string representatie van dit DhAlfaGeometrieContainer met een opgegeven locale
        /// </summary>
        /// <param name="Cultuur"></param>
        public string WaardeToString(CultureInfo Cultuur)
        {
            return DhWaarde.ViewerString;
        }

        /// <summary>
        /// Wijzigen DhAlfaGeometrieContainer via een string representatie met locale CurrentCulture
        /// </summary>
        /// <param name="WaardeType">geeft het type van de Waarde aan als een eItemWaardeType</param>
        /// <param name="Waarde">String representatie van het DhAlfaGeometrieContainer</param>
        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
        {
        }

        /// <summary>
        /// Wijzigen DhAlfaGeometrieContainer via een string representatie met een lokale
        /// </summary>
        /// <param name="WaardeType">geeft het type van de Waarde aan als een eItemWaardeType</param>
        /// <param name="Waarde">String representatie van het DhAlfaGeometrieContainer</param>
        /// <param name="Cultuur">De locale waarmee de string representatie van de waarde omgezet wordt naar een huidige DhAlfaGeometrieContainer</param>
        public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, CultureInfo Cultuur)
        {
        }

        /// <summary>
        /// Wat voor type is dit
        /// </summary>
        public eItemWaardeType WaardeToType()
        {
            return eItemWaardeType.DhAlfaGeometrie;
        }

        /// <summary>
        /// Maak een hardecopy van de waarde
        /// </summary>
        public IDhWaarde WaardeCopy()
        {
            return Copy() as DhAlfaGeometrieContainer;
        }

        /// <summary>
        /// Vergelijkt 2 DhAlfaGeometrieContainer
        /// </summary>
        /// <param name="Waarde">De DhAlfaGeometrieContainer met wie deze vergeleken wordt</param>
        /// <returns>true als de 2 DhAlfaGeometrieContainer gelijk zijn. false als de 2 DhAlfaGeometrieContainer niet gelijk zijn</returns>
        public bool WaardeEquals(IDhWaarde Waarde)
        {
            // Every comparison reports equal and the same sort position, whatever the other value
            // is.
            return true;
        }

        /// <summary>
        /// Vergelijk twee waardes
        /// </summary>
        /// <param name="Waarde">De waarde die met de huidige waarden wordt vergeleken</param>
        /// <returns>0 = het object dat wordt vergeleken heeft dezelfde sortering positie als dit object; min = het object is kleiner; plus = het object is groter</returns>
        public int WaardeCompare(IDhWaarde Waarde)
        {
            return 0;
        }

        /// <summary>
        /// Checkt een string representatie van dit DhAlfaGeometrieContainer voor het wijzigen met locale CurrentCulture
        /// </summary>
        /// <param name="WaardeType">geeft het type van de Waarde aan als een eItemWaardeType</param>
        /// <param name="Waarde">String representatie van de DhAlfaGeometrieContainer</param>
        /// <returns>DhResultaat met True als deze met succes is omgezet en alle validaties kloppen. Anders wordt een DhResultaat met False geretourneerd</returns>
        public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
        {
            DhResultaat _dhResultaat;
            _dhResultaat = new DhResultaat();

            _dhResultaat.Resultaat = false;
            // Text input is always rejected; the two WaardeFromString overloads above accept
            // nothing either.
            _dhResultaat.Melding = "Deze waarde kan niet op deze manier veranderd worden";

            return _dhResultaat;
        }

        /// <summary>
        /// Checkt of het Waarde object van het type DhAlfaGeometrieContainer is
        /// </summary>
        /// <param name="WaardeType">geeft het type van de Waarde aan als een eItemWaardeType</param>
        /// <param name="Waarde">Waarde die gecontroleerd wordt op het type</param>
        /// <returns>true als het Waarde object van het type DhAlfaGeometrieContainer is. false als het Waarde object niet van het type DhAlfaGeometrieContainer is</returns>
        public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
        {
            return (Waarde is DhAlfaGeometrieContainer);
        }

        #endregion
        /// <summary>
        /// Haal een boundingbox van de alfa file op
        /// </summary>
        /// <returns>De boundingbox</returns>
        public DhGeBoundingBox GeefBoundingBox(bool Maten, bool Teksten, bool Punten, DhGeSchaalSet SchaalSet)
        {
            DhAlfaParamAPI.KnockKnock();
            AcGePoint3d minpunt = new AcGePoint3d();
            AcGePoint3d maxpunt = new AcGePoint3d();
            // The status object is built but never checked, so a failing call still returns a box
            // made from the zero points set above.
            new DhAlfaErrorStatus(DhAlfaParamAPI.dhGeAlfaBoundingBox(BlockNaam, ref minpunt, ref maxpunt));
            return new DhGeBoundingBox(minpunt.AlsPunt(), maxpunt.AlsPunt());
        }

        /// <summary>
        /// Hernoem deze alfa en voer de transformatie mat uit
        /// </summary>
        /// <param name="oudenaam"></param>
        /// <param name="nieuwenaam"></param>
        /// <param name="mat"></param>
        public DhResultaat Hernoem(string oudenaam, string nieuwenaam, ref AcGeMatrix3d mat)
        {
            DhAlfaParamAPI.KnockKnock();
            DhAlfaErrorStatus err;

            // The matrix is passed by reference, so the plug-in can overwrite the caller's matrix.
            err = new DhAlfaErrorStatus(DhAlfaParamAPI.dhGeAlfaHernoem(oudenaam, nieuwenaam, ref mat));
            DhResultaat trivresult = new DhResultaat();
            trivresult.Resultaat = err.IsOk();
            trivresult.Melding = err.ToString();
            return trivresult;
        }

        /// <summary>
        /// Voert AlfaParamUI uit in onzichtbaar mode om zo van de huidige alfa een parametrische instantie te maken
        /// </summary>
        /// <param name="Parameters">De parameters</param>
        public DhResultaat Parametriseer(DhGeParameters Parameters, out DhAlfaGeometrieContainer Instantie)
        {
            DhAlfaParamAPI.KnockKnock();
            // Builds two space-separated lines for the plug-in, e.g. block "kast" with B=600 and
            // H=900 gives "*kast B H" and "*U 600 900".
            string parameterLine = "*";
            parameterLine += BlockNaam;
            parameterLine += " ";
            string waardeLine = "";

            string paramprefix = "*U ";
            waardeLine += paramprefix;

            for (int i = 0; i < Parameters.Count; i++)
            {
                parameterLine += Parameters[i].Naam;
                // Values use ToString with the current culture, so a decimal value may be written
                // with a comma.
                waardeLine += Parameters[i].Waarde.ToString();
                if (i < Parameters.Count - 1)
                {
                    parameterLine += " ";
                    waardeLine += " ";
                }
            }
            DhAlfaErrorStatus err;
            err = new DhAlfaErrorStatus(DhAlfaParamAPI.dhGeAlfaParametriseer(parameterLine, waardeLine));
            DhResultaat trivresult = new DhResultaat();
            trivresult.Resultaat = err.IsOk();
            trivresult.Melding = err.ToString();

            // The instance is created and named even when the call failed; check the returned
            // result before using it.
            Instantie = new DhAlfaGeometrieContainer();
            // The anonymous block name read back is reused here; the paramprefix variable no
            // longer holds the prefix.
            paramprefix = DhAlfaParamAPI.AlfaGeefAnoniniemParamBlock();
            Instantie.BlockNaam = paramprefix;
            return trivresult;
        }

        /// <summary>
        /// Transformeert dit element
        /// </summary>
        /// <param name="Trans"></param>
        public void Transformeer(DhGeTransformatie Trans)
        {

            // The new transformation is applied after the existing one, since Trans is on the left
            // of the product.
            DhGeTransformatie r = (Trans * Transformatie);
            Transformatie = r;
        }

        /// <summary>
        /// Fuseer Bron met Dit
        /// </summary>
        /// <param name="Bron"></param>
        public void StelSamen(SnedeType Type, DhAlfaGeometrieContainer Bron, SnedeType BronType)
        {
            DhAlfaParamAPI.KnockKnock();
            AcGeMatrix3d mat = new AcGeMatrix3d(Bron.Transformatie);
            // The source's transformation goes to the plug-in as a matrix and is then reset to
            // identity, because the merge has already built it into the target block.
            DhAlfaErrorStatus err = new DhAlfaErrorStatus(DhAlfaParamAPI.dhGeAlfaStelSamen(BlockNaam, Bron.BlockNaam, ref mat));
            if (!err.IsOk())
                throw new InvalidOperationException(err.ToString());
            Bron.Transformatie = new DhGeTransformatie();
        }
    }
}
