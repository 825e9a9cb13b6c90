using System.Collections.Generic;
using System.IO;

namespace CYMELIA
{
	/// <summary>
	/// The selections of a search in the order they were made; kept with a search result and sent
	/// along as bytes (the terms of the selections).
	/// </summary>
	public class Zoekgeschiedenis
	{
		private class TermSel : ISel
		{
			public TermSel(string Term) { this.Term = Term; }
			public string Term { get; private set; }
		}

		private List<ISel> mSels;

		public Zoekgeschiedenis(IEnumerable<ISel> Sels)
		{
			mSels = new List<ISel>(Sels);
		}

		public Zoekgeschiedenis(byte[] Gegevens)
		{
			mSels = new List<ISel>();
			using (BinaryReader lezer = new BinaryReader(new MemoryStream(Gegevens)))
			{
				for (int aantal = lezer.ReadInt32(); aantal > 0; aantal--)
					mSels.Add(new TermSel(lezer.ReadString()));
			}
		}

		public List<ISel> Sels
		{
			get { return mSels; }
		}

		public byte[] Serialize()
		{
			MemoryStream stroom = new MemoryStream();
			using (BinaryWriter schrijver = new BinaryWriter(stroom))
			{
				schrijver.Write(mSels.Count);
				foreach (ISel sel in mSels)
					schrijver.Write(sel.Term ?? "");
			}
			return stroom.ToArray();
		}
	}
}
