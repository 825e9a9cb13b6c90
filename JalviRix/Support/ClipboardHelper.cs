using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace JalviRix.Support
{
    /// <summary>
    /// Leest het klembord als tabel, zoals een spreadsheet het neerzet: een rij per regel, cellen gescheiden door tabs.
    /// </summary>
    public static class ClipboardHelper
    {
        /// <summary>
        /// De rijen van het klembord, of null als er geen tekst op staat.
        /// </summary>
        public static List<string[]> ParseClipboardData()
        {
            if (!Clipboard.ContainsText())
                return null;
            return Clipboard.GetText().Replace("\r\n", "\n").TrimEnd('\n').Split('\n').Select(regel => regel.Split('\t')).ToList();
        }
    }
}
