/*
 * Sends log lines to another process's window, captioned "Logger BCB", through WM_COPYDATA.
 * ZoekLoggerWindow must run first: it finds the window by caption and keeps its handle, and until
 * a handle is found LogRegel returns at once. While no handle is held, it also registers two named
 * window messages into the public fields. LogRegel copies the text into unmanaged ANSI memory,
 * wraps it with the level in a COPYDATASTRUCT, sends it and frees both buffers.
 */
using System;
using System.Runtime.InteropServices;
using static SendMessageKloon.NativeMethods;


namespace LorsaLin
    {
    public static partial class DhLogger
        {
        static private IntPtr ptrWnd = IntPtr.Zero;

        public static void ZoekLoggerWindow()
            {
            if (ptrWnd == IntPtr.Zero)
                {
                LoggerGestartMsg = RegisterWindowMessage("TSA_MSG_LOGGER_HIER_BEN_IK_BCB");
                LoggerGestoptMsg = RegisterWindowMessage("TSA_MSG_LOGGER_HIER_WAS_IK_BCB");
                }
            ptrWnd = FindWindow(null, "Logger BCB");

            if (ptrWnd != IntPtr.Zero)
                LogRegel("Logging gekoppeld aan BCB", 0);

            }

        public static void LogRegel(string LogTekst, int Nivo)
            {
            if (ptrWnd == IntPtr.Zero)
                return;

            IntPtr tmpStruct = IntPtr.Zero;
            IntPtr tmpTekst = IntPtr.Zero;
            try
                {
                COPYDATASTRUCT st;
                st = new COPYDATASTRUCT();

                // yes we have something to send
                st.dwData = new IntPtr(Nivo);
                // The byte count includes the null terminator that StringToHGlobalAnsi appends, so
                // "abc" gives cbData 4.
                st.cbData = LogTekst.Length + 1;
                tmpTekst = Marshal.StringToHGlobalAnsi(LogTekst);
                st.lpData = tmpTekst;

                tmpStruct = Marshal.AllocCoTaskMem(Marshal.SizeOf(st));
                Marshal.StructureToPtr(st, tmpStruct, false);

                // SendMessage blocks until the receiving window has handled the message, so both
                // buffers stay valid for the receiver and can be freed in finally.
                SendMessage(ptrWnd, WM_COPYDATA, IntPtr.Zero, tmpStruct);
                }
            catch (Exception)
                {
                return;
                }
            finally
                {
                if (tmpStruct != IntPtr.Zero)
                    Marshal.FreeCoTaskMem(tmpStruct);
                if (tmpTekst != IntPtr.Zero)
                    Marshal.FreeHGlobal(tmpTekst);
                }
            }

        public static uint LoggerGestartMsg = 0;
        public static uint LoggerGestoptMsg = 0;
        }

    }
