/*
 * Declares, inside the partial Kozijn2DontwerpControl class, five public delegate types for its
 * notifications; one takes a plain EventArgs and the other four each take their own event-args
 * class for info changes, placement changes, selection changes and vulling-position selection.
 */
using System;
using System.Windows.Forms;
using DhDocument;
using Dh2DViewer;
using DhGebouwModel;
using DhGeometrie;
using TelroRix;
using TorleVel;
using DhKleurenUI;
using DhObject;
using FenleRex;
using GalreLin;

namespace TelroRixUI
{
    public partial class Kozijn2DontwerpControl : UserControl
    {
        public delegate void KozijnGewijzigdDelegate(object sender, EventArgs e);
        public delegate void KozijnInfoGewijzigDelegate(object sender, DhKozijnInfoGewijzigdEventArgs e);
        public delegate void KozijnPlaatsingGewijzigdDelegate(object sender, DhKozijnPlaatsingGewijzigdEventArgs e);
        public delegate void SelectieGewijzigdDelegate(object sender, DhKozijnPlaatsingSelectieEventArgs e);
        public delegate void VullingPlaatsSelectieGewijzigdDelegate(object sender, DhKozijnVullingPlaatsSelectieEventArgs e);
    }
}
