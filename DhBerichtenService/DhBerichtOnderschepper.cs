using System;
using System.Windows.Forms;
using IDhBerichtenService;

namespace DhBerichtenService
{
    /// <summary>
    /// Small window that waits for the answer to one message (DhBericht.VerstuurEnWachtOpAntwoord).
    /// When shown it signs itself on with the DBB under the address being replaced, in place of the
    /// mailbox window, and sends the message; the first message that arrives (WM_COPYDATA) is the
    /// answer. Then it signs off and signs the mailbox on again. Without a DBB there is no answer.
    /// </summary>
    public class DhBerichtOnderschepper : Form
    {
        private readonly ePostAdres mWieVervangenWe;
        private readonly IntPtr mPostbus;
        private readonly DhBericht mBericht;

        public DhBerichtOnderschepper(ePostAdres wieVervangenWe, IntPtr handleVanDePostbus, DhBericht bericht)
        {
            mWieVervangenWe = wieVervangenWe;
            mPostbus = handleVanDePostbus;
            mBericht = bericht;
            WachtNogOpAntwoord = true;
            Text = "Wachten op antwoord";
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            Size = new System.Drawing.Size(240, 60);
        }

        public bool WachtNogOpAntwoord { get; private set; }

        public IDhBericht Antwoord { get; private set; }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!DhBericht.MeldJeAanBijDBB(Handle, (int)mWieVervangenWe) || !mBericht.Verstuur())
            {
                Stop(null);
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == DhBerichtAPI.WM_COPYDATA && WachtNogOpAntwoord)
            {
                DhBericht antwoord = DhBericht.LeesDitBericht(m.LParam);
                if (antwoord != null)
                {
                    Stop(antwoord);
                }
                return;
            }
            base.WndProc(ref m);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Stop(null);
            base.OnFormClosed(e);
        }

        private void Stop(IDhBericht antwoord)
        {
            if (!WachtNogOpAntwoord)
            {
                return;
            }
            WachtNogOpAntwoord = false;
            Antwoord = antwoord;
            DhBericht.MeldJeAfBijDBB(Handle);
            if (mPostbus != IntPtr.Zero)
            {
                DhBericht.MeldJeAanBijDBB(mPostbus, (int)mWieVervangenWe);
            }
        }
    }
}
