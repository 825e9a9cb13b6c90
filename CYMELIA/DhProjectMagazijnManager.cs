using System;

using LorsaLin;
using DhObject;
using DorviNo;
using DhDocument;
using DhGebouwModel;
using System.IO;

namespace CYMELIA
{
	/// <summary>
	/// Static holder for the one open project store; at most one can be open at a time, and every
	/// public member works on that single shared instance.
	/// </summary>
	public class DhProjectMagazijnManager
	{
		#region Delegates

		public delegate void SelecteerProjectMagazijnDelegate();

		#endregion

		#region Publieke eigenschappen

		public static SelecteerProjectMagazijnDelegate SelecteerProjectMagazijn = null;
		/// <summary> Projectmagazijn wel/niet aan </summary>
		private static bool mProjectMagazijnenEnabled = false;
		
		/// <summary>
		/// Projectmagazijn actief ja/nee
		/// </summary>
		public static bool ProjectMagazijnenEnabled
		{
			get 
			{ 
				return mProjectMagazijnenEnabled; 
			}
			set 
			{ 
				mProjectMagazijnenEnabled = value; 
			}
		}

		/// <summary> Geeft aan of er een magazijn geopend is</summary>
		public static bool IsGeopend
		{
			get { return (mProjectMagazijn != null); }
		}
		/// <summary> Huidige projectmagazijn</summary>
		private static DhProjectMagazijn mProjectMagazijn = null;
		/// <summary>
		/// Pad naar huidige projectmagazijn
		/// </summary>
		private static String mProjectMagazijnPad = "";

		/// <summary> Vaste Projectmagazijnpad</summary>
		private static String mVasteProjectMagazijnMapNaam = "ProjectMagazijn";
		/// <summary> Geeft vaste Projectmagazijn naam terug</summary>
		public static String VasteProjectMagazijnMapNaam
		{
			get { return mVasteProjectMagazijnMapNaam; }
		}
				
		/// <summary>
		/// Het pad naar het projectmagazijn
		/// </summary>
		public static String ProjectMagazijnPad
		{
			get { return mProjectMagazijnPad; }
			set { mProjectMagazijnPad = value; }
		}
		
		/// <summary>
		/// Geef het huidige projectmagazijn
		/// </summary>
		public static DhProjectMagazijn ProjectMagazijn
		{
			get { return mProjectMagazijn; }
		}

		#endregion
		/// <summary>
		/// Throws while a store is open, so callers must call Sluit first; with no selection
		/// handler set, this does nothing.
		/// </summary>
		public static void VraagOmProjectMagazijn()
		{
			if (mProjectMagazijn != null)
				throw new LorsaLin.DhException("Project magazijn open, dus kan geen nieuwe openen in DhProjectMagazijnManager");

			OnSelecteerProjectMagazijn();

		}
		#region Publieke Methoden

		/// <summary>
		/// Throws if a store is already open. Returns a failed result instead of throwing when the
		/// folder cannot be created, and on a failed open the state is reset so IsGeopend stays
		/// false.
		/// </summary>
		public static DhResultaat Open(string ProjectPad)
		{
			if (mProjectMagazijn != null)
				throw new LorsaLin.DhException("Project magazijn open, dus kan geen nieuwe openen in DhProjectMagazijnManager");

			try
			{
				if (!Directory.Exists(ProjectPad))
					Directory.CreateDirectory(ProjectPad);
			}
			catch (Exception e)
			{
				return new DhResultaat("Project magazijn kon niet geopend worden: " + e.Message);
			}
			
			mProjectMagazijnPad = ProjectPad;
			
			// The field is set before Open is called, so IsGeopend already reads true while the
			// store is opening; it is cleared again below if opening fails.
			mProjectMagazijn = new DhProjectMagazijn();

			DhResultaat Res = mProjectMagazijn.Open(Zoektocht.Model, mProjectMagazijnPad, false, true) as DhResultaat;

			if (Res.Resultaat)
			{
				// HuidigProject becomes the parent of the store folder, e.g.
				// "C:\Proj\ProjectMagazijn" gives "C:\Proj".
				LorsaLin.DhConfiguratie.HuidigProject = System.IO.Path.GetDirectoryName(ProjectPad);
				return Res;
			}
			else
			{
				mProjectMagazijn = null;
				mProjectMagazijnPad = "";
				return Res;
			}
		}

		/// <summary>
		/// Sluit het magazijn en wis de eigenschappen.
		/// </summary>
		public static void Sluit()
		{
			// Safe to call when nothing is open; the path is always cleared as well.
			if (mProjectMagazijn != null)
			{
				mProjectMagazijn.Sluit();
			}
			mProjectMagazijn = null;
			mProjectMagazijnPad = "";
		}

		/// <summary>
		/// Returns Guid.Empty when stores are switched off, and throws when they are on but none is
		/// open.
		/// </summary>
		public static Guid PlaatsInstantie(DhInstantiesModel Bron, Guid InstantieId, byte[] Wuid)
		{			
			if (mProjectMagazijnenEnabled == false) 
				return Guid.Empty;
			if (mProjectMagazijn == null) 
				throw new LorsaLin.DhException("Geen project magazijn open terwijl dit wel aan staat");

			//Lees wuid vooraf
			if (Wuid.Length == 0)
				Wuid = Bron.BepaalInstantieWuid(InstantieId);

			// Looking the wuid up first means an instance with a known wuid reuses its entry
			// instead of getting a second one.
			Guid Bestaand = mProjectMagazijn.ZoekWuid(Wuid);

			if (Bestaand == Guid.Empty)
			{
				//Plaats instantie in project magazijn
				Bestaand = mProjectMagazijn.VoegWuidToe(Wuid);
			}
			return Bestaand;
		}
		
		/// <summary>
		/// Meldt een mutatie van het TopObject als die in het model staat.
		/// </summary>
		/// <remarks>
		/// IsNieuw geeft aan of het hierbij om aanmaak van een nieuw TopObject gaat. Dat 
		/// kan in het magazijn behandeld worden als het plaatsen van een nieuw component 
		/// zonder dat de bijbehorende vkaantallen aangepast hoeven te worden. Dit is volgens
		/// het geldende protocol.
		/// </remarks>
		public static void MeldMutatie(System.Guid TopObjectId, bool IsNieuw)
		{
			// Unlike PlaatsInstantie, here the store works out the wuid itself from the top object
			// id.
			if (mProjectMagazijnenEnabled == false) return;
			if (mProjectMagazijn == null) throw new LorsaLin.DhException("Geen project magazijn open terwijl dit wel aan staat");


			byte[] Wuid = mProjectMagazijn.BepaalInstantieWuid(TopObjectId); 
			mProjectMagazijn.MeldMutatie(TopObjectId, Wuid,IsNieuw);
		}
		
		/// <summary>
		/// Geeft guids van de nog niet verwijderde TopObjecten.
		/// </summary>
		public static DhBasisGuidLijst GeefAlleTopInstanties()
		{
			// With stores on, this assumes a store is open; there is no null check as in the
			// methods above.
			if (mProjectMagazijnenEnabled == false) return new DhBasisGuidLijst();
			return mProjectMagazijn.GeefAlleTopInstanties();
		}

		#endregion Publieke Methoden

		#region Private methodes
		private static void OnSelecteerProjectMagazijn()
		{
			   if (SelecteerProjectMagazijn != null)
				{
					SelecteerProjectMagazijn();
				}
		}
		#endregion
	}
}
