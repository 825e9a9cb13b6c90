using System;
using System.Runtime.InteropServices;

using AmberCore.IsdCodecAPI.Core;

partial class CODEC_Collection
{
    /// <summary>
    /// Appends name and extension of each codec for the direction and data type to codecs, as two wide
    /// strings per codec (the caller frees them with Marshal.FreeHGlobal). False when none matches.
    /// </summary>
    public static unsafe bool GetCodecInfo(bool import, bool vector, std.aa* codecs)
    {
        if (null == m_pSelf)
            m_pSelf = new CODEC_Collection();

        bool found = false;
        foreach (CodecInfo cInfo in m_pSelf.m_codecs)
        {
            if ((import ? cInfo.Importable : cInfo.Exportable) && (vector ? DataType.eVector : DataType.eRaster) == cInfo.DataType)
            {
                Module1.PushBack(ref codecs->_Myfirst, ref codecs->_Mylast, ref codecs->_Myend, Marshal.StringToHGlobalUni(cInfo.Name));
                Module1.PushBack(ref codecs->_Myfirst, ref codecs->_Mylast, ref codecs->_Myend, Marshal.StringToHGlobalUni(cInfo.FormatType));
                found = true;
            }
        }
        return found;
    }
}
