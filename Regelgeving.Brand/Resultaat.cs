/*
 * Plain data records for fire-safety check results: door frames, compartments, use functions,
 * escape requirements per sub-compartment, and escape routes made of legs, all gathered in
 * Resultaat. The classes hold public fields and no logic. Constructors, where present, only set
 * defaults. Callers fill the records and place them in Resultaat's dictionaries and list, which
 * start empty.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using DhGebouwModel;

namespace Regelgeving.Brand
{
	/// <summary>
	/// No constructor, so Naam, Ruimte1 and Ruimte2 start as null and the numeric fields start at 0
	/// until a caller fills them.
	/// </summary>
	public class KozijnInfo
	{
		public string Naam;
		public double Oppervlakte;
		public double Vluchtbreedte;
		public double VluchtbreedteEis;
        public string Ruimte1;
        public string Ruimte2;
	}

    public class CompartimentInfo
    {
        public List<GebruiksfunctieEnum> Functies;
        public List<bool> FunctiesNeven; 
        public Guid CompartimentId;
        public string Naam;
        public bool IsBeschermd;
        public double Oppervlakte;
        public int AantalPersonen;
        public double OppervlakteEis;
        /// <summary>
        /// Compartments nest here, and each entry has its own SubCompartimenten list, so the tree
        /// can have any depth.
        /// </summary>
        public List<CompartimentInfo> SubCompartimenten;

        /// <summary>
        /// Lists start empty and CompartimentId starts as Guid.Empty, so an unfilled record has an
        /// empty id. Naam is not set here and stays null.
        /// </summary>
        public CompartimentInfo()
        {
            Functies = new List<GebruiksfunctieEnum>();
            FunctiesNeven = new List<bool>();
            SubCompartimenten = new List<CompartimentInfo>();
            CompartimentId = Guid.Empty;
        }
    }

    public class GebruiksfunctieInfo
    {
        public Guid FunctieId;
        public string Naam;
        public bool IsNevenfunctie;
        public double Oppervlakte;
        public bool HaspelVereist;
        /// <summary>
        /// Starts as an empty list, not null, so callers can add hose reels directly.
        /// </summary>
        public List<HaspelInfo> Haspels;

        public GebruiksfunctieInfo()
        {
            FunctieId = Guid.Empty;
            Naam = String.Empty;
            IsNevenfunctie = false;
            Oppervlakte = 0.0;
            HaspelVereist = false;
            Haspels = new List<HaspelInfo>();
        }
    }

	public class VluchtenSubBcInfo
	{
		public List<string> Functies;
		public string Naam;
		public double Oppervlakte;
		public int AantalPersonen;
		public int VluchtdeurEis;
		public double Vluchtbreedte;
		public double VluchtbreedteEis;
		public double LoopafstandEis;
		public string LoopafstandConclusie;
		public string DraairichtingEis;
		public List<Guid> Kozijnen;

		/// <summary>
		/// Only DraairichtingEis gets an empty string. Naam and LoopafstandConclusie stay null and
		/// the numeric fields stay 0.
		/// </summary>
		public VluchtenSubBcInfo()
		{
			Functies = new List<string>();
			Kozijnen = new List<Guid>();
			DraairichtingEis = String.Empty;
		}
	}

	/// <summary>
	/// One leg of an escape route, from a room and door to a door and room. Every id starts as
	/// Guid.Empty, every string as empty, and Lengte and AantalVluchters at 0.
	/// </summary>
	public class VluchtrouteDeelInfo
	{
		public Guid VanRuimteId;
		public Guid VanDeurId;
		public Guid NaarDeurId;
		public Guid NaarRuimteId;
		public string Status;
		public string StatusOpmerking;
		public double Lengte;
		public int AantalVluchters;
		public VluchtrouteDeelInfo()
		{
			VanRuimteId = Guid.Empty;
			VanDeurId = Guid.Empty;
			NaarDeurId = Guid.Empty;
			NaarRuimteId = Guid.Empty;
			Status = String.Empty;
			StatusOpmerking = String.Empty;
			Lengte = 0.0;
			AantalVluchters = 0;
		}
	}

	public class VluchtrouteInfo
	{
	
		public Guid CompartimentId;
		public string Omschrijving;
		public string Status;
		public string StatusOpmerking;
		public string Opmerking;
		/// <summary>
		/// The legs of the route, in the order they were added.
		/// </summary>
		public List<VluchtrouteDeelInfo> VluchtrouteDelen;

		public VluchtrouteInfo()
		{
			CompartimentId = Guid.Empty;
			Omschrijving = String.Empty;
			Status = String.Empty;
			StatusOpmerking = String.Empty;
			Opmerking = String.Empty;
			VluchtrouteDelen = new List<VluchtrouteDeelInfo>();
			
		}
	}

	public class HaspelInfo
	{
		public string Omschrijving;
		public double Afstand;

		public HaspelInfo()
		{
			Omschrijving = String.Empty;
			Afstand = 0.0;
		}
	}

	/// <summary>
	/// Collects all result records. The four dictionaries allow at most one record per Guid key;
	/// escape routes are kept in a plain list.
	/// </summary>
	public class Resultaat
	{
		#region private members
		private Dictionary<Guid, KozijnInfo> mKozijnen;
		private Dictionary<Guid, CompartimentInfo> mCompartimenten;
        private Dictionary<Guid, GebruiksfunctieInfo> mGebruiksfuncties;
		private Dictionary<Guid, VluchtenSubBcInfo> mVluchtroutesSubBC;
		private List<VluchtrouteInfo> mVluchtroutes;
		#endregion

		/// <summary>
		/// All five collections start empty and non-null; they only become null if a setter assigns
		/// null.
		/// </summary>
		public Resultaat()
		{
			mKozijnen = new Dictionary<Guid, KozijnInfo>();
			mCompartimenten = new Dictionary<Guid, CompartimentInfo>();
            mGebruiksfuncties = new Dictionary<Guid, GebruiksfunctieInfo>();
			mVluchtroutesSubBC = new Dictionary<Guid, VluchtenSubBcInfo>();
			mVluchtroutes = new List<VluchtrouteInfo>();
		}

		#region properties to access the data structures 

		/// <summary>
		/// Each setter replaces the whole collection instead of merging, so a caller holding the
		/// old reference keeps seeing the old contents.
		/// </summary>
		public Dictionary<Guid, KozijnInfo> Kozijnen
		{
			get { return mKozijnen; }
			set { mKozijnen = value; }
		}	

		public Dictionary<Guid, CompartimentInfo> Compartimenten
        {
			get { return mCompartimenten; }
			set { mCompartimenten = value;  }
        }

        public Dictionary<Guid, GebruiksfunctieInfo> Gebruiksfuncties
        {
            get { return mGebruiksfuncties; }
            set { mGebruiksfuncties = value; }
        }

		public Dictionary<Guid, VluchtenSubBcInfo> VluchtroutesSubBC
		{
			get { return mVluchtroutesSubBC; }
			set { mVluchtroutesSubBC = value; }
		}

		public List<VluchtrouteInfo> Vluchtroutes
        {
			get { return mVluchtroutes; }
			set { mVluchtroutes = value; }
        }
		#endregion
	}
}
