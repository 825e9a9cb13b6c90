/*
 * Supplies a failures preprocessor that Revit calls when a transaction it is attached to commits:
 * warnings are recorded in a FoutafhandelingResultaat and removed, while any other failure is
 * resolved and turns the commit into a rollback. DBBTransaction attaches a new instance in Create
 * and reads AfhandelingsResultaat back before commit or rollback. Elements named in cannot-join
 * warnings are kept so that UnjoinCantKeepJoined can later separate them in a transaction of its
 * own.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using LorsaLin;

namespace ZenneZo
{

    /// <summary>
    /// Fouten Preprocessor om het afhandelen van Fouten en Waarschuwingen te kunnen afkappen
    /// </summary>
    public class FoutEnWaarschuwingAfhandeling : IFailuresPreprocessor
    {
        /// <summary>
        /// Filled during PreprocessFailures and emptied by UnjoinCantKeepJoined; it can hold the
        /// same id more than once when an element appears in several warnings.
        /// </summary>
        private List<ElementId> mCantKeepJoined = new List<ElementId>();
        private FoutafhandelingResultaat mAfhandelingsResultaat = new FoutafhandelingResultaat();
        public List<ElementId> CantKeepJoined
        {
            get
            {
                return mCantKeepJoined;
            }
        }
        public FoutafhandelingResultaat AfhandelingsResultaat
        {
            get
            {
                return mAfhandelingsResultaat;
            }
        }
        /// <summary>
        /// Set to true on the first non-warning failure and never reset, so one instance keeps
        /// reporting errors for every later commit it handles.
        /// </summary>
        private bool m_HeeftFouten = false;


        /// <summary>
        /// is true als er fouten zijn afgehandeld
        /// Foutafhandeling.Fatal/Error, Waarschuwing.Warning
        /// </summary>
        public bool HeeftFouten
        {
            get
            {
                return m_HeeftFouten;
            }
        }

        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            IList<FailureMessageAccessor> failures = failuresAccessor.GetFailureMessages();

            foreach (FailureMessageAccessor f in failures)
            {
                // Get failure definition ID
                FailureDefinitionId id = f.GetFailureDefinitionId();
                string descriptionText = f.GetDescriptionText();

                // Waarschuwingen afhandelen
                if (f.GetSeverity() == FailureSeverity.Warning)
                {
                    // Waarschuwing toevoegen aan de lijst, verwijderen uit de Transactie
                    if (f.GetFailureDefinitionId() == BuiltInFailures.JoinElementsFailures.CannotJoinElementsWarn)
                    {
                        // These ids are kept apart so UnjoinCantKeepJoined can separate the
                        // elements after the transaction.
                        CantKeepJoined.AddRange(f.GetFailingElementIds());
                    }
                    AfhandelingsResultaat.Resultaten.Add(new DhResultaat(f.GetDescriptionText()));
                    // Overwritten for each warning, so Soort holds the severity name of the last
                    // warning handled, which is "Warning".
                    AfhandelingsResultaat.Soort = f.GetSeverity().ToString();
                    AfhandelingsResultaat.BetrokkenElementenIds.AddRange(f.GetFailingElementIds());
                    // The warning is removed from the transaction only after its text and element
                    // ids have been copied.
                    failuresAccessor.DeleteWarning(f);
                }
                else
                {
                    // Error afhandelen
                    failuresAccessor.ResolveFailure(f);
                    m_HeeftFouten = true;
                }
            }
            // ProceedWithRollBack makes Revit undo the transaction when any error was seen;
            // Continue lets the commit go on.
            if (m_HeeftFouten)
            {
                return FailureProcessingResult.ProceedWithRollBack;
            }
            else
            {
                return FailureProcessingResult.Continue;
            }
        }

        /// <summary>
        /// Failures verwijderen die je niet wilt 'Joined'  houden maar wil laten staan
        /// </summary>
        /// <param name="famdoc"></param>
        public void UnjoinCantKeepJoined(Document famdoc)
        {
            if (mCantKeepJoined.Count > 0)
            {
                CombinableElementArray objc1Set = new CombinableElementArray();
                foreach (ElementId id in mCantKeepJoined)
                {
                    // Ids whose element no longer exists or is not a CombinableElement are
                    // skipped.
                    if (famdoc.GetElement(id) is CombinableElement comEl)
                    {
                        objc1Set.Append(comEl);
                    }
                }
                if (objc1Set.Size > 0)
                {
                    // Starts a transaction of its own, so this must be called after the
                    // transaction that raised the warnings has ended.
                    Transaction trans = new Transaction(famdoc, "unjoin");
                    trans.Start();
                    famdoc.SeparateElements(objc1Set);
                    trans.Commit();
                }
                // The list is replaced even when nothing could be separated, so each stored id is
                // handled only once.
                mCantKeepJoined = new List<ElementId>(); // Opnieuw instantieren
            }
        }
    }


    /// <summary>
    /// Het resultaat van een Foutafhandeling terugkrijgen
    /// </summary>
    public class FoutafhandelingResultaat
    {
        /// <summary>
        /// Both collections are created with the object, so callers can add to Resultaten and
        /// BetrokkenElementenIds without null checks.
        /// </summary>
        private DhResultaten mResultaten = new DhResultaten();
        private List<ElementId> mBetrokkenElementenIds = new List<ElementId>();

        public string Soort { get; set; }

        public DhResultaten Resultaten
        {
            get { return mResultaten; }
        }

        public List<ElementId> BetrokkenElementenIds
        {
            get { return mBetrokkenElementenIds; }
        }
    }

}
