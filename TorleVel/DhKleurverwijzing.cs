/*
 * Holds a colour reference as a Guid and resolves it to a DhKleur through DhKleurenManager.Find,
 * caching the result with the library level it was found in. Static counters, one per level plus
 * one for all levels, are bumped whenever the library changes. Reading Kleur or BiebNiveau
 * compares the instance's stamp against the relevant counter and repeats the lookup only when the
 * stamp is older. Setting ID or deserializing resets the stamp so the next read looks up again.
 * Values persist as the Guid string, in XML or binary, under version 1.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using LorsaLin;

namespace TorleVel
{
	[Serializable]
	[System.Diagnostics.DebuggerDisplay("DhKleurverwijzing {mID}, IsCacheVers = {IsCacheVers()}")]
	public sealed class DhKleurverwijzing : IDhWaarde, IFormattable
	{
		private const string cKlassenaam = @"TorleVel.DhKleurverwijzing";

		/// <summary>
		/// Each get builds a new instance, so changing one Empty value never affects another.
		/// </summary>
		public static DhKleurverwijzing Empty
		{
			get { return new DhKleurverwijzing(Guid.Empty); }
		}

		/// <summary>
		/// One change counter per level, indexed by (int)NivoType. Counters start at 1, so a stamp
		/// of 0 is always stale.
		/// </summary>
		private static readonly UInt64[] mBibliotheekUpdate = { 1, 1, 1 };
		/// <summary>
		/// This counter is compared against when the reference has no known level (Onbepaald).
		/// </summary>
		private static UInt64 mBibliotheekUpdateAlle = 1;

		private Guid mID = Guid.Empty;
		[NonSerialized]
		private DhKleur mKleur = null;

		#region Constructors
		public DhKleurverwijzing()
		{
		}

		public DhKleurverwijzing(Guid ID)
		{
			this.ID = ID;
		}

		static DhKleurverwijzing()
		{
			// Changes reported as Onbepaald are ignored. The global increment is checked, so
			// overflow throws rather than wrapping to a value below existing stamps.
			DhKleurenManager.BibliotheekVeranderd += new DhKleurenManager.BibliotheekVeranderdDelegate(delegate (DhConfiguratie.NivoType Niveau)
			{
				if (Niveau != DhConfiguratie.NivoType.Onbepaald)
				{
					mBibliotheekUpdate[(int)Niveau]++;
					checked
					{
						mBibliotheekUpdateAlle++;
					}
				}
			});
		}

		/// <summary>
		/// Waarde must not be null.
		/// </summary>
		public static bool IsEmpty(DhKleurverwijzing Waarde)
		{
			return Waarde.ID == Guid.Empty;
		}

		/// <summary>
		/// Means an ID is set but the lookup found no colour; reading Kleur may run that lookup.
		/// </summary>
		public static bool IsDisconnected(DhKleurverwijzing Waarde)
		{
			return (Waarde.Kleur == null) && (!IsEmpty(Waarde));
		}

		/// <summary>
		/// Unlike IsDisconnected, this does not test the ID; it is true whenever the resolved
		/// colour is null.
		/// </summary>
		public static bool IsEmptyOrDisconnected(DhKleurverwijzing Waarde)
		{
			return (Waarde.Kleur == null);
		}
		#endregion

		#region Gedrag
		/// <summary>
		/// Requires the exact same runtime type and compares only the ID; the cached colour plays
		/// no part.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			else if (object.ReferenceEquals(this, obj))
			{
				return true;
			}
			else if (this.GetType() != obj.GetType())
			{
				return false;
			}
			else
			{
				DhKleurverwijzing Vergelijk = obj as DhKleurverwijzing;

				return this.mID.Equals(Vergelijk.mID);
			}
		}

		public override int GetHashCode()
		{
			// Equals compares by ID, so the hash is taken from the ID as well.
			return mID.GetHashCode();
		}

		/// <summary>
		/// A null argument sorts before this reference; otherwise the order is the Guid order.
		/// </summary>
		public int CompareTo(DhKleurverwijzing Waarde)
		{
			if (Waarde == null)
			{
				return 1;
			}
			else
			{
				return this.ID.CompareTo(Waarde.ID);
			}
		}

		public bool IsEmpty()
		{
			return DhKleurverwijzing.IsEmpty(this);
		}

		public bool IsDisconnected()
		{
			return DhKleurverwijzing.IsDisconnected(this);
		}

		public bool IsEmptyOrDisconnected()
		{
			return DhKleurverwijzing.IsEmptyOrDisconnected(this);
		}

		public DhKleurverwijzing Copy()
		{
			return new DhKleurverwijzing(mID);
		}

		public override string ToString()
		{
			return string.Format("DhKleurverwijzing {{{0}}}", mID.ToString());
		}

		/// <summary>
		/// A custom formatter from the provider wins. Null or "G" gives ToString(). Any other
		/// format is passed to the resolved colour, falling back to ToString() when there is none.
		/// </summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			if (formatProvider != null)
			{
				ICustomFormatter formatter = formatProvider.GetFormat(this.GetType()) as ICustomFormatter;

				if (formatter != null)
				{
					return formatter.Format(format, this, formatProvider);
				}
			}

			if ((format == null) || (format == "G"))
			{
				return this.ToString();
			}

			if (Kleur != null)
			{
				return Kleur.ToString(format, formatProvider);
			}

			return ToString();
		}

		public void Teken(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, bool Selected, bool Focused, bool Disabled)
		{
			DhKleurenManager.Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, this.Kleur);
		}

		/// <summary>
		/// TekenBiebNiveau also passes the level, which reading BiebNiveau may first refresh.
		/// </summary>
		public void Teken(Graphics Graph, Rectangle Bounds, Color BackColour, Color ForeColour, Font TextFont, bool Selected, bool Focused, bool Disabled, bool TekenBiebNiveau)
		{
			if (TekenBiebNiveau)
			{
				DhKleurenManager.Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, this.Kleur, this.BiebNiveau);
			}
			else
			{
				DhKleurenManager.Teken(Graph, Bounds, BackColour, ForeColour, TextFont, Selected, Focused, Disabled, this.Kleur);
			}
		}
		#endregion

		#region Caching
		[NonSerialized]
		private DhConfiguratie.NivoType mBiebNiveau = DhConfiguratie.NivoType.Onbepaald;
		[NonSerialized]
		private UInt64 mCacheUpdate = 0;

		/// <summary>
		/// Example: with stamp 0, level Onbepaald and global counter 1, 0 &lt; 1, so Find runs. If
		/// Find reports a level whose counter is 3, the stamp becomes 3. A change at another level
		/// then leaves this reference fresh. The counter is read again after Find because Find
		/// replaces mBiebNiveau.
		/// </summary>
		private void VerversCache()
		{
			UInt64 ActueleUpdate = (mBiebNiveau == DhConfiguratie.NivoType.Onbepaald) ? mBibliotheekUpdateAlle : mBibliotheekUpdate[(int)mBiebNiveau];

			if (mCacheUpdate < ActueleUpdate)
			{
				mKleur = DhKleurenManager.Find(mID, out mBiebNiveau);

				mCacheUpdate = (mBiebNiveau == DhConfiguratie.NivoType.Onbepaald) ? mBibliotheekUpdateAlle : mBibliotheekUpdate[(int)mBiebNiveau];
			}
		}

		/// <summary>
		/// Used by DebuggerDisplay, so it must not trigger a lookup itself.
		/// </summary>
		internal bool IsCacheVers()
		{
			UInt64 ActueleUpdate = (mBiebNiveau == DhConfiguratie.NivoType.Onbepaald) ? mBibliotheekUpdateAlle : mBibliotheekUpdate[(int)mBiebNiveau];

			return (mCacheUpdate == ActueleUpdate);
		}

		/// <summary>
		/// Fills the cache without Find. With a known level, the stamp equals that level's current
		/// counter. With Onbepaald, the stamp is UInt64.MaxValue, which is never below any counter,
		/// so VerversCache keeps this colour until ID is set or the object is deserialized.
		/// </summary>
		internal void ZetCache(DhKleur Kleur, DhConfiguratie.NivoType BiebNiveau)
		{
			this.mKleur = Kleur;
			this.mBiebNiveau = BiebNiveau;

			UInt64 MaxUpdate = UInt64.MaxValue;
			if (mBiebNiveau != DhConfiguratie.NivoType.Onbepaald)
			{
				MaxUpdate = mBibliotheekUpdate[(int)mBiebNiveau];
			}

			mCacheUpdate = MaxUpdate;
		}
		#endregion

		#region Properties
		public Guid ID
		{
			get
			{
				return mID;
			}
			set
			{
				mID = value;
				// Forces a fresh lookup on the next read even if no counter changed.
				mCacheUpdate = 0;
			}
		}

		public DhKleur Kleur
		{
			get
			{
				VerversCache();

				return mKleur;
			}
		}

		/// <summary>
		/// Dit is niet het niveau waarin de kleur is gedefinieerd, maar het niveau waarin het ID voor het eerst voorkomt.
		/// </summary>
		public DhConfiguratie.NivoType BiebNiveau
		{
			get
			{
				VerversCache();

				return mBiebNiveau;
			}
		}
		#endregion

		#region DhSerialize
		/// <summary>
		/// Non-serialized fields are not restored. A stamp of 0 is below every counter, so the
		/// first read looks up the colour again.
		/// </summary>
		[OnDeserializing]
		internal void OnDeserializingMethode(StreamingContext context)
		{
			this.mCacheUpdate = 0;
		}
		#endregion

		#region IWaarde implementation
		public bool WaardeEquals(IDhWaarde Waarde)
		{
			return this.Equals(Waarde as DhKleurverwijzing);
		}

		public int WaardeCompare(IDhWaarde Waarde)
		{
			return this.CompareTo(Waarde as DhKleurverwijzing);
		}

		public IDhWaarde WaardeCopy()
		{
			return this.Copy();
		}

		/// <summary>
		/// Only DhString is accepted. Text that fails Guid parsing, including null, yields
		/// Resultaat false with a message. On success, Object holds the parsed Guid.
		/// </summary>
		public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
		{
			DhResultaat Result = new DhResultaat();

			switch (WaardeType)
			{
				case eItemWaardeType.DhString:
				{
					try
					{
						Guid InputGuid = new Guid(Waarde);

						Result.Resultaat = true;
						Result.Object = InputGuid;
					}
					catch
					{
						Result.Resultaat = false;
						Result.Melding = "Waardetekst is geen GUID";

						return Result;
					}

					break;
				}

				default:
				{
					Result.Resultaat = false;
					Result.Melding = "Verkeerde waardetype";

					return Result;
				}
			}

			return Result;
		}

		public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
		{
			return (Waarde as DhKleurverwijzing) != null;
		}

		public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
		{
			this.WaardeFromString(WaardeType, Waarde, CultureInfo.CurrentCulture);
		}

		public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, CultureInfo Cultuur)
		{
			DhResultaat Result = this.WaardeCheck(WaardeType, Waarde);

			// Invalid text leaves the current ID unchanged and throws nothing.
			if (Result.Resultaat)
			{
				ID = (Guid)Result.Object;
			}
		}

		public string WaardeToString()
		{
			return this.WaardeToString(CultureInfo.CurrentCulture);
		}

		public string WaardeToString(CultureInfo Cultuur)
		{
			return ID.ToString();
		}

		public eItemWaardeType WaardeToType()
		{
			return eItemWaardeType.DhString;
		}

		public void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);

			// Reads the "Waarde" attribute written by XmlWrite; unparseable text keeps the current
			// ID.
			int Versie = DhXml.XmlReadVersion(Element, 1, cKlassenaam);

			if (Versie >= 1)
			{
				this.WaardeFromString(eItemWaardeType.DhString, DhXml.XmlReadString(Element, "Waarde", cKlassenaam));
			}
		}

		public void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Element = DhXml.XmlCreateElement(ParentNode, cKlassenaam);

			DhXml.XmlWriteVersion(Element, 1);
			DhXml.XmlWriteAttribute(Element, "Waarde", this.WaardeToString());
		}

		public void Read(System.IO.BinaryReader Bestand)
		{
			int Versie = Bestand.ReadInt32();
			// Only version 1 exists; any other stored version throws.
			if ((Versie < 1) || (Versie > 1))
			{
				throw new DhException(Properties.Resources.excIllegalVersion);
			}

			if (Versie >= 1)
			{
				this.WaardeFromString(eItemWaardeType.DhString, Bestand.ReadString());
			}

		}

		public void ReadCompact(System.IO.BinaryReader Bestand)
		{
			this.Read(Bestand);
		}

		/// <summary>
		/// Layout is an Int32 version (1) followed by the Guid string, matching Read. The compact
		/// variants use the same layout.
		/// </summary>
		public void Write(System.IO.BinaryWriter Bestand)
		{
			int Versie = 1;

			Bestand.Write(Versie);
			Bestand.Write(this.WaardeToString());
		}

		public void WriteCompact(System.IO.BinaryWriter Bestand)
		{
			this.Write(Bestand);
		}
		#endregion
	}
}
