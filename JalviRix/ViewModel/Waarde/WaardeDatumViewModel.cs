/*
 * Value view model for dates that reads its value from the provider on every get and writes
 * changes back through the object document queue. Datum serves a nullable date and DatumTekst the
 * long date text, while the two range conversions turn dates into text and back.
 */
using System;
using DhObject;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.Support;
using System.Windows.Threading;
using JalviRix.ObjectenLaag;
using JalviRix.Properties;
using DhBasisUI;
using LorsaLin;
using JalviRix.BouwModel;
using Xaml = System.Windows.Markup.XamlWriter;

namespace JalviRix.ViewModel.Waarde
{
  class WaardeDatumViewModel : WaardeViewModel
  {
    public string _DatumTekst;

    public static WaardeDatumViewModel Maak()
    {
      return new WaardeDatumViewModel();
    }

    /// <summary>
    /// Expects a boxed DateTime; the text follows the current culture's long date pattern.
    /// </summary>
    public override string NaarBereikString(object o)
    {
      return ((DateTime)o).ToLongDateString();
    }

    /// <summary>
    /// Text that DateTime.Parse rejects gives null with result false instead of an exception.
    /// </summary>
    public override object VanBereikString(string s, out bool result)
    {
      try
      {
        result = true;
        return DateTime.Parse(s);
      }
      catch (System.FormatException)
      {
        result = false;
        return null;
      }
    }

    public string DatumTekst
    {
      get
      {
        // While the provider is not current, the text is "<wordt berekend>" rather than a date; a
        // missing value shows as empty text.
        if (Provider.IsActueel)
        {
          object waarde = Provider.GeefWaarde();
          if (waarde == null)
          {
            return "";
          }
          else
          {
            return ((DateTime)waarde).ToLongDateString();
          }
        }
        else
        {
          return "<wordt berekend>";
        }
      }
      set
      {
        _DatumTekst = value;
      }
    }

    /// <summary>
    /// Null stands for both a missing value and a provider that is not current.
    /// </summary>
    public DateTime? Datum
    {
      get
      {
        if (Provider.IsActueel)
        {
          object waarde = Provider.GeefWaarde();

          if (waarde != null)
          {
            return (DateTime)waarde;
          }
          else
          {
            return null;
          }
        }
        else
        {
          return null;
        }
      }
      set
      {
        // The write is queued through Context.SubmitObjectDocument rather than done in the setter.
        Context.SubmitObjectDocument(() =>
          {
            Provider.ZetWaarde(value);
          });
      }
    }

    public override string ToString()
    {
      return Datum.ToString();
    }

    public override void UpdateUI()
    {
      this.RaisePropertyChanged("Datum");
      this.RaisePropertyChanged("DatumTekst");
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
