/*
 * Holds the results of a calculation as lists per energy carrier, a list of water values, a set of
 * named ratios and lists of intermediate results. EzieUitvoer and its two nested classes implement
 * interfaces from CYMELIA.RegelgevingDienst. The two nested objects are exposed through those
 * interface types while the concrete types are kept internally. Every field starts non-null, with
 * the ratios at zero and the lists empty.
 */
using System.Collections.Generic;

using CYMELIA.RegelgevingDienst;

namespace Regelgeving.EzieData
{
	/// <summary>
	/// Result root. The six lists are created with capacity 13, which reserves room but leaves each
	/// one with Count 0, so filling them is up to the code that writes the results.
	/// </summary>
	public class EzieUitvoer : IEzieUitvoer
	{
		private List<EzieUitvoerElektriciteit> mElektriciteit;

		public List<EzieUitvoerElektriciteit> Elektriciteit
		{
			get { return mElektriciteit; }
			set { mElektriciteit = value; }
		}

		private List<EzieUitvoerAardgas> mAardgas;

		public List<EzieUitvoerAardgas> Aardgas
		{
			get { return mAardgas; }
			set { mAardgas = value; }
		}

		private List<EzieUitvoerStookolie> mStookolie;

		public List<EzieUitvoerStookolie> Stookolie
		{
			get { return mStookolie; }
			set { mStookolie = value; }
		}

		private List<EzieUitvoerBiomassaHout> mBiomassaHout;

		public List<EzieUitvoerBiomassaHout> BiomassaHout
		{
			get { return mBiomassaHout; }
			set { mBiomassaHout = value; }
		}

		private List<EzieUitvoerExterneEnergie> mExterneEnergie;

		public List<EzieUitvoerExterneEnergie> ExterneEnergie
		{
			get { return mExterneEnergie; }
			set { mExterneEnergie = value; }
		}

		private List<double> mWater;

		public List<double> Water
		{
			get { return mWater; }
			set { mWater = value; }
		}

		private EzieUitvoerRendementen mRendementen;

		/// <summary>
		/// The getter returns the concrete object as the interface. The setter casts back to
		/// EzieUitvoerRendementen, so passing any other implementation throws InvalidCastException,
		/// while null passes the cast and is stored.
		/// </summary>
		public IEzieUitvoerRendementen Rendementen
		{
			get { return mRendementen; }
			set { mRendementen = (EzieUitvoerRendementen)value; }
		}

		private EzieUitvoerTussenresultaten mTussenresultaten;

		/// <summary>
		/// Same cast pattern as Rendementen: only an EzieUitvoerTussenresultaten instance or null
		/// can be assigned.
		/// </summary>
		public IEzieUitvoerTussenresultaten Tussenresultaten
		{
			get { return mTussenresultaten; }
			set { mTussenresultaten = (EzieUitvoerTussenresultaten)value; }
		}

		public EzieUitvoer()
		{
			mElektriciteit = new List<EzieUitvoerElektriciteit>(13);
			mAardgas = new List<EzieUitvoerAardgas>(13);
			mStookolie = new List<EzieUitvoerStookolie>(13);
			mBiomassaHout = new List<EzieUitvoerBiomassaHout>(13);
			mExterneEnergie = new List<EzieUitvoerExterneEnergie>(13);
			mWater = new List<double>(13);
			mRendementen = new EzieUitvoerRendementen();
			mTussenresultaten = new EzieUitvoerTussenresultaten();
		}
	}

	/// <summary>
	/// Ten ratios with get/set properties, each set to 0 by the constructor. A value still at 0
	/// cannot be told apart from a calculated zero.
	/// </summary>
	public class EzieUitvoerRendementen : IEzieUitvoerRendementen
	{
		private double m_n_H_dis;

		public double n_H_dis
		{
			get { return m_n_H_dis; }
			set { m_n_H_dis = value; }
		}

		private double m_n_H_em;

		public double n_H_em
		{
			get { return m_n_H_em; }
			set { m_n_H_em = value; }
		}

		private double m_n_H_gen_pref;

		public double n_H_gen_pref
		{
			get { return m_n_H_gen_pref; }
			set { m_n_H_gen_pref = value; }
		}

		private double m_n_H_gen_npref;

		public double n_H_gen_npref
		{
			get { return m_n_H_gen_npref; }
			set { m_n_H_gen_npref = value; }
		}

		private double m_n_C_dis;

		public double n_C_dis
		{
			get { return m_n_C_dis; }
			set { m_n_C_dis = value; }
		}

		private double m_n_C_em;

		public double n_C_em
		{
			get { return m_n_C_em; }
			set { m_n_C_em = value; }
		}

		private double m_n_C_gen;

		public double n_C_gen
		{
			get { return m_n_C_gen; }
			set { m_n_C_gen = value; }
		}

		private double m_n_W_dis;

		public double n_W_dis
		{
			get { return m_n_W_dis; }
			set { m_n_W_dis = value; }
		}

		private double m_n_W_em;

		public double n_W_em
		{
			get { return m_n_W_em; }
			set { m_n_W_em = value; }
		}

		private double m_n_W_gen;

		public double n_W_gen
		{
			get { return m_n_W_gen; }
			set { m_n_W_gen = value; }
		}

		public EzieUitvoerRendementen()
		{
			m_n_H_dis = 0;
			m_n_H_em = 0;
			m_n_H_gen_pref = 0;
			m_n_H_gen_npref = 0;
			m_n_C_dis = 0;
			m_n_C_em = 0;
			m_n_C_gen = 0;
			m_n_W_dis = 0;
			m_n_W_em = 0;
			m_n_W_gen = 0;
		}
	}

	/// <summary>
	/// Five intermediate-result lists that start empty with no preset capacity, unlike the lists on
	/// EzieUitvoer. Nothing makes them the same length as each other.
	/// </summary>
	public class EzieUitvoerTussenresultaten : IEzieUitvoerTussenresultaten
	{
		private List<double> m_H_H_tr_adj_epg;

		public List<double> H_H_tr_adj_epg
		{
			get { return m_H_H_tr_adj_epg; }
			set { m_H_H_tr_adj_epg = value; }
		}

		private List<double> m_H_H_tr_adj_ezie;

		public List<double> H_H_tr_adj_ezie
		{
			get { return m_H_H_tr_adj_ezie; }
			set { m_H_H_tr_adj_ezie = value; }
		}

		private List<double> m_Q_H_sol_ezie;

		public List<double> Q_H_sol_ezie
		{
			get { return m_Q_H_sol_ezie; }
			set { m_Q_H_sol_ezie = value; }
		}

		private List<double> m_H_C_tr_adj_epg;

		public List<double> H_C_tr_adj_epg
		{
			get { return m_H_C_tr_adj_epg; }
			set { m_H_C_tr_adj_epg = value; }
		}

		private List<double> m_H_C_tr_adj_ezie;

		public List<double> H_C_tr_adj_ezie
		{
			get { return m_H_C_tr_adj_ezie; }
			set { m_H_C_tr_adj_ezie = value; }
		}

		public EzieUitvoerTussenresultaten()
		{
			m_H_H_tr_adj_epg = new List<double>();
			m_H_H_tr_adj_ezie = new List<double>();
			m_Q_H_sol_ezie = new List<double>();
			m_H_C_tr_adj_epg = new List<double>();
			m_H_C_tr_adj_ezie = new List<double>();
		}
	}
}
