/*
 * An immutable message handed to BerichtControl.Toon. The constructor fixes status, title and
 * text, and they can only be read afterwards. ToonBericht uses Status for the colour and icon and
 * Titel and Melding for the two labels.
 */
using TelroRix;

namespace TelroRixUI
{
  public class BerichtControlItem
  {
    private bool mOnthouden = false;
    public bool Onthouden
    {
      get { return mOnthouden; }
    }
    private DhKozijnErrorEnum mStatus = DhKozijnErrorEnum.Melding;
    public DhKozijnErrorEnum Status
    {
      get { return this.mStatus; }
    }
    private string mTitel = string.Empty;
    public string Titel
    {
      get { return this.mTitel; }
    }
    private string mMelding = string.Empty;
    public string Melding
    {
      get { return this.mMelding; }
    }

    public BerichtControlItem(DhKozijnErrorEnum status, string titel, string melding)
    {
      this.mStatus = status;
      this.mTitel = titel;
      this.mMelding = melding;
      this.mOnthouden = true;
    }
  }
}
