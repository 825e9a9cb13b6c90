using System;
using System.Runtime.InteropServices;

namespace SendMessageKloon
  {
   /// <summary>
   /// P/Invoke declarations for user32 calls used to hand text to another desktop window through
   /// WM_COPYDATA.
   /// </summary>
   public class NativeMethods
    {
     /// <summary>
     /// Communication messages to use with the exe.
     /// </summary>
     public struct COPYDATASTRUCT
      {

       /// <summary>
       /// Additional data to pass
       /// </summary>
       public IntPtr dwData;

       /// <summary>
       /// length of the string that contains the message
       /// </summary>
       public int cbData;

       /// <summary>
       /// the message plus the ellipses.
       /// </summary>
       public IntPtr lpData;
      }


     /// <summary>
     /// Sends the message.
     /// </summary>
     /// <param name="hWnd">handle to destination window</param>
     /// <param name="message">message</param>
     /// <param name="wParam">first message parameter</param>
     /// <param name="lParam">second message parameter</param>

     [DllImport("user32.dll",SetLastError=true)]
     public static extern int SendMessage
         (IntPtr hWnd, // handle to destination window
         UInt32 message, // message
         IntPtr wParam,  // first message parameter
         IntPtr lParam // second message parameter
         );



     /// <summary>
     /// FindWindow matches by window caption when the class name is passed as null; it returns a
     /// zero handle when no such window exists.
     /// </summary>
     [DllImport("user32.dll", SetLastError = true)]
     public static extern IntPtr FindWindow(string sClass, string wndCaption);

     /// <summary>
     /// Every process that registers the same string receives the same message number, so two
     /// programs can agree on a message without sharing a constant.
     /// </summary>
     [DllImport("user32")]
     public static extern UInt32 RegisterWindowMessage(String lpString);

    /// <summary>
    /// The WM_COPYDATA message is sent to a window to copy data to another
    /// process.
    /// </summary>
    public const int WM_COPYDATA = 0X4A;

      }
    }
