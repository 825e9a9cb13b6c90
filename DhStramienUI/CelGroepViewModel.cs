/*
 * Shows one cell group of a grid in a list and a 3D viewer. ZetCelGroep stores the group and grid,
 * hands them to DataVM when that is set, and raises a change of Cellen, whose getter builds a
 * fresh collection from the grid on each read. Setting StramienViewer hooks its regenerate events
 * to ToonGeometrie, which draws the group through that viewer. SplitsCellenAf moves cells to a new
 * group and refreshes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using LorsaLin;
using DhGeometrie;
using DhStramien;

namespace DhStramienUI
{
	/// <summary>
	/// Shows one cell group with its cells; ZetCelGroep supplies the group and grid, the viewer and
	/// the data view model are set separately.
	/// </summary>
	public class CelGroepViewModel : INotifyPropertyChanged
	{
		private DhStramienCelGroep mCelGroep;
		private DhStramienObject mStramien;
		private StramienViewer3DViewModel mStramienViewerVM;
		private int mAantalGeselecteerdeCellen;

		public DhStramienCelGroep CelGroep
		{
			get { return mCelGroep; }
		}

		public DhStramienObject Stramien
		{
			get { return mStramien; }
		}

		public CelGroepDataViewModel DataVM { get; set; }

		/// <summary>
		/// A new collection on every read, holding the cells now in the group.
		/// </summary>
		public ObservableCollection<DhStramienCel> Cellen
		{
			get
			{
				// Before ZetCelGroep, or with either value null, an empty list is given, so
				// bindings still get a collection.
				if (mStramien == null || mCelGroep == null) return new ObservableCollection<DhStramienCel>();
				return new ObservableCollection<DhStramienCel>(mStramien.GeefGroepCellen(mCelGroep));
			}
		}

		public int AantalGeselecteerdeCellen
		{
			get { return mAantalGeselecteerdeCellen; }
			set
			{
				mAantalGeselecteerdeCellen = value;
				OnPropertyChanged(nameof(AantalGeselecteerdeCellen));
			}
		}

		public StramienViewer3DViewModel StramienViewer
		{
			get { return mStramienViewerVM; }
			set
			{
				mStramienViewerVM = value;
				// A model rebuild redraws and zooms to the whole geometry; a colour rebuild
				// redraws without zooming.
				mStramienViewerVM.ModelRegenereren += () => ToonGeometrie(true);
				mStramienViewerVM.KleurenRegenereren += () => ToonGeometrie(false);
			}
		}

		public void ZetCelGroep(DhStramienCelGroep CelGroep, DhStramienObject Stramien)
		{
			mCelGroep = CelGroep;
			mStramien = Stramien;
			DataVM?.ZetCelGroep(CelGroep, Stramien);
			VerversCellen();
		}

		public void VerversCellen()
		{
			OnPropertyChanged(nameof(Cellen));
			// The cell list is rebuilt, so the selected count starts at zero again.
			AantalGeselecteerdeCellen = 0;
		}

		/// <summary>
		/// The cells leave this group for a new group with a unique name.
		/// </summary>
		public void SplitsCellenAf(List<DhStramienCel> Cellen)
		{
			if (Cellen.Count == 0) return;
			// Needs ZetCelGroep first, since the grid does the move and picks the unused group
			// name.
			mStramien.ZetCellenGroep(Cellen, mStramien.GeefUniekeCelGroepNaam());
			mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
			VerversCellen();
		}

		public void ToonGeometrie(bool ZetZoomGeheel)
		{
			// StramienViewer must be set before this call.
			mStramienViewerVM.ZetGeometrieContainer(GeefCelGroepGeometrie(), ZetZoomGeheel);
		}

		public DhGeGeometrie GeefCelGroepGeometrie()
		{
			StramienGeometrie3D _Geometrie = new StramienGeometrie3D(mStramien);
			// Without a group, the container is returned as made, with none of the viewer's colour
			// or transparency applied.
			if (mCelGroep != null)
			{
				_Geometrie.StramienKleur = mStramienViewerVM.StramienKleur;
				_Geometrie.StramienTransparantie = mStramienViewerVM.StramienTransparantie;
				_Geometrie.TekenLijntjes = true;
				_Geometrie.TekenOmgeving(mCelGroep);
			}
			return _Geometrie.Container;
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
