/*
 * An action object carrying one on/off flag, exposed through In and false until set; Dump prints
 * the type name before the base dump.
 */
using System;
using System.Runtime.InteropServices;
using EldaRio;

namespace FenteNiaUI
{

	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieInUitSchakelen : DhAktieObject
	{
		#region Interne datavelden

		private bool mIn;

		#endregion

		#region Constructors

		public DhAktieInUitSchakelen()
		{
			mIn = false;
		}

		#endregion

		#region Properties

		public bool In
		{
			set
			{				
				mIn = value;
			}

			get
			{
				return mIn;
			}
		}

		#endregion

		#region Methodes

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhAktieInUitschakelen");
			base.Dump();
		}

		#endregion
	}
}
