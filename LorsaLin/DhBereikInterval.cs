/*
 * Represents a range rule with an optional lower and upper bound, each inclusive or exclusive; a
 * null bound leaves that side unbounded. VoldoetWaarde is the core membership test, and the
 * containment, overlap, intersection, union, clamping and distance methods build on it to relate
 * this interval to values, other intervals and value lists. Union changes this instance (and, for
 * lists, the argument) in place, while intersection returns a new object. State is saved in binary
 * form (own fields, then base) and in XML form (base first, then own fields), both at version 1.
 * Through IDhWaarde an interval can also serve as a value, ordered by lower bound and then by
 * upper bound.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace LorsaLin
{
	/// <summary>
	/// ClassInterfaceType.None generates no automatic class interface, so COM clients reach this
	/// class only through the interfaces it implements.
	/// </summary>
	[Guid("80B0C16F-F14B-4F4E-BA17-43A8C807FDB4"), ClassInterface(ClassInterfaceType.None)]
	public class DhBereikInterval : DhBereikRegel, IDhWaarde
	{
        #region constructors

        /// <summary>
        /// Both bounds are null, so the range is unbounded on both sides and every value satisfies
        /// it. Both flags start inclusive.
        /// </summary>
        public DhBereikInterval()
		{
			mMin = null;
			mMax = null;
			mInclusiefMin = true;
			mInclusiefMax = true;
		}
		
		/// <summary>
		/// Bounds are stored as given, without checking that _Min &lt;= _Max or that both have the
		/// same type. Both ends are inclusive.
		/// </summary>
		public DhBereikInterval(object _Min, object _Max)
		{
			mMin = _Min;
			mMax = _Max;
			mInclusiefMin = true;
			mInclusiefMax = true;
		}
		
		/// <summary>
		/// Bound objects are assigned, not cloned, so a reference-type bound is shared with the
		/// source.
		/// </summary>
		public DhBereikInterval(DhBereikInterval Object) : base(Object)
		{
			mMin = Object.mMin;
			mMax = Object.mMax;
			mInclusiefMin = Object.mInclusiefMin;
			mInclusiefMax = Object.mInclusiefMax;
		}
		
        #endregion

        #region properties
		
		/// <summary>
		/// Null means no lower bound. The setter does not validate the value against Maximum.
		/// </summary>
		public object Minimum
		{
			get
			{
				return(mMin);
			}
			set
			{
				mMin = value;
			}
		}
		
		public object Maximum
		{
			get
			{
				return(mMax);
			}
			set
			{
				mMax = value;
			}
		}
		
		/// <summary>
		/// Decides whether a value equal to Minimum satisfies the rule. It has no effect while
		/// Minimum is null.
		/// </summary>
		public bool InclusiefMinimum
		{
			get
			{
				return(mInclusiefMin);
			}
			set
			{
				mInclusiefMin = value;
			}
		}
		
		public bool InclusiefMaximum
		{
			get
			{
				return(mInclusiefMax);
			}
			set
			{
				mInclusiefMax = value;
			}
		}
		
    	#endregion

		#region DhBereikRegel
		
		/// <summary>
		/// The value type used to compare both bounds comes from mMin, falling back to mMax when
		/// mMin yields DhOnbepaald. Bounds, then flags, then base-class state must all match. Any
		/// other object type gives false.
		/// </summary>
		public override bool Equals(IDhBasisObject obj)
		{
			if(obj is DhBereikInterval)
			{
				DhBereikInterval vEquals = obj as DhBereikInterval;
				eItemWaardeType WaardeType = (DhWaarde.WaardeToType(mMin));
				if(WaardeType == eItemWaardeType.DhOnbepaald)
				{
					WaardeType = DhWaarde.WaardeToType(mMax);
				}
				if(!DhWaarde.Equals(WaardeType, mMin, vEquals.mMin))
				{
					return false;
				}
				if(!DhWaarde.Equals(WaardeType, mMax, vEquals.mMax))
				{
					return false;
				}
				if(mInclusiefMin != vEquals.mInclusiefMin)
				{
					return false;
				}
				if(mInclusiefMax != vEquals.mInclusiefMax)
				{
					return false;
				}
			}
			else
			{
				return false;
			}
			return(base.Equals(obj));
		}
		
		public override IDhBasisObject Copy()
		{
			return(new DhBereikInterval(this));
		}

		/// <summary>
		/// Performs the same checks as Equals, but an argument that is not an interval throws
		/// DhException instead of returning false.
		/// </summary>
		public override bool ContextEquals(IDhBasisObject Obj)
			{
				if(!(Obj is DhBereikInterval))
				{
					throw new DhException("Illegale aanroep van DhBereikInterval.ContextEquals");
				}
				DhBereikInterval vEquals = Obj as DhBereikInterval;
				eItemWaardeType WaardeType = (DhWaarde.WaardeToType(mMin));
				if(WaardeType == eItemWaardeType.DhOnbepaald)
				{
					WaardeType = DhWaarde.WaardeToType(mMax);
				}
				if(!DhWaarde.Equals(WaardeType, mMin, vEquals.mMin))
				{
					return false;
				}
				if(!DhWaarde.Equals(WaardeType, mMax, vEquals.mMax))
				{
					return false;
				}
				if(mInclusiefMin != vEquals.mInclusiefMin)
				{
					return false;
				}
				if(mInclusiefMax != vEquals.mInclusiefMax)
				{
					return false;
				}
				return(base.ContextEquals(Obj));
			}
			
			/// <summary>
			/// Unlike Copy, the copy keeps this instance's ObjectId and Ouder, so it stands in for
			/// the same object in its context.
			/// </summary>
			public override IDhBasisObject ContextCopy()
			{
				DhBereikInterval Copy = new DhBereikInterval(this);
				Copy.ObjectId = this.ObjectId;
				Copy.Ouder = this.Ouder;
				return(Copy);
			}
			
			/// <summary>
			/// Takes all four interval fields from Obj before letting the base class replace its
			/// own state. A non-interval argument throws.
			/// </summary>
			public override void ContextReplace(IDhBasisObject Obj)
			{
				if(!(Obj is DhBereikInterval))
				{
					throw new DhException("Illegale aanroep van DhBereikInterval.ContextReplace");
				}
				DhBereikInterval Replace = Obj as DhBereikInterval;
				mMin = Replace.mMin;
				mMax = Replace.mMax;
				mInclusiefMin = Replace.mInclusiefMin;
				mInclusiefMax = Replace.mInclusiefMax;
				base.ContextReplace(Obj);
			}
			
			/// <summary>
			/// Layout: int version 1; then, for the minimum, a presence bool, the value when
			/// present, and the inclusive bool; the same for the maximum; then base data. Read
			/// consumes the data in exactly this order.
			/// </summary>
			public override void Write(BinaryWriter Bestand)
			{
				int versie = 1;
				Bestand.Write(versie);

				bool heeftMin = (mMin != null);
				Bestand.Write(heeftMin);
				if(heeftMin)
				{
					// Each bound's type is derived from the value itself, so the two bounds are
					// written independently.
					eItemWaardeType Wtype = DhWaarde.WaardeToType(mMin);
					DhWaarde.WriteObject(Bestand, Wtype, mMin, false);
				}
				Bestand.Write(mInclusiefMin);
				
				// heeftMin is reused here to hold the maximum's presence.
				heeftMin = (mMax != null);
				Bestand.Write(heeftMin);
				if(heeftMin)
				{
					eItemWaardeType Wtype = DhWaarde.WaardeToType(mMax);
					DhWaarde.WriteObject(Bestand, Wtype, mMax, false);
				}
				Bestand.Write(mInclusiefMax);
				
				base.Write(Bestand);
			}		
			
			/// <summary>
			/// Any version other than 1 throws. Bounds are reset to null before reading, so a false
			/// presence flag leaves that side unbounded.
			/// </summary>
			public override void Read(BinaryReader Bestand)
			{
				int versie = Bestand.ReadInt32();
				if (versie < 1 || versie > 1)
				{
					throw new DhException("Illegaal versienummer bij lezen van DhBereikInterval");
				}
				if (versie >= 1)
				{
					bool heeftMin = Bestand.ReadBoolean();
					mMin = null;
					if(heeftMin)
					{
						eItemWaardeType WaardeType = eItemWaardeType.DhOnbepaald;
						// The type returned through the out parameter is discarded; the stored
						// object is kept as returned.
						mMin = DhWaarde.ReadObject(Bestand, false, out WaardeType);
					}
					mInclusiefMin = Bestand.ReadBoolean();
					
					bool heeftMax = Bestand.ReadBoolean();
					mMax = null;
					if(heeftMax)
					{
						eItemWaardeType WaardeType = eItemWaardeType.DhOnbepaald;
						mMax = DhWaarde.ReadObject(Bestand, false, out WaardeType);
					}
					mInclusiefMax = Bestand.ReadBoolean();
					
					base.Read(Bestand);
				}
			}
			
			/// <summary>
			/// Prints each field, with "geen" for an absent bound, before the base-class dump.
			/// </summary>
			public override void Dump()
			{
				Console.Write("Object: ");
				Console.WriteLine("DhBereikInterval");
				Console.Write("Minimum: ");
				if(mMin == null)
				{
					Console.WriteLine("geen");
				}
				else
				{
					Console.WriteLine(mMin.ToString());
				}
				Console.Write("Maximum: ");
				if(mMax == null)
				{
					Console.WriteLine("geen");
				}
				else
				{
					Console.WriteLine(mMax.ToString());
				}
				Console.Write("Inclusief minimum: ");
				Console.WriteLine(mInclusiefMin.ToString());
				Console.Write("Inclusief maximum: ");
				Console.WriteLine(mInclusiefMax.ToString());
				base.Dump();
			}
			
			#endregion
			
		#region IDhBasisObject-XML

		/// <summary>
		/// The element is named after mKlasseNaam. Base data goes in first, then bound values only
		/// when non-null, and the two flags are always written as attributes.
		/// </summary>
		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			System.Xml.XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(node, 1);
			
			base.XmlWrite(node);
			if(mMin != null)
			{
				DhXml.XmlWriteObject(node, "MinWaarde", "MinWaardeType", mMin);
			}
			if(mMax != null)
			{
				DhXml.XmlWriteObject(node, "MaxWaarde", "MaxWaardeType", mMax);
			}
			DhXml.XmlWriteAttribute(node, "InclusiefMin", mInclusiefMin);
			DhXml.XmlWriteAttribute(node, "InclusiefMax", mInclusiefMax);
		}
		
		public override void XmlRead(System.Xml.XmlNode Node)
		{
			System.Xml.XmlElement element = DhXml.XmlGetElement(Node);
			
			if(DhXml.XmlReadVersion(element, 1, mKlasseNaam) >= 1)
			{
				// Base data is read from the first child node, which matches XmlWrite writing base
				// before anything else inside the element.
				base.XmlRead(element.ChildNodes[0]);
				mMin = DhXml.XmlReadObject(element, "MinWaarde", "MinWaardeType", mKlasseNaam);
				mMax = DhXml.XmlReadObject(element, "MaxWaarde", "MaxWaardeType", mKlasseNaam);
				mInclusiefMin = DhXml.XmlReadBool(element, "InclusiefMin", mKlasseNaam);
				mInclusiefMax = DhXml.XmlReadBool(element, "InclusiefMax", mKlasseNaam);
			}
		}
		
		#endregion

		#region IDhWaarde
		
		/// <summary>
		/// Uses "waarde" as the variable name, giving for example "1 &lt;= waarde &lt; 5".
		/// </summary>
		public string WaardeToString()
		{
			return(RegelToString("waarde"));
		}
		
		public string WaardeToString(System.Globalization.CultureInfo Cultuur)
		{
			return(RegelToString("waarde", -1, Cultuur));
		}
		
		public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
		{
		}

		public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, System.Globalization.CultureInfo Cultuur)
		{
			
		}
		
		/// <summary>
		/// Reports the interval type for the interval as a whole, whatever the type of its bounds.
		/// </summary>
		public eItemWaardeType WaardeToType()
		{
			return(eItemWaardeType.DhInterval);
		}
		
		public IDhWaarde WaardeCopy()
		{
			return(new DhBereikInterval(this));
		}
		
		/// <summary>
		/// The as-cast yields null for a non-interval, and Equals then returns false because null
		/// is not a DhBereikInterval.
		/// </summary>
		public bool WaardeEquals(IDhWaarde Waarde)
		{
			DhBereikInterval vWaarde = Waarde as DhBereikInterval;
			return (this.Equals(vWaarde));
		}
		
		/// <summary>
		/// Orders by lower bound first, then by upper bound. A missing minimum counts as minus
		/// infinity, so it sorts first; a missing maximum counts as plus infinity, so it sorts
		/// last. At equal minima the inclusive side sorts first, and at equal maxima the inclusive
		/// side sorts last. Example: [1,5) against [1,5] has equal minima and equal maxima, and
		/// this maximum is exclusive, so the result is -1.
		/// </summary>
		public int WaardeCompare(IDhWaarde Waarde)
		{
			DhBereikInterval vWaarde = Waarde as DhBereikInterval;
			// A null or non-interval argument always sorts before this.
			if( vWaarde == null)
				return 1;

			if (this.Minimum != null || vWaarde.Minimum != null)
			{
				if (this.Minimum == null)
				{
					return -1;
				}
				if (vWaarde.Minimum == null)
				{
					return 1;
				}
				// The comparison type comes from this minimum. The result is returned as is, so
				// its magnitude depends on DhWaarde.Compare.
				int cf = DhWaarde.Compare(DhWaarde.WaardeToType(Minimum), Minimum, vWaarde.Minimum);
				if (cf != 0)
				{
					return cf;
				}
				// Minima zijn gelijk
				if(InclusiefMinimum && !vWaarde.InclusiefMinimum)
				{
					return -1;
				}
				if(!InclusiefMinimum && vWaarde.InclusiefMinimum)
				{
					return 1;
				}
			}
			
			if (this.Maximum != null || vWaarde.Maximum != null)
			{
				if (this.Maximum == null)
				{
					return 1;
				}
				if (vWaarde.Maximum == null)
				{
					return -1;
				}
				int cf = DhWaarde.Compare(DhWaarde.WaardeToType(Maximum), Maximum, vWaarde.Maximum);
				if (cf != 0)
				{
					return cf;
				}
				// Maxima zijn gelijk
				if(InclusiefMaximum && !vWaarde.InclusiefMaximum)
				{
					return 1;
				}
				if(!InclusiefMaximum && vWaarde.InclusiefMaximum)
				{
					return -1;
				}
			}
			return (0);
		}
		
		/// <summary>
		/// Always fails, because an interval cannot be set from a single string.
		/// </summary>
		public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
		{
			return(new DhResultaat(){Resultaat = false, Melding = "Deze waarde kan niet op deze manier veranderd worden"});
		}
		
		public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
		{
			// WaardeType is ignored; only the runtime type of Waarde is checked.
			return(Waarde is DhBereikInterval);
		}
		#endregion

		#region Voldoet
		
		/// <summary>
		/// A null value always satisfies the rule. Each bound present is checked, and the maximum
		/// is tested only when the minimum passed. Example: minimum 3 exclusive and value 3 gives
		/// CompareMin 0, which needs to be below 0, so the result is false.
		/// </summary>
		public override bool VoldoetWaarde(object Waarde, eItemWaardeType Type)
		{
			if(Waarde == null)
			{
				return(true);
			}
			bool resultaat = true;
			if(mMin != null)
			{
				int CompareMin = DhWaarde.Compare(Type, mMin, Waarde, true);
				if(mInclusiefMin)
				{
					resultaat = (CompareMin <= 0);
				}
				else
				{
					resultaat = (CompareMin < 0);
				}
			}
			if(resultaat && mMax != null)
			{
				int CompareMax = DhWaarde.Compare(Type, Waarde, mMax, true);
				if(mInclusiefMax)
				{
					resultaat = (CompareMax <= 0);
				}
				else
				{
					resultaat = (CompareMax < 0);
				}
			}				
			return(resultaat);
		}
		
		/// <summary>
		/// Dispatches to the private overload for the concrete rule type. Any other DhBereikRegel
		/// subclass throws.
		/// </summary>
		public override bool VoldoetRegelGeheel(DhBereikRegel Regel)
		{
			if(Regel is DhBereikInterval)
			{
				return(VoldoetRegelGeheel(Regel as DhBereikInterval));
			}
			else if(Regel is DhBereikLijst)
			{
				return(VoldoetRegelGeheel(Regel as DhBereikLijst));
			}
			throw new DhException("Onbekende afgeleide van DhBereikRegel tegengekomen");
		}
		
		/// <summary>
		/// Dispatches the same way as VoldoetRegelGeheel, but asks for overlap rather than full
		/// containment.
		/// </summary>
		public override bool VoldoetRegelGedeeltelijk(DhBereikRegel Regel)
		{
			if(Regel is DhBereikInterval)
			{
				return(VoldoetRegelGedeeltelijk(Regel as DhBereikInterval));
			}
			else if(Regel is DhBereikLijst)
			{
				return(VoldoetRegelGedeeltelijk(Regel as DhBereikLijst));
			}
			throw new DhException("Onbekende afgeleide van DhBereikRegel tegengekomen");
		}
		#endregion

		public override string RegelToString(string Naam)
		{
			// Uses the current culture and no length limit.
			return(RegelToString(Naam, -1, CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// A LengteLimiet of 0 yields " ..."; other limits, including -1, do not shorten the text
		/// here. Without bounds the text is empty. One-sided rules give "Naam &lt;= max" or "Naam
		/// &gt; min". Two-sided rules give, for example, "1 &lt;= x &lt; 5" for minimum 1
		/// inclusive, maximum 5 exclusive and Naam "x".
		/// </summary>
		public override string RegelToString(string Naam, int LengteLimiet, CultureInfo Cultuur)
		{
			if(LengteLimiet == 0)
			{
				return(" ...");
			}
			if(mMin == null && mMax == null)
			{
				return("");
			}
			string Resultaat;
			if(mMin == null)
			{
				Resultaat = Naam;
				if(mInclusiefMax)
				{
					Resultaat = Resultaat + " <= ";
				}
				else
				{
					Resultaat = Resultaat + " < ";
				}
				Resultaat = Resultaat + Convert.ToString(mMax, Cultuur);
				return(Resultaat);
			}
			if(mMax == null)
			{
				Resultaat = Naam;
				if(mInclusiefMin)
				{
					Resultaat = Resultaat + " >= ";
				}
				else
				{
					Resultaat = Resultaat + " > ";
				}
				Resultaat = Resultaat + Convert.ToString(mMin, Cultuur);
				return(Resultaat);
			}
			// Equal bounds are shown as "Naam = value" whatever the inclusive flags are.
			if(DhWaarde.Equals(DhWaarde.WaardeToType(mMin), mMin, mMax))
			{
				return(string.Format("{0} = {1}", Naam, mMin.ToString()));
			}
			Resultaat = mMin.ToString();
			if(mInclusiefMin)
			{
				Resultaat = Resultaat + " <= ";
			}
			else
			{
				Resultaat = Resultaat + " < ";
			}
			Resultaat = Resultaat + Naam;
			if(mInclusiefMax)
			{
				Resultaat = Resultaat + " <= ";
			}
			else
			{
				Resultaat = Resultaat + " < ";
			}
			Resultaat = Resultaat + mMax.ToString();
			return(Resultaat);
		}
		
		public override object GeefMinimum()
		{
			return(mMin);
		}
		
		public override object GeefMaximum()
		{
			return(mMax);
		}
		
		/// <summary>
		/// A list argument is handed to the list's own intersection. For two intervals, a new
		/// interval takes the larger minimum and the smaller maximum; at an equal bound it is
		/// inclusive only if both sides are. An empty intersection, or any other rule type, returns
		/// null. This instance is not changed.
		/// </summary>
		public override DhBereikRegel BepaalDoorsnede(DhBereikRegel Regel)
		{
			if(Regel is DhBereikLijst)
			{
				return((Regel as DhBereikLijst).BepaalDoorsnede(this));
			}
			else if(Regel is DhBereikInterval)
			{
				DhBereikInterval Blok = Regel as DhBereikInterval;
				DhBereikInterval Resultaat = new DhBereikInterval();
				
				if(Blok.Minimum == null && this.mMin == null)
				{
					// No lower bound on either side; the flag is cleared but has no effect while
					// Minimum is null.
					Resultaat.Minimum = null;
					Resultaat.InclusiefMinimum = false;
				}
				else if(Blok.Minimum == null)
				{
					Resultaat.Minimum = mMin;
					Resultaat.InclusiefMinimum = mInclusiefMin;
				}
				else if(mMin == null)
				{
					Resultaat.Minimum = Blok.Minimum;
					Resultaat.InclusiefMinimum = Blok.InclusiefMinimum;
				}
				else
				{
					int CompareMin = DhWaarde.Compare(DhWaarde.WaardeToType(mMin), mMin, Blok.Minimum);
					if(CompareMin < 0)
					{
						Resultaat.Minimum = Blok.Minimum;
						Resultaat.InclusiefMinimum = Blok.InclusiefMinimum;
					}
					else if(CompareMin == 0)
					{
						Resultaat.Minimum = mMin;
						Resultaat.InclusiefMinimum = mInclusiefMin;
						if(mInclusiefMin && !Blok.InclusiefMinimum)
						{
							Resultaat.InclusiefMinimum = false;
						}
					}
					else
					{
						Resultaat.Minimum = mMin;
						Resultaat.InclusiefMinimum = mInclusiefMin;
					}
				}
				
				if(Blok.Maximum == null && this.mMax == null)
				{
					// InclusiefMaximum keeps the constructor's true, which does not matter while
					// Maximum is null.
					Resultaat.Maximum = null;
				}
				else if(Blok.Maximum == null)
				{
					Resultaat.Maximum = mMax;
					Resultaat.InclusiefMaximum = mInclusiefMax;
				}
				else if(mMax == null)
				{
					Resultaat.Maximum = Blok.Maximum;
					Resultaat.InclusiefMaximum = Blok.InclusiefMaximum;
				}
				else
				{
					int CompareMax = DhWaarde.Compare(DhWaarde.WaardeToType(mMax), mMax, Blok.Maximum);
					if(CompareMax > 0)
					{
						Resultaat.Maximum = Blok.Maximum;
						Resultaat.InclusiefMaximum = Blok.InclusiefMaximum;
					}
					else if(CompareMax == 0)
					{
						Resultaat.Maximum = mMax;
						Resultaat.InclusiefMaximum = mInclusiefMax;
						if(mInclusiefMax && !Blok.InclusiefMaximum)
						{
							Resultaat.InclusiefMaximum = false;
						}
					}
					else
					{
						Resultaat.Maximum = mMax;
						Resultaat.InclusiefMaximum = mInclusiefMax;
					}
				}
				// Checks for emptiness. Example: [1,3] intersected with (3,7] gives minimum 3
				// exclusive and maximum 3 inclusive; the bounds are equal and one side is
				// exclusive, so the result is null.
				if(Resultaat.Minimum != null && Resultaat.Maximum != null)
				{
					int CompareMinMax = DhWaarde.Compare(DhWaarde.WaardeToType(Resultaat.Minimum), Resultaat.Minimum, Resultaat.Maximum);
					if(CompareMinMax > 0)
					{
						return(null);
					}
					if(CompareMinMax == 0)
					{
						if(Resultaat.InclusiefMinimum == false || Resultaat.InclusiefMaximum == false)
						{
							return(null);
						}
					}
				}
				return(Resultaat);
			}
			return(null);
		}
		
		/// <summary>
		/// Returns Waarde unchanged when it satisfies the rule (including null) or when there are
		/// no bounds. Otherwise it moves Waarde to the nearest violated bound: an inclusive bound
		/// is returned as is, and an exclusive one is stepped one unit inward by BeetjeMinder or
		/// BeetjeMeer, falling back to Waarde. Example: int range (0,10) and value 12 gives 9.
		/// </summary>
		public override object CorrigeerWaarde(object Waarde, eItemWaardeType Type)
		{
			if(VoldoetWaarde(Waarde, Type))
			{
				return(Waarde);
			}
			if(mMin == null && mMax == null)
			{
				return(Waarde);
			}
			if(mMin == null)
			{
				if(mInclusiefMax)
				{
					return(mMax);
				}
				else
				{
					return(BeetjeMinder(mMax, Type, Waarde));
				}
			}				
			if(mMax == null)
			{
				if(mInclusiefMin)
				{
					return(mMin);
				}
				else
				{
					return(BeetjeMeer(mMin, Type, Waarde));
				}
			}
			// zowel min als max zijn gevuld
			if(DhWaarde.Compare(Type, Waarde, mMax) >= 0)
			{
				if(mInclusiefMax)
				{
					return(mMax);
				}
				else
				{
					return(BeetjeMinder(mMax, Type, Waarde));
				}
			}
			// Reaching this point means Waarde is not above the maximum, so it fails on the lower
			// side.
			if(DhWaarde.Compare(Type, Waarde, mMin) <= 0)
			{
				if(mInclusiefMin)
				{
					return(mMin);
				}
				else
				{
					return(BeetjeMeer(mMin, Type, Waarde));
				}
			}
			return(Waarde);
		}
		
		/// <summary>
		/// Returns 0 inside the range or without bounds. Otherwise it returns the distance to the
		/// single bound, or the smaller of the distances to both bounds. Inclusive flags play no
		/// part.
		/// </summary>
		public override double BepaalAfstand(object Waarde, eItemWaardeType Type)
		{
			if(VoldoetWaarde(Waarde, Type))
			{
				return(0);
			}
			if(mMin == null && mMax == null)
			{
				return(0);
			}
			if(mMin == null)
			{
				return(DhWaarde.BepaalAfstand(Waarde, mMax, Type));
			}
			if(mMax == null)
			{
				return(DhWaarde.BepaalAfstand(Waarde, mMin, Type));
			}
			double AfstandMax = DhWaarde.BepaalAfstand(Waarde, mMax, Type);
			double AfstandMin = DhWaarde.BepaalAfstand(Waarde, mMin, Type);
			if(AfstandMin < AfstandMax)
			{
				return(AfstandMin);
			}
			return(AfstandMax);
		}
		
		/// <summary>
		/// For a list, every item this interval covers is removed from the caller's list, and the
		/// result is true when the list ends up empty. For an interval that overlaps this one, this
		/// instance is widened in place to cover both and the result is true. Without overlap, or
		/// for other rule types, it returns false and nothing changes.
		/// </summary>
		public override bool BepaalVereniging(DhBereikRegel Regel)
		{
			if(Regel is DhBereikLijst)
			{
				DhBereikLijst Lijst = Regel as DhBereikLijst;
				// Walking backwards keeps RemoveAt from shifting items that have not been visited
				// yet.
				for(int count = Lijst.Waarden.Count -1; 0 <= count; count--)
				{
					object item = Lijst.Waarden[count];
					if(VoldoetWaarde(item, DhWaarde.WaardeToType(item)))
					{
						Lijst.Waarden.RemoveAt(count);
					}
				}
				return(Lijst.Waarden.Count == 0);
			}
			else if (Regel is DhBereikInterval)
			{
				DhBereikInterval Blok = Regel as DhBereikInterval;
				if(!VoldoetRegelGedeeltelijk(Blok))
				{
					return(false);
				}
				if(mMin != null)
				{
					// The other interval is unbounded below, so the union is too.
					if(Blok.Minimum == null)
					{
						mMin = null;
					}
					else
					{
						int CompareMin = DhWaarde.Compare(DhWaarde.WaardeToType(mMin), mMin, Blok.Minimum);
						// A smaller own minimum stays. At an equal minimum the bound becomes
						// inclusive if either side is. A larger own minimum is replaced by the
						// other's.
						switch(CompareMin)
						{
							case -1:
								break;
							case 0:
								if(!mInclusiefMin)
								{
									mInclusiefMin = Blok.InclusiefMinimum;
								}
								break;
							case 1:
								mMin = Blok.Minimum;
								mInclusiefMin = Blok.InclusiefMinimum;
								break;
						}
					}
				}
				if(mMax != null)
				{
					if(Blok.Maximum == null)
					{
						mMax = null;
					}
					else
					{
						int CompareMax = DhWaarde.Compare(DhWaarde.WaardeToType(mMax), mMax, Blok.Maximum);
						// Mirrors the minimum: a smaller own maximum is replaced, an equal one
						// becomes inclusive if either side is, and a larger one stays.
						switch(CompareMax)
						{
							case -1:
								mMax = Blok.Maximum;
								mInclusiefMax = Blok.InclusiefMaximum;
								break;
							case 0:
								if(!mInclusiefMax)
								{
									mInclusiefMax = Blok.InclusiefMaximum;
								}
								break;
							case 1:
								break;
						}
					}
				}				
				return(true);
			}
			else
			{
				return(false);
			}
		}
		#region private
		
		/// <summary>
		/// Serves as the XML element name and is passed to the DhXml read helpers.
		/// </summary>
		private static string mKlasseNaam = "LorsaLin.DhBereikInterval";

		/// <summary>
		/// Bounds are held as boxed values of whatever type the rule ranges over; null means
		/// unbounded on that side.
		/// </summary>
		private object mMin;
		private object mMax;
		private bool mInclusiefMin;
		private bool mInclusiefMax;

		/// <summary>
		/// Tests whether all of Regel lies within this interval. An unbounded side of this needs no
		/// check, but a side of Regel that is unbounded where this is bounded makes the test fail.
		/// </summary>
		private bool VoldoetRegelGeheel(DhBereikInterval Regel)
		{
			if(Minimum == null)					// -oo .. max
			{
				if(Maximum == null)				// -oo .. +oo (altijd true)
				{
					return(true);
				}
				else	// max gegeven
				{
					return(VoldoetRegelExtremenTest(Regel, true));	// test alleen het maximum
				}
			}
			else if(Maximum == null)	// min .. +oo
			{
				return(VoldoetRegelExtremenTest(Regel, false));
			}
			// anders zowel min als max gegeven
			if(Regel.Minimum == null || Regel.Maximum == null)
			{
				return(false);	// testbereik te groot
			}
			// anders zowel min als max gegeven
			if(!VoldoetRegelExtremenTest(Regel, true))
			{
				return(false);
			}
			if(!VoldoetRegelExtremenTest(Regel, false))
			{
				return(false);
			}
			return(true);
		}
		
		/// <summary>
		/// Fails when Regel is unbounded on that side. It passes when Regel's bound lies inside
		/// this interval, or when the bound is exclusive and equals this interval's bound. Example:
		/// this (0,10], Regel (0,5]: 0 fails VoldoetWaarde, but it is exclusive and equal to this
		/// minimum, so the test passes.
		/// </summary>
		private bool VoldoetRegelExtremenTest(DhBereikInterval TestRegel, bool GaatOmMaximum)
		{
			object ExtremeTest = null;
			bool Inclusief = false;
			object ExtremeSelf = null;
			if(GaatOmMaximum)
			{
				ExtremeTest = TestRegel.Maximum;
				Inclusief = TestRegel.InclusiefMaximum;
				ExtremeSelf = this.Maximum;
			}
			else
			{
				ExtremeTest = TestRegel.Minimum;
				Inclusief = TestRegel.InclusiefMinimum;
				ExtremeSelf = this.Minimum;
			}
			if(ExtremeTest == null)
			{
				return(false);
			}
			if(VoldoetWaarde(ExtremeTest, DhWaarde.WaardeToType(ExtremeTest)))
			{
				return(true);
			}
			if(!Inclusief && IsGelijk(ExtremeTest, ExtremeSelf))
			{
				return(true);
			}
			return(false);
		}
		
		/// <summary>
		/// Equality uses the value type of A.
		/// </summary>
		private bool IsGelijk(object A, object B)
		{
			return(DhWaarde.Equals(DhWaarde.WaardeToType(A), A, B,true));
		}
		
		/// <summary>
		/// Every item must satisfy the rule; an empty list passes.
		/// </summary>
		private bool VoldoetRegelGeheel(DhBereikLijst Regel)
		{
			foreach(object itr in Regel.Waarden)
			{
				if(!VoldoetWaarde(itr, DhWaarde.WaardeToType(itr)))
				{
					return(false);
				}
			}
			return(true);
		}
		
		/// <summary>
		/// Tests whether Regel and this interval share at least one value. The endpoints of Regel
		/// are checked for membership in this interval. Where a Regel endpoint equals this
		/// interval's opposite bound, the two only touch, so overlap depends on that endpoint being
		/// inclusive. Example: this [1,5] and Regel (5,8]: 5 satisfies this interval but equals its
		/// maximum, and Regel's minimum is exclusive, so the result is false.
		/// </summary>
		private bool VoldoetRegelGedeeltelijk(DhBereikInterval Regel)
		{
			if(Minimum == null)					// -oo .. max
			{
				if(Maximum == null)				// -oo .. +oo (altijd true)
				{
					return(true);
				}
				// hier alleen max gegeven
				if(Regel.Minimum == null)		// Regel -oo .. max
				{
					return(true);
				}
				// Ik vraag nu in feite of min <= max
				object Test = Regel.Minimum;
				// Regel's minimum must not lie above this maximum.
				if(!VoldoetWaarde(Test, DhWaarde.WaardeToType(Test)))
				{
					return(false);
				}
				if(IsGelijk(Test, Maximum))
				{
					return(Regel.InclusiefMinimum);
				}
				return(true);
			}
			else if(Maximum == null)	// min .. +oo
			{
				if(Regel.Maximum == null)		// Regel min .. +oo
				{
					return(true);
				}
				// Ik vraag nu in feite of min <= max
				object Test = Regel.Maximum;
				if(!VoldoetWaarde(Test, DhWaarde.WaardeToType(Test)))
				{
					return(false);
				}
				if(IsGelijk(Test, Minimum))
				{
					return(Regel.InclusiefMaximum);
				}
				return(true);
			}
			// anders zowel min als max gegeven
			if(Regel.Minimum == null)				// -oo .. max
			{
				if(Regel.Maximum == null)			// -oo .. +oo (altijd true)
				{
					return(true);
				}
				else	// max gegeven
				{
					if(VoldoetWaarde(Regel.Maximum, DhWaarde.WaardeToType(Regel.Maximum)))
					{
						if(IsGelijk(Regel.Maximum, Minimum))
						{
							return(Regel.InclusiefMaximum);	
						}
						return(true);
					}
					return(false);
				}
			}
			else if(Regel.Maximum == null)	// min .. +oo
			{
				// min gegeven
				if(VoldoetWaarde(Regel.Minimum, DhWaarde.WaardeToType(Regel.Minimum)))
				{
					if(IsGelijk(Regel.Minimum, Maximum))
					{
						return(Regel.InclusiefMinimum);	
					}
					return(true);
				}
				return(false);
			}
			// anders zowel min als max gegeven
			if(VoldoetWaarde(Regel.Minimum, DhWaarde.WaardeToType(Regel.Minimum)))
			{
				if(IsGelijk(Regel.Minimum, Maximum))
				{
					return(Regel.InclusiefMinimum);	
				}
				return(true);
			}
			if(VoldoetWaarde(Regel.Maximum, DhWaarde.WaardeToType(Regel.Maximum)))
			{
				if(IsGelijk(Regel.Maximum, Minimum))
				{
					return(Regel.InclusiefMaximum);	
				}
				return(true);
			}

			
			// Neither Regel endpoint lies in this interval, so overlap remains only if Regel
			// contains one of this interval's bounds.
			if(Regel.VoldoetWaarde(Minimum, DhWaarde.WaardeToType(Minimum)) || Regel.VoldoetWaarde(Maximum, DhWaarde.WaardeToType(Maximum)))
			{
				return(true);
			}
			// Covers identical intervals whose exclusive endpoints fail every membership test
			// above. Example: (1,5) against (1,5) reaches this point and returns true.
			if(IsGelijk(Minimum, Regel.Minimum))
			{
				if(IsGelijk(Maximum, Regel.Maximum))
				{
					if(InclusiefMinimum == Regel.InclusiefMinimum)
					{
						if(InclusiefMaximum == Regel.InclusiefMaximum)
						{
							return(true);
						}
					}
				}
			}
			return(false);
		}
		
		private bool VoldoetRegelAndereExtremenTest(DhBereikInterval TestRegel, bool GaatOmMaximum)
		{
			object ExtremeTest = null;
			bool Inclusief = false;
			object ExtremeSelf = null;
			if(GaatOmMaximum)
			{
				ExtremeTest = TestRegel.Maximum;
				Inclusief = TestRegel.InclusiefMaximum;
				ExtremeSelf = this.Minimum;
			}
			else
			{
				ExtremeTest = TestRegel.Minimum;
				Inclusief = TestRegel.InclusiefMinimum;
				ExtremeSelf = this.Maximum;
			}
			if(ExtremeTest == null)
			{
				return(true);
			}
			if(VoldoetWaarde(ExtremeTest, DhWaarde.WaardeToType(ExtremeTest)))
			{
				return(true);
			}
			if(!Inclusief && IsGelijk(ExtremeTest, ExtremeSelf))
			{
				return(true);
			}
			return(false);
		}
		
		/// <summary>
		/// True as soon as one item satisfies the rule; an empty list gives false.
		/// </summary>
		private bool VoldoetRegelGedeeltelijk(DhBereikLijst Regel)
		{
			foreach(object itr in Regel.Waarden)
			{
				if(VoldoetWaarde(itr, DhWaarde.WaardeToType(itr)))
				{
					return(true);
				}
			}
			return(false);
		}
		
		/// <summary>
		/// Steps just below an exclusive upper bound: minus 1 for int and double, minus one day for
		/// dates. The stepped value is returned only if it satisfies the whole rule, otherwise
		/// Alternatief is. Strings and other types always get Alternatief. Example: int range
		/// (9,10): 9 fails the exclusive minimum, so Alternatief is returned.
		/// </summary>
		private object BeetjeMinder(object Waarde, eItemWaardeType Type, object Alternatief)
		{
			switch(Type)
			{
				case eItemWaardeType.DhInt:
				{
					int Nieuw = (int)Waarde - 1;
					if(VoldoetWaarde(Nieuw, Type))
					{
						return(Nieuw);
					}
					break;
				}
				case eItemWaardeType.DhDouble:
				{
					double Nieuw = (double)Waarde - 1;
					if(VoldoetWaarde(Nieuw, Type))
					{
						return(Nieuw);
					}
					break;
				}
				case eItemWaardeType.DhDatum:
				{
					DateTime Oud = (DateTime)Waarde;
					DateTime Nieuw = Oud.Subtract(TimeSpan.FromDays(1));
					if(VoldoetWaarde(Nieuw, Type))
					{
						return(Nieuw);
					}
					break;
				}
				case eItemWaardeType.DhString:
				{
					break;
				}
			}
			return(Alternatief);
		}
				
		/// <summary>
		/// Steps just above an exclusive lower bound: plus 1 for int and double, plus one day for
		/// dates. The stepped value is returned only if the rule accepts it, with the same fallback
		/// to Alternatief.
		/// </summary>
		private object BeetjeMeer(object Waarde, eItemWaardeType Type, object Alternatief)
		{
			switch(Type)
			{
				case eItemWaardeType.DhInt:
				{
					int Nieuw = (int)Waarde + 1;
					if(VoldoetWaarde(Nieuw, Type))
					{
						return(Nieuw);
					}
					break;
				}
				case eItemWaardeType.DhDouble:
				{
					double Nieuw = (double)Waarde + 1;
					if(VoldoetWaarde(Nieuw, Type))
					{
						return(Nieuw);
					}
					break;
				}
				case eItemWaardeType.DhDatum:
				{
					DateTime Oud = (DateTime)Waarde;
					DateTime Nieuw = Oud.AddDays(1);
					if(VoldoetWaarde(Nieuw, Type))
					{
						return(Nieuw);
					}
					break;
				}
				case eItemWaardeType.DhString:
				{
					// Appending a space gives a longer string, which is kept only if VoldoetWaarde
					// accepts it.
					string Nieuw = (string)Waarde + " ";
					if(VoldoetWaarde(Nieuw, Type))
					{
						return(Nieuw);
					}
					break;
				}
			}
			return(Alternatief);
		}
		#endregion
	}
}
