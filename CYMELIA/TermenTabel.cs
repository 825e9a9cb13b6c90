using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CYMELIA.Wizards;

namespace CYMELIA
{
	/// <summary>
	/// The search terms of the search tree: the names of the part objects of the object types in
	/// use and of the properties, matched against what the user types.
	/// </summary>
	public class TermenTabel
	{
		public abstract class TermenListItem
		{
			protected TermenListItem(string Term) { this.Term = Term; }
			public string Term { get; private set; }
			public virtual int IcoonIndex { get { return 0; } }
			public override string ToString() { return Term; }
		}

		/// <summary>
		/// A term standing for all part objects with that name.
		/// </summary>
		public class DOTermenListItem : TermenListItem
		{
			public DOTermenListItem(string Term, List<DOInfo> DOs) : base(Term) { this.DOs = DOs; }
			public List<DOInfo> DOs { get; private set; }
		}

		/// <summary>
		/// A term standing for all properties with that name.
		/// </summary>
		public class EigTermenListItem : TermenListItem
		{
			public EigTermenListItem(string Term, List<EigInfo> Eigs) : base(Term) { this.Eigs = Eigs; }
			public List<EigInfo> Eigs { get; private set; }
			public override int IcoonIndex { get { return 1; } }
		}

		/// <summary>
		/// A company's name standing for its part objects.
		/// </summary>
		public class BedrijfsDOTermenListItem : DOTermenListItem
		{
			public BedrijfsDOTermenListItem(string Term, List<DOInfo> DOs) : base(Term, DOs) { }
			public override int IcoonIndex { get { return 2; } }
		}

		public class NLSfBCodeTermenListItem : TermenListItem
		{
			public NLSfBCodeTermenListItem(NLSfBInfo NLSfBInfo) : base(NLSfBInfo.Code) { this.NLSfBInfo = NLSfBInfo; }
			public NLSfBInfo NLSfBInfo { get; private set; }
			public override int IcoonIndex { get { return 3; } }
		}

		public class WzTermenListItem : TermenListItem
		{
			public WzTermenListItem(string Term) : base(Term) { }
			public override int IcoonIndex { get { return 4; } }
		}

		public class LegacyWizardTermenListItem : TermenListItem
		{
			public LegacyWizardTermenListItem(string Term) : base(Term) { }
			public override int IcoonIndex { get { return 4; } }
		}

		private readonly List<DOInfo> mDOs;

		public TermenTabel(List<BOTInfo> BOTs, DhWzBundel Wizards, ReadOnlyCollection<LegacyWizardInfo> LegacyWizards)
		{
			mDOs = BOTs.SelectMany(bot => bot.DOTs).SelectMany(dot => dot.DOs).ToList();
		}

		public List<TermenListItem> Match(string Termdeel, bool IncludeWizards)
		{
			return Match(Termdeel, mDOs, null, null, IncludeWizards, false, false, false);
		}

		/// <summary>
		/// The terms that hold Termdeel (case ignored): those that start with it first, then the
		/// others, each alphabetically.
		/// </summary>
		public List<TermenListItem> Match(string Termdeel, List<DOInfo> ActieveDOs, List<EigInfo> ActieveEigs, List<BedrInfo> ActieveBedrs,
			bool IncludeWizards, bool MetNLSfBCodes, bool IsSingulier, bool IsOpbouw)
		{
			string deel = (Termdeel ?? "").Trim();
			List<TermenListItem> termen = new List<TermenListItem>();
			foreach (var groep in (ActieveDOs ?? new List<DOInfo>()).Where(d => Past(d.SysNaam, deel)).GroupBy(d => d.SysNaam, StringComparer.OrdinalIgnoreCase))
				termen.Add(new DOTermenListItem(groep.First().SysNaam, groep.ToList()));
			foreach (var groep in (ActieveEigs ?? new List<EigInfo>()).Where(e => Past(e.SysNaam, deel)).GroupBy(e => e.SysNaam, StringComparer.OrdinalIgnoreCase))
				termen.Add(new EigTermenListItem(groep.First().SysNaam, groep.ToList()));
			foreach (var bedr in (ActieveBedrs ?? new List<BedrInfo>()).Where(b => Past(b.Naam, deel)))
				termen.Add(new BedrijfsDOTermenListItem(bedr.Naam, (ActieveDOs ?? new List<DOInfo>()).Where(d => bedr.DOIDs != null && bedr.DOIDs.Contains(d.ID)).ToList()));
			return termen.OrderBy(t => t.Term.StartsWith(deel, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
				.ThenBy(t => t.Term, StringComparer.OrdinalIgnoreCase).ToList();
		}

		private static bool Past(string Naam, string Deel)
		{
			return !string.IsNullOrEmpty(Naam) && Naam.IndexOf(Deel, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}
}
