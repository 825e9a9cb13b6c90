/*
 * Holds one line of a cost estimate. Its text fields are formulas that are evaluated against a
 * Woning, and it also has a VAT rate and a category, each raising PropertyChanged when its value
 * changes. BerekenKosten evaluates the unit price and then does one of two things. It either
 * multiplies the price by the evaluated quantity and a VAT factor, or, for unit "%", takes that
 * percentage of the summed costs of every line that comes before this one across the chapters.
 * IsToegestaan evaluates the Vereist formula to decide whether a chapter counts the line at all.
 * The VAT rates and categories are shared static lists from which new lines take their defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using LorsaLin;

namespace WoningGenerator
{
	public class KostenRegel : INotifyPropertyChanged
	{
		#region BtwType

		/// <summary>
		/// Rates are whole percentages; entry 0 adds no VAT.
		/// </summary>
		private static List<BtwType> btwTypes = new List<BtwType>
		{
			new BtwType(0, "BTW ongespecificeerd", 0M),
			new BtwType(1, "BTW laag (6%)", 6M),
			new BtwType(2, "BTW hoog (21%)", 21M)
		};

		public static List<BtwType> BtwTypes
		{
			get { return btwTypes; }
		}

		#endregion
		#region KostenCategorie

		private static List<KostenCategorie> kostenCategorieeen = new List<KostenCategorie>
		{
			new KostenCategorie(0, "Investering"),
			new KostenCategorie(1, "Energie"),
			new KostenCategorie(2, "Onderhoud"),
			new KostenCategorie(3, "Huurverhoging")
		};

		public static List<KostenCategorie> KostenCategorieen
		{
			get { return kostenCategorieeen; }
		}

		#endregion

		/// <summary>
		/// New lines start at the last rate (21%) and the first category (Investering).
		/// </summary>
		public KostenRegel()
		{
			BtwType = BtwTypes.Last();
			KostenCategorie = KostenCategorieen.First();
		}

		public KostenRegel(Guid id, string naam, string afbeeldNaam, string vereist, string eenheid, string eenheidsPrijs, string hoeveelheid, string werkomschrijving, string bestekTekst, BtwType btwType, KostenCategorie kostenCategorie)
		{
			Id = id;
			Naam = naam;
			AfbeeldNaam = afbeeldNaam;
			Vereist = vereist;
			Eenheid = eenheid;
			EenheidsPrijs = eenheidsPrijs;
			Hoeveelheid = hoeveelheid;
			Werkomschrijving = werkomschrijving;
			Bestektekst = bestekTekst;
			BtwType = btwType;
			KostenCategorie = kostenCategorie;
		}

		#region Variabelen

		private Guid mId;
		public Guid Id
		{
			get { return mId; }
			set { if (mId != value) { mId = value; OnPropertyChanged("Id"); } }
		}

		private string mNaam;
		public string Naam
		{
			get { return mNaam; }
			set { if (mNaam != value) { mNaam = value; OnPropertyChanged("Naam"); } }
		}

		private string mVereist;
		public string Vereist
		{
			get { return mVereist; }
			set { if (mVereist != value) { mVereist = value; OnPropertyChanged("Vereist"); } }
		}

		private string mAfbeeldNaam;
		public string AfbeeldNaam
		{
			get { return mAfbeeldNaam; }
			set { if (mAfbeeldNaam != value) { mAfbeeldNaam = value; OnPropertyChanged("AfbeeldNaam"); } }
		}

		private string mEenheidsPrijs;
		public string EenheidsPrijs
		{
			get { return mEenheidsPrijs; }
			set { if (mEenheidsPrijs != value) { mEenheidsPrijs = value; OnPropertyChanged("EenheidsPrijs"); } }
		}

		private string mEenheid;
		public string Eenheid
		{
			get { return mEenheid; }
			set { if (mEenheid != value) { mEenheid = value; OnPropertyChanged("Eenheid"); } }
		}

		/// <summary>
		/// Also notifies PostProcessedHoeveelheid, which is derived from this value, so views bound
		/// to the derived text refresh as well.
		/// </summary>
		private string mHoeveelheid;
		public string Hoeveelheid
		{
			get { return mHoeveelheid; }
			set
			{
				if (mHoeveelheid != value)
				{
					mHoeveelheid = value;
					OnPropertyChanged("Hoeveelheid");
					OnPropertyChanged("PostProcessedHoeveelheid");
				}
			}
		}

		/// <summary>
		/// Replaces the word ANDERS, in any letter case, with TRUE when it stands between two
		/// commas, keeping the commas and spacing: "a, anders, b" becomes "a, TRUE, b". A null
		/// quantity becomes an empty string. BerekenKosten evaluates this text, not Hoeveelheid
		/// itself.
		/// </summary>
		public string PostProcessedHoeveelheid
		{
			get
			{
				return Regex.Replace(Hoeveelheid ?? "", @"(,\s*)ANDERS(\s*,)", "$1TRUE$2", RegexOptions.IgnoreCase);
			}
		}

		private string mWerkomschrijving;
		public string Werkomschrijving
		{
			get { return mWerkomschrijving; }
			set { if (mWerkomschrijving != value) { mWerkomschrijving = value; OnPropertyChanged("Werkomschrijving"); } }
		}

		private string mBestektekst;
		public string Bestektekst
		{
			get { return mBestektekst; }
			set { if (mBestektekst != value) { mBestektekst = value; OnPropertyChanged("Bestektekst"); } }
		}

		private BtwType mBtwType;
		public BtwType BtwType
		{
			get { return mBtwType; }
			set
			{
				if (mBtwType != value)
				{
					mBtwType = value;
					OnPropertyChanged("BtwType");
				}
			}
		}

		private KostenCategorie mKostenCategorie;
		public KostenCategorie KostenCategorie
		{
			get { return mKostenCategorie; }
			set
			{
				if (mKostenCategorie != value)
				{
					mKostenCategorie = value;
					OnPropertyChanged("KostenCategorie");
				}
			}
		}

		#endregion


		/// <summary>
		/// Returns 0 when an evaluation fails or yields null, or when the evaluator throws
		/// MissingMethodException.
		/// </summary>
		public double BerekenKosten(Woning woning, bool metBtw, IEnumerable<KostenRegelHoofdstuk> overrideHoofdstukken = null)
		{
			double eenheidsPrijs = 0;
			try
			{
				// The evaluator may return an int or a double. A failed evaluation or a null result
				// counts as 0.
				eenheidsPrijs = woning.Eval(EenheidsPrijs, null, null, false, null).Or(_ => 0, v => v == null ? 0.0 : (double)(((v as int?)) ?? (double)v));
				// For a percentage line the unit price is the percentage. The base is every line
				// before this one in chapter order, each computed recursively with the same
				// arguments, so earlier percentage lines are included with their own results. The
				// walk stops at this line by reference, and this line adds no VAT of its own. For
				// example, price 10 over preceding lines totalling 2000 gives 200.
				if (Eenheid == "%")
				{
					var totaalBijSchatting = (overrideHoofdstukken ?? woning.KostenHoofdstukken)
						.SelectMany(hoofdstuk => hoofdstuk.KostenRegels)
						.TakeWhile(regel => regel != this)
						.Select(regel => regel.BerekenKosten(woning, metBtw, overrideHoofdstukken))
						.Sum();

					return (eenheidsPrijs * totaalBijSchatting) / 100.0;
				}
				else
				{
					// Quantity times unit price, raised by the VAT percentage when metBtw is set:
					// 3 × 50 at the 21% rate gives 150 × 121 / 100 = 181.5; without metBtw the
					// factor is 100 / 100.
					return (double)woning.Eval(PostProcessedHoeveelheid, null, null, false, null).Or(_ => 0, v => v == null ? 0.0 : (double)(((v as int?)) ?? (double)v)) * eenheidsPrijs * (100.0 + (metBtw ? (double)BtwType.Percentage : 0.0)) / 100.0;
				}
			}
			catch (MissingMethodException) { } // Indien de eerste vereiste berekening ontbreekt tijdens het dependencylookup niet incompileerbaar weergeven
			return 0;
		}

		/// <summary>
		/// An empty or null Vereist always allows the line. Otherwise the formula must evaluate to
		/// a boolean true; a failed evaluation or a non-boolean result disallows it, while
		/// MissingMethodException allows it.
		/// </summary>
		public bool IsToegestaan(Woning woning)
		{
			try
			{
				return string.IsNullOrEmpty(Vereist) || woning.Eval(Vereist, null, null, true, null).Or(_ => false, b => b as bool? == true);
			}
			catch (MissingMethodException)
			{
				return true;
			} // Indien de eerste vereiste berekening ontbreekt tijdens het dependencylookup standaard toelaten
		}

		/// <summary>
		/// Backing fields are written directly, so filling the copy raises no change events for
		/// them. With nieuweId false the copy keeps this line's Id, and it always gets the same
		/// BtwType and KostenCategorie values.
		/// </summary>
		public KostenRegel Copy(bool nieuweId)
		{
			return new KostenRegel
			{
				Id = nieuweId ? Guid.NewGuid() : Id,
				mNaam = Naam,
				mAfbeeldNaam = AfbeeldNaam,
				mVereist = Vereist,
				mEenheid = Eenheid,
				mEenheidsPrijs = EenheidsPrijs,
				mHoeveelheid = Hoeveelheid,
				mWerkomschrijving = Werkomschrijving,
				mBestektekst = Bestektekst,
				BtwType = BtwType,
				KostenCategorie = KostenCategorie
			};
		}

		/// <summary>
		/// Falls back to Naam when AfbeeldNaam is null or empty.
		/// </summary>
		public string GeefAfbeeldNaam()
		{
			if (!string.IsNullOrEmpty(AfbeeldNaam))
			{
				return AfbeeldNaam;
			}

			return Naam;
		}

		#region Notify

		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// The handler is copied to a local first so that the null check and the call see the same
		/// delegate.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
