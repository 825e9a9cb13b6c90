/*
 * Keeps a list of request records and a single request slot that is swapped atomically, so work
 * can be queued for Revit ExternalEvent handlers. Push appends unhandled records. Pull finds the
 * first unhandled one, marks it handled, remembers its index and source, and publishes its id
 * through Make so a handler can Take it. Update then stores a result at that remembered index. A
 * separate end-of-array request and its event can be parked and later appended by
 * PullEndOfArrayRequest, which also makes that event the one Raise fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace ZenneZo
{
	// Reeks = Sequence
	// Bron = Source
	// Result = Result

	public class CommonRequest
	{
		public class RequestRecord
		{
			private CommonRequestId m_RequestId = CommonRequestId.None;
			private object m_Bron;                      // soort 'Event sender'
			private object m_Result;
			/// <summary>
			/// Set when Pull hands the record out; Pull's scan and AllReady both key on this flag.
			/// </summary>
			private bool m_Behandeld;
			public CommonRequestId ReqId
			{
				get { return m_RequestId; }
				set { m_RequestId = value; }
			}
			public object Bron
			{
				get { return m_Bron; }
				set { m_Bron = value; }
			}
			public object Result
			{
				get { return m_Result; }
				set { m_Result = value; }
			}
			public bool Behandeld
			{
				get { return m_Behandeld; }
				set { m_Behandeld = value; }
			}
			public RequestRecord()
			{
			}
		}

		/// <summary>
		/// Created by the first Push and set back to null by Clear; nothing here removes single
		/// records, so the index Pull stores stays valid for Update until Clear.
		/// </summary>
		private List<RequestRecord> m_Reeks;
		private ExternalEvent m_EndOfArrayExEvent;
		private ExternalEvent m_ExEvent;
		private object m_LastReeksRequestResult;

		public ExternalEvent ExEvent { get { return m_ExEvent; } set { m_ExEvent = value; } }
		public List<RequestRecord> Reeks { get { return m_Reeks; } set { m_Reeks = value; } }


		// Атомарный интерфейс
		//
		// ! Одной командой Make() в запрос нельзя загрузить суммарную информаию больше, чем
		// помещается в 4-х или 8-ми (машинно-зависимо) байт! 
		public CommonRequestId Take()
		{
			// Swaps None into the slot and returns what was there, so each published id is taken
			// once; a second Take before the next Make returns None.
			return (CommonRequestId)Interlocked.Exchange(ref m_Request, (int)CommonRequestId.None);
		}

		// Клиент запрашивает выполнение действия действия
		public void Make(CommonRequestId request)
		{
			Interlocked.Exchange(ref m_Request, (int)request);
		}

		/// <summary>
		/// Index of the record Pull last handed out, or -1 when Pull found none or after Clear;
		/// Update writes its result there.
		/// </summary>
		private int LastReeksRequestId = -1;

		public void PushEndOfArrayRequest(CommonRequestId reqid, ExternalEvent ExEvent)
		{
			// Only one end-of-array request is held, so a second call overwrites the first.
			m_EndOfArrayRequest = (int)reqid;
			m_EndOfArrayExEvent = ExEvent;
		}
		public CommonRequestId PullEndOfArrayRequest(out ExternalEvent EndOfArrayExEvent) // note the external event...
		{
			CommonRequestId oRqId = (CommonRequestId)m_EndOfArrayRequest;
			EndOfArrayExEvent = m_EndOfArrayExEvent;

			// A parked request is appended as a new record with no source, and its event replaces
			// ExEvent so Raise fires it.
			if (oRqId != CommonRequestId.None)
			{
				ExEvent = m_EndOfArrayExEvent;
				this.Push(oRqId, null);
			}
			// The slot is reset even when it was empty, so a repeat call returns None and adds
			// nothing.
			m_EndOfArrayRequest = (int)CommonRequestId.None;
			return oRqId;
		}

		// Добавит еще один запрос в очередь запросов
		public void Push(CommonRequestId reqid, Object obj)
		{
			if (Reeks == null) { Reeks = new List<RequestRecord>(); }
			RequestRecord oReqRec = new RequestRecord();
			oReqRec.ReqId = reqid;
			oReqRec.Bron = obj;
			oReqRec.Result = null;
			oReqRec.Behandeld = false;
			Reeks.Add(oReqRec);
		}
		// Достает первый необработанный запрос из очереди запросов
		public void Pull(out CommonRequestId reqid, out Object Result)
		{
			reqid = CommonRequestId.None;
			Result = null;
			if (Reeks != null && Reeks.Count > 0)
			{
				int i = 0;
				RequestRecord oRqRecord = null;
				// Linear scan for the first record not yet handled; i ends at its index. Example:
				// with records [handled, handled, pending], i is 2.
				foreach (var v in Reeks)
				{
					if (v.Behandeld == false) { oRqRecord = v; break; }
					i++;
				}
				if (oRqRecord != null)
				{
					LastReeksRequestId = i;
				}
				else
				{
					LastReeksRequestId = -1;
				}

				if (oRqRecord != null)
				{
					reqid = oRqRecord.ReqId;
					Result = oRqRecord.Bron;
					m_LastReeksRequestResult = Result;
					oRqRecord.Behandeld = true;
					if (i >= 0 && i < Reeks.Count) { Reeks[i].Behandeld = true; }
				}
				// Runs whenever the list is non-empty, so when every record is already handled it
				// publishes None for the next Take.
				Make(reqid);
			}
		}
		public void Raise()
		{
			if (m_ExEvent != null) m_ExEvent.Raise();
		}
		public bool AllReady()
		{
			bool bReady = true;
			if (Reeks != null && Reeks.Count > 0)
			{
				int i = 0;
				foreach (var v in Reeks)
				{
					if (v.Behandeld == false) { bReady = false; break; }
					i++;
				}
			}
			return bReady;
		}

		public void Update(Object ReeksRequestResult)
		{
			if (Reeks != null && LastReeksRequestId >= 0 && LastReeksRequestId < Reeks.Count)
			{
				Object oHRRI = ReeksRequestResult;
				// A null result is ignored, leaving any earlier result in place.
				if (oHRRI != null) { Reeks[LastReeksRequestId].Result = oHRRI; }
			}
		}

		public void Clear()
		{
			if (Reeks != null)
			{
				Reeks.Clear();
			}
			Reeks = null;
			LastReeksRequestId = -1;
		}
		///////////////////////////
		public Object GetResult(Object Bron)
		{
			Object oResult = null;
			foreach (var v in Reeks)
			{
				// Uses == on object, which is reference equality, so two separately boxed equal
				// values do not match; the first match wins.
				if (Bron == v.Bron)
				{
					oResult = v.Result;
					break;
				}
			}
			return oResult;
		}
		public Object GetBronId(Object Result)
		{
			Object oBronNaam = null;
			foreach (var v in Reeks)
			{
				if (Result == v.Result)
				{
					oBronNaam = v.Bron;
					break;
				}
			}
			return oBronNaam;
		}

		/// <summary>
		/// Kept as an int so Interlocked.Exchange can swap it; Take and Make read and write it only
		/// through that call.
		/// </summary>
		private int m_Request = (int)CommonRequestId.None;
		private int m_EndOfArrayRequest = (int)CommonRequestId.None;
		public object LastReeksRequestResult
		{
			get { return m_LastReeksRequestResult; }
		}
	}
}
