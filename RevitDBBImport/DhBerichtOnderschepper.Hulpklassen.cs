using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Collections;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : Form
    {
        /// <summary>
        /// Passed to synchronize-with-central calls so that a locked central model is not waited
        /// on.
        /// </summary>
        private class SynchLockCallback : ICentralLockedCallback
        {
            public bool ShouldWaitForLockAvailability()
            {
                // False makes the caller give up at once instead of waiting until the central lock
                // is free.
                return (false);
            }
        }

        // Wall LayerObj
        private class WallLayr
        {
            private string m_naam = string.Empty;
            private double m_dikte;

            public double dikte { get { return m_dikte; } set { m_dikte = value; } }
            public string naam { get { return m_naam; } set { m_naam = value; } }
        }

        // [GH-593] Preprocessor tijdens verschieten basispunt van verwijderde muren
        public class FailurePreproccessor : IFailuresPreprocessor
        {
            public string ErrorMessage { get; set; }
            public string ErrorSeverity { get; set; }

            public FailurePreproccessor()
            {
                this.ErrorMessage = string.Empty;
                this.ErrorSeverity = string.Empty;
            }

            /// <summary>
            /// Warnings are deleted and errors are resolved, so the transaction can finish without
            /// a dialog. Only the last message's text and severity stay in ErrorMessage and
            /// ErrorSeverity.
            /// </summary>
            public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
            {
                IList<FailureMessageAccessor> failureMessages = failuresAccessor.GetFailureMessages();
                bool gefixeerd = false;

                foreach (FailureMessageAccessor failure in failureMessages)
                {
                    FailureDefinitionId failureDefinitionId = failure.GetFailureDefinitionId();

                    // Some failure messages have no readable description, so a Dutch fallback text
                    // is stored instead.
                    try
                    {
                        this.ErrorMessage = failure.GetDescriptionText();
                    }
                    catch
                    {
                        this.ErrorMessage = "Onbekende fout";
                    }

                    try
                    {
                        var value = failure.GetSeverity();
                        this.ErrorSeverity = value.ToString();

                        if (value == FailureSeverity.Warning) failuresAccessor.DeleteWarning(failure);
                        else
                        {
                            // attempts to resolve the failure in process
                            // caution: ResolveFailure triggers SUCCESS or FAILED, extra call can cause unexpected results
                            failuresAccessor.ResolveFailure(failure);
                            // ResolveFailure must be called only once per failure; this flag
                            // records that a commit now has to be requested.
                            gefixeerd = true;
                        }

                    }
                    catch { }
                }

                // After a resolve, Revit expects ProceedWithCommit so that the resolutions are
                // applied. Continue is enough when only warnings were deleted.
                if (gefixeerd) return FailureProcessingResult.ProceedWithCommit;
                return FailureProcessingResult.Continue;
            }
        }

        public enum PlaatsKozijnDialoogActie
        {
            /// <summary>
            /// geen actie, dialoog nog niet actief
            /// </summary>
            PKA_None = 0,
            /// <summary>
            /// Dialoog is geannuleerd
            /// </summary>
            PKA_Annuleren = 1,
            /// <summary>
            /// De kozijndwg is geplaatst of er is een mutatie opgehaald
            /// </summary>
            PKA_Plaatsen = 2,
            /// <summary>
            /// Het door de kozijnenwolk ingetekende kozijn moet worden verwijderd
            /// </summary>
            PKA_Verwijderen = 3,
            /// <summary>
            /// Op verzoek van de KozijnenDialoog is er al een kozijn geplaatst. Deze moet worden aangepast.
            /// </summary>
            PKA_KozijnWijzigen = 4,
            /// <summary>
            /// Kozijn nummer moet vanuit tu HuisDesign nieuw opgehaald worden (en terug geplaatst)
            /// </summary>
            PKA_Hernummeren = 5,
            /// <summary>
            /// Dialoog gesloten via X of ANNULEER
            /// </summary>
            PKA_Sluiten = 6
        }

        /// <summary>
        /// Kind of post-processing still needed after an element has been placed.
        /// </summary>
        public enum eNabehandeling
        {
            nbNone = 0,
            nbFilledRegion = 1,
            nbBeam = 2,
            nbWindowDoor = 3,
        }
    }
}
