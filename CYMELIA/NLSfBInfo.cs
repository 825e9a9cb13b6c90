/*
 * Loads the NL-SfB code table from an embedded XML resource into a tree of NLSfBInfo nodes plus a
 * dictionary keyed by code. Initieer runs once until Sluit resets it. RecursiefMaakBoom walks the
 * XML depth first: it creates each node, registers its code and adds it to its parent's child list
 * before descending. IsNLSfBCode only answers after Initieer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Xml;
using CYMELIA.Properties;

namespace CYMELIA
{
	[DebuggerDisplay ("NLSfBInfo, Code={Code}, Lang={LangeOmschrijving}, Medium={MediumOmschrijving}, Kort={KorteOmschrijving}")]
	public class NLSfBInfo
	{
		private readonly string mCode = string.Empty;	
		private readonly string mLangeOmschrijving = string.Empty;
		private readonly string mMediumOmschrijving = string.Empty;
		private readonly string mKorteOmschrijving = string.Empty;
		private List<NLSfBInfo> mKinderen = new List<NLSfBInfo>();
		
		/// <summary>
		/// RecursiefMaakBoom adds every node at any depth to this dictionary, while mNLSfBBoom
		/// holds only the top level.
		/// </summary>
		private static readonly Dictionary<string, NLSfBInfo> mNLSfBBijCode = new Dictionary<string, NLSfBInfo>();
		private static readonly List<NLSfBInfo> mNLSfBBoom = new List<NLSfBInfo>();
		private static bool mIsGeinitialiseerd = false;

		public static Dictionary<string, NLSfBInfo> NLSfBBijCode
		{
			get { return mNLSfBBijCode; }
		}

		public static ReadOnlyCollection<NLSfBInfo> NLSfBBoom
		{
			get { return mNLSfBBoom.AsReadOnly(); }
		}

		public string Code
		{
			get { return mCode; }
		}

		public string LangeOmschrijving
		{
			get { return mLangeOmschrijving; }
		}

		public string MediumOmschrijving
		{
			get { return mMediumOmschrijving; }
		}

		public string KorteOmschrijving
		{
			get { return mKorteOmschrijving; }
		}

		public ReadOnlyCollection<NLSfBInfo> Kinderen
		{
			get { return mKinderen.AsReadOnly(); }
		}

		/// <summary>
		/// All four values must be non-blank; the descriptions are trimmed and capitalised, the
		/// code is only trimmed.
		/// </summary>
		private NLSfBInfo (string Code, string LangeOmschrijving, string MediumOmschrijving, string KorteOmschrijving)
		{
			//Check voor geldigheid
			if (string.IsNullOrWhiteSpace(Code))
				throw new CYMELIAArgumentException("Ongeldige code.");

			if (string.IsNullOrWhiteSpace(LangeOmschrijving))
				throw new CYMELIAArgumentException("Ongeldige lange omschrijving.");
			
			if (string.IsNullOrWhiteSpace(MediumOmschrijving))
				throw new CYMELIAArgumentException("Ongeldige medium-lange omschrijving.");

			if (string.IsNullOrWhiteSpace(KorteOmschrijving))
				throw new CYMELIAArgumentException("Ongeldige korte omschrijving.");

			mCode = Code.Trim();												
			mLangeOmschrijving = Kapitaliseer (LangeOmschrijving.Trim());					
			mMediumOmschrijving = Kapitaliseer (MediumOmschrijving.Trim());				
			mKorteOmschrijving = Kapitaliseer (KorteOmschrijving.Trim());					
		}

		internal static void Initieer()
		{
			if (mIsGeinitialiseerd)
				return;

			//Initialiseer NL-SfB in memory
			mNLSfBBijCode.Clear();
			mNLSfBBoom.Clear();

			XmlDocument NLSfB = new XmlDocument();
			NLSfB.LoadXml (Resources.NLSfB_xml);

			RecursiefMaakBoom (NLSfB.DocumentElement, mNLSfBBoom);

			mIsGeinitialiseerd = true;
		}

		/// <summary>
		/// Every child node must carry the attributes Code, Omschr, Medium and Kort. Top-level
		/// elements go into mNLSfBBoom, and deeper ones into their parent's mKinderen.
		/// </summary>
		private static void RecursiefMaakBoom (XmlNode Node, List<NLSfBInfo> KinderlijstVanOuder)
		{
			foreach (XmlNode kind in Node.ChildNodes)
			{
				string code = kind.Attributes["Code"].Value;
				string lang = kind.Attributes["Omschr"].Value;
				string medium = kind.Attributes["Medium"].Value;
				string kort = kind.Attributes["Kort"].Value;

				NLSfBInfo elem = new NLSfBInfo (code, lang, medium, kort);
				// Dictionary.Add throws when a code occurs twice anywhere in the tree.
				mNLSfBBijCode.Add (elem.Code, elem);
				KinderlijstVanOuder.Add (elem);

				RecursiefMaakBoom (kind, elem.mKinderen);
			}
		}

		internal static void Sluit()
		{
			if (!mIsGeinitialiseerd)
				return;

			mNLSfBBijCode.Clear();
			mNLSfBBoom.Clear();
			mIsGeinitialiseerd = false;
		}

		/// <summary>
		/// Looks up the code exactly as given; stored codes are trimmed, so a code with surrounding
		/// spaces is not found.
		/// </summary>
		public static bool IsNLSfBCode (string TeTestenCode)
		{
			if (!mIsGeinitialiseerd)
				return false;

			if (string.IsNullOrWhiteSpace(TeTestenCode))
				return false;

			return mNLSfBBijCode.ContainsKey(TeTestenCode);
		}

		/// <summary>
		/// Lowercases the whole text and then uppercases its first character, so "BUITENWANDEN"
		/// becomes "Buitenwanden".
		/// </summary>
		private string Kapitaliseer (string Tekst)
		{
			if (!string.IsNullOrEmpty (Tekst))
			{
				Tekst = Tekst.ToLowerInvariant();
				Tekst = Char.ToUpperInvariant(Tekst[0]) + Tekst.Substring(1);
			}

			return Tekst;
		}
	}
}
