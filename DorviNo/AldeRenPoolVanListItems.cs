/*
 * Keeps DhDbListItem records in a stack chained through Next, so records handed back with Bewaar
 * are reused by GeefVrij instead of being created anew. The adaptive pool changes its size limit
 * MaxPoolSize from two measurements. After it runs empty, a growth measurement tracks the largest
 * shortfall of records, and after it leaves full, a shrink measurement tracks the lowest stock
 * over an interval of MaxPoolSize*KrimpMetingIntervalFactor calls. Both measurements are sampled
 * in Bewaar and are started or stopped by phase changes in either method. The fixed pool only caps
 * the stack at MaxPoolSize.
 */
namespace DorviNo
{
  #region AldeRenDoc
  //////////////////////////////////////////////////////////////////////PUBLIC
  /// <summary>
  /// <para>PoolVanListItems</para>
  /// 
  /// </summary>
  #endregion
  public class AldeRenPoolVanListItems<T> where T : DhDbListItem, new()
  {
    /// <summary>
    /// Leeg means GeefVrij creates new records, and Vol means Count equals MaxPoolSize and Bewaar
    /// keeps nothing. The two Tussenin phases mean partly filled, remembering whether the pool last
    /// came from empty or from full, which decides which measurement starts.
    /// </summary>
    private enum AldeRenPoolFase
    {
      Leeg,
      Vol,
      TusseninNaLeeg,
      TusseninNaVol,      
    }

    private T RecordList;

    private int Count;
    /// <summary>
    /// The number of Bewaar calls minus GeefVrij calls since growth measurement began. Its minimum,
    /// negated, is the largest number of records handed out beyond what the pool held.
    /// </summary>
    private int VirtualCount;

    /// <summary>
    /// Minima are sampled only on the first Bewaar after one or more GeefVrij calls, the points
    /// where a run of takes bottoms out.
    /// </summary>
    private bool VorigeActieWasBewaar;

    private int MinVirtualCount = int.MaxValue;
    private int MinCount = int.MaxValue;

    private int MaxPoolSizeMinimum;
    private int MaxPoolSize;
    private int MaxPoolSizeGroeiPerc;
    private int MaxPoolSizeKrimpPerc;
    private int MaxPoolSizeMinGroeiStap;

    private AldeRenPoolFase PoolFase;

    private bool   KrimpMetingActief;
    private int    KrimpMetingIntervalFactor;
    private int    KrimpMetingIntervalLengte;    // bepaald door runtime
    private int    KrimpMetingActieTeller;       // wordt regelmatig met krimpactieinterval gereset

    private bool  GroeiMetingActief=true;
    
    private string Tag;
    
    public AldeRenPoolVanListItems(int MaxPoolSizeInitieel,
                                int MaxPoolSizeMinimum,
                                int MaxPoolSizeGroeiPerc,
                                int MaxPoolSizeKrimpPerc,
                                int MaxPoolSizeMinGroeiStap,
                                int KrimpMetingIntervalFactor,
                                string Tag)
    {
      this.MaxPoolSize = MaxPoolSizeInitieel;
      this.MaxPoolSizeMinimum = MaxPoolSizeMinimum;
      this.MaxPoolSizeGroeiPerc = MaxPoolSizeGroeiPerc;
      this.MaxPoolSizeKrimpPerc = MaxPoolSizeKrimpPerc;
      this.MaxPoolSizeMinGroeiStap = MaxPoolSizeMinGroeiStap;
      this.KrimpMetingIntervalFactor = KrimpMetingIntervalFactor;
      this.Tag = Tag;
    }
    public void Bewaar(T Record)
    {
      KrimpMetingActieTeller++;
      // When Vol, the record is not stored, but the shrink evaluation below still runs.
      if (PoolFase!=AldeRenPoolFase.Vol)
      {
        if(!VorigeActieWasBewaar)
        {
          if(GroeiMetingActief)
          {
            if(VirtualCount<MinVirtualCount)
            {
              MinVirtualCount = VirtualCount;
            }
          }
          else if(KrimpMetingActief)
          {
            if(Count<MinCount)
            {
              MinCount = Count;
            }
          }
        }
        Record.Next = RecordList;
        RecordList = Record;
        Count++;
        VirtualCount++;
        if (Count == MaxPoolSize)
        {                       // Als max: uit "Leeg" in fase "rand" of uit  "rand" in fase "vol"
          if (PoolFase == AldeRenPoolFase.TusseninNaLeeg)
          {
            DhDbLog.LogTrace("COMTOLPOL_BEWAAR_VOL",DhDbLogSeverity.Verbose2,
                "Pool " + Tag + " nu vol: " + MaxPoolSize);
            if(GroeiMetingActief)
            {
              // Growth happens only if the shortfall exceeded the current size. Example: size 10,
              // GroeiPerc 150, MinGroeiStap 2, MinVirtualCount -30 gives (1500+50)/100 = 15, which
              // is above 10+2 and below 30, so the new size is 15. The phase stays TusseninNaLeeg,
              // so the pool keeps filling to the new size.
              if(-MinVirtualCount > MaxPoolSize)
              {
                #region GroeienOpdat
                int OldMaxPoolSize = MaxPoolSize;
                MaxPoolSize = (MaxPoolSize * MaxPoolSizeGroeiPerc+50)/100;             // pool is ineens groter voor vrijgeven pool-items
                if(OldMaxPoolSize+MaxPoolSizeMinGroeiStap>MaxPoolSize)
                {
                  MaxPoolSize = OldMaxPoolSize+MaxPoolSizeMinGroeiStap;
                }
                if(MaxPoolSize > -MinVirtualCount)
                {
                  MaxPoolSize = -MinVirtualCount;
                }
                DhDbLog.LogTrace("COMTOLPOL_BEWAAR_GROEI",DhDbLogSeverity.Verbose2,
                    "Pool " + Tag + " groeit " + OldMaxPoolSize + "->" + MaxPoolSize + 
                   " cnt=" + Count + " mvcnt=" + MinVirtualCount);
                #endregion
              }
              else
              {
                PoolFase = AldeRenPoolFase.Vol;                    // Na 1 meting vol -> vol ipv 2
              }
              GroeiMetingActief = false;
              if(MaxPoolSize > MaxPoolSizeMinimum)
              {
                KrimpMetingActief = true;
                KrimpMetingActieTeller = 0;
                MinCount = int.MaxValue;
                KrimpMetingIntervalLengte = MaxPoolSize*KrimpMetingIntervalFactor;
              }
            }
            else
            {
              PoolFase = AldeRenPoolFase.Vol;
            }
          }
          else
          {
            PoolFase = AldeRenPoolFase.Vol;
          }
        }
        else if (Count == 1)
        {                         // Eerste element in "rand"-fase
          PoolFase = AldeRenPoolFase.TusseninNaLeeg;
        }
      }
      if(!VorigeActieWasBewaar && KrimpMetingActief && (KrimpMetingActieTeller >= KrimpMetingIntervalLengte))
      {                             // krimp meting afgelopen, evalueren
        // Example: size 100, KrimpPerc 90, MinCount 4, minimum 20 gives (1000+50)/100 = 10. That
        // is capped to 4, the records unused for the whole interval, and 96 stays at or above 20,
        // so the pool drops 4 records.
        int IncrPoolSize = ((MaxPoolSize*(100-MaxPoolSizeKrimpPerc))+50)/100;

        if (IncrPoolSize > MinCount)
        {
          IncrPoolSize = MinCount;
        }
        if ((MaxPoolSize - IncrPoolSize) < MaxPoolSizeMinimum)
        {
          IncrPoolSize = MaxPoolSize - MaxPoolSizeMinimum;
        }
        if (IncrPoolSize > 0)
        {
          // Each branch removes IncrPoolSize records. It pops them from the front when that is the
          // shorter walk, clears the whole chain when all go, or else walks to the last kept
          // record and cuts the chain after it.
          if (IncrPoolSize <= Count/2)
          {
            for (int teller=0; teller<IncrPoolSize; teller++)
            {
              RecordList = RecordList.Next as T;
            }
          }
          else if (IncrPoolSize == Count)
          {
            RecordList = null;
            PoolFase = AldeRenPoolFase.Leeg;
          }
          else
          {
            DhDbListItem Rec = RecordList as DhDbListItem;
            for (int teller = 0; teller<Count-IncrPoolSize-1; teller++)
            {
              Rec = Rec.Next;
            }
            Rec.Next = null;
          }
          DhDbLog.LogTrace("COMTOLPOL_BEWAAR_KRIMP",DhDbLogSeverity.Verbose2,
              "Pool " + Tag + " krimpt " + MaxPoolSize + "->" + (MaxPoolSize - IncrPoolSize) +
              " cnt=" + Count + "->" + (Count-IncrPoolSize) +
              " mcnt=" + MinCount);
          // Size and Count drop by the same amount, so a full pool stays full.
          MaxPoolSize = MaxPoolSize - IncrPoolSize;
          Count = Count - IncrPoolSize;
        }
        if(MaxPoolSize > MaxPoolSizeMinimum)
        {
          KrimpMetingActieTeller = 0;
          MinCount = int.MaxValue;
          KrimpMetingIntervalLengte = MaxPoolSize*KrimpMetingIntervalFactor;
        }
        else
        {
          KrimpMetingActief = false;
        }
      }
      VorigeActieWasBewaar = true;
    }
    /// <summary>
    /// Pops the top record, or creates one while Leeg. Clearing Next keeps the caller from reaching
    /// the rest of the pool.
    /// </summary>
    public T GeefVrij()
    {
      KrimpMetingActieTeller++;
      T Record;

      if (PoolFase == AldeRenPoolFase.Leeg)
      {
        Record = new T();
      }
      else
      {
        Record = RecordList;
        RecordList = RecordList.Next as T;
        Record.Next = null;
        if (Count == 1)
        {                             // Laatste element in "rand"-fase
          if (PoolFase == AldeRenPoolFase.TusseninNaVol)
          {
            DhDbLog.LogTrace("COMTOLPOL_GEEFVRY_LEEG",DhDbLogSeverity.Verbose2,
                "Pool " + Tag + " nu leeg, size= " + MaxPoolSize + " groeimeting start");
            // VirtualCount 1 becomes 0 at the decrement below, so the growth measurement starts
            // from "pool just emptied".
            VirtualCount = 1;
            MinVirtualCount = int.MaxValue;
            GroeiMetingActief = true;
          }
          PoolFase = AldeRenPoolFase.Leeg;
          KrimpMetingActief = false;
        }
        else if (Count == MaxPoolSize)
        {                         // Eerste element in de "rand"-fase
          // Leaving full starts the shrink measurement, unless the size is already at its minimum.
          PoolFase = AldeRenPoolFase.TusseninNaVol;
          if(!KrimpMetingActief && (MaxPoolSize>MaxPoolSizeMinimum))
          {
            KrimpMetingActief = true;
            KrimpMetingActieTeller = 0;
            MinCount = int.MaxValue;
            KrimpMetingIntervalLengte = MaxPoolSize*KrimpMetingIntervalFactor;
          }
        }
        Count--;
      }
      VirtualCount--;
      VorigeActieWasBewaar = false;
      return Record;
    }
    #region AldeRenDoc
    //////////////////////////////////////////////////////////////////////PUBLIC
    /// <summary>
    /// Logt de status van deze poll.
    /// </summary>
    #endregion
    public void LogStatus(string Label)
    {
      string StatusBase = Label +
                      " Pool="+ Tag +
                      " size="+ MaxPoolSize +
                      " cnt=" + Count + 
                      " GK=" + DhDbTools.Bools2String(GroeiMetingActief, KrimpMetingActief) +
                      " fase=" + PoolFase;
      // Growth details are logged when growth measurement is active, otherwise shrink details if
      // that is active.
      if(GroeiMetingActief)
      {
        DhDbLog.LogTrace("COMTOLPOL_LOGSTAT_LOGSTATG", DhDbLogSeverity.Verbose2,
                     StatusBase +
                     " vcnt=" + VirtualCount +
                     " mvcnt=" + MinVirtualCount);
      }
      else if(KrimpMetingActief)
      {
      DhDbLog.LogTrace("COMTOLPOL_LOGSTAT_LOGSTATK", DhDbLogSeverity.Verbose2,
                     StatusBase +
                     " mcnt=" + MinCount +
                     " telr="+ KrimpMetingActieTeller);
      }
      else
      {
      DhDbLog.LogTrace("COMTOLPOL_LOGSTAT_LOGSTAT0", DhDbLogSeverity.Verbose2,
                     StatusBase);
      }
    }
  }

  #region AldeRenDoc
  //////////////////////////////////////////////////////////////////////PUBLIC
  /// <summary>
  /// <para>Simpele fixed size poolvanlist items</para>
  /// </summary>
  #endregion
  public class AldeRenPoolVanListItemsFixed<T> where T : DhDbListItem, new()
  {
    private T RecordList;

    private int Count;

    private int MaxPoolSize;

    private string Tag;
    public AldeRenPoolVanListItemsFixed(int MaxPoolSize, string Tag)
    {
      this.MaxPoolSize = MaxPoolSize;
      this.Tag = Tag;
    }
    public void Bewaar(T Record)
    {
      // Records handed back beyond MaxPoolSize are not kept; emptiness in GeefVrij is detected by
      // a null chain rather than by Count.
      if (Count<MaxPoolSize)
      {
        Record.Next = RecordList;
        RecordList = Record;
        Count++;
      }
    }
    public T GeefVrij()
    {
      T Record;

      if (this.RecordList == null)
      {
        Record = new T();
      }
      else
      {
        Record = RecordList;
        RecordList = RecordList.Next as T;
        Record.Next = null;
        Count--;
      }
      return Record;
    }
    public void LogStatus(string Label)
    {
      DhDbLog.LogTrace("COMTOLPOLF_LOGSTAT_LOGSTAT",DhDbLogSeverity.Verbose2,
                   Label+
                   " Pool="+ Tag +
                   " size="+ MaxPoolSize +
                   " cnt=" + Count);
    }
  }
}
