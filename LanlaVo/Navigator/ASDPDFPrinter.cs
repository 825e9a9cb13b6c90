using System;

namespace LanlaVo.Navigator
{
    /// <summary>
    /// This class retrieves and sets Registry settings for a 
    /// given printer driver. Set methods only update the driver settings
    /// in the "per user" area of the registry.
    /// </summary>
    public class ASDPDFPrinter
    {
        /// <summary>
        /// Name and subkey must stay in step: the Name setter rewrites the subkey by replacing the
        /// old driver name inside it, so every registry path follows a rename.
        /// </summary>
        private string printernaam = "ASDPDFPrinter";
        private const string userRoot = "HKEY_CURRENT_USER";
        private string subkey = "Software\\ASDPDFPrinter";
        private int m_CombinePDFs;
        /// <summary>
        /// These field defaults only matter until a getter runs; most getters overwrite the field
        /// with what the registry holds.
        /// </summary>
        private bool m_HideSaveDialog = true;
        private int m_Scale;
        private string m_AppendFile = string.Empty;
        private string m_PrependFile = string.Empty;
        private string m_OutputFile = string.Empty;
        private int m_StartAt = 1;
        private int m_UseJobTitle;
        private bool m_ViewPDF = false;
        private bool m_CreateDirectory = false;
        /// <summary>
        /// Defaults to true, so changing AppendFile, PrependFile or OutputFile blocks until the
        /// previous output file has settled.
        /// </summary>
        private bool m_WaitForFile = true;

        /// <summary>
        /// Printer Driver Name
        /// </summary>
        /// <value>Printer Driver Name</value>
        public string Name
        {
            get
            {
                return printernaam;
            }
            set
            {
                // if the driver needs to be renamed, correct the subkey
                // e.g. Windows7ASDPDFPrinter
                subkey = subkey.Replace(printernaam, value);
                printernaam = value;
            }
        }

        /// <summary>
        /// This property determines whether the directory of the 
        /// OutputFile will be created if it does not exist.
        /// </summary>
        public bool CreateDirectory
        {
            get
            {
                return m_CreateDirectory;
            }
            set
            {
                m_CreateDirectory = value;
            }
        }

        /// <summary>
        /// This property determines whether or not the "Save As" dialog
        /// should be hidden when a document is printed.
        /// </summary>
        /// <value>Bypass the "Save As" dialog</value>
        public bool HideSaveDialog
        {
            get
            {
                string regKey = "BypassSaveAs";
                // The default "1" is returned when the value is missing, so an absent setting
                // reads as hidden. A value stored as a DWORD would make the string cast below
                // throw.
                object objRegKey = Microsoft.Win32.Registry.GetValue(
                    userRoot + "\\" + subkey, regKey, "1");
                m_HideSaveDialog = ((string)objRegKey) == "1";
                return m_HideSaveDialog;
            }
            set
            {
                m_HideSaveDialog = value;
                string regKey = "BypassSaveAs";
                string thisKeyT = userRoot + "\\" + subkey;
                if (m_HideSaveDialog)
                    Microsoft.Win32.Registry.SetValue(thisKeyT, regKey, "1");
                else
                    Microsoft.Win32.Registry.SetValue(thisKeyT, regKey, "0");
            }
        }

        /// <summary>
        /// This property returns the user's selected printer scale.
        /// 0 = Fit to Page
        /// </summary>
        public int Scale
        {
            get
            {
                string regKey = "Scale";
                object objRegKey = Microsoft.Win32.Registry.GetValue(
                    userRoot + "\\" + subkey, regKey, m_Scale) ?? m_Scale;
                // The registry value must be a DWORD; a string value here makes the cast throw
                // instead of falling back.
                m_Scale = (int)objRegKey;
                return m_Scale;
            }
            set
            {
                m_Scale = value;
                string regKey = "Scale";
                Microsoft.Win32.Registry.SetValue(
                    userRoot + "\\" + subkey, regKey, m_Scale);
            }
        }

        /// <summary>
        /// This property determines whether or not the PDF file should be
        /// opened in Adobe.
        /// </summary>
        public bool ViewPDF
        {
            get
            {
                string regKey = "ViewPDF";
                object objRegKey = Microsoft.Win32.Registry.GetValue(
                    userRoot + "\\" + subkey, regKey, "1");
                // A missing value reads as "1", so ViewPDF reports true until it has been written
                // once.
                m_ViewPDF = ((string)objRegKey) == "1";
                return m_ViewPDF;
            }
            set
            {
                m_ViewPDF = value;
                string regKey = "ViewPDF";
                string thisKeyT = userRoot + "\\" + subkey;
                if (m_ViewPDF)
                    Microsoft.Win32.Registry.SetValue(thisKeyT, regKey, "1");
                else
                    Microsoft.Win32.Registry.SetValue(thisKeyT, regKey, "0");
            }
        }

        /// <summary>
        /// This property determines whether or not, if printing occurred
        /// with a "colon-separated" list of documents, the documents will
        /// be combined into one file.
        /// </summary>
        public int CombinePDFs
        {
            get
            {
                string regKey = "CombinePDFs";
                object objRegKey = Microsoft.Win32.Registry.GetValue(
                    userRoot + "\\" + subkey, regKey, 1) ?? 1;
                // Returns 1 when the value is missing, which differs from the 0 that Reset writes.
                m_CombinePDFs = (int)objRegKey;
                return m_CombinePDFs;
            }
            set
            {
                m_CombinePDFs = value;
                string regKey = "CombinePDFs";
                Microsoft.Win32.Registry.SetValue(
                    userRoot + "\\" + subkey, regKey, m_CombinePDFs);
            }
        }

        /// <summary>
        /// This property returns where the PDF will be saved.
        /// </summary>
        /// <value>PDF save path and file name</value>
        public string AppendFile
        {
            get
            {
                string regKey = "AppendFile";
                object objRegKey = Microsoft.Win32.Registry.GetValue(
                    userRoot + "\\" + subkey, regKey, "");
                m_AppendFile = (string)objRegKey;
                return m_AppendFile;
            }
            set
            {
                // Before switching to a new non-empty file, wait for the file set before it to be
                // finished, so the earlier job is not cut short.
                if(!String.IsNullOrEmpty(value)&&value!= m_AppendFile)
                {
                    Ready(m_AppendFile);
                }
                m_AppendFile = value;
                string regKey = "AppendFile";
                string thisKeyT = userRoot + "\\" + subkey;
                Microsoft.Win32.Registry.SetValue(thisKeyT, regKey, m_AppendFile);
                // Append and prepend exclude each other: setting one always clears the other, both
                // in the field and in the registry.
                m_PrependFile = string.Empty;
                Microsoft.Win32.Registry.SetValue(thisKeyT, "PrependFile", m_PrependFile);
            }
        }

        /// <summary>
        /// This property returns where the PDF will be saved.
        /// </summary>
        /// <value>PDF save path and file name</value>
        public string PrependFile
        {
            get
            {
                string regKey = "PrependFile";
                object objRegKey = Microsoft.Win32.Registry.GetValue(
                    userRoot + "\\" + subkey, regKey, "");
                m_PrependFile = (string)objRegKey;
                return m_PrependFile;
            }
            set
            {
                if (!String.IsNullOrEmpty(value) && value != m_PrependFile)
                {
                    Ready(m_PrependFile);
                }
                m_PrependFile = value;
                string regKey = "PrependFile";
                string thisKeyT = userRoot + "\\" + subkey;
                Microsoft.Win32.Registry.SetValue(thisKeyT, regKey, m_PrependFile);
                // Mirror of AppendFile: setting PrependFile always clears AppendFile.
                m_AppendFile = string.Empty;
                Microsoft.Win32.Registry.SetValue(thisKeyT, "AppendFile", m_AppendFile);
            }
        }

        /// <summary>
        /// This property returns the start of the page count when the
        /// printer driver looks for a file with the next page number. 
        /// The OutputFile property's tag (e.g. %d) will be replaced with 
        /// the value below.
        /// </summary>
        public int StartAt
        {
            get
            {
                string regKey = "StartAt";
                object objRegKey = Microsoft.Win32.Registry.GetValue(
                    userRoot + "\\" + subkey, regKey, 1) ?? 1;
                m_StartAt = (int)objRegKey;
                return m_StartAt;
            }
            set
            {
                m_StartAt = value;
                string regKey = "StartAt";
                Microsoft.Win32.Registry.SetValue(
                    userRoot + "\\" + subkey, regKey, m_StartAt);
            }
        }

        /// <summary>
        /// This property contains the output file location, and the file name.
        /// </summary>
        public string OutputFile
        {
            get
            {
                string regKey = "OutputFile";
                string objRegKey = (string)Microsoft.Win32.Registry.GetValue(
                    userRoot + "\\" + subkey, regKey, "");
                // An empty or missing registry value keeps the last cached path instead of
                // returning empty.
                if (!string.IsNullOrEmpty(objRegKey))
                    m_OutputFile = objRegKey;
                return m_OutputFile;
            }
            set
            {
                // The registry write comes first because SetOutputFile compares against the old
                // m_OutputFile to decide whether to wait for the previous file.
                SetOutputFile(value);
                m_OutputFile = value;
            }
        }

        /// <summary>
        /// This property determines whether or not the document's Title
        /// should be used for the output file name
        /// </summary>
        /// <value>Value 1 or 0</value>
        public int UseJobTitle
        {
            get
            {
                // note that the return from GetValue may be an "object" so it needs converting to a string before it can be parsed as an int
                string regKey = "UseJobTitle";
                object objRegKey = Microsoft.Win32.Registry.GetValue(
                    userRoot + "\\" + subkey, regKey, 1) ?? 1;

                int i;
                m_UseJobTitle = 0;
                // Parsing through ToString accepts both the string the setter writes and a DWORD;
                // anything unparsable reads as 0.
                if (Int32.TryParse(objRegKey.ToString(), out i))
                    m_UseJobTitle = i;
                return m_UseJobTitle;
            }
            set
            {
                m_UseJobTitle = value;
                string regKey = "UseJobTitle";
                string thisKeyT = userRoot + "\\" + subkey;
                string thisValue = m_UseJobTitle.ToString();
                // Stored as a string, unlike the other integer settings, which are stored as
                // DWORDs.
                Microsoft.Win32.Registry.SetValue(thisKeyT, regKey, thisValue);
            }
        }

        /// <summary>
        /// This property shows what the print driver will look for in order
        /// to write to the PDF file next. If this file does not exist, then
        /// the print driver will not attempt to print.
        /// </summary>
        public string WritingToFile
        {
            get
            {
                string writingFile = OutputFile;
                int pageNo = StartAt;
                if (!string.IsNullOrEmpty(writingFile))
                {
                    // A plain "%d" is replaced by the page number as is, e.g. "plan%d.pdf" with
                    // StartAt 1 gives "plan1.pdf".
                    int widx = writingFile.IndexOf("%d");
                    if (widx >= 0)
                    {
                        writingFile = writingFile.Replace("%d", pageNo.ToString());
                    }
                    else
                    {
                        int i = 0;
                        // Otherwise a width form "%Nd" is expected, e.g. "plan%3d.pdf" with
                        // StartAt 7 gives "plan007.pdf".
                        widx = writingFile.IndexOf("%");
                        if (widx >= 0)
                        {
                            bool done = false;
                            int j = widx;
                            while (j < writingFile.Length && !done)
                            {
                                done = writingFile.Substring(j, 1) == "d";
                                if (!done)
                                    j++;
                            }
                            // j becomes the distance from '%' to the first 'd'; the text in
                            // between must parse as a positive integer or the name is left
                            // unchanged.
                            j = j - widx;
                            if (j > 0)
                            {
                                string x = writingFile.Substring(widx + 1, j - 1); // without the "d" = # of digits for formatting
                                if (Int32.TryParse(x, out i))
                                {
                                    string fmt = string.Empty;
                                    widx = 0;
                                    if (i > 0)
                                    {
                                        fmt = "D" + i.ToString();
                                    }
                                    if (fmt.Length > 0)
                                    {
                                        writingFile = writingFile.Replace("%" + x + "d", pageNo.ToString(fmt));
                                    }
                                }
                            }
                        }
                    }

                }
                return writingFile;
            }
        }

        /// <summary>
        /// Stores the full path of the output file, or deletes the value for an empty path. All
        /// errors are swallowed, so a bad path leaves the registry unchanged.
        /// </summary>
        public void SetOutputFile(string filelocation)
        {
            if (!String.IsNullOrEmpty(filelocation) && filelocation != m_OutputFile)
            {
                Ready(m_OutputFile);
            }
            string regKey = "OutputFile";
            string thisKeyT = userRoot + "\\" + subkey;
            try
            {
                string fullPath = string.Empty;
                try
                {
                    fullPath = System.IO.Path.GetFullPath(filelocation);
                    // Creating the folder happens before the path is stored, so the driver finds
                    // an existing folder when it writes.
                    if (CreateDirectory)
                    {
                        string log_dir = System.IO.Path.GetDirectoryName(fullPath);
                        if (!System.IO.Directory.Exists(log_dir))
                        {
                            System.IO.Directory.CreateDirectory(log_dir);
                          }
                    }
                }
                catch (System.Exception ex)
                {
                    string message = ex.Message;
                }

                // fullPath stays empty when GetFullPath failed, so an invalid non-empty path is
                // written as an empty value.
                if (!string.IsNullOrEmpty(filelocation))
                {
                    Microsoft.Win32.Registry.SetValue(thisKeyT, regKey, fullPath);
                }
                else
                {
                    using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(subkey, true))
                    {
                        if (key != null)
                        {
                            // Throws when the value does not exist; the outer catch absorbs that.
                            key.DeleteValue(regKey);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                string message = ex.Message;
            }
        }

        //This function waits for the result pdf file to be ready.
        private bool Ready(string PDFBestand = "")
        {
            // When WaitForFile is off, the result is only whether the given name was empty.
            bool blnResultaat = WaitForFile;
            if (blnResultaat)
            {
                // Fallback order when no name is given: output file, then prepend file, then
                // append file.
                if (string.IsNullOrEmpty(PDFBestand))
                {
                    PDFBestand = m_OutputFile;
                }
                if (string.IsNullOrEmpty(PDFBestand))
                {
                    PDFBestand = m_PrependFile;
                }
                if (string.IsNullOrEmpty(PDFBestand))
                {
                    PDFBestand = m_AppendFile;
                }
                if (!string.IsNullOrEmpty(PDFBestand))
                {
                    return WaitUntilReady(PDFBestand, SheetCommon.Wachtfactor);
                }
            }
            return string.IsNullOrEmpty(PDFBestand);
        }

        //This function waits if file is not locked anymore.
        public bool WaitUntilReady(string filename, int factor)
        {
            // An empty name counts as ready right away; otherwise the result is whether the file
            // exists after waiting.
            bool blnResultaat = string.IsNullOrEmpty(filename);
            if (!blnResultaat)
            {
                //First check if file exist...
                bool locked = false;
                int cnt = 0;
                // Polls up to factor times for the file to appear, each wait using
                // SheetCommon.DefaultHalfWaitTime.
                while (!System.IO.File.Exists(filename) && cnt < factor)
                {
                    SheetCommon.wait(SheetCommon.DefaultHalfWaitTime);
                    cnt++;
                }
                if (System.IO.File.Exists(filename))
                {
                    System.IO.File.GetAttributes(filename);
                    System.IO.FileInfo info = new System.IO.FileInfo(filename);
                    locked = IsFileLocked(info);
                }

                //Now check when the file was last changed.
                if (System.IO.File.Exists(filename))
                {
                    cnt = 0;
                    DateTime now = System.DateTime.Now;
                    DateTime LastAccesTime = System.IO.File.GetLastAccessTime(filename);
                    DateTime LastWriteTime = System.IO.File.GetLastWriteTime(filename);
                    // The two-second margin treats a file touched within the last two seconds as
                    // still being written; inside the loop the margin drops to 1.5 seconds.
                    LastAccesTime = LastAccesTime.AddSeconds(2);
                    LastWriteTime = LastWriteTime.AddSeconds(2);
                    // Wait if file is still locked 
                    // or changed in the last couple of seconds,
                    // unless the write time lies far in the future.
                    while((locked || (now < LastAccesTime || now < LastWriteTime) 
                        && LastWriteTime.AddYears(10) > now) 
                        && cnt < 5)
                    {
                        SheetCommon.wait(SheetCommon.DefaultHalfWaitTime);
                        now = System.DateTime.Now;
                        LastAccesTime = System.IO.File.GetLastAccessTime(filename);
                        LastAccesTime = LastAccesTime.AddSeconds(1.5);
                        LastWriteTime = System.IO.File.GetLastWriteTime(filename);
                        LastWriteTime = LastWriteTime.AddSeconds(1.5);
                        cnt++;
                        System.IO.FileInfo info = new System.IO.FileInfo(filename);
                        locked = IsFileLocked(info);
                    }
                }
                blnResultaat = System.IO.File.Exists(filename);
            }
            return blnResultaat;
        }

        private bool IsFileLocked(System.IO.FileInfo file)
        {
            System.IO.FileStream stream = null;

            try
            {
                // Opening with FileShare.None fails while any other handle is open, which is how
                // an unfinished write is detected.
                stream = file.Open(System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.None);
            }
            catch (System.IO.IOException)
            {
                //the file is unavailable because it is:
                //still being written to
                //or being processed by another thread
                //or does not exist (has already been processed)
                return true;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

            //file is not locked
            return false;
        }

        public bool WaitForFile
        {
            get
            {
                return m_WaitForFile;
            }
            set
            {
                m_WaitForFile = value;
            }
        }

        /// <summary>
        /// This resets all settings to their default values.
        /// </summary>
        public void Reset()
        {
            // Each assignment goes through its setter, so every value is written to the registry;
            // the file setters may wait for earlier files first.
            CombinePDFs = 0;
            HideSaveDialog = true;
            Scale = 0;
            AppendFile = string.Empty;
            PrependFile = string.Empty;
            // An empty OutputFile deletes the registry value instead of storing an empty string.
            OutputFile = string.Empty;
            StartAt = 1;
            ViewPDF = false;
            UseJobTitle = 0;
        }
    }
}
