/*
 * Opens the storage file named by the first argument, or creates it when it does not exist yet.
 * Each later argument is then either written into the storage as a UTF-8 file or read back from it
 * as UTF-8 text. After the storage is disposed, the program reports whether the file on disk is
 * recognised as a storage.
 */
using System;
using System.IO;
using System.Text;
using SolFS;

namespace Examples
{
    /// <summary>
    /// Storage FILE NAME=TEXT... NAME...: opens the storage in FILE (created when missing), writes each
    /// NAME=TEXT as a file (its folders made first) and reads each plain NAME back.
    /// </summary>
    public static class Storage
    {
        public static void Run(string[] args)
        {
            // Existence is tested before the constructor runs, because creating the storage would
            // make the file exist; the result picks the create or the open constructor and also
            // the printed word.
            bool nieuw = !File.Exists(args[0]);
            using (var storage = nieuw ? new SolFSStorage(args[0], false, 512, false, false, '\\', "Dh")
                                       : new SolFSStorage(args[0], false, false, '\\'))
            {
                Console.WriteLine((nieuw ? "created " : "opened ") + args[0]);
                for (int i = 1; i < args.Length; i++)
                {
                    // Splitting into at most two parts lets the text itself contain '=':
                    // "a\b.txt=x=1" gives name "a\b.txt" and text "x=1", while an argument without
                    // '=' gives one part and is read.
                    string[] delen = args[i].Split(new[] { '=' }, 2);
                    try
                    {
                        if (delen.Length == 2)
                        {
                            string map = storage.ExtractFileDir(delen[0]);
                            // A file at the storage's root has an empty folder part, so no folders
                            // are created for it.
                            if (map.Length > 0)
                                storage.ForceCreateDirectories(map);
                            using (var s = new SolFSStream(storage, delen[0]))
                            {
                                byte[] data = Encoding.UTF8.GetBytes(delen[1]);
                                s.Write(data, 0, data.Length);
                            }
                            Console.WriteLine("wrote " + delen[0]);
                        }
                        else
                        {
                            using (var s = new SolFSStream(storage, delen[0], false, true, false, false, false, "", SolFSEncryption.ecNoEncryption, 0))
                                Console.WriteLine(delen[0] + ": " + new StreamReader(s, Encoding.UTF8).ReadToEnd());
                        }
                    }
                    catch (IOException e)
                    {
                        Console.WriteLine(delen[0] + ": " + e.Message);
                    }
                }
            }
            // This runs after the using block has disposed the storage, so the file is closed when
            // it is checked.
            Console.WriteLine("storage file valid: " + SolFSStorage.IsSolFSStorage(args[0]));
        }
    }
}
