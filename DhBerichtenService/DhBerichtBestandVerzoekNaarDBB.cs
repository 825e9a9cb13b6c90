using System;
using System.IO;
using System.Runtime.InteropServices;

using IDhBerichtenService;

namespace DhBerichtenService
{
	/// <summary>Bericht voor het aanvragen van opslag i.a. m.b.t. unilateraal en bilateraal opslaan van bestanden.</summary>
	[Guid("F896E747-4F1E-41B4-B44B-4260E39C43A8")]
	[ClassInterface(ClassInterfaceType.None)]
	public class DhBerichtBestandVerzoekNaarDBB : DhBerichtApplicatieNaarDBB , IDhBerichtBestandVerzoekNaarDBB
	{
		/// <summary>Implementatie van serialisatie</summary>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// The base header comes first, so the fields below follow it in the same order in
			// Read.
			base.Write(Bestand);
			// BinaryWriter.Write(string) throws on null, so both paths must be set before the
			// message is sent.
			Bestand.Write(StoragePad);
			Bestand.Write(DoelPad);
		}
		
		/// <summary>Implementatie van deserialisatie</summary>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			base.Read(Bestand);
			StoragePad = Bestand.ReadString();
			DoelPad = Bestand.ReadString();
		}
		public string StoragePad { get; set; }
		public string DoelPad { get; set; }
	}
}
