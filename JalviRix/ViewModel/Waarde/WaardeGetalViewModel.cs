/*
 * Value view model for whole and decimal numbers, edited as text. Reading NumeriekeWaarde gives
 * the provider value as text. Assigning it checks the syntax via DhWaarde and then the model's
 * range via the provider, parses the text by the provider's value type, and queues a set, or a
 * removal for empty text, on the object document.
 */
using System;
using DhObject;
using LorsaLin;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Items.WaardeProvider;
using JalviRix.ViewModel.Events;
using System.Windows.Threading;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using JalviRix.BouwModel;

namespace JalviRix.ViewModel.Waarde
{
  public class WaardeGetalViewModel : WaardeViewModel
  {
    public static WaardeGetalViewModel Maak()
    {
      return new WaardeGetalViewModel();
    }

    private string m_NumeriekWaarde = "";

    /// <summary>
    /// Empty text returns null with result true, since ParseWaarde yields null for it. Text like
    /// "abc", or "3000000000" for an int, is caught and gives result false.
    /// </summary>
    public override object VanBereikString(string s, out bool result)
    {
      try
      {
        result = true;
        return ParseWaarde(s);
      }
      catch (FormatException)
      {
        result = false;
        return null;
      }
      catch (OverflowException)
      {
        result = false;
        return null;
      }
    }

    public override string NaarBereikString(object o)
    {
      return o.ToString();
    }

    public override void UpdateUI()
    {
      this.RaisePropertyChanged("NumeriekeWaarde");
    }

    /// <summary>
    /// Non-empty text must pass DhWaarde.Check for the value type and then IsGeldigVolgensModel;
    /// the first failure supplies melding.
    /// </summary>
    private bool IsWaardeGeldig(string str, out string melding)
    {
      if (str.Length == 0)  // leeg betekent verwijderen
      {
        melding = "";
        return true;
      }
      object waarde = null;

      // controleer eerst met DhWaarde
      DhResultaat r = DhWaarde.Check(Provider.GeefWaardeType(), str);
      if (!r.Resultaat)
      {
        melding = r.Melding;
        return false;
      }

      // als alles in orde maak waarde alsnog
      waarde = DhWaarde.WaardeFromString(Provider.GeefWaardeType(), str);

      // dan controleer of het in het bereik zit
      if (!Provider.IsGeldigVolgensModel(waarde, out melding))
        return false;

      return true;
    }

    private object ParseWaarde(string s)
    {
      object waarde = null;
      if (s.Length > 0)
      {
        if (Provider.GeefWaardeType() == eItemWaardeType.DhInt)
        {
          waarde = Convert.ToInt32(s);
        }
        else if (Provider.GeefWaardeType() == eItemWaardeType.DhDouble)
        {
          s = s.Replace(".", ",");
          waarde = Convert.ToDouble(s);
        }
      }
      return waarde;
    }

    object _ProviderWaarde;
    public string NumeriekeWaarde
    {
      get
      {
        // When the provider is not current, the last text kept in m_NumeriekWaarde is returned
        // unchanged.
        if (Provider.IsActueel)
        {
          object providerWaarde = Provider.GeefWaarde();
          if (providerWaarde == null)
          {
            m_NumeriekWaarde = "";
          }
          else
          {
            m_NumeriekWaarde = providerWaarde.ToString();
          }
          _ProviderWaarde = providerWaarde;
          return m_NumeriekWaarde;
        }
        return m_NumeriekWaarde;
      }
      set
      {
        string melding;
        // Valid text is kept as typed and the parsed value is written later on the object
        // document; empty text parses to null and so removes the value.
        if (IsWaardeGeldig(value, out melding))
        {
          m_NumeriekWaarde = value;
          WaardeIsGeldig = true;
          object waarde = ParseWaarde(value);

          Context.SubmitObjectDocument(() =>
            {
              if (waarde == null)
              {
                Provider.VerwijderWaarde();
              }
              else
              {
                Provider.ZetWaarde(waarde);
              }
            }
            );
        }
        else
        {
          // Invalid text is not kept; raising the property makes the binding read the getter
          // again, which shows the current value instead.
          this.RaisePropertyChanged("NumeriekeWaarde");
          if (melding.Length > 0)
          {
            GebruikerBerichtEvent.Stuur(melding, null);
          }
        }
      }
    }

    void ZetWaardeIntern(object waarde)
    {
    }

    public override bool DubbelKlik(bool voorBereik)
    {
      return false;
    }

    public override bool IsTypeWijzigbaar()
    {
      return true;
    }
  }
}
