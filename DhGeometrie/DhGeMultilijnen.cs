using System;
using System.Runtime.InteropServices;

namespace DhGeometrie
{
  /// <summary>Array van multilijnen</summary>
  [ClassInterface(ClassInterfaceType.None)]
  [Guid("5B43E0BE-4FD1-4C56-A748-16C2D5040DF6")]
  public class DhGeMultilijnen : DhGeObjecten<DhGeMultilijn>
  {
    /// <summary>Schaal waarvoor de multilijnen gelden</summary>
    private Int32 mSchaal;

    /// <summary>Constructor</summary>
    public DhGeMultilijnen() 
      : base()
    {
      // A scale of 0 is the default for a new or pre-sized list.
      mSchaal = 0;
    }

    /// <summary>Constructor</summary>
    public DhGeMultilijnen(DhGeMultilijnen Objecten)
      : base(Objecten)
    {
      mSchaal = Objecten.mSchaal;
    }
    
    /// <summary>Constructor</summary>
    public DhGeMultilijnen(int Aantal)
      : base(Aantal)
    {
      mSchaal = 0;
    }

    public override string TypeNaam
    {
      get { return "Multilijnen"; }
    }

    public Int32 Schaal
    {
      get { return mSchaal; }
      set { mSchaal = value; }
    }

    /// <summary>
    /// Kopieert het object
    /// <br/>public virtual object Copy()
    /// </summary>
    /// <returns></returns>
    public override object Copy()
    {
      return new DhGeMultilijnen(this);
    }

    /// <summary>
    /// Geeft de inhoud van het object naar 'Console'
    /// <br/>
    /// divirsie pas deze code voor tijdelijk debuggen soms aan
    /// </summary>
    public override void Dump()
    {
      // divirsie pas deze code voor tijdelijk debuggen soms aan

      Console.Write("Object: ");
      Console.WriteLine("DhGeMultilijnen");
      Console.Write("Schaal: ");
      Console.WriteLine(mSchaal);

      base.Dump();
    }

    /// <summary>Geeft bij een index het multilijn object</summary>
    /// <param name="Index">Positie index</param>
    public new DhGeMultilijn this[Int32 Index]
    {
      get { return (DhGeMultilijn)base[Index]; }
      set { base[Index] = value; }
    }

    /// <summary>Access line</summary>
    public new DhGeMultilijn Last
    {
      get { return base.Last as DhGeMultilijn; }
      set { base.Last = value; }
    }
    
    public void Transformeer(DhGeTransformatie Trans)
    {
      // Parent is detached during the loop and restored after it, so each element's transformation
      // runs without a link from this list to its parent.
      DhGeObject Parent = this.Parent;
      this.Parent = null;

      for (int i = 0;i < Count;i++)
      {
        this[i].Transformeer(Trans);
      }
      this.Parent = Parent;
    }
  };
}
