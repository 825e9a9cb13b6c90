/*
 * Runs a splash form on its own background STA thread and lets other threads update it through
 * static calls. Show starts the thread, which builds the form by reflection and runs a message
 * loop on it. Once the form exists, SetText, SetProgress, SetData and Focused marshal onto that
 * thread with Invoke. Until then, values are kept in the buffer fields and replayed from the
 * form's Activated handler, and a Close that arrives early is deferred through mCloseBuffer in the
 * same way.
 */
using System;
using System.Threading;
using System.Windows.Forms;

namespace BelnoNor
{
    public static class SplashManager
    {
        private static Form mSplashForm = null;
        private static ISplashForm mSplashInterface = null;
        private static Thread mSplashThread = null;
        /// <summary>
        /// Values written before the form has a handle are kept here, and the Activated handler
        /// passes them on.
        /// </summary>
        private static string mTextBuffer = string.Empty;
        private static int mProgressBuffer = -1;
        private static object mDataBuffer = null;
        private static bool mCloseBuffer = false;

        public static bool Focused
        {
            get
            {
                if (mSplashInterface == null || mSplashForm == null || !mSplashForm.IsHandleCreated || !mSplashForm.Created)
                    return false;

                // The form belongs to the splash thread, so its Focused state is read there
                // through Invoke, which blocks until the value comes back.
                return (bool)mSplashForm.Invoke(new FocusedDelegate(() => mSplashForm.Focused));
            }
        }

        public static void Show(Type SplashFormType)
        {
            // A second Show is ignored while a splash thread is recorded, and Close clears the
            // record only once the form has actually been closed.
            if (mSplashThread != null)
                return;

            if (SplashFormType == null)
                throw new ArgumentNullException("SplashFormType is null");

            mSplashThread = new Thread(new ThreadStart(() =>
            {
                CreateFormInstance(SplashFormType);
                Application.Run(mSplashForm);
            }));

            // A background thread does not keep the process alive, and Windows Forms needs an STA
            // apartment for its message loop.
            mSplashThread.IsBackground = true;
            mSplashThread.SetApartmentState(ApartmentState.STA);
            mSplashThread.Start();
        }

        public static void Close()
        {
            if (mSplashThread == null)
                return;

            // If the form is not up yet, only the flag is set. The Activated handler later calls
            // Close again, and by then the form has been created.
            if (mSplashForm != null && mSplashForm.IsHandleCreated && mSplashForm.Created)
            {
                mSplashForm.Invoke(new MethodInvoker(mSplashForm.Close));
                mSplashThread = null;
                mSplashForm = null;
                mCloseBuffer = false;
            }
            else
                mCloseBuffer = true;
        }

        private static void CreateFormInstance(Type FormType)
        {
            if (FormType.IsSubclassOf(typeof(Form)) == false)
                throw new ArgumentException("Splash form must inherit from class System.Windows.Forms.Form");

            // GetInterface looks the interface up by name, and the result is then compared with
            // this ISplashForm type.
            if (FormType.GetInterface("ISplashForm") != typeof(ISplashForm))
                throw new ArgumentException("Splash form implement interface ISplashForm");

            object NewSplash = Activator.CreateInstance(FormType);

            mSplashForm = NewSplash as Form;
            mSplashInterface = NewSplash as ISplashForm;

            if (mSplashForm == null || mSplashInterface == null)
                throw new NullReferenceException("Unable to create splash form");

            mSplashForm.Activated += (sender, e) =>
            {
                if (mCloseBuffer)
                {
                    Close();
                    return;
                }

                if (string.IsNullOrEmpty(mTextBuffer) == false)
                    SetText(mTextBuffer);

                // A buffered progress of zero or less, including the initial -1, is not replayed.
                if (mProgressBuffer > 0)
                    SetProgress(mProgressBuffer);

                if (mDataBuffer != null)
                    SetData(mDataBuffer);
            };
        }

        public static void SetText(string Status)
        {
            // Before the form has a handle, each new status overwrites the buffered one, so only
            // the last value reaches the form.
            if (mSplashInterface == null || mSplashForm == null || !mSplashForm.IsHandleCreated || !mSplashForm.Created)
            {
                mTextBuffer = Status;
                return;
            }

            mSplashForm.Invoke(new StatusChangedDelegate(Text =>
            {
                mSplashInterface.SetText(Text);
            }), Status);
        }

        public static void SetProgress(int Count)
        {
            if (mSplashInterface == null || mSplashForm == null || !mSplashForm.IsHandleCreated || !mSplashForm.Created)
            {
                mProgressBuffer = Count;
                return;
            }

            mSplashForm.Invoke(new ProgressChangedDelegate((Progress) =>
            {
                mSplashInterface.SetProgress(Progress);
            }), Count);
        }

        public static void SetData(object Info)
        {
            if (mSplashInterface == null || mSplashForm == null || !mSplashForm.IsHandleCreated || !mSplashForm.Created)
            {
                mDataBuffer = Info;
                return;
            }

            mSplashForm.Invoke(new DataChangedDelegate((Data) =>
            {
                mSplashInterface.SetData(Data);
            }), Info);
        }

        private delegate void StatusChangedDelegate(string NewStatus);
        private delegate void ProgressChangedDelegate(int NewProgress);
        private delegate void DataChangedDelegate(object NewData);
        private delegate bool FocusedDelegate();
    }
}
