/*
 * Holds a file path and description that are fixed at construction, plus a settable Tag object for
 * callers to attach their own data.
 */
using System.Windows.Forms; 
using LorsaLin;

namespace CYMELIA
{
	public class ExternBestand
	{
		private string mPad;
		private string mOmschrijving;
		private object mTag;

		public string Pad
		{
			get { return mPad; }
		}

		public string Omschrijving
		{
			get { return mOmschrijving; }
		}

		public object Tag
		{
			get { return mTag; }
			set { mTag = value; }
		}

		public ExternBestand (string Pad, string Omschrijving)
		{
			mPad = Pad;
			mOmschrijving = Omschrijving;
		}
	}
}
