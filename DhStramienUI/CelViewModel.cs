/*
 * Presents one cell of a grid object for editing and draws its surroundings in a 3D viewer. ZetCel
 * supplies the cell and its owning object, then tells bindings to re-read the name, group and
 * group list. Name and group edits write back to the cell and mark it changed. The viewer's
 * regeneration events redraw through GeefCelGeometrie, so StramienViewer must be set before any
 * drawing happens.
 */
using LorsaLin;
using DhGeometrie;
using DhStramien;
using FenleRex;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DhStramienUI
{
	public class CelViewModel : INotifyPropertyChanged
	{
		DhStramienCel mCel;
		DhStramienObject mStramien;
		StramienViewer3DViewModel mStramienViewerVM;

		public CelViewModel()
		{
			mCel = null;
			mStramien = null;
			mStramienViewerVM = null;
		}

		#region Properties
		public DhStramienObject Stramien
		{
			get
			{
				return mStramien;
			}
		}

		public DhStramienCel Cel
		{
			get
			{
				return mCel;
			}
		}

		public string Naam
		{ get 
			{
				if (mCel == null)
					return "";
				return mCel.Naam;
			}
			// The setter needs ZetCel to have supplied a cell first, and it flags the cell as
			// changed so the edit counts as pending.
			set 
			{
				mCel.Naam = value;
				mCel.WijzigStatus = eWijzigStatus.DhGewijzigd;
			}
		}

		public string Groep
		{
			get
			{
				if (mCel == null)
					return "";
				return mCel.Groep.Naam;
			}
			set
			{
				// Group assignment goes through the owning object rather than the cell itself.
				mStramien.ZetCelGroep(mCel, value);
				mCel.WijzigStatus = eWijzigStatus.DhGewijzigd;
			}
		}

		public ObservableCollection<string> CelGroepen
		{
			get
			{
				// A fresh list is built on every read, and it is empty when no object has been
				// set.
				ObservableCollection<string> _List = new ObservableCollection<string>();
				if (mStramien != null)
				{
					foreach(DhStramienCelGroep fgr in mStramien.CelGroepen)
					{
						_List.Add(fgr.Naam);
					}
				}
				return _List;
			}
		}
		public StramienViewer3DViewModel StramienViewer
		{
			get
			{
				return mStramienViewerVM;
			}
			set
			{
				mStramienViewerVM = value;
				// Model regeneration redraws and zooms to fit, while colour regeneration redraws
				// without changing the zoom.
				mStramienViewerVM.ModelRegenereren += OnModelGewijzigd;
				mStramienViewerVM.KleurenRegenereren += OnAfbeeldingGewijzigd;
			}
		}
		#endregion

		#region events
		private void OnModelGewijzigd()
		{
			ToonGeometrie(true);
		}

		private void OnAfbeeldingGewijzigd()
		{
			ToonGeometrie(false);
		}

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion

		#region Methodes

		public void ZetCel(DhStramienCel _Cel, DhStramienObject _Stramien)
		{
			mCel = _Cel;
			mStramien = _Stramien;
			OnPropertyChanged(nameof(CelGroepen));
			OnPropertyChanged(nameof(Naam));
			OnPropertyChanged(nameof(Groep));
		}

		public void ToonGeometrie(bool ZetZoomGeheel)
		{
			mStramienViewerVM.ZetGeometrieContainer(GeefCelGeometrie(), ZetZoomGeheel);
		}

		public DhGeGeometrie GeefCelGeometrie()
		{
			StramienGeometrie3D _Geometrie = new StramienGeometrie3D(mStramien);
			// Without a cell the container is returned as the constructor left it, with no colour,
			// transparency or surroundings applied.
			if (mCel != null)
			{
				_Geometrie.StramienKleur = mStramienViewerVM.StramienKleur;
				_Geometrie.StramienTransparantie = mStramienViewerVM.StramienTransparantie;
				_Geometrie.TekenLijntjes = true;
				_Geometrie.TekenOmgeving(mCel);
			}
			return _Geometrie.Container;
		}
		#endregion
	}
}
