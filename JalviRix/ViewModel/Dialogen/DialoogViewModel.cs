/*
 * Base class for dialog view models that handles closing. CloseDialog closes only when the
 * overridable OnOkCommand agrees, records DialogOk, and then calls CloseDialogOverride if one is
 * set or sends the shared CloseDialog event. Cancel always sends the event with false: it skips
 * OnOkCommand and the override and leaves DialogOk false.
 */
using JalviRix.ViewModel.Events;
using GalaSoft.MvvmLight.Command;
using System;

namespace JalviRix.ViewModel.Dialogen
{
    public class DialoogViewModel : VullenViewModelBase
    {
        private bool _KanOk;

        public bool IsWpfWindow { get; set; }
        public bool DialogOk { get; private set; }

        public bool KanOk
        {
            get { return _KanOk; }
            set
            {
                _KanOk = value;
                RaisePropertyChanged("KanOk");
            }
        }

        /// <summary>
        /// Derived dialogs override this to validate or save before closing; returning false keeps
        /// the dialog open.
        /// </summary>
        protected virtual bool OnOkCommand()
        {
            return true;
        }

        public virtual void OnClose()
        {
            Cleanup();
        }

        public void CloseDialog()
        {
            // DialogOk is set only on this path, so it stays false after a cancel.
            if (OnOkCommand())
            {
                DialogOk = true;
                // An override replaces the event entirely, so hosts that set it must close the
                // window themselves.
                if (CloseDialogOverride != null)
                {
                    CloseDialogOverride(true);
                }
                else
                {
                    SendCloseDialogEvent(true);
                }
            }
        }

        public RelayCommand OkCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    CloseDialog();
                } );

            }
        }
        public RelayCommand CancelCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    SendCloseDialogEvent(false);
                } );

            }
        }

        private void SendCloseDialogEvent(bool ok)
        {
            // IsWpfWindow travels with the event, so a listener can tell which kind of window
            // should close.
            Events.CloseDialog.Send(ok, IsWpfWindow);
        }

        public Action<bool> CloseDialogOverride { get; set; }
    }
}
