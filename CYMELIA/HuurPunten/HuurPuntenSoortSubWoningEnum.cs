namespace CYMELIA.HuurPunten {
    /// <summary>
    /// Welk type subwoning
    /// </summary>
    public enum HuurPuntenSoortSubWoningEnum {
        /// <summary>
        /// De woning is volledig vrijstaand.
        /// </summary>
        Vrijstaand,
        /// <summary>
        /// De woning is een hoek woning
        /// </summary>
        Hoekwoning,
        /// <summary>
        /// De woning is een tussen woning.
        /// </summary>
        Tussenwoning,
        /// <summary>
        /// De woning is een eind woning.
        /// </summary>
        Eindwoning,
        /// <summary>
        /// De subwoning is de begane grond
        /// </summary>
        [StringValue("Begane grond")]
        Beganegrond,
        
        /// <summary>
        /// The integer values of these floor options follow declaration order after the house
        /// types.
        /// </summary>
        [StringValue("1e met lift")]
        EersteMetLift,

        /// <summary>
        /// The name says second or higher while the display text says second only.
        /// </summary>
        [StringValue("2e met lift")]
        TweedeOfHogerMetLift,

        [StringValue("1e zonder lift")]
        EersteZonderLift,

        [StringValue("2e zonder lift")]
        TweedeZonderLift,

        [StringValue("3e zonder lift")]
        DerdeZonderLift,

        /// <summary>
        /// An extra-points option inside the same enum, not a floor position.
        /// </summary>
        [StringValue("Extra punten: lift wordt gedeeld met maximaal 16 woningen.")]
        LiftGedeeldMetMax16Woningen,
        /// <summary>
        /// These two members have no StringValue attribute.
        /// </summary>
        Benedenwoning,
        Bovenwoning
    }
}
