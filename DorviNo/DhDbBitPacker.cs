using System;

namespace DorviNo
{
    /// <summary>
    /// De klasse <c>DhDbBitPacker</c> wordt gebruikt bij het packen van data in een byte-buffer op bit-niveau. 
    /// Typisch worden strings 'gepacked' bij het schrijven en 'unpacked' bij het lezen.
    /// 
    /// De bits worden aaneengesloten opgeslagen. Er wordt geen statistische analyse op de te coderen informatie 
    /// uitgevoerd: het code-schema ligt vast. Gewone tekens (8 t/m 127) nemen 7 bits in beslag, overige tekens 
    /// worden voorafgegaan door een escape-code van 7 bits.
    /// </summary>
    public class DhDbBitPacker
    {
        /// <summary>
        /// BufferLen is the byte size of BufferRow; Capaciteit is the bit limit that writes are
        /// checked against, and it may be smaller than BufferLen * 8.
        /// </summary>
        private int BufferLen;
        private byte[] BufferRow;

        private int Capaciteit;
        /// <summary>
        /// WritePntr and ReadPntr are bit offsets into BufferRow. Reads never pass WritePntr, so
        /// only written bits can be read back.
        /// </summary>
        private int WritePntr;
        private int ReadPntr;

        /// <summary>
        /// When these flags are false, an overflow or a read past the end returns false instead of
        /// throwing.
        /// </summary>
        private bool ExcepBijWriteOverflow;
        private bool ExcepBijReadPastEof;

        //Char-elements: escape-codes van 7 bits; bits bij gewone chars (8 t/m 127): 7
        private const byte CHAR_ESC_SPECIAL = 1; //Bits bij special (0 t/m 7): 7 + 3
        /// <summary>
        /// Escape codes 1 to 3 are only distinguishable from ordinary characters because ordinary
        /// 7-bit characters start at 8.
        /// </summary>
        private const byte CHAR_ESC_8BIT = 2;    //Bits bij 8bit: 7 + 7
        private const byte CHAR_ESC_16BIT = 3;   //Bits bij 16bit: 7 + 8 + 8

        //Interne procedure-elements
        private int WritePntrRestore = -1;
        private int ReadPntrRestore = -1;
        /// <summary>
        /// Nesting depth of compound writes. Only the outermost level stores the pointer to roll
        /// back to, so a nested call such as WriteChar inside WriteStringKort rolls back the whole
        /// string.
        /// </summary>
        private uint WritePntrRestoreActiefNivo;
        private uint ReadPntrRestoreActiefNivo;

        //Special-elements
        private const byte STRINGKORT_LENGTE_SPECIAAL = 15;

        /// <summary>
        /// De constructor van objecten uit deze klasse neemt de te reserveren storage-capaciteit (in bits of in bytes) als 
        /// parameter, samen met aanwijzingen voor het gedrag bij overflow- en bij EOF (end-of-file)-situaties met 
        /// betrekking tot lezen (Read).
        /// </summary>
        public DhDbBitPacker(int Capaciteit, bool CapInBits, bool ExcepBijWriteOverflow, bool ExcepBijReadPastEof)
        {
            //Indien CapInBits is de opgegeven capaciteit uitgedrukt in bits
            //-Afronden naar boven op hele bytes
            //-Reserveren memorystorage
            if (Capaciteit <= 0)
            {
                DhDbLog.LogAssert(false, "COMTOLBTP_CTR1_CAPA0");
            }

            if (CapInBits)
            {
                this.Capaciteit = Capaciteit;
                // Rounds up to whole bytes, for example 20 bits gives (20 + 7) >> 3 = 3 bytes,
                // while Capaciteit stays 20.
                BufferLen = (Capaciteit + 7) >> 3;
            }
            else
            {
                BufferLen = Capaciteit;
                this.Capaciteit = BufferLen << 3;
            }
            BufferRow = new byte[BufferLen];
            this.ExcepBijWriteOverflow = ExcepBijWriteOverflow;
            this.ExcepBijReadPastEof = ExcepBijReadPastEof;
            // Reset also clears the written part of the buffer; right after allocation WritePntr
            // is still 0, so nothing is cleared.
            Reset(false);
        }

        /// <summary>
        /// Een tweede constructor van objecten uit deze klasse neemt een byte-rij met te lezen data; de volledige rij 
        /// geldt als beschreven.
        /// </summary>
        public DhDbBitPacker(byte[] DataRow, bool ExcepBijWriteOverflow, bool ExcepBijReadPastEof)
        {
            DhDbLog.LogAssert(DataRow != null, "COMTOLBTP_CTR2_DATANULL");
            BufferLen = DataRow.Length;
            // The array is used as is, not copied, so later writes and Reset(true) change the
            // caller's array.
            BufferRow = DataRow;
            DhDbLog.LogAssert(BufferLen > 0, "COMTOLBTP_CTR2_DATALEN0");
            Capaciteit = BufferLen << 3;
            this.ExcepBijWriteOverflow = ExcepBijWriteOverflow;
            this.ExcepBijReadPastEof = ExcepBijReadPastEof;
            Reset(false);
            // The whole array counts as written, which lets reads go up to the last bit; a write
            // after this fails unless Reset is called first.
            WritePntr = Capaciteit;
        }

        /// <summary>
        /// Na Write-bewerkingen kan de bit-pack-data als byte-rij worden opgehaald met de procedure <c>GeefDataRow</c>. 
        /// Merk op dat het resultaat de interne byte-rij zelf is en geen kopie; AantByte geeft het aantal gebruikte bytes.
        /// </summary>
        public void GeefDataRow(out byte[] DataRow, out int AantByte)
        {
            DataRow = BufferRow;
            // Counts partially written bytes too, for example WritePntr 17 gives 3 bytes.
            AantByte = (WritePntr + 7) >> 3;
        }

        /// <summary>
        /// De functie <c>WriteStringKort</c> schrijft een kort string-element, eerst de lengte, korter dan 15 tekens, danwel 
        /// een lengte veldje met een speciale waarde (15) en daarna 8 bits lengte ( 15 tot 255 tekens ) gevolgd door de 
        /// tekens. Dit kan ook aanduiden dat de string NULL-waardig is ( Lengte-special value 15 gevolgd door 8 
        /// lege bits).
        /// </summary>
        public bool WriteStringKort(string CurString)
        {
            bool Resu;

            // Opens a rollback level so that a failed write anywhere inside the string puts
            // WritePntr back at the start of the string.
            SetWritePntrRestore();
            if (CurString == null)
            {
                // Null is written as length code 15 followed by an 8-bit length of 0, 12 bits in
                // total. An empty string is written as a 4-bit length of 0 and is read back as an
                // empty string, not as null.
                Resu = WriteByteBits(STRINGKORT_LENGTE_SPECIAAL, 4);
                if (Resu)
                {
                    Resu = WriteByteBits(0, 8);
                }
            }
            else
            {
                int Len = CurString.Length;
                if (Len > 255)
                {
                    // The open rollback level has to be closed before throwing, otherwise the
                    // nesting count stays too high for the next write.
                    ResetWritePntrRestore(true);
                    throw new DhDbException("COMTOLBTP_WRISTRKRT_LENBIG", DhDbLogSeverity.Fatal, "Stringlengte te groot: " + Len.ToString(), null);
                }
                // Lengths 0 to 14 fit in the 4-bit field; 15 to 255 take the escape value plus an
                // extra 8-bit length, so 4 + 8 bits.
                if (Len < STRINGKORT_LENGTE_SPECIAAL)
                {
                    Resu = WriteByteBits((byte)Len, 4);
                }
                else
                {
                    Resu = WriteByteBits(STRINGKORT_LENGTE_SPECIAAL, 4);
                    if (Resu)
                    {
                        Resu = WriteByteBits((byte)Len, 8);
                    }                    
                }
                if (Resu)
                {
                    for (int i = 0; i < CurString.Length; i++)
                    {
                        char CurChar = CurString[i];
                        Resu = WriteChar(CurChar);
                        if (!Resu)
                        {
                            break;
                        }
                    }
                }
            }
            if (Resu)
            {
                // On failure the level has already been closed by CheckWriteOverflow, so it is
                // closed here only on success.
                ResetWritePntrRestore(false);
            }
            return Resu;
        }

        /// <summary>
        /// Functie  <c>ReadStringKort</c> decodeert de opgestelde data en retourneert de gecodeerde string.
        /// </summary>
        public bool ReadStringKort(out string CurString)
        {
            CurString = null;

            // Opens a rollback level so that a read running past the data puts ReadPntr back at
            // the start of the string.
            SetReadPntrRestore();
            byte Len;
            bool Resu = ReadByteBits(4, out Len);
            bool NullOfLeeg = false;
            if (Resu && Len == STRINGKORT_LENGTE_SPECIAAL)
            {
                Resu = ReadByteBits(8, out Len);
                if (Resu)
                {
                    // An extended length of 0 stands for null, so NullOfLeeg leaves CurString at
                    // null.
                    if (Len == 0)
                    {
                        NullOfLeeg = true;
                    }
                    else if (Len < STRINGKORT_LENGTE_SPECIAAL)
                    {
                        ResetReadPntrRestore(true);
                        throw new DhDbException("COMTOLBTP_REASTRKRT_SPCERR", DhDbLogSeverity.Fatal, "Special value voor stringlengte fout: " + Len.ToString(), null);
                    }
                }                
            }
            if (Resu && !NullOfLeeg)
            {
                char[] CurCharRow = new char[Len];
                for (int i = 0; i < Len; i++)
                {
                    char CurChar;
                    Resu = ReadChar(out CurChar);
                    if (!Resu)
                    {
                        break;
                    }
                    CurCharRow[i] = CurChar;
                }
                if (Resu)
                {
                    CurString = new string(CurCharRow);
                }
            }
            if (Resu)
            {
                ResetReadPntrRestore(false);
            }
            return Resu;
        }

        /// <summary>
        /// De functie <c>ReadChar</c> leest een karakterveldje dat werd opgesteld met <c>WriteChar</c>. Niet alle karakters hebben 
        /// hetzelfde aantal bits, maar de lengte wordt aangegeven met behulp van escape-teken.
        /// </summary>
        public bool ReadChar(out char CurChar)
        {
            CurChar = Char.MaxValue;

            SetReadPntrRestore();
            byte Byte0;
            bool Resu = ReadByteBits(7, out Byte0);
            if (Resu)
            {
                // Values 0 to 6 are reserved for escape codes. Only 1 to 3 are valid; any other
                // value in that range throws.
                if (Byte0 < 7)
                {
                    //Lees escape-char
                    switch (Byte0)
                    {
                    case CHAR_ESC_SPECIAL:
                        Resu = ReadByteBits(3, out Byte0);
                        if (Resu)
                        {
                            CurChar = (char)Byte0;
                        }
                        break;
                    case CHAR_ESC_8BIT:
                        Resu = ReadByteBits(7, out Byte0);
                        if (Resu)
                        {
                            // Only the low 7 bits were stored, because this escape is used only
                            // for 128 to 255, so the top bit is put back here.
                            Byte0 = (byte)(Byte0 | 0X80);
                            CurChar = (char)Byte0;
                        }
                        break;
                    case CHAR_ESC_16BIT:
                        Resu = ReadByteBits(8, out Byte0);
                        byte Byte1;
                        if (Resu)
                        {
                            Resu = ReadByteBits(8, out Byte1);
                        }
                        else
                        {
                            Byte1 = 0XFF;
                        }
                        if (Resu)
                        {
                            // The low byte is written first, for example bytes 0xAC then 0x20 give
                            // the character 0x20AC.
                            CurChar = (char)((int)Byte0 | (Byte1 << 8));
                        }
                        break;
                    default:
                        ResetReadPntrRestore(true);
                        throw new DhDbException("COMTOLBTP_READCHR_SPECCHR", DhDbLogSeverity.Fatal, "Niet-toegestaan special char gelezen: " + Byte0.ToString(), null);
                    }
                }
                else
                {
                    CurChar = (char)Byte0;
                }
            }
            if (Resu)
            {
                ResetReadPntrRestore(false);
            }
            return Resu;
        }

        /// <summary>
        /// De functie <c>WriteChar</c> schrijft een karakterveldje. Er worden vier soorten onderscheiden:
        /// 0 t/m 7: escape-code special (7 bits) gevolgd door 3 bits;
        /// 8 t/m 127: het teken zelf in 7 bits;
        /// 128 t/m 255: escape-code 8bit (7 bits) gevolgd door de laagste 7 bits van het teken;
        /// overige: escape-code 16bit (7 bits) gevolgd door het lage en het hoge byte van het teken.
        /// Geeft false als de capaciteit niet toereikend is.
        /// </summary>
        public bool WriteChar(char CurChar)
        {
            // Each branch checks the full bit count before writing anything, so a character is
            // never written halfway.
            if (CurChar < 8)
            {
                //Schrijf escape-char + 3 bits character
                if (!CheckWriteOverflow(7 + 3))
                {
                    return false;
                }
                WriteByteBitsNoCheck(CHAR_ESC_SPECIAL, 7);
                byte CurByte0 = (byte)CurChar;
                WriteByteBitsNoCheck(CurByte0, 3);
            }
            else if (CurChar < 128)
            {
                //Schrijf character als 7 bits
                if (!CheckWriteOverflow(7))
                {
                    return false;
                }
                byte CurByte0 = (byte)CurChar;
                WriteByteBitsNoCheck(CurByte0, 7);
            }
            else if (CurChar < 256)
            {
                //Schrijf char als 7 bits, na escape-char
                if (!CheckWriteOverflow(7 + 7))
                {
                    return false;
                }
                WriteByteBitsNoCheck(CHAR_ESC_8BIT, 7);
                byte CurByte0 = (byte)CurChar;
                WriteByteBitsNoCheck(CurByte0, 7);
            }
            else
            {
                //Schrijf character als 16 bits, na escape-char
                if (!CheckWriteOverflow(7 + 8 + 8))
                {
                    return false;
                }
                WriteByteBitsNoCheck(CHAR_ESC_16BIT, 7);
                byte CurByte0 = (byte)CurChar;
                WriteByteBitsNoCheck(CurByte0, 8);
                CurByte0 = (byte)(CurChar >> 8);
                WriteByteBitsNoCheck(CurByte0, 8);
            }
            return true;
        }

        /// <summary>
        /// Met de procedure <c>Reset</c> worden de pointers teruggezet naar 0 om een nieuwe registratie te beginnen. Het buffer 
        /// wordt hergebruikt; bij Compleet wordt het hele buffer op 0 gezet, anders alleen het beschreven deel.
        /// </summary>
        public void Reset(bool Compleet)
        {
            int BuffEind;
            if (Compleet)
            {
                BuffEind = BufferLen;
            }
            else
            {
                // Without Compleet only bytes up to WritePntr are cleared. This is enough because
                // writes OR bits into a partly filled byte, and that only works on zeroed bytes.
                BuffEind = (WritePntr + 7) >> 3;
            }
            for (int i = 0; i < BuffEind; i++)
            {
                BufferRow[i] = 0;
            }
            WritePntr = 0;
            ReadPntr = 0;
            if (WritePntrRestoreActiefNivo > 0)
            {
                ResetWritePntrRestore(true);
            }
            if (ReadPntrRestoreActiefNivo > 0)
            {
                ResetReadPntrRestore(true);
            }
        }

        /// <summary>
        /// De functie <c>WriteByteBits</c> schrijft de laagste AantBits (1 t/m 8) bits van DataByte. 
        /// Geeft false als de capaciteit niet toereikend is.
        /// </summary>
        public bool WriteByteBits(byte DataByte, int AantBits)
        {
            DhDbLog.LogAssert(AantBits > 0, "COMTOLBTP_WRIBYBI_NBITS1");
            DhDbLog.LogAssert(AantBits < 9, "COMTOLBTP_WRIBYBI_NBITS2");
            if (!CheckWriteOverflow(AantBits))
            {
                return false;
            }
            WriteByteBitsNoCheck(DataByte, AantBits);
            return true;
        }

        private void WriteByteBitsNoCheck(byte DataByte, int AantBits)
        {
            DhDbLog.LogAssert(AantBits > 0, "COMTOLBTP_WRIBYBINC_NBITS1");
            DhDbLog.LogAssert(AantBits < 9, "COMTOLBTP_WRIBYBINC_NBITS2");
            // Clears the bits above AantBits, so they cannot spill into the next field.
            DataByte = (byte)(DataByte & ((1 << AantBits) - 1));
            int WrPntrInByte = WritePntr & 7;
            int WrPntrByteN = WritePntr >> 3;
            if (WrPntrInByte == 0)
            {
                //Straight-copy van 1 byte
                BufferRow[WrPntrByteN] = DataByte;
            }
            else
            {
                //Copy in 2 delen
                byte TmpByte0 = (byte)(DataByte << WrPntrInByte);
                BufferRow[WrPntrByteN] = (byte)(BufferRow[WrPntrByteN] | TmpByte0);
                if (WrPntrInByte + AantBits > 8)
                {
                    TmpByte0 = (byte)(DataByte >> (8 - WrPntrInByte));
                    // The high part of the value goes into the next byte. For example, with offset
                    // 5 and 7 bits, 3 bits go into this byte and 4 into the next.
                    BufferRow[WrPntrByteN + 1] = TmpByte0;
                }
            }
            WritePntr += AantBits;
        }

        /// <summary>
        /// De functie <c>ReadByteBits</c> leest AantBits (1 t/m 8) bits in de laagste bits van DataByte. 
        /// Geeft false (en DataByte 255) als er niet genoeg beschreven data is.
        /// </summary>
        public bool ReadByteBits(int AantBits, out byte DataByte)
        {
            DhDbLog.LogAssert(AantBits > 0, "COMTOLBTP_REABYBI_NBITS1");
            DhDbLog.LogAssert(AantBits < 9, "COMTOLBTP_REABYBI_NBITS2");
            if (!CheckReadPastEof(AantBits))
            {
                DataByte = 0XFF;
                return false;
            }
            ReadByteBitsNoCheck(AantBits, out DataByte);
            return true;
        }

        private void ReadByteBitsNoCheck(int AantBits, out byte DataByte)
        {
            DhDbLog.LogAssert(AantBits > 0, "COMTOLBTP_REABYBINC_NBITS1");
            DhDbLog.LogAssert(AantBits < 9, "COMTOLBTP_REABYBINC_NBITS2");
            byte Mask = (byte)((1 << AantBits) - 1);
            int RdPntrInByte = ReadPntr & 7;
            int RdPntrByteN = ReadPntr >> 3;
            if (RdPntrInByte == 0)
            {
                DataByte = (byte)(BufferRow[RdPntrByteN] & Mask);
            }
            else
            {
                DataByte = (byte)(BufferRow[RdPntrByteN] >> RdPntrInByte);
                if (RdPntrInByte + AantBits > 8)
                {
                    // Takes the missing high bits from the next byte. This byte exists because the
                    // EOF check keeps every read inside the written bits.
                    byte TmpByte0 = (byte)(BufferRow[RdPntrByteN + 1] << (8 - RdPntrInByte));
                    DataByte = (byte)(DataByte | TmpByte0);
                }
                DataByte = (byte)(DataByte & Mask);
            }
            ReadPntr += AantBits;
        }

        private bool CheckWriteOverflow(int AantBits)
        {
            // On overflow an open compound write is rolled back to its start, and the whole
            // rollback level is closed, even when it was nested.
            if (WritePntr + AantBits > Capaciteit)
            {
                if (WritePntrRestoreActiefNivo > 0)
                {
                    //Restore WritePntr naar het begin van de lopende samengestelde schrijfactie
                    int WisEind = (WritePntr + 7) >> 3;
                    int WisByteN = WritePntrRestore >> 3;
                    if (WisByteN < WisEind)
                    {
                        BufferRow[WisByteN] &= (byte)((1 << (WritePntrRestore & 7)) - 1);
                    }
                    for (int i = WisByteN + 1; i < WisEind; i++)
                    {
                        BufferRow[i] = 0;
                    }
                    WritePntr = WritePntrRestore;
                    ResetWritePntrRestore(true);
                }
                if (ExcepBijWriteOverflow)
                {
                    throw new DhDbException("COMTOLBTP_CHWROFL_OVRFLW", DhDbLogSeverity.Fatal, "Write-overflow", null);
                }
                return false;
            }
            return true;
        }

        private bool CheckReadPastEof(int AantBits)
        {
            // Reads are limited by WritePntr, not by Capaciteit.
            if (ReadPntr + AantBits > WritePntr)
            {
                if (ReadPntrRestoreActiefNivo > 0)
                {
                    //Restore ReadPntr naar het begin van de lopende samengestelde leesactie
                    ReadPntr = ReadPntrRestore;
                    ResetReadPntrRestore(true);
                }
                if (ExcepBijReadPastEof)
                {
                    throw new DhDbException("COMTOLBTP_CHRDPEOF_RDPSTEOF", DhDbLogSeverity.Fatal, "Read voorbij einde beschikbare data", null);
                }
                return false;
            }
            return true;
        }

        private void SetWritePntrRestore()
        {
            if (WritePntrRestoreActiefNivo == 0)
            {
                WritePntrRestoreActiefNivo = 1;
                WritePntrRestore = WritePntr;
            }
            else
            {
                WritePntrRestoreActiefNivo++;
            }
        }

        private void ResetWritePntrRestore(bool Force)
        {
            if (WritePntrRestoreActiefNivo == 0)
            {
                // Reaching this means there were more closes than opens, which the shown callers
                // never do.
                throw new DhDbException("COMTOLBTP_RSTWRPRST_INACT", DhDbLogSeverity.Assert, "Write-pointer restore-info is inactief", null);
            }
            // Force is ignored here, so a forced close lowers the nesting by one level only.
            // ResetReadPntrRestore clears every level when forced.
            if (WritePntrRestoreActiefNivo == 1)
            {
                WritePntrRestoreActiefNivo = 0;
                WritePntrRestore = -1;
            }
            else
            {
                WritePntrRestoreActiefNivo--;
            }
        }

        private void SetReadPntrRestore()
        {
            if (ReadPntrRestoreActiefNivo == 0)
            {
                ReadPntrRestoreActiefNivo = 1;
                ReadPntrRestore = ReadPntr;
            }
            else
            {
                ReadPntrRestoreActiefNivo++;
            }
        }

        private void ResetReadPntrRestore(bool Force)
        {
            if (ReadPntrRestoreActiefNivo == 0)
            {
                throw new DhDbException("COMTOLBTP_RSTRDPRST_INACT", DhDbLogSeverity.Assert, "Read-pointer restore-info is inactief", null);
            }
            // Force clears all nesting levels at once.
            if (ReadPntrRestoreActiefNivo == 1 || Force)
            {
                ReadPntrRestoreActiefNivo = 0;
                ReadPntrRestore = -1;
            }
            else
            {
                ReadPntrRestoreActiefNivo--;
            }
        }
    }
}
