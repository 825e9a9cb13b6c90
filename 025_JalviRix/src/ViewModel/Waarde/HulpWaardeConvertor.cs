using LorsaLin;
using GalaSoft.MvvmLight.Command;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Items.WaardeProvider;

namespace JalviRix.ViewModel.Waarde
{
  /// <summary>
  /// Factory that picks the value view model for a value type of a provider.
  /// </summary>
  public class HulpWaardeConvertor
  {
    /// <summary>
    /// Is een Waarde fabriek met een losse provider
    /// </summary>
    public static WaardeViewModel MaakWaardeViewModelLos(eItemWaardeType itemType)
    {
      return MaakWaardeViewModel(LosseProvider.Maak(itemType, null));
    }

    /// <summary>
    /// Types without a screen here (pinch value, list item, grid template, range, none) give null;
    /// Int32 and Double share the number view model.
    /// </summary>
    private static WaardeViewModel MaakWaardeViewModelIntern(eItemWaardeType itemType)
    {
      WaardeViewModel vm = null;
      switch (itemType)
      {
        case eItemWaardeType.String:
          vm = WaardeStringViewModel.Maak();
          break;
        case eItemWaardeType.Geometrie:
          vm = WaardeGeometrieViewModel.Maak();
          break;
        case eItemWaardeType.Logisch:
          vm = WaardeLogischViewModel.Maak();
          break;
        case eItemWaardeType.Int32:
          vm = WaardeGetalViewModel.Maak();
          break;
        case eItemWaardeType.Double:
          vm = WaardeGetalViewModel.Maak();
          break;
        case eItemWaardeType.Opbouw:
          vm = WaardeOpbouwViewModel.Maak();
          break;
        case eItemWaardeType.Afbeelding:
          vm = WaardeAfbeeldingenViewModel.Maak();
          break;
        case eItemWaardeType.TekstBestanden:
          vm = WaardeTekstBestandenViewModel.Maak();
          break;
        case eItemWaardeType.Bestanden:
          vm = WaardeBestandenViewModel.Maak();
          break;
        case eItemWaardeType.Kleur:
          vm = WaardeKleurViewModel.Maak();
          break;
        case eItemWaardeType.Datum:
          vm = WaardeDatumViewModel.Maak();
          break;
        case eItemWaardeType.Bestek:
          vm = WaardeBestekViewModel.Maak();
          break;
        case eItemWaardeType.AfbeeldStijl:
          vm = WaardeAfbeeldStijlViewModel.Maak();
          break;
        case eItemWaardeType.Cuf:
          vm = WaardeCufViewModel.Maak();
          break;
        case eItemWaardeType.Point:
          vm = WaardePuntViewModel.Maak();
          break;
        case eItemWaardeType.KnijpWaarde:
        case eItemWaardeType.LijstItem:
        case eItemWaardeType.GridTemplate:
        case eItemWaardeType.Range:
        case eItemWaardeType.Geen:
          vm = null;
          break;
      }
      return vm;
    }

    /// <summary>
    /// A type that maps to null makes vm null, so ZetProvider throws for those types; callers must
    /// only pass types that have a view model.
    /// </summary>
    public static WaardeViewModel MaakWaardeViewModel(WaardeProvider provider)
    {
      WaardeViewModel vm = MaakWaardeViewModelIntern(provider.GeefWaardeType());
      vm.ZetProvider(provider);
      return vm;
    }

  }
}
