using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Xml;
using LorsaLin;

namespace DhObject
{
	/// <summary>
	/// Datahandling object met lijst met mini wizard regels.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhObjectMiniWizard : LorsaLin.DhBasisObjectenLijst
	{
/// <summary>
/// Element name for the XML node; XmlRead checks it against the same name, so renaming it breaks
/// reading of saved XML.
/// </summary>
private const string mKlasseNaam = "DhObject.DhObjectMiniWizard";

		
#region Constructoren

        /// <summary>
        /// Defaultconstructor.
        /// </summary>
        public DhObjectMiniWizard()
			: base()
		{
		}

		/// <summary>
		/// Copyconstructor.
		/// </summary>
        public DhObjectMiniWizard(DhObjectMiniWizard Object)
			: base(Object)
		{
		}
#endregion


#region Properties

		/// <summary>
		/// Het DhDbObject waartoe dit object behoort.
		/// </summary>
		public DhDbObject DbObject
		{
			get
			{
				// Null when the parent is not a DhDbObject or no parent has been set.
				return Ouder as DhDbObject;
			}
		}
		
#endregion


#region Functies

		/// <summary>
		/// Standaard functie voor het maken van een momentopname kopie van een
		/// datahandling object.
		/// </summary>
		/// <returns>Kopie van DhObjectMiniWizard object</returns>
		public override LorsaLin.IDhBasisObject Copy()
		{
			return new DhObjectMiniWizard(this);
		}

		/// <summary>
		/// Schrijft dit object naar een BinaryWriter.
		/// </summary>
		/// <param name="Bestand">BinaryWriter</param>
		public override void Write(System.IO.BinaryWriter Bestand)
		{
			// The version is written before the base list data; Read expects exactly this order.
			int Versienummer = 1;	// Versie 1
			Bestand.Write(Versienummer);

			base.Write(Bestand);
		}
		
		/// <summary>
		/// Leest dit object vanuit een BinaryReader.
		/// </summary>
		/// <param name="Bestand">BinaryReader</param>
		public override void Read(System.IO.BinaryReader Bestand)
		{
			int Versienummer = Bestand.ReadInt32();

			// Only version 1 is accepted. Adding a version needs this bound and the branch below
			// raised together.
			if (Versienummer < 1 || Versienummer > 1)
			{
				throw new LorsaLin.DhException("Illegaal versienummer bij lezen van DhObjectMiniWizard");
			}

			if (Versienummer >= 1)
			{
				base.Read(Bestand);
			}

			// Parent links are not part of the stream, so they are restored after the lines are
			// read.
			ZetOuders();
		}

		/// <summary>
		/// Schrijft dit object naar XML.
		/// </summary>
		/// <param name="ParentNode">XML parent node</param>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Node, 1);
			base.XmlWrite(Node);
		}

		/// <summary>
		/// Leest dit object vanuit XML.
		/// </summary>
		/// <param name="Node">XML node</param>
		public override void XmlRead(XmlNode Node)
		{
			XmlElement XMLver = DhXml.XmlGetElement(Node);
			int Versienummer = DhXml.XmlReadVersion(XMLver, 1, mKlasseNaam);
			if (Versienummer >= 1)
			{
				// The base list was written as the only child of this element, so it is read from
				// the first child node.
				base.XmlRead(XMLver.ChildNodes[0]);
			}

			// XML reading, like binary reading, leaves the lines without parent links until this
			// call.
			ZetOuders();
		}

        /// <summary>
        /// Geeft het DhObjectMiniWizardregel object op de opgegeven positie in de lijst.
        /// </summary>
        [IndexerName("DhObjectMiniWizardRegel")]
        public new DhObjectMiniWizardRegel this[int Index]
        {
            get
            {
                return base[Index] as DhObjectMiniWizardRegel;
            }
            set
            {
                // The parent is set after the store, so a null value throws only after the slot
                // has already been replaced.
                base[Index] = value;
                value.Ouder = this;
            }
        }

        /// <summary>
        /// Geeft het DhObjectMiniWizardregel object op basis van zijn object Id.
        /// </summary>
        [IndexerName("DhObjectMiniWizardRegel")]
        public new DhObjectMiniWizardRegel this[Guid ObjectId]
        {
            get
            {
                int Index = IndexOf(ObjectId);
                if (Index < 0)
                {
                    // An unknown id gives null, while the setter throws for the same case.
                    return default(DhObjectMiniWizardRegel);
                }
                return base[Index] as DhObjectMiniWizardRegel;
            }
            set
            {
                int Index = IndexOf(ObjectId);
                if (Index < 0)
                {
                    throw new LorsaLin.DhException("Object niet gevonden in array");
                }
                base[Index] = value;
                value.Ouder = this;
            }
        }

        /// <summary>
        /// Geeft de eerste DhObjectMiniWizardRegel met de opgegeven variabele naam.
        /// </summary>
        /// <param name="VariabeleNaam">Naam</param>
        [IndexerName("DhObjectMiniWizardRegel")]
        public DhObjectMiniWizardRegel this[string VariabeleNaam]
        {
            get
            {
                // Linear search with an exact, case-sensitive name match; with duplicate names
                // only the first line is found.
                for (int i = 0; i < Count; i++)
                {
					if(this[i].Variabele.Naam.Equals(VariabeleNaam))
					{
						return this[i];
					}
                }
                return null;
            }
        }

        /// <summary>
        /// Geeft de index positie van het eerste DhObjectMiniWizardRegel object met de opgegeven relatieve referentie.
        /// </summary>
        /// <param name="Referentie">Relatieve referentie</param>
        /// <returns>Index in lijst, -1 als object niet in lijst</returns>
        public int IndexOf(DhRelatieveReferentie Referentie)
        {
            for (int i = 0; i < Count; i++)
            {
				// Referentie must not be null, because Equals is called on it.
				if(Referentie.Equals(this[i].RelatieveReferentie))
				{
					return i;
				}
            }
			return -1;
        }


        /// <summary>
        /// Geeft het laatste object in de lijst.
        /// </summary>
        public DhObjectMiniWizardRegel Last
        {
            get
            {
                // An empty list gives index -1 here, which the base indexer has to handle.
                return base[Count-1] as DhObjectMiniWizardRegel;
            }
            set
            {
                base[Count-1] = value;
                value.Ouder = this;
            }
        }

        /// <summary>
        /// Voegt een DhObjectMiniWizardRegel object toe aan het eind de lijst.
        /// </summary>
        /// <param name="Object">DhObjectMiniWizardRegel object</param>
        /// <returns>Index in lijst</returns>
        public int Add(DhObjectMiniWizardRegel Object)
        {
            Object.Ouder = this;
			return base.Add(Object);
        }


        /// <summary>
        /// Voegt de DhObjectMiniWizardRegel objecten uit een andere lijst aan het eind van de lijst toe.
        /// </summary>
        /// <param name="Objecten">Collectie van DhObjectMiniWizardRegel objecten</param>
        public void AddRange(DhObjectMiniWizard Objecten)
        {
            // The parent is set on the source lines before they are added, so those lines now
            // point to this list even while the source still holds them.
            for (int i = 0; i < Objecten.Count; i++)
			{
				Objecten[i].Ouder = this;
			}

			AddRange((LorsaLin.DhBasisObjectenLijst)Objecten);
        }

		/// <summary>
		/// Voegt een aantal DhObjectMiniWizardRegel objecten uit een andere lijst aan het eind van de lijst toe.
		/// </summary>
		/// <param name="Objecten">Collectie van DhObjectMiniWizardRegel objecten</param>
		/// <param name="StartIndex">Te kopieren objecten in toe te voegen lijst start index</param>
		/// <param name="Aantal">Aantal te kopieren objecten</param>
		public void AddRange(DhObjectMiniWizard Objecten, int StartIndex, int Aantal)
		{
			for (int i = 0; i < Aantal; i++)
			{
				// StartIndex plus Aantal must stay within the source list; the parent is set again
				// by Add.
				Objecten[StartIndex+i].Ouder = this;
				Add(Objecten[StartIndex+i]);
			}
		}
		
		/// <summary>
        /// Voegt een DhObjectMiniWizardRegel object toe aan deze lijst.
        /// </summary>
        /// <param name="Index">Index in lijst</param>
        /// <param name="Object">DhObjectMiniWizardRegel object</param>
        public void Insert(int Index, DhObjectMiniWizardRegel Object)
        {
            Object.Ouder = this;
			base.Insert(Index, Object);
        }

		/// <summary>
		/// Voegt een aantal DhObjectMiniWizardRegel objecten uit een andere lijst in deze lijst in op een opgegeven positie.
		/// </summary>
		/// <param name="Index">Invoeg positie</param>
		/// <param name="Objecten">Collectie van DhObjectMiniWizardRegel objecten</param>
		/// <param name="StartIndex">Te kopieren objecten in toe te voegen lijst start index</param>
		/// <param name="Aantal">Aantal te kopieren objecten</param>
        public void InsertRange(int Index, DhObjectMiniWizard Objecten, int StartIndex, int Aantal)
        {
			for (int i = 0; i < Aantal; i++)
			{
				Objecten[StartIndex+i].Ouder = this;
				// Each line goes one slot further on, so the inserted block keeps its source
				// order.
				Insert(Index+i, Objecten[StartIndex+i]);
			}
        }
		
		/// <summary>
		/// Controleer de mini wizard op interne consistentie.
		/// </summary>
		/// <returns>Eventuele foutmeldingen</returns>
		public LorsaLin.DhResultaten Controleer()
		{
			LorsaLin.DhResultaten Resultaten = new LorsaLin.DhResultaten();
			// One evaluator is reused for every expression; its Resultaat and Variabelen reflect
			// only the latest Parse call.
			DhEval.DhEvaluatie Eval = new DhEval.DhEvaluatie();
			LorsaLin.DhBasisVariabelen VarGedef = new LorsaLin.DhBasisVariabelen();
			LorsaLin.DhBasisVariabelen VarGebr = new LorsaLin.DhBasisVariabelen();
			for (int i = 0; i < Count; i++)
			{
				DhObjectMiniWizardRegel Regel = this[i];

				if (Regel.Variabele.Naam == "")
				{
					LorsaLin.DhResultaat Res = new LorsaLin.DhResultaat("Variabele naam is leeg in regel "+(i+1).ToString(), Regel);
					Resultaten.Add(Res);
				}
				
				// A line with an empty name is still counted as defined, so the checks below can
				// look it up.
				VarGedef.Add(Regel.Variabele);
				
				if (Regel.WaardeExpressie != "")
				{
					Eval.Parse(Regel.WaardeExpressie);
					if (!Eval.Resultaat.Resultaat)
					{
						LorsaLin.DhResultaat Res = new LorsaLin.DhResultaat(Eval.Resultaat);
						Res.Melding += " in waarde expressie van regel "+(i+1).ToString();
						Res.Object = Regel;
						Resultaten.Add(Res);
					}
					VarGebr.VoegVariabelenEventueelToe(Eval.Variabelen);
				}

				if (Regel.MinimumExpressie != "")
				{
					Eval.Parse(Regel.MinimumExpressie);

					if (!Eval.Resultaat.Resultaat)
					{
						LorsaLin.DhResultaat Res = new LorsaLin.DhResultaat(Eval.Resultaat);
						// Minimum and maximum errors use the same message text as the value
						// expression and get no Object link to the line.
						Res.Melding += " in waarde expressie van regel "+(i+1).ToString();
						Resultaten.Add(Res);
					}
					VarGebr.VoegVariabelenEventueelToe(Eval.Variabelen);
				}

				if (Regel.MaximumExpressie != "")
				{
					Eval.Parse(Regel.MaximumExpressie);
					if (!Eval.Resultaat.Resultaat)
					{
						LorsaLin.DhResultaat Res = new LorsaLin.DhResultaat(Eval.Resultaat);
						Res.Melding += " in waarde expressie van regel "+(i+1).ToString();
						Resultaten.Add(Res);
					}
					VarGebr.VoegVariabelenEventueelToe(Eval.Variabelen);
				}
			}
			
			// Unknown and unused variables are reported only when no line has an empty name or
			// parse error, so those errors are not hidden by follow-on messages.
			if (Resultaten.Count == 0)
			{
				for(int i=0; i<VarGebr.Count; i++)
				{
					if(VarGedef.IndexOf(VarGebr[i].Naam) < 0)
					{
						LorsaLin.DhResultaat Res = new LorsaLin.DhResultaat("Variabele "+VarGebr[i].Naam+" is onbekend");
						Resultaten.Add(Res);
					}
				}
				for(int i=0; i<VarGedef.Count; i++)
				{
					// A variable that is defined but used in no expression of any line is reported
					// as unused.
					if(VarGebr.IndexOf(VarGedef[i].Naam) < 0)
					{
						LorsaLin.DhResultaat Res = new LorsaLin.DhResultaat("Variabele "+VarGedef[i].Naam+" wordt niet gebruikt");
						Resultaten.Add(Res);
					}
				}
			}
			
			return Resultaten;
		}

		/// <summary>
		/// Hernummer de mini wizard regels.
		/// </summary>
		public void Hernummer()
		{
			for (int i = 0; i < Count; i++)
			{
				// The variable Index follows the list order; call this after inserting, removing
				// or reordering lines.
				this[i].Variabele.Index = i;
			}
		}
		
		/// <summary>
		/// Zet de ouder referenties van de sub objecten in deze lijst.
		/// </summary>
		private void ZetOuders()
		{
            for (int i = 0; i < Count; i++)
            {
                this[i].Ouder = this;
            }
        }

#endregion

	}
}
