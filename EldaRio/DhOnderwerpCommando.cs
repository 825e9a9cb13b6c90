/*
 * Holds the per-topic state of one menu or toolbar command: visibility, enabled and checked flags,
 * text, a tag, and click and update handlers, all tied to a topic object. OnClick first runs
 * OnUpdate and dispatches the click only if the command is still enabled afterwards. A failing
 * update handler disables the command. A failure counter shared by every instance limits the error
 * dialog to the first three failures in the whole program. NeemOver copies the display state from
 * another instance.
 */
using System;
using System.Windows.Forms;
using LorsaLin;

namespace EldaRio
{
    // Dit commando is gekoppeld aan een onderwerp

    public class DhOnderwerpCommando
    {
        /// <summary>
        /// Leaves mToolbarVisible at its field default of false, while the topic constructor sets
        /// it to true. mOnderwerp stays null, so a collection lookup for a null topic finds this
        /// instance.
        /// </summary>
        public DhOnderwerpCommando()
        {
            mOnderwerp = null;
            mTekst = "";
            mTag = null;
            mClickHandler = null;
            mUpdateHandler = null;
        }

        /// <summary>
        /// DhOnderwerpCommandos matches topics by reference, so later lookups must pass this same
        /// object.
        /// </summary>
        public DhOnderwerpCommando(object Onderwerp)
        {
            mToolbarVisible = true;
            mOnderwerp = Onderwerp;
            mTekst = "";
            mTag = null;
            mClickHandler = null;
            mUpdateHandler = null;
        }

        // Getters/Setters

        public object Onderwerp
        {
            get { return mOnderwerp; }
        }

        public bool Enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; }
        }

        public bool Checked
        {
            get { return mChecked; }
            set { mChecked = value; }
        }

        public bool MenuVisible
        {
            get { return mMenuVisible; }
            set { mMenuVisible = value; }
        }

        public bool ToolbarVisible
        {
            get { return mToolbarVisible; }
            set { mToolbarVisible = value; }
        }

        public string Tekst
        {
            get { return mTekst; }
            set { mTekst = value; }
        }

        public object Tag
        {
            get { return mTag; }
            set { mTag = value; }
        }

        // Events

        public event DhClickHandler ClickHandler
        {
            // Delegates are combined by hand. Removing the last handler sets the field back to
            // null, which is what OnUpdate and OnClick test.
            add { mClickHandler = mClickHandler + value; }
            remove { mClickHandler = mClickHandler - value; }
        }

        public event DhUpdateHandler UpdateHandler
        {
            add { mUpdateHandler = mUpdateHandler + value; }
            remove { mUpdateHandler = mUpdateHandler - value; }
        }

        // Acties

        public void OnUpdate(DhCommando Commando)
        {
            // Without an update handler, mEnabled keeps whatever value it last had.
            if (mUpdateHandler != null)
            {
                try
                {
                    mUpdateHandler(Commando);
                }
                catch (Exception E)
                {
                    // The command stays disabled until the Enabled setter or NeemOver turns it on
                    // again, so OnClick skips the click handler from now on.
                    mEnabled = false;
                    // The counter is static, so failures of all commands share it. The first
                    // failure makes it 1 and the text says two more times. The third makes it 0.
                    // From the fourth failure on no dialog appears, but the command is still
                    // disabled.
                    mAantalKerenFout++;
                    if (mAantalKerenFout <= 3)
                    {
                        MessageBox.Show(
			    "Het menu-systeem kan niet goed meer geupdate worden.\n" +
			    "Dat betekent dat het programma onbetrouwbaar wordt.\n" +
			    "Deze fout moet eruit en daarom moet je hem NU melden aan Kees.\n" +
			    "Geef aan dat het gaat om: " + Commando.Tekst + "\n" +
			    "en geef aan welke bouwobjecten, deelobjecten, kenmerken en eigenschappen geselecteerd stonden.\n" +
			    "Deze mededeling komt nog " + (3 - mAantalKerenFout) + " keer en wordt dan uitgeschakeld.\n\n" +
			    "Foutmelding: " + E.ToString(), "Kees heeft weer geblunderd", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                }
            }
        }

        public void OnClick(DhCommando Commando)
        {
            if (mClickHandler != null)
            {
                // Refreshes mEnabled right before dispatch. With no click handler, neither the
                // update nor the click runs.
                OnUpdate(Commando);
                if (mEnabled)
                {
                    mClickHandler(Commando);
                }
            }
        }

        /// <summary>
        /// Copies only the five display fields. The topic, tag and both handlers of this instance
        /// stay as they are.
        /// </summary>
        public void NeemOver(DhOnderwerpCommando CO)
        {
            // Koppel aan veranderbare elementen
        	this.mMenuVisible = CO.mMenuVisible;
			this.mToolbarVisible = CO.mToolbarVisible;
        	this.mEnabled = CO.mEnabled;
        	this.mChecked = CO.mChecked;
        	this.mTekst = CO.mTekst;
        }

        private bool mMenuVisible = true;
        private bool mToolbarVisible = false;
        private bool mEnabled = true;
        private bool mChecked = false;
        private string mTekst;
		private object mTag;
        private object mOnderwerp;
        private DhClickHandler mClickHandler;
        private DhUpdateHandler mUpdateHandler;
		/// <summary>
		/// Static and never reset, so it counts for the rest of the process.
		/// </summary>
		private static int mAantalKerenFout;
    }
}
