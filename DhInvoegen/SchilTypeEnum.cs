namespace DhInvoegen
{
	public enum SchilTypeEnum
	{
		/// <summary>
		/// Een gevel met binnenblad, spouw, buitenblad
		/// </summary>
		Spouw,
		/// <summary>
		/// Cavity wall with an extra outer finish.
		/// </summary>
		SpouwMetBuitenafwerking,
		Mono,
		/// <summary>
		/// Mivi systeem naar binnen e.d.
		/// </summary>
		Overig,
		/// <summary>
		/// Floor, ceiling or roof shell.
		/// </summary>
		VloerOfPlafondOfDak,
		MetalStudBinnenwand,
		HSBBinnenwand,
		HSBBuitenwand,
		/// <summary>
		/// External wall insulation system.
		/// </summary>
		GevelisolatieSysteem,
		HoutenScheidingsWandjeInSpouwMuur,
		GaatZonderSchilOpGrens,
		KniestukOfKap,
		Funderingsmuurtje

	}
}
