/*
 * Collects log lines in memory and writes them to an append-mode text file in batches. A writer
 * exists only when a file name was given to the constructor, or set through BestandsNaam with an
 * existing directory. Without one, messages keep piling up and are never written. Each logging
 * call first flushes the buffer once it holds more than 1000 lines, and Close flushes the rest and
 * closes the file. Duplicates are suppressed only against what is still buffered, so a line can
 * reappear after a flush.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace DhImport
{
    [ComVisible(false)]
    public class DhImportLogger
    {
        string mBestandsNaam = "";
        StreamWriter mStreamWriter;
        ArrayList mMessages = new ArrayList();

        public DhImportLogger()
        {
        }

        public DhImportLogger(string BestandsNaam)
        {
            mBestandsNaam = BestandsNaam;

            FileStream stream = new FileStream(BestandsNaam, FileMode.Append, FileAccess.Write);
            mStreamWriter = new StreamWriter(stream);
        }

        public string BestandsNaam
        {
            get
            {
                return mBestandsNaam;
            }
            // A bare file name has an empty directory part, which Directory.Exists rejects, so no
            // writer is opened for it. The constructor opens its file without this check.
            set
            {
                mBestandsNaam = value;
                if (Directory.Exists(Path.GetDirectoryName(mBestandsNaam)))
                {
                    FileStream stream = new FileStream(mBestandsNaam, FileMode.Append, FileAccess.Write);
                    mStreamWriter = new StreamWriter(stream);
                }
            }
        }

        public void Open()
        {

        }

        public void Close()
        {
            if (mStreamWriter != null)
            {
                // write all elements in memory in collection
                foreach (string Message in mMessages)
                {
                    mStreamWriter.WriteLine(Message);
                }
                mMessages.Clear();
                mStreamWriter.Close();
            }
        }

        public void LogMessage(string message)
        {
            if (mMessages != null)
            {
                // The check runs before adding, so the buffer can reach 1001 lines; the next call
                // writes those out before the new line is considered.
                if (mMessages.Count > 1000 && mStreamWriter != null)
                {
                    // write all elements in memory in collection
                    foreach (string Message in mMessages)
                    {
                        mStreamWriter.WriteLine(Message);
                    }
                    mMessages.Clear();
                }
                // A line already in the buffer is dropped, except a single quote, which is always
                // added.
                if (mMessages.IndexOf(message) < 0 || message == @"'")
                {
                    mMessages.Add(message);
                }
            }
        }

        public void LogMessages(string message1, string message2)
        {
            if (mMessages != null)
            {
                if (mMessages.Count > 1000 && mStreamWriter != null)
                {
                    // write all elements in memory in collection
                    foreach (string Message in mMessages)
                    {
                        mStreamWriter.WriteLine(Message);
                    }
                    mMessages.Clear();
                }
                // message2 decides for the pair: if it is already buffered, neither line is added.
                // Otherwise message1 is added when new, followed by message2.
                if (mMessages.IndexOf(message2) < 0 || message2 == @"'")
                {
                    if (mMessages.IndexOf(message1) < 0 || message1 == @"'")
                    {
                        mMessages.Add(message1);
                    }
                    mMessages.Add(message2);
                }
            }
        }
    }
}
