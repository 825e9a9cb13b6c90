using System;

/// <summary>
/// Ringbuffer die data kan opslaan, achter of voor de inhoud van de buffer en kan data opvragen, van achter of voor de buffer
/// De buffer mag overlopen, maar in onderstaande verwijst "A" altijd naar het "meest recente" element terwijl "B" naar het "oudste" verwijst.
/// Een lege buffer is 0 groot, en dan zijn A en B niet gedefinieerd
/// </summary>
namespace DorviNo
{
  /// <typeparam name="T"></typeparam>
  public class AldeRenRingBuffer<T>
  {
    /// <param name="Lengte"></param>
    /// <exception cref="VerbodenArg_Exceptie"></exception>
    public AldeRenRingBuffer(UInt16 Lengte)
    {
      // A zero length would make every push index into an empty array, so the constructor insists
      // on at least one slot.
      DhDbLog.LogAssert((0 < Lengte), "COMRNGBF_CTR_LENNUL");
      Buffer = new T[Lengte];
    }


    /// <summary>
    /// lengte default 0. Kan weer opgevuld worden met Resize
    /// </summary>
    public void Clear()
    {
      // Clearing the array drops references held by the slots so the collector can reclaim them;
      // skipped when nothing is stored.
      if (Aantal != 0)
      {
        Array.Clear(Buffer, 0, Buffer.Length);
        mAantal = 0;
      }
      PtrA = 0;
    }


    /// <param name="Element"></param>
    public void PushA(T Element)
    {
      int BufLaeng = Buffer.Length;
      // A is the most recent element and sits at PtrA; pushing at A moves PtrA one slot back,
      // wrapping from 0 to the last slot.
      if (PtrA == 0)
      {
        PtrA = (UInt16)(BufLaeng - 1);
      }
      else
      {
        --PtrA;
      }
      Buffer[PtrA] = Element;
      // When full, the new element overwrites the oldest (B) slot, so the count stays at the
      // buffer length.
      if (BufLaeng != Aantal)
      {
        ++mAantal;
      }
    }


    /// <param name="Element"></param>
    /// <remarks>
    /// Opmerking: bij t vol is de lengte van de buffer ongewijzigd
    /// </remarks>
    public void PushB(T Element)
    {
      Int32 Lengte = Buffer.Length;
      // A full buffer has its B end right before PtrA, so writing at PtrA and moving PtrA forward
      // replaces the most recent element and makes the new one the oldest.
      if (Aantal == Lengte)
      {
        // volle buffer -> elementen ligger 1 op
        // PtrA wijzigt, PtrB wijzigt (wijst naar PtrA)
        Buffer[PtrA] = Element;
        if (PtrA + 1 == Lengte)
        {
          PtrA = 0;
        }
        else
        {
          ++PtrA;
        }
        return;
      }
      else
      {
        // B lies Aantal slots after A; one subtraction wraps it because PtrA and Aantal are each
        // below the length. Example: length 5, PtrA 3, Aantal 2 gives slot 0.
        int PtrB = (PtrA + Aantal);
        if (PtrB >= Lengte)
        {
          PtrB -= Lengte;
        }
        Buffer[PtrB] = Element;
        ++mAantal;
        return;
      }
    }


    /// <param name="Element"></param>
    /// <returns></returns>
    public bool PopA(out T Element)
    {
      if (0 == Aantal)
      {
        Element = default(T);
        return false;
      }
      Element = Buffer[PtrA];
      // The slot is reset so the buffer holds no reference to a popped element.
      Buffer[PtrA] = default(T);
      Int32 Lengte = Buffer.Length;
      if (PtrA + 1 == Lengte)
      {
        PtrA = 0;
      }
      else
      {
        ++PtrA;
      }
      --mAantal;
      return true;
    }


    /// <param name="Element"></param>
    /// <returns></returns>
    public bool PopB(out T Element)
    {
      if (Aantal == 0)
      {
        Element = default(T);
        return false;
      }
      Int32 Lengte = Buffer.Length;
      // The oldest element is at PtrA + Aantal - 1, wrapped once; PtrA is left unchanged because
      // popping B only shortens the tail.
      int PtrB = PtrA + Aantal - 1;
      if (PtrB >= Lengte)
      {
        PtrB -= Lengte;
      }
      Element = Buffer[PtrB];
      Buffer[PtrB] = default(T);
      --mAantal;
      return true;
    }


    /// <param name="Diepte"></param>
    /// <param name="Element"></param>
    /// <returns></returns>
    /// <exception cref="VerbodenArg_Exceptie"></exception>
    public bool PeekA(UInt32 Diepte, out T Element)
    {
      if (Diepte >= mAantal)
      {
        Element = default(T);
        return false;
      }
      Int32 Lengte = Buffer.Length;
      // Depth 0 is the most recent element; depth counts towards the oldest.
      int PtrD = PtrA + (int)Diepte;
      if (PtrD >= Lengte)
      {
        PtrD -= Lengte;
      }
      Element = Buffer[PtrD];
      return true;
    }


    /// <param name="Diepte"></param>
    /// <param name="Element"></param>
    /// <returns></returns>
    /// <exception cref="VerbodenArg_Exceptie"></exception>
    public bool PeekB(UInt32 Diepte, out T Element)
    {
      if (Diepte >= mAantal)
      {
        Element = default(T);
        return false;
      }
      Int32 Lengte = Buffer.Length;
      // Depth 0 is the oldest element; depth counts towards the most recent, and the depth check
      // keeps this index at or above PtrA.
      int PtrD = PtrA + Aantal - 1 - (int)Diepte;
      if (PtrD >= Lengte)
      {
        PtrD -= Lengte;
      }
      Element = Buffer[PtrD];
      return true;
    }


    /// <summary>
    /// lengte is standaard 0. Na verhoging is inhoud leeg.
    /// </summary>
    /// <param name="NewLengte"></param>
    /// <exception cref="VerbodenArg_Exceptie"></exception>
    public void Resize(UInt16 NewLengte)
    {
      DhDbLog.LogAssert((NewLengte > 0), "COMRNGBF_RESIZ_LENNUL");
      int OldLengte = Buffer.Length;
      // Only a change in length rebuilds the array.
      if (NewLengte == OldLengte)
        return;
      if (Aantal == 0)
      {
        Buffer = new T[NewLengte];
        PtrA = 0;
        return;
      }
      // Shrinking never drops elements: the new length is raised to the current count.
      if (NewLengte < Aantal)
        NewLengte = (UInt16)Aantal;
      T[] NewBuf = new T[NewLengte];
      // The contents are copied in A-to-B order to start at slot 0, in two parts when they wrap
      // past the array end, so PtrA can be reset to 0.
      if (PtrA + Aantal - 1 < OldLengte)
      {
        Array.Copy(Buffer, PtrA, NewBuf, 0, Aantal);
      }
      else
      {
        // N1 elements run from PtrA to the array end; the remaining N2 start at slot 0.
        int N1 = OldLengte - PtrA;
        Array.Copy(Buffer, PtrA, NewBuf, 0, N1);
        int N2 = Aantal - N1;
        Array.Copy(Buffer, 0, NewBuf, N1, N2);
      }
      Buffer = NewBuf;
      PtrA = 0;
    }


    /// <summary>
    /// Aantal elementen in de buffer (off <= Lengte
    /// </summary>
    public UInt16 Aantal { get { return mAantal; } }


    /// <summary>
    /// Ruimte in de buffer
    /// </summary>
    public UInt16 Lengte { get { return (UInt16)Buffer.Length; } }


    /// <summary>
    /// Is de buffer leeg?
    /// </summary>
    public bool IsLeeg { get { return (0 == mAantal); } }


    /// <summary>
    /// Is de buffer vol?
    /// </summary>
    public bool IsVol { get { return (mAantal == Buffer.Length); } }


    /// <summary>
    /// Slots from PtrA for Aantal positions, wrapping, hold the contents; PtrA stays below
    /// Buffer.Length.
    /// </summary>
    T[] Buffer;
    UInt16 PtrA;
    UInt16 mAantal;
  }  // class AldeRenRingBuffer<T>
}  // namespace DorviNo
