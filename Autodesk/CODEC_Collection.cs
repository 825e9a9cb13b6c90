/*
 * Keeps one lazily created, process-wide list of codec descriptions, seeded from codecs.xml in the
 * application data folder when that file exists and otherwise empty. AddCodecInfo appends entries
 * built from native strings, and FindCodec scans the list for the first entry matching direction,
 * data type, name and extension. Both static methods create the singleton on first call, so the
 * XML is read then.
 */
using System;
using System.IO;

using AmberCore.IsdCodecAPI.Core;

partial class CODEC_Collection :IDisposable
{
    CodecInfoCollection m_codecs;

    private static CODEC_Collection m_pSelf = null;

    CODEC_Collection()
    {
        // The file name is appended directly, so the returned path must already end with a
        // directory separator.
        String fName = Module1.GetAppDataPath();
        fName += "codecs.xml";
        if (File.Exists(fName))
        {
            CodecManager codecMgr = new CodecManager(fName);
            m_codecs = codecMgr.GetAllCodecsInfo();
        }
        else
            m_codecs = new CodecInfoCollection();
    }

    void destroy()
    {

    }

    #region Statics methods 
    public static unsafe bool AddCodecInfo(Char* name, Char* assemblyPath, Char* ext, bool vecImport, bool vecExport, bool rasImport, bool rasExport)
    {
        String sName = new String(name);
        String sAssemblyPath = new String(assemblyPath);
        String sExt = new String(ext);
        
        if (null == m_pSelf)           
           m_pSelf = new CODEC_Collection();
        
        // One call can add two entries: vecImport and rasExport both true add a vector entry that
        // only imports and a raster entry that only exports. With all four flags false nothing is
        // added, yet the method still returns true.
        if (vecImport || vecExport)
        {
           m_pSelf.m_codecs.Add(new CodecInfo(sName,sExt, sAssemblyPath, DataType.eVector, vecImport, vecExport));
        }
        if (rasImport || rasExport)
        {
            m_pSelf.m_codecs.Add(new CodecInfo(sName, sExt, sAssemblyPath, DataType.eRaster, rasImport, rasExport));
        }

        return true;
    }

    public static unsafe CodecInfo FindCodec(bool import, bool vector, Char* name, Char* ext)
    {

        String sName = new String(name);
        String sExt = new String(ext);

        if (null == m_pSelf)
           m_pSelf = new CODEC_Collection();

        // Entries are filtered first by import or export capability, then by vector or raster
        // type.
        foreach (CodecInfo cInfo in m_pSelf.m_codecs)
        {
            // check input-output
            if(import)
            {
                if(!cInfo.Importable)
                    continue;
            }
            else
            {
                if(!cInfo.Exportable)
                    continue;
            }

            // check data type
            if (vector)
            {
                if(DataType.eVector!=cInfo.DataType)
                    continue;
            }
            else
            {
                if(DataType.eRaster!=cInfo.DataType)
                    continue;
            }

            // Name and extension must both match exactly, case-sensitive; the first such entry in
            // list order wins, and null is returned when none matches.
            if (sName == cInfo.Name && sExt == cInfo.FormatType)
            {
                return cInfo;
            }
        }

        return null;
    }

    #endregion

    #region IDisposable Members
    /// <summary>
    /// No unmanaged state is held, so disposal has nothing to release.
    /// </summary>
    protected virtual void Dispose(bool isDisposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
