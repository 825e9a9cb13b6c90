using System;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using RevitWoonConnect.ConvertBCB;

namespace RevitWoonConnect.ConvertBELNELOR
{
    public partial class frmExternalEventDialog : Form
    {
        /// <summary>
        /// Null when the form is built with the parameterless constructor. RaiseEvent then cannot
        /// be used.
        /// </summary>
        private ExternalEvent m_ExEvent;
        private RequestHandler m_Handler;

        public frmExternalEventDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Construct our Form with parameters used for our external event.
        /// </summary>
        /// <param name="exEvent">The ExternalEvent Object</param>
        /// <param name="handler">The event handler</param>
        public frmExternalEventDialog(ExternalEvent exEvent,
            RequestHandler handler)
        {
            InitializeComponent();
            // The handler gets the same ExternalEvent object, which lets it reach the event while
            // the form is open.
            m_ExEvent = exEvent;
            m_Handler = handler;

            // Give the handler a reference to the external event
            if (null != m_Handler)
                m_Handler.ExEvent = m_ExEvent;
        }

        /// <summary>
        /// Make sure external event object is disposed.
        /// </summary>
        /// <param name="e">Event arguments</param>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The handler's ExEvent and m_ExEvent are the same object when set by the
            // parameterized constructor.
            if (m_ExEvent != null)
                m_ExEvent.Dispose();
            if (m_Handler != null && m_Handler.ExEvent != null && !ReferenceEquals(m_Handler.ExEvent, m_ExEvent))
                m_Handler.ExEvent.Dispose();
            // References are cleared so the handler no longer holds an event that has been
            // disposed.
            m_ExEvent = null;
            if (m_Handler != null)
                m_Handler.ExEvent = null;
            m_Handler = null;

            base.OnFormClosed(e);
        }

        /// <summary>
        /// Close the dialog.
        /// </summary>
        /// <param name="sender">object that raised the CloseButton Click Event</param>
        /// <param name="e">Event arguments</param>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Raise the external event.
        /// </summary>
        /// <param name="sender">object that raised the RaiseEvent-Button</param>
        /// <param name="e">Event arguments</param>
        private void RaiseEventButton_Click(object sender, EventArgs e)
        {
            RaiseEvent();
        }

        /// <summary>
        /// Fire the external event object. If the last request is still being 
        /// processed, then the call is ignored.
        /// </summary>
        public void RaiseEvent()
        {
            // Raise only queues the request; the handler runs later, when the host application
            // processes external events. A modeless form cannot call the host API directly.
            m_ExEvent.Raise();
        }
    }
}
