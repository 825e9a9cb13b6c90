/*
 * Shows and polls an interrupt dialog during long-running work. The first call to
 * CancelReceptFunctie only records a start time. Later calls open OnderbrekingsDialoog once the
 * minimum wait has passed, and disable the main form while it is open. Once the dialog is open,
 * each call pumps messages and, if the dialog asks for it, clears the document file cache or
 * forces a garbage collection, each throttled by its own interval. It then returns whether the
 * user interrupted. Stop closes the dialog and re-enables the main form, and Restart zeroes the
 * timers so the next call starts a new cycle.
 */
using System;
using LorsaLin;
using DhDocumentUI;

namespace FenteNiaUI
{
	public class DhReDebugOnderbreker
	{
		#region Constructors

		public DhReDebugOnderbreker(System.Windows.Forms.Form HoofdFormulier)
		{
			Restart();
			mMainForm = HoofdFormulier;
		}

		#endregion

		#region Methodes

		public void Restart()
		{
			mDebugStartTicks = 0;
			mLastCollected = 0;
			mLastCacheRemoved = 0;
			mCancelForm = null;
		}

		public void Stop()
		{		
			// Als het formulier open staat dan wordt deze gesloten
			if(mCancelForm != null)
			{
				mCancelForm.Close();
				mCancelForm = null;

				mMainForm.Enabled = true;
				mMainForm.BringToFront();
			}
		}

		public bool CancelReceptFunctie()
		{
			// Eerste keer
			if(mDebugStartTicks == 0)
			{
				// A zero start time marks the first call, so this call only starts the clock and
				// never cancels.
				mDebugStartTicks = DateTime.Now.Ticks;
				mCancelForm = null;
				return false;
			}
			else
			{
				// Bij de eerste keer, nadat mMinimaleWachttijd overschreden wordt
				if(mCancelForm == null)
				{
					// With DateTime ticks of 100 ns, the dialog appears only after more than 10
					// seconds of work.
					if(DateTime.Now.Ticks - mDebugStartTicks > mMinimaleWachttijd)
					{
						mCancelForm = new OnderbrekingsDialoog();

						mMainForm.Enabled = false;
						mCancelForm.Show();
						return false;
					}
					else
					{
						return false;
					}
				}
				else
				{
					DhDocumentOnderwerp DocumentOnderwerp;
			
					// Without pumping messages here, the modeless dialog could not process clicks,
					// and its flags would never change during the work.
					System.Windows.Forms.Application.DoEvents();
					
					if(mCancelForm.GraagCacheOpruimen == true)
					{	
						// A zero mLastCacheRemoved means no cleanup has happened yet, so the first
						// request runs immediately.
						if(mLastCacheRemoved == 0 ||
							((DateTime.Now.Ticks - mLastCacheRemoved > mMinimaleCacheWachttijd)))
						{
							DocumentOnderwerp = DhRegistratie.GeefOnderwerp("DhDocumentUI.DhDocumentOnderwerp") as DhDocumentOnderwerp;

							DocumentOnderwerp.BestandenCacheOpruimen(false, false);

							mLastCacheRemoved = DateTime.Now.Ticks;
						}
					}

					if(mCancelForm.GraagOpruimen == true)
					{						
						// Garbage collection reuses the 10-second threshold, so repeated requests
						// collect at most once per 10 seconds.
						if(mLastCollected == 0 ||
							((DateTime.Now.Ticks - mLastCollected > mMinimaleWachttijd)))
						{
							System.GC.Collect();

							mLastCollected = DateTime.Now.Ticks;
						}
					}

					return mCancelForm.IsOnderbroken;
				}
			}
		}

		#endregion

		#region Interne datavelden

		private long mDebugStartTicks;
		private long mLastCollected;
		private long mLastCacheRemoved;
		private OnderbrekingsDialoog mCancelForm;	
		private System.Windows.Forms.Form mMainForm;

		/// <summary>
		/// 100,000,000 ticks of 100 ns is 10 seconds.
		/// </summary>
		private const long mMinimaleWachttijd = 100000000;
		/// <summary>
		/// 1,000,000,000 ticks is 100 seconds between cache cleanups.
		/// </summary>
		private const long mMinimaleCacheWachttijd = 1000000000;

		#endregion
	}
}
