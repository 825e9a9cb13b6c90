using System;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Xml;
using LorsaLin;
using DhDocument;
using DhEval;

namespace BelroRia
{
    /// <summary>
    /// Beschrijvende tekst van de inhoud van een DhBestek.
    /// </summary>
    public class BelroRiaDocument : DhBasisDocument
    {
        private static object ms_DocumentLezenLock = new object();

        /// <summary>
        /// Naam van deze klasse, wordt gebruikt bij versiecontroles.
        /// </summary>
        private const string mKlasseNaam = "BelroRia.BelroRiaDocument";
        
		#region Contructors

        /// <summary>
        /// Standaard klasseconstructor.
        /// </summary>
        public BelroRiaDocument() : base()
        {
        }

        /// <summary>
        /// Constructor ten behoeve van kopiëren van teksten.
        /// </summary>
        /// <param name="Doc">Te kopiëren informatiegegevens.</param>
        public BelroRiaDocument(BelroRiaDocument Doc) : base(Doc)
        {
        }

        /// <summary>
        /// Constructor ten behoeve van context kopiëren van teksten.
        /// </summary>
        /// <param name="Doc">Te kopiëren informatiegegevens</param>
        private BelroRiaDocument(DhBasisDocument Doc)
        {
            // The object id is copied separately, in addition to the content that ContextReplace
            // takes from the document.
            ObjectId = Doc.ObjectId;
            ContextReplace(Doc);
        }

		#endregion

		#region Functies om een kopie of context copy te maken

        /// <summary>
        /// Maakt een kopie van dit document.
        /// </summary>
        /// <returns>Kopie.</returns>
		public override IDhBasisObject Copy()
        {
            return new BelroRiaDocument(this);
        }

        /// <summary>
        /// Maakt een Context kopie van dit document.
        /// </summary>
        /// <returns>Kopie.</returns>
        public override IDhBasisObject ContextCopy()
        {
            return new BelroRiaDocument(base.ContextCopy() as DhBasisDocument);
        }

		#endregion  

		#region Binair lezen en schrijven

        /// <summary>
        /// Schrijft de inhoud van het object naar een binair bestand.
        /// </summary>
        /// <param name="Bestand">Binair bestand.</param>
        public override void Write(BinaryWriter Bestand)
        {
            // The record version is written before the base data, and Read needs it to be 1.
            // Raising it here also requires Read to accept the new value.
            int imLezenRecordVersie = 1;
            Bestand.Write(imLezenRecordVersie);
            base.Write(Bestand);
        }
        /// <summary>
        /// Leest de inhoud van een object uit een binair bestand.
        /// </summary>
        /// <param name="Bestand">Binair bestand.</param>
        public override void Read(BinaryReader Bestand)
        {
            int imLezenRecordVersie = Bestand.ReadInt32();
            // Only version 1 is accepted. Any other value throws before base data is read, so the
            // reader's position is never partly advanced.
            if (imLezenRecordVersie < 1 || imLezenRecordVersie > 1)
            {
                throw new DhException("Illegaal versienummer bij lezen van BelroRiaDocument");
            }
            if (imLezenRecordVersie >= 1)
            {
                base.Read(Bestand);
            }
        }

		#endregion

		#region XML Schrijven/Lezen, naar het geheugen

        /// <summary>
        /// Schrijft het object naar een (nieuw) DhBasisXml element naar het geheugen.
        /// </summary>
        /// <param name="ParentNode">Bestaand node.</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement oNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(oNode, 1);
            base.XmlWrite(oNode);
        }

        /// <summary>
        /// Leest de inhoud van het object uit een XmlElement uit het geheugen.
        /// </summary>
        /// <param name="Node">Xml-node met de te lezen eigenschappen.</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement oNode = DhXml.XmlGetElement(Node);
            if (DhXml.XmlReadVersion(oNode, 1, mKlasseNaam) >= 1)
            {
                // The base content is read from the first child of the class element, matching how
                // XmlWrite nests it.
                base.XmlRead(oNode.ChildNodes[0]);
            }
        }

		#endregion

		#region XML Schrijven/Lezen, naar bestand

        /// <summary>
        /// Schrijft de inhoud van het object naar een DhBasisXml-element naar een xml_bestand.
        /// </summary>
        /// <param name="ParentNode">DhBasisXml-element.</param>
        public override void XmlOpslaan(XmlNode ParentNode)
        {
            XmlElement oNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(oNode, 1);
            base.XmlOpslaan(oNode);
        }

        /// <summary>
        /// Leest de inhoud van een object uit een DhBasisXml-element uit een XMl-bestand.
        /// </summary>
        /// <param name="Node">DhBasisXml-element.</param>
        public override void XmlLezen(XmlNode Node)
        {
            XmlElement oNode = DhXml.XmlGetElement(Node);
            if (DhXml.XmlReadVersion(oNode, 1, mKlasseNaam) >= 1)
            {
                base.XmlLezen(oNode.ChildNodes[0]);
            }
        }

		#endregion

		#region Opslaan en Lezen van een document

        /// <summary>
        /// Methode om een document op te slaan
        /// </summary>
        public override DhResultaat Opslaan()
        {
            // The base save runs first. Then every line that refers to a standard specification
            // has that sub-specification written to a file of that name in this document's folder.
            DhResultaat oRes = base.Opslaan();

            DhBestekRegels oInhoud = Inhoud as DhBestekRegels;
            foreach (DhBestekRegel oReg in oInhoud)
            {
                if (oReg.Standaard.Length > 0)
                {
                    string BestandsPath = Path.GetDirectoryName(BestandsNaam);
                    string StandaardNaam = BestandsPath + Path.DirectorySeparatorChar + oReg.Standaard;

                    Bestek.SchrijfStandaardVariant(oReg, oInhoud, StandaardNaam);
                }
            }

            return oRes;
        }

        /// <summary>
        /// Methode om document in te lezen
        /// </summary>
        public override DhResultaat Lezen()
        {
            // One static lock covers all instances, so only one document is read at a time across
            // the whole process.
            Object Bestand = ms_DocumentLezenLock;

            lock (Bestand)
            {
                // Reads the base content, then rebuilds it. Each selected SP line that names an
                // existing standard file is replaced by that file's lines. The standard name stays
                // on the first inserted line, so the next save can write the standard file again.
                DhResultaat oRes = base.Lezen();

                if (DhBestandsSysteem.BestandBestaat(BestandsNaam))
                {
                    //Nieuw adres standaardbestek
                    DhBestekRegels oOud = Inhoud as DhBestekRegels;
                    DhBestekRegels oNieuw = new DhBestekRegels();

                    //Level van uit standaardbestek getrokken bestek
                    bool NieuweBestand = true;
                    int StandaardLevel = 0;

                    foreach (DhBestekRegel Regel in oOud)
                    {
                        // Own lines are added again only after a line at or above the level of the
                        // replaced SP line. That skips the SP line itself and its deeper
                        // sub-lines, because the standard file supplies them.
                        if (Regel.Level <= StandaardLevel)                  //Standaard bestek = 1
                            NieuweBestand = true;

                        if (Regel.Standaard.Length > 0 && Regel.Soort == "SP" && Regel.Geselecteerd)	//Regel met standaard bestek
                        {
                            string StandaardNaam = Path.GetDirectoryName(BestandsNaam) + Path.DirectorySeparatorChar + Regel.Standaard;
                            if (File.Exists(StandaardNaam))
                            {
                                BelroRiaDocument oStandaard = new BelroRiaDocument();
                                oStandaard.ForceerBestandsNaam(StandaardNaam);
                                // BaseLezen is used so that nested standard files are not expanded
                                // recursively and the static lock is not taken again. Monitor
                                // locks are re-entrant, but recursion would still expand nested
                                // standards.
                                oStandaard.BaseLezen();

                                DhBestekRegels oStdRegels = oStandaard.Inhoud as DhBestekRegels;
                                // If the standard cannot be read as lines, NieuweBestand keeps its
                                // value, so the SP line itself is kept when outside a replaced
                                // block.
                                if (oStdRegels != null)
                                {
                                    StandaardLevel = Regel.Level;
                                    NieuweBestand = false;

                                    bool Eerst = true;
                                    foreach (DhBestekRegel StdRegel in oStdRegels)
                                    {
                                        if (Eerst) StdRegel.Standaard = Regel.Standaard;

                                        oNieuw.Add(StdRegel);
                                        Eerst = false;
                                    }
                                }
                            }
                        }
                        if (NieuweBestand)
                        {
                            StandaardLevel = 0;
                            oNieuw.Add(Regel);
                        }
                    }
                    // The whole content is swapped only when the document file exists. Otherwise
                    // the result of the base read is kept unchanged.
                    Inhoud = oNieuw;
                }

                return oRes;
            }
        }

        /// <summary>
        /// Methode om document in te lezen
        /// </summary>
        public DhResultaat BaseLezen()
        {
            return base.Lezen();
        }

		#endregion

        /// <summary>
        /// Records used posts, filled-in texts and variable names in the Catindex.wpp tables. Rows
        /// whose key is already there are skipped. Each new row is inserted and committed on its
        /// own, and an OLE DB error undoes only that row and is not reported.
        /// </summary>
        public void MoederBestandOpslaan()
        {
            // Stabu documenten worden als geheel in een BelroRiaRegel regel opgeslagen
            // Naast het stabudocument zelf wordt ook opgeslagen welk posten, aan welke Stabu stellingen op welke plaatsen zijn ingevuld
            // In een aparte stabu database wordt die informatie opgeslagen. Die database is de Catindex.wpp

            string stabuDatabaseBestand = this.BestandsNaam;
            if (stabuDatabaseBestand == null ||  stabuDatabaseBestand.Length == 0)
                return;

            string vollePath = stabuDatabaseBestand;
            stabuDatabaseBestand = Path.GetFileName(stabuDatabaseBestand);

            // Without an open catalogue database nothing is recorded. Calling connection here may
            // itself trigger an attempt to open it.
            if (Catalogus.connection == null) return;
            // tabel met in Stabu gebruikte posten opmaken
            OleDbDataAdapter AdapterPost = null;
            DataTable tabelDataPost = null;
            DataSet dataSetPost = null;
            this.TabelPost(ref AdapterPost, ref tabelDataPost, ref dataSetPost);

            // tabel met in Stabu gebruikte vrije teksten opmaken
            OleDbDataAdapter AdapterTekst = null;
            DataTable tabelDataTekst = null;
            DataSet dataSetTekst = null;
            this.TabelTekst(ref AdapterTekst, ref tabelDataTekst, ref dataSetTekst);

            // tabel met in Stabu gebruikte variabelen opmaken
            OleDbDataAdapter AdapterVar = null;
            DataTable tabelDataVar = null;
            DataSet dataSetVar = null;
            this.TabelVar(ref AdapterVar, ref tabelDataVar, ref dataSetVar);

            DhBestekRegels inhoud = Inhoud as DhBestekRegels;
            // loop voor posten
            foreach (DhBestekRegel dhRegel in inhoud) // voor alle regels
            {
                // voor alle 1e level regels die geen LR regel zijn

                if (dhRegel.Level == 1 && dhRegel.Soort.CompareTo("LR") != 0)
                {
                    string regelPost;
                    // SP lines are stored with their full post. Other level-1 lines use only the
                    // first six characters, which throws if the post is shorter than six.
                    if (dhRegel.Soort == "SP")
                        regelPost = dhRegel.Post;
                    else
                        regelPost = dhRegel.Post.Substring(0, 6);

                    // als post nog niet in de stabu database staat, dan er aantoevoegen
                    object[] PrimaryKey = new object[] { regelPost.Trim(), stabuDatabaseBestand.Trim() }; // PrimaryKey = Post en Bestand
                    DataRow findRegel = tabelDataPost.Rows.Find(PrimaryKey);
                    if (findRegel == null)
                    {
                        DataRow rij = tabelDataPost.NewRow();
                        try
                        {
                            rij["Post"] = regelPost.Trim();
                            rij["Bestand"] = stabuDatabaseBestand.Trim();
                            rij["Padbestand"] = vollePath.Trim();

                            dataSetPost.Tables["Post"].Rows.Add(rij);
                            AdapterPost.Update(dataSetPost, "Post");
                            dataSetPost.AcceptChanges();
                        }
                        catch (System.Data.OleDb.OleDbException e)
                        {
                            dataSetPost.RejectChanges();
                            string foutmelding = e.Message;
                        }
                    }
                }

                else if (dhRegel.Soort.CompareTo("SPT") == 0 || dhRegel.Soort.CompareTo("BDT") == 0)
                {
                    // Tekstvelden worden bewaard zodra ze ingevuld zijn
                    if (dhRegel.Geselecteerd)
                    {
                        string item = "";
                        string waarde = "";

                        // Vrijetekstpos 999 means the whole text is the item with no value. Any
                        // other positive position splits the text into item and value there, e.g.
                        // at position 6 "Kleur: rood....." becomes item "Kleur:" and value "
                        // rood". A position past the text length throws.
                        if (dhRegel.Vrijetekstpos > 0)
                        {
                            if (dhRegel.Vrijetekstpos == 999) // item is volledige regel
                            {
                                item = dhRegel.Tekst;
                                waarde = "";
                            }
                            else if (dhRegel.Vrijetekstpos > 0) // <999 
                            {
                                item = dhRegel.Tekst.Substring(0, dhRegel.Vrijetekstpos);
                                waarde = dhRegel.Tekst.Substring(dhRegel.Vrijetekstpos).Replace(".....", "");
                            }

                            string voorwaarde2 = dhRegel.Voorwaarde;
                            string voorwaarde1 = dhRegel.Voorwaarde;

                            // The condition is stored in two fields. The first holds at most 255
                            // characters; the second holds the full condition only when it is
                            // longer than that, and is empty otherwise.
                            if (voorwaarde1.Length > 255) // opsplitsing in 2 stukken (velden kunnen maar 255 lang zijn)
                                voorwaarde1 = voorwaarde1.Substring(0, 255);
                            else
                                voorwaarde2 = ""; // anders tweede stuk leeg maken

                            // Unit markers, hyphens and colons are removed, so "Dikte (mm):" is
                            // recorded as item "Dikte".
                            if (item.Length > 0)
                                item = item.Replace("(mm)", "").Replace("(m)", "").Replace("(n)", "").Replace("(en)", "").Replace("(s)", "").Replace("-", "").Replace(":", "").Trim();

                            if (item.Length > 0) // volgende toevoeging gebeurt als item een naam heeft
                            {
                                // als tekst en/of waarde niet leeg is, de teksten opslaan
                                if (waarde.Length > 0 || voorwaarde1.Replace("niet ingevuld", "").Length > 0)
                                {
                                    object[] PrimaryKey = new object[] { item, waarde, voorwaarde1 }; // Primarykey = Item, waarde, voorwaarde
                                    DataRow findRegel = tabelDataTekst.Rows.Find(PrimaryKey);

                                    // als de teksten nog niet in de database staan, de teksten opslaan
                                    if (findRegel == null)
                                    {
                                        DataRow tekstRij = tabelDataTekst.NewRow();

                                        tekstRij["Item"] = item;
                                        tekstRij["Waarde"] = waarde;
                                        tekstRij["Voorwaarde1"] = voorwaarde1;
                                        tekstRij["Voorwaarde2"] = voorwaarde2;

                                        try
                                        {
                                            dataSetTekst.Tables["Tekst"].Rows.Add(tekstRij);
                                            AdapterTekst.Update(dataSetTekst, "Tekst");
                                            dataSetTekst.AcceptChanges();
                                        }
                                        catch (System.Data.OleDb.OleDbException e)
                                        {
                                            dataSetTekst.RejectChanges();	// vorige actie ongedaan maken
                                            string crashMelding = e.Message;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // loop voor variabelen
            for (int i = 0; i < inhoud.Variabelen.Count; i++)
            {
                // variabelen
                DhBasisVariabele variabele = inhoud.Variabelen[i];

                // Variables are keyed on name only, so each name is recorded once however many
                // documents use it.
                object[] PrimaryKey = new object[] { variabele.Naam }; // PrimaryKey = naam variabele
                DataRow findRegel = tabelDataVar.Rows.Find(PrimaryKey);

                if (findRegel == null) // als variabele in database niet voorkomt -> naam in de database opslaan
                {
                    DataRow rij = tabelDataVar.NewRow();
                    try
                    {
                        rij["Naam"] = variabele.Naam;
                        dataSetVar.Tables["Variabelen"].Rows.Add(rij);
                        AdapterVar.Update(dataSetVar, "Variabelen");
                        dataSetVar.AcceptChanges();
                    }
                    catch (System.Data.OleDb.OleDbException e)
                    {
                        dataSetVar.RejectChanges();	// vorige actie ongedaan maken
                        string crashMelding = e.Message;
                    }
                }
            }
        }


        /// <summary>
        /// Loads the whole Post table and sets up a parameterised insert. The in-memory key on Post
        /// and Bestand lets duplicates be found with Rows.Find before inserting.
        /// </summary>
        private void TabelPost(ref OleDbDataAdapter dataAdapter, ref DataTable dataTable, ref DataSet dataSet)
        {
            dataAdapter = new OleDbDataAdapter("Select * From Post", Catalogus.connection);
            dataAdapter.InsertCommand = Catalogus.connection.CreateCommand();
            dataAdapter.InsertCommand.CommandText = "insert into Post (Post, Bestand, Padbestand) values (?, ?, ?)";

            // The parameter names must match the DataRow column names, because the adapter fills
            // each ? placeholder in order from that column of the added row.
            dataAdapter.InsertCommand.Parameters.Add("Post", OleDbType.Char, 13, "Post");
            dataAdapter.InsertCommand.Parameters.Add("Bestand", OleDbType.Char, 255, "Bestand");
            dataAdapter.InsertCommand.Parameters.Add("Padbestand", OleDbType.VarWChar, 1000, "Padbestand");

            dataSet = new DataSet();
            dataAdapter.Fill(dataSet, "Post");

            dataTable = dataSet.Tables[0];
            dataTable.PrimaryKey = new DataColumn[] {dataTable.Columns["Post"], dataTable.Columns["Bestand"] }; // maak dummy sleutel van Post en Bestand
        }

        private void TabelTekst(ref OleDbDataAdapter dataAdapter, ref DataTable dataTable, ref DataSet dataSet)
        {
            dataAdapter = new OleDbDataAdapter("Select * From Tekst", Catalogus.connection);
            dataAdapter.InsertCommand = Catalogus.connection.CreateCommand();
            dataAdapter.InsertCommand.CommandText = "insert into Tekst (Item, Waarde, Voorwaarde1, Voorwaarde2) values (?, ?, ?, ?)";

            dataAdapter.InsertCommand.Parameters.Add("Item", OleDbType.Char, 255, "Item");
            dataAdapter.InsertCommand.Parameters.Add("Waarde", OleDbType.Char, 255, "Waarde");
            dataAdapter.InsertCommand.Parameters.Add("Voorwaarde1", OleDbType.Char, 255, "Voorwaarde1");
            dataAdapter.InsertCommand.Parameters.Add("Voorwaarde2", OleDbType.VarWChar, 1000, "Voorwaarde2");

            dataSet = new DataSet();
            dataAdapter.Fill(dataSet, "Tekst");

            dataTable = dataSet.Tables[0];
            // The key leaves out Voorwaarde2, so two conditions that share their first 255
            // characters count as the same text.
            dataTable.PrimaryKey = new DataColumn[] { dataTable.Columns["Item"], dataTable.Columns["Waarde"], dataTable.Columns["Voorwaarde1"] }; // maak dummy sleutel van Item, Waarde en Voorwaarde1
        }

        private void TabelVar(ref OleDbDataAdapter dataAdapter, ref DataTable dataTable, ref DataSet dataSet)
        {
            dataAdapter = new OleDbDataAdapter("Select * From Variabelen", Catalogus.connection);
            dataAdapter.InsertCommand = Catalogus.connection.CreateCommand();
            dataAdapter.InsertCommand.CommandText = "insert into Variabelen (Naam) values (?)";

            dataAdapter.InsertCommand.Parameters.Add("Naam", OleDbType.Char, 255, "Naam");

            dataSet = new DataSet();
            dataAdapter.Fill(dataSet, "Variabelen");

            dataTable = dataSet.Tables[0];
            dataTable.PrimaryKey = new DataColumn[] { dataTable.Columns["Naam"] }; // maak dummy sleutel van Naam
        }
    }
}
