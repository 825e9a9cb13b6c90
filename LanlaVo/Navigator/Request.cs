/*
 * Passes requests to an external-event handler through a single int slot that Make and Take swap
 * atomically. Reeks keeps a sequence of queued requests together with the view each came from.
 * Pull hands out the first unhandled record, activates its source view and places its id in the
 * slot. Update then stores the resulting view on that same record, found by the index Pull
 * remembered. GetResultId and GetBronId map between source and result views afterwards, and Clear
 * drops the sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace LanlaVo.Navigator
{
    public class Request
    {
        public class RequestRecord
        {
            RequestId m_RequestId;
            private Autodesk.Revit.DB.ElementId m_BronViewId;
            private Autodesk.Revit.DB.ElementId m_ResultViewId;
            /// <summary>
            /// Set true once Pull has handed the record out.
            /// </summary>
            private bool m_Behandeld;

            public RequestId ReqId
            {
                get { return m_RequestId; }
                set { m_RequestId = value; }
            }

            // View from which call was done, for origin Id, to be able to return to that view
            public ElementId BronViewId
            {
                get { return m_BronViewId; }
                set { m_BronViewId = value; }
            }

            // View that was target of creation/activate, for Id of Result, to be able to return later to that view
            public ElementId ResultViewId
            {
                get { return m_ResultViewId; }
                set { m_ResultViewId = value; }
            }

            public bool Behandeld
            {
                get { return m_Behandeld; }
                set { m_Behandeld = value; }
            }
        }
        private List<RequestRecord> m_Reeks;
        private int m_request;

        /// <summary>
        /// Index of the record last returned by Pull, or -1 when there is none; Update writes to
        /// that record only while the index is in range.
        /// </summary>
        private int LastReeksRequestId = -1;

        public List<RequestRecord> Reeks
        {
            get { return m_Reeks; }
            set { m_Reeks = value; }
        }

        /// <summary>
        /// Reads the pending request and resets the slot to 0 in one atomic step, so each request
        /// is taken only once, even across threads.
        /// </summary>
        public RequestId Take()
        {
            return (RequestId)Interlocked.Exchange(ref m_request, 0);
        }

        /// <summary>
        /// Overwrites any pending request, so only the latest Make before a Take is seen.
        /// </summary>
        public void Make(RequestId request)
        {
            Interlocked.Exchange(ref m_request, (int)request);
        }

        #region reeks functions

        /// <summary>
        /// Appends an unhandled record, creating the list on first use; its result view stays null
        /// until Update fills it.
        /// </summary>
        public void Push(RequestId reqid, ElementId ViewId)
        {
            if (Reeks == null)
            {
                Reeks = new List<RequestRecord>();
            }

            RequestRecord RR = new RequestRecord();
            RR.ReqId = reqid;
            RR.BronViewId = ViewId;
            RR.ResultViewId = null;
            RR.Behandeld = false;
            
            Reeks.Add(RR);
        }

        /// <summary>
        /// Takes records in insertion order. When nothing is pending, reqid becomes None and ViewId
        /// is left as passed. Otherwise the record is marked handled, its source view becomes the
        /// active view if it still resolves to a View, and its request id is placed in the slot
        /// through Make.
        /// </summary>
        public void Pull(ref RequestId reqid, ref ElementId ViewId, UIDocument uidoc)
        {
            reqid = RequestId.None;

            if ((Reeks != null) && (Reeks.Count > 0))
            {
                int index = 0;
                RequestRecord RRReturn = null;

                foreach (RequestRecord rec in Reeks)
                {
                    if (!rec.Behandeld)
                    {
                        RRReturn = rec;
                        break;
                    }

                    index++;
                }

                if (RRReturn != null)
                {
                    LastReeksRequestId = index;
                }
                else
                {
                    LastReeksRequestId = -1;
                    return;
                }

                reqid = RRReturn.ReqId;
                ViewId = RRReturn.BronViewId;
                RRReturn.Behandeld = true;

                if ((index >= 0) && (index < Reeks.Count))
                {
                    Reeks[index].Behandeld = true;
                }

                if ((uidoc != null) && (ViewId != null))
                {
                    Document doc = uidoc.Document;
                    if (doc != null)
                    {
                        View tmpview = doc.GetElement(ViewId) as View;
                        if (tmpview != null)
                        {
                            uidoc.ActiveView = tmpview;
                        }
                    }
                }

                Make(reqid);
            }
        }

        /// <summary>
        /// True when the sequence is null or empty, or when every record is handled.
        /// </summary>
        public bool AllReady()
        {
            bool ready = true;
            if ((Reeks != null) && (Reeks.Count > 0))
            {
                int counter = 0;
                foreach (RequestRecord rec in Reeks)
                {
                    if (!rec.Behandeld)
                    {
                        ready = false;
                        break;
                    }

                    counter++;
                }
            }
            return ready;
        }


        /// <summary>
        /// Stores the result view id on the record last pulled; when ReeksRequestResult is null,
        /// the active view is used instead.
        /// </summary>
        public void Update(UIDocument uidoc, View ReeksRequestResult)
        {
            if ((Reeks != null) && (uidoc != null) && (LastReeksRequestId >= 0) && (LastReeksRequestId < Reeks.Count))
            {
                ElementId resid = null;
                if (uidoc.Document != null)
                {
                    View resview = ReeksRequestResult;


                    if (resview == null)
                    {
                        resview = uidoc.ActiveView;
                    }

                    if (resview != null)
                    {
                        resid = resview.Id;
                        Reeks[LastReeksRequestId].ResultViewId = resid;
                    }
                }

            }
        }

        public void Clear()
        {
            if (Reeks != null)
            {
                Reeks.Clear();
            }

            // Setting Reeks to null makes the next Push start a fresh list.
            Reeks = null;
            LastReeksRequestId = -1;
        }

        /// <summary>
        /// Returns the result view of the first record with the given source view, or null when
        /// there is no such record or Update never filled it.
        /// </summary>
        public ElementId GetResultId(ElementId BronViewId)
        {
            ElementId ResultViewId = null;

            foreach (RequestRecord rec in Reeks)
            {
                if (BronViewId == rec.BronViewId)
                {
                    ResultViewId = rec.ResultViewId;
                    break;
                }
            }

            return ResultViewId;
        } 

        /// <summary>
        /// Reverse lookup: returns the source view of the first record whose result view matches,
        /// or null when none does.
        /// </summary>
        public ElementId GetBronId(ElementId ResultViewId)
        {
            ElementId BronViewId = null;

            foreach (RequestRecord rec in Reeks)
            {
                if (ResultViewId == rec.ResultViewId)
                {
                    BronViewId = rec.BronViewId;
                    break;
                }
            }

            return BronViewId;
        }
        #endregion

    }
}
