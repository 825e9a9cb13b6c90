namespace Regelgeving.EzieData
{
    using LorsaLin;

    using DhGebouwModel;

    using DhGeometrie;

    using System;



    /// <summary>
    /// Methods voor het opzetten en wijzigen van een gebouwmodel voor ediee
    /// </summary>
    public class EzieModel
    {
        /// <summary>
        /// The building model that every read and write goes through. Most methods check it first
        /// and throw DhException while it is null; the heating, insulation, window and cleaning
        /// writers do not check it.
        /// </summary>
        private DhGebouwModel mGebouwmodel;
        /// <summary>
        /// Cached building id, filled on first read of GebouwId and cleared when a different model
        /// is assigned through the Gebouwmodel property.
        /// </summary>
        private Guid mGebouwId;
        /// <summary>
        /// This id and those below are set by ZoekVereisteObjecten and stay Guid.Empty until it
        /// runs. Throughout the class Guid.Empty stands for "not found", and the add, remove and
        /// read methods test for it before using an id.
        /// </summary>
        private Guid mRekenzoneId;
        private Guid mWoonfunctieId;
        private Guid mAktiviteitWonenId;
        /// <summary>
        /// The living room. It also stands in for the kitchen and the bathroom when the lookup
        /// finds neither, so several of these ids can point at the same room.
        /// </summary>
        private Guid mVerblijfsruimteId;
        /// <summary>
        /// The room that IsVerblijfsruimteMetKook accepts. Hobs, ovens, dishwashers, washing
        /// machines, dryers and fridges are all linked here.
        /// </summary>
        private Guid mKeukenId;
        /// <summary>
        /// The bathroom. Baths, showers, toilets, saunas, pools and the "other" lighting are linked
        /// here, so in a model without a bathroom they all end up in the living room.
        /// </summary>
        private Guid mBadruimteId;
        /// <summary>
        /// The outdoor room is optional. The outdoor lighting methods test it themselves and do
        /// nothing when it is empty, where other rooms would make a method throw.
        /// </summary>
        private Guid mBuitenruimteId;

        /// <summary>
        /// Creates an instance without a model. Gebouwmodel must be assigned before any other call,
        /// since the lookup and every add, remove and read method need a model.
        /// </summary>
        public EzieModel()
        {
            this.mRekenzoneId = Guid.Empty;
            this.mWoonfunctieId = Guid.Empty;
            this.mAktiviteitWonenId = Guid.Empty;
            this.mVerblijfsruimteId = Guid.Empty;
            this.mKeukenId = Guid.Empty;
            this.mBadruimteId = Guid.Empty;
            this.mGebouwId = Guid.Empty;
            this.mGebouwmodel = null;
        }

        /// <summary>
        /// Stores the model without running the room lookup, so every cached id stays empty.
        /// Methods that check the activity or a room id throw DhException until SetEBuddyProfile,
        /// VulGebouwmodelVoorEzie, VerwijderAlleEzieObjecten(true) or the Gebouwmodel setter has
        /// run ZoekVereisteObjecten.
        /// </summary>
        public EzieModel(DhGebouwModel Model)
        {
            this.mRekenzoneId = Guid.Empty;
            this.mWoonfunctieId = Guid.Empty;
            this.mAktiviteitWonenId=Guid.Empty;
            this.mVerblijfsruimteId = Guid.Empty;
            this.mKeukenId = Guid.Empty;
            this.mBadruimteId = Guid.Empty;
            this.mGebouwId = Guid.Empty;
            this.mGebouwmodel = Model;
        }

        /// <summary>
        /// Assigning a model reruns the room lookup, so the cached ids match the model just
        /// assigned, unlike the constructor, which only stores it.
        /// </summary>
        public DhGebouwModel Gebouwmodel
        {
            get { return this.mGebouwmodel; }
            set 
            { 
                // A building id read from an earlier model does not belong to the new one.
                if (this.mGebouwmodel != null && this.mGebouwmodel != value)
                {
                    // Assigning the same model again, or assigning a model where none was set,
                    // keeps the cached building id, including one given through the GebouwId
                    // setter.
                    this.mGebouwId = Guid.Empty;
                }
                // The new model is stored before the lookup, because ZoekVereisteObjecten and
                // GebouwId both read it through this property.
                this.mGebouwmodel = value;
                // The result of the lookup is ignored, so after setting a model without the
                // required rooms, the ids stay empty and later calls throw DhException.
                this.ZoekVereisteObjecten();
            }
        }

        /// <summary>
        /// Returns the id of the single building in the model. A non-empty id given to the setter
        /// is returned as it is and is never checked against the model.
        /// </summary>
        public Guid GebouwId
        {
            get 
            {
                // The id is cached only when the model holds exactly one building. With none, or
                // more than one, it stays empty and the lookup runs again on the next read.
                if (this.mGebouwId == Guid.Empty)
                {
                    if (this.mGebouwmodel != null)
                    {
                        // The building type id is passed to GeefAlleInstanties inside a one-item
                        // list, and the call returns the ids of all instances of that type.
                        DhBasisGuidLijst lijst = new DhBasisGuidLijst();
                        lijst.Add(DeelObjectIds.GebouwType);
                        DhBasisGuidLijst instanties = this.Gebouwmodel.GeefAlleInstanties(lijst);
                        if (instanties.Count == 1)
                        {
                            this.mGebouwId = instanties[0];
                        }
                    }
                }
                return this.mGebouwId;
            }
            set
            {
                // Assigning Guid.Empty here makes the next read search the model again.
                this.mGebouwId = value;
            }
        }

        /// <param name="EnergyAwareness">0 = not at all, 1 =  a little, 2 = wants to be more, 3 = yes</param>
        /// <param name="Presence">0 = not at home (mo-fr), 1 = 20/168 (mo-fr), 2 = 45/168 (mo-fr + mo-fr), 3 = 70/168 sunday</param>
        public bool SetEBuddyProfile(double NrOfKids, double NrOfYoungPeople, double NrOfAdults, double NrOfSeniors, int EnergyAwareness, int Presence)
        {
            if (NrOfKids<0 && NrOfYoungPeople<0 && NrOfAdults<0 && NrOfSeniors<0)
            {
                return false; // at least one person expected
            }
            
            // Awareness runs 0..3 here, one level fewer than VulGebouwmodelVoorEzie accepts. Each
            // value selects one row in the heating, shower, appliance-year and usage-label tables
            // below.
            if (EnergyAwareness<0 || EnergyAwareness>3)
            {
                return false; // valid range
            }
            // Presence runs 0..3 and selects the weekly hours-at-home table below; it also sets
            // the cooking and screen-use rates further on.
            if (Presence < 0 || Presence > 3)
            {
                return false; // valid range
            }

            // The lookup must come before the clean-up and all Wijzig calls, because these read
            // the room ids it sets and throw DhException on an empty one.
            if (!this.ZoekVereisteObjecten())
            {
                // A failed lookup returns before any person or appliance has been changed, so the
                // caller can rely on the model being untouched apart from the living activity the
                // lookup may create.
                return false;
            }

            // Everything is removed from every room of every living function first, so the profile
            // replaces, rather than adds to, any appliances already in the model. Persons are not
            // removed by this branch; the Wijzig calls below replace each age group themselves.
            this.VerwijderAlleEzieObjecten(false);


            // totalFamily drives the dishwasher, washer, dryer and hand-washing rates. Fractional
            // counts are allowed, so 1.5 adults and 2 kids give 3.5.
            double totalFamily = NrOfKids + NrOfYoungPeople + NrOfAdults + NrOfSeniors;

            double kids = 0;
            double youth = 0;
            double adults = 0;
            double seniors = 0;
            // Each case sets weekly hours at home for the four age groups. The per-group values
            // are never written on their own; they only feed avgHoursPresent, thermostatDays and
            // avgThermostatCorrection.
            switch (Presence)
            {
                case 0:// works
                    kids = 0;
                    youth = 0;
                    // Adults and seniors get 42 and 56 in every case, so only the kids and youth
                    // values change with Presence.
                    adults = 6*7;
                    seniors = 8*7;
                    break;
                case 1: // school/work
                    kids = 10;
                    youth = 10;
                    adults = 6*7;
                    seniors = 8*7;
                    break;
                case 2: // part time works
                    kids = 10;
                    youth = 35;
                    adults = 6*7;
                    seniors = 8*7;
                    break;
                case 3:
                default: // stay home
                    // Presence 3 puts kids and youth at 35 each, the highest values in the table,
                    // which is what makes avgHoursPresent reach 24 and thermostatDays reach 0.
                    kids = 35;
                    youth = 35;
                    adults = 6*7;
                    seniors = 8*7;
                    break;
            }
            // Average hours at home per day, shared by all four age groups. For example, Presence
            // 1 gives (10 + 10 + 42 + 56) / 7 = 118 / 7 ≈ 16.9. Presence 0 gives 14 and Presence 3
            // gives 24.
            double avgHoursPresent = (kids + youth + adults + seniors) / 7.0;

            // All four age groups get the same avgHoursPresent, so the model cannot tell which
            // group is home more; each call replaces that group's record with one holding its
            // count and these hours.
            this.WijzigKinderen(NrOfKids, avgHoursPresent);
            this.WijzigJongeren(NrOfYoungPeople, avgHoursPresent);
            this.WijzigVolwassenen(NrOfAdults, avgHoursPresent);
            this.WijzigSenioren(NrOfSeniors, avgHoursPresent);

            // heating
            double thermostat;
            double nonHeated;
            double thermostatHours;
            double hoursPresent=0;
            // The setback days shrink as the household is home more. Presence 0 gives 16 - 42/7 =
            // 10, Presence 1 gives 16 - 62/7 ≈ 7.1, and Presence 3 gives 16 - 112/7 = 0, before
            // the awareness bonus below.
            double thermostatDays = 16 - (kids + youth + adults) / 7.0;
            // Higher awareness lowers the thermostat from 22 to 21, 19 and 18 and raises the
            // unheated floor share from 0 to 30, 50 and 70 %. The same switch sets the lamp count
            // and lamp wattage used for the living room.
            switch (EnergyAwareness)
            {
                case 0: // no
                default:
                    thermostat = 22;
                    // Levels 0 and 1 add no setback days; only 2 and 3 add 8. Presence 3 with
                    // awareness 3 therefore gives 0 + 8 = 8.
                    thermostatDays += 0;
                    nonHeated = 0;
                    // thermostatHours ends up as the number of living-room lamps: 10, 8, 6 or 4 as
                    // awareness rises.
                    thermostatHours = 10;
                    // hoursPresent ends up as the wattage of each living-room lamp: 50, 40, 10 or
                    // 5 as awareness rises. It is stored divided by 1000.
                    hoursPresent = 50;
                    break;
                case 1: // a little
                    thermostat = 21;
                    thermostatDays += 0;
                    nonHeated = 30;
                    thermostatHours = 8;
                    hoursPresent = 40;
                    break;
                case 2: // more
                    thermostat = 19;
                    // With Presence 0 this gives 10 + 8 = 18 setback days, and with Presence 1
                    // about 7.1 + 8 = 15.1.
                    thermostatDays += 8;
                    nonHeated = 50;
                    thermostatHours = 6;
                    hoursPresent = 10;
                    break;
                case 3: // yes
                    thermostat = 18;
                    thermostatDays += 8;
                    nonHeated = 70;
                    thermostatHours = 4;
                    hoursPresent = 5;
                    break;
            }

            // The setback days go in as the fourth argument, which WijzigVerwarming stores as the
            // night setback. The third argument, the setback per week, is 0 here.
            this.WijzigVerwarming(thermostat, nonHeated, 0, thermostatDays);
            // The per-day weighting uses a quarter of the kids' and youths' hours and half of the
            // adults' hours. For Presence 1 this is (2.5 + 2.5 + 21) / 7 ≈ 3.71.
            double avgThermostatCorrection = (kids / 4 + youth / 4 + adults / 2) / 7.0; 
            // The three arguments become lamp count, daily use and wattage in
            // WijzigVerlichtingVerblijf. thermostatHours is a whole number in every branch, so the
            // conversion does not round.
            this.WijzigVerlichtingVerblijf(Convert.ToInt32(thermostatHours), avgThermostatCorrection, hoursPresent);

            // This maps Presence 0..3 onto 1, 3, 5, 7 uses per week.
            int presenceVal = 2 * Presence + 1;
            // The multiplier is 1.5 for awareness 0, 0.5 for awareness 3, and 1 otherwise. It is
            // passed as the hours per use.
            double factor = EnergyAwareness == 0 ? 1.5 : (EnergyAwareness >= 3 ? 0.5 : 1);
            // Awareness 0 and 1 get an induction hob and an electric oven, 2 and 3 get gas for
            // both. Awareness 0 with Presence 2 gives 5 uses a week of 1.5 hours each for the hob.
            if (EnergyAwareness == 0 || EnergyAwareness == 1)
            {
                this.WijzigFornuis(EzieFornuisType.Inductie, presenceVal, factor);
                // The oven gets the same weekly uses and hours per use as the hob, so its use also
                // follows Presence and awareness rather than household size.
                this.WijzigOven(EzieOvenType.Elektrisch, presenceVal, factor);
            }
            else
            {
                this.WijzigFornuis(EzieFornuisType.Gas, presenceVal, factor);
                this.WijzigOven(EzieOvenType.Gas, presenceVal, factor);
            }

            // shower
            double piShower = 3*NrOfKids + 4*NrOfYoungPeople + 5*NrOfAdults + 4*NrOfSeniors;
            // Eight minutes is the base, moved by at most 2 up or down in the switch below;
            // seniors lose 2 more in the weighted average.
            double showerMinutes = 8;
            EzieDouchekopType showerType = EzieDouchekopType.Traditioneel;
            // The switch gives 10 minutes with a luxury head at level 0, 9 with a traditional head
            // at 1, 7 water-saving at 2 and 6 water-saving at 3.
            switch (EnergyAwareness)
            {
                case 0: // no
                default:
                    showerMinutes += 2;
                    showerType = EzieDouchekopType.Luxe;
                    break;
                case 1: // a little
                    showerMinutes += 1;
                    showerType = EzieDouchekopType.Traditioneel;
                    break;
                case 2: // more
                    showerMinutes -= 1;
                    showerType = EzieDouchekopType.Waterbesparend;
                    break;
                case 3: // yes
                    showerMinutes -= 2;
                    showerType = EzieDouchekopType.Waterbesparend;
                    break;
            }
            double showerMinutesAvg = 0;
            // The guard keeps an empty household from dividing by zero; it then stores 0 minutes.
            if (piShower > 0)
            {
                // Seniors shower 2 minutes shorter than the others. For example, with awareness 1
                // (9 minutes), 2 adults and 1 senior give (10·9 + 4·7) / 14 = 118 / 14 ≈ 8.4
                // minutes.
                showerMinutesAvg = (3 * NrOfKids * showerMinutes + 4 * NrOfYoungPeople * showerMinutes + 5 * NrOfAdults * showerMinutes + 4 * NrOfSeniors * (showerMinutes - 2)) / piShower;
            }
            // Only the weighted average reaches the model, where VoegDoucheToe writes it on both
            // the tray and the head together with piShower.
            this.WijzigDouche(piShower, showerMinutesAvg, showerType);

            // toilet
            bool toilet = true; // everyone has a toilet
            // WijzigToilet first removes every toilet in the bathroom and then adds one, so this
            // profile always ends with a single toilet whose flush limiter is true.
            this.WijzigToilet(toilet);

            // washing&drying
            int year;
            bool energyLabel;
            // Awareness sets the appliance build year to 2001, 2006, 2011 or 2016, and the
            // energy-aware flag to true only for levels 2 and 3.
            switch (EnergyAwareness)
            {
                case 0: // no
                default:
                    year = 2001;
                    energyLabel = false;
                    break;
                case 1: // a little
                    year = 2006;
                    energyLabel = false;
                    break;
                case 2: // more
                    year = 2011;
                    energyLabel = true;
                    break;
                case 3: // yes
                    year = 2016;
                    energyLabel = true;
                    break;
            }
            // There are 0.17 dishwasher runs per person per day. For example, 4 people give 4 ·
            // 0.17 · 7 = 4.76 per week.
            double washing = totalFamily * 0.17*7;
            // This is the build-year overload, so the dishwasher gets "fabricagejaar" and no
            // "uitvoering"; reading it back needs the year form of GeefVaatwasser.
            this.WijzigVaatwasser(washing, year, energyLabel);

            // There are 0.24 washes per person per day, and the dryer runs as often as the washer.
            // For example, 4 people give 6.72 per week.
            washing = totalFamily * 0.24 * 7;
            double drying = washing;
            // Washer and dryer use the same build-year overload with the same year and flag as the
            // dishwasher.
            this.WijzigWasmachine(washing,year,energyLabel);
            this.WijzigDroger(drying,year,energyLabel);

            // schoonmaken
            double wiping = 1;  // once a week
            // For 4 people, this gives 9.24 hand dish washes and 0.84 hand laundry washes per
            // week.
            double rinsing = totalFamily * 0.33 * 7;
            double hand = totalFamily * 0.03 * 7;
            // WijzigReinigen writes all three values onto the living function, replacing any
            // earlier values there.
            this.WijzigReinigen(wiping, rinsing, hand);

            // Presence 0..3 becomes 2..5 hours of daily use for every TV and computer.
            int pesenceComp = Presence + 2;
            // There is one TV and one computer per young person plus one. Convert.ToInt32 rounds
            // halves to even, so 1.5 young people gives 2, not 3.
            int nrTV = Convert.ToInt32(NrOfYoungPeople + 1);
            // Level 3 gets LED TVs and laptops, levels 1 and 2 get traditional TVs and modern
            // desktops, and level 0 gets traditional TVs and old desktops.
            if (EnergyAwareness == 3 || EnergyAwareness == 4)
            {
                this.WijzigTelevisies(nrTV, EzieTvType.LED, pesenceComp);
                this.WijzigComputers(nrTV, EzieComputerType.Laptop, pesenceComp);
            }
            else if (EnergyAwareness == 1 || EnergyAwareness == 2)
            {
                this.WijzigTelevisies(nrTV, EzieTvType.Traditioneel, pesenceComp);
                this.WijzigComputers(nrTV, EzieComputerType.ModerneDesktop, pesenceComp);
            }
            else
            {
                this.WijzigTelevisies(nrTV, EzieTvType.Traditioneel, pesenceComp);
                this.WijzigComputers(nrTV, EzieComputerType.OudeDesktop, pesenceComp);
            }

            // classA is used as the number of fridges passed to WijzigKoelkasten.
            int classA = 1;
            // More than 4 people in total gives a second fridge.
            if (NrOfKids + NrOfYoungPeople + NrOfAdults + NrOfSeniors > 4)
            {
                classA = 2;
            }
            // The fridge uses the same build year as the washing appliances chosen above.
            this.WijzigKoelkasten(classA, year);

            string kitchenLabel;
            string applianceLabel;
            // Awareness 0 maps to "spaarzaam" and 3 to "intensief" here. These strings are written
            // as they are into the usage property of the kitchen and the living room.
            switch (EnergyAwareness)
            {
                case 0: // no
                    kitchenLabel = "spaarzaam";
                    applianceLabel = "spaarzaam";
                    break;
                case 1: // a little
                case 2: // more
                    kitchenLabel = "gemiddeld";
                    applianceLabel = "gemiddeld";
                    break;
                case 3: // yes
                default:
                    kitchenLabel = "intensief";
                    applianceLabel = "intensief";
                    break;
            }
            // WijzigeOverigeApparatuur writes kitchenLabel to the kitchen and applianceLabel to
            // the living room; in this method the two strings are equal in every case.
            this.WijzigeOverigeApparatuur(kitchenLabel, applianceLabel);
            return true;
        }

        /// <param name="Energiebewustheid">0 = helemaal niet, 1 = een beetje, 2 = wil wel, 3 = ja, 4 = steeds</param>
        /// <param name="Aanwezigheid">0 = niet aanwezig ma-vrij, 1 = 20/168 ma-vrij, 2 = 45/168 ma-vrij, 3 = ma-vrij + zo, 4 = 84/168, 5=84/168 + haalt avond 5% uit na 18:00 op werkdagen 6 = nog meer</param>
        public bool VulGebouwmodelVoorEzie(double AantalKinderen, double AantalJongeren, double AantalVolwassenen, double AantalSenioren, int Energiebewustheid, int Aanwezigheid)
        {

            if (AantalKinderen < 0 && AantalJongeren < 0 && AantalVolwassenen < 0 && AantalSenioren < 0)
            {
                return false; // er moet minimaal 1 persoon zijn
            }
            // Awareness up to 4 and presence up to 6 are accepted here, a wider range than
            // SetEBuddyProfile allows.
            if (Energiebewustheid < 0 || Energiebewustheid > 4)
            {
                return false; // valid range
            }
            // Presence drives the hours at home, the setback, lamp use, cooking, dishwasher runs
            // and screen hours below.
            if (Aanwezigheid < 0 || Aanwezigheid > 6)
            {
                return false; // valid range
            }
            // Nothing is removed up front. Each appliance group this method touches is replaced by
            // its own Wijzig call, and groups it does not touch, such as aircos, heaters or
            // saunas, stay as they are.
            if (!this.ZoekVereisteObjecten())
            {
                return false;
            }

            // totaalFamilie is only used for the lamp-count tests below; the washing and fridge
            // rules add the four counts again themselves.
            double totaalFamilie = AantalKinderen + AantalJongeren + AantalVolwassenen + AantalSenioren;

            // personen in woonfunctie
            double UurAanwezig = 8 + 20.0 / 7.5 * Aanwezigheid;
            // UurAanwezig rises by 20 / 7.5 ≈ 2.67 hours per presence step: 8 at level 0, about 16
            // at level 3 and 24 at level 6. Every age group gets the same value.
            this.WijzigKinderen(AantalKinderen, UurAanwezig);
            this.WijzigJongeren(AantalJongeren, UurAanwezig);
            this.WijzigVolwassenen(AantalVolwassenen, UurAanwezig);
            this.WijzigSenioren(AantalSenioren, UurAanwezig);

            // verwarmen
            double thermostaat = 22 - Energiebewustheid;
            // The unheated share of the floor is 10 % at level 0 and 90 % at level 4.
            double percOnverwarmd = 10 + Energiebewustheid*20;
            // The weekly setback days fall as presence rises, from 6 at level 0 to 0 at level 6.
            double thermostaatVerlaging = 6 - Aanwezigheid;
            // thermostaatVerlagingDagen goes in as the fourth argument, which WijzigVerwarming
            // stores unchanged as the night setback, while thermostaatVerlaging goes in as the
            // third and is stored times 52.
            double thermostaatVerlagingDagen = 20;
            // The setback runs 2, 6, 10 or 14 for levels 0..3 and jumps to 20 at level 4.
            if (Energiebewustheid < 4)
            {
                thermostaatVerlagingDagen = 2 + 4 * Energiebewustheid;
            }
            // Awareness 2 with presence 3 writes 20 degrees, 50 % unheated, 3 · 52 = 156 for the
            // setback and 10 for the night setback.
            this.WijzigVerwarming(thermostaat, percOnverwarmd, thermostaatVerlaging, thermostaatVerlagingDagen);

            // The values written are 90 % at level 0 down to 10 % at level 4. The called method
            // names them as share open.
            double percBinnendeurenDicht = 90 - Energiebewustheid * 20;
            double percGordijnenLuikenDicht = 90 - Energiebewustheid * 20;
            // Sun shading is fixed at 50 % whatever the awareness or presence level.
            double percZonweringDicht = 50;
            // All three percentages are written onto the living function, not onto the calculation
            // zone.
            this.WijzigBeinvloedingIsolatie(percBinnendeurenDicht, percGordijnenLuikenDicht, percZonweringDicht);

            // Windows are fixed at 10 % open and 1 for daily airing, and are written onto the
            // calculation zone; neither input level changes them.
            double percRamenOpen = 10;
            double dagRamenOpen = 1;
            this.WijzigOpenRamen(percRamenOpen, dagRamenOpen);

            // Eight lamps is the default for every household that the two tests below do not
            // match.
            int aantalL = 8;
            // A household of one or two persons who are all seniors gets 4 lamps. The check comes
            // first, so a single senior gets 4, not 6.
            if (totaalFamilie <= 2 && totaalFamilie == AantalSenioren)
            {
                aantalL = 4; // senioren
            }
            else if (totaalFamilie == 1 && AantalVolwassenen == 1)
            {
                aantalL = 6; // 1 volwassene
            }
            double gebruikL = 2.0;
            // Presence 0..1 gives 2 hours of lamp use per day, 2..4 gives 3, and 5..6 gives 4.
            if (Aanwezigheid >= 2 && Aanwezigheid <= 4)
            {
                gebruikL = 3; // 45 uur of 68 uur per week aanwezig
            }
            else if (Aanwezigheid > 4)
            {
                gebruikL = 4; // 84 uur per week aanwezig
            }
            // Awareness 0 and 1 get 50 W lamps and levels 2 to 4 get 10 W. Each lamp is stored in
            // kilowatts, so 50 becomes 0.05.
            double GebbinnenL = 10;
            if (Energiebewustheid < 2)
            {
                GebbinnenL = 50;
            }
            // GebbinnenL is passed as the lamp wattage. aantalL is an int, so this calls the
            // overload that adds one lamp per count.
            this.WijzigVerlichtingVerblijf(aantalL, gebruikL, GebbinnenL);

            // toestellen  in verblijfsruimte
            double aanwezig = Aanwezigheid + 1;

            // keuken
            double nrOfCooks = 0.5;
            // Households with any kids or youths count as one full cook; otherwise they count as
            // half.
            if ((AantalKinderen + AantalJongeren) > 0)
            {
                nrOfCooks = 1;
            }
            // The hob is always gas here, used presence + 1 times a week for nrOfCooks hours each
            // time. A household with kids at presence 2 gets 3 uses of 1 hour.
            this.WijzigFornuis(EzieFornuisType.Gas, aanwezig, nrOfCooks);
            // The oven is used a third as often as the hob. For example, Aanwezigheid 2 gives 3 /
            // 3 = 1 bake per week.
            double nrOfBakes = aanwezig / 3;
            // The oven is always electric and uses the same hours per use as the hob.
            this.WijzigOven(EzieOvenType.Elektrisch, nrOfBakes, nrOfCooks);

            // This is daily shower rates per age group times 7. For example, 2 adults and 2 kids
            // give 7 · (1.64 + 0.88) = 17.64 per week.
            double nrOfWashes = 7 * ((0.44 * AantalKinderen) + (.66 * AantalJongeren) + (.82 * AantalVolwassenen)+(.76 * AantalSenioren));
            // Shower minutes are 12 at awareness 0, 5 at awareness 4 and 8 otherwise.
            double nrOfMin = 8;
            if (Energiebewustheid == 4)
            {
                nrOfMin = 5;
            }
            else if (Energiebewustheid == 0)
            {
                nrOfMin = 12;
            }
            // The head type is always traditional in this method, so only the minutes and the
            // weekly count vary.
            this.WijzigDouche(nrOfWashes, nrOfMin, EzieDouchekopType.Traditioneel);
            
            bool wc = true;
            this.WijzigToilet(wc);

            // Households without kids or youths get no bath count and the WijzigBad call is
            // skipped.
            double nrOfbaths = 0;
            if ((AantalKinderen + AantalJongeren) > 0)
            {
                // Math.Round rounds halves to even, so one kid or youth gives 0.5 → 0 baths, and
                // three give 1.5 → 2.
                nrOfbaths = Math.Round((AantalKinderen + AantalJongeren) / 2, 0);
            }
            // With no baths, WijzigBad is skipped, so any bath already in the model stays.
            if (nrOfbaths > 0)
            {
                // WijzigBad removes every bath in the bathroom before adding one with this weekly
                // use.
                this.WijzigBad(nrOfbaths);
            }

            // Awareness 0 gives Traditioneel, 4 gives ExtraZuinig and 1 to 3 give Zuinig. The
            // value is written as the appliance's "uitvoering" text through ToStringNL.
            EzieApparaatVerbruikType verbruikType = EzieApparaatVerbruikType.Zuinig;
            if (Energiebewustheid == 4)
            {
                verbruikType = EzieApparaatVerbruikType.ExtraZuinig; 
            }
            else if (Energiebewustheid == 0)
            {
                verbruikType = EzieApparaatVerbruikType.Traditioneel; 
            }
            // Only awareness 3 and 4 mark the washing appliances as energy-aware.
            bool energiebewust = false;
            if (Energiebewustheid == 3 || Energiebewustheid == 4)
            {
                energiebewust = true;
            }


            // The dishwasher runs presence + 1 times a week whatever the household size; presence
            // 6 gives 7.
            double keerPerWeek = Aanwezigheid + 1;
            // This is the usage-type overload, so the dishwasher gets an "uitvoering" text instead
            // of a build year.
            this.WijzigVaatwasser(keerPerWeek, verbruikType, energiebewust);


            // For example, 4 persons give 4 · 7 · 0.26 = 7.28 washes. The dryer then runs 7.28 ·
            // 0.5 + 1 = 4.64 times per week.
            double waswasKeerPerWeek = (AantalKinderen + AantalJongeren + AantalVolwassenen + AantalSenioren) * 7 * 0.26; // 1 x per 3.8 per persoon
            double drogerKeerPerWeek = waswasKeerPerWeek * 0.5+1;                   // 1 x per 2 wasbeurten
            this.WijzigWasmachine(waswasKeerPerWeek, verbruikType, energiebewust);
            this.WijzigDroger(drogerKeerPerWeek, verbruikType, energiebewust);

            // These cleaning values are fixed, unlike SetEBuddyProfile, which scales them with
            // household size.
            double reinigenNatKeerPerWeek = 0;
            double afwassenKeerPerWeek = 0;
            double handwassenKeerPerWeek = 1;
            // The three values are written onto the living function, replacing any earlier ones.
            this.WijzigReinigen(reinigenNatKeerPerWeek, afwassenKeerPerWeek, handwassenKeerPerWeek);

            // Appliance hours per day for Aanwezigheid 0..6 are 1, 2, 3, 3, 4, 4 and 5.
            int aanwezigheidAppraat = (int)Aanwezigheid + 1;
            if (Aanwezigheid==3)
            {
                aanwezigheidAppraat = 3;
            }
            else if (Aanwezigheid==4 || Aanwezigheid==5)
            {
                aanwezigheidAppraat = 4;
            }
            else if (Aanwezigheid == 6)
            {
                aanwezigheidAppraat = 5;
            }
            // There is one TV and computer per young person plus one, with halves rounded to even
            // by Convert.ToInt32.
            int NrOfTV = Convert.ToInt32(AantalJongeren + 1);
            if (Energiebewustheid == 3 || Energiebewustheid == 4)
            {
                this.WijzigTelevisies(NrOfTV, EzieTvType.LED, aanwezigheidAppraat);
                this.WijzigComputers(NrOfTV, EzieComputerType.Laptop, aanwezigheidAppraat);
            }
            else if (Energiebewustheid == 1 || Energiebewustheid == 2)
            {
                this.WijzigTelevisies(NrOfTV, EzieTvType.Traditioneel, aanwezigheidAppraat);
                this.WijzigComputers(NrOfTV, EzieComputerType.ModerneDesktop, aanwezigheidAppraat);
            }
            else
            {
                this.WijzigTelevisies(NrOfTV, EzieTvType.Traditioneel, aanwezigheidAppraat);
                this.WijzigComputers(NrOfTV, EzieComputerType.OudeDesktop, aanwezigheidAppraat);
            }

            // More than four people give two fridges, so fractional counts such as 4.5 already
            // give two.
            int aantalKoelkasten = 1;
            if (AantalKinderen + AantalJongeren + AantalVolwassenen + AantalSenioren > 4)
            {
                aantalKoelkasten = 2;
            }
            // The usage-type overload writes the same "uitvoering" text as the washing appliances.
            this.WijzigKoelkasten(aantalKoelkasten, verbruikType);
            // Each level 0..4 picks its own pair of kitchen and appliance usage strings. Both are
            // written to the model as they are.
            string gebruikKeuken = string.Empty;
            string gebruikAppara  = string.Empty;
            if (Energiebewustheid == 4)
            {
                gebruikKeuken = "spaarzaam";
                gebruikAppara = "spaarzaam";
            }
            else if (Energiebewustheid == 3)
            {
                gebruikKeuken = "spaarzaam";
                gebruikAppara = "gemiddeld";
            }
            else if (Energiebewustheid == 2)
            {
                gebruikKeuken = "gemiddeld";
                gebruikAppara = "gemiddeld";
            }
            else if (Energiebewustheid == 1)
            {
                gebruikKeuken = "gemiddeld";
                gebruikAppara = "intensief";
            }
            else
            {
                gebruikKeuken = "intensief";
                gebruikAppara = "intensief";
            }
            // Both labels go to the same property name on the kitchen and the living room; in a
            // model without a kitchen the appliance label written second is the one kept.
            this.WijzigeOverigeApparatuur(gebruikKeuken, gebruikAppara);
            return true;
        }

        /// <summary>
        /// Verwijdert alle ediee apparaten 
        /// </summary>
        /// <param name="AlleenEigenRuimtes">true = alleen de aangemaakte verblijfsruimtes, 
        /// false = ook wc, wasruimte, badkamer, etc</param>
        public void VerwijderAlleEzieObjecten(bool AlleenEigenRuimtes = true)
        {
            // Only the rooms this class resolved are cleared here. If the lookup fails, nothing is
            // removed and no exception is thrown.
            if (AlleenEigenRuimtes)
            {
                // Running the lookup again refreshes the cached ids from the current model before
                // anything is removed.
                if (this.ZoekVereisteObjecten())
                {
                    // Each call below throws DhException on an empty room id, but the lookup has
                    // just found every required id, and the outdoor lighting call skips itself
                    // when that room is missing.
                    this.VerwijderAlleAircos();
                    this.VerwijderAlleBaden();
                    this.VerwijderAlleComputers();
                    this.VerwijderAlleDouches();
                    this.VerwijderAlleDrogers();
                    this.VerwijderAlleFornuizen();
                    this.VerwijderAlleKachels();
                    this.VerwijderAlleKoelkasten();
                    this.VerwijderAlleOvens();
                    // Persons are only removed in this branch; the other branch clears rooms and
                    // leaves persons in place.
                    this.VerwijderAllePersonen();
                    this.VerwijderAlleSaunas();
                    this.VerwijderAlleTelevisies();
                    this.VerwijderAlleToiletten();
                    this.VerwijderAlleVaatwassers();
                    this.VerwijderAlleWasmachines();
                    this.VerwijderAlleWaterbedden();
                    this.VerwijderAlleZonnebanken();
                    this.VerwijderAlleZwembaden();

                    // The "other" lighting is cleared from the bathroom id, which can be the
                    // living room itself in a model without a bathroom.
                    this.VerwijderVerlichtingBuiten();
                    this.VerwijderVerlichtingOverige();
                    this.VerwijderVerlichtingVerblijf();
                }
            }
            else
            {
                // This branch walks every building part, zone and living function, and clears
                // every room in it. Unlike the true branch, it does not remove persons. It does
                // not reset the cached room ids.
                DhBasisGuidLijst klimzones = this.Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(this.GebouwId);
                foreach (Guid gklIo in klimzones)
                {
                    // Only building parts that IsGBO accepts are searched, along the same route
                    // ZoekVereisteObjecten takes to find the rooms.
                    if (RegelgevingDataExtractor.IsGBO(this.Gebouwmodel, gklIo))
                    {
                        DhBasisGuidLijst rekenzones = RegelgevingDataExtractor.GeefKlimatiseringszones(this.Gebouwmodel, gklIo);
                        foreach (Guid rekzonId in rekenzones)
                        {
                            DhBasisGuidLijst froepen = this.Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(rekzonId);
                            foreach (Guid froepIo in froepen)
                            {
                                if (RegelgevingDataExtractor.IsRekenzone(this.Gebouwmodel, froepIo))
                                {
                                    DhBasisGuidLijst ruimtefuncs = this.Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(froepIo);
                                    foreach (Guid rufunIo in ruimtefuncs)
                                    {
                                        if (RegelgevingDataExtractor.IsWoonfunctie(this.Gebouwmodel, rufunIo))
                                        {
                                            // Reusing froepen here does not affect the outer
                                            // foreach, which keeps iterating the list it started
                                            // with.
                                            froepen = this.Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(rufunIo);
                                            foreach (Guid frpIo in froepen)
                                            {
                                                // Every room in every group under each living
                                                // function is cleared, not only the rooms whose ids
                                                // are cached, so a model with several living rooms
                                                // or bathrooms is cleared in full.
                                                DhBasisGuidLijst ruimten = this.Gebouwmodel.GeefRuimtegroepRuimtes(frpIo);
                                                foreach (Guid ruimteId in ruimten)
                                                {
                                                    this.VerwijderAlleAircos(ruimteId);
                                                    this.VerwijderAlleBaden(ruimteId);
                                                    this.VerwijderAlleComputers(ruimteId);
                                                    this.VerwijderAlleDouches(ruimteId);
                                                    this.VerwijderAlleDrogers(ruimteId);
                                                    this.VerwijderAlleFornuizen(ruimteId);
                                                    this.VerwijderAlleKachels(ruimteId);
                                                    this.VerwijderAlleKoelkasten(ruimteId);
                                                    this.VerwijderAlleOvens(ruimteId);
                                                    this.VerwijderAlleSaunas(ruimteId);
                                                    this.VerwijderAlleTelevisies(ruimteId);
                                                    this.VerwijderAlleToiletten(ruimteId);
                                                    this.VerwijderAlleVaatwassers(ruimteId);
                                                    this.VerwijderAlleWasmachines(ruimteId);
                                                    this.VerwijderAlleWaterbedden(ruimteId);
                                                    this.VerwijderAlleZonnebanken(ruimteId);
                                                    this.VerwijderAlleZwembaden(ruimteId);
                                                    // The private overload removes every item in the
                                                    // room that IsVerlichting accepts, whichever method
                                                    // added it.
                                                    this.VerwijderVerlichting(ruimteId);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Removes every person linked to the cached living activity. Throws DhException when no
        /// model is set or the lookup has not yet found or created the activity.
        /// </summary>
        public void VerwijderAllePersonen()
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            // The activity id is only set by ZoekVereisteObjecten, so this check fails on an
            // instance whose lookup has never run.
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            // Every person linked to the living activity is removed, whatever their age group.
            DhBasisGuidLijst personen = this.Gebouwmodel.GeefAktiviteitPersonen(this.mAktiviteitWonenId);
            foreach (Guid persoon in personen)
            {
                this.Gebouwmodel.VerwijderInstantie(persoon);
            }
        }


        /// <summary>
        /// Only records that IsSenior accepts are removed, so the other age groups keep their
        /// records.
        /// </summary>
        public void VerwijderAlleSenioren()
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            DhBasisGuidLijst personen = this.Gebouwmodel.GeefAktiviteitPersonen(this.mAktiviteitWonenId);
            foreach (Guid persoon in personen)
            {
                if (RegelgevingDataExtractor.IsSenior(this.Gebouwmodel, persoon))
                {
                    this.Gebouwmodel.VerwijderInstantie(persoon);
                }
            }
        }


        /// <summary>
        /// Only records that IsVolwassene accepts are removed; the other groups are left alone.
        /// </summary>
        public void VerwijderAlleVolwassenen()
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            DhBasisGuidLijst personen = this.Gebouwmodel.GeefAktiviteitPersonen(this.mAktiviteitWonenId);
            foreach (Guid persoon in personen)
            {
                if (RegelgevingDataExtractor.IsVolwassene(this.Gebouwmodel, persoon))
                {
                    this.Gebouwmodel.VerwijderInstantie(persoon);
                }
            }
        }


        /// <summary>
        /// Only records that IsJongere accepts are removed; the other groups are left alone.
        /// </summary>
        public void VerwijderAlleJongeren()
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            DhBasisGuidLijst personen = this.Gebouwmodel.GeefAktiviteitPersonen(this.mAktiviteitWonenId);
            foreach (Guid persoon in personen)
            {
                if (RegelgevingDataExtractor.IsJongere(this.Gebouwmodel, persoon))
                {
                    this.Gebouwmodel.VerwijderInstantie(persoon);
                }
            }
        }


        /// <summary>
        /// Only records that IsKind accepts are removed; the other groups are left alone.
        /// </summary>
        public void VerwijderAlleKinderen()
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            DhBasisGuidLijst personen = this.Gebouwmodel.GeefAktiviteitPersonen(this.mAktiviteitWonenId);
            foreach (Guid persoon in personen)
            {
                if (RegelgevingDataExtractor.IsKind(this.Gebouwmodel, persoon))
                {
                    this.Gebouwmodel.VerwijderInstantie(persoon);
                }
            }
        }

        /// <summary>
        /// Adds one senior record linked to the living activity and returns its id. When the model
        /// returns no id, Guid.Empty is returned and no link or property is written.
        /// </summary>
        public Guid VoegSeniorToe(double Aantal, double UurAanwezig)
        {
            Guid gebruikerId = Guid.Empty;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            // The person record holds a count and average hours, so one instance stands for a
            // whole age group.
            gebruikerId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.PersoonSenior, null);
            if (gebruikerId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelPersoon(gebruikerId, this.mAktiviteitWonenId);
                // The count is a double, so a record can stand for a fractional number of persons,
                // such as 1.5.
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(gebruikerId, "aantal", Aantal);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(gebruikerId, "gemiddeld aantal uren thuis per dag", UurAanwezig);
            }
            return gebruikerId;
        }


        /// <summary>
        /// Same as VoegSeniorToe, but creates an adult record.
        /// </summary>
        public Guid VoegVolwasseneToe(double Aantal, double UurAanwezig)
        {
            Guid gebruikerId = Guid.Empty;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            gebruikerId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.PersoonVolwassene, null);
            if (gebruikerId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelPersoon(gebruikerId, this.mAktiviteitWonenId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(gebruikerId, "aantal", Aantal);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(gebruikerId, "gemiddeld aantal uren thuis per dag", UurAanwezig);
            }
            return gebruikerId;
        }


        /// <summary>
        /// Same as VoegSeniorToe, but creates a young person record.
        /// </summary>
        public Guid VoegJongereToe(double Aantal, double UurAanwezig)
        {
            Guid gebruikerId = Guid.Empty;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            gebruikerId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.PersoonJongere, null);
            if (gebruikerId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelPersoon(gebruikerId, this.mAktiviteitWonenId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(gebruikerId, "aantal", Aantal);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(gebruikerId, "gemiddeld aantal uren thuis per dag", UurAanwezig);
            }
            return gebruikerId;
        }

        /// <summary>
        /// Same as VoegSeniorToe, but creates a kid record.
        /// </summary>
        public Guid VoegKindToe(double Aantal, double UurAanwezig)
        {
            Guid gebruikerId = Guid.Empty;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            gebruikerId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.PersoonKind, null);
            if (gebruikerId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelPersoon(gebruikerId, this.mAktiviteitWonenId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(gebruikerId, "aantal", Aantal);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(gebruikerId, "gemiddeld aantal uren thuis per dag", UurAanwezig);
            }
            return gebruikerId;
        }

        /// <summary>
        /// These checks repeat those in the remove and add calls, so a missing model or activity
        /// fails before any senior record is deleted.
        /// </summary>
        public void WijzigSenioren(double Aantal, double UurAanwezig)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            // Remove-then-add means each age group ends with exactly one person record, even when
            // Aantal is 0.
            this.VerwijderAlleSenioren();
            this.VoegSeniorToe(Aantal, UurAanwezig);
        }


        /// <summary>
        /// Replaces all adult records with one record for the given count and hours.
        /// </summary>
        public void WijzigVolwassenen(double Aantal, double UurAanwezig)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            this.VerwijderAlleVolwassenen();
            this.VoegVolwasseneToe(Aantal, UurAanwezig);
        }


        /// <summary>
        /// Replaces all young person records with one record for the given count and hours.
        /// </summary>
        public void WijzigJongeren(double Aantal, double UurAanwezig)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            this.VerwijderAlleJongeren();
            this.VoegJongereToe(Aantal, UurAanwezig);
        }


        /// <summary>
        /// Replaces all kid records with one record for the given count and hours.
        /// </summary>
        public void WijzigKinderen(double Aantal, double UurAanwezig)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            this.VerwijderAlleKinderen();
            this.VoegKindToe(Aantal, UurAanwezig);
        }


        /// <summary>
        /// Sums the counts of every kid record linked to the living activity and averages the
        /// stored hours over that total.
        /// </summary>
        public bool GeefKinderen(out double Aantal, out double UurAanwezig)
        {
            bool succes = false;
            Aantal = 0;
            UurAanwezig = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            // uren collects the stored hours of every matching record, while Aantal collects the
            // counts.
            double uren = 0;
            DhBasisGuidLijst personen = this.Gebouwmodel.GeefAktiviteitPersonen(this.mAktiviteitWonenId);
            foreach (Guid persoon in personen)
            {
                if (RegelgevingDataExtractor.IsKind(this.Gebouwmodel, persoon))
                {
                    double aantal;
                    this.GeefInstantieEigenschapWaarde(persoon, "aantal", out aantal);
                    // A stored count of 0 or less, or a missing count, counts as one person.
                    if (aantal>0)
                    {
                        Aantal += aantal;
                    }
                    else
                    {
                        Aantal += 1;
                    }
                    double aanw = 0;
                    // A record without an hours value still adds to Aantal, so it lowers the
                    // average as if that group were home 0 hours.
                    if (this.GeefInstantieEigenschapWaarde(persoon, "gemiddeld aantal uren thuis per dag", out aanw))
                    {
                        uren += aanw;
                    }
                }
            }
            if (Aantal>0)
            {
                // The hours are summed per record and divided by the number of persons, not
                // records. Two records with 12 hours each and counts 2 and 1 give 24 / 3 = 8.
                UurAanwezig = uren/Aantal;
            }
            return succes;
        }


        /// <summary>
        /// Reads the young person records with the same counting and averaging rules as
        /// GeefKinderen.
        /// </summary>
        public bool GeefJongeren(out double Aantal, out double UurAanwezig)
        {
            bool succes = false;
            Aantal = 0;
            UurAanwezig = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            double uren = 0;
            DhBasisGuidLijst personen = this.Gebouwmodel.GeefAktiviteitPersonen(this.mAktiviteitWonenId);
            foreach (Guid persoon in personen)
            {
                if (RegelgevingDataExtractor.IsJongere(this.Gebouwmodel, persoon))
                {
                    double aantal;
                    this.GeefInstantieEigenschapWaarde(persoon, "aantal", out aantal);
                    if (aantal > 0)
                    {
                        Aantal += aantal;
                    }
                    else
                    {
                        Aantal += 1;
                    }
                    double aanw = 0;
                    if (this.GeefInstantieEigenschapWaarde(persoon, "gemiddeld aantal uren thuis per dag", out aanw))
                    {
                        uren += aanw;
                    }
                }
            }
            if (Aantal > 0)
            {
                UurAanwezig = uren / Aantal;
            }
            return succes;
        }

        /// <summary>
        /// Reads the adult records with the same counting and averaging rules as GeefKinderen.
        /// </summary>
        public bool GeefVolwassenen(out double Aantal, out double UurAanwezig)
        {
            bool succes = false;
            Aantal = 0;
            UurAanwezig = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            double uren = 0;
            DhBasisGuidLijst personen = this.Gebouwmodel.GeefAktiviteitPersonen(this.mAktiviteitWonenId);
            foreach (Guid persoon in personen)
            {
                if (RegelgevingDataExtractor.IsVolwassene(this.Gebouwmodel, persoon))
                {
                    double aantal;
                    this.GeefInstantieEigenschapWaarde(persoon, "aantal", out aantal);
                    if (aantal > 0)
                    {
                        Aantal += aantal;
                    }
                    else
                    {
                        Aantal += 1;
                    }
                    double aanw = 0;
                    if (this.GeefInstantieEigenschapWaarde(persoon, "gemiddeld aantal uren thuis per dag", out aanw))
                    {
                        uren += aanw;
                    }
                }
            }
            if (Aantal > 0)
            {
                UurAanwezig = uren / Aantal;
            }
            return succes;
        }


        /// <summary>
        /// Reads the senior records with the same counting and averaging rules as GeefKinderen.
        /// </summary>
        public bool GeefSenioren(out double Aantal, out double UurAanwezig)
        {
            bool succes = false;
            Aantal = 0;
            UurAanwezig = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                throw new DhException("Aktiviteit wonen is niet aanwezig");
            }

            double uren = 0;
            DhBasisGuidLijst personen = this.Gebouwmodel.GeefAktiviteitPersonen(this.mAktiviteitWonenId);
            foreach (Guid persoon in personen)
            {
                if (RegelgevingDataExtractor.IsSenior(this.Gebouwmodel, persoon))
                {
                double aantal;
                    this.GeefInstantieEigenschapWaarde(persoon, "aantal", out aantal);
                    if (aantal > 0)
                    {
                        Aantal += aantal;
                    }
                    else
                    {
                        Aantal += 1;
                    }
                    double aanw = 0;
                    if (this.GeefInstantieEigenschapWaarde(persoon, "gemiddeld aantal uren thuis per dag", out aanw))
                    {
                        uren += aanw;
                    }
                }
            }
            if (Aantal>0)
            {
                UurAanwezig = uren / Aantal;
            }
            return succes;
        }

        /// <summary>
        /// Writes the four heating values onto the calculation zone. There is no null or empty
        /// check here, so the model must be set and the lookup run first.
        /// </summary>
        public void WijzigVerwarming(double Thermostaatinstelling, double PercentageOnverwarmd, double AantalDagenThermostaatverlaging, double AantalUurThermostaatverlaging)
        {
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mRekenzoneId, "thermostaat instelling", Thermostaatinstelling);
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mRekenzoneId, "percentage onverwarmd vloeroppervlakte", PercentageOnverwarmd);
            // The stored value is the per-week count times 52, so it is a yearly total.
            // GeefVerwarming divides by 52.0 to give it back.
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mRekenzoneId, "thermostaatverlaging", AantalDagenThermostaatverlaging * 52);
            // The fourth argument is stored unchanged as the night setback.
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mRekenzoneId, "nachtverlaging thermostaat", AantalUurThermostaatverlaging);
        }


        /// <summary>
        /// Writes the three percentages unchanged onto the living function;
        /// GeefBeinvloedingIsolatie reads them back from the same place.
        /// </summary>
        public void WijzigBeinvloedingIsolatie(double PercentageBinnendeurenOpen, double PercentageGordijnenOpen, double PercentageZonweringOpen)
        {
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mWoonfunctieId, "percentage binnendeuren open", PercentageBinnendeurenOpen);
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mWoonfunctieId, "percentage gordijnen/luiken open", PercentageGordijnenOpen);
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mWoonfunctieId, "percentage zonwering open", PercentageZonweringOpen);
        }


        /// <summary>
        /// Both values go onto the calculation zone, with the hours argument stored as the daily
        /// airing property.
        /// </summary>
        public void WijzigOpenRamen(double PercentageRamenOpen, double UrenRamenOpen)
        {
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mRekenzoneId, "percentage open ramen", PercentageRamenOpen);
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mRekenzoneId, "dagelijkse spuiventilatie", UrenRamenOpen);
        }

        public bool GeefVerwarming(out double Thermostaatinstelling, out double PercentageOnverwarmd, out double AantalDagenThermostaatverlaging, out double AantalUurThermostaatverlaging)
        {
            // succes starts true and ends false when any of the four properties is missing; a
            // missing value comes back as 0.
            bool succes = true;

            // The non-short-circuit & is used so every out parameter is still read after an
            // earlier read fails.
            succes = succes & this.GeefInstantieEigenschapWaarde(this.mRekenzoneId, "thermostaat instelling", out Thermostaatinstelling);
            succes = succes & this.GeefInstantieEigenschapWaarde(this.mRekenzoneId, "percentage onverwarmd vloeroppervlakte", out PercentageOnverwarmd);
            double dagen = 0;
            succes = succes & this.GeefInstantieEigenschapWaarde(this.mRekenzoneId, "thermostaatverlaging", out dagen);
            // This converts the yearly total written by WijzigVerwarming back to days per week.
            AantalDagenThermostaatverlaging = dagen / 52.0;
            succes = succes & this.GeefInstantieEigenschapWaarde(this.mRekenzoneId, "nachtverlaging thermostaat", out AantalUurThermostaatverlaging);
            

            return succes;
        }


        /// <summary>
        /// Reads the three percentages back from the living function; a missing one comes back as
        /// 0.
        /// </summary>
        public void GeefBeinvloedingIsolatie(out double PercentageBinnendeurenOpen, out double PercentageGordijnenOpen, out double PercentageZonweringOpen)
        {
            bool succes = true;

            succes = succes & this.GeefInstantieEigenschapWaarde(this.mWoonfunctieId, "percentage binnendeuren open", out PercentageBinnendeurenOpen);
            succes = succes & this.GeefInstantieEigenschapWaarde(this.mWoonfunctieId, "percentage gordijnen/luiken open", out PercentageGordijnenOpen);
            // The result of the last read is not combined. A missing value leaves the out
            // parameter at 0.
            this.GeefInstantieEigenschapWaarde(this.mWoonfunctieId, "percentage zonwering open", out PercentageZonweringOpen);
        }


        /// <summary>
        /// Reads both window values back from the calculation zone; a missing one comes back as 0.
        /// </summary>
        public void GeefOpenRamen(out double PercentageRamenOpen, out double UrenRamenOpen)
        {
            bool succes = true;

            succes = succes & this.GeefInstantieEigenschapWaarde(this.mRekenzoneId, "percentage open ramen", out PercentageRamenOpen);
            this.GeefInstantieEigenschapWaarde(this.mRekenzoneId, "dagelijkse spuiventilatie", out UrenRamenOpen);
        }


        /// <summary>
        /// Adds one ceiling lamp to the living room with the given daily use and wattage in watts.
        /// </summary>
        public void VoegVerlichtingVerblijfToe(double GebruikVerlichting, double VermogenVerlichting)
        {
            this.VoegVerlichtingToe(this.mVerblijfsruimteId, GebruikVerlichting, VermogenVerlichting);
        }


        public void VoegVerlichtingOverigeToe(double GebruikVerlichting, double VermogenVerlichting)
        {
            // The "other" lighting goes into the bathroom id, which falls back to the living room
            // when no bathroom exists.
            this.VoegVerlichtingToe(this.mBadruimteId, GebruikVerlichting, VermogenVerlichting);
        }


        public void VoegVerlichtingBuitenToe(double GebruikVerlichting, double VermogenVerlichting)
        {
            // Without an outdoor room, this adds nothing and throws nothing.
            if (this.mBuitenruimteId != Guid.Empty)
            {
                this.VoegVerlichtingToe(this.mBuitenruimteId, GebruikVerlichting, VermogenVerlichting);
            }
        }

        /// <summary>
        /// With AantalLampen of 0 or less, no lamps are added.
        /// </summary>
        public void VoegVerlichtingVerblijfToe(int AantalLampen, double GebruikVerlichting, double VermogenVerlichting)
        {
            // Each pass calls the double overload, so every lamp is its own model object with the
            // same use and wattage; 3 lamps give 3 objects.
            for (int i = 0; i < AantalLampen; i++)
            {
                this.VoegVerlichtingVerblijfToe(GebruikVerlichting, VermogenVerlichting);
            }
        }


        /// <summary>
        /// Same loop as for the living room, but every lamp goes into the bathroom id.
        /// </summary>
        public void VoegVerlichtingOverigeToe(int AantalLampen,double GebruikVerlichting, double VermogenVerlichting)
        {
            for (int i = 0; i < AantalLampen; i++)
            {
                this.VoegVerlichtingOverigeToe(GebruikVerlichting, VermogenVerlichting);
            }
        }


        /// <summary>
        /// Each pass checks for an outdoor room itself, so without one the loop runs without adding
        /// anything.
        /// </summary>
        public void VoegVerlichtingBuitenToe(int AantalLampen,double GebruikVerlichting, double VermogenVerlichting)
        {
            for (int i = 0; i < AantalLampen; i++)
            {
                this.VoegVerlichtingBuitenToe(GebruikVerlichting, VermogenVerlichting);
            }
        }


        /// <summary>
        /// Removes every lighting item from the living room id and throws DhException when that id
        /// is empty.
        /// </summary>
        public void VerwijderVerlichtingVerblijf()
        {
            this.VerwijderVerlichting(this.mVerblijfsruimteId);
        }


        /// <summary>
        /// Clears lighting from the bathroom id, which is the living room in a model without a
        /// bathroom, so this can also remove living-room lamps.
        /// </summary>
        public void VerwijderVerlichtingOverige()
        {
            this.VerwijderVerlichting(this.mBadruimteId);
        }


        /// <summary>
        /// Does nothing without an outdoor room, where the living room and bathroom versions would
        /// throw.
        /// </summary>
        public void VerwijderVerlichtingBuiten()
        {
            if (this.mBuitenruimteId != Guid.Empty)
            {
                this.VerwijderVerlichting(this.mBuitenruimteId);
            }
        }


        /// <summary>
        /// Remove-then-add means the room ends with exactly AantalLampen lamps of the same use and
        /// wattage.
        /// </summary>
        public void WijzigVerlichtingVerblijf(int AantalLampen, double GebruikVerlichting, double VermogenVerlichting)
        {
            this.VerwijderVerlichtingVerblijf();
            this.VoegVerlichtingVerblijfToe(AantalLampen, GebruikVerlichting, VermogenVerlichting);
        }


        /// <summary>
        /// Replaces the bathroom lighting with AantalLampen identical lamps.
        /// </summary>
        public void WijzigVerlichtingOverige(int AantalLampen, double GebruikVerlichting, double VermogenVerlichting)
        {
            this.VerwijderVerlichtingOverige();
            this.VoegVerlichtingOverigeToe(AantalLampen, GebruikVerlichting, VermogenVerlichting);
        }


        /// <summary>
        /// Without an outdoor room nothing is removed or added.
        /// </summary>
        public void WijzigVerlichtingBuiten(int AantalLampen, double GebruikVerlichting, double VermogenVerlichting)
        {
            this.VerwijderVerlichtingBuiten();
            this.VoegVerlichtingBuitenToe(AantalLampen, GebruikVerlichting, VermogenVerlichting);
        }


        /// <summary>
        /// Returns the living room's lamp count and its average use and wattage; see
        /// GeefVerlichting for how a failed read stops the count.
        /// </summary>
        public bool GeefVerlichtingVerblijf(out int AantalLampen, out double GebruikVerlichting, out double VermogenVerlichting)
        {
            return this.GeefVerlichting(this.mVerblijfsruimteId, out AantalLampen, out GebruikVerlichting, out VermogenVerlichting);
        }


        /// <summary>
        /// Reads from the bathroom id, so in a model without a bathroom this reports the
        /// living-room lamps.
        /// </summary>
        public bool GeefVerlichtingOverige(out int AantalLampen, out double GebruikVerlichting, out double VermogenVerlichting)
        {
            return this.GeefVerlichting(this.mBadruimteId, out AantalLampen, out GebruikVerlichting, out VermogenVerlichting);
        }


        public bool GeefVerlichtingBuiten(out int AantalLampen, out double GebruikVerlichting, out double VermogenVerlichting)
        {
            // The outputs are set first because the GeefVerlichting call may be skipped, and the
            // language requires every out parameter to be assigned on each path.
            AantalLampen = 0;
            GebruikVerlichting = 0;
            VermogenVerlichting = 0;
            if (this.mBuitenruimteId != Guid.Empty)
            {
                return this.GeefVerlichting(this.mBuitenruimteId, out AantalLampen, out GebruikVerlichting, out VermogenVerlichting);
            }
            // Without an outdoor room, this returns false with all outputs 0.
            return false;
        }

        /// <summary>
        /// Hobs live in the kitchen id, which is the living room when the model has no kitchen.
        /// </summary>
        public void VerwijderAlleFornuizen()
        {
            this.VerwijderAlleFornuizen(this.mKeukenId);
        }


        /// <summary>
        /// The private overload takes a room id, so VerwijderAlleEzieObjecten(false) can clear hobs
        /// in any room it visits.
        /// </summary>
        private void VerwijderAlleFornuizen(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte met kooktoestel aanwezig");
            }

            // Throws DhException first when the model or the room id is missing, then removes only
            // hob items.
            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in appratuur)
            {
                // All three hob types are removed, so switching type never leaves a second hob.
                if (RegelgevingDataExtractor.IsElektrischeKookplaat(this.Gebouwmodel, app) || RegelgevingDataExtractor.IsInductieKookplaat(this.Gebouwmodel, app) || RegelgevingDataExtractor.IsGasKookplaat(this.Gebouwmodel,app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Removes electric and gas ovens from the kitchen; hobs stay.
        /// </summary>
        public void VerwijderAlleOvens()
        {
            this.VerwijderAlleOvens(this.mKeukenId);
        }

        /// <summary>
        /// Same checks as the hob removal, but only items that IsElektrischeOven or IsGasoven
        /// accepts are removed.
        /// </summary>
        private void VerwijderAlleOvens(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte met kooktoestel aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in appratuur)
            {
                if (RegelgevingDataExtractor.IsElektrischeOven(this.Gebouwmodel, app) || RegelgevingDataExtractor.IsGasoven(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Adds one hob to the kitchen without removing existing ones; WijzigFornuis does the
        /// removal first.
        /// </summary>
        public void VoegFornuisToe(EzieFornuisType TypeFornuis, double KeerPerWeek, double UurPerKeer)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte met kooktoestel aanwezig");
            }

            Guid fornuisId = Guid.Empty;
            // Any value not listed falls back to a gas hob.
            switch (TypeFornuis)
            {
                case EzieFornuisType.Elektrisch:
                    fornuisId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.FornuisElektrisch, null);
                    break;
                case EzieFornuisType.Inductie:
                    fornuisId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.FornuisInductie, null);
                    break;
                case EzieFornuisType.Gas:
                default:
                    fornuisId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.FornuisGas, null);
                    break;
            }
            // When the model returns no id, nothing is linked and no error is raised.
            if (fornuisId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(fornuisId, this.mKeukenId);
                // The hours per use go to "dagelijks gebruik" and the uses per week go to
                // "wekelijks gebruik".
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(fornuisId, "dagelijks gebruik", UurPerKeer);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(fornuisId, "wekelijks gebruik", KeerPerWeek);
            }
        }


        /// <summary>
        /// Adds one oven to the kitchen without removing existing ones, storing its use like the
        /// hob.
        /// </summary>
        public void VoegOvenToe(EzieOvenType TypeOven, double KeerPerWeek, double UurPerKeer)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte met kooktoestel aanwezig");
            }

            Guid ovenId = Guid.Empty;
            // Any oven type other than Gas falls back to an electric oven.
            switch (TypeOven)
            {
                case EzieOvenType.Gas:
                    ovenId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.OvenGas, null);
                    break;
                case EzieOvenType.Elektrisch:
                default:
                    ovenId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.OvenElektrisch, null);
                    break;
            }
            if (ovenId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(ovenId, this.mKeukenId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(ovenId, "dagelijks gebruik", UurPerKeer);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(ovenId, "wekelijks gebruik", KeerPerWeek);
            }
        }


        /// <summary>
        /// Removing every hob first leaves the kitchen with just the new one, unless the model
        /// returns no id for it.
        /// </summary>
        public void WijzigFornuis(EzieFornuisType TypeFornuis, double KeerPerWeek, double UurPerKeer)
        {
            this.VerwijderAlleFornuizen();
            this.VoegFornuisToe(TypeFornuis, KeerPerWeek, UurPerKeer);
        }

        /// <summary>
        /// Removing every oven first leaves the kitchen with just the new one, unless the model
        /// returns no id for it.
        /// </summary>
        public void WijzigOven(EzieOvenType TypeOven, double KeerPerWeek, double UurPerKeer)
        {
            this.VerwijderAlleOvens();
            this.VoegOvenToe(TypeOven, KeerPerWeek, UurPerKeer);
        }


        /// <summary>
        /// Scans the kitchen items for a hob and returns its type and usage; returns false with the
        /// gas default when none matches.
        /// </summary>
        public bool GeefFornuis(out EzieFornuisType TypeFornuis, out double KeerPerWeek, out double UurPerKeer)
        {
            bool succes = false;
            TypeFornuis = EzieFornuisType.Gas;
            KeerPerWeek = 0;
            UurPerKeer = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte met kooktoestel aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            // The loop stops at the first kitchen item whose usage and type both read.
            for (int i = 0; i < appratuur.Count && !succes; i++)
            {
                // Usage is read from any kitchen item that holds both properties, ovens included,
                // before its kind is tested.
                if (this.GeefInstantieEigenschapWaarde(appratuur[i], "dagelijks gebruik", out UurPerKeer) && this.GeefInstantieEigenschapWaarde(appratuur[i], "wekelijks gebruik", out KeerPerWeek))
                {
                    succes = true;
                }
                if (RegelgevingDataExtractor.IsElektrischeOven(this.Gebouwmodel, appratuur[i]))
                {
                    TypeFornuis = EzieFornuisType.Elektrisch;
                }
                else if(RegelgevingDataExtractor.IsInductieKookplaat(this.Gebouwmodel,appratuur[i]))
                {
                    TypeFornuis = EzieFornuisType.Inductie;
                }
                else if (RegelgevingDataExtractor.IsGasKookplaat(this.Gebouwmodel, appratuur[i]))
                {
                    TypeFornuis = EzieFornuisType.Gas;
                }
                else
                {
                    // An item of another kind clears succes, so the loop goes on to the next item.
                    succes = false;
                }
            }

            return succes;
        }


        /// <summary>
        /// Scans the kitchen items for an oven and returns its type and usage; returns false with
        /// the electric default when none matches.
        /// </summary>
        public bool GeefOven(out EzieOvenType TypeOven, out double KeerPerWeek, out double UurPerKeer)
        {
            bool succes = false;
            TypeOven = EzieOvenType.Elektrisch;
            KeerPerWeek = 0;
            UurPerKeer = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte met kooktoestel aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            // The loop ends at the first kitchen item that holds both usage values and is an
            // electric or gas oven.
            for (int i = 0; i < appratuur.Count && !succes; i++)
            {
                if (this.GeefInstantieEigenschapWaarde(appratuur[i], "dagelijks gebruik", out UurPerKeer) && this.GeefInstantieEigenschapWaarde(appratuur[i], "wekelijks gebruik", out KeerPerWeek))
                {
                    succes = true;
                }
                if (RegelgevingDataExtractor.IsElektrischeOven(this.Gebouwmodel, appratuur[i]))
                {
                    TypeOven = EzieOvenType.Elektrisch;
                }
                else if (RegelgevingDataExtractor.IsGasoven(this.Gebouwmodel, appratuur[i]))
                {
                    TypeOven = EzieOvenType.Gas;
                }
                else
                {
                    succes = false;
                }
            }

            return succes;
        }

        /// <summary>
        /// Removes every bath from the bathroom id.
        /// </summary>
        public void VerwijderAlleBaden()
        {
            this.VerwijderAlleBaden(this.mBadruimteId);
        }


        /// <summary>
        /// Throws DhException when the model or room id is missing; otherwise removes only items
        /// that IsBad accepts.
        /// </summary>
        private void VerwijderAlleBaden(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }
            // The list of items is taken once, before any removal starts.
            DhBasisGuidLijst toestellen = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in toestellen)
            {
                if (RegelgevingDataExtractor.IsBad(this.Gebouwmodel,app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Removes every toilet from the bathroom id.
        /// </summary>
        public void VerwijderAlleToiletten()
        {
            this.VerwijderAlleToiletten(this.mBadruimteId);
        }


        /// <summary>
        /// Throws DhException when the model or room id is missing; otherwise removes only items
        /// that IsToiletcombinatie accepts.
        /// </summary>
        private void VerwijderAlleToiletten(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }
            DhBasisGuidLijst toestellen = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in toestellen)
            {
                if (RegelgevingDataExtractor.IsToiletcombinatie(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Removes every shower from the bathroom id.
        /// </summary>
        public void VerwijderAlleDouches()
        {
            this.VerwijderAlleDouches(this.mBadruimteId);
        }


        /// <summary>
        /// Throws DhException when the model or room id is missing; otherwise removes only items
        /// that IsDouche accepts.
        /// </summary>
        private void VerwijderAlleDouches(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }
            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsDouche(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Adds one bath with a tub to the bathroom without removing existing ones.
        /// </summary>
        public void VoegBadToe(double AantalKeerPerWeek)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mBadruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }

            // With no id for the bath, nothing is added. If only the tub fails, the bath stays
            // without a weekly use.
            Guid badId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Bad, null);
            if (badId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(badId, this.mBadruimteId);

                // The weekly use is stored on the tub, linked as the "kuip" material, not on the
                // bath itself. GeefBad reads it from there.
                Guid kuip = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Badkuip, null);
                if (kuip != Guid.Empty)
                {
                    this.Gebouwmodel.KoppelMateriaal(kuip, "kuip", badId);
                    this.Gebouwmodel.WijzigInstantieEigenschapWaarde(kuip, "wekelijks gebruik", AantalKeerPerWeek);
                }
            }
        }


        /// <summary>
        /// Adds one toilet to the bathroom with the given flush-limiter flag, without removing
        /// existing toilets.
        /// </summary>
        public void VoegToiletToe(bool Spoelbegrenzer)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mBadruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }

            Guid toiletId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Toiletcombinatie, null);
                        
            this.Gebouwmodel.KoppelInstantie(toiletId, this.mBadruimteId);
            // The flag is stored as a bool, and GeefToilet reads it back through the bool reader.
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(toiletId, "spoelbegrenzer", Spoelbegrenzer);
        }


        /// <summary>
        /// Adds one shower to the bathroom, made up of the shower itself, a tray and a head,
        /// without removing existing showers.
        /// </summary>
        public void VoegDoucheToe(double AantalKeerPerWeek, double MinutenPerKeer, EzieDouchekopType TypeDouchekop)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mBadruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }

            // When the model returns no id, neither tray nor head is created.
            Guid doucheId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.DoucheMetBak, null);
            if (doucheId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(doucheId, this.mBadruimteId);

                // The duration and weekly use are written to both the tray and the shower head.
                Guid bakId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Douchebak, null);
                if (bakId != Guid.Empty)
                {
                    // The tray is linked as material "bak"; the head below is linked as sub-part
                    // "douchekop", the name GeefDouche looks it up by.
                    this.Gebouwmodel.KoppelMateriaal(bakId, "bak", doucheId);
                    this.Gebouwmodel.WijzigInstantieEigenschapWaarde(bakId, "gemiddelde gebruiksduur", MinutenPerKeer);
                    this.Gebouwmodel.WijzigInstantieEigenschapWaarde(bakId, "wekelijks gebruik", AantalKeerPerWeek);

                }
                Guid kopId = Guid.Empty;
                // Any head type not listed falls back to the standard head.
                switch (TypeDouchekop)
                {
                    case EzieDouchekopType.Waterbesparend:
                        kopId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.DouchekopWaterbesparend, null);
                        break;
                    case EzieDouchekopType.Luxe:
                        kopId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.DouchekopLuxe, null);
                        break;
                    case EzieDouchekopType.Traditioneel:
                    default:
                        kopId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.DouchekopStandaard, null);
                        break;
                }
                if (kopId != Guid.Empty)
                {
                    // The type of the shower head is not written here. GeefDouche reads it back
                    // from the head's "uitvoering" property.
                    this.Gebouwmodel.KoppelOnderdeel(kopId, "douchekop", doucheId);
                    this.Gebouwmodel.WijzigInstantieEigenschapWaarde(kopId, "gemiddelde gebruiksduur", MinutenPerKeer);
                    this.Gebouwmodel.WijzigInstantieEigenschapWaarde(kopId, "wekelijks gebruik", AantalKeerPerWeek);

                }
            }
        }



        /// <summary>
        /// Removes every bath, then adds one with the given weekly use.
        /// </summary>
        public void WijzigBad(double AantalKeerPerWeek)
        {
            this.VerwijderAlleBaden();
            this.VoegBadToe(AantalKeerPerWeek);
        }


        /// <summary>
        /// Removes every toilet, then adds one with the given flag.
        /// </summary>
        public void WijzigToilet(bool Spoelbegrenzer)
        {
            this.VerwijderAlleToiletten();
            this.VoegToiletToe(Spoelbegrenzer);
        }


        /// <summary>
        /// Removes every shower in the bathroom before adding one new one.
        /// </summary>
        public void WijzigDouche(double AantalKeerPerWeek, double MinutenPerKeer, EzieDouchekopType TypeDouchekop)
        {
            this.VerwijderAlleDouches();
            this.VoegDoucheToe(AantalKeerPerWeek,MinutenPerKeer,TypeDouchekop);
        }


        /// <summary>
        /// Returns the weekly use of the first bath whose tub holds that value; returns false with
        /// 0 when none does.
        /// </summary>
        public bool GeefBad(out double AantalKeerPerWeek)
        {
            bool succes = false;
            AantalKeerPerWeek = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mBadruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }

            // Only items that IsBad accepts are looked at; other bathroom items are skipped.
            DhBasisGuidLijst objecten = this.Gebouwmodel.GeefRuimteOnderdelen(this.mBadruimteId);
            foreach (Guid onderdeelId in objecten)
            {
                if (RegelgevingDataExtractor.IsBad(this.Gebouwmodel, onderdeelId))
                {
                    // Only the first tub of each bath is read. The loop stops at the first bath
                    // that yields a value.
                    DhBasisGuidLijst materialen = this.Gebouwmodel.GeefOnderdeelMaterialen(onderdeelId, "kuip");
                    if (materialen.Count > 0)
                    {
                        succes = this.GeefInstantieEigenschapWaarde(materialen[0], "wekelijks gebruik", out AantalKeerPerWeek);
                    }
                    if (succes)
                    {
                        break;
                    }
                }
            }

            return succes;
        }

        /// <summary>
        /// Returns the flush-limiter flag of the first toilet whose flag is present.
        /// </summary>
        public bool GeefToilet(out bool Spoelbegrenzer)
        {
            bool succes = false;
            Spoelbegrenzer = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mBadruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }

            DhBasisGuidLijst objecten = this.Gebouwmodel.GeefRuimteOnderdelen(this.mBadruimteId);
            foreach (Guid onderdeelId in objecten)
            {
                if (RegelgevingDataExtractor.IsToiletcombinatie (this.Gebouwmodel, onderdeelId))
                {
                    // A missing flag leaves succes false, so the loop moves on to the next toilet.
                    succes = this.GeefInstantieEigenschapWaarde(onderdeelId, "spoelbegrenzer", out Spoelbegrenzer);
                }
                if (succes)
                {
                    break;
                }
            }

            return succes;
        }

        /// <summary>
        /// Returns the minutes, weekly use and head type of the first shower that reads; returns
        /// false with the defaults when none does.
        /// </summary>
        public bool GeefDouche(out double AantalKeerPerWeek, out double MinutenPerKeer, out EzieDouchekopType TypeDouchekop)
        {
            bool succes = false;
            AantalKeerPerWeek = 0;
            MinutenPerKeer = 0;
            TypeDouchekop = EzieDouchekopType.Traditioneel;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mBadruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }

            DhBasisGuidLijst objecten = this.Gebouwmodel.GeefRuimteOnderdelen(this.mBadruimteId);
            foreach (Guid onderdeelId in objecten)
            {
                if (RegelgevingDataExtractor.IsDouche(this.Gebouwmodel, onderdeelId))
                {
                    bool ok = true;
                    double minutes=0;
                    double weekly =0;
                    // Values come from the first head only; the copies written on the tray are not
                    // read.
                    DhBasisGuidLijst ModelGuids5 = this.Gebouwmodel.GeefOnderdeelSubOnderdelen(onderdeelId, "douchekop");
                    if (ModelGuids5.Count > 0)
                    {
                        string typeS=string.Empty;
                        ok &= this.GeefInstantieEigenschapWaarde(ModelGuids5[0], "gemiddelde gebruiksduur", out minutes);
                        ok &= this.GeefInstantieEigenschapWaarde(ModelGuids5[0], "wekelijks gebruik", out weekly);
                        ok &= this.GeefInstantieEigenschapWaarde(ModelGuids5[0], "uitvoering", out typeS);
                        // The comparison ignores case. Any other value, including a missing one,
                        // reads as Traditioneel.
                        if (typeS.ToLower() == "luxe")
                        {
                            TypeDouchekop = EzieDouchekopType.Luxe;
                        }
                        else if (typeS.ToLower()=="waterbesparend")
                        {
                            TypeDouchekop = EzieDouchekopType.Waterbesparend;
                        }
                        else
                        {
                            TypeDouchekop = EzieDouchekopType.Traditioneel;
                        }
                    }

                    // A shower with no head keeps ok true, so it reports success with 0 minutes
                    // and 0 uses.
                    if (ok)
                    {
                        MinutenPerKeer = minutes;
                        AantalKeerPerWeek = weekly;
                        succes = true;
                        break;
                    }
                }
            }

            return succes;
        }


        /// <summary>
        /// Dishwashers, washing machines and dryers all live in the kitchen id.
        /// </summary>
        public void VerwijderAlleVaatwassers()
        {
            this.VerwijderAlleVaatwassers(this.mKeukenId);
        }


        /// <summary>
        /// Throws DhException when the model or room id is missing; otherwise removes only items
        /// that IsVaatwasser accepts.
        /// </summary>
        private void VerwijderAlleVaatwassers(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            // The list of items is taken once, before any removal starts.
            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsVaatwasser(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Removes every washing machine from the kitchen id.
        /// </summary>
        public void VerwijderAlleWasmachines()
        {
            this.VerwijderAlleWasmachines(this.mKeukenId);
        }


        private void VerwijderAlleWasmachines(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }
            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsWasmachine(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }

        /// <summary>
        /// Removes every dryer from the kitchen id.
        /// </summary>
        public void VerwijderAlleDrogers()
        {
            this.VerwijderAlleDrogers(this.mKeukenId);
        }


        private void VerwijderAlleDrogers(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }
            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsWasdroger(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Each appliance has three Voeg overloads that differ only in how it is described: usage
        /// type, build year or label text. Each forwards to the matching VoegWasApparaatToe with
        /// the dishwasher kind.
        /// </summary>
        public void VoegVaatwasserToe(double KeerPerWeek, EzieApparaatVerbruikType TypeVerbruik, bool Energiebewust)
        {
            this.VoegWasApparaatToe(EzieObjectIds.Vaatwasser, KeerPerWeek, TypeVerbruik, Energiebewust);
        }


        public void VoegVaatwasserToe(double KeerPerWeek, int Fabricagejaar, bool Energiebewust)
        {
            this.VoegWasApparaatToe(EzieObjectIds.Vaatwasser, KeerPerWeek, Fabricagejaar, Energiebewust);
        }


        public void VoegVaatwasserToe(double KeerPerWeek, string Labelklasse, bool Energiebewust)
        {
            this.VoegWasApparaatToe(EzieObjectIds.Vaatwasser, KeerPerWeek, Labelklasse, Energiebewust);
        }

        /// <summary>
        /// The same three forms as for the dishwasher, with the washing-machine kind.
        /// </summary>
        public void VoegWasmachineToe(double KeerPerWeek, EzieApparaatVerbruikType TypeVerbruik, bool Energiebewust)
        {
            this.VoegWasApparaatToe(EzieObjectIds.Wasmachine, KeerPerWeek, TypeVerbruik, Energiebewust);
        }


        public void VoegWasmachineToe(double KeerPerWeek, int Fabricagejaar, bool Energiebewust)
        {
            this.VoegWasApparaatToe(EzieObjectIds.Wasmachine, KeerPerWeek, Fabricagejaar, Energiebewust);
        }


        public void VoegWasmachineToe(double KeerPerWeek, string Labelklasse, bool Energiebewust)
        {
            this.VoegWasApparaatToe(EzieObjectIds.Wasmachine, KeerPerWeek, Labelklasse, Energiebewust);
        }

        /// <summary>
        /// The same three forms as for the dishwasher, with the dryer kind.
        /// </summary>
        public void VoegDrogerToe(double KeerPerWeek, EzieApparaatVerbruikType TypeVerbruik, bool Energiebewust)
        {
            this.VoegWasApparaatToe(EzieObjectIds.Wasdroger, KeerPerWeek, TypeVerbruik, Energiebewust);
        }


        public void VoegDrogerToe(double KeerPerWeek, int Fabricagejaar, bool Energiebewust)
        {
            this.VoegWasApparaatToe(EzieObjectIds.Wasdroger, KeerPerWeek, Fabricagejaar, Energiebewust);
        }


        public void VoegDrogerToe(double KeerPerWeek, string Labelklasse, bool Energiebewust)
        {
            this.VoegWasApparaatToe(EzieObjectIds.Wasdroger, KeerPerWeek, Labelklasse, Energiebewust);
        }

        /// <summary>
        /// Every overload removes all dishwashers first, so switching from a year to a label
        /// description leaves no old object behind.
        /// </summary>
        public void WijzigVaatwasser(double KeerPerWeek, EzieApparaatVerbruikType TypeVerbruik, bool Energiebewust)
        {
            this.VerwijderAlleVaatwassers();
            this.VoegVaatwasserToe(KeerPerWeek, TypeVerbruik,Energiebewust);
        }


        public void WijzigVaatwasser(double KeerPerWeek, int Fabricagejaar, bool Energiebewust)
        {
            this.VerwijderAlleVaatwassers();
            this.VoegVaatwasserToe(KeerPerWeek, Fabricagejaar,Energiebewust);
        }


        public void WijzigVaatwasser(double KeerPerWeek, string Labelklasse, bool Energiebewust)
        {
            this.VerwijderAlleVaatwassers();
            this.VoegVaatwasserToe(KeerPerWeek, Labelklasse,Energiebewust);
        }

        /// <summary>
        /// Every overload removes all washing machines first, then adds one described in the chosen
        /// form.
        /// </summary>
        public void WijzigWasmachine(double KeerPerWeek, EzieApparaatVerbruikType TypeVerbruik, bool Energiebewust)
        {
            this.VerwijderAlleWasmachines();
            this.VoegWasmachineToe(KeerPerWeek, TypeVerbruik, Energiebewust);
        }


        public void WijzigWasmachine(double KeerPerWeek, int Fabricagejaar, bool Energiebewust)
        {
            this.VerwijderAlleWasmachines();
            this.VoegWasmachineToe(KeerPerWeek, Fabricagejaar,Energiebewust);
        }


        public void WijzigWasmachine(double KeerPerWeek, string Labelklasse, bool Energiebewust)
        {
            this.VerwijderAlleWasmachines();
            this.VoegWasmachineToe(KeerPerWeek, Labelklasse,Energiebewust);
        }

        /// <summary>
        /// Every overload removes all dryers first, then adds one described in the chosen form.
        /// </summary>
        public void WijzigDroger(double KeerPerWeek, EzieApparaatVerbruikType TypeVerbruik, bool Energiebewust)
        {
            this.VerwijderAlleDrogers();
            this.VoegDrogerToe(KeerPerWeek, TypeVerbruik, Energiebewust);
        }


        public void WijzigDroger(double KeerPerWeek, int Fabricagejaar, bool Energiebewust)
        {
            this.VerwijderAlleDrogers();
            this.VoegDrogerToe(KeerPerWeek, Fabricagejaar,Energiebewust);
        }


        public void WijzigDroger(double KeerPerWeek, string Labelklasse, bool Energiebewust)
        {
            this.VerwijderAlleDrogers();
            this.VoegDrogerToe(KeerPerWeek, Labelklasse,Energiebewust);
        }

        /// <summary>
        /// Returns the weekly use, usage type and flag of the first dishwasher that reads in full;
        /// returns false with Onbekend when none does.
        /// </summary>
        public bool GeefVaatwasser(out double KeerPerWeek, out EzieApparaatVerbruikType TypeVerbruik,out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek=0;
            TypeVerbruik=EzieApparaatVerbruikType.Onbekend;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsVaatwasser(this.Gebouwmodel, onderdeelId))
                {
                    succes = this.GeefEigenschappenWasApparaat(onderdeelId, out KeerPerWeek, out TypeVerbruik, out Energiebewust);
                    if (succes)
                    {
                        break;
                    }
                }
            }

            return succes;
        }

        /// <summary>
        /// Label form: returns the stored "uitvoering" text as it is, from the first dishwasher
        /// that reads in full.
        /// </summary>
        public bool GeefVaatwasser(out double KeerPerWeek, out string Labelklasse,out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            Labelklasse= string.Empty;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsVaatwasser(this.Gebouwmodel, onderdeelId))
                {
                    succes = this.GeefEigenschappenWasApparaat(onderdeelId, out KeerPerWeek, out Labelklasse, out Energiebewust);
                    if (succes)
                    {
                        break;
                    }
                }
            }

            return succes;
        }


        /// <summary>
        /// Build-year form: returns the year of the first dishwasher whose year, weekly use and
        /// flag all read.
        /// </summary>
        public bool GeefVaatwasser(out double KeerPerWeek, out int Fabricagejaar, out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            // 1990 is the year returned when no dishwasher is found.
            Fabricagejaar = 1990;
            Energiebewust=false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsVaatwasser(this.Gebouwmodel, onderdeelId))
                {
                    succes = this.GeefEigenschappenWasApparaat(onderdeelId, out KeerPerWeek, out Fabricagejaar, out Energiebewust);
                    if (succes)
                    {
                        break;
                    }
                }
            }

            return succes;
        }

        /// <summary>
        /// Usage-type form for the washing machine, with the same first-match rule as the
        /// dishwasher.
        /// </summary>
        public bool GeefWasmachine(out double KeerPerWeek, out EzieApparaatVerbruikType TypeVerbruik,out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            TypeVerbruik = EzieApparaatVerbruikType.Onbekend;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsWasmachine(this.Gebouwmodel, onderdeelId))
                {
                    succes = this.GeefEigenschappenWasApparaat(onderdeelId, out KeerPerWeek, out TypeVerbruik, out Energiebewust);
                    if (succes)
                    {
                        break;
                    }
                }
            }

            return succes;
        }

        /// <summary>
        /// Label form for the washing machine, with the same first-match rule as the dishwasher.
        /// </summary>
        public bool GeefWasmachine(out double KeerPerWeek, out string Labelklasse, out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            Labelklasse = string.Empty;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsWasmachine(this.Gebouwmodel, onderdeelId))
                {
                    succes = this.GeefEigenschappenWasApparaat(onderdeelId, out KeerPerWeek, out Labelklasse, out Energiebewust);
                    if (succes)
                    {
                        break;
                    }
                }
            }

            return succes;
        }


        /// <summary>
        /// Build-year form for the washing machine, with the same first-match rule as the
        /// dishwasher.
        /// </summary>
        public bool GeefWasmachine(out double KeerPerWeek, out int Fabricagejaar, out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            Fabricagejaar = 1990;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsWasmachine(this.Gebouwmodel, onderdeelId))
                {
                    succes = this.GeefEigenschappenWasApparaat(onderdeelId, out KeerPerWeek, out Fabricagejaar, out Energiebewust);
                    if (succes)
                    {
                        break;
                    }
                }
            }

            return succes;
        }

        /// <summary>
        /// Usage-type form for the dryer, with the same first-match rule as the dishwasher.
        /// </summary>
        public bool GeefDroger(out double KeerPerWeek, out EzieApparaatVerbruikType TypeVerbruik, out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            TypeVerbruik = EzieApparaatVerbruikType.Onbekend;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsWasdroger(this.Gebouwmodel, onderdeelId))
                {
                    succes = this.GeefEigenschappenWasApparaat(onderdeelId, out KeerPerWeek, out TypeVerbruik, out Energiebewust);
                    if (succes)
                    {
                        break;
                    }
                }
            }

            return succes;
        }

        /// <summary>
        /// Label form for the dryer, with the same first-match rule as the dishwasher.
        /// </summary>
        public bool GeefDroger(out double KeerPerWeek, out string Labelklasse, out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            Labelklasse = string.Empty;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsWasdroger(this.Gebouwmodel, onderdeelId))
                {
                    succes = this.GeefEigenschappenWasApparaat(onderdeelId, out KeerPerWeek, out Labelklasse, out Energiebewust);
                    if (succes)
                    {
                        break;
                    }
                }
            }

            return succes;
        }


        /// <summary>
        /// Build-year form for the dryer, with the same first-match rule as the dishwasher.
        /// </summary>
        public bool GeefDroger(out double KeerPerWeek, out int Fabricagejaar, out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            Fabricagejaar = 1990;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsWasdroger(this.Gebouwmodel, onderdeelId))
                {
                    succes = this.GeefEigenschappenWasApparaat(onderdeelId, out KeerPerWeek, out Fabricagejaar, out Energiebewust);
                    if (succes)
                    {
                        break;
                    }
                }
            }

            return succes;
        }

        /// <summary>
        /// TVs live in the living room id.
        /// </summary>
        public void VerwijderAlleTelevisies()
        {
            this.VerwijderAlleTelevisies(this.mVerblijfsruimteId);
        }


        private void VerwijderAlleTelevisies(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }
            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsTelevisie(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Computers live in the living room id.
        /// </summary>
        public void VerwijderAlleComputers()
        {
            this.VerwijderAlleComputers(this.mVerblijfsruimteId);
        }


        /// <summary>
        /// All three computer kinds are removed, so WijzigComputers can switch type without leaving
        /// old ones behind.
        /// </summary>
        private void VerwijderAlleComputers(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }
            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsLaptop(this.Gebouwmodel, app) || RegelgevingDataExtractor.IsDesktopModern(this.Gebouwmodel, app) || RegelgevingDataExtractor.IsDesktopOud(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Plasma, LCD and LED share one object kind and differ only by "uitvoering". A traditional
        /// TV uses its own kind and gets no "uitvoering", since an empty string skips that write.
        /// </summary>
        public void VoegTelevisieToe(EzieTvType TypeTv, double UurPerDag)
        {
            switch (TypeTv)
            {
                case EzieTvType.Plasma:
                    this.VoegDagelijksApparaatToe(EzieObjectIds.Televisie, UurPerDag,"plasma");
                    break;
                case EzieTvType.LCD:
                    this.VoegDagelijksApparaatToe(EzieObjectIds.Televisie, UurPerDag,"LCD");
                    break;
                case EzieTvType.LED:
                    this.VoegDagelijksApparaatToe(EzieObjectIds.Televisie, UurPerDag,"LED");
                    break;
                case EzieTvType.Traditioneel:
                default:
                    this.VoegDagelijksApparaatToe(EzieObjectIds.TelevisieTraditioneel, UurPerDag,"");
                    break;
            }
        }

        /// <summary>
        /// Each computer type has its own object kind, so no "uitvoering" is written;
        /// ModerneDesktop and unlisted values use the plain computer kind.
        /// </summary>
        public void VoegComputerToe(EzieComputerType TypeComputer, double UurPerDag)
        {
            switch (TypeComputer)
            {
                case EzieComputerType.Laptop:
                    this.VoegDagelijksApparaatToe(EzieObjectIds.ComputerLaptop, UurPerDag,"");
                    break;
                case EzieComputerType.OudeDesktop:
                    this.VoegDagelijksApparaatToe(EzieObjectIds.ComputerTraditioneel, UurPerDag,"");
                    break;
                case EzieComputerType.ModerneDesktop:
                default:
                    this.VoegDagelijksApparaatToe(EzieObjectIds.Computer, UurPerDag,"");
                    break;
            }
        }

        /// <summary>
        /// Removes every TV, then adds Aantal identical ones; an Aantal of 0 or less leaves none.
        /// </summary>
        public void WijzigTelevisies(int Aantal,EzieTvType TypeTv, double UurPerDag)
        {
            this.VerwijderAlleTelevisies();

            for (int i = 0; i < Aantal; i++)
            {
                this.VoegTelevisieToe(TypeTv, UurPerDag);
            }
        }

        /// <summary>
        /// Removes every computer, then adds Aantal identical ones; an Aantal of 0 or less leaves
        /// none.
        /// </summary>
        public void WijzigComputers(int Aantal, EzieComputerType TypeComputer, double UurPerDag)
        {
            this.VerwijderAlleComputers();

            for (int i = 0; i < Aantal; i++)
            {
                this.VoegComputerToe(TypeComputer, UurPerDag);
            }
        }


        /// <summary>
        /// Counts the TVs in the living room, averages their daily use and reports the type of the
        /// last one read.
        /// </summary>
        public bool GeefTelevisies(out int Aantal, out EzieTvType TypeTv, out double UurPerDag)
        {
            // success starts true and is cleared by any TV whose use or type does not read. An
            // empty room therefore returns true with Aantal 0.
            bool success = true;
            Aantal = 0;
            TypeTv = EzieTvType.Traditioneel;
            UurPerDag = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }
            double hours=0;
            DhBasisGuidLijst app = this.Gebouwmodel.GeefRuimteOnderdelen(this.mVerblijfsruimteId);
            foreach (Guid onderdeelId in app)
            {
                if (RegelgevingDataExtractor.IsTelevisie(this.Gebouwmodel, onderdeelId))
                {
                    double dagelijksGebruik=0;
                    string TypeStr = string.Empty;
                    bool ok = this.GeefInstantieEigenschapWaarde(onderdeelId, "dagelijks gebruik", out dagelijksGebruik);
                    ok &= this.GeefInstantieEigenschapWaarde(onderdeelId, "uitvoering", out TypeStr);
                    if (ok)
                    {
                        hours += dagelijksGebruik;
                        if (TypeStr.ToLower() == "led")
                        {
                            TypeTv = EzieTvType.LED;
                        }
                        else if (TypeStr.ToLower() == "lcd")
                        {
                            TypeTv = EzieTvType.LCD;
                        }
                        else if (TypeStr.ToLower() == "plasma")
                        {
                            TypeTv = EzieTvType.Plasma;
                        }
                        else if (TypeStr.ToLower() == "traditioneel")
                        {
                            TypeTv = EzieTvType.Traditioneel;
                        }
                        else
                        {
                            ok = false;
                        }
                        if (ok)
                        {
                            Aantal += 1;
                        }
                    }
                    // One TV that does not read makes the call return false, and UurPerDag then
                    // stays 0 even when other TVs were counted.
                    success &= ok;
                }
            }

            if (success && Aantal > 0)
            {
                // The result is the average daily use across the TVs that were read.
                UurPerDag = hours / Aantal;
            }
            return success;
        }

        /// <summary>
        /// Counts the computers in the living room and averages their daily use.
        /// </summary>
        public bool GeefComputers(out int Aantal, out EzieComputerType TypeComputer, out double UurPerDag)
        {
            bool success = true;
            Aantal = 0;
            // When several computer types are present, the type of the last one read is reported.
            TypeComputer = EzieComputerType.OudeDesktop;
            UurPerDag = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }
            double hours = 0;
            DhBasisGuidLijst app = this.Gebouwmodel.GeefRuimteOnderdelen(this.mVerblijfsruimteId);
            foreach (Guid onderdeelId in app)
            {
                bool ok=false;
                double dagelijksGebruik=0;
                // Each kind is recognised by its own test; other room items leave ok false and are
                // skipped.
                if (RegelgevingDataExtractor.IsDesktopOud(this.Gebouwmodel, onderdeelId))
                {
                    TypeComputer = EzieComputerType.OudeDesktop;
                    ok = this.GeefInstantieEigenschapWaarde(onderdeelId, "dagelijks gebruik", out dagelijksGebruik);
                }
                else if (RegelgevingDataExtractor.IsDesktopModern(this.Gebouwmodel, onderdeelId))
                {
                    TypeComputer = EzieComputerType.ModerneDesktop;
                    ok = this.GeefInstantieEigenschapWaarde(onderdeelId, "dagelijks gebruik", out dagelijksGebruik);
                }
                else if (RegelgevingDataExtractor.IsLaptop(this.Gebouwmodel, onderdeelId))
                {
                    TypeComputer = EzieComputerType.Laptop;
                    ok = this.GeefInstantieEigenschapWaarde(onderdeelId, "dagelijks gebruik", out dagelijksGebruik);
                }
                if (ok)
                {
                    Aantal += 1;
                    hours += dagelijksGebruik;
                    success&=ok;
                }
            }

            if (success && Aantal > 0)
            {
                // The average is taken over the computers that were counted; with 3 computers at
                // 2, 3 and 4 hours it is 3.
                UurPerDag = hours / Aantal;
            }
            return success;
        }

        /// <summary>
        /// Fridges live in the kitchen id.
        /// </summary>
        public void VerwijderAlleKoelkasten()
        {
            this.VerwijderAlleKoelkasten(this.mKeukenId);
        }


        private void VerwijderAlleKoelkasten(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }
            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsKoelApparaat(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Of the three overloads, usage type and label both go into "uitvoering", while the build
        /// year goes into "fabricagejaar".
        /// </summary>
        public void VoegKoelkastToe(EzieApparaatVerbruikType TypeVerbruik)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            Guid wasId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Koelkast, null);
            if (wasId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(wasId, this.mKeukenId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "uitvoering", TypeVerbruik.ToStringNL());
            }
        }


        /// <summary>
        /// Adds one fridge to the kitchen described by its build year.
        /// </summary>
        public void VoegKoelkastToe(int Fabricagejaar)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            Guid wasId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Koelkast, null);
            if (wasId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(wasId, this.mKeukenId);
                // The year is stored as a double, which matches the double reader used by
                // GeefKoelkasten.
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "fabricagejaar", (double)Fabricagejaar);
            }
        }


        /// <summary>
        /// Adds one fridge to the kitchen with the label text stored as "uitvoering".
        /// </summary>
        public void VoegKoelkastToe(string Labelklasse)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            Guid wasId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Koelkast, null);
            if (wasId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(wasId, this.mKeukenId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "uitvoering", Labelklasse);
            }
        }

        /// <summary>
        /// Removes every cooling appliance in the kitchen, then adds Aantal fridges of one usage
        /// type.
        /// </summary>
        public void WijzigKoelkasten(int Aantal, EzieApparaatVerbruikType TypeVerbruik)
        {
            this.VerwijderAlleKoelkasten();
            for (int i = 0; i < Aantal; i++)
            {
                this.VoegKoelkastToe(TypeVerbruik);
            }
        }


        /// <summary>
        /// Removes every cooling appliance in the kitchen, then adds Aantal fridges with the same
        /// build year.
        /// </summary>
        public void WijzigKoelkasten(int Aantal, int Fabricagejaar)
        {
            this.VerwijderAlleKoelkasten();
            for (int i = 0; i < Aantal; i++)
            {
                this.VoegKoelkastToe(Fabricagejaar);
            }
        }


        /// <summary>
        /// Removes every cooling appliance in the kitchen, then adds Aantal fridges with the same
        /// label.
        /// </summary>
        public void WijzigKoelkasten(int Aantal, string Labelklasse)
        {
            this.VerwijderAlleKoelkasten();
            for (int i = 0; i < Aantal; i++)
            {
                this.VoegKoelkastToe(Labelklasse);
            }
        }


        /// <summary>
        /// Counts the kitchen's fridges whose usage type matches and reports the type of the last
        /// one read.
        /// </summary>
        public bool GeefKoelkasten(out int Aantal, out EzieApparaatVerbruikType TypeVerbruik)
        {
            bool success = true;
            Aantal = 0;
            TypeVerbruik = EzieApparaatVerbruikType.Onbekend;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsKoelApparaat(this.Gebouwmodel, onderdeelId))
                {
                    // success is reset for each fridge, so the result reflects only the last
                    // fridge.
                    success = true;
                    string uitvoering = string.Empty;
                    success &= this.GeefInstantieEigenschapWaarde(onderdeelId, "uitvoering", out uitvoering);
                    // "extra zuinig" must be tested before "zuinig", because the first string also
                    // contains the second.
                    if (uitvoering.ToLower().Contains("extra zuinig"))
                    {
                        TypeVerbruik = EzieApparaatVerbruikType.ExtraZuinig;
                    }
                    else if (uitvoering.ToLower().Contains("zuinig"))
                    {
                        TypeVerbruik = EzieApparaatVerbruikType.Zuinig;
                    }
                    else if (uitvoering.ToLower().Contains("traditioneel"))
                    {
                        TypeVerbruik = EzieApparaatVerbruikType.Traditioneel;
                    }
                    else
                    {
                        success = false;
                    }
                    if (success)
                    {
                        // Aantal counts only fridges whose type matched, so with a mix it can be
                        // lower than the number in the kitchen.
                        Aantal += 1;
                    }
                }
            }

            return success;
        }


        /// <summary>
        /// Counts the kitchen's fridges whose "uitvoering" reads.
        /// </summary>
        public bool GeefKoelkasten(out int Aantal, out string Labelklasse)
        {
            bool success = true;
            Aantal = 0;
            Labelklasse = string.Empty;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsKoelApparaat(this.Gebouwmodel, onderdeelId))
                {
                    success = true;
                    // Labelklasse ends as the text of the last fridge read; earlier values are
                    // overwritten.
                    success &= this.GeefInstantieEigenschapWaarde(onderdeelId, "uitvoering", out Labelklasse);
                    
                    if (success)
                    {
                        Aantal += 1;
                    }
                }
            }

            return success;
        }


        /// <summary>
        /// Counts the kitchen's fridges with a positive stored year.
        /// </summary>
        public bool GeefKoelkasten(out int Aantal, out int Fabricagejaar)
        {
            bool success = true;
            Aantal = 0;
            Fabricagejaar = 1990;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            DhBasisGuidLijst appratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mKeukenId);
            foreach (Guid onderdeelId in appratuur)
            {
                if (RegelgevingDataExtractor.IsKoelApparaat(this.Gebouwmodel, onderdeelId))
                {
                    success = true;
                    double jaar;
                    success &= this.GeefInstantieEigenschapWaarde(onderdeelId, "fabricagejaar", out jaar);
                    // A stored year of 0 or less counts as a failed read.
                    if (success && jaar>0)
                    {
                        // The year of the last valid fridge is the one reported.
                        Fabricagejaar = (int)jaar;
                        Aantal += 1;
                    }
                }
            }

            return success;
        }

        /// <summary>
        /// Pools live in the bathroom id.
        /// </summary>
        public void VerwijderAlleZwembaden()
        {
            this.VerwijderAlleZwembaden(this.mBadruimteId);
        }


        private void VerwijderAlleZwembaden(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }
            DhBasisGuidLijst ModelGuids = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid ModelGuid in ModelGuids)
            {
                if (RegelgevingDataExtractor.IsZwembad(this.Gebouwmodel, ModelGuid))
                {
                    this.Gebouwmodel.VerwijderInstantie(ModelGuid);
                }
            }
        }

        /// <summary>
        /// Sunbeds live in the living room id.
        /// </summary>
        public void VerwijderAlleZonnebanken()
        {
            this.VerwijderAlleZonnebanken(this.mVerblijfsruimteId);
        }


        private void VerwijderAlleZonnebanken(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }
            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsZonnebank(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }


        /// <summary>
        /// Waterbeds live in the living room id.
        /// </summary>
        public void VerwijderAlleWaterbedden()
        {
            this.VerwijderAlleWaterbedden(this.mVerblijfsruimteId);
        }


        private void VerwijderAlleWaterbedden(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }
            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsWaterbed(this.Gebouwmodel, app))
                {
                    this.Gebouwmodel.VerwijderInstantie(app);
                }
            }
        }

        /// <summary>
        /// Saunas live in the bathroom id.
        /// </summary>
        public void VerwijderAlleSaunas()
        {
            this.VerwijderAlleSaunas(this.mBadruimteId);
        }


        private void VerwijderAlleSaunas(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }
            DhBasisGuidLijst ModelGuids = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid ModelGuid in ModelGuids)
            {
                if (RegelgevingDataExtractor.IsSauna(this.Gebouwmodel, ModelGuid))
                {
                    this.Gebouwmodel.VerwijderInstantie(ModelGuid);
                }
            }
        }

        /// <summary>
        /// Aircos live in the living room id.
        /// </summary>
        public void VerwijderAlleAircos()
        {
            this.VerwijderAlleAircos(this.mVerblijfsruimteId);
        }


        private void VerwijderAlleAircos(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }
            DhBasisGuidLijst ModelGuids = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid ModelGuid in ModelGuids)
            {
                if (RegelgevingDataExtractor.IsAirco(this.Gebouwmodel, ModelGuid))
                {
                    this.Gebouwmodel.VerwijderInstantie(ModelGuid);
                }
            }
        }


        /// <summary>
        /// Electric heaters live in the living room id.
        /// </summary>
        public void VerwijderAlleKachels()
        {
            this.VerwijderAlleKachels(this.mVerblijfsruimteId);
        }


        private void VerwijderAlleKachels(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }
            DhBasisGuidLijst ModelGuids = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid ModelGuid in ModelGuids)
            {
                if (RegelgevingDataExtractor.IsElektrischeKachel(this.Gebouwmodel, ModelGuid))
                {
                    this.Gebouwmodel.VerwijderInstantie(ModelGuid);
                }
            }
        }


        /// <summary>
        /// Aquariums live in the living room id. VerwijderAlleEzieObjecten does not remove them in
        /// either branch.
        /// </summary>
        public void VerwijderAlleAquariums()
        {
            this.VerwijderAlleAquariums(this.mVerblijfsruimteId);
        }


        private void VerwijderAlleAquariums(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }
            DhBasisGuidLijst ModelGuids = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid ModelGuid in ModelGuids)
            {
                if (RegelgevingDataExtractor.IsAquarium(this.Gebouwmodel, ModelGuid))
                {
                    this.Gebouwmodel.VerwijderInstantie(ModelGuid);
                }
            }
        }

        /// <summary>
        /// Adds a pool with no properties; its presence is all that is recorded.
        /// </summary>
        public void VoegZwembadToe()
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mBadruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }

            Guid id = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Zwembad, null);
            if (id != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(id, this.mBadruimteId);
            }
        }


        /// <summary>
        /// Adds a sunbed with no properties; its presence is all that is recorded.
        /// </summary>
        public void VoegZonnebankToe()
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            Guid id = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Zonnebank, null);
            if (id != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(id, this.mVerblijfsruimteId);
            }
        }


        /// <summary>
        /// Adds one waterbed to the living room with its type stored as text.
        /// </summary>
        public void VoegWaterbedToe(EzieWaterbedType TypeWaterbed)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            Guid id = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Waterbed, null);
            if (id != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(id, this.mVerblijfsruimteId);
                // Any value not listed is stored as "softside".
                string waterbedType = "softside";
                if (TypeWaterbed == EzieWaterbedType.Lichtgewicht)
                {
                    waterbedType = "lichtgewicht";
                }
                else if (TypeWaterbed == EzieWaterbedType.Hardside)
                {
                    waterbedType = "hardside";
                }
                // The type string is written in lower case, and GeefWaterbed compares in lower
                // case as well.
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(id, "uitvoering", waterbedType);
            }
        }


        /// <summary>
        /// Adds a sauna with no properties; its presence is all that is recorded.
        /// </summary>
        public void VoegSaunaToe()
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mBadruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }

            Guid id = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Sauna, null);
            if (id != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(id, this.mBadruimteId);
            }
        }


        /// <summary>
        /// Adds one airco to the living room with its wattage and daily use.
        /// </summary>
        public void VoegAircoToe(double Vermogen, double UurPerDag)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            Guid id = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Compressiekoelmachine, null);
            if (id != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(id, this.mVerblijfsruimteId);
                // The caller gives watts, and the model stores kilowatts. GeefAircos multiplies by
                // 1000 again.
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(id, "vermogen", Vermogen / 1000);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(id, "dagelijks gebruik", UurPerDag);
            }
        }


        /// <summary>
        /// Adds one electric heater to the living room. Its use is stored per year, not per day as
        /// for the aircos.
        /// </summary>
        public void VoegKachelToe(double Vermogen, double UurPerJaar)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            Guid id = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.ElektrischeRadiator, null);
            if (id != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(id, this.mVerblijfsruimteId);
                // The value is stored in kilowatts, like the aircos.
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(id, "vermogen", Vermogen / 1000);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(id, "jaarlijks gebruik", UurPerJaar);
            }
        }


        /// <summary>
        /// Adds an aquarium with no properties; its presence is all that is recorded.
        /// </summary>
        public void VoegAquariumToe()
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            Guid id = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Aquarium, null);
            if (id != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(id, this.mVerblijfsruimteId);
            }
        }


        /// <summary>
        /// Passing false only removes every pool.
        /// </summary>
        public void WijzigZwembad(bool Aanwezig)
        {
            this.VerwijderAlleZwembaden();
            if (Aanwezig)
            {
                this.VoegZwembadToe();
            }
        }

        /// <summary>
        /// Passing false only removes every sunbed.
        /// </summary>
        public void WijzigZonnebank(bool Aanwezig)
        {
            this.VerwijderAlleZonnebanken();
            if (Aanwezig)
            {
                this.VoegZonnebankToe();
            }
        }

        /// <summary>
        /// Every bed added gets the same type.
        /// </summary>
        public void WijzigWaterbedden(int Aantal,EzieWaterbedType TypeWaterbed)
        {
            this.VerwijderAlleWaterbedden();
            // An Aantal of 0 or less leaves the room without waterbeds.
            for (int i = 0; i < Aantal; i++)
            {
                this.VoegWaterbedToe(TypeWaterbed);                
            }
        }


        /// <summary>
        /// Passing false only removes every sauna.
        /// </summary>
        public void WijzigSauna(bool Aanwezig)
        {
            this.VerwijderAlleSaunas();
            if (Aanwezig)
            {
                VoegSaunaToe();
            }
        }

        /// <summary>
        /// Each unit gets the same wattage and daily use; two units of 2000 W each store 2.0 kW
        /// apiece.
        /// </summary>
        public void WijzigAircos(int Aantal, double Vermogen, double UurPerDag)
        {
            this.VerwijderAlleAircos();
            for (int i = 0; i < Aantal; i++)
            {
                this.VoegAircoToe(Vermogen, UurPerDag);
            }
        }


        /// <summary>
        /// Each heater gets the same wattage and yearly use.
        /// </summary>
        public void WijzigKachels(int Aantal, double Vermogen, double UurPerJaar)
        {
            this.VerwijderAlleKachels();
            for (int i = 0; i < Aantal; i++)
            {
                this.VoegKachelToe(Vermogen, UurPerJaar);
            }
        }


        /// <summary>
        /// Passing false only removes every aquarium.
        /// </summary>
        public void WijzigAquarium(bool Aanwezig)
        {
            this.VerwijderAlleAquariums();
            if (Aanwezig)
            {
                this.VoegAquariumToe();
            }
        }

        /// <summary>
        /// Reports whether the bathroom holds at least one pool.
        /// </summary>
        public bool GeefZwembad(out bool Aanwezig)
        {
            Aanwezig = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mBadruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }

            DhBasisGuidLijst ModelGuids = this.Gebouwmodel.GeefRuimteOnderdelen(this.mBadruimteId);
            foreach (Guid ModelGuid in ModelGuids)
            {
                if (RegelgevingDataExtractor.IsZwembad(this.Gebouwmodel, ModelGuid))
                {
                    Aanwezig = true;
                }
            }

            // The return value is the same as the out parameter.
            return Aanwezig;
        }

        /// <summary>
        /// The type reported is that of the last waterbed read. Unknown strings keep the earlier
        /// type.
        /// </summary>
        public bool GeefWaterbed(out int Aantal, out EzieWaterbedType TypeWaterbed)
        {
            Aantal = 0;
            TypeWaterbed = EzieWaterbedType.Softside;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            DhBasisGuidLijst ModelGuids = this.Gebouwmodel.GeefRuimteOnderdelen(this.mVerblijfsruimteId);
            foreach (Guid ModelGuid in ModelGuids)
            {
                string str;
                if (RegelgevingDataExtractor.IsWaterbed(this.Gebouwmodel, ModelGuid) && this.GeefInstantieEigenschapWaarde(ModelGuid, "uitvoering", out str))
                {
                    Aantal += 1;
                    if (str.ToLower() == "lichtgewicht")
                    {
                        TypeWaterbed = EzieWaterbedType.Lichtgewicht;
                    }
                    else if (str.ToLower() == "softside")
                    {
                        TypeWaterbed = EzieWaterbedType.Softside;
                    }
                    else if (str.ToLower() == "hardside")
                    {
                        TypeWaterbed = EzieWaterbedType.Hardside;
                    }
                }
            }

            return Aantal>0;
        }


        /// <summary>
        /// Reports whether the bathroom holds at least one sauna.
        /// </summary>
        public bool GeefSauna(out bool Aanwezig)
        {
            Aanwezig = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mBadruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen badkamer aanwezig");
            }

            DhBasisGuidLijst ModelGuids = this.Gebouwmodel.GeefRuimteOnderdelen(this.mBadruimteId);
            foreach (Guid ModelGuid in ModelGuids)
            {
                if (RegelgevingDataExtractor.IsSauna(this.Gebouwmodel, ModelGuid))
                {
                    Aanwezig = true;
                }
            }

            return Aanwezig;
        }


        /// <summary>
        /// Reports whether the living room holds at least one sunbed.
        /// </summary>
        public bool GeefZonnebank(out bool Aanwezig)
        {
            Aanwezig = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mVerblijfsruimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsZonnebank(this.Gebouwmodel, app))
                {
                    Aanwezig = true;
                }
            }

            return Aanwezig;
        }

        /// <summary>
        /// Counts the aircos in the living room and returns their average wattage in watts and
        /// average daily use.
        /// </summary>
        public bool GeefAircos(out int Aantal, out double Vermogen, out double UurPerDag)
        {
            bool success = true;
            Aantal = 0;
            Vermogen = 0;
            UurPerDag = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            DhBasisGuidLijst ModelGuids = this.Gebouwmodel.GeefRuimteOnderdelen(this.mVerblijfsruimteId);
            foreach (Guid ModelGuid in ModelGuids)
            {
                if (RegelgevingDataExtractor.IsAirco(this.Gebouwmodel, ModelGuid))
                {
                    double toestelVermogen;
                    double dagelijksGebruik;
                    if (this.GeefInstantieEigenschapWaarde(ModelGuid, "vermogen", out toestelVermogen) && this.GeefInstantieEigenschapWaarde(ModelGuid, "dagelijks gebruik", out dagelijksGebruik))
                    {
                        // Watts are restored from the stored kilowatts, so 2.0 gives 2000.
                        Vermogen += toestelVermogen * 1000;
                        UurPerDag += dagelijksGebruik;
                        Aantal += 1;
                    }
                    else
                    {
                        // A unit missing either value clears success and is not counted, while the
                        // other units still add to the totals.
                        success = false;
                    }
                }
            }
            // With one unit the sum is already its value, so the average is only taken for two or
            // more.
            if (Aantal>1)
            {
                // Two units of 2000 W at 3 hours each give 2000 W and 3 hours.
                Vermogen = Vermogen / Aantal;
                UurPerDag = UurPerDag / Aantal;
            }

            return success;
        }

        /// <summary>
        /// Counts the electric heaters and returns their average wattage in watts and average
        /// yearly use, with the same rules as GeefAircos.
        /// </summary>
        public bool GeefKachels(out int Aantal, out double Vermogen, out double UurPerJaar)
        {
            bool success = true;
            Aantal = 0;
            Vermogen = 0;
            UurPerJaar = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            DhBasisGuidLijst ModelGuids = this.Gebouwmodel.GeefRuimteOnderdelen(this.mVerblijfsruimteId);
            foreach (Guid ModelGuid in ModelGuids)
            {
                if (RegelgevingDataExtractor.IsElektrischeKachel(this.Gebouwmodel, ModelGuid))
                {
                    double toestelVermogen;
                    double jaarlijksGebruik;
                    if (this.GeefInstantieEigenschapWaarde(ModelGuid, "vermogen", out toestelVermogen) && this.GeefInstantieEigenschapWaarde(ModelGuid, "jaarlijks gebruik", out jaarlijksGebruik))
                    {
                        Vermogen += toestelVermogen * 1000;
                        UurPerJaar += jaarlijksGebruik;
                        Aantal += 1;
                    }
                    else
                    {
                        success = false;
                    }
                }
            }
            if (Aantal > 1)
            {
                Vermogen = Vermogen / Aantal;
                UurPerJaar = UurPerJaar / Aantal;
            }

            return success;
        }


        /// <summary>
        /// Reports whether the living room holds at least one aquarium.
        /// </summary>
        public bool GeefAquarium(out bool Aanwezig)
        {
            Aanwezig = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            DhBasisGuidLijst apratuur = this.Gebouwmodel.GeefRuimteOnderdelen(this.mVerblijfsruimteId);
            foreach (Guid app in apratuur)
            {
                if (RegelgevingDataExtractor.IsAquarium(this.Gebouwmodel, app))
                {
                    Aanwezig = true;
                }
            }

            return Aanwezig;
        }


        /// <summary>
        /// Writes the three cleaning counts onto the living function; there is no null or empty
        /// check, so the lookup must have run.
        /// </summary>
        public void WijzigReinigen(double AantalNatReinigen, double AantalHandafwas, double AantalHandwas)
        {
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mWoonfunctieId, "wekelijks nat reinigen", AantalNatReinigen);
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mWoonfunctieId, "handafwas", AantalHandafwas);
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mWoonfunctieId, "handwas", AantalHandwas);
        }

        public void WijzigeOverigeApparatuur(string GebruikKeukenApparatuur, string GebruikOverigeApparaten)
        {
            // Kitchen and living room share one property name. When no kitchen exists, both ids
            // are the same room and the second write wins.
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mKeukenId, "gebruik elektrische apparaten", GebruikKeukenApparatuur);
            this.Gebouwmodel.WijzigInstantieEigenschapWaarde(this.mVerblijfsruimteId, "gebruik elektrische apparaten", GebruikOverigeApparaten);
        }

        /// <summary>
        /// Reads the three cleaning counts back from the living function; a missing value comes
        /// back as 0 and makes the result false.
        /// </summary>
        public bool GeefReinigen(out double AantalNatReinigen, out double AantalHandafwas, out double AantalHandwas)
        {
            bool succes = true;
            succes = succes & this.GeefInstantieEigenschapWaarde(this.mWoonfunctieId, "wekelijks nat reinigen", out AantalNatReinigen);
            succes = succes & this.GeefInstantieEigenschapWaarde(this.mWoonfunctieId, "handafwas", out AantalHandafwas);
            succes = succes & this.GeefInstantieEigenschapWaarde(this.mWoonfunctieId, "handwas", out AantalHandwas);
            return succes;
        }

        /// <summary>
        /// Reads both usage strings back; a missing one comes back as null and makes the result
        /// false.
        /// </summary>
        public bool GeefOverigeApparatuur(out string GebruikKeukenApparatuur, out string GebruikOverigeApparaten)
        {
            bool succes = true;
            succes = succes & this.GeefInstantieEigenschapWaarde(this.mKeukenId, "gebruik elektrische apparaten", out GebruikKeukenApparatuur);
            succes = succes & this.GeefInstantieEigenschapWaarde(this.mVerblijfsruimteId, "gebruik elektrische apparaten", out GebruikOverigeApparaten);
            return succes;
        }


        private bool GeefInstantieEigenschapWaarde(Guid InstantieId, string EigenschapNaam, out double Waarde)
        {
            // A missing property reads as null. The out value is then 0 and the method returns
            // false.
            double? val = this.Gebouwmodel.GeefInstantieEigenschapWaarde<double?>(InstantieId, EigenschapNaam, null);
            Waarde = val.GetValueOrDefault();
            return val != null;
        }


        /// <summary>
        /// A missing flag reads as false and returns false, so callers must look at the return
        /// value to tell "not set" apart from "no".
        /// </summary>
        private bool GeefInstantieEigenschapWaarde(Guid InstantieId, string EigenschapNaam, out bool Waarde)
        {
            bool? val = this.Gebouwmodel.GeefInstantieEigenschapWaarde<bool?>(InstantieId, EigenschapNaam, null);
            Waarde = val.GetValueOrDefault();
            return val != null;
        }

        private bool GeefInstantieEigenschapWaarde(Guid InstantieId, string EigenschapNaam, out string Waarde)
        {
            // A missing string property gives null in the out parameter and false as the result.
            Waarde = this.Gebouwmodel.GeefInstantieEigenschapWaarde<string>(InstantieId, EigenschapNaam, null);
            return Waarde != null;
        }
 
        /// <summary>
        /// Resolves the zone, living function, activity and rooms that every other method works on.
        /// All ids are cleared first, so a model without one of them never keeps an id from an
        /// earlier model. When several matches exist, the last one visited wins. It returns false
        /// when any required id is still empty; the outdoor room is optional.
        /// </summary>
        private bool ZoekVereisteObjecten()
        {
            // Every id is cleared before the walk, including the optional outdoor room.
            this.mRekenzoneId = Guid.Empty;
            this.mWoonfunctieId = Guid.Empty;
            this.mAktiviteitWonenId = Guid.Empty;
            this.mVerblijfsruimteId = Guid.Empty;
            this.mKeukenId = Guid.Empty;
            this.mBadruimteId = Guid.Empty;
            this.mBuitenruimteId = Guid.Empty;
            // This reads through GebouwId, which looks the building up again whenever the cached
            // id is still empty.
            DhBasisGuidLijst ModelGuids1 = this.Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(this.GebouwId);
            // The walk goes from the building to building parts that IsGBO accepts, then their
            // climate zones, calculation zones, living functions, room groups and rooms.
            foreach (Guid ModelGuid1 in ModelGuids1)
            {
                if (RegelgevingDataExtractor.IsGBO(this.Gebouwmodel, ModelGuid1))
                {
                    DhBasisGuidLijst ModelGuids2 = RegelgevingDataExtractor.GeefKlimatiseringszones(this.Gebouwmodel, ModelGuid1);
                    foreach (Guid ModelGuid2 in ModelGuids2)
                    {
                        DhBasisGuidLijst ModelGuids3 = this.Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(ModelGuid2);
                        foreach (Guid ModelGuid3 in ModelGuids3)
                        {
                            if (RegelgevingDataExtractor.IsRekenzone(this.Gebouwmodel, ModelGuid3))
                            {
                                // The zone id is set whenever a calculation zone is seen, before
                                // its living functions are searched.
                                this.mRekenzoneId = ModelGuid3;
                                DhBasisGuidLijst ModelGuids4b = this.Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(ModelGuid3);
                                foreach (Guid ModelGuidFunc in ModelGuids4b)
                                {
                                    if (RegelgevingDataExtractor.IsWoonfunctie(this.Gebouwmodel, ModelGuidFunc))
                                    {
                                        // Each living function visited overwrites the previous
                                        // one, and its rooms and activity are read next.
                                        this.mWoonfunctieId = ModelGuidFunc;
                                        DhBasisGuidLijst ModelGuids4 = this.Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(ModelGuidFunc);
                                        foreach (Guid ModelGuid4 in ModelGuids4)
                                        {
                                            DhBasisGuidLijst ModelGuids5 = this.Gebouwmodel.GeefRuimtegroepRuimtes(ModelGuid4);
                                            foreach (Guid ModelGuid5 in ModelGuids5)
                                            {
                                                // A room with a cooking appliance is taken as the
                                                // kitchen before the living-room test, so it is
                                                // never stored as the living room here; the fallback
                                                // below covers that case.
                                                if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(this.Gebouwmodel, ModelGuid5))
                                                {
                                                    this.mKeukenId = ModelGuid5;
                                                }
                                                else if (RegelgevingDataExtractor.IsVerblijfsruimte(this.Gebouwmodel, ModelGuid5))
                                                {
                                                    this.mVerblijfsruimteId = ModelGuid5;
                                                }
                                                else if (RegelgevingDataExtractor.IsBadruimte(this.Gebouwmodel, ModelGuid5))
                                                {
                                                    this.mBadruimteId = ModelGuid5;
                                                }
                                                else if (RegelgevingDataExtractor.IsBuitenruimte(this.Gebouwmodel, ModelGuid5))
                                                {
                                                    this.mBuitenruimteId = ModelGuid5;
                                                }
                                            }
                                        }
                                        // Living activities are read from the living function
                                        // itself, not from its room groups.
                                        DhBasisGuidLijst ModelGuids1b = this.Gebouwmodel.GeefRuimtegroepAktiviteiten(ModelGuidFunc);
                                        foreach (Guid ModelGuidAkti in ModelGuids1b)
                                        {
                                            if (RegelgevingDataExtractor.IsAktiviteitWonen(this.Gebouwmodel, ModelGuidAkti))
                                            {
                                                this.mAktiviteitWonenId = ModelGuidAkti;
                                            }
                                        }
                                        // This writes to the model: a living activity is created
                                        // and linked when none exists yet, so even a lookup can
                                        // add an object to the building model. The id is only
                                        // cleared at the start of the method, so once one is found
                                        // or created, later living functions do not get another.
                                        if (this.mAktiviteitWonenId == Guid.Empty)
                                        {
                                            this.mAktiviteitWonenId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.AktiviteitWonen, null);
                                            this.Gebouwmodel.KoppelAktiviteit(this.mAktiviteitWonenId, ModelGuidFunc);

                                        }                                        
                                    }
                                }
                            }
                        }
                    }
                    // Outdoor rooms are also searched in unheated zones directly under the
                    // building part. A match here overwrites any outdoor room found inside the
                    // living function.
                    DhBasisGuidLijst ModelGuids2b = this.Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(ModelGuid1);
                    // Only unheated zones directly under the building part are searched here, and
                    // only their outdoor rooms are taken.
                    foreach (Guid ModelGuid3 in ModelGuids2b)
                    {
                        if (RegelgevingDataExtractor.IsOnverwarmdeZone(this.Gebouwmodel, ModelGuid3))
                        {
                            DhBasisGuidLijst ModelGuids3b = this.Gebouwmodel.GeefRuimtegroepRuimtes(ModelGuid3);
                            foreach (Guid ModelGuid4 in ModelGuids3b)
                            {
                                if (RegelgevingDataExtractor.IsBuitenruimte(this.Gebouwmodel, ModelGuid4))
                                {
                                    this.mBuitenruimteId = ModelGuid4;
                                }
                            }
                        }
                    }

                }
            }
            // The fallbacks run in this order so each can use the one before it. A model with only
            // a kitchen-type room gets it as the living room too. A model with no kitchen cooks in
            // the living room. A model with no bathroom puts bathroom items in the living room as
            // well.
            if (mVerblijfsruimteId == Guid.Empty && mKeukenId != Guid.Empty)
            {
                this.mVerblijfsruimteId = this.mKeukenId;
            }
            if (this.mKeukenId == Guid.Empty)
            {
                this.mKeukenId = this.mVerblijfsruimteId;
            }
            if (this.mBadruimteId == Guid.Empty)
            {
                this.mBadruimteId = this.mVerblijfsruimteId;
            }

            if (this.mRekenzoneId == Guid.Empty)
            {
                return false;
            }
            if (this.mWoonfunctieId == Guid.Empty)
            {
                return false;
            }
            // After the fallbacks, an empty living room id means the model has neither a living
            // room nor a kitchen, so the kitchen and bathroom ids are empty too.
            if (this.mVerblijfsruimteId == Guid.Empty)
            {
                return false;
            }
            if (this.mKeukenId == Guid.Empty)
            {
                return false;
            }
            if (this.mBadruimteId == Guid.Empty)
            {
                return false;
            }
            if (this.mAktiviteitWonenId == Guid.Empty)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Removes every lighting item from the given room; throws DhException when the model or
        /// room id is missing.
        /// </summary>
        private void VerwijderVerlichting(Guid RuimteId)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Geen geldige ruimte voor verlichting");
            }

            // Every item IsVerlichting accepts is removed, including ones not added through this
            // class.
            DhBasisGuidLijst licht = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid iLight in licht)
            {
                if (RegelgevingDataExtractor.IsVerlichting(this.Gebouwmodel, iLight))
                {
                    this.Gebouwmodel.VerwijderInstantie(iLight);
                }
            }
        }


        /// <summary>
        /// Adds one lamp to the given room; every lamp is a ceiling lamp, whatever the room.
        /// </summary>
        private void VoegVerlichtingToe(Guid RuimteId, double GebruikVerlichting, double VermogenVerlichting)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Geen geldige ruimte voor verlichting");
            }
            // When the model returns no id, the lamp is not linked and no error is raised.
            Guid gebruikerId = this.Gebouwmodel.VoegInstantieToe(EzieObjectIds.Plafondlamp, null);
            if (gebruikerId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(gebruikerId, RuimteId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(gebruikerId, "dagelijks gebruik", GebruikVerlichting);
                // The wattage is given in watts and stored in kilowatts. GeefVerlichting
                // multiplies by 1000 again.
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(gebruikerId, "vermogen", (VermogenVerlichting / 1000));
            }
        }


        /// <summary>
        /// Counts the lighting items in a room and averages their daily use and wattage in watts.
        /// </summary>
        private bool GeefVerlichting(Guid RuimteId, out int AantalLampen,out double GebruikVerlichting, out double VermogenVerlichting)
        {
            bool success = true;
            AantalLampen = 0;
            GebruikVerlichting = 0;
            VermogenVerlichting = 0;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (RuimteId == Guid.Empty)
            {
                throw new DhException("Geen geldige ruimte voor verlichting");
            }

            double gebruikGem=0;
            double verlichtGem=0;
            DhBasisGuidLijst licht = this.Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            foreach (Guid iLight in licht)
            {
                double verlichtTemp = 0;
                double gebruikTemp = 0;
                if (RegelgevingDataExtractor.IsVerlichting(this.Gebouwmodel, iLight))
                {
                    // Both reads run even after an earlier failure, because &= does not
                    // short-circuit.
                    success &= this.GeefInstantieEigenschapWaarde(iLight, "dagelijks gebruik", out gebruikTemp);
                    success &= this.GeefInstantieEigenschapWaarde(iLight, "vermogen", out verlichtTemp);
                    // Once one lamp fails to read, success stays false. Later lamps are then
                    // neither counted nor averaged.
                    if (success)
                    {
                        AantalLampen = AantalLampen + 1;
                        gebruikGem += gebruikTemp;
                        verlichtGem += (verlichtTemp*1000);
                    }
                }
            }
            if (AantalLampen>0)
            {
                // Both use and wattage are plain averages over the lamps that were read.
                GebruikVerlichting = gebruikGem / AantalLampen;
                VermogenVerlichting = verlichtGem / AantalLampen;
            }

            return success;
        }


        /// <summary>
        /// ObjectIds picks the appliance kind. Each of the three forms links the new object to the
        /// kitchen and sets its weekly use and energy-aware flag; this form adds the usage type as
        /// "uitvoering".
        /// </summary>
        private void VoegWasApparaatToe(DhBasisGuidLijst ObjectIds, double KeerPerWeek, EzieApparaatVerbruikType TypeVerbruik, bool Energiebewust)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            Guid wasId = this.Gebouwmodel.VoegInstantieToe(ObjectIds, null);
            if (wasId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(wasId, this.mKeukenId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "wekelijks gebruik", KeerPerWeek);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "uitvoering", TypeVerbruik.ToStringNL());
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "energiebewust", Energiebewust);
            }
        }


        /// <summary>
        /// Build-year form: stores the year as "fabricagejaar" and writes no "uitvoering".
        /// </summary>
        private void VoegWasApparaatToe(DhBasisGuidLijst ObjectIds, double KeerPerWeek, int Fabricagejaar, bool Energiebewust)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            Guid wasId = this.Gebouwmodel.VoegInstantieToe(ObjectIds, null);
            if (wasId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(wasId, this.mKeukenId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "wekelijks gebruik", KeerPerWeek);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "fabricagejaar", (double)Fabricagejaar);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "energiebewust", Energiebewust);
            }
        }


        /// <summary>
        /// Label form: stores the label text unchanged as "uitvoering".
        /// </summary>
        private void VoegWasApparaatToe(DhBasisGuidLijst ObjectIds, double KeerPerWeek, string Labelklasse, bool Energiebewust)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            Guid wasId = this.Gebouwmodel.VoegInstantieToe(ObjectIds, null);
            if (wasId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(wasId, this.mKeukenId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "wekelijks gebruik", KeerPerWeek);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "uitvoering", Labelklasse);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "energiebewust", Energiebewust);
            }
        }


        /// <summary>
        /// Reads the weekly use, usage type and flag of one washing appliance and maps its
        /// "uitvoering" text back to a usage type.
        /// </summary>
        private bool GeefEigenschappenWasApparaat(Guid ApparaatId, out double KeerPerWeek, out EzieApparaatVerbruikType TypeVerbruik, out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            TypeVerbruik = EzieApparaatVerbruikType.Onbekend;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            // An empty id leaves succes false and every output at its starting value.
            if (ApparaatId != Guid.Empty)
            {
                succes = true;
                string uitvoering = string.Empty;
                succes &= this.GeefInstantieEigenschapWaarde(ApparaatId, "wekelijks gebruik", out KeerPerWeek);
                succes &= this.GeefInstantieEigenschapWaarde(ApparaatId, "uitvoering", out uitvoering);
                succes &= this.GeefInstantieEigenschapWaarde(ApparaatId, "energiebewust", out Energiebewust);
                // "extra zuinig" is tested first because it contains "zuinig". Any other text
                // makes the read fail.
                if (uitvoering.ToLower().Contains("extra zuinig"))
                {
                    TypeVerbruik = EzieApparaatVerbruikType.ExtraZuinig;
                }
                else if (uitvoering.ToLower().Contains("zuinig"))
                {
                    TypeVerbruik = EzieApparaatVerbruikType.Zuinig;
                }
                else if (uitvoering.ToLower().Contains("traditioneel"))
                {
                    TypeVerbruik = EzieApparaatVerbruikType.Traditioneel;
                }
                else
                {
                    succes = false;
                }
            }

            return succes;
        }


        /// <summary>
        /// Label form: Labelklasse is returned as stored, with no check of its content.
        /// </summary>
        private bool GeefEigenschappenWasApparaat(Guid ApparaatId, out double KeerPerWeek, out string Labelklasse, out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            Labelklasse = string.Empty;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            if (ApparaatId != Guid.Empty)
            {
                succes = true;
                succes &= this.GeefInstantieEigenschapWaarde(ApparaatId, "wekelijks gebruik", out KeerPerWeek);
                succes &= this.GeefInstantieEigenschapWaarde(ApparaatId, "uitvoering", out Labelklasse);
                succes &= this.GeefInstantieEigenschapWaarde(ApparaatId, "energiebewust", out Energiebewust);
            }

            return succes;
        }


        /// <summary>
        /// Build-year form: reads the year as a double and casts it to int.
        /// </summary>
        private bool GeefEigenschappenWasApparaat(Guid ApparaatId, out double KeerPerWeek, out int Fabricagejaar, out bool Energiebewust)
        {
            bool succes = false;
            KeerPerWeek = 0;
            // The fallback year here is 1900, while the public getters start from 1990. On a
            // failed read, this value overrides theirs.
            Fabricagejaar = 1900;
            Energiebewust = false;
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mKeukenId == Guid.Empty)
            {
                throw new DhException("Er is geen keuken aanwezig");
            }

            if (ApparaatId != Guid.Empty)
            {
                succes = true;
                succes &= this.GeefInstantieEigenschapWaarde(ApparaatId, "wekelijks gebruik", out KeerPerWeek);
                double jaar;
                succes &= this.GeefInstantieEigenschapWaarde(ApparaatId, "fabricagejaar", out jaar);
                succes &= this.GeefInstantieEigenschapWaarde(ApparaatId, "energiebewust", out Energiebewust);
                // A year of 0 or less marks the read as failed. The value is still copied out.
                succes &= jaar > 0;
                Fabricagejaar = (int)jaar;
            }

            return succes;
        }


        /// <summary>
        /// Shared by TVs and computers, which both go into the living room with a daily use and an
        /// optional "uitvoering".
        /// </summary>
        private void VoegDagelijksApparaatToe(DhBasisGuidLijst ObjectIds, double UurPerDag, string Uitvoering)
        {
            if (this.Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }
            if (this.mVerblijfsruimteId == Guid.Empty)
            {
                throw new DhException("Er is geen verblijfsruimte aanwezig");
            }

            // When the model returns no id, nothing is linked or written.
            Guid wasId = this.Gebouwmodel.VoegInstantieToe(ObjectIds, null);
            if (wasId != Guid.Empty)
            {
                this.Gebouwmodel.KoppelOnderdeel(wasId, this.mVerblijfsruimteId);
                this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "dagelijks gebruik", UurPerDag);
                // An empty Uitvoering leaves the property unset, so the type is implied by the
                // object kind.
                if (Uitvoering != string.Empty)
                {
                    this.Gebouwmodel.WijzigInstantieEigenschapWaarde(wasId, "uitvoering", Uitvoering);
                }
            }
        }
    }
}
