/*
 * Wraps each autocomplete suggestion for expressions together with the Text to insert: a brick, a
 * building part option or a material. Brick entries insert the full path with a leading backslash,
 * option entries insert the name bare or quoted, and material entries are always quoted. Each
 * subclass overrides Equals and GetHashCode consistently, so hash-based collections treat equal
 * entries as one.
 */
using System.Linq;

namespace CylaZo.BlokDefinitie
{
  public abstract class IntellisenseInformatie
  {
    /// <summary>
    /// Only code in this assembly can set it; each derived constructor assigns it exactly once.
    /// </summary>
    public string Text { get; internal set; }
  }

  public class IntellisenseInformatieGebouwbrok : IntellisenseInformatie
  {
    public Gebouwbrok Gebouwbrok { get; }

    public bool IsMateriaalbrok => this.Gebouwbrok is Materiaalbrok;

    public bool IsGebouwdeel => this.Gebouwbrok is Gebouwdeel;

    public bool IsGebouwmodule => this.Gebouwbrok is Gebouwmodule;

    /// <summary>
    /// True for a Gebouwdeel that has a Relatie, or, when Relatie is null or empty, for one with at
    /// least one option carrying a RelatieOverride; any other brick type gives false.
    /// </summary>
    public bool IsGebouwdeelMetCad
    {
      get {
        Gebouwdeel gebouwdeel = this.Gebouwbrok as Gebouwdeel;
        if ( gebouwdeel == null )
        {
          return false;
        }

        if ( string.IsNullOrEmpty( gebouwdeel.Relatie ) )
        {
          return gebouwdeel.Opties.Any( optie => !string.IsNullOrEmpty( optie.RelatieOverride ) );
        }
        
        return true;
      }
    }

    public IntellisenseInformatieGebouwbrok( Gebouwbrok gebouwbrok )
    {
      this.Gebouwbrok = gebouwbrok;
      // If GeefPad yields Blok and Gevel, the text becomes \Blok\Gevel. It is fixed at
      // construction, so a later rename does not update it.
      this.Text = @"\" + string.Join( @"\", gebouwbrok.GeefPad() );
    }

    public override bool Equals( object obj )
    {
      IntellisenseInformatieGebouwbrok other = obj as IntellisenseInformatieGebouwbrok;
      if ( other == null )
      {
        return false;
      }

      // Both the brick and the path text must match, so entries for the same brick built before
      // and after a rename are unequal. The hash combines the same two parts, keeping it
      // consistent with this.
      return other.Gebouwbrok.Equals( this.Gebouwbrok ) && other.Text.Equals( this.Text );
    }

    public override int GetHashCode()
    {
      return this.Gebouwbrok.GetHashCode() ^ this.Text.GetHashCode();
    }
  }

  public class IntellisenseInformatieGebouwdeelOptie : IntellisenseInformatie
  {
    public GebouwdeelOptie Optie { get; }

    public bool IsCadOptie { get; }

    public IntellisenseInformatieGebouwdeelOptie( GebouwdeelOptie optie )
    {
      this.Optie = optie;
      // Same rule as IsGebouwdeelMetCad, applied to the parent, so it does not depend on this
      // option's own override alone.
      this.IsCadOptie = !string.IsNullOrEmpty( optie.Parent.Relatie ) || 
                        optie.Parent.Opties.Any(o => !string.IsNullOrEmpty(o.RelatieOverride));
      // Names stay bare only when every option of the parent is numeric; a single non-numeric
      // sibling makes all of them quoted, for example 2 becomes "2".
      if (optie.Parent.Opties.All(o => o.IsNumeriekeOptie()))
      {
        this.Text = optie.Naam;
      }
      else
      {
        this.Text = "\"" + optie.Naam + "\"";
      }
    }

    public override bool Equals( object obj )
    {
      IntellisenseInformatieGebouwdeelOptie other = obj as IntellisenseInformatieGebouwdeelOptie;
      if ( other == null )
      {
        return false;
      }

      // Identity rests on the option alone; Text plays no part in equality or in the hash.
      return other.Optie.Equals( this.Optie );
    }

    public override int GetHashCode()
    {
      return this.Optie.GetHashCode();
    }
  }

  public class IntellisenseInformatieMateriaalbrokOptie : IntellisenseInformatie
  {
    public Materiaal Materiaal { get; }

    public IntellisenseInformatieMateriaalbrokOptie( Materiaal materiaal )
    {
      this.Materiaal = materiaal;
      this.Text = "\"" + materiaal.Naam + "\"";
    }

    public override bool Equals( object obj )
    {
      IntellisenseInformatieMateriaalbrokOptie other = obj as IntellisenseInformatieMateriaalbrokOptie;
      if ( other == null )
      {
        return false;
      }

      return other.Materiaal.Equals( this.Materiaal );
    }

    public override int GetHashCode()
    {
      return this.Materiaal.GetHashCode();
    }
  }
}
