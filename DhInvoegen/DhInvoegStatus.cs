using LorsaLin;

namespace DhInvoegen
{
    /// <summary>
    /// Klasse om het omzetbaarheidsverhaal per intermediair op te zetten
    /// </summary>
    public class DhInvoegStatus
    {
        /// <summary>
        /// De toestand waarin het intermediair zich bevindt
        /// </summary>
        private bool mHeeftBinnenblad;
        private DhInvoegStatusEnum mInvoegStatusBuiten;
        private DhInvoegStatusEnum mInvoegStatusBinnen;
        private DhInvoegIntermediair mIntermediair;
        private DhBereikInterval mOmzetIntervalBuiten;
        private DhBereikInterval mOmzetIntervalBinnen;
        private double mOmzetMaxTotaal;


        /// <summary>
        /// Default constructor. Zet alles op genulde waarden
        /// </summary>
        public DhInvoegStatus() : base()
        {
            // With the default constructor there is no inner leaf and no intermediair, so only the
            // outer-side methods can be used.
            mHeeftBinnenblad = false;
            mInvoegStatusBuiten = DhInvoegStatusEnum.PastNiet;
            mInvoegStatusBinnen = DhInvoegStatusEnum.PastNiet;
            mIntermediair = null;
            mOmzetIntervalBuiten = null;
            mOmzetIntervalBinnen = null;
            // NaN means there is no total maximum until ZetTotaalMax is called.
            mOmzetMaxTotaal = double.NaN;
        }


        /// <summary>
        /// De gebruikelijke constructor. Zet alles op genulde waarden.
        /// </summary>
        /// <param name="_Intermediair">
        /// Het intermediair waar het invoegstatus over gaat
        /// </param>
        /// <param name="SchilType">
        /// Het te controleren schil
        /// </param>
        /// <remarks>
        /// Zet verder de toestand van het schil op "past niet". Voor het bepalen van
        /// de omzetbaarheid moet dus eerst het schil gezet worden met één van de ZetPast
        /// gemethoden.
        /// </remarks>
        public DhInvoegStatus(DhInvoegIntermediair _Intermediair, SchilTypeEnum SchilType)
        {
            // Whether there is an inner leaf is fixed at construction from the type. All later
            // Binnen setters and ZetTotaalMax check this value.
            mHeeftBinnenblad = DhInvoegSchil.SchilTypeHeeftBinnenblad(SchilType);
            mInvoegStatusBuiten = DhInvoegStatusEnum.PastNiet;
            mInvoegStatusBinnen = DhInvoegStatusEnum.PastNiet;
            mIntermediair = _Intermediair;
            mOmzetIntervalBuiten = null;
            mOmzetIntervalBinnen = null;
            mOmzetMaxTotaal = double.NaN;
        }


        /// <summary>
        /// Geeft aan of het intermediair met het bijbehorende schil überhaupt kan passen
        /// </summary>
        public bool ZouKunnenPassen
        {
            get
            {
                // For types without an inner leaf, the inner status stays at PastNiet. It is
                // therefore ignored here, otherwise nothing could ever fit.
                if (mHeeftBinnenblad)
                {
                    return mInvoegStatusBuiten != DhInvoegStatusEnum.PastNiet && mInvoegStatusBinnen != DhInvoegStatusEnum.PastNiet;
                }
                else
                {
                    return mInvoegStatusBuiten != DhInvoegStatusEnum.PastNiet;
                }
            }
        }


        /// <summary>
        /// Geeft aan of het intermediair niet omgezet hoeft te worden om te passen met het bijbehorende schil
        /// </summary>
        public bool HoeftNietOmgezetTeWorden
        {
            get
            {
                if (mHeeftBinnenblad)
                {
                    // OmzettenMag counts as fitting, because shifting is allowed but not required.
                    // Only OmzettenMoet or PastNiet means a shift is needed or nothing fits.
                    return
                        (((mInvoegStatusBuiten == DhInvoegStatusEnum.Past) ||
                        (mInvoegStatusBuiten == DhInvoegStatusEnum.OmzettenMag)) &&
                        ((mInvoegStatusBinnen == DhInvoegStatusEnum.Past) ||
                         (mInvoegStatusBinnen == DhInvoegStatusEnum.OmzettenMag)));
                }
                else
                {
                    return
                        ((mInvoegStatusBuiten == DhInvoegStatusEnum.Past) ||
                        (mInvoegStatusBuiten == DhInvoegStatusEnum.OmzettenMag));
                }
            }
        }


        /// <summary>
        /// Geeft aan of het intermediair mag omgezet worden aan de buitenkant om te passen met
        /// het bijbehorende schil
        /// </summary>
        public bool OmzettenBuiten
        {
            get
            {
                return ((mInvoegStatusBuiten == DhInvoegStatusEnum.OmzettenMag) ||
                        (mInvoegStatusBuiten == DhInvoegStatusEnum.OmzettenMoet));
            }
        }

        /// <summary>
        /// Geeft aan of het intermediair mag omgezet worden aan de binnenkant om te passen met
        /// het bijbehorende schil
        /// </summary>
        public bool OmzettenBinnen
        {
            get
            {
                return ((mInvoegStatusBinnen == DhInvoegStatusEnum.OmzettenMag) ||
                        (mInvoegStatusBinnen == DhInvoegStatusEnum.OmzettenMoet));
            }
        }


        /// <summary>
        /// Geeft de minimale omzetafstand van de buitenkant.
        /// </summary>
        /// <remarks>
        /// Als het niet mogelijk is om te omzetten, dan zou de waarde van deze eigen
        /// schap eigenlijk niet gebruikt mogen worden.
        /// </remarks>
        public double? MinimaleOmzetAfstandBuiten
        {
            get
            {
                // Null means either no interval, which is the case for PastNiet, or an unset
                // bound. After ZetPastBuiten the minimum is 0 and the maximum stays null.
                if (mOmzetIntervalBuiten == null)
                {
                    return null;
                }
                // GeefMinimum returns an object, which is unboxed to double when present.
                object aValue = mOmzetIntervalBuiten.GeefMinimum();
                if (aValue == null)
                {
                    return null;
                }
                else
                {
                    return (double) aValue;
                }
            }
        }


        /// <summary>
        /// Geeft de maximale omzetafstand van de buitenkant.
        /// </summary>
        /// <remarks>
        /// Als het niet mogelijk is om te omzetten, dan zou de waarde van deze eigen
        /// schap eigenlijk niet gebruikt mogen worden.
        /// </remarks>
        public double? MaximaleOmzetAfstandBuiten
        {
            get
            {
                if (mOmzetIntervalBuiten == null)
                {
                    return null;
                }
                object aValue = mOmzetIntervalBuiten.GeefMaximum();
                if (aValue == null)
                {
                    return null;
                }
                else
                {
                    return (double) aValue;
                }
            }
        }


        /// <summary>
        /// Geeft de minimale omzetafstand van de binnenkant.
        /// </summary>
        /// <remarks>
        /// Als het niet mogelijk is om te omzetten, dan zou de waarde van deze eigen
        /// schap eigenlijk niet gebruikt mogen worden.
        /// </remarks>
        public double? MinimaleOmzetAfstandBinnen
        {
            get
            {
                if (mOmzetIntervalBinnen == null)
                {
                    return null;
                }
                object aValue = mOmzetIntervalBinnen.GeefMinimum();
                if (aValue == null)
                {
                    return null;
                }
                else
                {
                    return (double) aValue;
                }
            }
        }


        /// <summary>
        /// Geeft de maximale omzetafstand van de binnenkant.
        /// </summary>
        /// <remarks>
        /// Als het niet mogelijk is om te omzetten, dan zou de waarde van deze eigen
        /// schap eigenlijk niet gebruikt mogen worden.
        /// </remarks>
        public double? MaximaleOmzetAfstandBinnen
        {
            get
            {
                if (mOmzetIntervalBinnen == null)
                {
                    return null;
                }
                object aValue = mOmzetIntervalBinnen.GeefMaximum();
                if (aValue == null)
                {
                    return null;
                }
                else
                {
                    return (double) aValue;
                }
            }
        }


        /// <summary>
        /// Het intermediair waar het invoegstatus over gaat.
        /// </summary>
        public DhInvoegIntermediair Intermediair
        {
            get
            {
                return mIntermediair;
            }
        }


        /// <summary>
        /// Voor de gemak is er een ToString
        /// </summary>
        /// <returns>
        /// Geeft de naam van het intermediair terug
        /// </returns>
        public override string ToString()
        {
            // The name comes from the intermediair passed in at construction.
            return mIntermediair.Naam;
        }


        /// <summary>
        /// Zet het schil zo dat het past. Dit betekend dat er niet omgezet hoeft te worden aan de buitenkant
        /// </summary>
        public void ZetPastBuiten()
        {
            mInvoegStatusBuiten = DhInvoegStatusEnum.Past;
            // A fitting outer side gets a minimum of 0 and no maximum. ZetTotaalMax can then still
            // cap it.
            mOmzetIntervalBuiten = new DhBereikInterval();
            mOmzetIntervalBuiten.Minimum = 0d;
        }


        /// <summary>
        /// Zet het schil zo dat er aan de buitenkant omgezet mag worden
        /// </summary>
        /// <param name="Min">De kleinste waarde is je mogelijk is om te omzetten</param>
        /// <param name="Max">De grootste waarde is je mogelijk is om te omzetten</param>
        public void ZetOmzetMagBuiten(double Min, double Max)
        {
            mInvoegStatusBuiten = DhInvoegStatusEnum.OmzettenMag;
            DhBereikInterval aInterval = new DhBereikInterval();
            aInterval.Minimum = Min;
            aInterval.Maximum = Max;
            ZetMinMaxBuiten(aInterval);
        }


        /// <summary>
        /// Zet het schil zo dat er aan de buitenkant omgezet mag worden
        /// </summary>
        /// <remarks>
        /// De omzetwaarden zijn oorspronkelijk onbekend
        /// </remarks>
        public void ZetOmzetMagBuiten()
        {
            mInvoegStatusBuiten = DhInvoegStatusEnum.OmzettenMag;
            // This interval has no bounds at all, so the min and max properties return null until
            // ZetTotaalMax or another interval narrows it.
            mOmzetIntervalBuiten = new DhBereikInterval();
        }


        /// <summary>
        /// Zet het schil zo dat er aan de buitenkant omgezet moet worden
        /// </summary>
        /// <param name="Min">De kleinste waarde is je mogelijk is om te omzetten</param>
        /// <param name="Max">De grootste waarde is je mogelijk is om te omzetten</param>
        public void ZetOmzetMoetBuiten(double Min, double Max)
        {
            mInvoegStatusBuiten = DhInvoegStatusEnum.OmzettenMoet;
            DhBereikInterval aInterval = new DhBereikInterval();
            aInterval.Minimum = Min;
            aInterval.Maximum = Max;
            ZetMinMaxBuiten(aInterval);
        }


        /// <summary>
        /// Zet het schil zo dat er aan de buitenkant omgezet moet worden
        /// </summary>
        /// <param name="Min">De kleinste waarde is je mogelijk is om te omzetten</param>
        public void ZetOmzetMoetBuiten(double Min)
        {
            mInvoegStatusBuiten = DhInvoegStatusEnum.OmzettenMoet;
            // Only a minimum is set here. The upper limit can come later from ZetTotaalMax.
            mOmzetIntervalBuiten = new DhBereikInterval();
            mOmzetIntervalBuiten.Minimum = Min;
        }


        /// <summary>
        /// Zet het schil zo dat het niet past aan de buitenkant.
        /// </summary>
        public void ZetPastNietBuiten()
        {
            mInvoegStatusBuiten = DhInvoegStatusEnum.PastNiet;
            // Dropping the interval makes the min and max properties return null for this side.
            mOmzetIntervalBuiten = null;
        }


        /// <summary>
        /// Zet het schil zo dat het past aan de binnenkant
        /// </summary>
        public void ZetPastBinnen()
        {
            // Inner-side statuses are only allowed when the type has an inner leaf. This keeps the
            // inner status at PastNiet for all other types.
            if (!mHeeftBinnenblad)
            {
                throw new DhException("Als je geen binnenblad hebt dan heb je ook geen invoegstatus " +
                    "aan de binnenkant, sukkel");
            }
            mInvoegStatusBinnen = DhInvoegStatusEnum.Past;
            mOmzetIntervalBinnen = new DhBereikInterval();
            mOmzetIntervalBinnen.Minimum = 0d;
        }


        /// <summary>
        /// Zet het schil zo dat er aan de binnenkant omgezet mag worden
        /// </summary>
        /// <param name="Min">De kleinste waarde is je mogelijk is om te omzetten</param>
        /// <param name="Max">De grootste waarde is je mogelijk is om te omzetten</param>
        public void ZetOmzetMagBinnen(double Min, double Max)
        {
            if (!mHeeftBinnenblad)
            {
                throw new DhException("Als je geen binnenblad hebt dan heb je ook geen invoegstatus " +
                    "aan de binnenkant, sukkel");
            }
            mInvoegStatusBinnen = DhInvoegStatusEnum.OmzettenMag;
            DhBereikInterval aInterval = new DhBereikInterval();
            aInterval.Minimum = Min;
            aInterval.Maximum = Max;
            ZetMinMaxBinnen(aInterval);
        }


        /// <summary>
        /// Zet het schil zo dat er aan de binnenkant omgezet moet worden
        /// </summary>
        /// <param name="Min">De kleinste waarde is je mogelijk is om te omzetten</param>
        /// <param name="Max">De grootste waarde is je mogelijk is om te omzetten</param>
        public void ZetOmzetMoetBinnen(double Min, double Max)
        {
            if (!mHeeftBinnenblad)
            {
                throw new DhException("Als je geen binnenblad hebt dan heb je ook geen invoegstatus " +
                    "aan de binnenkant, sukkel");
            }
            mInvoegStatusBinnen = DhInvoegStatusEnum.OmzettenMoet;
            DhBereikInterval aInterval = new DhBereikInterval();
            aInterval.Minimum = Min;
            aInterval.Maximum = Max;
            ZetMinMaxBinnen(aInterval);
        }


        /// <summary>
        /// Zet het schil zo dat het niet past aan de binnenkant.
        /// </summary>
        public void ZetPastNietBinnen()
        {
            mInvoegStatusBinnen = DhInvoegStatusEnum.PastNiet;
            mOmzetIntervalBinnen = null;
        }


        /// <summary>
        /// Zet het totale maximum van de omzetting.
        /// </summary>
        /// <param name="TotaalMax">
        /// De maximale dikte van deze wat je in/om wilt passen als je het gelijkmiddeld gaat
        /// omzetten in de plaatserring.
        /// 
        /// De waarde NaN geeft aan dat er geen maximum is.
        /// </param>
        /// <remarks>
        /// Bijvoorbeeld je wilt alleen aan de binnenkant wat omzetten omdat je dit principieel niet doet aan
        /// de buitenkant. Totale maximum is nu 25, dus als het schil het standaardschil 35 aan de bulten-
        /// kant past dan weet je dat het binnen kant terwijl ze gelijkmatig maximaal anderhalve cm mogen
        /// verspringen de maximale maat niet meer overschreden mag worden.
        /// </remarks>
        public void ZetTotaalMax(double TotaalMax)
        {
            // A total maximum only makes sense when it is split across two leaves. Types without
            // an inner leaf are rejected with an exception.
            if (!mHeeftBinnenblad)
            {
                throw new DhException("Totale maximum van de omzetting kan alleen gezet worden als je een binnenblad hebt");
            }
            mOmzetMaxTotaal = TotaalMax;
            // When both sides may shift, each side's maximum is the total minus the other side's
            // minimum. For example, with a total of 25, an inner minimum of 10 and an outer
            // minimum of 5, the outer maximum becomes 15 and the inner maximum becomes 20. Each of
            // these is intersected with the existing interval.
            if (OmzettenBuiten && OmzettenBinnen)
            {
                // De invoegafstanden zijn van groot belang, dus daarop moet ook gecorrigeerd worden
                // Eerste check is natuurlijk dat de gewenste minimale buitenkant omzetting kleiner is
                // dan het maximum minus de gewenste minimale binnenkant omzetting
                if ((mOmzetIntervalBinnen.Minimum != null) &&
                    (mOmzetIntervalBuiten.Minimum != null) &&
                    ((double) mOmzetIntervalBinnen.Minimum + (double) mOmzetIntervalBuiten.Minimum > mOmzetMaxTotaal))
                {
                    ZetNietOmzetbaarBuiten();
                    ZetNietOmzetbaarBinnen();
                    return;
                }
                if (mOmzetIntervalBinnen.Minimum != null)
                {
                    DhBereikInterval aInterval = new DhBereikInterval();
                    // The outer maximum is the total minus the inner minimum.
                    aInterval.Maximum = (double) (mOmzetMaxTotaal - (double) mOmzetIntervalBinnen.Minimum);
                    ZetMinMaxBuiten(aInterval);
                }
                if (mOmzetIntervalBuiten.Minimum != null)
                {
                    DhBereikInterval aInterval = new DhBereikInterval();
                    aInterval.Maximum = (double) (mOmzetMaxTotaal - (double) mOmzetIntervalBuiten.Minimum);
                    ZetMinMaxBinnen(aInterval);
                }
            }
            else
            {
                // When only one side may shift, the whole total becomes that side's maximum. If
                // neither side may shift, only mOmzetMaxTotaal is stored.
                if (OmzettenBuiten)
                {
                    DhBereikInterval aInterval = new DhBereikInterval();
                    aInterval.Maximum = mOmzetMaxTotaal;
                    ZetMinMaxBuiten(aInterval);
                }
                else
                {
                    if (OmzettenBinnen)
                    {
                        DhBereikInterval aInterval = new DhBereikInterval();
                        aInterval.Maximum = mOmzetMaxTotaal;
                        ZetMinMaxBinnen(aInterval);
                    }
                }
            }
        }


        /// <summary>
        /// Zet het interval voor het omzetten aan de buitenkant
        /// </summary>
        /// <param name="Interval">
        /// Het interval waarbinnen omgezet mag worden.
        /// </param>
        private void ZetMinMaxBuiten(DhBereikInterval Interval)
        {
            // A side without an interval, such as after PastNiet or a fresh construction, simply
            // takes over the given interval.
            if (mOmzetIntervalBuiten == null)
            {
                mOmzetIntervalBuiten = Interval;
            }
            else
            {
                // Each new interval narrows the existing one by intersection, so limits only ever
                // become stricter. A null (empty) intersection means no shift is possible on this
                // side.
                mOmzetIntervalBuiten = mOmzetIntervalBuiten.BepaalDoorsnede(Interval) as DhBereikInterval;
            }
            if (mOmzetIntervalBuiten == null)
            {
                ZetNietOmzetbaarBuiten();
            }
        }


        /// <summary>
        /// Zet het interval voor het omzetten aan de binnenkant
        /// </summary>
        /// <param name="Interval">
        /// Het interval waarbinnen omgezet mag worden.
        /// </param>
        private void ZetMinMaxBinnen(DhBereikInterval Interval)
        {
            if (mOmzetIntervalBinnen == null)
            {
                mOmzetIntervalBinnen = Interval;
            }
            else
            {
                // The inner side is narrowed the same way as the outer side: intersection, with a
                // null result meaning no shift is possible.
                mOmzetIntervalBinnen = mOmzetIntervalBinnen.BepaalDoorsnede(Interval) as DhBereikInterval;
            }
            if (mOmzetIntervalBinnen == null)
            {
                ZetNietOmzetbaarBinnen();
            }
        }


        /// <summary>
        /// Zet de buitenkant van dit invoegstatus op "past niet"
        /// </summary>
        private void ZetNietOmzetbaarBuiten()
        {
            // This method does not always give PastNiet. A side that had to shift but can no
            // longer do so does not fit. A side that was only allowed to shift is treated as
            // fitting without a shift. Past and PastNiet stay unchanged.
            if (mInvoegStatusBuiten == DhInvoegStatusEnum.OmzettenMoet)
            {
                mInvoegStatusBuiten = DhInvoegStatusEnum.PastNiet;
            }
            else
            {
                if (mInvoegStatusBuiten == DhInvoegStatusEnum.OmzettenMag)
                {
                    mInvoegStatusBuiten = DhInvoegStatusEnum.Past;
                }
            }
        }


        /// <summary>
        /// Zet de binnenkant van dit invoegstatus op "past niet"
        /// </summary>
        private void ZetNietOmzetbaarBinnen()
        {
            if (mInvoegStatusBinnen == DhInvoegStatusEnum.OmzettenMoet)
            {
                mInvoegStatusBinnen = DhInvoegStatusEnum.PastNiet;
            }
            else
            {
                if (mInvoegStatusBinnen == DhInvoegStatusEnum.OmzettenMag)
                {
                    mInvoegStatusBinnen = DhInvoegStatusEnum.Past;
                }
            }
        }
    }
}
