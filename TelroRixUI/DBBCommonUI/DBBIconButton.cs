using System;
using System.Drawing;
using System.Windows.Forms;

namespace DBBCommonUI
{
  /// <summary>
  /// Knop met een icoon uit een ImageList: ImageKeyNormal, onder de muis ImageKeyHot, op een
  /// achtergrond in KwastAchterKleur.
  /// </summary>
  public class DBBIconButton : Button
  {
    private string mImageKeyNormal;

    public string ImageKeyHot { get; set; }

    public string ImageKeyNormal
    {
      get { return mImageKeyNormal; }
      set { mImageKeyNormal = value; this.ImageKey = value ?? string.Empty; }
    }

    public Color KwastAchterKleur
    {
      get { return this.BackColor; }
      set { this.BackColor = value; }
    }

    protected override void OnMouseEnter(EventArgs e)
    {
      if (!string.IsNullOrEmpty(ImageKeyHot))
        this.ImageKey = ImageKeyHot;
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      this.ImageKey = mImageKeyNormal ?? string.Empty;
      base.OnMouseLeave(e);
    }
  }
}
