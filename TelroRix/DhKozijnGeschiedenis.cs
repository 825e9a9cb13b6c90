/*
 * Keeps an undo/redo history of the session's current Kozijn as a list of XML snapshots, with
 * mUndoIndex as the cursor. Init stores a base snapshot at position 0. BeginActie and
 * EindActieGelukt bracket a change: the entry first holds the state before the change and is then
 * overwritten with the state after it. EindActieMislukt rolls back and drops that entry. Undo and
 * Redo move the cursor, and VoerUit rebuilds a Kozijn from the chosen snapshot and hands it to the
 * session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using System.Xml;

namespace TelroRix
{
    public class DhKozijnGeschiedenis
    {
        /// <summary>
        /// Nesting depth of open actions. Only the step from 0 to 1 takes a snapshot, and only the
        /// return to 0 finalises it.
        /// </summary>
        private int mUndoRedoTeller;
        private bool mUndoRedoRegistratieBezig;

        /// <summary>
        /// Position of the entry that matches the current state; -1 means the history is empty, and
        /// entries after it can be redone.
        /// </summary>
        private int mUndoIndex = -1;
        private List<DhKozijnUndoRedo> mUndoList = new List<DhKozijnUndoRedo>();

        public DhKozijnGeschiedenis()
        {
            
        }

        public int CountUndo { get { return ActiesUndo.Count; } }
        /// <summary>
        /// Returns entries 1 to mUndoIndex, because position 0 is the base state and cannot itself
        /// be undone; e.g. [Init, A, B] with index 2 gives [A, B].
        /// </summary>
        public List<DhKozijnUndoRedo> ActiesUndo
        {
            get
            {
                List<DhKozijnUndoRedo> list = new List<DhKozijnUndoRedo>();
                if (mUndoList.Count > 0)
                {
                    for (int i = 1; i <= mUndoIndex; i++)
                    {
                        list.Add(mUndoList[i]);
                    }
                }
                return list;
            }
        }
        public int CountRedo { get { return ActiesRedo.Count; } }

        /// <summary>
        /// Returns entries after the cursor, oldest first; e.g. [Init, A, B] with index 0 gives [A,
        /// B]. Both getters return fresh lists, so changing them leaves the history as it was.
        /// </summary>
        public List<DhKozijnUndoRedo> ActiesRedo
        {
            get
            {
                List<DhKozijnUndoRedo> list = new List<DhKozijnUndoRedo>();
                if ((mUndoList.Count > 0) && mUndoIndex >= 0)
                {
                    for (int i = mUndoIndex + 1; i < mUndoList.Count;  i++)
                    {
                        list.Add(mUndoList[i]);
                    }

                }
                return list;
            }
        }

        internal void Init()
        {
            DhKozijnSessie ses = DhKozijnSessieFactory.Huidig();

            Clear();

            if (!ses.UndoRedoAan)
            {
                return;
            }
            if (ses.Kozijn != null)
            {
                XmlNode xml = DhXml.XmlCreateElement(new XmlDocument(), "Kozijn");
                ses.Kozijn.XmlWrite(xml);
                DhKozijnUndoRedo undoRedo = new DhKozijnUndoRedo("Init", xml);
                mUndoList.Add(undoRedo);
                mUndoIndex = mUndoList.Count - 1;
            }


        }

        public void BeginActie(string actie)
        {
            DhKozijnSessie ses = DhKozijnSessieFactory.Huidig();
            if (!ses.UndoRedoAan)
            {
                return;
            }
            ses.Errors.ClearLastError();
            mUndoRedoTeller++;
            // Only the outermost call records. It first discards the redo entries beyond the
            // cursor, so [Init, A, B] at index 1 loses B, and then appends the new entry at index
            // 2.
            if (mUndoRedoTeller == 1)
            {
                if (!mUndoRedoRegistratieBezig)
                {
                    mUndoRedoRegistratieBezig = true;
                    for (int i = mUndoList.Count - 1; i > mUndoIndex; i--)
                    {
                        mUndoList.RemoveAt(i);
                    }


                    if (ses.Kozijn != null)
                    {

                        XmlNode xml = DhXml.XmlCreateElement(new XmlDocument(), "Kozijn");
                        ses.Kozijn.XmlWrite(xml);

                        DhKozijnUndoRedo undoRedo = new DhKozijnUndoRedo(actie, xml);
                        mUndoList.Add(undoRedo);
                        mUndoIndex = mUndoList.Count - 1;
                    }


                }
            }
        }

        public void EindActieGelukt()
        {
            DhKozijnSessie ses = DhKozijnSessieFactory.Huidig();
            if (!ses.UndoRedoAan)
            {
                return;
            }
            mUndoRedoTeller--;
            // When the outermost action ends, the last entry's pre-change snapshot is replaced by
            // the post-change state under the same action name.
            if (mUndoRedoTeller == 0)
            {
                mUndoRedoRegistratieBezig = false;

                if (ses.Kozijn != null && mUndoList.Count > 0)
                {
                    XmlNode xml = DhXml.XmlCreateElement(new XmlDocument(), "Kozijn");
                    ses.Kozijn.XmlWrite(xml);
                    DhKozijnUndoRedo undoRedo = new DhKozijnUndoRedo(mUndoList.Last().Actie, xml);
                    mUndoList[(mUndoList.Count - 1)] = undoRedo;
                     
                }
            }
        }

        public void EindActieMislukt()
        {
            DhKozijnSessie ses = DhKozijnSessieFactory.Huidig();
            if (!ses.UndoRedoAan)
            { 
                return;
            }
            mUndoRedoTeller--;
            if (mUndoRedoTeller == 0)
            {
                mUndoRedoRegistratieBezig = false;
                // Undo moves the cursor back and restores the previous state, and the failed
                // action's entry is then removed, so the cursor still points at the restored
                // entry.
                if (mUndoList.Count > 0)
                {
                    Undo();
                    mUndoList.Remove(mUndoList.Last());
                }
            }
        }

        internal void Clear()
        {
            mUndoIndex = -1;
            mUndoRedoTeller = 0;
            mUndoList.Clear();
            mUndoRedoRegistratieBezig = false;
        }

        /// <summary>
        /// Steps back one position, never below 0, and loads that snapshot; if loading fails, it
        /// keeps stepping back until a load succeeds or position 0 is reached.
        /// </summary>
        public void Undo()
        {
            if (mUndoIndex > 0)
            {
                mUndoIndex--;
            }
            while (!VoerUit() && mUndoIndex > 0)
            {
                Undo();
            }
        }

        /// <summary>
        /// Compares by reference and keeps the last position that matches. If nothing matches, the
        /// cursor stays where it is and the current entry is reloaded.
        /// </summary>
        public void Undo(DhKozijnUndoRedo undoactie)
        {
            for (int i = 0; i < mUndoList.Count; i++)
            {
                if (mUndoList[i] == undoactie)
                {
                    mUndoIndex = i;
                }
            }
            while (!VoerUit() && mUndoIndex > 0)
            {
                Undo();
            }
        }

        public void Redo()
        {
            if (mUndoIndex < mUndoList.Count - 1)
            {
                mUndoIndex++;
            }
            VoerUit(); 
        }

        public void Redo(DhKozijnUndoRedo redoactie)
        {
            for (int i = 0; i < mUndoList.Count; i++)
            {
                if (mUndoList[i] == redoactie)
                {
                    mUndoIndex = i;
                    break;
                }
            }
            VoerUit();
        }


        /// <summary>
        /// Raising the counter and the flag during the restore stops any action calls that the
        /// session's UndoRedo triggers from recording anything. The finally block restores both
        /// even when the load fails. Errors are logged, and returning false lets Undo try an older
        /// entry.
        /// </summary>
        private bool VoerUit()
        {
            bool retval = false;
            mUndoRedoRegistratieBezig = true;
            mUndoRedoTeller++;
            DhKozijn newKozijn = null;
            try
            {
                // Each snapshot is wrapped in a Kozijn element, so the data is read from its first
                // child.
                newKozijn = new DhKozijn(mUndoList[mUndoIndex].Xml.ChildNodes[0]);
                if (newKozijn == null)
                {
                    newKozijn = new DhKozijn(mUndoList[mUndoIndex].Xml);
                }
                DhKozijnSessieFactory.Huidig().UndoRedo(newKozijn);
                retval = true;
            }
            catch (Exception ex)
            {
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout,"Undo/Redo","Undo/Redo kon niet uitgevoerd worden. " + ex.Message));
                retval = false;
            }
            finally
            {
                mUndoRedoTeller--;
                mUndoRedoRegistratieBezig = false;
            }
            return retval;
        }
    }
}
