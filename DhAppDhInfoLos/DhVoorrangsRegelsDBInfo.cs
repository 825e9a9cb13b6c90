using System;
using System.IO;
using System.Collections.Generic;

namespace DhAppDhInfoLos
{
    public class DhVoorrangsRegelsDBInfo
    {
        private const string GroepenBestand = "VoorrangsRegels_SchillenOplossen.txt";
        /// <summary>
        /// Each inner list holds the alfa codes of one group, in file order.
        /// </summary>
        private List<List<int>> mAlfaCodesInGroepen;

        public DhVoorrangsRegelsDBInfo()
        {
        }

        /// <summary>
        /// Reads the file again on every access. Returns null when the file is missing or holds
        /// fewer than two groups.
        /// </summary>
        public List<List<int>> AlfaCodesInGroepen
        {
            get
            {
                if (leesGroepenData())
                {
                    return this.mAlfaCodesInGroepen;
                }
                return null;
            }
        }

        /// <summary>
        /// Lees de txt van het DhVoorrangsRegels_SchillenOplossenGroepenDB.
        /// Eerste regel is altijd een opsomming van de kolomnamen.
        /// </summary>
        /// <returns>
        /// True als er groepen in het txt bestand kunnen worden ingelezen.
        /// False als er geen txt is aangetroffen, of de txt is onvolledig.
        /// </returns>
        private bool leesGroepenData()
        {
            // Uses the grondstoffen database path, so ZetDatabasePad on DhGrondstoffenDbInfo also
            // moves this file. The file is read with StreamReader's default UTF-8, not
            // Encoding.Default as the other tables use.
            string filepadGroepenFile = Path.Combine(DhGrondstoffenDbInfo.DatabasePad, GroepenBestand);
            if (!File.Exists(filepadGroepenFile))
            {
                return false;
            }

            mAlfaCodesInGroepen = new List<List<int>>();
            int rowNr = 0;
            StreamReader streamReader = new StreamReader(filepadGroepenFile);
            string stringBuffer;
            while ((stringBuffer = streamReader.ReadLine()) != null)
            {
                if (rowNr == 0)
                {
                    // first file eerste rij, daar staan kolomnamen in: Skip
                    rowNr++;
                }
                else
                {
                    // Tabs are turned into commas, so either separator works. Example: "1\t10,20"
                    // gives ["1","10","20"] and so the group [10,20].
                    List<string> splitRow = new List<string>(stringBuffer.Replace('\t', ',').Split(','));
                    // A row with a single column, empty lines included, is skipped and adds no
                    // group.
                    if (splitRow.Count > 1)
                    {
                        // eerste kolom is groep id
                        splitRow.RemoveAt(0);

                        // convert de tekst naar cijfers
                        List<int> alfacodes = new List<int>();
                        foreach (string cijfer in splitRow)
                        {
                            int iTemp;
                            // Cells that are not integers are dropped silently, so a group can end
                            // up empty.
                            if (int.TryParse(cijfer, out iTemp))
                            {
                                alfacodes.Add(iTemp);
                            }
                        } // foreach single string

                        mAlfaCodesInGroepen.Add(alfacodes);

                        rowNr++;
                    }
                }
            } // While LezenIn

            streamReader.Close();

            // Minimale dataset moet twee groepen bevatten
            if (mAlfaCodesInGroepen.Count < 2)
            {
                return false;
            }

            return true;
        }
    }
}
