/*
 * Supplies the host services the AutoCAD database library needs to open drawings without AutoCAD,
 * chiefly resolving font, pattern, xref and other support file names to full paths. The
 * constructor registers the instance with the runtime. FindFile adds an extension chosen by the
 * hint when the name has none and passes the name to SearchPath. SearchPath checks a fixed order
 * of folders and returns the first path that exists, or an empty string. PadNaarRealDwgHostDlls
 * must be set before a lookup gets past the assembly folder, or the getter throws.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace ZenneZo
{
    public class DhRealDwgHost : Autodesk.AutoCAD.DatabaseServices.HostApplicationServices
    {
        private string mHostPadDlls;

        public DhRealDwgHost()
        {
            try
            {

                // Registers this object with the runtime. Only Autodesk runtime exceptions from
                // this call are caught and ignored, so construction does not fail on those.
                Autodesk.AutoCAD.Runtime.RuntimeSystem.Initialize(this, 0x409);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                
            }
        }

        protected override void Dispose(bool disposing)
        {
            
        }

        /// <summary>
        /// The getter throws a FileNotFound runtime exception while the value is still unset.
        /// SearchPath reads it for any file not found as given or beside the executing assembly.
        /// </summary>
        public string PadNaarRealDwgHostDlls
        {
            get
            {
                if (mHostPadDlls == null)
                {
                    throw new Autodesk.AutoCAD.Runtime.Exception(ErrorStatus.FileNotFound, "PadNaarRealDwgHost Dll's is niet gezet");
                }
                return mHostPadDlls;   
            }
            set { mHostPadDlls = value; }
        }

        /// <summary>
        /// Tries, in order: the name as given, then its bare file name in the assembly's folder,
        /// the configured DLL folder, the Windows Fonts folder and fixed install Fonts and Support
        /// folders. Example: "romans.shx" that exists only in the Windows Fonts folder returns
        /// %SystemRoot%\Fonts\romans.shx. It returns string.Empty when every check fails.
        /// </summary>
        private string SearchPath( string gegevenFileNaam )
        {
            if (File.Exists(gegevenFileNaam))
            {
                return gegevenFileNaam;
            }
            string file = gegevenFileNaam;
            try
            {
                file = Path.GetFileName(gegevenFileNaam);
            }
            catch (ArgumentException)
            {
                
            }
            string dwgHostDir = Path.GetDirectoryName ( Assembly.GetExecutingAssembly ().Location );

            if (File.Exists(Path.Combine(dwgHostDir, file)))
            {
                return Path.Combine(dwgHostDir, file); 
            }
            if (File.Exists(Path.Combine(PadNaarRealDwgHostDlls, file)))
            {
                return Path.Combine(PadNaarRealDwgHostDlls, file);
            }

            string dirs = Environment.GetEnvironmentVariable("SystemRoot") + @"\Fonts\";

            if( File.Exists (Path.Combine(dirs, file)))
            {
                // The folder string already ends in a backslash, so concatenation gives the same
                // path as Path.Combine.
                return dirs + file;   
            }

            dirs = @"C:\Program Files\RealDWG 2013 x64\Fonts\";
            if (File.Exists(Path.Combine(dirs, file)))
            {
                return dirs + file;
            }
            dirs = @"C:\Program Files\Common Files\SellaVel\RealDWG 2015 x64\Fonts\";
            if (File.Exists(Path.Combine(dirs, file)))
            {
                return dirs + file;
            }

            dirs = @"C:\Program Files\RealDWG 2013 x64\Support\";
            if (File.Exists(Path.Combine(dirs, file)))
            {
                return dirs + file;
            }
            dirs = @"C:\Program Files\Common Files\SellaVel\RealDWG 2015 x64\Support\";
            if (File.Exists(Path.Combine(dirs, file)))
            {
                return dirs + file;
            }
            
            return string.Empty;
        }

        public override string FindFile(string fileName, Database database, FindFileHint hint)
        {
            // An extension is added only when the name contains no '.' at all. Example: "romans"
            // with CompiledShapeFile becomes "romans.shx", while "my.font" is left unchanged
            // whatever the hint.
            if (!string.IsNullOrEmpty(fileName) && !fileName.Contains("."))
            {
                string ext;
                switch (hint)
                {
                    case FindFileHint.CompiledShapeFile:
                        ext = ".shx";
                        break;
                    case FindFileHint.TrueTypeFontFile:
                        ext = ".ttf";
                        break;
                    case FindFileHint.PatternFile:
                        ext = ".pat";
                        break;
                    case FindFileHint.ArxApplication:
                        ext = ".dbx";
                        break;
                    case FindFileHint.FontMapFile:
                        ext = ".fmp";
                        break;
                    case FindFileHint.XRefDrawing:
                        ext = ".dwg";
                        break;
                    // FontFile and any unlisted hint add nothing, so the name is searched as is.
                    case FindFileHint.FontFile:
                    default:
                        ext = string.Empty;
                        break;
                }
                fileName += ext;
            }
            return SearchPath(fileName);
        }

        /// <summary>
        /// The font file name returned to the library whenever it asks for an alternate font.
        /// </summary>
        public override string AlternateFontName
        {
            get
            { 
                return "txt.shx"; 
            }
        }
    }
}
