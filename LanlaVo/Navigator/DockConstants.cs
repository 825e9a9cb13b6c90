/*
 * Holds the navigator pane's title and the fixed Guid that ApplicationCommand uses to register,
 * find and match the pane.
 */
using System;

namespace LanlaVo.Navigator
{
    #region Dockable Pane StandAlone

    public class DockConstants
    {
        // dockable pane constants
        public const string Name = "SOLRADEX Navigator";
        public static readonly Guid Id = new Guid("{37CDAAC3-02B4-48D4-A202-3A467B98E138}");
    }
    #endregion

}
