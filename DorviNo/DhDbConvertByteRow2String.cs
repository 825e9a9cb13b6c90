/*
 * Converts any byte array into a printable string over a caller-chosen alphabet, and converts that
 * string back. The constructor fixes the block width in bits and the alphabet, works out how many
 * characters one block needs, and builds a lookup from character to digit. Both conversion methods
 * only read these fields and keep nothing between calls. Encoding reads the input as a
 * little-endian bit stream, cuts it into blocks and writes each block as digits in the alphabet's
 * base, least significant digit first. Decoding walks the same blocks in the same way and rebuilds
 * the bytes. BepaalAantalBits is a static helper for choosing a block width.
 */
using System;

namespace DorviNo
{
    /// <summary>
    /// De klasse <c>DhDbConvertByteRow2String</c> verandert een willekeurige byte-rij in een data-string met druk-tekens conform een opgegeven 
    /// alfabet, en omgekeerd. De byte-rij wordt in blokken van 1 tot 64 bits verdeeld; elk blok wordt als getal in het talstelsel met als 
    /// grondtal de alfabetlengte uitgeschreven.
    /// </summary>
    public class DhDbConvertByteRow2String
    {
        private const char CHAR_LO = ' ';
        private const char CHAR_HI = '~';
        /// <summary>
        /// 95 is the number of characters from space through '~', so CodeByteRow is indexed by the
        /// character minus 32.
        /// </summary>
        private const int CHAR_RANGE_AANT = 95;
        /// <summary>
        /// Marks a CodeByteRow slot whose character is not in the alphabet; it cannot clash with a
        /// real position, because the alphabet has at most 95 entries.
        /// </summary>
        private const byte VERBODEN_CHAR = 255;

        private int AantBitsInBlok;
        private string Alfabet;
        private byte[] AlfabetByteRow;
        private byte[] CodeByteRow;
        private int AlfabetLen;
        private ulong AlfabetLenUlong;

        private ulong BlokMask;

        /// <summary>
        /// Characters needed for one full block: the smallest count whose digits can hold every
        /// value of AantBitsInBlok bits.
        /// </summary>
        private int AantCharInBlok;
        private int AantByteVoorCharBlok;

        private double AlfabetLen_LOG_2; //LOG_2(Alfabetlengte) = (10-Log(2) / 10-Log(AlfabetLengte))
        private double Twee_LOG_AlfabetLen; //2-LOG(AlfabetLengte) = (10-Log(Alfabetlengte) / 10-Log(2))

        /// <summary>
        /// ByteStep and BitStep together move the bit position forward by one block; a nonzero
        /// BitStep is what makes blocks start off a byte boundary.
        /// </summary>
        private int ByteStep;
        private int BitStep;
        /// <summary>
        /// De constructor van objecten uit deze klasse bouwt een cross-reference-table op met als element CodeByteRow[Alfabet[i] - 32] = i. 
        /// Het alfabet moet uit 2 tot 95 verschillende tekens bestaan uit het bereik spatie t/m '~'; AantBitsInBlok ligt tussen 1 en 64.
        /// </summary>
        public DhDbConvertByteRow2String(int AantBitsInBlok, string Alfabet)
        {
            //Controle in- en uitvoer-betekenisvolheid
            this.AantBitsInBlok = AantBitsInBlok;
            this.Alfabet = Alfabet;
            DhDbLog.LogAssert(Alfabet != null, "COMTOLCBS_CTR_ALFNULL");
            AlfabetLen = Alfabet.Length;
            DhDbLog.LogAssert(AlfabetLen >= 2, "COMTOLCBS_CTR_ALFLEN0");
            DhDbLog.LogAssert(AlfabetLen <= CHAR_RANGE_AANT, "COMTOLCBS_CTR_ALFLEN1");
            DhDbLog.LogAssert(AantBitsInBlok >= 1, "COMTOLCBS_CTR_NBITSML");
            DhDbLog.LogAssert(AantBitsInBlok <= 64, "COMTOLCBS_CTR_NBITBIG");
            AlfabetLenUlong = (ulong)AlfabetLen;
            // A separate case is needed because C# takes a 64-bit shift count modulo 64, so 1 <<
            // 64 gives 1 and the mask would come out as 0.
            if (AantBitsInBlok == 64)
            {
                BlokMask = UInt64.MaxValue;
            }
            else
            {
                BlokMask = (((ulong)1) << AantBitsInBlok) - 1;
            }
            Twee_LOG_AlfabetLen = Math.Log(AlfabetLen, 2);
            AlfabetLen_LOG_2 = Math.Log(2, AlfabetLen);
            // Example: an 85-character alphabet with 32-bit blocks gives 32 / log2(85) ≈ 32 / 6.41
            // ≈ 4.99, so 5 characters; 85^5 is about 4.44 billion, just above 2^32.
            AantCharInBlok = Convert.ToInt32(Math.Ceiling(AantBitsInBlok * AlfabetLen_LOG_2));
            ByteStep = AantBitsInBlok / 8;
            BitStep = AantBitsInBlok % 8;
            AantByteVoorCharBlok = (AantBitsInBlok + 7) / 8;

            //Controle van het alfabet en opbouw van de cross-reference-table
            char[] CharRow = Alfabet.ToCharArray();
            AlfabetByteRow = new byte[AlfabetLen];
            CodeByteRow = new byte[CHAR_RANGE_AANT];
            //Markeer alle tekens als niet in het alfabet voorkomend
            for (int i = 0; i < CHAR_RANGE_AANT; i++)
            {
                CodeByteRow[i] = VERBODEN_CHAR;
            }
            // Each alphabet character must lie in the printable range and occur only once; its
            // position in the alphabet is its digit value, stored at CodeByteRow[char - 32].
            for (int i = 0; i < AlfabetLen; i++)
            {
                char CurChar = CharRow[i];
                DhDbLog.LogAssert(CurChar >= CHAR_LO, "COMTOLCBS_CTR_CHARLO");
                DhDbLog.LogAssert(CurChar <= CHAR_HI, "COMTOLCBS_CTR_CHARHI");
                byte CurByte = (byte)CurChar;
                AlfabetByteRow[i] = CurByte;
                int CurPosInList = CurByte - CHAR_LO;
                DhDbLog.LogAssert(CodeByteRow[CurPosInList] == VERBODEN_CHAR, "COMTOLCBS_CTR_CHARDUBL");
                CodeByteRow[CurPosInList] = (byte)i;
            }
        }

        /// <summary>
        /// De functie <c>ConvertByteRow2String</c> neemt als invoer een willekeurige byte-rij en zet die om naar de antwoordstring. 
        /// Indien ByteRowLengte < 0 wordt de byte-rij-lengte uit ByteRow bepaald.
        /// </summary>
        public string ConvertByteRow2String(byte[] ByteRow)
        {
            return ConvertByteRow2String(ByteRow, -1);
        }
        /// <summary>
        /// ByteRowLengte lets the caller encode only a prefix of ByteRow; a negative value means
        /// the whole array.
        /// </summary>
        public string ConvertByteRow2String(byte[] ByteRow, int ByteRowLengte)
        {
            if (ByteRowLengte < 0)
            {
                ByteRowLengte = ByteRow.Length;
            }
            if (ByteRowLengte == 0)
            {
                return String.Empty;
            }
            DhDbLog.LogAssert(ByteRow != null, "COMTOLCBS_CBTR2STR_BTRWNULL");
            DhDbLog.LogAssert(ByteRowLengte <= ByteRow.Length, "COMTOLCBS_CBTR2STR_BTRWLEN");
            // The output length is fixed up front: each full block gets AantCharInBlok characters,
            // and a trailing partial block gets only as many as its leftover bits need. Example
            // with 85 characters and 32-bit blocks: one input byte leaves 8 bits and needs ceil(8
            // / 6.41) = 2 characters.
            int Bits = ByteRowLengte * 8;
            int AantCompleteBlok = Bits / AantBitsInBlok;
            int NietCompleetN = Bits % AantBitsInBlok;
            int AantCharNietComplBlok = Convert.ToInt32(Math.Ceiling(NietCompleetN * AlfabetLen_LOG_2));
            int CharRowLength = AantCompleteBlok * AantCharInBlok + AantCharNietComplBlok;
            char[] CharRow = new char[CharRowLength];
            int DataByteN = 0;
            int NietCompleetBits = 0;
            int CharRowPointer = 0;
            int RemainBytes = ByteRowLengte;
            // Each pass encodes one block; DataByteN is the byte where the block starts and
            // NietCompleetBits is the bit offset inside that byte.
            while (RemainBytes > 0)
            {
                ulong CurCode;
                if (RemainBytes >= 8)
                {
                    // An 8-byte little-endian window is loaded from the block's start byte; near
                    // the end of the input the missing bytes are zero, which also pads the last
                    // partial block.
                    CurCode = BitConverter.ToUInt64(ByteRow, DataByteN);
                }
                else
                {
                    byte[] CurByteRow = new byte[8];
                    for (int i = 0; i < RemainBytes; i++)
                    {
                        CurByteRow[i] = ByteRow[DataByteN + i];
                    }
                    CurCode = BitConverter.ToUInt64(CurByteRow, 0);
                }

                DataByteN += ByteStep;
                if (BitStep > 0)
                {
                    if (NietCompleetBits > 0)
                    {
                        CurCode = CurCode >> NietCompleetBits;
                        // When the bit offset plus the block width exceeds 64, the block runs past
                        // the window, so the ninth byte is shifted into the top bits; that byte is
                        // read only when more than 8 bytes remain.
                        if (64 - NietCompleetBits < AantBitsInBlok && RemainBytes > 8)
                        {
                            ulong ByteRowNext = ByteRow[DataByteN - ByteStep + 8];
                            ByteRowNext = ByteRowNext << (64 - NietCompleetBits);
                            CurCode = CurCode | ByteRowNext;
                        }
                    }
                    // Example with 12-bit blocks: the first block takes bits 0 to 11 and leaves
                    // DataByteN at 1 with offset 4. The second block shifts the window loaded at
                    // byte 1 right by 4 to get bits 12 to 23. The offset then reaches 8, which
                    // rolls over to byte 3 with offset 0.
                    NietCompleetBits += BitStep;
                    if (NietCompleetBits > 7)
                    {
                        NietCompleetBits = NietCompleetBits - 8;
                        DataByteN++;
                    }
                }
                CurCode = CurCode & BlokMask;
                // The last block may get fewer characters than AantCharInBlok, as already fixed by
                // CharRowLength.
                int CharRemain = CharRowLength - CharRowPointer;
                int AantCharDezeSectie;
                if (CharRemain > AantCharInBlok)
                {
                    AantCharDezeSectie = AantCharInBlok;
                }
                else
                {
                    AantCharDezeSectie = CharRemain;
                }
                // Digits come out least significant first, so the first character of each block
                // holds CurCode modulo the alphabet length.
                for (int i = 0; i < AantCharDezeSectie; i++)
                {
                    ulong CodeRest = CurCode % AlfabetLenUlong;
                    char CurChar = (char)AlfabetByteRow[CodeRest];
                    CharRow[CharRowPointer] = CurChar;
                    CharRowPointer++;
                    CurCode = CurCode / AlfabetLenUlong;
                }
                // Once all digits are written the remaining value must be zero; this holds because
                // the character count covers every value of the block.
                DhDbLog.LogAssert(CurCode == 0, "COMTOLCBS_CBTR2STR_REST0");
                RemainBytes = ByteRowLengte - DataByteN;
            }
            return new String(CharRow);
        }

        /// <summary>
        /// De functie <c>ConvertString2ByteRow</c> ontwikkelt de uitvoer uit <c>ConvertByteRow2String</c> in omgekeerde richting naar de oorspronkelijke byte-rij.
        /// </summary>
        public byte[] ConvertString2ByteRow(string CodeStr)
        {
            // A null string and an empty string both decode to an empty array.
            if (CodeStr == null || CodeStr.Length == 0)
            {
                return new byte[0];
            }
            int CodeStrLen = CodeStr.Length;
            // The byte count comes from the string length alone. Full blocks give AantBitsInBlok
            // bits each, leftover characters give ceil(chars × log2 of the alphabet length) bits,
            // and the total is rounded down to whole bytes. Example with 85 characters and 32-bit
            // blocks: two leftover characters give ceil(12.82) = 13 bits, so one byte, matching
            // the one byte that produced them.
            int AantCompleetBlok = CodeStrLen / AantCharInBlok;
            int AantBitsClnBlok;
            int AantByteClnBlok;
            int NietCompleetC = CodeStrLen % AantCharInBlok;
            if (NietCompleetC > 0)
            {
                AantBitsClnBlok = Convert.ToInt32(Math.Ceiling(NietCompleetC * Twee_LOG_AlfabetLen));
            }
            else
            {
                AantBitsClnBlok = 0;
            }
            AantByteClnBlok = (AantCompleetBlok * AantBitsInBlok + AantBitsClnBlok) / 8;
            byte[] DataByteRow = new byte[AantByteClnBlok];
            char[] CharRow = CodeStr.ToCharArray();
            byte[] CharCodeRow = new Byte[CodeStrLen];
            // Every character is turned into its digit value through CodeByteRow before any block
            // is built; a character outside the alphabet fails the assert.
            for (int i = 0; i < CodeStrLen; i++)
            {
                char CurChar = CharRow[i];
                DhDbLog.LogAssert(CurChar >= CHAR_LO, "COMTOLCBS_CSTR2BTR_CHARLO");
                DhDbLog.LogAssert(CurChar <= CHAR_HI, "COMTOLCBS_CSTR2BTR_CHARHI");
                int CurPosInList = CurChar - CHAR_LO;
                DhDbLog.LogAssert(CodeByteRow[CurPosInList] != VERBODEN_CHAR, "COMTOLCBS_CSTR2BTR_CHARUSEALF");
                CharCodeRow[i] = CodeByteRow[CurPosInList];
            }
            CharRow = null; //garbage collection
            int AantBlok = (CodeStrLen + AantCharInBlok - 1) / AantCharInBlok;
            int CodeStrPntr = 0;
            int DataByteN = 0;
            int NietCompleetBits = 0;
            for (int i = 0; i < AantBlok; i++)
            {
                int CharCount;
                int AantByteInBlok;
                // True when no more than AantCharInBlok characters remain; the last block then
                // takes them all and fills the output up to its end.
                if (CodeStrPntr + AantCharInBlok - 1 >= CodeStrLen - 1)
                {
                    CharCount = CodeStrLen - CodeStrPntr;
                    AantByteInBlok = AantByteClnBlok - DataByteN;
                }
                else
                {
                    CharCount = AantCharInBlok;
                    // A full block touches the bytes that cover its own bits plus the starting bit
                    // offset.
                    AantByteInBlok = (AantBitsInBlok + NietCompleetBits + 7) / 8;
                }
                ulong CurDataCode = 0;
                // The characters are read back from last to first, Horner style, because the
                // encoder wrote the least significant digit first.
                for (int j = CharCount - 1 + CodeStrPntr; j >= CodeStrPntr; j--)
                {
                    CurDataCode = (CurDataCode * AlfabetLenUlong) + CharCodeRow[j];
                }
                CodeStrPntr += CharCount;
                byte RestByte = 0;
                byte[] CurDataByteRow;
                int StartByte;
                // With a nonzero bit offset the block is shifted up into place, and its lowest
                // byte is OR-ed into the byte the previous block partly filled, so the earlier
                // bits stay intact.
                if (NietCompleetBits > 0)
                {
                    if (64 - NietCompleetBits < AantBitsInBlok)
                    {
                        RestByte = (byte)(CurDataCode >> (64 - NietCompleetBits)); //Bits die na de verschuiving buiten de 64 bits vallen
                    }
                    CurDataCode = CurDataCode << NietCompleetBits;
                    CurDataByteRow = BitConverter.GetBytes(CurDataCode);
                    DataByteRow[DataByteN] = (byte)(DataByteRow[DataByteN] | CurDataByteRow[0]);
                    StartByte = 1;
                }
                else
                {
                    CurDataByteRow = BitConverter.GetBytes(CurDataCode);
                    StartByte = 0;
                }
                // Output bytes past the 8-byte value occur only when the shifted block needs a
                // ninth byte; they take the saved RestByte.
                for (int j = StartByte; j < AantByteInBlok; j++)
                {
                    if (j < 8)
                    {
                        DataByteRow[DataByteN + j] = CurDataByteRow[j];
                    }
                    else
                    {
                        DataByteRow[DataByteN + j] = RestByte;
                    }
                }
                // The byte and bit position move on exactly as in ConvertByteRow2String, so both
                // directions cut the stream into the same blocks.
                DataByteN += ByteStep;
                if (BitStep > 0)
                {
                    NietCompleetBits += BitStep;
                    if (NietCompleetBits > 7)
                    {
                        NietCompleetBits -= 8;
                        DataByteN++;
                    }
                }
            }
            return DataByteRow;
        }

        /// <summary>
        /// De statische procedure <c>BepaalAantalBits</c> zoekt bij een gegeven alfabetlengte het aantal bits per blok (hoogstens 64) 
        /// waarbij het aantal tekens per byte het kleinst is. Optioneel worden de tussenresultaten en het beste resultaat gelogd.
        /// </summary>
        public static int BepaalAantalBits(int AlfabetLen, bool PrintAll, bool PrintBest)
        {
            DhDbLog.LogAssert(AlfabetLen >= 2, "COMTOLCBS_BEPNBIT_ALFLEN0");
            DhDbLog.LogAssert(AlfabetLen <= CHAR_RANGE_AANT, "COMTOLCBS_BEPNBIT_ALFLEN1");
            double AlfabetLen_LOG_2 = Math.Log(AlfabetLen, 2);
            double Facteur_THEORIE = 8 / AlfabetLen_LOG_2;

            if (PrintAll || PrintBest)
            {
                DhDbLog.LogTrace("COMTOLCBS_BEPNBIT_PRTKOP", DhDbLogSeverity.StartEndStep, "AlfLen=" + AlfabetLen.ToString() + ",FacTheorie=" + Facteur_THEORIE.ToString());
            }
            int NBitBest = -1;
            double FactBest = double.MaxValue;
            // The loop tries block sizes by character count: n characters can carry floor(n × log2
            // of the alphabet length) whole bits, and the search stops once that passes 64.
            int AantAlfaChar = 1;
            while (true)
            {
                int AantAlfaBit = Convert.ToInt32(Math.Floor(AantAlfaChar * AlfabetLen_LOG_2));
                if (AantAlfaBit > 64)
                {
                    break;
                }
                // FactHuidig is the number of characters per input byte; only a strictly smaller
                // value replaces the best one, so on a tie the smaller character count is kept.
                double FactHuidig = 8 * AantAlfaChar / (double)AantAlfaBit;
                if (FactHuidig < FactBest)
                {
                    FactBest = FactHuidig;
                    NBitBest = AantAlfaChar;
                }
                if (PrintAll)
                {
                    double AantByte = AantAlfaBit / 8.0;
                    double FactRelatief = FactHuidig / Facteur_THEORIE;
                    DhDbLog.LogTrace("COMTOLCBS_BEPNBIT_PRTALL", DhDbLogSeverity.StartEndStep,
                        "#Char=" + AantAlfaChar.ToString() + " #Bits=" + AantAlfaBit.ToString() + " #Bytes=" + AantByte.ToString() +
                        " Fac=" + FactHuidig.ToString() + " FacRel=" + FactRelatief.ToString());
                }
                AantAlfaChar++;
            }
            // Example for an 85-character alphabet: 5 characters give 32 bits at 1.25 characters
            // per byte. 10 characters give 64 bits at the same 1.25 and do not replace it, and 11
            // characters exceed 64 bits, so the result is 32.
            int AantCharInBlok = NBitBest;
            int AantBitsInBlok = Convert.ToInt32(Math.Floor(AantCharInBlok * AlfabetLen_LOG_2));

            if (PrintBest)
            {
                double FactBest2 = 8 * AantCharInBlok / (double)AantBitsInBlok;
                double AantByte = AantBitsInBlok / 8.0;
                double FactRelatief = FactBest2 / Facteur_THEORIE;
                DhDbLog.LogTrace("COMTOLCBS_BEPNBIT_PRTBST", DhDbLogSeverity.StartEndStep,
                    "Beste: #Char=" + AantCharInBlok.ToString() + " #Bits=" + AantBitsInBlok.ToString() + " #Bytes=" + AantByte.ToString() + 
                    " Fac=" + FactBest2.ToString() + " FacRel=" + FactRelatief.ToString());
            }

            return AantBitsInBlok;
        }
    }
}
