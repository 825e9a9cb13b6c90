using LorsaLin;

using System;
using System.Runtime.InteropServices;

namespace DhImport
{
	/// <summary>
	/// COM clients see only the members of IDhCompDb; the fixed Guid keeps the class identity
	/// stable for registration.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("B49DD49D-9FC8-4B22-B1B6-D1A1B245FF86")]
	public class DhCompDb : IDhCompDb
	{
		protected System.Data.OleDb.OleDbConnection mComponentenDb;

		public DhCompDb()
		{
			try
			{
				// The connection gets no connection string here and is not opened.
				this.mComponentenDb = new System.Data.OleDb.OleDbConnection();
			}
			catch
			{
				DhImportException vDhImportException = new DhImportException("Openen van database is mislukt.");
				throw vDhImportException;
			}
		}

		~DhCompDb()
		{
		}

		/// <summary>
		/// Het project wordt aangeboden zoveel mogelijk via het modelpad (verwijzende naar \bimmodel\ifcmodel.ifc). Bij set wordt dit direct omgezet
		/// </summary>
		public string ProjectPad
		{ set { LorsaLin.DhConfiguratie.HuidigProject = LorsaLin.DhConfiguratie.VanModelNaarProject(value); } get { return (LorsaLin.DhConfiguratie.HuidigProject); } }

		/// <summary>
		/// Tijdelijke Directory voor DHIMPORT! (dus als "HetSyveNex")
		/// </summary>
		public static string TijdelijkeDhCompDirectory
		{
			get
			{
				string vLocalApplicationDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

				System.IO.DirectoryInfo vTijdelijkeCompDirectory = new System.IO.DirectoryInfo(vLocalApplicationDataPath + System.IO.Path.DirectorySeparatorChar + "HetSyveNex");
				// Every read of this property creates the per-user folder if it is missing, so
				// callers receive an existing directory.
				if (!vTijdelijkeCompDirectory.Exists) // Als hij nog niet bestaat dan aanmaken
				{
					vTijdelijkeCompDirectory.Create();
				}
				return vTijdelijkeCompDirectory.FullName;
			}
		}
		public virtual void Opstarten()
		{

		}

		public virtual void Afsluiten()
		{

		}

	}

}
