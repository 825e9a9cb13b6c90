namespace FenteNia
{
  using System;
  using System.Collections.Generic;
  using System.IO;

  using LorsaLin;
  using DhEval;


  /// <summary>
  /// Object dat de expressies bevat. En de resultaten ervan. 
  /// Deze object wordt gebruikt als een eigenschap waarde in de receptteksten en wanneer hun resultaat gecached moet worden.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhReEval : DhBasisObject
  {
    /// <summary>
    /// Evaluatie component dat verantwoordelijk is voor het uitvoeren van de expressies.
    /// </summary>
    private DhEvaluatie mEvaluatie;

    /// <summary>
    /// Te evalueren expressie in tekst formaat.
    /// </summary>
    private string mExpressie;

    /// <summary>
    /// De variabelen die toegepast mogen worden in de expressie.
    /// </summary>
    private DhReVariabelen mVariabelen;

    /// <summary>
    /// Resultaat van de evaluatie.
    /// </summary>
    private DhResultaat mResultaat;

    /// <summary>
    /// Mogelijke uitkomst van de evaluatie.
    /// </summary>
    private object mUitkomst;


    /// <summary>
    /// Constructor.
    /// </summary>
    public DhReEval()
    {
      // Only the default constructor creates an evaluator; the copy constructor shares the one
      // from its source.
      mEvaluatie = new DhEvaluatie();

      mExpressie = "";
      mVariabelen = null;
      mResultaat = null;
      mUitkomst = null;
    } // DhReEval


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="Object"> Te kopieren object. </param>
    public DhReEval(DhReEval Object) :
      base(Object)
    {
      mExpressie = string.Copy(Object.mExpressie);
      // The evaluator and the variables are shared with the source, so parsing in one copy affects
      // the parse state of the other.
      mEvaluatie = Object.mEvaluatie;
      mVariabelen = Object.mVariabelen;

      // A copy begins without a result or outcome and has to be evaluated again.
      mResultaat = null;
      mUitkomst = null;
    } // DhReEval


    /// <summary>
    /// De tekst expressie zelf.
    /// </summary>
    public string Expressie
    {
      get { return (mExpressie); }
      set { mExpressie = value; }
    } // Expressie


    /// <summary>
    /// De variabelen die toegepast mogen worden in de expressie.
    /// </summary>
    public DhReVariabelen Variabelen
    {
      set { mVariabelen = value; }
      get { return (mVariabelen); }
    } // Variabelen


    /// <summary>
    /// Het resultaat van de evaluatie.
    /// </summary>
    public DhResultaat Resultaat
    {
      get { return (mResultaat); }
      set { mResultaat = value; }
    } // Resultaat


    /// <summary>
    /// Het resultaat van te evalueren expressie.
    /// </summary>
    public object Uitkomst
    {
      get { return (mUitkomst); }
      set { mUitkomst = value; }
    } // Uitkomst


    /// <summary>
    /// Checkt of twee DhReEval objecten gelijk zijn.
    /// Hierbij wordt er alleen gekeken naar de 'waarde' eigenschapen zoals Expressie.
    /// </summary>
    /// <param name = "obj"> Het DhReEval object waarmee vergeleken wordt. </param>
    /// <returns> True als de DhReEval objecten gelijk zijn. </returns>
    public override bool Equals(IDhBasisObject obj)
    {
      // Two DhReEval objects count as equal when their expression text matches exactly
      // (case-sensitive), whatever their results.
      if (obj is DhReEval)
        return (((obj as DhReEval).Expressie) == mExpressie);

      return (base.Equals(obj));
    } // Equals


    /// <summary>
    /// Maakt een kopie van het DhReEval object.
    /// </summary>
    /// <returns> Een kopie van het DhReEval object. </returns>
    public override IDhBasisObject Copy()
    {
      return (new DhReEval(this));
    } // Copy


    /// <summary>
    /// Schrijven van het opbject naar een binair bestand.
    /// </summary>
    /// <param name="Bestand"> update bestand waarnaar geschreven wordt. </param>
    /// <exception cref="DhBasis.DhException">
    /// Altijd, eval voorlopig geen binaire objecten.
    /// </exception>
    public override void Write(BinaryWriter Bestand)
    {
      throw new DhException("Kan voorlopig niet worden weggeschreven");
    } // Write


    /// <summary>
    /// De gegevens van het object lezen uit een binair bestand.
    /// </summary>
    /// <param name="Bestand"> bestand uit het gelezen moet worden. </param>
    /// <exception cref="DhBasis.DhException">
    /// Altijd, eval voorlopig geen binaire objecten.
    /// </exception>
    public override void Read(BinaryReader Bestand)
    {
      throw new DhException("Kan voorlopig niet worden gelezen");
    } // Read


    /// <summary>
    /// Dump van het object naar de standard output.
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhReEval");

      Console.Write("Expressie: ");
      Console.WriteLine(mExpressie);

      Console.Write("Resultaat: ");
      if (mResultaat == null)
        Console.WriteLine("Geen");
      else
        mResultaat.Dump();

      Console.Write("Uitkomst: ");
      if (mUitkomst == null)
        Console.WriteLine("Geen");
      else
        Console.WriteLine(mUitkomst.ToString());

      base.Dump();
    } // Dump


    /// <summary>
    /// Decteert de variabelen, parsed de tekst.
    /// Voert de expressie uit en geeft het resultaat terug.
    /// </summary>
    /// <returns> true als evaluatie succesvol was. </returns>
    public bool VoerUit()
    {
      // Parse de teskst expressie om de overeenkomende variabelen te bepalen.
      mEvaluatie.Parse(mExpressie);
      // A parse failure keeps the evaluator's own result so the caller can read its message.
      if (!mEvaluatie.Resultaat.Resultaat) // Heeft de parsing successvol geëindigt?
      {
        mResultaat = mEvaluatie.Resultaat;
        return (false); // Nee, parsing is niet succesvol geweest.
      } // if

      // Parsing is gelukt, alle variabelen zijn ingelezen. 
      // Loop door de variabelen heen en laat de waarden van de lokale variabelen overeenkomen met de worden van de recept (eigenschap) variabelen. 
      for (int i=0; i<mEvaluatie.Variabelen.Count; i++)
      {
        DhBasisVariabele LokaleVariabele = mEvaluatie.Variabelen[i];

        // Every name used in the expression must exist among the recipe variables; the first
        // unknown name stops the evaluation.
        DhReVariabele ReceptVariabele = mVariabelen[LokaleVariabele.Naam];
        if (ReceptVariabele == null)
        {
          mResultaat = new DhResultaat();
          mResultaat.Resultaat = false;
          mResultaat.Melding = "Onbekende variabele " + LokaleVariabele.Naam;
          mResultaat.Object = this;
          return(false);
        } // if

        // Kopieer de waarde.
        LokaleVariabele.Waarde = ReceptVariabele.Waarde;
      } // for

      // Variabelen (waardes) zijn toegekend, nu kan ik de expressie uitvoeren met deze waardes.
      mUitkomst = mEvaluatie.Execute();

      // Execution errors show up in the evaluator result, not as exceptions.
      if (!mEvaluatie.Resultaat.Resultaat) // Is er wat mis gegaan tijdens de executie?
      {
        mResultaat = mEvaluatie.Resultaat;
        return (false); // Evaluatie is niet successvol geweest.
      } // if

      return (true); // Evaluatie is successvol geweest.
    } // VoerUit


    /// <summary>
    /// Controleren op fouten in de expressie of in het variabelen aanspreking.
    /// Wordt gebruikt bij het laden van de recepttekst en van het recept.
    /// </summary>
    /// <returns> Het is correct? </returns>
    public bool Controleer()
    {
      return(Controleer(true));
    } // Controleer


    /// <summary>
    /// Controleren op fouten in de expressie of in het toekennen van de variabele aanwezigheid.
    /// Wordt gebruikt bij het laden van de recepttekst en het recept.
    /// </summary>
    /// <param name="OokVariabelen"> 
    /// Ook de variabelen controleren.
    /// Is false bij verificatie basis condities.
    /// </param>
    /// <returns> Het is correct? </returns>
    public bool Controleer(bool OokVariabelen) 
    {
      // An empty or null expression always passes the check.
      if (string.IsNullOrEmpty(mExpressie))
        return(true);

      // Loop door de variabelen heen en laat de waarden van de lokale variabelen overeenkomen met de worden van de recept (eigenschap) variabelen. 
      List<string> Ontbrekend;
      if (BepaalOntbrekendeVariabelen(out Ontbrekend) == false)
        return(false);

      // When variables are not checked, missing names are allowed and only the types are checked.
      if (OokVariabelen)
        if (Ontbrekend != null && Ontbrekend.Count > 0)
        {
          Resultaat = new DhResultaat();
          Resultaat.Resultaat = false;
          // Only the first missing name is put in the message.
          Resultaat.Melding   = Ontbrekend[0] + " variabele in expressie bestaat niet";
          Resultaat.Object    = this;
          return(false);
        } // if

      // Variabelen (waardes) zijn toegekend, nu kan ik de expressie uitvoeren met deze waardes.
      mResultaat = mEvaluatie.CheckTypes();

      return(mResultaat.Resultaat);
    } // Controleer


    /// <summary>
    /// Decteert de variabelen, parsed de tekst.
    /// Kent de waarden van de Receptvariabelen toe aan de parser.
    /// Controleert later tijdens de evaluatie optreden.
    /// </summary>
    /// <param name="Ontbrekend"> De variabelen die niet aanwezig zijn. </param>
    /// <returns> De bepaling is correct opgetreden. </returns>
    public bool BepaalOntbrekendeVariabelen(out List<string> Ontbrekend)
    {
      // Stays null when nothing is missing, so callers must check for null as well as for an empty
      // list.
      Ontbrekend = null;

      // Parse de teskst expressie om de overeenkomende variabelen te bepalen.
      mEvaluatie.Parse(mExpressie);
      if (!mEvaluatie.Resultaat.Resultaat) // Heeft de parsing successvol geëindigt?
      {
        mResultaat = mEvaluatie.Resultaat;
        return (false); // Nee, parsing is niet succesvol geweest.
      } // if

      for (int i=0; i<mEvaluatie.Variabelen.Count; i++)
        if (mVariabelen.Controleer(mEvaluatie.Variabelen[i].Naam))
        {
          DhReVariabele ReceptVariabele = mVariabelen[mEvaluatie.Variabelen[i].Naam];
          // Known variables get their type from the recipe so that CheckTypes can use it.
          mEvaluatie.Variabelen[i].WaardeType = ReceptVariabele.WaardeType;
        } // if
        else
        {
          // Sommige eigenschapseval zijn alleen bedoeld voor runtime.
          // Het zijn de variabelen die bijstaan aan het begin van het recept.
          // Als die niet bestaan (in het recept) wordt er een fout gegenereerd.
          if (Ontbrekend == null)
            Ontbrekend = new List<string>();
          Ontbrekend.Add(mEvaluatie.Variabelen[i].Naam);
        } // else

      // Returns true even when variables are missing; false only means the parse failed.
      return(true);
    } // BepaalOntbrekendeVariabelen


    /// <summary>
    /// Controleert of een expressie een zekere variabele wordt gebruikt.
    /// </summary>
    /// <param name="Naam"> De naam van de te zoeken variabele. </param>
    /// <returns> De variabele is gebruikt? </returns>
    public bool ZoekVariabele(string Naam)
    {
      // Parse de teskst expressie om de overeenkomende variabelen te bepalen.
      mEvaluatie.Parse(mExpressie);
      if (!mEvaluatie.Resultaat.Resultaat) // Heeft de parsing successvol geëindigt?
      {
        mResultaat = mEvaluatie.Resultaat;
        return (false); // Nee, parsing is niet succesvol geweest.
      } // if

      for (int i=0; i<mEvaluatie.Variabelen.Count; i++)
        if (DhBasisVariabelen.Compare(mEvaluatie.Variabelen[i].Naam, Naam) == 0) 
          return(true);

      return(false);
    } // ZoekVariabele


    /// <summary>
    /// Controleert of een expressie een zekere variabele wordt gebruikt.
    /// </summary>
    /// <param name="OudeNaam"> De naam van de te vervangen variabele. </param>
    /// <param name="NieuweNaam"> De naam van de nieuwe variabele. </param>
    /// <returns> De variabele is gebruikt en vervangen? </returns>
    public bool VervangVariabele(string OudeNaam, string NieuweNaam)
    {
      char[] RechteHaken = { '[', ']' };
      // Square brackets are taken off so that "[a]" and "a" look for the same name.
      string Naam = OudeNaam.Trim(RechteHaken);

      List<int> Posities = new List<int>();

      char[] Tekens = { '"' };
      // Splits on double quotes, so even-numbered parts lie outside string literals and only those
      // are searched. For a"b"a the parts are a, b, a.
      string[] Splitsing = mExpressie.Split(Tekens);
      bool DeelTeksten = true;

      // Omdat de tekst deel alleen buiten text is, moet de 
      // index verschoven worden met het aantal digitekens erin.

      int Index = 0;
      for (int i=0; i<Splitsing.Length; i++)
      { // for
        int Start = 0;
        if (DeelTeksten)
        { // if
          string Expressie = Splitsing[i];
          // The search ignores case, so A and a count as the same name.
          int VindIndex = Expressie.IndexOf(Naam, Start, StringComparison.InvariantCultureIgnoreCase);
          while (VindIndex >= 0)
          { // while
            bool Beeindigd = true;
            // A match only counts when the characters on both sides are not letters, digits or
            // '_'; "ab" inside "xab" is not a hit.
            if (VindIndex > 0)
              Beeindigd = BeeindigdVariabeleNaam(Expressie[VindIndex - 1]);

            if ((VindIndex + Naam.Length) < Expressie.Length)
              Beeindigd = Beeindigd && BeeindigdVariabeleNaam(Expressie[VindIndex + Naam.Length]);

            if (Beeindigd)
            { // if
              Posities.Add(VindIndex + Index);
              Start = VindIndex + Naam.Length;
            } // if
            else
              Start = VindIndex + 1;

            VindIndex = Expressie.IndexOf(Naam, Start, StringComparison.InvariantCultureIgnoreCase);
          } // while
        } // if

        DeelTeksten = !DeelTeksten;
        // The +1 adds back the removed quote, so Index stays at the part's position in mExpressie.
        // For a"b" the second part starts at 2.
        Index = Index + Splitsing[i].Length + 1;
      } // for

      // Replacing from the back keeps the earlier positions valid when the new name has a
      // different length.
      for (int j=Posities.Count-1; j>=0; j--)
      { // for
        int Start = Posities[j];
        int Fin = Start + Naam.Length;
        // Brackets around the old name are replaced along with it, so "[x]" does not end up as
        // "[[y]]".
        if (Start > 0) // En er staat en "[" voor.
          if (mExpressie[Start-1] == '[')
            Start--;

        if (Fin < mExpressie.Length) // En er staat "]" achter, neem die ook mee.
          if (mExpressie[Fin] == ']')
            Fin++;

        string UC = NieuweNaam;
        if (!UC.StartsWith("[") || !UC.EndsWith("]"))
        { // if - Begeleiden met rechte haken om de uitvoer naar XML te bespoedigen.
          int i = 0;
          bool Gevonden = true;
          while (i < UC.Length && Gevonden == true)
          {
            // The loop stops at the first character that cannot be part of a name.
            Gevonden = !BeeindigdVariabeleNaam(UC[i]);
            i++;
          } // while

          // Als er een teken gevonden is dat geen deel van een variabele-naam is, zet de naam tussen rechte haken.
          if (!Gevonden)
            UC = "[" + UC + "]";
        } // if

        mExpressie = mExpressie.Substring(0, Start) + UC + mExpressie.Substring(Fin);
      } // for
      
      return(Posities.Count > 0);
    } // VervangVariabele


    /// <summary>
    /// Geeft aan dat dit teken de naam van een variabele beëindigt.
    /// </summary>
    /// <param name="Kar"> Het teken dat getest wordt. </param>
    /// <returns> Is het teken het einde van een variabele naam? </returns>
    private static bool BeeindigdVariabeleNaam(char Kar)
    {
      // Letters, digits and '_' belong to a name; every other character ends it.
      if (char.IsLetterOrDigit(Kar))
        return(false);

      if (Kar == '_')
        return(false);

      return(true);
    } // BeeindigdVariabeleNaam
  }
}
