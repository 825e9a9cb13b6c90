/*
 * Holds the data types used to build room faces and ceiling planes. Ceiling segments carry four
 * indexes: ground division, ground face, roof face and ceiling division. A DhRuimtePlafondvlak
 * starts from one segment, and other segments join it when HoortBij finds the same indexes. The
 * plane is then closed with Sluit and turned into a polygon or surface. DhRuimtevlak links a
 * surface to an instance id and a construction id, and can be read from a model instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DhGeometrie;
using LorsaLin;
using DhObject;
using GalreLin;

namespace Stramien.Ruimte
{
	#region DhRuimteInfo

	/// <summary>
	/// Holds index lists of ground, ceiling and side room faces, plus an optional surface; the
	/// constructor never fills them.
	/// </summary>
	class DhRuimteInfo
	{
		public List<Int32> GrondRuimtevlakken = new List<int>();
		public List<Int32> PlafondRuimtevlakken = new List<int>();
		public List<Int32> ZijRuimtevlakken = new List<int>();
		public DhGeometrie.DhGeOppervlak Oppervlak = null;

	}//class DhRuimteInfo
	#endregion DhRuimteInfo

	#region DhRuimteConstructieInstanties
	/// <summary>
	/// Links a room index to the ids of its construction instances.
	/// </summary>
	class DhRuimteConstructieInstanties
	{
		public Int32 RuimteIndex;
		public DhBasisGuidLijst InstantieIds = new DhBasisGuidLijst();
	}
	#endregion
	#region DhRuimtevlakRuimtes
	/// <summary>
	/// Links a room-face index to at most two instance ids; Guid.Empty marks an unused slot.
	/// </summary>
	class DhRuimtevlakRuimtes
	{
		public Int32 RuimtevlakIndex;
		public Guid InstantieId1 = Guid.Empty;
		public Guid InstantieId2 = Guid.Empty;
	}
	#endregion

	#region DhRuimtePlafondSprong
	/// <summary>
	/// Pairs two ceiling segments with two geometric segments; every field starts as null.
	/// </summary>
	public class DhRuimtePlafondSprong
	{
		public DhRuimtePlafondSegment PlafondSegment1 = null;
		public DhRuimtePlafondSegment PlafondSegment2 = null;
		public DhGeSegment GeoSegment1 = null;
		public DhGeSegment GeoSegment2 = null;
	}
	#endregion	
	#region DhRuimtePlafondSegment
	/// <summary>
	/// One ceiling edge with its source indexes, where -1 means not set.
	/// </summary>
	public class DhRuimtePlafondSegment
	{
		DhGeSegment mSegment;
		Int32 mPlafondIndelingIndex;
		Int32 mDakvlakIndex;
		Int32 mGrondIndelingIndex;
		Int32 mGrondVlakIndex;
		Int32 mSegmentIndex;
		//
		internal DhRuimtePlafondSegment()
		{
			mSegment = null;
			mPlafondIndelingIndex = -1;
			mDakvlakIndex = -1;
			mGrondIndelingIndex = -1;
			mGrondVlakIndex = -1;
			mSegmentIndex = -1;
		}//DhRuimtePlafondSegment()
		/// <summary>
		/// The ceiling division and roof face indexes stay at -1 here and are filled in later
		/// through their setters.
		/// </summary>
		internal DhRuimtePlafondSegment(DhGeSegment _Segment, Int32 _GrondIndelingIndex,
			Int32 _GrondVlakIndex, Int32 _SegmentIndex)
		{
			mSegment = _Segment;
			mPlafondIndelingIndex = -1;
			mDakvlakIndex = -1;
			mGrondIndelingIndex = _GrondIndelingIndex;
			mGrondVlakIndex = _GrondVlakIndex;
			mSegmentIndex = _SegmentIndex;
		}//DhRuimtePlafondSegment()
		//
		public DhGeSegment Segment
		{
			get
			{
				return mSegment;
			}
		}
		public Int32 PlafondIndelingIndex
		{
			get
			{
				return mPlafondIndelingIndex;
			}
			set
			{
				mPlafondIndelingIndex = value;
			}
		}
		public Int32 DakvlakIndex
		{
			get
			{
				return mDakvlakIndex;
			}
			set
			{
				mDakvlakIndex = value;
			}
		}
		public Int32 GrondIndelingIndex
		{
			get
			{
				return mGrondIndelingIndex;
			}
		}
		public Int32 GrondVlakIndex
		{
			get
			{
				return mGrondVlakIndex;
			}
		}
		public Int32 SegmentIndex
		{
			get
			{
				return mSegmentIndex;
			}
		}

	}//class DhRuimtePlafondSegment
	#endregion

	#region DhRuimtePlafondvlak
	public class DhRuimtePlafondvlak
	{
		List<DhGeSegment> mSegmenten;

		Int32 mPlafondIndelingIndex;
		Int32 mDakvlakIndex;
		Int32 mGrondIndelingIndex;
		Int32 mGrondvlakIndex;


		//
		public DhRuimtePlafondvlak()
		{
			mSegmenten = new List<DhGeSegment>();
			mPlafondIndelingIndex = -1;
			mDakvlakIndex = -1;
			mGrondIndelingIndex = -1;
			mGrondvlakIndex = -1;
		}//DhRuimtePlafondVLak()
		/// <summary>
		/// Takes over all four indexes of the first segment, so HoortBij later accepts only
		/// segments with exactly these indexes.
		/// </summary>
		internal DhRuimtePlafondvlak(DhRuimtePlafondSegment PlafondSegment)
		{
			mGrondIndelingIndex = PlafondSegment.GrondIndelingIndex;
			mGrondvlakIndex = PlafondSegment.GrondVlakIndex;
			mDakvlakIndex = PlafondSegment.DakvlakIndex;
			mPlafondIndelingIndex = PlafondSegment.PlafondIndelingIndex;

			mSegmenten = new List<DhGeSegment>();
			mSegmenten.Add(PlafondSegment.Segment);
		}//DhRuimtePlafondVLak()

		//
		public List<DhGeSegment> Segmenten
		{
			get
			{
				return mSegmenten;
			}
		}
		public Int32 PlafondIndelingIndex
		{
			get
			{
				return mPlafondIndelingIndex;
			}
		}
		public Int32 DakvlakIndex
		{
			get
			{
				return mDakvlakIndex;
			}
		}
		public Int32 GrondIndelingIndex
		{
			get
			{
				return mGrondIndelingIndex;
			}
		}
		public Int32 GrondvlakIndex
		{
			get
			{
				return mGrondvlakIndex;
			}
		}
		/// <summary>
		/// All four indexes must match; two segments whose indexes are all still -1 also count as
		/// belonging together.
		/// </summary>
		public bool HoortBij(DhRuimtePlafondSegment PlafondSegment)
		{
			if (PlafondSegment.GrondIndelingIndex == mGrondIndelingIndex && PlafondSegment.GrondVlakIndex == mGrondvlakIndex
				&& PlafondSegment.DakvlakIndex == mDakvlakIndex && PlafondSegment.PlafondIndelingIndex == mPlafondIndelingIndex)
				return true;
			else
				return false;
		}//HoortBij()
		/// <summary>
		/// Builds a fresh polygon on every call. The face is valid only if its area is larger than
		/// the point tolerance, so a degenerate plane such as a line reports false.
		/// </summary>
		public bool IsValideOppervlak
		{
			get
			{
				DhGePolygoon p = this.MaakPolygoon();

				return p.Oppervlakte() > DhGePunt.PuntTolerantie;
			}
		}//IsValideOppervlak
		/// <summary>
		/// Needs at least one segment, because an empty list throws at index 0. If the last end
		/// point differs from the first begin point, a straight line segment is added between them;
		/// otherwise the list is left unchanged.
		/// </summary>
		public void Sluit()
		{
			Int32 itemAantal1 = mSegmenten.Count;
			Int32 i = itemAantal1 - 1;
			if (!mSegmenten[0].BeginPunt.Equals(mSegmenten[i].EindPunt))
			{
				mSegmenten.Add(new DhGeLijnSegment(mSegmenten[i].EindPunt, mSegmenten[0].BeginPunt));
			}
		}//Sluit()
		public DhGeOppervlak MaakOppervlak()
		{
			DhGeOppervlak Opp = new DhGeOppervlak(this.MaakPolygoon());
			return Opp;
		}//MaakOppervlak()
		//
		private DhGePolygoon MaakPolygoon()
		{
			DhGePolygoon p = new DhGePolygoon();
			Int32 itemAantal1 = mSegmenten.Count;
			for (Int32 i = 0; i < itemAantal1; i++)
			{
				p.Add(mSegmenten[i]);
			}

			p.VerwijderSamenvallendeDelen();

			return p;
		}//MaakPolygoon()
	}//class DhRuimtePlafondvlak
	#endregion

	#region DhRuimtevlak
	/// <summary>
	/// A room face: its own instance id, the id of the construction it belongs to, and its surface.
	/// </summary>
	public class DhRuimtevlak
	{
		Guid mInstantieId;
		Guid mConstructieId;
		DhGeometrie.DhGeOppervlak mOppervlak = new DhGeOppervlak();
		Guid mBuildingPartInstantieId = Guid.Empty;
		//
		public DhRuimtevlak()
		{
			mInstantieId = Guid.Empty;
			mOppervlak = new DhGeOppervlak();
			mConstructieId = Guid.Empty;
			mBuildingPartInstantieId = Guid.Empty;
		}//constructor
		public DhRuimtevlak(Guid _InstantieId, Guid _ConstructieId, DhGeOppervlak _Oppervlak)
		{
			mInstantieId = _InstantieId;
			mOppervlak = _Oppervlak;
			mConstructieId = _ConstructieId;
			mBuildingPartInstantieId = Guid.Empty;
		}//constructor
		/// <summary>
		/// The surface is read only when the property text is XML starting with &lt;DhGeOppervlak,
		/// matched without regard to case; otherwise the surface stays empty. The loop does not
		/// stop at the first match, so the last parent without RUOPB.Standaard among its part
		/// object ids becomes the construction id.
		/// </summary>
		public DhRuimtevlak(DhInstantie roomFace)
		{
			mConstructieId = Guid.Empty;
			mOppervlak = new DhGeOppervlak();
			mInstantieId = roomFace.ObjectId;
			mBuildingPartInstantieId = Guid.Empty;
			if (roomFace.Items[Property.ConstructionWorldSurface] != null)
			{
				String s = roomFace.GeefEigenschapWaarde<string>(Property.ConstructionWorldSurface, null, true, true);
				if (s != null)
				{
					if (s.StartsWith("<DhGeOppervlak", StringComparison.InvariantCultureIgnoreCase) == true)
					{
						System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
						doc.LoadXml(s);
						System.Xml.XmlElement xmlElem = DhXml.XmlGetElement(doc.FirstChild);
						this.Oppervlak.XmlRead(xmlElem.FirstChild);
					}//if
				}//if

				List<DhInstantie> parents = DhGebouwModel.Grid.InstanceTree.GetParents(roomFace);
				foreach (DhInstantie I in parents)
				{
					if (!I.GeefDeelObjectIds().Contains(RUOPB.Standaard))
					{
						this.mConstructieId = I.ObjectId;
					}//if
				}//foreach
			}//if
		}//constructor
		//
		public double CorrigeerOffsetVoorHorizontaalVlak(double Offset)
		{
			// Without a surface, the offset is returned unchanged.
			if (mOppervlak == null)
				return Offset;

			DhGePunt g = this.Oppervlak.Buitenkant.GeefStartPunt();
			g = Oppervlak.BasisVlak.TransformeerNaarGlobaal(g);
			DhGeRichting r = Oppervlak.BasisVlak.GeefNormaal(g);
			r.Normaliseer();
			r.z = 0;
			Double l = r.Lengte();
			if (l < DhGePunt.PuntTolerantie)
				return Offset;

			return Offset / l;
		}//CorrigeerOffsetVoorHorizontaalVlak()
		//
		public Guid InstantieId
		{
			get
			{
				return mInstantieId;
			}
			set
			{
				mInstantieId = value;
			}
		}
		public Guid ConstructieId
		{
			get
			{
				return mConstructieId;
			}
			set
			{
				mConstructieId = value;
			}
		}
		public DhGeOppervlak Oppervlak
		{
			get
			{
				return mOppervlak;
			}
			set
			{
				mOppervlak = value;
			}
		}
		public Guid BuildingPartInstantieId
		{
			get
			{
				return mBuildingPartInstantieId;
			}
			set
			{
				mBuildingPartInstantieId = value;
			}
		}

	}//class DhRuimteVlak
	#endregion

}//namespace Stramien.Ruimte
