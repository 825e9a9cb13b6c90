#region Header

//-----------------------------------------------------------------------
// DhGeHoogteInfo.cs
//
//  Geometrie object voor hoogte-info.
//-----------------------------------------------------------------------

#endregion Header

#region Using

using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Text;

using LorsaLin;
using IDhGeometrie;

#endregion Using

namespace DhGeometrie
{
    /// <summary>
    /// Height range of an element: it starts at the reference height and extends by the element
    /// height, which may be negative, or it is marked variable so that its extent is open.
    /// </summary>
    [Guid("38313B04-B4E8-4D2E-B07C-E78D0C14075F")]
    [ClassInterface(ClassInterfaceType.None)]
    public class DhGeHoogteInfo : DhGeObject, IDhGeHoogteInfo
    {
        #region Leden

        // referentieHoogte
        private double mReferentieHoogte;

        // Hoogte van het element
        private double mElementHoogte;

        // Variabel in hoogte
        private bool mElementHoogteVariabel;

        #endregion Leden

        #region Constructors en Destructor

        // Alloceer en initialiseer een onbekend geometrie object.
        public DhGeHoogteInfo()
        {
            mReferentieHoogte = 0.0;
            mElementHoogte = 0.0;
            mElementHoogteVariabel = false;
        }

        // Kopieer constructor
        public DhGeHoogteInfo(DhGeHoogteInfo Object)
            : base(Object)
        {
            mReferentieHoogte = Object.mReferentieHoogte;
            mElementHoogte = Object.mElementHoogte;
            mElementHoogteVariabel = Object.mElementHoogteVariabel;
        }

        // Constructor voor een HoogteInfo met een vaste Referentie en Element hoogte
        public DhGeHoogteInfo(double RefHoogte, double ElemHoogte)
        {
            mReferentieHoogte = RefHoogte;
            mElementHoogte = ElemHoogte;
            mElementHoogteVariabel = false;
        }

        // Constructor voor een HoogteInfo met een vaste Referentie en een variabele Hoogte
        public DhGeHoogteInfo(double RefHoogte)
        {
            // A variable height keeps 0.0 as its stored element height. Equals, GeometrieEquals
            // and the overlap tests ignore that value while the flag is set.
            mReferentieHoogte = RefHoogte;
            mElementHoogte = 0.0;
            mElementHoogteVariabel = true;
        }

        #endregion Constructors en Destructor

        #region Eigendommen

        // Naam van het type bv. "Lijn element"
        public override string TypeNaam
        {
            get { return "Hoogte info"; }
        }


        public double ReferentieHoogte
        {
            get
            {
                return mReferentieHoogte;
            }

            set
            {
                mReferentieHoogte = value;
            }
        }

        public double ElementHoogte
        {
            get
            {
                return mElementHoogte;
            }

            set
            {
                mElementHoogte = value;
            }
        }

        public bool ElementHoogteVariabel
        {
            get
            {
                return mElementHoogteVariabel;
            }

            set
            {
                mElementHoogteVariabel = value;
            }
        }

        #endregion Eigendommen

        #region Afgeleide functies

        // Vergelijkings functie
        public override bool Equals(Object HI)
        {
            // Kijk of het hetzelfde type is
            if (! (HI is DhGeHoogteInfo))
            {
                return false;
            }

            // Exact comparison with no tolerance. When the height is variable, the stored element
            // height is not compared, so two variable infos with the same reference height are
            // equal.
            DhGeHoogteInfo Casted = (DhGeHoogteInfo) HI;
            if (mReferentieHoogte != Casted.mReferentieHoogte)
            {
                return false;
            }
            if (ElementHoogteVariabel != Casted.ElementHoogteVariabel)
            {
                return false;
            }

            if ((!ElementHoogteVariabel) && (mElementHoogte != Casted.mElementHoogte))
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        // Delegate voor het verwerken verschillen
        public override bool GeometrieEquals(DhGeObject GeometrieObject, DhResultaten Verschillen)
        {
            if ((GeometrieObject is DhGeHoogteInfo) == false)
            {
                // The verschil handler decides whether comparing goes on. A false return from it
                // stops at the first reported difference.
                return DoVerschilGevondenFunctie(new DhResultaat("Objecttype", this), Verschillen);
            }

            DhGeHoogteInfo Casted = GeometrieObject as DhGeHoogteInfo;

            // Each check reports only when the difference exceeds DhGeRichting.HoekTolerantie. The
            // element height is skipped when this info is variable.
            if ((Math.Abs(mReferentieHoogte - Casted.mReferentieHoogte) > DhGeRichting.HoekTolerantie) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Referentie hoogte", this), Verschillen))
            {
                return false;
            }
            if ((mElementHoogteVariabel != Casted.mElementHoogteVariabel) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Element hoogte variabel", this), Verschillen))
            {
                return false;
            }
            if ((mElementHoogteVariabel == false) && 
                (Math.Abs(mElementHoogte - Casted.mElementHoogte) > DhGeRichting.HoekTolerantie) &&
                !DoVerschilGevondenFunctie(new DhResultaat("Element hoogte", this), Verschillen))
            {
                return false;
            }

            return true;
        }

        // Wijzigingsfunctie
        public override object Copy()
        {
            return new DhGeHoogteInfo(this);
        }

        // Schijf Object naar file
        public override void Write(BinaryWriter Bestand)
        {
            // The field order here must match Read. Changing the layout needs a new version number
            // and a matching branch in Read.
            int VersieNummer = 1;

            Bestand.Write(VersieNummer);
            Bestand.Write(mReferentieHoogte);
            Bestand.Write(mElementHoogte);
            Bestand.Write(mElementHoogteVariabel);
        }

        // Lees object van file
        public override void Read(BinaryReader Bestand)
        {
            int Versie = Bestand.ReadInt32();
            // Only version 1 is accepted. Any other value throws before anything is read, so the
            // fields stay unchanged.
            if ((Versie < 1) || (Versie > 1))
            {
                throw new LorsaLin.DhException("Versienummer bij lezen van DhGeHoogteInfo onjuist");
            }

            if (Versie >= 1)
            {
                mReferentieHoogte = Bestand.ReadDouble();
                mElementHoogte = Bestand.ReadDouble();
                mElementHoogteVariabel = Bestand.ReadBoolean();
            }
        }

        // Dump van object
        public override void Dump()
        {
            Console.Write("Object: ");
            Console.WriteLine("DhGeHoogteInfo");

            Console.Write("Referentie hoogte: ");
            Console.WriteLine(mReferentieHoogte);

            Console.Write("Element hoogte: ");
            Console.WriteLine(mElementHoogte);

            Console.Write("Element hoogte variabel: ");
            Console.WriteLine(mElementHoogteVariabel);

            // algemene inhoud dumpen
            base.Dump();
        }

        // Info voor de DhBoomViewer
        public override string BoomViewerInfo
        {
            get
            {
                StringBuilder Info = new StringBuilder();

                Info.Append("Van ");
                Info.Append(mReferentieHoogte);
                Info.Append(" hoogte ");
                if (mElementHoogteVariabel)
                {
                    Info.Append("variabel");
                }
                else
                {
                    Info.Append(mElementHoogte);
                }

                return Info.ToString();
            }
        }

        // Wat moet er afgebeeld worden als we in hoogte, waar begint het en hoe hoog
        public bool GeefAfbeeldHoogte(out double Van, out double Hoogte)
        {
            bool bResultaat = false;
            Van = mReferentieHoogte;
            Hoogte = mElementHoogte;

            // A variable height has no extent of its own, so a fixed extent of 1000.0 is shown
            // instead.
            if (mElementHoogteVariabel)
            {
                Hoogte = 1000.0;
            }

            // Alleen een hoogte afbeelden als die niet nul is
            if (Math.Abs(Hoogte) > DhGeRichting.HoekTolerantie)
            {
                bResultaat = true;
            }

            return bResultaat;
        }

        /// <summary>
        /// Recalculates both heights through the parameter motor. Points are built along
        /// HoogteRichting relative to Oorsprong and projected back onto that direction. Example:
        /// Oorsprong at 0 on the axis, reference 2 and element 3 give points at 2 and 5. If the
        /// motor moves these to 2.5 and 6, the new reference is 2.5 and the new element height is
        /// 3.5.
        /// </summary>
        public void Parametriseer(DhGePunt Oorsprong, DhGeRichting HoogteRichting, DhGeParameterMotor Motor)
        {
            // parametriseer de richting voor de hoogte infomatie met de huidige vrije parameters
            // we werken relatief t.o.v. de Oorsprong van het element 

            // De oude hoogte afstand
            double OudeAfstand = mReferentieHoogte;

            // Constructie van een relatief punt op de baanlijn met behoud van het hoogte verschil
            DhGePunt RelPunt = Oorsprong + OudeAfstand * HoogteRichting;

            // referentie van de rekensom opbouwen
            DhGePunt Referentie = Motor.RekPunt(Oorsprong);

            // De nieuwe hoogte afstand
            DhGePunt NieuwePunt = Motor.RekPunt(RelPunt) - Referentie;

            // Assigned before the element height is recalculated. Line 318 subtracts the new
            // value, while line 316 still uses the old distance kept in OudeAfstand.
            mReferentieHoogte = HoogteRichting.InProduct(NieuwePunt);

            // A variable height has no end point to recalculate, so only the reference height
            // changes.
            if (!mElementHoogteVariabel)
            {
                // constructie van een relatief punt op de elementhoogte
                DhGePunt RelElementPunt = Oorsprong + (OudeAfstand + mElementHoogte) * HoogteRichting;
                DhGePunt NieuwePuntEH = Motor.RekPunt(RelElementPunt) - Referentie;
                mElementHoogte = HoogteRichting.InProduct(NieuwePuntEH) - mReferentieHoogte;
            }
        }

        // Geeft aan of een bepaalde Hoogte-info andere is overlapt met deze Hoogte-info.
        public bool Overlapt(DhGeHoogteInfo Andere)
        {
            // Bij een variabele elementhoogte kunnen we
            // geen definitieve uitspraak doen over de overlap.
            if ((mElementHoogteVariabel) || (Andere.mElementHoogteVariabel))
            {
                return true;
            }

            double VanA;
            double TotA;
            NaarVanTot(out VanA, out TotA);
            double VanB;
            double TotB;
            Andere.NaarVanTot(out VanB, out TotB);

            if (VanA > TotB)
            {
                return false;
            }
            if (VanB > TotA)
            {
                return false;
            }

            return true;
        }

        // Geeft aan of een bepaalde Hoogte-info andere ruim is overlapt met deze Hoogte-info.
        public bool OverlaptRuim(DhGeHoogteInfo Andere)
        {
            // Bij een variabele elementhoogte kunnen we
            // geen definitieve uitspraak doen over de overlap.
            if ((mElementHoogteVariabel) || (Andere.mElementHoogteVariabel))
            {
                return true;
            }

            double VanA;
            double TotA;
            NaarVanTot(out VanA, out TotA);
            double VanB;
            double TotB;
            Andere.NaarVanTot(out VanB, out TotB);

            if (VanA > TotB + DhGeRichting.HoekTolerantie)
            {
                return false;
            }
            if (VanB > TotA + DhGeRichting.HoekTolerantie)
            {
                return false;
            }

            return true;
        }

        // Geeft aan of een bepaalde Hoogte-info andere krap is overlapt met deze Hoogte-info.
        public bool OverlaptKrap(DhGeHoogteInfo Andere)
        {
            // Bij een variabele elementhoogte kunnen we
            // geen definitieve uitspraak doen over de overlap.
            if ((mElementHoogteVariabel) || (Andere.mElementHoogteVariabel))
            {
                return true;
            }

            double VanA;
            double TotA;
            NaarVanTot(out VanA, out TotA);
            double VanB;
            double TotB;
            Andere.NaarVanTot(out VanB, out TotB);

            if (VanA > TotB - DhGeRichting.HoekTolerantie)
            {
                return false;
            }
            if (VanB > TotA - DhGeRichting.HoekTolerantie)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the common height range, or null when there is none. Ranges that only touch give
        /// a result with element height 0 rather than null. If both are variable, the result is
        /// variable and starts at the higher reference height.
        /// </summary>
        public DhGeHoogteInfo GeefDoorsnede(DhGeHoogteInfo HoogteInfo)
        {
            // Als beide hoogte-infos variabel zijn, dan alleen de hoogste referentieHoogte nemen.
            if (mElementHoogteVariabel && HoogteInfo.mElementHoogteVariabel)
            {
                return new DhGeHoogteInfo(Math.Max(mReferentieHoogte, HoogteInfo.mReferentieHoogte));
            }

            DhGeHoogteInfo Resultaat = new DhGeHoogteInfo();

            // deze hoogte-info is variabel.
            if (mElementHoogteVariabel)
            {
                // Alle info van de andere hoogte-info overnemen
                Resultaat = new DhGeHoogteInfo(HoogteInfo);

                // De andere info heeft een positieve elementhoogte.
                // Kijk of de data overlapt, ze overlappen niet als geldt
                // ref-hi-1 > ref-hi-2 + eh-hi-2                        
                if (HoogteInfo.ElementHoogte >= 0.0)
                {
                    // With this info variable, its range starts at mReferentieHoogte and runs
                    // upward. Example: this starts at 5 and the other is 2 with height 10,
                    // covering 2..12. The result is 5 with height 7.
                    if (mReferentieHoogte > HoogteInfo.ReferentieHoogte + HoogteInfo.ElementHoogte)
                    {
                        return null;
                    }

                    // De andere info begint lager, dan maar wijzigen
                    if (HoogteInfo.ReferentieHoogte < mReferentieHoogte)
                    {
                        Resultaat.ReferentieHoogte = mReferentieHoogte;
                        Resultaat.ElementHoogte = HoogteInfo.ElementHoogte - (mReferentieHoogte - HoogteInfo.ReferentieHoogte);
                    }
                    return Resultaat;
                }
                else
                {
                    // De andere info heeft een negatieve elementhoogte.
                    // Kijk of de data overlapt, ze overlappen niet als geldt
                    // ref-hi-1 > ref-hi-2
                    if (mReferentieHoogte > HoogteInfo.ReferentieHoogte)
                    {
                        return null;
                    }

                    if (mReferentieHoogte > HoogteInfo.ReferentieHoogte +  HoogteInfo.ElementHoogte)
                    {
                        Resultaat.ElementHoogte = mReferentieHoogte - HoogteInfo.ReferentieHoogte;
                    }
                    return Resultaat;
                }
            }
            else if (HoogteInfo.mElementHoogteVariabel)
            {
                // De andere is variabel, dat hebben we geregeld, maar deze instantie niet
                return HoogteInfo.GeefDoorsnede(this);
            }

            // Kijk of de data overlapt, ze overlappen niet als geldt
            // vanA > totB || vanB > totA

            double VanA;
            double TotA;
            NaarVanTot(out VanA, out TotA);
            double VanB;
            double TotB;
            HoogteInfo.NaarVanTot(out VanB, out TotB);

            // Example: A covering 0..10 and B covering 4..12 give reference 4 and height 6. The
            // result always has a non-negative height, even when the inputs were stored with
            // negative heights.
            if (VanA > TotB)
            {
                return null;
            }
            if (VanB > TotA)
            {
                return null;
            }

            // Neem het hoogste startpunt en het laagste
            // eindpunt als uitgangspunt
            Resultaat.ReferentieHoogte = VanA;
            if (VanB > VanA)
            {
                Resultaat.ReferentieHoogte = VanB;
            }

            Resultaat.ElementHoogte = TotA - Resultaat.ReferentieHoogte;
            if (TotB < TotA)
            {
                Resultaat.ElementHoogte = TotB - Resultaat.ReferentieHoogte;
            }

            return Resultaat;
        }

        #endregion Afgeleide functies

        #region Interne functies
        /// <summary>
        /// Normalises a range to Van &lt;= Tot whatever the sign of the element height. Example:
        /// reference 10 with height -3 gives 7..10. Callers must handle variable heights first,
        /// because a variable height throws here.
        /// </summary>
        private void NaarVanTot(out double Van, out double Tot)
        {
            // Van en Tot bepalen, de elementhoogte mag hier niet variabel zijn
            if (mElementHoogteVariabel)
            {
                throw new LorsaLin.DhException("Elementhoogte mag hier niet variabel zijn");
            }

            if (mElementHoogte < 0.0)
            {
                Van = mReferentieHoogte + mElementHoogte;
                Tot = mReferentieHoogte;
            }
            else
            {
                Van = mReferentieHoogte;
                Tot = mReferentieHoogte + mElementHoogte;
            }
        }

        #endregion Interne functies
    }
}
