namespace FenteNia
{
  using System;

  using LorsaLin;


  /// <summary>
  /// Debug class that contains all the debug instructions.
  /// </summary>
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhReDebug : DhBasisObject
  {
    /// <summary>
    /// De huidige calace staus.
    /// </summary>
    private DhReCallStack mCallStack;

    /// <summary>
    /// Het type stap dat men wil uitvoeren.
    /// </summary>
    private DhReDebugStepType mStepType;

    /// <summary>
    /// Is het einde gevonden waar dit object moet stoppen met zijn uitvoering?
    /// </summary>
    private bool mEindeGevonden;

    /// <summary>
    /// Delegate om te zien of de executie wenst gestopt te worden.
    /// </summary>
    private DhReCancelDelegate mCancelDelegate;


    /// <summary>
    /// Constructor.
    /// </summary>
    public DhReDebug()
    {
      // A new debugger starts with an empty call stack, in StepOver mode, with no end found and no
      // cancel check.
      mCallStack = new DhReCallStack();
      mStepType = DhReDebugStepType.StepOver;
      mEindeGevonden = false;

      mCancelDelegate = null;
    } // DhReDebug


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="ObjectId"> De unieke identificatie van debug-object. </param>
    public DhReDebug(Guid ObjectId) :
      base(ObjectId)
    {
      mCallStack = new DhReCallStack();
      mStepType = DhReDebugStepType.StepOver;
      mEindeGevonden = false;

      mCancelDelegate = null;
    } // DhReDebug


    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="Object"> Debug object. </param>
    public DhReDebug(DhReDebug Object) :
      base(Object)
    {
      mCallStack = new DhReCallStack(Object.mCallStack);
      mStepType = Object.mStepType;
      mEindeGevonden = Object.mEindeGevonden;

      // The cancel delegate is not copied; a copy has to be given its own.
      mCancelDelegate = null;
    } // DhReDebug


    /// <summary>
    /// De huidige call status.
    /// </summary>
    public DhReCallStack CallStack
    {
      get { return (mCallStack); }
    } // CallStack


    /// <summary>
    /// Het laatste receptdeel is gevonden.
    /// </summary>
    /// <remarks>
    /// Dit betekent dat het recept in kwestie gevonden is, maar nog niet de operatie zelf.
    /// </remarks>
    public bool BeginGevonden
    {
      get { return (mCallStack.BeginGevonden); }
      set { mCallStack.BeginGevonden = value; }
    } // BeginGevonden


    /// <summary>
    /// Het laatste receptdeel is gevonden.
    /// </summary>
    /// <remarks>
    /// Dit betekent dat het recept in kwestie gevonden is, maar nog niet de operatie zelf.
    /// </remarks>
    public bool EindeGevonden
    {
      get { return (mEindeGevonden); }
      set { mEindeGevonden = value; }
    } // EindeGevonden


    /// <summary>
    /// Het stap type voor het debuggen.
    /// </summary>
    public DhReDebugStepType StepType
    {
      get { return (mStepType); }
      set { mStepType = value; }
    } // StepType


    /// <summary>
    /// De operatie waar het debuggen mee moet stoppen.
    /// </summary>
    public DhReOperatie EindOperatie
    {
      // Uses the last call on the stack, so the stack must not be empty.
      get { return (mCallStack.Last.Operatie); }
      set { mCallStack.Last.Operatie = value; }
    } // EindOperatie


    /// <summary>
    /// De op te zoeken operatie.
    /// </summary>
    public DhReOperatie ZoekOperatie
    {
      get { return (mCallStack.ZoekOperatie); }
    } // ZoekOperatie


    /// <summary>
    /// Het is het begin van een nieuw nivo (naar binnen gaan).
    /// </summary>
    public bool IsBeginNivo
    {
      get { return (mCallStack.IsBeginNivo); }
    } // IsBeginNivo


    /// <summary>
    /// Is het het begin van het bovenliggende niveau (naar buiten gaan).
    /// </summary>
    public bool IsBovenBeginNivo
    {
      get { return (mCallStack.IsBovenBeginNivo); }
    } // IsBovenBeginNivo


    /// <summary>
    /// Het stam recept vanuit het perspectief van de call stack is de eerste (stam-stam)
    /// recept dat opgevraagd is. Dit wordt opgevraagd vanuit het leestekst debuggen van recepten.
    /// </summary>
    public DhReRecept StamRecept
    {
      get 
      {
        // Index 0 is the first recipe called, that is the outermost one.
        if (mCallStack.Count == 0)
          throw new DhException("Van een lege call-stack kan je geen stamrecept opvragen");

        return(mCallStack[0].Recept);
      } // get
    } // StamRecept


    /// <summary>
    /// Delegate om om te kunnen zien of de uitvoering moet stoppen.
    /// </summary>
    public DhReCancelDelegate CancelDelegate
    {
      get { return (mCancelDelegate); }
      set { mCancelDelegate = value; }
    } // CancelDelegate


    /// <summary>
    /// Checkt of twee DhReDebug objecten gelijk zijn.
    /// Hierbij wordt er alleen gekeken naar de 'waarde' eigenschapen.
    /// </summary>
    /// <param name = "obj"> Het DhReDebug object waarmee vergeleken wordt. </param>
    /// <returns> True als de DhReDebug objecten gelijk zijn. </returns>
    public override bool Equals(IDhBasisObject obj)
    {
      // For another DhReDebug, each differing field returns false; when all match, the base
      // comparison decides the result.
      if (obj is DhReDebug)
      {
        DhReDebug Obj = obj as DhReDebug;
        if (Obj.mEindeGevonden != mEindeGevonden)
          return (false);
        if (Obj.mCallStack.Equals(mCallStack) == false)
          return (false);
        if (Obj.mStepType != mStepType)
          return (false);
      } // if

      return (base.Equals(obj));
    } // Equals


    /// <summary>
    /// Maakt een kopie van het debug object.
    /// </summary>
    /// <returns> Kopie van het debug object. </returns>
    public override IDhBasisObject Copy()
    {
      return(new DhReDebug(this));
    } // Copy


    /// <summary>
    /// Geeft aan een kant-en-klare object controleert of het andere object hetzelfde is.
    /// </summary>
    /// <param name="Obj"> Het te controleren object. </param>
    /// <returns> True als het object gelijk is. </returns>
    public override bool ContextEquals(IDhBasisObject Obj)
    {
      // Always reports equality in the context comparison.
      return(true);
    } // ContextEquals


    /// <summary>
    /// Maakt een kopie van het DhReDebug object.
    /// Identieke referenties blijven identiek.
    /// Het object waarvan men dit object is, is al gekopieerd.
    /// </summary>
    /// <returns> Een kopie van het debug object. </returns>
    public override IDhBasisObject ContextCopy()
    {
      // The context copy only keeps the ObjectId; the call stack and state start out fresh.
      return(new DhReDebug(ObjectId));
    } // ContextCopy


    /// <summary>
    /// Vervang alle referenties met dat object dat in de context voorkomt.
    /// </summary>
    /// <param name="Obj"> Punt. </param>
    public override void ContextReplace(IDhBasisObject Obj)
    {
    } // ContextReplace


    /// <summary>
    /// Dump van het object naar de standard output.
    /// </summary>
    public override void Dump()
    {
      Console.Write("Object: ");
      Console.WriteLine("DhReDebug");

      Console.Write("Call stack: ");
      mCallStack.Dump();

      Console.Write("Step type: ");
      Console.WriteLine(mStepType.ToString());

      Console.Write("Einde gevonden: ");
      Console.WriteLine(mEindeGevonden);

      base.Dump();
    } // Dump


    /// <summary>
    /// Bepaald of de huidige locatie van het executeren de conditie vormt voor
    /// het starten van de executie van een nieuw receptdeel. Dit kan een recept zijn
    /// of een operatie.
    /// </summary>
    /// <param name="Operatie"> De operatie die op het moment uitgevoerd wordt. </param>
    /// <returns> Is het de start operatie? </returns>
    public bool IsBeginOperatie(DhReOperatie Operatie)
    {
      // Only matches when the stack is positioned in the last recipe, and compares by ObjectId,
      // not by reference.
      if (mCallStack.InLaatsteRecept)
      {
        DhReOperatie Begin = mCallStack.Last.Operatie;
        if (Begin != null)
          if (Operatie.ObjectId == Begin.ObjectId)
            return(true);
      } // if

      return(false);
    } // IsBeginOperatie


    /// <summary>
    /// Initialiseert het debug object met een kald in het stam recept.
    /// Opgepast met de aangeven runtime data in de recept oproep.
    /// </summary>
    /// <param name="Recept"> Het uit te voeren recept. </param>
    /// <param name="RuntimeData"> Uit te voeren recept runtime data. </param>
    public void Initialiseer(DhReRecept Recept, DhReRuntimeRecept RuntimeData)
    {
      mEindeGevonden = false;

      DhReCall NieuwReceptOproep = new DhReCall(Recept, RuntimeData);
      // Picks the first operation that is marked to run; mEindeGevonden is set as soon as one is
      // found, which stops the loop.
      for (int i=0; i<Recept.Operaties.Count && !mEindeGevonden; i++)
        if (Recept.Operaties[i].Uitvoeren)
        {
          NieuwReceptOproep.Operatie = Recept.Operaties[i];
          mEindeGevonden = true;
        } // if

      // When no operation is marked to run, the call is still placed on the stack with no
      // operation, and mEindeGevonden stays false.
      mCallStack.Initialiseer(NieuwReceptOproep);
    } // Initialiseer


    /// <summary>
    /// Initialiseert het debug object voor zoeken met de huidige receptoproep.
    /// </summary>
    public void InitialiseerZoeken()
    {
      mCallStack.InitialiseerZoeken();
      mEindeGevonden = false;
    } // InitialiseerZoeken


    /// <summary>
    /// Een recept wordt ingetreden.
    /// </summary>
    /// <param name="RuntimeData"> De allocatie runtime data. </param>
    /// <returns> De in te treden recept. </returns>
    public DhReRecept StepIn(out DhReRuntimeRecept RuntimeData)
    {
      DhReCall Call = mCallStack.StepIn();

      RuntimeData = Call.RuntimeData;
      return(Call.Recept);
    } // StepIn


    /// <summary>
    /// Opvoeren van de call-stack. Nieuwe receptdeeloproep.
    /// </summary>
    /// <param name="Recept"> In te voeren recept object. </param>
    /// <param name="RuntimeData"> Runtime allocatie data van het uitgevoerde recept. </param>
    /// <param name="Operatie"> De oproepende operatie. </param>
    public void Push(DhReRecept Recept, DhReRuntimeRecept RuntimeData, DhReOperatieVoerUit Operatie)
    {
      mCallStack.Push(Recept, RuntimeData, Operatie);
    } // Push


    /// <summary>
    /// Terugkeren van de call-stack.
    /// </summary>
    public void Pop()
    {
      mCallStack.Pop();
    } // Pop


    /// <summary>
    /// Controle naar of een recept in de huidige oproep-keten zit.
    /// </summary>
    /// <param name="Recept"> De huidige oproep. </param>
    /// <returns> Het recept in de call-stack? </returns>
    public bool WordtReceptGebruikt(DhReRecept Recept)
    {
      return(mCallStack.IndexOf(Recept) >= 0);
    } // WordtReceptGebruikt


    /// <summary>
    /// Zet de operatie waarin moet doorgegaan worden wanneer een aangegeven receptdeel
    /// wordt ingetreden.
    /// </summary>
    /// <param name="Recept"> Het recept waarvan het beginnen van het verdere debug is. </param>
    /// <param name="Operatie"> De operatie binnen het receptdeel. </param>
    public void ZetBeginOperatie(DhReRecept Recept, DhReOperatie Operatie)
    {
      // The recipe has to be on the stack already; otherwise an exception is thrown.
      int Index = mCallStack.IndexOf(Recept);
      if (Index < 0)
        throw new DhException("Recept waar het debuggen voortgezet wordt zit niet in de call-stack");

      // Operatie ondergraven.
      mCallStack[Index].Operatie = Operatie;

      // Paden na de naar zoeken operatie eruit
      int Aantal = mCallStack.Count - Index - 1;
      // Removes every call above the chosen level, e.g. 5 calls at Index 1 removes 3 (indices 2 to
      // 4).
      if (Aantal > 0)
        mCallStack.RemoveRange(Index + 1, Aantal);
    } // ZetBeginOperatie


    /// <summary>
    /// Leest for de gehele callstack de runtime data.
    /// </summary>
    public void LeesRuntimeData()
    {
      // Runs from the outermost call to the innermost; every call passes its own runtime data to
      // its recipe.
      for (int i=0; i<mCallStack.Count; i++)
      {
        DhReCall Call = mCallStack[i];
        Call.Recept.LeesRuntimeData(Call.RuntimeData);
      } // for
    } // LeesRuntimeData


    /// <summary>
    /// Schrijft for de gehele callstack de runtime data.
    /// </summary>
    /// <remarks>
    /// Noodzakelijk om bij zoeken in de runtime data de juiste stappen te kunnen zien.
    /// </remarks>
    public void SchrijfRuntimeData()
    {
      for (int i=0; i<mCallStack.Count; i++)
      {
        DhReCall Call = mCallStack[i];
        Call.Recept.SchrijfRuntimeData(Call.RuntimeData);
      } // for
    } // SchrijfRuntimeData


    /// <summary>
    /// Kijk of het uitvoeren van de operaties moet worden onderbroken.
    /// </summary>
    /// <returns> Het uitvoeren van de operaties moet stoppen? </returns>
    public bool BenIkOnderbroken()
    {
      if (mCancelDelegate != null)
      {
        // A cancel also marks the end as found, so the debug run stops at this point.
        bool Onderbreek = mCancelDelegate();
        if (Onderbreek)
          mEindeGevonden = true;
        return(Onderbreek);
      } // if

      return(false);
    } // BenIkOnderbroken
  }
}
