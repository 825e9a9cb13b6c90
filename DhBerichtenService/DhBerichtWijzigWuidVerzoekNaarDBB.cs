/*
 * Carries a WUID together with a list of properties. The WUID travels in its string form, and the
 * properties follow a count in the format of DhEigenschap. Read recreates both in that order.
 */
using System. Collections. Generic;
using System.Runtime.InteropServices;
using System.IO;

using LorsaLin;
using IDhBerichtenService;

namespace DhBerichtenService
{
	[Guid("FF010547-0536-4AD5-BF31-37F39B21E3DD")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhBerichtWijzigWuidVerzoekNaarDBB : DhBerichtApplicatieNaarDBB, IDhBerichtWijzigWuidVerzoekNaarDBB
	{
		List<IDhEigenschap> mEigenschappen;
		/// <summary>
		/// Starts empty so the accessors have an array before anything is assigned; all of them
		/// read or replace this one field.
		/// </summary>
		byte[] mWUID = new byte[0];

		public DhBerichtWijzigWuidVerzoekNaarDBB()
		{
			Eigenschappen = new List<IDhEigenschap>();
		}

		public override void Write(BinaryWriter Bestand)
		{
			base.Write(Bestand);

			Bestand.Write(WUIDAlsString);

			Bestand.Write(Eigenschappen.Count);
            // The cast means every entry must be a DhEigenschap instance and not merely an
            // IDhEigenschap, or Write throws InvalidCastException.
            foreach (var eigenschap in Eigenschappen)
			{
				((DhEigenschap)eigenschap).Write(Bestand);
			}
		}

		public override void Read(BinaryReader Bestand)
		{
			base.Read(Bestand);

			WUIDAlsString = Bestand.ReadString();

			int aantalEigenschappen = Bestand.ReadInt32();
			// A fresh list replaces any earlier one, and each entry is read into a new
			// DhEigenschap.
			mEigenschappen = new List<IDhEigenschap>();
			for (int i = 0; i < aantalEigenschappen; i++)
			{
				DhEigenschap eigenschap = new DhEigenschap();
				eigenschap.Read(Bestand);
				mEigenschappen.Add(eigenschap);
			}
		}

		public void VoegEigenschapToe(IDhEigenschap Eigenschap)
		{
			mEigenschappen.Add(Eigenschap);
		}

		public DhByteArray GeefWUIDAlsByteArray()
		{
			DhByteArray ret = new DhByteArray();
			ret.AddRange(mWUID);
			return ret;
		}

		public void ZetWUIDAlsByteArray(DhByteArray waarde)
		{
			mWUID = new byte[waarde.Count];

			for (int i = 0; i < waarde.Count; i++)
			{
				mWUID[i] = waarde[i];
			}
		}

		public byte[] WUID
		{
			get { return mWUID; }
			set { mWUID = value ?? new byte[0]; }
		}

		public string WUIDAlsString
		{
			get { return DhWaarde.WuidCompactNaarString(mWUID); }
			set { mWUID = value == null ? new byte[0] : DhWaarde.WuidStringNaarCompact(value); }
		}

		[ComVisible(false)]
		public List<IDhEigenschap> Eigenschappen
		{
			get { return mEigenschappen; }
			set { mEigenschappen = value; }
		}            
	}
}
