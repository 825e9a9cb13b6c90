/*
 * Holds energy-package criteria: one building layer and a list of orientations, raising
 * PropertyChanged when either value is replaced. BepaalOrientaties mirrors the orientations when
 * both the typology and the building part call for mirroring. Copy builds a separate instance,
 * either copying the layer or relinking it by name to a given layer set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using DhObject;
using NLog;

namespace CylaZo.BlokDefinitie
{
	public class EnergiePakketCriteria : INotifyPropertyChanged
	{
		private Bouwlaag mBouwlaag = null;
		public Bouwlaag Bouwlaag { get { return mBouwlaag; } set { var old = Bouwlaag; mBouwlaag = value; if (old != Bouwlaag) OnPropertyChanged(); } }
		
		[Obsolete("Gebruik voortaan Orientaties")]
		public int? Orientatie
		{
			get { return null; }
			// The getter always returns null, and this setter replaces the list without raising
			// PropertyChanged.
			set { mOrientaties = value == null ? new List<int>() : new[] { value.Value }.ToList(); }
		}

		private List<int> mOrientaties = new List<int>();
		public List<int> Orientaties { get { return mOrientaties; } set { var old = Orientaties; mOrientaties = value; if (old != Orientaties) OnPropertyChanged(); } }

		public List<int> BepaalOrientaties(Gebouwdeel gebouwdeel, Typologie typologie, CylaZo.WoningInstantie.WoningInstantie woningInstantie)
		{
			var moetMeespiegelen = typologie.MoetGespiegeldWorden(woningInstantie) && gebouwdeel.GeefMeespiegelen(typologie, woningInstantie.Definitie);
			// Without mirroring, the stored list itself is returned, so caller edits change
			// Orientaties.
			return moetMeespiegelen
				? Orientaties.Select(orientatie =>
				{
					var geMeespiegeldeOrientatie = 360 - orientatie;
					// Example: 90 becomes 270, but 0 becomes 360, which wraps back to 0.
					if (geMeespiegeldeOrientatie >= 360)
					{
						geMeespiegeldeOrientatie -= 360;
					}
					return geMeespiegeldeOrientatie;
				}).ToList()
				: Orientaties;
		}

		public EnergiePakketCriteria Copy(IEnumerable<Bouwlaag> bouwlagen = null)
		{
			var instance = new EnergiePakketCriteria();
			if (bouwlagen == null)
			{
				instance.mBouwlaag = Bouwlaag?.Copy();
			}
			else
			{
				// If no supplied layer has a matching name, the copy gets no layer.
				instance.mBouwlaag = Bouwlaag == null
				? null
				: bouwlagen.FirstOrDefault(bouwlaag => bouwlaag.Naam == Bouwlaag.Naam);
			}
			instance.mOrientaties = Orientaties.ToList(); // Kloon
			return instance;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
