/*
 * Factory that picks the value view model class matching an item value type and attaches a
 * provider to it. MaakWaardeViewModel reads the type from the provider, lets the internal switch
 * build an empty view model, then hands the provider over. MaakWaardeViewModelLos does the same
 * with a provider made by LosseProvider.Maak for a bare type.
 */
using LorsaLin;
using GalaSoft.MvvmLight.Command;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Items.WaardeProvider;

namespace JalviRix.ViewModel.Waarde
{
  public class HulpWaardeConvertor
  {
    /// <summary>
    /// Is een Waarde fabriek met een losse provider
    /// </summary>
    public static WaardeViewModel MaakWaardeViewModelLos(eItemWaardeType itemType)
    {
      return MaakWaardeViewModel(LosseProvider.Maak(itemType, null));
    }

    private static WaardeViewModel MaakWaardeViewModelIntern(eItemWaardeType itemType)
    {
      WaardeViewModel vm = null;
      switch (itemType)
      {
        case eItemWaardeType.DhString:
          vm = WaardeStringViewModel.Maak();
          break;
        case eItemWaardeType.DhGeometrie:
          vm = WaardeGeometrieViewModel.Maak();
          break;
        case eItemWaardeType.DhBool:
          vm = WaardeLogischViewModel.Maak();
          break;
        // Whole numbers and doubles share one view model, which tells them apart later by asking
        // its provider for the value type.
        case eItemWaardeType.DhInt:
          vm = WaardeGetalViewModel.Maak();
          break;
        case eItemWaardeType.DhDouble:
          vm = WaardeGetalViewModel.Maak();
          break;
        case eItemWaardeType.DhOpbouw:
          vm = WaardeOpbouwViewModel.Maak();
          break;
        case eItemWaardeType.DhAfbeeldingen:
          vm = WaardeAfbeeldingenViewModel.Maak();
          break;
        case eItemWaardeType.DhTekstBestanden:
          vm = WaardeTekstBestandenViewModel.Maak();
          break;
        case eItemWaardeType.DhBestanden:
          vm = WaardeBestandenViewModel.Maak();
          break;
        case eItemWaardeType.DhKleur:
          vm = WaardeKleurViewModel.Maak();
          break;
        case eItemWaardeType.DhDatum:
          vm = WaardeDatumViewModel.Maak();
          break;
        case eItemWaardeType.DhBestek:
          vm = WaardeBestekViewModel.Maak();
          break;
        case eItemWaardeType.DhAfbeeldStijl:
          vm = WaardeAfbeeldStijlViewModel.Maak();
          break;
        case eItemWaardeType.DhCuf:
          vm = WaardeCufViewModel.Maak();
          break;
        case eItemWaardeType.DhPunt:
          vm = WaardePuntViewModel.Maak();
          break;
        // These two types, and any value not listed in the switch, yield no view model.
        case eItemWaardeType.DhBereik:
        case eItemWaardeType.DhOnbepaald:
          vm = null;
          break;
      }
      return vm;
    }

    public static WaardeViewModel MaakWaardeViewModel(WaardeProvider provider)
    {
      WaardeViewModel vm = MaakWaardeViewModelIntern(provider.GeefWaardeType());
      // The provider is attached only after construction, because every Maak call in the switch
      // takes no arguments.
      vm.ZetProvider(provider);
      return vm;
    }

  }
}
