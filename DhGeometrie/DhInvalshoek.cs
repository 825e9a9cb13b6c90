using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using LorsaLin;

namespace DhGeometrie
{
    /// <summary>
    /// Klasse voor randafschuining info
    /// </summary>
    [System.Runtime.InteropServices.Guid("32EEA96A-E667-4682-8A0A-86180D6B0B46")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhGeRandAfschuiningInfo : DhGeObject
    {
        /// <summary>
        /// RandAfschuiningType
        /// </summary>
        RandAfschuiningInfoType mRandAfschuiningType;
        /// <summary>
        /// Volgens breedte (true) of hoogte (false)
        /// </summary>
        bool mOffsetInBreedte;
        /// <summary>
        /// Offset (in breedte of in hoogte)
        /// </summary>
        double mOffset;

        /// <summary>
        /// Default contructor, een normale rand
        /// </summary>
        public DhGeRandAfschuiningInfo()
        {
            //Defaultwaarden invullen
            mRandAfschuiningType = RandAfschuiningInfoType.Loodrecht;
            // The default Loodrecht edge has zero offset, measured along the width.
            mOffsetInBreedte = true;
            mOffset = 0;
        }
        /// <summary>
        /// Copierend contructor
        /// </summary>
        /// <param name="Object">Het te kopieren object</param>
        public DhGeRandAfschuiningInfo(DhGeRandAfschuiningInfo Object)
            : base(Object)
        {
            //Kopieren
            mRandAfschuiningType = Object.mRandAfschuiningType;
            mOffsetInBreedte = Object.mOffsetInBreedte;
            mOffset = Object.mOffset;
        }
        /// <summary>
        /// Defaultwaarden bij een bepaald type invullen
        /// </summary>
        /// <param name="_Type">Randafschuiningtype</param>
        public DhGeRandAfschuiningInfo(RandAfschuiningInfoType _Type)
        {
            //Waarden invullen
            mRandAfschuiningType = _Type;
            mOffsetInBreedte = true;
            mOffset = 0;
        }
        
        /// <summary>
        /// Omschrijving van dit geometrische object
        /// </summary>
        public override String TypeNaam
        {
            get
            {
                //Geef de omschrijving
                return "Rand afschuining info";
            }
        }
        /// <summary>
        /// Geef het type van de randafschuining
        /// </summary>
        public RandAfschuiningInfoType RandAfschuiningType
        {
            get
            {
                //Geef het type
                return mRandAfschuiningType;
            }
            set
            {
                //Zet het type
                mRandAfschuiningType = value;
            }
        }
        /// <summary>
        /// Geef de waarde van de offset
        /// </summary>
        public double Offset
        {
            get
            {
                //Geef de waarde
                return mOffset;
            }
            set
            {
                //Zet de waarde
                mOffset = value;
            }
        }
        /// <summary>
        /// Eigenschap of de offset in breedterichting gemeten wordt.
        /// False betekend in hoogterichting.
        /// </summary>
        public bool OffsetInBreedte
        {
            get
            {
                //Geef de waarde
                return mOffsetInBreedte;
            }
            set
            {
                //Zet de waarde
                mOffsetInBreedte = value;
            }
        }
        /// <summary>
        /// Kijkt na ofdit RandinfoObject gelijk is met het doorgegeven.
        /// </summary>
        /// <param name="RI">RandinfoObject waarmee vergeleken wordt</param>
        ///<returns>True indien gelijk, false in andere gevallen</returns>
        public override bool Equals(object RI)
        {
            //Bepalen of de types gelijk zijn
            if (!(RI is DhGeRandAfschuiningInfo))
            {
                // de types zijn niet gelijk, geef dat terug
                return false;
            }
            //Types zijn gelijk dus cast doen naar een RandAfschuiningInfoObject
            DhGeRandAfschuiningInfo RAI = (DhGeRandAfschuiningInfo)RI;

            // bepalen of de types afschuining gelijk zijn
            if (this.mRandAfschuiningType != RAI.mRandAfschuiningType)
            {
                // de types zijn niet gelijk, geef dat terug
                return false;
            }
            // bepalen of de offset in breedte gelijk zijn
            if (this.mOffsetInBreedte != RAI.mOffsetInBreedte)
            {
                // de offset in breedte zijn niet gelijk, geef dat terug
                return false;
            }
            // bepalen of de offset gelijk zijn
            if (this.mOffset != RAI.mOffset)
            {
                // de offset zijn niet gelijk, geef dat terug
                return false;
            }
            //Alles is gelijk, dus dat teruggeven
            return true;
        }
        /// <summary>
        /// Hashcode voor dit object
        /// </summary>
        public override int GetHashCode()
        {
            //De functie van die ouder aanroepen
            return base.GetHashCode();
        }
        /// <summary>
        /// Vergelijk dit object geometrisch met een ander object en meld de verschillen
        /// </summary>
        /// <param name="GeometrieObject">Het object waarmee vergeleken wordt</param>
        /// <param name="Verschillen">De gevonden verschillen</param>
        public override bool GeometrieEquals(DhGeObject GeometrieObject,DhResultaten Verschillen)
        {
            //Kijken of de objecttypes overeen komen
            if (!(GeometrieObject is DhGeRandAfschuiningInfo))
            {
                //De objecttypes zijn verschillend
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this),Verschillen);
            }
            else
            {
                //Zelfde type dus cast naar juiste type
                DhGeRandAfschuiningInfo TE = GeometrieObject as DhGeRandAfschuiningInfo;
                // bepalen of de types afschuining gelijk zijn
                if (this.mRandAfschuiningType != TE.mRandAfschuiningType)
                {
                    // de types zijn niet gelijk, geef dat terug
                    if (!DoVerschilGevondenFunctie(new DhResultaat("Rand afschuining type", this),Verschillen)) return false;
                }
                // bepalen of de offset in breedte gelijk zijn
                if (this.mOffsetInBreedte != TE.mOffsetInBreedte)
                {
                    // de offset in breedte zijn niet gelijk, geef dat terug
                    if (!DoVerschilGevondenFunctie(new DhResultaat("Offset in breedte", this),Verschillen)) return false;
                }
                // bepalen of de offset gelijk zijn
                if (Math.Abs(this.mOffset-TE.mOffset)>DhGeRichting.HoekTolerantie)
                {
                    // de offset zijn niet gelijk, geef dat terug
                    if (!DoVerschilGevondenFunctie(new DhResultaat("Offset", this),Verschillen)) return false;
                }
                //Alle waarden zijn vergeleken, geef dat terug
                return true;
            }
        }
        /// <summary>
        /// Maak een kopie van dit RandafschuiningInfoObject waarvan alle waarden gelijk zijn
        /// </summary>
        public override object Copy()
        {
            return new DhGeRandAfschuiningInfo(this);
        }
        /// <summary>
        /// Functie gebruikt om de randafschuining info naar een bestand te schrijven
        /// </summary>
        /// <param name="Bestand">Bestand waarnaar geschreven moet worden</param>
        public override void Write(BinaryWriter Bestand)
        {
            //Het Versienummer van deze file
            Int32 Versienummer = 1;
            // The version comes first, then the type as Int32, the flag as one byte and the offset
            // as a double; Read expects exactly this order.
            Bestand.Write(Versienummer);
            //Wegschrijven van het type
            Bestand.Write((Int32)mRandAfschuiningType);
            //Wegschrijven de boolean
            Bestand.Write(mOffsetInBreedte);
            //Wegschrijven van de offset
            Bestand.Write(mOffset);
        }
        /// <summary>
        /// Functie gebruikt om de randafschuining info van een bestand te lezen
        /// </summary>
        /// <param name="Bestand">Bestand waarvan gelezen moet worden</param>
        public override void Read(BinaryReader Bestand)
        {
            //Versienummer lezen
            const Int32 MijnVersienummer = 1;
            Int32 Versienummer = Bestand.ReadInt32();
            //Kijken of het versienummer overeen komt
            if (Versienummer < 1 || Versienummer > MijnVersienummer)
            {
                // Versions below 1 or above the highest known one stop the read before any field
                // is read.
                throw new DhException("Versienummer bij lezen van DhGeRandAfschuiningInfo onjuist");
            }
            //Kijken of het versienummer overeen komt
            if (Versienummer >= 1)
            {
                // Lezen van het type
                int ilTemp;
                // Any integer is cast to the enum without a check, so an unknown value is kept as
                // it is read.
                ilTemp = Bestand.ReadInt32();
                //Type overnemen
                this.mRandAfschuiningType = (RandAfschuiningInfoType)ilTemp;
                // lezen de boolean
                this.mOffsetInBreedte = Bestand.ReadBoolean();
                // lezen van de offset
                this.mOffset = Bestand.ReadDouble();
            }
        }
        /// <summary>
        /// Dump functie voor dit object
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeRandAfschuiningInfo");
            //Alle gegevens wegschrijven
            Console.Write("Rand afschuining type: ");
            Console.WriteLine(mRandAfschuiningType);
            Console.Write("Offset in breedte: ");
            Console.WriteLine(mOffsetInBreedte);
            Console.Write("Offset: ");
            Console.WriteLine(mOffset);
            //Door naar voorouder
            base.Dump();
        }
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder Builder = new StringBuilder();
                Builder.Append(mRandAfschuiningType);
                Builder.Append(" offset ");
                Builder.Append(mOffset);
                // A false flag means the offset is measured in the height direction.
                if (mOffsetInBreedte) Builder.Append(" in breedte"); else Builder.Append(" in hoogte");
                return Builder.ToString();
            }
        }
    }
    /// <summary>
    /// Klasse voor hellingsinfo
    /// </summary>
    [System.Runtime.InteropServices.Guid("E655FD93-CB71-47EF-9A3C-44CC4480ABB4")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhGeHellingInfo : DhGeObject
    {
        /// <summary>
        /// Helling per segment
        /// </summary>
        bool mHellingPerSegment;
        /// <summary>
        /// Hellingwaarde
        /// </summary>
        double mHellingWaarde;
        /// <summary>
        /// HellingType
        /// </summary>
        HellingInfoType mHellingType;

        /// <summary>
        /// Default contructor
        /// </summary>
        public DhGeHellingInfo()
        {
            //Defaultwaarden invullen
            mHellingPerSegment = false;
            mHellingWaarde = 0;
            mHellingType = HellingInfoType.WaardeIsHoek;
        }
        /// <summary>
        /// Copierend contructor
        /// </summary>
        /// <param name="Object">De te kopieren helling</param>
        public DhGeHellingInfo(DhGeHellingInfo Object)
            : base(Object)
        {
            //Kopieren
            mHellingPerSegment = Object.mHellingPerSegment;
            mHellingWaarde = Object.mHellingWaarde;
            mHellingType = Object.mHellingType;
        }
        /// <summary>
        /// Defaultwaarden bij een bepaalde hoek invullen
        /// </summary>
        /// <param name="Hoek">De hoek van de helling in graden</param>
        public DhGeHellingInfo(double Hoek)
        {
            //Waarden invullen
            mHellingPerSegment = false;
            // The value is stored as an angle, in degrees.
            mHellingWaarde = Hoek;
            mHellingType = HellingInfoType.WaardeIsHoek;
        }
        /// <summary>
        /// Defaultwaarden bij een bepaald type invullen
        /// </summary>
        /// <param name="_Type">Helling type</param>
        public DhGeHellingInfo(HellingInfoType _Type)
        {
            //Waarden invullen
            mHellingPerSegment = false;
            mHellingWaarde = 0;
            mHellingType = _Type;
        }

        /// <summary>
        /// Omschrijving van dit geometrische object
        /// </summary>
        public override String TypeNaam
        {
            get
            {
                //Geef de omschrijving
                return "Helling info";
            }
        }
        /// <summary>
        /// Geef het type van de opgegeven helling
        /// </summary>
        public HellingInfoType HellingType
        {
            get
            {
                //Geef de helling
                return mHellingType;
            }
            set
            {
                //Zet de helling
                mHellingType = value;
            }
        }
        /// <summary>
        /// Geef de opgegeven waarde van een helling, dit kan bv een hoek zijn of anders een hoogte
        /// </summary>
        public double HellingWaarde
        {
            get
            {
                //Geef de waarde van een helling
                return mHellingWaarde;
            }
            set
            {
                //Zet de waarde van een helling
                mHellingWaarde = value;
            }
        }
        /// <summary>
        /// Geeft weer of er een hellingsframe per segment afgebeeld moet worden (true)
        /// of dat er alleen een hellingsframe van het eerste naar het laatste hoekpunt
        /// moet worden afgebeeld (false)
        /// </summary>
        public bool HellingPerSegment
        {
            get
            {
                //Geef de waarde of er een hellingspolylijn per segment getekend moet worden
                return mHellingPerSegment;
            }
            set
            {
                //Zet de waarde of er een hellingspolylijn per segment getekend moet worden
                mHellingPerSegment = value;
            }
        }
        /// <summary>
        /// Kijkt na ofdit HellingInfoObject gelijk is met het doorgegeven.
        /// </summary>
        /// <param name="HI">HellingInfoObject waarmee vergeleken wordt</param>
        ///<returns>True indien gelijk, false in andere gevallen</returns>
        public override bool Equals(object HI)
        {
            //Bepalen of de types gelijk zijn
            if (!(HI is DhGeHellingInfo))
            {
                // de types zijn niet gelijk, geef dat terug
                return false;
            }
            //Types zijn gelijk dus cast doen naar een HellingInfoObject
            DhGeHellingInfo Hellinginfo1 = (DhGeHellingInfo)HI;

            // bepalen of de types helling gelijk zijn
            if (this.mHellingType != Hellinginfo1.mHellingType)
            {
                // de types zijn niet gelijk, geef dat terug
                return false;
            }
            // bepalen of de PerSegment boolean gelijk zijn
            if (this.mHellingPerSegment != Hellinginfo1.mHellingPerSegment)
            {
                // de types zijn niet gelijk, geef dat terug
                return false;
            }
            // bepalen of de hellingswaarde gelijk zijn, op voorwaarde dat het type
            // niet variabel hoogte is.
            if (this.mHellingType != HellingInfoType.HoogteIsVariabel)
                if (this.mHellingWaarde != Hellinginfo1.mHellingWaarde)
                {
                    // de hellingswaarden zijn niet gelijk, geef dat terug
                    return false;
                }
            //Alles is gelijk, dus dat teruggeven
            return true;
        }
        /// <summary>
        /// Hashcode voor dit object
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Vergelijk dit object geometrisch met een ander object en meld de verschillen
        /// </summary>
        /// <param name="GeometrieObject">Het object waarmee vergeleken wordt</param>
        /// <param name="Verschillen">De gevonden verschillen</param>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            //Kijken of de objecttypes overeen komen
            if (!(GeometrieObject is DhGeHellingInfo))
            {
                //De objecttypes zijn verschillend
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }
            else
            {
                //Zelfde type dus cast naar juiste type
                DhGeHellingInfo TE = GeometrieObject as DhGeHellingInfo;
                // bepalen of de types helling gelijk zijn
                if (this.mHellingType != TE.mHellingType)
                {
                    // de types zijn niet gelijk, geef dat terug
                    if (!DoVerschilGevondenFunctie(new DhResultaat("helling type", this), Verschillen)) return false;
                }
                // bepalen of de PerSegment boolean gelijk zijn
                if (this.mHellingPerSegment != TE.mHellingPerSegment)
                {
                    // de types zijn niet gelijk, geef dat terug
                    if (!DoVerschilGevondenFunctie(new DhResultaat("helling per segment", this), Verschillen)) return false;
                }
                // bepalen of de hellingswaarde gelijk zijn, op voorwaarde dat het type
                // niet variabel hoogte is.
                if (this.mHellingType != HellingInfoType.HoogteIsVariabel)
                    if (Math.Abs(this.mHellingWaarde - TE.mHellingWaarde) > DhGeRichting.HoekTolerantie)
                    {
                        // de hellingswaarden zijn niet gelijk, geef dat terug
                        if (!DoVerschilGevondenFunctie(new DhResultaat("Helling waarde", this), Verschillen)) return false;
                    }
                //Alle waarden zijn vergeleken, geef dat terug
                return true;
            }
        }
        /// <summary>
        /// Maak een kopie van dit HellingsInfoObject waarvan alle waarden gelijk zijn
        /// </summary>
        public override object Copy()
        {
            return new DhGeHellingInfo(this);
        }
        /// <summary>
        /// Functie gebruikt om de Hellingsinfo naar een bestand te schrijven
        /// </summary>
        /// <param name="Bestand">Bestand waarnaar geschreven moet worden</param>
        public override void Write(BinaryWriter Bestand)
        {
            Int32 Versienummer = 1;
            Bestand.Write(Versienummer);
            //Hellingstype wegschrijven
            Bestand.Write((Int32)mHellingType);
            //wegschrijven per segment boolean
            Bestand.Write(mHellingPerSegment);
            //Wegschrijven van de hellingswaarde
            Bestand.Write(mHellingWaarde);
        }
        /// <summary>
        /// Functie gebruikt om de Hellingsinfo van een bestand te lezen
        /// </summary>
        /// <param name="Bestand">Bestand waarvan gelezen moet worden</param>
        public override void Read(BinaryReader Bestand)
        {
            //Versienummer lezen
            const Int32 MijnVersienummer = 1;
            Int32 Versienummer = Bestand.ReadInt32();
            if (Versienummer < 1 || Versienummer > MijnVersienummer)
            {
                // Versions below 1 or above the highest known one stop the read before any field
                // is read.
                throw new DhException("Versienummer bij lezen van DhGeHellingInfo onjuist");
            }
            //Kijken of het versienummer overeen komt
            if (Versienummer >= 1)
            {
                //Hellingstype lezen
                Int32 Ti32;
                // The type is read before the flag and the value, in the same order Write writes
                // them.
                Ti32 = Bestand.ReadInt32();
                mHellingType = (HellingInfoType)Ti32;
                //Per segment boolean lezen
                mHellingPerSegment = Bestand.ReadBoolean();
                //Hellingswaarde lezen
                mHellingWaarde = Bestand.ReadDouble();
            }
        }
        /// <summary>
        /// Dump functie voor dit object
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeHellingInfo");
            //Alle gegevens wegschrijven
            Console.Write("Helling type: ");
            Console.WriteLine(mHellingType);
            Console.Write("Helling per segment: ");
            Console.WriteLine(mHellingPerSegment);
            Console.Write("Helling waarde: ");
            Console.WriteLine(mHellingWaarde);
            //Door naar voorouder
            base.Dump();
        }
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder Builder = new StringBuilder();
                if (mHellingPerSegment) Builder.Append("helling per segment "); else Builder.Append("één helling ");
                // Values outside the three listed types add no type text, leaving only the segment
                // part.
                switch (mHellingType)
                {
                    case HellingInfoType.HoogteIsVariabel:
                        Builder.Append("hoogte variabel");
                        break;
                    case HellingInfoType.WaardeIsHoek:
                        Builder.Append("hoek ");
                        Builder.Append(mHellingWaarde);
                        break;
                    case HellingInfoType.WaardeIsHoogte:
                        Builder.Append("hoogte ");
                        Builder.Append(mHellingWaarde);
                        break;
                }
                return Builder.ToString();
            }
        }
    }
    /// <summary>
    /// Klasse voor repetitieinfo
    /// </summary>
    [System.Runtime.InteropServices.Guid("62DD69F0-D5D9-43AE-ABD6-B59A0D5B183E")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhGeRepetitieInfo : DhGeObject, IDhGeometrie.IDhGeRepetitieInfo
    {
        /// <summary>
        /// Verplaatsing van 1 naar 2
        /// </summary>
        DhGeRichting mVerplaatsing1;
        /// <summary>
        /// Verplaatsing van 2 naar 1
        /// </summary>
        DhGeRichting mVerplaatsing2;
        /// <summary>
        /// Gegeven ook de positie relatief tot het laatste deelfiguur
        /// </summary>
        bool mPositieRelatief;
        /// <summary>
        /// Geeft aan of er moet worden gecorrigeerd tegen de rand van het bouwveld
        /// </summary>
        bool mCorrigerenTegenRand;

        /// <summary>
        /// Default contructor
        /// </summary>
        public DhGeRepetitieInfo()
        {
            //Defaultwaarden invullen
            mVerplaatsing1 = new DhGeRichting();
            mVerplaatsing2 = new DhGeRichting();
            // Relative positioning is on by default, and edge correction is off.
            mPositieRelatief = true;
            mCorrigerenTegenRand = false;
        }
        /// <summary>
        /// Copierend contructor
        /// </summary>
        /// <param name="Object">De te kopieren repetitieinfo</param>
        public DhGeRepetitieInfo(DhGeRepetitieInfo Object)
            : base(Object)
        {
            //Kopieren
            mVerplaatsing1 = Object.mVerplaatsing1.Copy() as DhGeRichting;
            // Both offsets are copied through Copy, so the new object shares no DhGeRichting
            // instances with the source.
            mVerplaatsing2 = Object.mVerplaatsing2.Copy() as DhGeRichting;
            mPositieRelatief = Object.mPositieRelatief;
            mCorrigerenTegenRand = Object.mCorrigerenTegenRand;
        }
        /// <summary>
        /// Defaultwaarden bij een bepaalde afstand invullen
        /// </summary>
        /// <param name="Afstand">De afstand van de verplaatsing richting x-as</param>
        /// <param name="_CorrigerenTegenRand">Geeft aan of er moet worden gecorrigeerd tegen de rand van het bouwveld</param>
        public DhGeRepetitieInfo(double Afstand, bool _CorrigerenTegenRand)
        {
            //Waarden invullen
            mVerplaatsing1 = Afstand * DhGeRichting.XAs();
            // A single distance only sets the first offset along the x axis; the second offset is
            // an empty direction. For example, Afstand 2.5 gives 2.5 times the x axis for
            // Verplaatsing1.
            mVerplaatsing2 = new DhGeRichting();
            mPositieRelatief = true;
            mCorrigerenTegenRand = _CorrigerenTegenRand;
        }
        /// <summary>
        /// Defaultwaarden bij twee verplaatsingsrichtingen 
        /// </summary>
        /// <param name="_Verplaatsing1">De verplaatsing tussen 1 naar 2</param>
        /// <param name="_Verplaatsing2">De verplaatsing tussen 2 naar 1</param>
        /// <param name="_PositieRelatief">Geeft de positie relatief of absoluut</param>
        /// <param name="_CorrigerenTegenRand">Geeft aan of er moet worden gecorrigeerd tegen de rand van het bouwveld</param>
        public DhGeRepetitieInfo(DhGeRichting _Verplaatsing1, DhGeRichting _Verplaatsing2,
            bool _PositieRelatief, bool _CorrigerenTegenRand)
        {
            //Waarden invullen
            mVerplaatsing1 = _Verplaatsing1;
            // The given directions are stored as they are, not copied, so the caller and this
            // object share them.
            mVerplaatsing2 = _Verplaatsing2;
            mPositieRelatief = _PositieRelatief;
            mCorrigerenTegenRand = _CorrigerenTegenRand;
        }

        /// <summary>
        /// Omschrijving van dit geometrische object
        /// </summary>
        public override String TypeNaam
        {
            get
            {
                //Geef de omschrijving
                return "Repetitie info";
            }
        }
        /// <summary>
        /// Geeft de opgegeven verplaatsing van 1 naar 2
        /// </summary>
        public DhGeRichting Verplaatsing1
        {
            get
            {
                //Geef de verplaatsing
                return mVerplaatsing1;
            }
            set
            {
                //Zet de verplaatsing
                mVerplaatsing1 = value;
            }
        }
        /// <summary>
        /// Geeft de opgegeven verplaatsing van 2 naar 1
        /// </summary>
        public DhGeRichting Verplaatsing2
        {
            get
            {
                //Geef de verplaatsing
                return mVerplaatsing2;
            }
            set
            {
                //Zet de verplaatsing
                mVerplaatsing2 = value;
            }
        }
        /// <summary>
        /// Geeft aan of bij een repetitieinfo ook de positie relatief gegeven wordt
        /// In dat geval moet rekening worden gehouden met de positie var het laatste gepackte object in 
        /// het model
        /// </summary>
        public bool PositieRelatief
        {
            get
            {
                //Geef de waarde of positie relatief gegeven wordt
                return mPositieRelatief;
            }
            set
            {
                //Zet de waarde of positie relatief gegeven wordt
                mPositieRelatief = value;
            }
        }
        /// <summary>
        /// Geeft aan of moet worden gecorrigeerd tegen de rand van het bouwveld
        /// </summary>
        public bool CorrigerenTegenRand
        {
            get
            {
                //Geef aan of moet worden gecorrigeerd tegen de rand van het bouwveld
                return mCorrigerenTegenRand;
            }
            set
            {
                //Zet aan of moet worden gecorrigeerd tegen de rand van het bouwveld
                mCorrigerenTegenRand = value;
            }
        }
        /// <summary>
        /// Kijkt af het RepetitieInfoObject gelijk is met het doorgegeven.
        /// </summary>
        /// <param name="RI">RepetitieInfoObject waarmee vergeleken wordt</param>
        ///<returns>True als het gelijk is, false in andere gevallen</returns>
        public override bool Equals(object RI)
        {
            //Bepalen of de types gelijk zijn
            if (!(RI is DhGeRepetitieInfo))
            {
                // de types zijn niet gelijk, geef dat terug
                return false;
            }
            //Types zijn gelijk dus cast doen naar een RepetitieInfoObject
            DhGeRepetitieInfo RI1 = (DhGeRepetitieInfo)RI;

            // bepalen of de verplaatsingsrichting 1 naar 2 gelijk zijn
            if (!this.mVerplaatsing1.Equals(RI1.mVerplaatsing1))
            {
                // de verplaatsingsrichtingen
                // zijn niet gelijk, geef dat terug
                return false;
            }
            // bepalen of de verplaatsingsrichting 2 naar 1 gelijk zijn
            if (!this.mVerplaatsing2.Equals(RI1.mVerplaatsing2))
            {
                // de verplaatsingsrichtingen
                // zijn niet gelijk, geef dat terug
                return false;
            }
            // bepalen of de posities gelijk zijn
            if (this.mPositieRelatief != RI1.mPositieRelatief)
            {
                // de posities
                // zijn niet gelijk, geef dat terug
                return false;
            }
            // bepalen of het corrigeren tegen de rand gelijk zijn
            if (this.mCorrigerenTegenRand != RI1.mCorrigerenTegenRand)
            {
                // het corrigeren tegen de rand
                // is niet gelijk, geef dat terug
                return false;
            }
            //Alles is gelijk, dus dat teruggeven
            return true;
        }
        /// <summary>
        /// Hashcode voor dit object
        /// </summary>
        public override int GetHashCode()
        {
            //De functie van die ouder aanroepen
            return base.GetHashCode();
        }
        /// <summary>
        /// Vergelijk dit object geometrisch met een ander object en meld de verschillen
        /// </summary>
        /// <param name="GeometrieObject">Het object waarmee vergeleken wordt</param>
        /// <param name="Verschillen">De gevonden verschillen</param>
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            //Kijken of de objecttypes overeen komen
            if (!(GeometrieObject is DhGeRepetitieInfo))
            {
                //De objecttypes zijn verschillend
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }
            else
            {
                //Zelfde type dus cast naar juiste type
                DhGeRepetitieInfo TE = GeometrieObject as DhGeRepetitieInfo;
                // bepalen of de verplaatsingsrichting 1 naar 2 gelijk zijn
                if (!this.mVerplaatsing1.GeometrieEquals(TE.mVerplaatsing1, Verschillen))
                {
                    // de verplaatsingsrichtingen
                    // zijn niet gelijk, geef dat terug
                    if (!DoVerschilGevondenFunctie(new DhResultaat("Verplaatsing 1", this),Verschillen)) return false;
                }
                // bepalen of de verplaatsingsrichting 2 naar 1 gelijk zijn
                if (!this.mVerplaatsing2.GeometrieEquals(TE.mVerplaatsing2, Verschillen))
                {
                    // de verplaatsingsrichtingen
                    // zijn niet gelijk, geef dat terug
                    if (!DoVerschilGevondenFunctie(new DhResultaat("Verplaatsing 2", this),Verschillen))return false;
                }
                // bepalen of de posities gelijk zijn
                if (this.mPositieRelatief != TE.mPositieRelatief)
                {
                    // de posities
                    // zijn niet gelijk, geef dat terug
                    if (!DoVerschilGevondenFunctie(new DhResultaat("Positie relatief", this),Verschillen)) return false;
                }
                // bepalen of het corrigeren tegen de rand gelijk zijn
                if (this.mCorrigerenTegenRand != TE.mCorrigerenTegenRand)
                {
                    // het corrigeren tegen de rand
                    // is niet gelijk, geef dat terug
                    if (!DoVerschilGevondenFunctie(new DhResultaat("Corrigeren tegen rand", this),Verschillen)) return false;
                }
                //Alle waarden zijn vergeleken, geef dat terug
                return true;
            }
        }
        /// <summary>
        /// Maak een kopie van dit RepetitieInfoObject waarvan alle waarden gelijk zijn
        /// </summary>
        public override object Copy()
        {
            return new DhGeRepetitieInfo(this);
        }
        /// <summary>
        /// Functie gebruikt om de Repetitieinfo naar een bestand te schrijven
        /// </summary>
        /// <param name="Bestand">Bestand waarnaar geschreven moet worden</param>
        public override void Write(BinaryWriter Bestand)
        {
            //Het Versienummer van deze file
            Int32 Versienummer = 1;
            Bestand.Write(Versienummer);
            //Wegschrijven van de verplaatsingsrichting 1
            mVerplaatsing1.Write(Bestand);
            //Wegschrijven van de verplaatsingsrichting 2
            mVerplaatsing2.Write(Bestand);
            //Wegschrijven van de boolean voor de posities
            Bestand.Write(mPositieRelatief);
            //Wegschrijven van de boolean voor het corrigeren tegen de rand
            Bestand.Write(mCorrigerenTegenRand);
        }
        /// <summary>
        /// Functie gebruikt om de Repetitieinfo van een bestand te lezen
        /// </summary>
        /// <param name="Bestand">Bestand waarvan gelezen moet worden</param>
        public override void Read(BinaryReader Bestand)
        {
            //Versienummer lezen
            const Int32 MijnVersienummer = 1;
            Int32 Versienummer = Bestand.ReadInt32();
            if (Versienummer < 1 || Versienummer > MijnVersienummer)
            {
                // Versions below 1 or above the highest known one stop the read before any offset
                // or flag is read.
                throw new DhException("Versienummer bij lezen van DhGeRepetitieInfo onjuist");
            }
            //Kijken of het versienummer overeen komt
            if (Versienummer >= 1)
            {
                //Lezen van de verplaatsingsrichting 1
                mVerplaatsing1.Read(Bestand);
                //Lezen van de verplaatsingsrichting 2
                mVerplaatsing2.Read(Bestand);
                //Boolean voor de positie lezen
                mPositieRelatief = Bestand.ReadBoolean();
                //Boolean voor het corrigeren tegen de rand
                mCorrigerenTegenRand = Bestand.ReadBoolean();
            }
        }
        /// <summary>
        /// Dump functie voor dit object
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeRepetitieInfo");
            //Alle gegevens wegschrijven
            Console.Write("Verplaatsing1: ");
            mVerplaatsing1.Dump();
            Console.Write("Verplaatsing2: ");
            mVerplaatsing2.Dump();
            Console.Write("Positie relatief: ");
            Console.WriteLine(mPositieRelatief);
            Console.Write("Corrigeren tegen rand: ");
            Console.WriteLine(mCorrigerenTegenRand);
            //Door naar voorouder
            base.Dump();
        }
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder Builder = new StringBuilder();
                Builder.Append("Verplaatsing1: ");
                // The offsets are put on separate lines, and the two flags together on the last
                // line.
                Builder.AppendLine(mVerplaatsing1.BoomViewerInfo);
                Builder.Append("Verplaatsing2: ");
                Builder.AppendLine(mVerplaatsing2.BoomViewerInfo);
                if (mPositieRelatief) Builder.Append("Positie relatief");
                else Builder.Append("Positie absoluut");
                if (mCorrigerenTegenRand) Builder.Append(", corrigeren tegen rand");
                else Builder.Append(", niet corrigeren tegen rand");
                return Builder.ToString();
            }
        }
    }

    /// <summary>
    /// Stack om modelplaatsingen in op te slaan
    /// </summary>
    [System.Runtime.InteropServices.Guid("2F02C1F1-67E3-4B16-ABBD-754CCCADDA5C")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhGeModelPlaatsingStack : List<DhGeModelPlaatsingInfo>, IDhGeBoomViewer
    {
        /// <summary>
        /// Default contructor
        /// </summary>
        public DhGeModelPlaatsingStack() { }
        /// <summary>
        /// Copieer contructor
        /// </summary>
        public DhGeModelPlaatsingStack(DhGeModelPlaatsingStack Object)
            : base(Object.Count)
        {
            //De list kopieren waarbij de items gecopieerd worden
            foreach (DhGeModelPlaatsingInfo Object1 in Object)
            {
                // Every item is copied through its own Copy, so the new stack shares no placement
                // records with the original.
                Add(Object1.Copy() as DhGeModelPlaatsingInfo);
            }
        }
        /// <summary>
        /// Constructor met een standaard groote
        /// </summary>
        /// <param name="Aantal">Aantal elementen dat standaard in de list zit</param>
        public DhGeModelPlaatsingStack(Int32 Aantal) : base(Aantal) { }
        /// <summary>
        /// Deze schrijft het object met al zijn properties uit naar de console, gebruikt voor debugging
        /// </summary>
        public void Dump()
        {
            // One blank line is written after each record's dump, to separate the records in the
            // output.
            foreach (DhGeModelPlaatsingInfo Info in this)
            {
                Info.Dump();
                Console.WriteLine();
            }
        }
        /// <summary>
        /// Fixed name under which the stack appears in the tree viewer.
        /// </summary>
        public string BoomViewerNaam { get { return "Modelplaatsing stack"; } }
        public string BoomViewerInfo
        {
            get
            {
                StringBuilder Builder = new StringBuilder();
                foreach (DhGeModelPlaatsingInfo Info in this)
                {
                    // Each record's summary goes on its own line; an empty stack gives an empty
                    // string.
                    Builder.AppendLine(Info.BoomViewerInfo);
                }
                return Builder.ToString();
            }
        }
        public List<IDhGeBoomViewer> BoomViewerTakken
        {
            get
            {
                // Always returns a new empty list, so the records do not appear as child branches
                // in the tree viewer.
                List<IDhGeBoomViewer> lijst = new List<IDhGeBoomViewer>();
                return lijst;
            }
        }
    }
    /// <summary>
    /// De modelplaatsinginfo voor het in een stack plaatsen van modellen(punten)
    /// </summary>
    [System.Runtime.InteropServices.Guid("CD64D0D2-352B-489C-B5AB-37A80FFDCA96")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Diagnostics.DebuggerDisplay("{Code}")]
    public class DhGeModelPlaatsingInfo : DhGeObject
    {
        /// <summary>
        /// Not referenced in the code shown for this class.
        /// </summary>
        private const string mKlasseNaam = "DhGeometrie.DhGeModelPlaatsingInfo";
        /// <summary>
        /// Geeft aan of er informatie over het plaatsen van modellen moet worden bijgehouden; false betekend niet.
        /// Standaard wordt dit op false gezet omdat het doorgaans niet wordt gebruikt, behalve voor de DXF reader.
        /// </summary>
        [ThreadStatic]
        private static bool mPlaatsingInfoBijhouden = false;

        /// <summary>
        /// De laag waarop het model geplaatst wordt
        /// </summary>
        DhGeLaag mLaag;
        /// <summary>
        /// De prompt code houdt de aanroepcode bij die dit punt heeft geplaatst
        /// </summary>
        string mCode;

        /// <summary>
        /// Default contructor
        /// </summary>
        public DhGeModelPlaatsingInfo()
        {
            //Defaultwaarden invullen
            mLaag = new DhGeLaag();
            // An empty code rather than null, so BinaryWriter.Write(string) in Write and the
            // append in BoomViewerInfo have a value to work with.
            mCode = "";
        }
        /// <summary>
        /// Copieer contructor
        /// </summary>
        /// <param name="Object">De te copieren modelplaatsinginfo</param>
        public DhGeModelPlaatsingInfo(DhGeModelPlaatsingInfo Object)
            : base(Object)
        {
            //Kopieren
            mLaag = Object.mLaag.Copy() as DhGeLaag;
            // The layer is copied deeply, but the string is shared; that is harmless because
            // strings cannot be changed in place.
            mCode = Object.mCode;
        }
        /// <summary>
        /// Standaardwaarden bij een bepaalde laag en promptcode invullen
        /// </summary>
        /// <param name="_Laag">De laag waarop het model geplaatst wordt</param>
        /// <param name="_Code">De promptcode van het plaatsende object</param>
        public DhGeModelPlaatsingInfo(DhGeLaag _Laag, string _Code)
        {
            //Waarden invullen
            mLaag = _Laag.Copy() as DhGeLaag;
            // The given layer is copied, so later changes to the caller's layer do not reach this
            // record.
            mCode = _Code;
        }
        /// <summary>
        /// Constructor waarbij de laag en code uit de model plaatsing worden afgeleid.  De plaatsing moet uitgevoerd
        /// zijn, dit kan nog niet in de constructor van DhGeModelPlaatsingInfo zonder problemen met recursive 
        /// klassentype referenties te krijgen
        /// </summary>
        /// <param name="Plaatsing">Het model waarop de informatie moet worden gebaseerd</param>
        public DhGeModelPlaatsingInfo(DhGeModelPlaatsing Plaatsing)
        {
            //Kopieren
            mLaag = Plaatsing.Laag.Copy() as DhGeLaag;
            // The placement has to be complete at this point, because both Laag and Code are read
            // from it right away.
            mCode = Plaatsing.Code;
        }

        /// <summary>
        /// TypeNaam of omschrijving van het geometrische object
        /// </summary>
        public override String TypeNaam
        {
            get
            {
                //Geef de omschrijving
                return "modelplaatsing info";
            }
        }
        /// <summary>
        /// Geeft de laag waarop het model geplaatst is
        /// </summary>
        public DhGeLaag Laag
        {
            // Returns the stored layer itself, not a copy, so changes through this property change
            // this record.
            get
            {
                //Geef de laag
                return mLaag;
            }
            set
            {
                //Zet de laag
                mLaag = value;
            }
        }
        /// <summary>
        /// Geeft de promptcode van het object dat dit model geplaatst heeft, deze is nuttig bij DXF files maar kan ook 
        /// worden gebruikt om aan te geven welk blok (of model) geplaatst is.
        /// </summary>
        public string Code
        {
            get
            {
                //Geef de code
                return mCode;
            }
            // Null is accepted here without a check.
            set { mCode = value; }
        }
        /// <summary>
        /// Geeft aan of er informatie over het plaatsen van modellen moet worden bijgehouden; false betekend niet.
        /// Standaard wordt dit op false gezet omdat het doorgaans niet wordt gebruikt, behalve voor de DXF reader.
        /// </summary>
        public static bool PlaatsingInfoBijhouden
        {
            get
            {
                // Because of [ThreadStatic], each thread sees its own value; a value set on one
                // thread is not visible on another, and every new thread starts at false.
                return mPlaatsingInfoBijhouden;
            }
            set
            {
                mPlaatsingInfoBijhouden = value;
            }
        }

        /// <summary>
        /// Maak een kopie van dit ModelPlaatsingInfoObject waarvan alle waarden gelijk zijn
        /// </summary>
        public override object Copy()
        {
            // Copies through the copy constructor, which copies the layer deeply.
            return new DhGeModelPlaatsingInfo(this);
        }
        /// <summary>
        /// Functie gebruikt om de Modelplaatsinginfo naar een bestand te schrijven
        /// </summary>
        /// <param name="Bestand">Bestand waarnaar geschreven moet worden</param>
        public override void Write(BinaryWriter Bestand)
        {
            Int32 Versienummer = 1;
            Bestand.Write(Versienummer);
            // The layer is written in full before the code string, and Read expects that same
            // order.
            mLaag.Write(Bestand);
            //Code wegschrijven
            Bestand.Write(mCode);
        }
        /// <summary>
        /// Functie gebruikt om de Modelplaatsinginfo van een bestand te lezen
        /// </summary>
        /// <param name="Bestand">Bestand waarvan gelezen moet worden</param>
        public override void Read(BinaryReader Bestand)
        {
            //Versienummer lezen
            const Int32 MijnVersienummer = 1;
            Int32 Versienummer = Bestand.ReadInt32();
            //Kijken of het versienummer overeen komt
            if (Versienummer < 1 || Versienummer > MijnVersienummer)
            {
                // Versions below 1 or above the highest known one stop the read before the layer
                // or the code is read.
                throw new DhException("Versienummer bij lezen van DhGeModelPlaatsingInfo onjuist");
            }
            //Kijken of het versienummer overeen komt
            if (Versienummer >= 1)
            {
                //Laag lezen
                mLaag = new DhGeLaag();
                // A new layer is created before reading, so the read fills a fresh object rather
                // than one that may be shared with another placement record.
                mLaag.Read(Bestand);
                //Code lezen
                this.mCode = Bestand.ReadString();
            }
        }
        /// <summary>
        /// Dump functie voor dit object
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeModelPlaatsingInfo");
            //Alle gegevens wegschrijven
            Console.Write("Laag: ");
            mLaag.Dump();
            Console.Write("Code: ");
            Console.WriteLine(mCode);
            //Door naar voorouder
            base.Dump();
        }
        
        
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder Builder = new StringBuilder();
                Builder.Append("Laag=");
                Builder.Append(mLaag.BoomViewerInfo);
                Builder.Append(" Code=");
                Builder.Append(mCode);
                return Builder.ToString();
            }
        }

 
    }

    /// <summary>
    /// Een invalshoek voor DhGeKijkHoek en DhGeProjectie
    /// De invalshoek geeft aan hoe de ruimte in een gesneden of gebouwd model wordt gekeken.
    /// </summary>
    [System.Runtime.InteropServices.Guid("99E897BC-D24A-48FF-8B89-434ECB24E598")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class DhGeInvalshoek : DhGeObject, IDhGeometrie.IDhGeInvalshoek
    {
        /// <summary>
        /// Used as the XML element name and passed to the DhXml read helpers.
        /// </summary>
        private const string mKlasseNaam = "DhGeometrie.DhGeInvalshoek";
        /// <summary>
        /// De dimensie van de invalshoek; 2D of 3D
        /// </summary>
        DimensieType mDimensie;
        /// <summary>
        /// De gebruikssmaak van de invalshoek technisch of presentatie
        /// </summary>
        GebruikerSmaakType mGebruikerSmaak;
        /// <summary>
        /// De mogelijke bouwstatussen van de invalshoek gebouwd of ongebouwd
        /// </summary>
        BouwStatusInvalshoekType mBouwStatusInvalshoek;
        /// <summary>
        /// De kijkwijze van de invalshoek; Aanzicht, Snede of Axonometrie
        /// </summary>
        KijkwijzeType mKijkwijze;

        /// <summary>
        /// Default contructor; 2D, Aanzicht, Technisch, na de bouw
        /// </summary>
        public DhGeInvalshoek()
        {
            //Waarden initialiseren
            mDimensie = DimensieType.Dimensie2D;
            // These defaults match the summary of this constructor: 2D, Technisch, NaDeBouw,
            // Aanzicht.
            mGebruikerSmaak = GebruikerSmaakType.Technisch;
            mBouwStatusInvalshoek = BouwStatusInvalshoekType.NaDeBouw;
            mKijkwijze = KijkwijzeType.Aanzicht;
        }
        /// <summary>
        /// Contructor voor een bepaalde dimensie; 2D of 3D
        /// </summary>
        /// <param name="_Dimensie">2D of 3D</param>
        public DhGeInvalshoek(DimensieType _Dimensie)
        {
            //Waarden initialiseren
            mDimensie = _Dimensie;
            // With only the dimension given, 2D gets the Technisch taste and every other dimension
            // gets Presentatie.
            if (_Dimensie == DimensieType.Dimensie2D) mGebruikerSmaak = GebruikerSmaakType.Technisch;
            else mGebruikerSmaak = GebruikerSmaakType.Presentatie;
            mBouwStatusInvalshoek = BouwStatusInvalshoekType.NaDeBouw;
            mKijkwijze = KijkwijzeType.Aanzicht;
        }
        /// <summary>
        /// Contructor voor een bepaalde dimensie en kijkwijze; 2D of 3D
        /// </summary>
        /// <param name="_Dimensie">2D of 3D</param>
        /// <param name="_Kijkwijze">Kijkwijze; Aanzicht, Snede of Axonometrie</param>
        public DhGeInvalshoek(DimensieType _Dimensie, KijkwijzeType _Kijkwijze)
        {
            //Waarden initialiseren
            mDimensie = _Dimensie;
            // Unlike the one-argument constructor, this one always uses Presentatie, even for 2D.
            mGebruikerSmaak = GebruikerSmaakType.Presentatie;
            mBouwStatusInvalshoek = BouwStatusInvalshoekType.NaDeBouw;
            mKijkwijze = _Kijkwijze;
        }
        /// <summary>
        /// Contructor voor een bepaald snedetype; 2D, Technisch, na de bouw
        /// </summary>
        /// <param name="SType">Het snedetype waaruit de kijkwijze wordt afgeleid</param>
        public DhGeInvalshoek(SnedeType SType)
        {
            //Waarden initialiseren
            mDimensie = DimensieType.Dimensie2D;
            mGebruikerSmaak = GebruikerSmaakType.Technisch;
            mBouwStatusInvalshoek = BouwStatusInvalshoekType.NaDeBouw;
            // The viewing method is derived from the section type through ZetKijkwijze instead of
            // being passed in directly.
            ZetKijkwijze(SType);
        }
        /// <summary>
        /// Copieer-Contructor
        /// </summary>
        /// <param name="Object">Het te copieren object</param>
        public DhGeInvalshoek(DhGeInvalshoek Object)
            : base(Object)
        {
            //Waarden initialiseren
            mDimensie = Object.mDimensie;
            // All four fields are enums, so copying them by value gives a fully independent copy.
            mGebruikerSmaak = Object.mGebruikerSmaak;
            mBouwStatusInvalshoek = Object.mBouwStatusInvalshoek;
            mKijkwijze = Object.mKijkwijze;
        }

        /// <summary>
        /// Geeft de dimensie van de invalshoek; 2D of 3D
        /// </summary>
        public DimensieType Dimensie
        {
            get
            {
                //Geef de dimensie
                return mDimensie;
            }
            set
            {
                //Zet de dimensie
                mDimensie = value;
            }
        }
        /// <summary>
        /// Geeft de gebruikssmaak van de invalshoek technisch of presentatie
        /// </summary>
        public GebruikerSmaakType GebruikerSmaak
        {
            get
            {
                //Geef de gebruikssmaak
                return mGebruikerSmaak;
            }
            set
            {
                //Zet de gebruikssmaak
                mGebruikerSmaak = value;
            }
        }
        /// <summary>
        /// Geeft de mogelijke bouwstatussen van de invalshoek gebouwd of ongebouwd
        /// </summary>
        public BouwStatusInvalshoekType BouwStatusInvalshoek
        {
            get
            {
                //Geef de bouwstatus
                return mBouwStatusInvalshoek;
            }
            set
            {
                //Zet de bouwstatus
                mBouwStatusInvalshoek = value;
            }
        }
        /// <summary>
        /// Geeft de kijkwijze van de invalshoek; Aanzicht, Snede, Axonometrie
        /// </summary>
        public KijkwijzeType Kijkwijze
        {
            get
            {
                //Geef de kijkwijze
                return mKijkwijze;
            }
            set
            {
                //Zet de kijkwijze
                mKijkwijze = value;
            }
        }

        /// <summary>
        /// Maak een kopie van dit InvalshoekObject waarvan alle waarden gelijk zijn
        /// </summary>
        public override object Copy()
        {
            //Maak een kopie
            return new DhGeInvalshoek(this);
        }
        /// <summary>
        /// Functie gebruikt om de Invalshoek naar een bestand te schrijven
        /// </summary>
        /// <param name="Bestand">Bestand waarnaar geschreven moet worden</param>
        public override void Write(BinaryWriter Bestand)
        {
            //Het Versienummer van deze file
            const Int32 MijnVersienummer = 1;
            //Versienummer wegschrijven
            Bestand.Write(MijnVersienummer);
            //Dimensie schrijven
            Bestand.Write((Int32)mDimensie);
            //Gebruikssmaak schrijven
            Bestand.Write((Int32)mGebruikerSmaak);
            //Bouwstatus schrijven
            Bestand.Write((Int32)mBouwStatusInvalshoek);
            //Kijkwijze schrijven
            Bestand.Write((Int32)mKijkwijze);
        }
        /// <summary>
        /// Functie gebruikt om de Invalshoek van een bestand te lezen
        /// </summary>
        /// <param name="Bestand">Bestand waarvan gelezen moet worden</param>
        public override void Read(BinaryReader Bestand)
        {
            //Versienummer lezen
            const Int32 MijnVersienummer = 1;
            Int32 Versienummer = Bestand.ReadInt32();
            //Kijken of het versienummer overeen komt
            if (Versienummer < 1 || Versienummer > MijnVersienummer)
            {
                // Versions below 1 or above the highest known one stop the read before any field
                // is touched, so the object keeps its earlier values.
                throw new DhException("Versienummer bij lezen van DhGeInvalshoek onjuist");
            }
            //Kijken of het versienummer overeen komt
            if (Versienummer >= 1)
            {
                //Dimensie lezen
                Int32 ilTemp = Bestand.ReadInt32();
                // The four enums are read in the same order Write writes them: dimension, user
                // taste, build status, viewing method; reordering either side shifts every later
                // value.
                mDimensie = (DimensieType)ilTemp;
                //De gebruikssmaak lezen
                ilTemp = Bestand.ReadInt32();
                mGebruikerSmaak = (GebruikerSmaakType)ilTemp;
                //De bouwstatus lezen
                ilTemp = Bestand.ReadInt32();
                mBouwStatusInvalshoek = (BouwStatusInvalshoekType)ilTemp;
                //Kijkwijze lezen
                ilTemp = Bestand.ReadInt32();
                mKijkwijze = (KijkwijzeType)ilTemp;
            }
        }
        /// <summary>
        /// Dump functie voor dit object
        /// </summary>
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeInvalshoek");
            //Alle gegevens wegschrijven
            Console.Write("Dimensie: ");
            Console.WriteLine(mDimensie);
            Console.Write("Gebruikersmaak: ");
            Console.WriteLine(mGebruikerSmaak);
            Console.Write("BouwStatusInvalshoek: ");
            Console.WriteLine(mBouwStatusInvalshoek);
            Console.Write("Kijkwijze: ");
            Console.WriteLine(mKijkwijze);
            //Door naar voorouder
            base.Dump();
        }
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder Builder = new StringBuilder();
                Builder.Append(" Dimensie=");
                Builder.Append(mDimensie);
                Builder.Append(" GebruikerSmaak=");
                Builder.Append(mGebruikerSmaak);
                Builder.Append(" BouwStatusInvalshoek=");
                Builder.Append(mBouwStatusInvalshoek);
                Builder.Append(" Kijkwijze=");
                Builder.Append(mKijkwijze);
                return Builder.ToString();
            }
        }
        public override void XmlWrite(XmlNode ParentNode)
        {
            // The element is named after mKlasseNaam, and XmlRead passes the same name on every
            // read, so changing the constant affects both the element name and the name given to
            // the read helpers.
            XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            // The version attribute is written first; XmlRead checks it against 1 before reading
            // any other attribute.
            DhXml.XmlWriteVersion(Element, 1);
            // The attribute names written here must match those read in XmlRead exactly.
            DhXml.XmlWriteAttribute(Element, "Dimensie", (int)mDimensie);
            DhXml.XmlWriteAttribute(Element, "GebruikerSmaak", (int)mGebruikerSmaak);
            DhXml.XmlWriteAttribute(Element, "BouwStatusInvalshoek", (int)mBouwStatusInvalshoek);
            DhXml.XmlWriteAttribute(Element, "Kijkwijze", (int)mKijkwijze);
        }
        public override void XmlRead(XmlNode Node)
        {
            XmlElement Element = DhXml.XmlGetElement(Node);
            // XmlReadVersion is given 1 as the highest known version; the fields are read only
            // when the returned version is at least 1, so all four attributes share that version
            // gate.
            if (DhXml.XmlReadVersion(Element, 1, mKlasseNaam) >= 1)
            {
                // Enum values are stored as plain integers in the attributes, so renumbering
                // DimensieType, GebruikerSmaakType, BouwStatusInvalshoekType or KijkwijzeType
                // changes the meaning of existing XML.
                mDimensie = (DimensieType)DhXml.XmlReadInt(Element, "Dimensie", mKlasseNaam);
                mGebruikerSmaak = (GebruikerSmaakType)DhXml.XmlReadInt(Element, "GebruikerSmaak", mKlasseNaam);
                mBouwStatusInvalshoek = (BouwStatusInvalshoekType)DhXml.XmlReadInt(Element, "BouwStatusInvalshoek",mKlasseNaam);
                mKijkwijze = (KijkwijzeType)DhXml.XmlReadInt(Element, "Kijkwijze", mKlasseNaam);
            }
        }
        /// <summary>
        /// Deze functie stelt de kijkwijze in aan de hand van het doorgegeven snedetype
        /// </summary>
        /// <param name="SType">De doorgegeven kijkwijze</param>
        public void ZetKijkwijze(SnedeType SType)
        {
            //Altijd snede nemen
            mKijkwijze = KijkwijzeType.Snede;
            //Aanzicht vastleggen als het een aanzicht is
            if (DhGe2DModel.IsSnedeTypeAanzicht(SType)) mKijkwijze = KijkwijzeType.Aanzicht;
        }
    }
}
