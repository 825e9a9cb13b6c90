/*
 * Renames a building brick and rewrites every textual reference to it across one Woning.
 * UpdateReferenties is the entry point: it works out the old name and the new path once, then
 * walks each part of the model in turn. Almost every rewrite goes through the two WijzigReferentie
 * overloads. The generic one reads and writes a string property, chosen by a lambda, through
 * reflection; the static one rewrites a single expression string. Bricks themselves are only
 * updated when a dependency resolves, through MaakReferentieAbsoluut, to the old path.
 * Materialisation rules are matched on the whole path rather than on the name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using CylaZo.Dependencies;

namespace CylaZo.BlokDefinitie
{
  /// <summary>
  /// Holds only the Woning it works on; every pass mutates that model's objects in place.
  /// </summary>
  public class GebouwbrokHernoemer
  {
    private readonly Woning mWoning;

    public GebouwbrokHernoemer( Woning woning )
    {
      this.mWoning = woning;
    }

    /// <summary>
    /// oudPad must hold at least one segment, because Last() throws on an empty list.
    /// nieuweReferentie is oudPad.Init() with nieuweNaam appended. The brick pass runs first and is
    /// the only one that also rewrites dependency paths. The middle passes rewrite expression text
    /// by name only, and the last pass rewrites by full path.
    /// </summary>
    public void UpdateReferenties( List<string> oudPad, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      string oudeNaam = oudPad.Last();
      List<string> nieuweReferentie = oudPad.Init().Append( nieuweNaam ).ToList();
      this.UpdateReferentiesInGebouwbrokken( oudPad, oudeNaam, nieuweReferentie, nieuweNaam, isSiteReferentie, isModule );
      this.UpdateReferentiesInNabewerkingsRecepten( oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.UpdateReferentiesInCameraStandpunten( oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.UpdateReferentiesInWeergaves( oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.UpdateReferentiesInElementen( oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.UpdateReferentiesInTypologieen( oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.UpdateReferentiesInAfbeeldvolgordes( oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.UpdateReferentiesInTekeningVereisten( oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.UpdateReferentiesInBouwlagen( oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.UpdateReferentiesInMaterialisatieRegels( oudPad, nieuweReferentie );
    }

    private void UpdateReferentiesInAfbeeldvolgordes( string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      foreach (
        ObservableKeyValuePair<string, ObservableCollection<AfbeeldInformatie>> typologie in mWoning.AfbeeldVolgordes )
      {
        foreach (AfbeeldInformatie afbeeldinstructie in typologie.Value)
        {
          // Only the Prioriteit text of each entry is rewritten; the typology keys of
          // AfbeeldVolgordes are left alone.
          this.WijzigReferentie( afbeeldinstructie, t => t.Prioriteit, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        }
      }
    }

    private void UpdateReferentiesInBouwlagen( string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      foreach (Bouwlaag bouwlaag in mWoning.BouwlaagDefinities.Bouwlagen)
      {
        this.WijzigReferentie( bouwlaag, t => t.VloerDikte, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( bouwlaag, t => t.BovenkantVloer, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( bouwlaag, t => t.VrijeHoogte, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      }
    }

    private void UpdateReferentiesInTekeningVereisten( string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      foreach (ObservableKeyValuePair<string, string> tekeningVereiste in mWoning.TekeningVereisten)
      {
        // Every value is written back through the indexer, whether or not its text changed; a null
        // value stays null because the static overload returns null for it.
        mWoning.TekeningVereisten[tekeningVereiste.Key] = WijzigReferentie(tekeningVereiste.Value, oudeNaam,
          nieuweNaam, isSiteReferentie ,isModule);
      }
    }

    private void UpdateReferentiesInTypologieen( string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      foreach (Typologie typologie in mWoning.Typologieen)
      {
        // Five expression properties per typology; any that is null or empty is skipped inside
        // WijzigReferentie.
        this.WijzigReferentie( typologie, t => t.SpiegelVereiste, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( typologie, t => t.SpiegelFormule, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( typologie, t => t.OffsetX, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( typologie, t => t.OffsetY, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( typologie, t => t.OffsetZ, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      }
    }

    private void UpdateReferentiesInElementen( string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      // Block-level and house-level elements get identical treatment; each call recurses into cost
      // rules and sub-elements.
      foreach (Element element in mWoning.ElementenLijst.BlokElementen)
      {
        this.UpdateReferentiesInElement( element, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      }

      foreach (Element element in mWoning.ElementenLijst.WoningElementen)
      {
        this.UpdateReferentiesInElement( element, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      }
    }

    /// <summary>
    /// Walks one element tree depth first: its own two expressions, then each cost rule with its
    /// sub cost rules, then each sub-element by recursion, so the nesting depth sets the recursion
    /// depth.
    /// </summary>
    private void UpdateReferentiesInElement( Element element, string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      this.WijzigReferentie( element, e => e.Vereist, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.WijzigReferentie( element, e => e.Hoeveelheid, oudeNaam, nieuweNaam, isSiteReferentie, isModule );

      foreach (NieuweKostenRegel r in element.KostenRegels)
      {
        this.UpdateReferentiesInKostenRegel( r, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      }

      foreach (Element e in element.SubElementen)
      {
        this.UpdateReferentiesInElement( e, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      }
    }

    private void UpdateReferentiesInKostenRegel( NieuweKostenRegel kostenRegel, string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      this.WijzigReferentie( kostenRegel, r => r.Hoeveelheid, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.WijzigReferentie( kostenRegel, r => r.Eenheidsprijs, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.WijzigReferentie( kostenRegel, r => r.Investeringsprijs, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.WijzigReferentie( kostenRegel, r => r.GehanteerdePrijs, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.WijzigReferentie( kostenRegel, r => r.GehanteerdeInvesteringsPrijs, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.WijzigReferentie( kostenRegel, r => r.Vereist, oudeNaam, nieuweNaam, isSiteReferentie, isModule );

      foreach (SubKostenRegel r in kostenRegel.SubKostenRegels)
      {
        this.UpdateReferentiesInSubKostenRegel( r, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      }
    }

    /// <summary>
    /// Sub cost rules carry four of the six expression properties of a cost rule and have no
    /// further nesting.
    /// </summary>
    private void UpdateReferentiesInSubKostenRegel( SubKostenRegel subKostenregel, string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      this.WijzigReferentie( subKostenregel, r => r.Hoeveelheid, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.WijzigReferentie( subKostenregel, r => r.Eenheidsprijs, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.WijzigReferentie( subKostenregel, r => r.GehanteerdePrijs, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      this.WijzigReferentie( subKostenregel, r => r.Vereist, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
    }

    private void UpdateReferentiesInNabewerkingsRecepten( string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      // Recipes are reached through every Gebouwdeel; for each input rule, both the Conditie and
      // every value in Waardes are rewritten, the latter through the dictionary indexer.
      foreach (Gebouwdeel gebouwdeel in mWoning.AlleGebouwdelen)
      {
        foreach (NabewerkingsRecept recept in gebouwdeel.NabewerkingsRecepten)
        {
          foreach (ReceptInvoerRegel invoerRegel in recept.Invoer.ReceptInvoerRegels)
          {
            this.WijzigReferentie( invoerRegel, r => r.Conditie, oudeNaam, nieuweNaam, isSiteReferentie, isModule );

            foreach (ObservableKeyValuePair<string, string> receptInvoerRegel in invoerRegel.Waardes)
            {
              invoerRegel.Waardes[receptInvoerRegel.Key] = WijzigReferentie(receptInvoerRegel.Value, oudeNaam, nieuweNaam, isSiteReferentie, isModule);
            }
          }
        }
      }
    }

    /// <summary>
    /// Matches the old path joined with backslashes inside brackets, with an optional leading
    /// backslash, case-sensitively; Regex.Escape makes the joining backslashes literal. The
    /// replacement never has a leading backslash. Example: old path Blok, Gevel and new path Blok,
    /// Front turn both [\Blok\Gevel] and [Blok\Gevel] into [Blok\Front]. [\Blok\Gevel\Raam] is not
    /// matched, because the closing bracket must follow the last segment directly.
    /// </summary>
    private void UpdateReferentiesInMaterialisatieRegels( List<string> oudPad, List<string> nieuwPad )
    {
      string oud = @"\[\\?" + Regex.Escape( string.Join( @"\", oudPad ) ) + @"\]";
      string nieuw = "[" + string.Join(@"\", nieuwPad) + "]";

      foreach (MaterialisatieRegel regel in mWoning.MaterialisatieRegels)
      {
        // Rules without an expression are skipped, since Regex.Replace does not accept null input.
        if (regel.Expressie != null)
        {
          regel.Expressie = Regex.Replace(regel.Expressie, oud, nieuw);
        }
      }
    }

    private void UpdateReferentiesInWeergaves( string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      foreach (Weergave weergave in mWoning.Weergaves)
      {
        foreach (WeergaveIcoon icoon in weergave.Iconen)
        {
          this.WijzigReferentie( icoon, c => c.Vereist, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        }
      }
    }

    private void UpdateReferentiesInCameraStandpunten( string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      // Position, target and Afsnijden are all expression strings and get the same name rewrite.
      foreach (CameraStandpunt camera in mWoning.CameraStandpunten)
      {
        this.WijzigReferentie( camera, c => c.X, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( camera, c => c.Y, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( camera, c => c.Z, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( camera, c => c.DoelX, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( camera, c => c.DoelY, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( camera, c => c.DoelZ, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
        this.WijzigReferentie( camera, c => c.Afsnijden, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      }
    }

    /// <summary>
    /// The outer query is turned into a list with ToList before any dependency Pad is changed, so
    /// the selection reflects the paths as they were at the start. A brick qualifies when any of
    /// its dependencies, made absolute and lowercased segment by segment, equals oudPad lowercased.
    /// That comparison ignores case but not segment order. Bricks with no such dependency keep all
    /// their expressions unchanged, even if their text mentions oudeNaam.
    /// </summary>
    private void UpdateReferentiesInGebouwbrokken( List<string> oudPad, string oudeNaam, List<string> nieuwPad, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      // Wijzig eerst de dependencies van de gebouwbrokken die op het pad zelf gedefinieerd staan
      foreach ( Gebouwbrok gebouwbrok in this.mWoning.AlleGebouwbrokken.Where( brok =>
        brok.Dependencies.Any( dependency =>
          this.MaakReferentieAbsoluut( dependency.Pad, nieuweNaam, brok ).Select( s => s.ToLowerInvariant())
            .SequenceEqual( oudPad.Select( s => s.ToLowerInvariant() ) ) ) )
        .ToList() )
      {
        // Alleen de hernoemde brok wordt meegenomen in het overzicht, de anderen hoeven we niet te scopen
        if ( !this.mWoning.GebouwbrokkenInScope( gebouwbrok, true, false ).Any( inScope => inScope.Naam == oudeNaam ) )
        {
          // We kunnen echter wel het geval hebben dat de brok buiten de scope valt, maar wel het zelfde pad heeft
          // De referentie in de brok is een absolute wijze van dat de referentie buiten scoop wordt gezet
          // In dat geval moet de absolute referentie namen worden aangepast aangezien de brok naam wordt aangepast
          foreach ( PadDependency dependency in
            gebouwbrok.Dependencies.Where( dependency =>
              this.MaakReferentieAbsoluut( dependency.Pad, nieuweNaam, gebouwbrok ).Select( s => s.ToLowerInvariant() )
                .SequenceEqual( oudPad.Select( s => s.ToLowerInvariant() ) ) ) )
          {
            // Every matching dependency receives the same nieuwPad list instance, so later changes
            // to that list show up in all of them.
            dependency.Pad = nieuwPad;
          }

          // Only these three brick types get their expressions rewritten; any other brick type
          // only has its dependency paths updated.
          if ( gebouwbrok is Gebouwdeel )
          {
            Gebouwdeel gebouwdeel = gebouwbrok as Gebouwdeel;
            this.WijzigReferentie( gebouwdeel, g => g.Relatie, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
            this.WijzigReferentie( gebouwdeel, g => g.Vereist, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
            this.WijzigReferentie( gebouwdeel, g => g.Rotatie, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
            this.WijzigReferentie( gebouwdeel, g => g.X, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
            this.WijzigReferentie( gebouwdeel, g => g.Y, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
            this.WijzigReferentie( gebouwdeel, g => g.Z, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
            // Exact, case-sensitive comparison: this field holds a bare name, so it is replaced
            // whole rather than through the expression patterns.
            if ( gebouwdeel.PlaatsingspuntGebouwdeel == oudeNaam )
            {
              gebouwdeel.PlaatsingspuntGebouwdeel = nieuweNaam;
            }
            foreach ( GebouwdeelOptie optie in gebouwdeel.Opties )
            {
              foreach ( ObservableKeyValuePair<Typologie, string> plaatje in optie.AfbeeldingenPerTypologie )
              {
                // Writes the Value property of the pair itself through reflection, so that
                // property must be settable; the Typologie key is left as is.
                this.WijzigReferentie( plaatje, p => p.Value, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
              }
              this.WijzigReferentie( optie, o => o.OffsetX, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
              this.WijzigReferentie( optie, o => o.OffsetY, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
              this.WijzigReferentie( optie, o => o.OffsetZ, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
              this.WijzigReferentie( optie, o => o.RelatieOverride, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
              this.WijzigReferentie( optie, o => o.Vereist, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
            }
          }
          else if ( gebouwbrok is Materiaalbrok )
          {
            this.WijzigReferentie( gebouwbrok as Materiaalbrok, g => g.Vereist, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
          }
          else if ( gebouwbrok is Gebouwmodule )
          {
            this.WijzigReferentie( gebouwbrok as Gebouwmodule, g => g.Vereist, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
          }
        }
      }
    }

    /// <summary>
    /// The lambda must be a plain property access such as t =&gt; t.Vereist. Its body is cast to
    /// MemberExpression and its member to PropertyInfo, so a field or a method call makes those
    /// casts throw InvalidCastException. The property also needs a setter. Null or empty values are
    /// left untouched; otherwise the setter is called with the result even when the text did not
    /// change.
    /// </summary>
    private void WijzigReferentie<T>( T obj, Expression<Func<T, string>> property, string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule )
    {
      PropertyInfo pi = ( PropertyInfo ) ( ( MemberExpression ) property.Body ).Member;
      string currentValue = ( string ) pi.GetValue( obj, null );

      if ( string.IsNullOrEmpty( currentValue ) )
      {
        return;
      }

      string replaced = WijzigReferentie( currentValue, oudeNaam, nieuweNaam, isSiteReferentie, isModule );
      pi.SetValue( obj, replaced, null );
    }

    /// <summary>
    /// Checks three modes in order: site, then module, then the default pattern, so
    /// isSiteReferentie wins when both flags are set. In the default pattern, each segment before
    /// the name must end in a backslash. The old name therefore has to be the whole last segment:
    /// [GroteGevel] is not changed when renaming Gevel, while [gevel] is, because case is ignored.
    /// </summary>
    private static string WijzigReferentie(string expressie, string oudeNaam, string nieuweNaam, bool isSiteReferentie, bool isModule)
    {
      if (expressie == null)
      {
        return null;
      }
      if (isSiteReferentie)
      {
        // Plain ordinal text replacement that respects case; only the exact form [site:old],
        // without spaces, changes.
        return expressie.Replace("[site:" + oudeNaam + "]", "[site:" + nieuweNaam + "]");
      }

      // Example: renaming Gevel to Front turns [\Blok\gevel\Raam] into [\Blok\Front\Raam],
      // ignoring case, but leaves [\Blok\Gevel] alone because no backslash follows the name.
      if (isModule)
      {
        // The module name is escaped before it is inserted into the pattern; the name must sit
        // between two backslashes.
        return Regex.Replace( expressie, @"\\" + Regex.Escape( oudeNaam ) + @"\\", @"\" + nieuweNaam + @"\", RegexOptions.IgnoreCase );
      }

      // Matches [name], [\path\name], and [linkerbuur: ...name] or [rechterbuur: ...name], keeping
      // the prefix in group 1. Example: [linkerbuur:\Blok\Gevel] becomes [linkerbuur:\Blok\Front].
      // The name is escaped.
      return Regex.Replace(expressie, @"\[(((linker|rechter)buur\s*:\s*)?\\?([^\\]+\\)*?)" + Regex.Escape(oudeNaam) + @"\]",
        @"[${1}" + nieuweNaam + @"]", RegexOptions.IgnoreCase);
    }

    /// <summary>
    /// Produces a path that can be compared with oudPad; an empty pad throws on First(). A leading
    /// empty segment marks an absolute path, for which pad.Tail() is returned. A path with more
    /// than one segment is read relative to the brick, by prefixing gebouwbrok.GeefPad().Init().
    /// </summary>
    private List<string> MaakReferentieAbsoluut( IEnumerable<string> pad, string nieuweNaam, Gebouwbrok gebouwbrok )
    {
      // Als het pad absoluut is, hoeft er niets aangepast te worden aangezien voor deze brok het absolute pad al bestaand is
      if ( pad.First() == "" )
      {
        return pad.Tail().ToList();
      }

      // Als deze brok niet echt bestaat op het relative pad, dan krijg je de verwachtte naam te zien. Dit validen we met een element > 1
      if ( pad.Tail().Any() )
      {
        return gebouwbrok.GeefPad().Init().Concat( pad ).ToList();
      }

      // A single name is resolved by looking up an in-scope brick called nieuweNaam, not the name
      // in the reference. That brick's location is then joined with the reference's own name, so
      // an unchanged reference to the old name yields the path it used to point at.
      Gebouwbrok hernoemdeBrok = this.mWoning.GebouwbrokkenInScope( gebouwbrok, true, true ).FirstOrDefault( brok => brok.Naam == nieuweNaam );
      if ( hernoemdeBrok == null )
      {
        // An empty list never equals a non-empty oudPad, so a single-name dependency that cannot
        // be resolved is never matched.
        return new List<string>();
      }

      return hernoemdeBrok.GeefPad().Init().Append( pad.Last() ).ToList();
    }
  }
}
