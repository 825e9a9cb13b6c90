using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using LorsaLin;
using DorviNo;
using IDhBerichtenService;
using System.Security;

namespace DhBerichtenService
{
	/// <summary>
	/// Win32 interop for the message exchange; handles are passed as int, so they are truncated to
	/// 32 bits in a 64-bit process.
	/// </summary>
	[ComVisibleAttribute(false)]
	public class DhBerichtAPI
	{
		#region Constante definities

	    //All other definitions are from the WinUser.h header file
    
	    /// <summary>
	    /// <para>An application sends the WM_COPYDATA message to pass data to another application.</para>
	    /// <para>Connected to msdn - WM_COPYDATA.</para>
	    /// </summary>
	    public const int WM_COPYDATA = 0x004A;
    	
	    /// <summary>
	    /// <para>Window handle used to send a message to all top-level windows in the system.</para>
	    /// <para>HWND_BROADCAST is (HWND)0xFFFF.</para>
	    /// </summary>
	    public const int HWND_BROADCAST = 0xFFFF;
    	
	    /// <summary>
	    /// <para>Hides the window and activates another window.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_HIDE = 0;
    	
	    /// <summary>
	    /// <para>Activates and displays a window.<para/>
	    /// <para>If the window is minimized or maximized, the system restores it to its original size and position.<para/>
	    /// <para>An application should specify this flag when displaying the window for the first time.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_SHOWNORMAL = 1;
    	
	    /// <summary>
	    /// <para>Activates and displays a window.<para/>
	    /// <para>If the window is minimized or maximized, the system restores it to its original size and position.<para/>
	    /// <para>An application should specify this flag when displaying the window for the first time.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_NORMAL = 1;

	    /// <summary>
	    /// <para>Activates the window and displays it as a minimized window.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_SHOWMINIMIZED = 2;
    	
	    /// <summary>
	    /// <para>Activates the window and displays it as a maximized window.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_SHOWMAXIMIZED = 3;

	    /// <summary>
	    /// <para>Activates the window and displays it as a maximized window.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_MAXIMIZE = 3;

	    /// <summary>
	    /// <para>Displays a window in its most recent size and position. T<para/>
	    /// <para>he active window remains active.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_SHOWNOACTIVATE = 4;
    	
	    /// <summary>
	    /// <para>Activates the window and displays it in its current size and position.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_SHOW = 5;
    	
	    /// <summary>
	    /// <para>Minimizes the specified window and activates the top-level window in the system's list.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_MINIMIZE = 6;
    	
	    /// <summary>
	    /// <para>Displays the window as a minimized window.<para/>
	    /// <para>The active window remains active.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_SHOWMINNOACTIVE = 7;
    	
	    /// <summary>
	    /// <para>Displays the window in its current size and position.<para/>
	    /// <para>The active window remains active.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_SHOWNA = 8;
    	
	    /// <summary>
	    /// <para>Activates and displays the window.<para/>
	    /// <para>If the window is minimized or maximized, the system restores it to its original size and position.<para/>
	    /// <para>An application should specify this flag when restoring a minimized window.</para>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_RESTORE = 9;

	    /// <summary>
	    /// <para>Sets the show state based on the SW_ value specified in the STARTUPINFO structure.<para/>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_SHOWDEFAULT = 10;

	    /// <summary>
	    /// <para>Minimizes a window, even if the thread that owns the window is hung.<para/>
	    /// <para>Use only when you are forcing a window to minimize.<para/>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_FORCEMINIMIZE = 11;

	    /// <summary>
	    /// <para>Maximum value for the ShowWindow function.<para/>
	    /// <para>Connected to msdn - ShowWindow.</para>
	    /// </summary>
	    public const int SW_MAX = 11;
		#endregion
    	
	    #region Publieke Velden
    	
	    /// <summary>
	    /// <para>A string value that can be used to pass a 'i'm running' message to the DBB application.</para>
	    /// <para>HDH applications can send this string (registered windows message) to the DBB application to let the DBB know that it is running.</para>
	    /// </summary>
	    public const string DBBIsGestartWindowMessage = "WM_DBB_ISGESTART";

	    /// <summary>Handtekening : waarmee kan gecheckt worden of een incomming message uit het DH platform komt.</summary>
	    public static Guid Handtekening = new Guid("2E787474-F486-4206-8DBF-E785CF3D549E");
		#endregion
    	
    	#region DLL-Imports 
	    /// <summary>
	    /// <para>Sends the specified message to a window or windows.</para>
	    /// <para>The SendMessage function calls the window procedure for the specified window and does not return until the window procedure has processed the message.</para>
	    /// <para>Connected to msdn - SendMessageW.</para>
	    /// <para>http://msdn.microsoft.com/en-us/library/windows/desktop/ms644950(v=vs.85).aspx.</para>
	    /// </summary>
	    /// <param name="hWnd">
	    /// [in] handle to the window whose window procedure will receive the message.
	    /// If this parameter is HWND_BROADCAST ((HWND)0xffff), the message is sent to all top-level windows in the system, including disabled or invisible unowned windows, overlapped windows, and pop-up windows; but the message is not sent to child windows.
	    /// Message sending is subject to UIPI. The thread of a process can send messages only to message queues of threads in processes of lesser or equal integrity level.
	    /// </param>
	    /// <param name="Msg">[in] Specifies the message to be sent.</param>
	    /// <param name="wParam">[in] Specifies additional message-specific information.</param>
	    /// <param name="lParam">[in] Specifies additional message-specific information.</param>
	    /// <returns>
	    /// Return value specifies the result of the message processing; it depends on the message sent. (http://msdn.microsoft.com/en-us/library/windows/desktop/ms644950(v=vs.85).aspx)!!
	    /// If the function fails, the return value is 0. To get extended error information, call GetLastError.
	    /// </returns>
	    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	    public static extern bool SendMessage(
		    int		hWnd,			// handle to destination window 
		    uint	Msg,			// message 
		    IntPtr	wParam,			// first message parameter 
		    IntPtr	lParam			// second message parameter 
		    );	

	    /// <summary>
	    /// SendNotifyMessage returns without waiting when the target window belongs to another
	    /// thread, so a broadcast cannot block on a hung window.
	    /// </summary>
	    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	    public static extern bool SendNotifyMessage(
		    int		hWnd,			// handle to destination window 
		    uint	Msg,			// message 
		    int		wParam,			// first message parameter 
		    IntPtr	lParam			// second message parameter 
	    );

	    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	    public static extern bool PostMessage(
		    int		hWnd,			// handle to destination window 
		    uint	Msg,			// message 
		    int		wParam,			// first message parameter 
		    IntPtr	lParam			// second message parameter 
	    );

	    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	    public static extern bool IsWindow(
		    int		hWnd			// handle to window 
	    );

	    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	    public static extern bool IsWindowVisible(
		    int		hWnd			// handle to window 
	    );

	    /// <summary>
	    /// <para>Enumerates all nonchild windows associated with a thread by passing the handle to each window, in turn, to an application-defined callback function.</para>
	    /// <para>EnumThreadWindows continues until the last window is enumerated or the callback function returns FALSE.</para>
	    /// <para>To enumerate child windows of a particular window, use the EnumChildWindows function.</para>
	    /// <para>http://msdn.microsoft.com/en-us/library/windows/desktop/ms633495.aspx#win32_desktop</para>
	    /// </summary>
	    /// <param name="dwThreadId"><para>[in] The identifier of the thread whose windows are to be enumerated.</para></param>
	    /// <param name="lpfn">
	    /// <para>
	    /// Pointer to a single callback function. 
	    /// For more information, see EnumThreadWndProc. (http://msdn.microsoft.com/en-us/library/windows/desktop/ms633496.aspx).
	    /// </para>
	    /// </param>
	    /// <param name="lParam">[in] An application-defined value to be passed to the callback function.</param>
	    /// <returns>
	    /// If the function succeeds, the return value is TRUE. If the callback returns FALSE on any enumerated window, or if there are no windows found in the thread, the return value is FALSE.
	    /// To get extended error information, call GetLastError.
	    /// </returns>
	    [DllImport("user32.dll")]
	    public static extern bool EnumThreadWindows(
		    uint						dwThreadId,		// identifier of thread to enumerate windows for 
		    DhBerichtAPI.EnumThreadDelegate	lpfn,			// pointer to callback function 
		    IntPtr						lParam			// application-defined value 
	    );

	    [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
	    public static extern Int32 GetWindowText(
		    IntPtr	hWnd, 
		    [Out]	System.Text.StringBuilder lpString, 
		    int		nMaxCount);

	    [DllImport("user32.dll")]
	    public static extern int SetForegroundWindow(int hWnd);

	    [DllImport("user32.dll")]
	    public static extern int GetForegroundWindow();

	    [DllImport("user32.dll")]
	    public static extern bool ShowWindow(
		    int		hWnd,			// handle to window 
		    int		nCmdShow		// show state
	    );

	    [DllImport("user32.dll", CharSet = CharSet.Ansi, SetLastError = true)]
	    public static extern uint RegisterWindowMessage(string lpString);
        #endregion
    	
    	#region Zichtbare Methoden
	
	    /// <summary>
	    /// <para>Stuurt het bericht naar het opgegeven windows handle.<para/>
	    /// </summary>
	    /// <param name="hWndNaarWie">Hwnd van venster dat het bericht krijgt.</param>
	    /// <param name="hWndSender">Hwnd van venster dat het bericht stuurt.</param>
	    /// <param name="pData">Inhoud van het bericht.</param>
	    private static void VerstuurBericht(int hWndNaarWie, IntPtr hWndSender, IntPtr pData)
	    {
		    // The sender handle travels in wParam, as WM_COPYDATA expects; the public overload
		    // below passes IntPtr.Zero there instead.
		    SendMessage(hWndNaarWie, DhBerichtAPI.WM_COPYDATA, hWndSender, pData);
	    }
	    /// <summary>
	    /// <para>Stuur naar alle windows het bericht dat de DBB applicatie gestart is.<para/>
	    /// </summary>
	    public static void VerstuurBerichtDatDBBGestartIs()
	    {
		    // Stuur naar alle windows een Notify message met true, dat de DBB applicatie gestart is
		    SendNotifyMessage(DhBerichtAPI.HWND_BROADCAST, DhBerichtAPI.DBBIsGestartMessageId(), 1, IntPtr.Zero);
	    }

	    /// <summary>
	    /// <para>Stuur naar alle windows het bericht dat de DBB applicatie afgesloten wordt.<para/>
	    /// </summary>
	    public static void VerstuurBerichtDatDBBAfgeslotenWordt()
	    {
		    // Stuur naar alle windows een Notify message met false, dat de DBB applicatie afgesloten wordt
		    SendNotifyMessage(DhBerichtAPI.HWND_BROADCAST, DhBerichtAPI.DBBIsGestartMessageId(), 0, IntPtr.Zero);
	    }


	    /// <summary>
	    /// <para>Haalt het id van het window message op, dat gebruikt wordt om te controleren of DBB al gestart is.<para/>
	    /// </summary>
	    /// <returns>Het id van het window message op, dat gebruikt wordt om te controleren of DBB al gestart is.</returns>
	    public static uint DBBIsGestartMessageId()
	    {
		    // RegisterWindowMessage returns the same id for the same string in every process of
		    // the session, so sender and receivers agree on the id without sharing a constant.
		    return RegisterWindowMessage(DhBerichtAPI.DBBIsGestartWindowMessage);
	    }

	    /// <summary>
	    /// <para>Stuurt de data, voorafgegaan door de handtekening, via WM_COPYDATA naar het opgegeven venster.</para>
	    /// </summary>
	    public static void SendMessage(int hWndOntvanger, int hWndSender, int msgId, byte[] szData)
	    {
		    // COPYDATASTRUCT type's lpData member is the data to be passed.
		    // The data being passed in the lpData member of the COPYDATASTRUCT structure can not contain pointers or other references to objects not in itself.
		    int dataLength = szData.Length + 16;
		    // Layout on the wire is the 16 bytes of the signature followed by the serialized
		    // message; a 20-byte body gives a 36-byte buffer.
		    byte[] test = new byte[dataLength];

		    // Set the first 16 bytes in test as the 'Handtekening'.
		    for (int i = 0; i < 16; i++)
		    {
			    // Guid.ToByteArray uses the mixed-endian Guid byte order, so the receiver must
			    // compare against ToByteArray of the same Guid, as LeesDitBericht does, not
			    // against the textual form.
			    test[i] = DhBerichtAPI.Handtekening.ToByteArray()[i];
		    }
    		
		    // Copy the data to the rest of the bytes in the byte array
		    for (int i = 16; i < dataLength; i++)
		    {
			    test[i] = szData[i - 16];
		    }
    		
		    // Create a COPYDATASTRUCT struct with the new byte array.
		    COPYDATASTRUCT copy_data_struct;
		    copy_data_struct.dwData = new IntPtr(0);
		    // cbData equals the size of the buffer copied into lpData; for a 36-byte buffer
		    // cbData is 36.
		    copy_data_struct.cbData = test.Length;
		    copy_data_struct.lpData = Marshal.AllocCoTaskMem(test.Length);
		    // Copies exactly dataLength bytes, which equals test.Length, so the allocation is
		    // always large enough for this copy.
		    Marshal.Copy(test, 0, copy_data_struct.lpData, dataLength);

		    // Allocate some unmanaged memory
		    IntPtr ptrCopyDataStruct = Marshal.AllocCoTaskMem(Marshal.SizeOf(copy_data_struct));

		    // Copy data from struct copyDataStruct to unmanaged memory
		    Marshal.StructureToPtr(copy_data_struct, ptrCopyDataStruct, true);

		    // WM_COPYDATA is sent synchronously, so the receiver has finished reading both blocks
		    // before the memory is freed below; posting it instead would hand the receiver freed
		    // memory.
		    SendMessage(hWndOntvanger, DhBerichtAPI.WM_COPYDATA, IntPtr.Zero, ptrCopyDataStruct);

		    // Make sure our unmanaged memory is freed
		    Marshal.FreeCoTaskMem(copy_data_struct.lpData);
		    // Both blocks are freed only on the normal path; an exception from SendMessage or the
		    // copies leaves them allocated.
		    Marshal.FreeCoTaskMem(ptrCopyDataStruct);
	    }
	    #endregion
	    #region Delegates => callbacks
	    /// <summary>
	    /// <para>Callback naar de aanroepende code die een handle naar een venster terugkrijgt.</para>
	    /// </summary>
	    /// <param name="hWnd">[in] Windows handle.</param>
	    /// <param name="lParam">[in] Extra variabelen t.b.v. afhandeling.</param>
	    /// <returns>Resultaatcode.</returns>
	    [ComVisibleAttribute(false)]
	    public delegate bool EnumThreadDelegate(IntPtr hWnd, IntPtr lParam);
	    #endregion
    }
}
