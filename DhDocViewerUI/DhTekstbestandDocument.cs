using System;
using LorsaLin;

namespace DhObject
{
	/// <summary>
	/// Een tekst- of webbestand (.txt, .asc, .utxt, .rtf, .htm, .html, .xml, .svg) dat in het dialoog
	/// onder de naam "DhTekstbestandDocument" staat; de viewers van DhDocViewerUI lezen het bestand zelf.
	/// </summary>
	public class DhTekstbestandDocument : DhBasisObject
	{
		private string mBestandsNaam;

		public DhTekstbestandDocument()
		{
			mBestandsNaam = "";
		}

		public DhTekstbestandDocument(DhTekstbestandDocument Doc) : base(Doc)
		{
			mBestandsNaam = Doc.mBestandsNaam;
		}

		public string BestandsNaam
		{
			get { return mBestandsNaam; }
			set { mBestandsNaam = value; }
		}

		public override IDhBasisObject Copy()
		{
			return new DhTekstbestandDocument(this);
		}

		public override bool ContextEquals(IDhBasisObject Obj)
		{
			DhTekstbestandDocument Doc = Obj as DhTekstbestandDocument;
			return Doc != null && Doc.mBestandsNaam == mBestandsNaam;
		}

		public override IDhBasisObject ContextCopy()
		{
			return new DhTekstbestandDocument(this);
		}

		public override void ContextReplace(IDhBasisObject Obj)
		{
			mBestandsNaam = (Obj as DhTekstbestandDocument).mBestandsNaam;
		}
	}
}
