using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections.Generic;

using LorsaLin;
using DhEval;
using DhDocument;
using IFenteNia;

/// <summary>Diy recepten.</summary>
namespace FenteNia
{
  /// <summary>Class for recepten.</summary>
  [ClassInterface(ClassInterfaceType.None)]
  public class DhReRecept : DhBasisObject, IDhReRecept, IDhBasisRecept
  {
    private const string mKlasseNaam = "FenteNia.DhReRecept";
    private const int mTekstVersieNummer = 1;

    private string mNaam;
    private string mOmschrijving;
    private DhReOperaties mOperaties;
    private DhReVariabelen mVariabelen;

    /// <summary>Constructor.</summary>
    public DhReRecept()
    {
      mNaam = "";
      mOmschrijving = "";
      mOperaties = new DhReOperaties();
      mVariabelen = new DhReVariabelen();
    }

    /// <summary>Constructor voor aanmaken met directe toekenning van een ObjectId.</summary>
    /// <param name="ObjectId">ObjectId van dit object.</param>
    public DhReRecept(Guid ObjectId) : base(ObjectId)
    {
      mNaam = "";
      mOmschrijving = "";
      mOperaties = new DhReOperaties();
      mVariabelen = new DhReVariabelen();
    }

    /// <summary>Copy constructor.</summary>
    /// <param name="Object">Te kopiëren object.</param>
    public DhReRecept(DhReRecept Object) : base(Object)
    {
      mNaam = String.Copy(Object.mNaam);
      mOmschrijving = String.Copy(Object.mOmschrijving);
      mOperaties = new DhReOperaties(Object.mOperaties);
      mVariabelen = new DhReVariabelen(Object.Variabelen);
    }

    /// <summary>Naam van het recept.</summary>
    public string Naam
    {
      get { return mNaam; }
      set { mNaam = value; }
    }

    /// <summary>Omschrijving van het recept.</summary>
    public string Omschrijving
    {
      get { return mOmschrijving; }
      set { mOmschrijving = value; }
    }

    /// <summary>Variabelen van het recept.</summary>
    public DhReVariabelen Variabelen
    {
      get { return mVariabelen; }
    }

    /// <summary>Operaties van het recept.</summary>
    public DhReOperaties Operaties
    {
      get { return mOperaties; }
      set { mOperaties = value; }
    }

    /// <summary>Geeft aan of het object hetzelfde is als het object Obj uitvoerig.</summary>
    /// <param name="obj">Te vergelijken object.</param>
    /// <returns>Geeft aan of de objecten gelijk zijn.</returns>
    public override bool Equals(IDhBasisObject obj)
    {
      // Full comparison includes base data, variables and operations; ReceptEquals below skips the
      // base part.
      if (obj is DhReRecept)
      {
        if (!base.Equals(obj)) return false;
        DhReRecept TeVergelijken = obj as DhReRecept;
        if (TeVergelijken.Naam != mNaam) return false;
        if (TeVergelijken.Omschrijving != mOmschrijving) return false;
        if (!TeVergelijken.mVariabelen.Equals(mVariabelen)) return false;
        if (!TeVergelijken.Operaties.Equals(mOperaties)) return false;
        return true;
      }
      return base.Equals(obj);
    }

    /// <summary>Maakt een kopie van het object.</summary>
    /// <returns>Geeft het gekopieerde object terug.</returns>
    public override IDhBasisObject Copy()
    {
      return new DhReRecept(this);
    }

    /// <summary>Vergelijkt het object met een ander waarbij het inhoudsafhankelijke deel wordt vergeleken.</summary>
    /// <param name="Obj">Te vergelijken object.</param>
    /// <returns>Geeft aan of het object gelijk is op het inhoudsafhankelijke deel.</returns>
    public override bool ContextEquals(IDhBasisObject Obj)
    {
      // Only name and description are compared; variables and operations are ignored.
      if (Obj is DhReRecept)
      {
        DhReRecept TeVergelijken = Obj as DhReRecept;
        if (TeVergelijken.mNaam != mNaam) return false;
        if (TeVergelijken.mOmschrijving != mOmschrijving) return false;
        return true;
      }
      // The message names ContextCopy although this is ContextEquals.
      throw new DhException("Illegale aanroep van DhReRecept.ContextCopy");
    }

    /// <summary>Maakt een kopie van het object wat betreft het inhoudsafhankelijke deel.</summary>
    /// <returns>Geeft de gekopieerde interface terug.</returns>
    public override IDhBasisObject ContextCopy()
    {
      // The copy keeps the ObjectId but gets empty operations and variables.
      DhReRecept Temp = new DhReRecept(ObjectId);
      Temp.mNaam = mNaam;
      Temp.mOmschrijving = mOmschrijving;
      return Temp;
    }

    /// <summary>Vervangt het object met een ander waarbij het inhoudsafhankelijke deel wordt gekopieerd.</summary>
    /// <param name="Obj">Het te kopiëren object.</param>
    public override void ContextReplace(IDhBasisObject Obj)
    {
      if (Obj is DhReRecept)
      {
        DhReRecept Temp = Obj as DhReRecept;
        mNaam = Temp.mNaam;
        mOmschrijving = Temp.mOmschrijving;
      }
      else throw new DhException("Illegale aanroep van DhReRecept.ContextReplace");
    }

    /// <summary>Schrijft het object naar een Bestand.</summary>
    /// <param name="Bestand">Bestand om naar te schrijven.</param>
    public override void Write(BinaryWriter Bestand)
    {
      // Field order must match Read: name, description, operations, variables, then base data.
      int Versie = 2;  // laatste versienummer
      Bestand.Write(Versie);
      Bestand.Write(mNaam);
      Bestand.Write(mOmschrijving);
      mOperaties.Write(Bestand);
      mVariabelen.Write(Bestand);
      base.Write(Bestand);
    }

    /// <summary>Leest het object uit een bestand.</summary>
    /// <param name="Bestand">Bestand waaruit moet worden gelezen.</param>
    public override void Read(BinaryReader Bestand)
    {
      int Versie = Bestand.ReadInt32();
      // Version 1 files have no base data after the variables; an operation record is read there
      // and discarded so the stream position matches the old layout.
      if (Versie < 1 || Versie > 2) throw new DhException("Illegaal versienummer bij lezen van DhReRecept");
      if (Versie >= 1)
      {
        mNaam = Bestand.ReadString();
        mOmschrijving = Bestand.ReadString();
        mOperaties.Read(Bestand);
        mVariabelen.Read(Bestand);
      }
      if (Versie >= 2) base.Read(Bestand);
      else
      {
        DhReOperatie Leeg = new DhReOperatie();
        Leeg.Read(Bestand);
      }
    }

    /// <summary>Schrijft het object naar een XmlNode.</summary>
    /// <param name="ParentNode">Node om naar te schrijven.</param>
    public override void XmlWrite(System.Xml.XmlNode ParentNode)
    {
      System.Xml.XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
      DhXml.XmlWriteVersion(Node, 1);
      base.XmlWrite(Node);
      DhXml.XmlWriteAttribute(Node, "Naam", mNaam);
      DhXml.XmlWriteAttribute(Node, "Omschrijving", mOmschrijving);
      System.Xml.XmlElement Element;
      Element = DhXml.XmlCreateElement(Node, "Operaties");
      mOperaties.XmlWrite(Element);
      Element = DhXml.XmlCreateElement(Node, "Variabelen");
      mVariabelen.XmlWrite(Element);
    }

    /// <summary>Maakt een object uit een XmlNode.</summary>
    /// <param name="Node">Node waaruit moet worden gemaakt.</param>
    public override void XmlRead(System.Xml.XmlNode Node)
    {
      System.Xml.XmlElement Element = DhXml.XmlGetElement(Node);
      int Versienummer = DhXml.XmlReadVersion(Element, 1, mKlasseNaam);
      if (Versienummer >= 1)
      {
        // Child order is fixed: base at 0, Operaties at 1, Variabelen at 2, matching XmlWrite.
        base.XmlRead(Element.ChildNodes[0]);
        mNaam = DhXml.XmlReadString(Element, "Naam", mKlasseNaam);
        mOmschrijving = DhXml.XmlReadString(Element, "Omschrijving", mKlasseNaam);
        System.Xml.XmlElement OperatiesElement = DhXml.XmlGetElement(Element, 1, "Operaties", mKlasseNaam);
        mOperaties.XmlRead(OperatiesElement.ChildNodes[0]);
        System.Xml.XmlElement VariabelenElement = DhXml.XmlGetElement(Element, 2, "Variabelen", mKlasseNaam);
        mVariabelen.XmlRead(VariabelenElement.ChildNodes[0]);
      }
    }

    /// <summary>Exporteert het object naar de console.</summary>
    public override void Dump()
    {
      Console.Write("Object: "); Console.WriteLine("DhReRecept");
      Console.Write("Naam: "); Console.WriteLine(mNaam);
      Console.Write("Omschrijving: "); Console.WriteLine(mOmschrijving);
      Console.Write("Operaties: "); mOperaties.Dump();
      Console.Write("Variabelen: "); mVariabelen.Dump();
      base.Dump();
    }

    /// <summary>Schrijft het recept als tekst naar een schrijver.</summary>
    /// <param name="Schrijver">TextWriter waarnaar het recept moet worden geschreven.</param>
    public void Write(TextWriter Schrijver)
    {
      Schrijver.Write("Recepten tekstversie ");
      Schrijver.WriteLine(mTekstVersieNummer);
      Schrijver.WriteLine(mNaam);
      Schrijver.WriteLine(mOmschrijving);
      mVariabelen.Write(Schrijver, 0);
      mOperaties.Write(Schrijver, 0);
    }

    /// <summary>Schrijft het recept als tekst naar het gegeven bestandspad.</summary>
    /// <param name="VolledigPad">Volledig pad naar het te schrijven bestand.</param>
    public void WriteText(string VolledigPad)
    {
      TextWriter Bestand = new StreamWriter(new FileStream(VolledigPad, FileMode.Create));
      Write(Bestand);
      Bestand.Close();
    }

    /// <summary>Leest het recept uit een ander bestandsformaat.</summary>
    /// <param name="VolledigPad">Volledig pad naar het te lezen bestand.</param>
    /// <returns>Geeft aan of het lezen is gelukt.</returns>
    public DhResultaat ReadText(string VolledigPad)
    {
      DhResultaat Resultaat = new DhResultaat();
      StreamReader Tekst = new StreamReader(new FileStream(VolledigPad, FileMode.Open));
      int Regelnr = 0;
      // A file with no lines fails before any field is changed; later failures can leave mNaam,
      // mOmschrijving and the variables already overwritten.
      if (Tekst.EndOfStream)
      {
        Tekst.Close();
        Resultaat.Resultaat = false;
        Resultaat.Melding = "Het bestand is leeg, er is geen versienummer";
        return Resultaat;
      }
      string Regel = Tekst.ReadLine();
      Regelnr++;
      if (Regel.Length < 21 || !Regel.StartsWith("Recepten tekstversie "))
      {
        Tekst.Close();
        Resultaat.Resultaat = false;
        Resultaat.Melding = "Recept moet beginnen met versieregel";
        return Resultaat;
      }
      // The prefix "Recepten tekstversie " is 21 characters, so the remainder is the version
      // number; a line of exactly 21 characters leaves an empty string for the check below.
      Regel = Regel.Substring(21);
      Resultaat = DhWaarde.Check(eItemWaardeType.DhInt, Regel);
      if (!Resultaat.Resultaat)
      {
        Tekst.Close();
        Resultaat.Melding +=  " bij versienummer";
        return Resultaat;
      }
      int Versie = (int)DhWaarde.WaardeFromString(eItemWaardeType.DhInt, Regel);
      // Only versions up to the current text version are accepted; older or negative numbers pass
      // this check and are handed on to the section readers.
      if (Versie > mTekstVersieNummer)
      {
        Tekst.Close();
        Resultaat.Resultaat = false;
        Resultaat.Melding = "Illegaal versienummer " + Versie.ToString();
        return Resultaat;
      }
      if (Tekst.EndOfStream)
      {
        Tekst.Close();
        Resultaat.Resultaat = false;
        Resultaat.Melding = "Naam van recept ontbreekt op de tweede regel";
        return Resultaat;
      }
      Regel = Tekst.ReadLine();
      Regelnr++;
      mNaam = Regel;

      // Omschrijving
      Boolean EindeOmschrijving = false;
      System.Text.StringBuilder Omschrijving = new System.Text.StringBuilder();
      Boolean Start = true;
      // All lines up to the variable-section start marker form the description, joined with line
      // breaks; the marker line itself is consumed and not stored.
      while (!Tekst.EndOfStream && !EindeOmschrijving)
      {
        Regel = Tekst.ReadLine();
        Regelnr++;
        EindeOmschrijving = DhReVariabelen.IsTekstVariabelenStart(Versie, Regel);
        if (!EindeOmschrijving)
        {
          if (Start) Start = false;
          else Omschrijving.AppendLine();
          Omschrijving.Append(Regel);
        }
      }
      // Reaching the end of the file without the marker is an error, even if description lines
      // were read.
      if (!EindeOmschrijving)
      {
        Tekst.Close();
        Resultaat.Resultaat = false;
        Resultaat.Melding = "Begin van variabelen-sectie ontbreekt in het recept";
        return Resultaat;
      }
      mOmschrijving = Omschrijving.ToString();


      // Variabelen
      mVariabelen.Clear();
      Boolean EindeVariabelen = false;
      while (!Tekst.EndOfStream && !EindeVariabelen)
      {
        Regel = Tekst.ReadLine();
        Regelnr++;
        EindeVariabelen = DhReVariabelen.IsTekstVariabelenEinde(Versie, Regel);
        if (!EindeVariabelen)
        {
          DhReVariabele Var = new DhReVariabele();
          Resultaat = Var.Read(Versie, Regel, Regelnr);
          if (!Resultaat.Resultaat)
          {
            Tekst.Close();
            return Resultaat;
          }
          mVariabelen.Add(Var);
        }
      }
      if (!EindeVariabelen)
      {
        Tekst.Close();
        Resultaat.Resultaat = false;
        Resultaat.Melding = "Einde van variabelen-sectie ontbreekt in het recept";
        return Resultaat;
      }

      // Operaties
      mOperaties.Clear();
      // Parsing keeps a stack of open operations in Nior, starting with a root whose child list is
      // mOperaties itself, so top-level lines land directly in the recipe. Nivo starts at -1 so
      // the first line at level 0 counts as indenting under the root.
      int Nivo = -1;
      DhReOperatieAls Root = new DhReOperatieAls();
      Root.Operaties = mOperaties;
      DhReOperaties Nior = new DhReOperaties();
      Nior.Add(Root);
      bool BenMetMultiRegelBezig = false;
      while (!Tekst.EndOfStream)
      {
        Regel = Tekst.ReadLine();
        Regelnr++;
        DhReTekstOperatieLezer OpLezer = new DhReTekstOperatieLezer(Versie, Regel, Regelnr);
        OpLezer.NivoIn = Nivo;
        OpLezer.OperatieIn = Nior.Last;
        OpLezer.BenMetMultiRegelBezig = BenMetMultiRegelBezig;
        OpLezer.Interpreteer();
        if (!OpLezer.Resultaat.Resultaat)
        {
          Tekst.Close();
          return OpLezer.Resultaat;
        }

        // Deeper indentation than the previous line: either the continuation of a multi-line
        // operation, which may not belong to a structural operation, or a child of the last
        // operation, which must have a child list.
        if (OpLezer.NivoIn < OpLezer.NivoUit)
        {
          if (OpLezer.BenMetMultiRegelBezig)
          {
            if (OpLezer.OperatieIn.Operaties != null)
            {
              Tekst.Close();
              Resultaat.Resultaat = false;
              Resultaat.Melding = "Structurele operatie kan niet inspringen in regel " + Regelnr.ToString();
              return Resultaat;
            }
          }
          else
          {
            if (OpLezer.OperatieIn.Operaties == null)
            {
              Tekst.Close();
              Resultaat.Resultaat = false;
              Resultaat.Melding = "Operatie kan niet inspringen zonder een structurele operatie in regel " + Regelnr.ToString();
              return Resultaat;
            }
            // The new operation goes into the children of the current top and becomes the new top,
            // so later deeper lines nest under it.
            Nior.Last.Operaties.Add(OpLezer.OperatieUit);
            Nior.Add(OpLezer.OperatieUit);
          }
        }
        else if (OpLezer.NivoIn == OpLezer.NivoUit)
        {
          // Same level: a continuation line is allowed only for non-structural operations or a
          // memo; otherwise the previous sibling is popped and the new operation replaces it on
          // the stack.
          if (OpLezer.BenMetMultiRegelBezig)
          {
            if (OpLezer.OperatieIn.Operaties != null && !(OpLezer.OperatieIn is DhReOperatieMemo))
            {
              Tekst.Close();
              Resultaat.Resultaat = false;
              Resultaat.Melding = "Structurele operatie kan niet op meerdere regels staan in regel " + Regelnr.ToString();
              return Resultaat;
            }
          }
          else
          {
            Nior.RemoveLast();
            Nior.Last.Operaties.Add(OpLezer.OperatieUit);
            Nior.Add(OpLezer.OperatieUit);
          }
        }
        else
        {
          if (OpLezer.BenMetMultiRegelBezig)
          {
            Tekst.Close();
            Resultaat.Resultaat = false;
            Resultaat.Melding = "Operatie over meerdere regels kan niet terugspringen in regel " + Regelnr.ToString();
            return Resultaat;
          }

          // Shallower indentation: pop one stack entry per level stepped back, e.g. from level 3
          // to level 1 pops two, then pop the sibling at the target level unless the previous line
          // was still a multi-line continuation.
          Nivo = OpLezer.NivoIn;
          while (Nivo > OpLezer.NivoUit)
          {
            Nior.RemoveLast();
            Nivo--;
          }

          if (!BenMetMultiRegelBezig) Nior.RemoveLast();
          Nior.Last.Operaties.Add(OpLezer.OperatieUit);
          Nior.Add(OpLezer.OperatieUit);
        }
        // The level and multi-line state of this line become the input for the next line.
        Nivo = OpLezer.NivoUit;
        BenMetMultiRegelBezig = OpLezer.BenMetMultiRegelBezig;
      }
      Tekst.Close();
      // An empty operation section is accepted; Resultaat then still holds the last successful
      // check from the variable section or version line.
      return Resultaat;
    }

    /// <summary>Vergelijkt het recept met een ander recept en geeft aan of ze inhoudelijk gelijk zijn.</summary>
    /// <param name="Andere">Andere recept waarmee vergeleken wordt.</param>
    /// <returns>Geeft aan of de recepten inhoudelijk hetzelfde zijn.</returns>
    public bool ReceptEquals(DhReRecept Andere)
    {
      if (Andere.Naam != mNaam) return false;
      if (Andere.Omschrijving != mOmschrijving) return false;
      if (!Andere.mVariabelen.ReceptEquals(mVariabelen)) return false;
      if (!Andere.Operaties.ReceptEquals(mOperaties)) return false;
      return true;
    }

    /// <summary>Voer het recept uit, optioneel met gegeven variabelen.</summary>
    /// <param name="IRuntimeData">Uit te voeren Runtimedata.</param>
    /// <returns>Geeft aan of het uitvoeren is gelukt.</returns>
    public bool VoerUit(IDhBasisRuntimeRecept IRuntimeData)
    {
      // Without a parent document the stack trace shows "???" as file name.
      FenteNiaDocument Doc = (Ouder as FenteNiaDocument);
      string BestandNaam = "???";
      if (Doc != null) BestandNaam = Doc.BestandsNaam;
      DhStackTrace.Push(DhStackTrace.LogFilter.Bestanden, "recept", DhBestandsSysteem.GeefVolledigPad(BestandNaam), null);
      DhReRuntimeRecept RuntimeData = IRuntimeData as DhReRuntimeRecept;
      // Runtime values are reset before every run, so earlier runs leave nothing behind.
      RuntimeData.Variabelen.InitialiseerWaarden();
      bool Resultaat = mOperaties.VoerUit(RuntimeData);

      // Kijk of het om het FoutMelding-recept gaat, zo ja dan de foutmeldingstekst doorgeven.
      if (BestandNaam.EndsWith("FoutMelding.dhr"))
      {
        DhResultaat Resultaat1 = new DhResultaat();
        DhReVariabele Var = RuntimeData.Variabelen["FoutMeldingTekst"];
        string FoutMeldingTekst = "Variabele FoutMeldingTekst is onbekend";
        if (Var != null && Var.Waarde is string) FoutMeldingTekst = (string)Var.Waarde;
        Resultaat1.Melding = " " + FoutMeldingTekst;
        DhStackTrace.Pop(Resultaat1, null);
        return Resultaat;
      }
      DhStackTrace.Pop(RuntimeData.Resultaat, null);
      return Resultaat;
    }

    /// <summary>Controleert of het recept correct is en geeft eventueel fouten aan.</summary>
    /// <param name="Resultaten">Resultaten die van het receptbestand geschreven kunnen worden.</param>
    public void Controleer(DhResultaten Resultaten)
    {
      // Usage tracking must start before the operations are checked and be reported after, or
      // unused variables are misreported.
      Variabelen.StartGebruikOnderzoek();
      mOperaties.Controleer(Resultaten, Variabelen);
      Variabelen.RapporteerGebruikOnderzoek(Resultaten);
    }

    /// <summary>Methode om te bepalen welke bestanden er in gebruik zijn gesteld bij aanroepen als KHP bij operaties.</summary>
    /// <param name="Bestanden">lijst van strings met bestanden.</param>
    /// <param name="FilterDubbele">Geeft aan of dubbele bestanden uitgefilterd moeten worden.</param>
    public void GeefGebruikteBestanden(List<String> Bestanden, bool FilterDubbele)
    {
      if (Operaties != null) Operaties.GeefGebruikteBestanden(Bestanden, Variabelen, FilterDubbele);
    }

    # region Debug

    /// <summary>Start het debuggen van het recept.</summary>
    /// <param name="DebugInfo">Context om gegevens mee te geven.</param>
    /// <returns>Geeft het resultaat van het debuggen van de operaties terug.</returns>
    public bool Ontkever(DhReDebug DebugInfo)
    {
      DebugInfo.InitialiseerZoeken();
      return mOperaties.Ontkever(DebugInfo);
    }

    /// <summary>Methode om een operatie te zoeken.</summary>
    /// <param name="ObjectId">ObjectId waarop gezocht moet worden.</param>
    /// <returns>Geeft de gezochte operatie terug.</returns>
    public DhReOperatie ZoekOperatie(Guid ObjectId)
    {
      return Operaties.ZoekOperatie(ObjectId);
    }

    /// <summary>Methode om een operatie te vervangen.</summary>
    /// <param name="BronOperatie">Te vervangen operatie.</param>
    /// <param name="DoelOperatie">In te vullen operatie.</param>
    /// <returns>Geeft aan of het gelukt is te vervangen (foutief bijvoorbeeld als BronOperatie niet bestaat).</returns>
    public bool VervangOperatie(DhReOperatie BronOperatie, DhReOperatie DoelOperatie)
    {
      return mOperaties.VervangOperatie(BronOperatie, DoelOperatie);
    }

    /// <summary>Methode om een operatie toe te voegen.</summary>
    /// <param name="ToeTeVoegen">Operatie die moet worden toegevoegd.</param>
    /// <param name="Waar">Positie waar de operatie invasoert ten opzichte van de operatie waarmee de index bepaald is.</param>
    /// <param name="OperatieTov">Operatie waarop invoegpositie is bepaald.</param>
    public void VoegOperatieToe(DhReOperatie ToeTeVoegen, InvoegMode Waar, DhReOperatie OperatieTov)
    {
      mOperaties.VoegOperatieToe(ToeTeVoegen, Waar, OperatieTov);
    }

    /// <summary>Methode om een operatie te verwijderen.</summary>
    /// <param name="TeVerwijderen">Operatie die moet worden verwijderd.</param>
    public void VerwijderOperatie(DhReOperatie TeVerwijderen)
    {
      mOperaties.VerwijderOperatie(TeVerwijderen);
    }

    /// <summary>Methode om de positie van een Operatie te zoeken.</summary>
    /// <param name="Operatie">Operatie die moet gezocht worden.</param>
    /// <param name="Waar">Waar ten opzichte van de gevonden operatie.</param>
    /// <returns>Geef de gevonden operatie.</returns>
    public DhReOperatie GeefOperatiePositie(DhReOperatie Operatie, ref InvoegMode Waar)
    {
      DhReOperatie OperatieTov = null;
      mOperaties.GeefOperatiePositie(Operatie, ref Waar, ref OperatieTov, null);
      return OperatieTov;
    }

    /// <summary>Methode om aan te geven welke recepten er worden gebruikt in dit recept.</summary>
    /// <param name="Recepten">Recepten waaraan de unieke recepten worden toegevoegd.</param>
    public void GeefGebruikteRecepten(DhReRecepten Recepten)
    {
      // A recipe already in the list is skipped, which also stops endless recursion when recipes
      // call each other.
      if (Recepten.IndexOf(this) < 0)
      {
        Recepten.Add(this);
        mOperaties.GeefGebruikteRecepten(Recepten);
      }
    }
    #endregion

    # region IDhBasisRecept implementaties
    /// <summary>Geef index van een variabele met de opgegeven naam.
    /// Retourneert -1 als niets gevonden is.</summary>
    /// <param name="Naam">Naam van te zoeken variabele.</param>
    /// <returns>Geeft index van gevonden variabele.</returns>
    public int IndexOfVariabele(string Naam)
    {
      return Variabelen.IndexOf(Naam);
    }

    /// <summary>Geef het aantal aanwezige variabelen.</summary>
    /// <returns>Geeft het aantal variabelen.</returns>
    public int GeefAantalVariabelen()
    {
      return Variabelen.Count;
    }
    
    /// <summary>Geeft de variabele met de opgegeven index.</summary>
    /// <param name="Index">Index van variabele.</param>
    /// <returns>Geeft gevonden variabele.</returns>
    public IDhBasisReceptVariabele GeefVariabele(int Index)
    {
      return Variabelen[Index];
    }

    /// <summary>Maakt runtimedata aan die passend is bij dit recept.</summary>
    /// <returns>Geeft runtimedata terug.</returns>
    public IDhBasisRuntimeRecept MaakRuntimeData()
    {
      return new DhReRuntimeRecept(this);
    }

    /// <summary>Leest uit runtimedata terug naar het recept.</summary>
    /// <param name="IRuntimeData">Runtimedata waaruit moet worden gelezen.</param>
    public void LeesRuntimeData(IDhBasisRuntimeRecept IRuntimeData)
    {
      DhReRuntimeRecept RuntimeData = IRuntimeData as DhReRuntimeRecept;
      // Runtime data must still have the same count and names in the same order; values are copied
      // by position.
      if (RuntimeData.Variabelen.Count != Variabelen.Count) throw new DhException("Variabelen van recept en runtimedata komen niet meer met elkaar overeen");
      
      for (int Index=0; Index < RuntimeData.Variabelen.Count; Index++) 
      {
        if (RuntimeData.Variabelen[Index].Naam != Variabelen[Index].Naam) throw new DhException("Variabelen van recept en runtimedata komen niet meer met elkaar overeen");

        Variabelen[Index].Waarde = RuntimeData.Variabelen[Index].Waarde;
      }
    }

    /// <summary>Schrijft terug vanuit runtimedata naar het recept.</summary>
    /// <param name="IRuntimeData">Runtimedata waarin geschreven moet worden.</param>
    public void SchrijfRuntimeData(IDhBasisRuntimeRecept IRuntimeData)
    {
      DhReRuntimeRecept RuntimeData = IRuntimeData as DhReRuntimeRecept;
      RuntimeData.OverschrijfVariabelen(Variabelen);
    }

    /// <summary>Scheppen van een xml-aanvraagbestand, zodat de renderopdracht per opdracht uitgevoerd kan worden in OCG.</summary>
    /// <param name="XmlNaam">Te gebruiken XML-bestandsnaam.</param>
    /// <param name="ReceptNaam">Te gebruiken receptbestandsnaam (relatief pad ten opzichte van app-data/spoor/recepten)</param>
    public void MaakOCGXmlBestand(string XmlNaam, string ReceptNaam)
    {
      string Doc = @"<?xml version='1.0' encoding='UTF-8'?>
					<request>
					  <forecolour>#000000</forecolour>
					  <backcolour>#FFFFFF</backcolour>
					  <renderBreedte>250</renderBreedte>
					  <renderHoogte>250</renderHoogte>
					  <modelVoorkeur>verzamelblad</modelVoorkeur>
					  <model3D>0</model3D>
					  <model2D5>0</model2D5>
					  <modellen2D>1</modellen2D>
					  <outputDhg>1</outputDhg>
					  <outputAlfaDwg>1</outputAlfaDwg>
					  <outputAcadDwg>1</outputAcadDwg>
					  <outputAcadDxf>1</outputAcadDxf>
					  <outputNaam>$outputNaam$</outputNaam>
					  <client>$client$</client>
					</request>";

      System.Xml.XmlDocument Doc1 = new System.Xml.XmlDocument();
      Doc1.LoadXml(Doc);

      // The first child is the XML declaration, so the request element is its next sibling.
      System.Xml.XmlNode Request = Doc1.FirstChild.NextSibling;

      // Toevoegen omschrijving van het recept.
      if (Omschrijving != "")
      {
        System.Xml.XmlNode Comment = Doc1.CreateComment(" " + Omschrijving + " ");
        Doc1.InsertBefore(Comment, Request);
      }

      // lengte te verwijderen deel
      int Lengte = (DhBestandsSysteem.GeefRelatiefPad(DhConfiguratie.GeefPad(DhConfiguratie.NivoType.DigiHuis, DhConfiguratie.PadType.Recepten))).Length + 1;
      ReceptNaam = ReceptNaam.Substring(Lengte, ReceptNaam.Length - Lengte);

      // Verwijderen extensie nodig
      ReceptNaam = ReceptNaam.Substring(0, ReceptNaam.LastIndexOf('.'));

      // Receptverwijzing in xml-bestand zetten.
      System.Xml.XmlNode Param = Doc1.CreateElement("entry");
      Param.InnerText = ReceptNaam;
      System.Xml.XmlAttribute Type = Doc1.CreateAttribute("type");
      Type.InnerText = "recept";
      Param.Attributes.Append(Type);
      Request.AppendChild(Param);
                  
      // Toevoegen invariabelen aan recept
      System.Xml.XmlNode Invars = Doc1.CreateElement("inVars");
      for (int i = 0; i < Variabelen.Count; i++)
      {
        if (Variabelen[i].IsInvoer)
        {
          System.Xml.XmlNode Invar = Doc1.CreateElement("inVar");
          System.Xml.XmlNode NaamInvar = Doc1.CreateElement("varNaam");
          NaamInvar.InnerText = Variabelen[i].Naam;
          Invar.AppendChild(NaamInvar);
          if (Variabelen[i].Omschrijving != "")
          {
            System.Xml.XmlNode Comment = Doc1.CreateComment(" " + Variabelen[i].Omschrijving + " ");
            Invar.AppendChild(Comment);
          }
          Invars.AppendChild(Invar);
          var WaardeElem = Doc1.CreateElement("varWaarde");
          // The value is a placeholder "$name$" in a CDATA section, to be filled in by whoever
          // uses the request.
          System.Xml.XmlNode Waarde = Doc1.CreateCDataSection("$" + Variabelen[i].Naam + "$");
          WaardeElem.AppendChild(Waarde);
          Invar.AppendChild(WaardeElem);
          Invars.AppendChild(Invar);
        }

        // Uitvoervariabele, als het een uitvoerbestand is toevoegen aan SPOOR
        if (Variabelen[i].IsUitvoer && Variabelen[i].WaardeType == eItemWaardeType.DhString)
        {
          System.Xml.XmlNode Exit = Doc1.CreateElement("exit");
          Exit.InnerText = Variabelen[i].Naam;
          Request.AppendChild(Exit);
        }
      }
      // The inVars element is appended after the entry and exit elements.
      Request.AppendChild(Invars);

      // Xml-bestand opslaan
      Doc1.Save(XmlNaam);
    }

    /// <summary>Methode om Zoeken/Vervangen uit te voeren.</summary>
    /// <param name="ZoekenVervangenInfo">Zoeken/Vervangen interface.</param>
    /// <param name="Resultaten">Resultaten die van het receptbestand geschreven kunnen worden.</param>
    public void ZoekenVervangen(DhReZoekenVervangen ZoekenVervangenInfo, DhResultaten Resultaten)
    {
      Operaties.ZoekenVervangen(ZoekenVervangenInfo, Resultaten);
    }
    #endregion
  }
}
