/*
 * Wraps one integer status code and turns it into a readable name by looking it up in a shared
 * table of name and code pairs. Each instance holds only its own code, which one of the two
 * constructors sets. IsOk tests that code against zero without touching the table. ToString
 * searches the class-wide list, and the first call that finds the list empty fills it through
 * initaliseer. The list is static, so every instance shares the same entries, and once it is
 * filled later calls skip the fill. A code missing from the table yields an empty string rather
 * than an error, so callers learn of unknown codes only through that empty result.
 */
using System;
namespace DhAlfaGeometrie
{
    /// <summary>
    /// The stored code is private and only the constructors in this class assign it, so IsOk and
    /// ToString give the same answer for the whole life of an object. Code that needs a different
    /// status must create a new instance.
    /// </summary>
    public class DhAlfaErrorStatus
    {
        /// <summary>
        /// Stores a value that describes this error status
        /// </summary>
        private int eErrorStatus;
        /// <summary>
        /// Constructor met als invoer: error status (integer)
        /// </summary>
        public DhAlfaErrorStatus(int status)
        {
            // Any int is accepted, including negative values and values absent from the table, and
            // nothing is checked here. An unknown code shows up later only as an empty ToString
            // result. For example, new DhAlfaErrorStatus(19) gives IsOk false and an empty string,
            // because the table skips 19.
            eErrorStatus = status;
        }
        /// <summary>
        /// Constructor met als invoer: geen.
        /// Zet de error op 0.
        /// </summary>
        public DhAlfaErrorStatus()
        {
            // Zero is the success value. IsOk compares against it and the table maps it to the eOk
            // entry, so a status made with this constructor reports success and prints that name
            // together with its trailing padding.
            eErrorStatus = 0;
        }
        /// <summary>
        /// 	Returns true if no problems occurred.
        /// </summary>
        public bool IsOk()
        {
            // Only exactly 0 counts as success. This is a plain equality test, not a table lookup,
            // so every other value returns false, whether or not it has a name and whatever that
            // name reads like.
            return (eErrorStatus == 0);
        }
        /// <summary>
        /// Returns an explanation of this error status.
        /// </summary>
        public override string ToString()
        {
            // The static list starts empty and only initaliseer adds to it, so an empty count
            // means the table has not been built yet. Nothing in this class removes entries, so
            // after the first fill this test is false on every later call from any instance.
            if (codes.Count == 0)
            {
                // Building the table on first use defers creating every entry until some status is
                // first turned into text. IsOk and the constructors never trigger the build, so a
                // status that is only tested never fills the list.
                initaliseer();
            }
            // This stays empty when no entry matches. That is the result for gaps in the numbering
            // such as 19 or 121, for negative codes, and for anything above 1301.
            string codestring = "";
            // This is a linear scan from the first entry. Entries are stored in ascending code
            // order, so a status of 0 matches at once, 1301 is found only after passing every
            // earlier entry, and an unknown code walks the entire list before the loop ends.
            for (int i = 0; i < codes.Count; i++)
            {
                // Each element comes back from the untyped ArrayList as object and is cast to read
                // its fields. The cast holds because initaliseer adds nothing but
                // DhAlfaErrorStatusEntry objects. Code is the numeric key compared with this
                // instance's status.
                if (((DhAlfaErrorStatusEntry)codes[i]).Code == eErrorStatus)
                {
                    // Naam is returned as stored, trailing spaces included. For status 3 the
                    // result is "eInvalidInput" followed by spaces up to the padded width, so
                    // comparing it with the bare name fails unless the result is trimmed first.
                    codestring = ((DhAlfaErrorStatusEntry)codes[i]).Naam;
                    // The loop stops at the first match. If two entries ever shared a code, the
                    // one added earlier in initaliseer would always be the one returned.
                    break;
                }
            }
            // The result is either a padded name or the empty string. No exception or other marker
            // is produced, so an empty result is the only sign that the code has no entry.
            return codestring;
        }
        /// <summary>
        /// Internal ArrayList met error status codes en naam.
        /// </summary>
        private static System.Collections.ArrayList codes = new System.Collections.ArrayList();
        /// <summary>
        /// Error status codes en naam in ArrayList codes plaatsen.
        /// </summary>
        private static void initaliseer()
        {
            // Each entry pairs a display name, padded with trailing spaces, with its integer code.
            // Entries are appended in ascending code order. The lookup does not need that order
            // for correctness, but the order sets how far the scan runs and which entry would win
            // if two shared a code. Most of this first run is padded to 27 characters, the length
            // of its longest name.
            codes.Add(new DhAlfaErrorStatusEntry("eOk                        ", 0));
            codes.Add(new DhAlfaErrorStatusEntry("eNotImplementedYet         ", 1));
            codes.Add(new DhAlfaErrorStatusEntry("eNotApplicable             ", 2));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidInput              ", 3));
            codes.Add(new DhAlfaErrorStatusEntry("eAmbiguousInput            ", 4));
            codes.Add(new DhAlfaErrorStatusEntry("eAmbiguousOutput           ", 5));
            codes.Add(new DhAlfaErrorStatusEntry("eOutOfMemory               ", 6));
            codes.Add(new DhAlfaErrorStatusEntry("eBufferTooSmall            ", 7));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidOpenState          ", 8));
            codes.Add(new DhAlfaErrorStatusEntry("eEntityInInactiveLayout    ", 9));
            codes.Add(new DhAlfaErrorStatusEntry("eHandleExists              ", 10));
            codes.Add(new DhAlfaErrorStatusEntry("eNullHandle                ", 11));
            codes.Add(new DhAlfaErrorStatusEntry("eBrokenHandle              ", 12));
            codes.Add(new DhAlfaErrorStatusEntry("eUnknownHandle             ", 13));
            codes.Add(new DhAlfaErrorStatusEntry("eHandleInUse               ", 14));
            codes.Add(new DhAlfaErrorStatusEntry("eNullObjectPointer         ", 15));
            codes.Add(new DhAlfaErrorStatusEntry("eNullObjectId              ", 16));
            codes.Add(new DhAlfaErrorStatusEntry("eNullBlockName             ", 17));
            codes.Add(new DhAlfaErrorStatusEntry("eContainerNotEmpty         ", 18));
            // The numbering skips 19 here, so a status of 19 finds no entry and ToString returns
            // an empty string for it.
            codes.Add(new DhAlfaErrorStatusEntry("eNullEntityPointer         ", 20));
            codes.Add(new DhAlfaErrorStatusEntry("eIllegalEntityType         ", 21));
            codes.Add(new DhAlfaErrorStatusEntry("eKeyNotFound               ", 22));
            codes.Add(new DhAlfaErrorStatusEntry("eDuplicateKey              ", 23));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidIndex              ", 24));
            codes.Add(new DhAlfaErrorStatusEntry("eDuplicateIndex            ", 25));
            codes.Add(new DhAlfaErrorStatusEntry("eAlreadyInDb               ", 26));
            codes.Add(new DhAlfaErrorStatusEntry("eOutOfDisk                 ", 27));
            codes.Add(new DhAlfaErrorStatusEntry("eDeletedEntry              ", 28));
            codes.Add(new DhAlfaErrorStatusEntry("eNegativeValueNotAllowed   ", 29));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidExtents            ", 30));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidAdsName            ", 31));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidSymbolTableName    ", 32));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidKey                ", 33));
            codes.Add(new DhAlfaErrorStatusEntry("eWrongObjectType           ", 34));    // Object not of expected class
            codes.Add(new DhAlfaErrorStatusEntry("eWrongDatabase             ", 35));
            codes.Add(new DhAlfaErrorStatusEntry("eObjectToBeDeleted         ", 36));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidDwgVersion         ", 37));
            codes.Add(new DhAlfaErrorStatusEntry("eAnonymousEntry            ", 38));
            codes.Add(new DhAlfaErrorStatusEntry("eIllegalReplacement        ", 39));
            codes.Add(new DhAlfaErrorStatusEntry("eEndOfObject               ", 40));
            codes.Add(new DhAlfaErrorStatusEntry("eEndOfFile                 ", 41));    // EOF encountered
            codes.Add(new DhAlfaErrorStatusEntry("eIsReading                 ", 42));
            codes.Add(new DhAlfaErrorStatusEntry("eIsWriting                 ", 43));
            codes.Add(new DhAlfaErrorStatusEntry("eNotOpenForRead            ", 44));    //  Object not opened for read access
            codes.Add(new DhAlfaErrorStatusEntry("eNotOpenForWrite           ", 45));    //  Object not opened for write access
            codes.Add(new DhAlfaErrorStatusEntry("eNotThatKindOfClass        ", 46));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidBlockName          ", 47));
            codes.Add(new DhAlfaErrorStatusEntry("eMissingDxfField           ", 48));
            codes.Add(new DhAlfaErrorStatusEntry("eDuplicateDxfField         ", 49));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidDxfCode            ", 50));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidResBuf             ", 51));
            codes.Add(new DhAlfaErrorStatusEntry("eBadDxfSequence            ", 52));
            codes.Add(new DhAlfaErrorStatusEntry("eFilerError                ", 53));
            codes.Add(new DhAlfaErrorStatusEntry("eVertexAfterFace           ", 54));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidFaceVertexIndex    ", 55));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidMeshVertexIndex    ", 56));
            codes.Add(new DhAlfaErrorStatusEntry("eOtherObjectsBusy          ", 57));
            codes.Add(new DhAlfaErrorStatusEntry("eMustFirstAddBlockToDb     ", 58));
            codes.Add(new DhAlfaErrorStatusEntry("eCannotNestBlockDefs       ", 59));
            // The name reads like a good outcome, yet IsOk returns false for 60, because IsOk
            // tests only for zero and never looks at the table.
            codes.Add(new DhAlfaErrorStatusEntry("eDwgRecoveredOK            ", 60));
            codes.Add(new DhAlfaErrorStatusEntry("eDwgNotRecoverable         ", 61));
            codes.Add(new DhAlfaErrorStatusEntry("eDxfPartiallyRead          ", 62));
            codes.Add(new DhAlfaErrorStatusEntry("eDxfReadAborted            ", 63));
            codes.Add(new DhAlfaErrorStatusEntry("eDxbPartiallyRead          ", 64));
            codes.Add(new DhAlfaErrorStatusEntry("eDwgCRCDoesNotMatch        ", 65));
            codes.Add(new DhAlfaErrorStatusEntry("eDwgSentinelDoesNotMatch   ", 66));
            codes.Add(new DhAlfaErrorStatusEntry("eDwgObjectImproperlyRead   ", 67));
            codes.Add(new DhAlfaErrorStatusEntry("eNoInputFiler              ", 68));
            codes.Add(new DhAlfaErrorStatusEntry("eDwgNeedsAFullSave         ", 69));
            codes.Add(new DhAlfaErrorStatusEntry("eDxbReadAborted            ", 70));      //  Aborted reading of DXB file
            codes.Add(new DhAlfaErrorStatusEntry("eFileLockedByACAD          ", 71));
            codes.Add(new DhAlfaErrorStatusEntry("eFileAccessErr             ", 72));
            codes.Add(new DhAlfaErrorStatusEntry("eFileSystemErr             ", 73));
            codes.Add(new DhAlfaErrorStatusEntry("eFileInternalErr           ", 74));
            codes.Add(new DhAlfaErrorStatusEntry("eFileTooManyOpen           ", 75));         // Too many open files
            codes.Add(new DhAlfaErrorStatusEntry("eFileNotFound              ", 76));         // File not found message
            codes.Add(new DhAlfaErrorStatusEntry("eDwkLockFileFound          ", 77));
            // Codes 78 and 79 have no entry, since the table jumps from 77 to 80. Later gaps, such
            // as 108 to 109 and 111 to 119, behave the same way and print as empty strings.
            codes.Add(new DhAlfaErrorStatusEntry("eWasErased                 ", 80));
            codes.Add(new DhAlfaErrorStatusEntry("ePermanentlyErased         ", 81));
            codes.Add(new DhAlfaErrorStatusEntry("eWasOpenForRead            ", 82));          // Object already opened for read access
            codes.Add(new DhAlfaErrorStatusEntry("eWasOpenForWrite           ", 83));          // Object already opened for write access
            codes.Add(new DhAlfaErrorStatusEntry("eWasOpenForUndo            ", 84));
            codes.Add(new DhAlfaErrorStatusEntry("eWasNotifying              ", 85));
            codes.Add(new DhAlfaErrorStatusEntry("eWasOpenForNotify          ", 86));
            codes.Add(new DhAlfaErrorStatusEntry("eOnLockedLayer             ", 87));
            codes.Add(new DhAlfaErrorStatusEntry("eMustOpenThruOwner         ", 88));          // Attempted to open entity directly, must open owner first
            codes.Add(new DhAlfaErrorStatusEntry("eSubentitiesStillOpen      ", 89));
            codes.Add(new DhAlfaErrorStatusEntry("eAtMaxReaders              ", 90));
            codes.Add(new DhAlfaErrorStatusEntry("eIsWriteProtected          ", 91));
            codes.Add(new DhAlfaErrorStatusEntry("eIsXRefObject              ", 92));          // Object is from an xref file
            codes.Add(new DhAlfaErrorStatusEntry("eNotAnEntity               ", 93));
            codes.Add(new DhAlfaErrorStatusEntry("eHadMultipleReaders        ", 94));
            codes.Add(new DhAlfaErrorStatusEntry("eDuplicateRecordName       ", 95));
            codes.Add(new DhAlfaErrorStatusEntry("eXRefDependent             ", 96));
            codes.Add(new DhAlfaErrorStatusEntry("eSelfReference             ", 97));
            codes.Add(new DhAlfaErrorStatusEntry("eMissingSymbolTable        ", 98));
            codes.Add(new DhAlfaErrorStatusEntry("eMissingSymbolTableRec     ", 99));  // Table record not found in table
            codes.Add(new DhAlfaErrorStatusEntry("eWasNotOpenForWrite        ", 100));  // Entity not opened for write access
            codes.Add(new DhAlfaErrorStatusEntry("eCloseWasNotifying         ", 101));
            codes.Add(new DhAlfaErrorStatusEntry("eCloseModifyAborted        ", 102));  // Close operation was aborted
            codes.Add(new DhAlfaErrorStatusEntry("eClosePartialFailure       ", 103));
            codes.Add(new DhAlfaErrorStatusEntry("eCloseFailObjectDamaged    ", 104));
            codes.Add(new DhAlfaErrorStatusEntry("eCannotBeErasedByCaller    ", 105));
            codes.Add(new DhAlfaErrorStatusEntry("eCannotBeResurrected       ", 106));
            codes.Add(new DhAlfaErrorStatusEntry("eWasNotErased              ", 107));
            codes.Add(new DhAlfaErrorStatusEntry("eInsertAfter               ", 110));
            // The name suggests success, but IsOk still returns false for 120. The next entry is
            // 122, so 121 has no name.
            codes.Add(new DhAlfaErrorStatusEntry("eFixedAllErrors            ", 120));
            codes.Add(new DhAlfaErrorStatusEntry("eLeftErrorsUnfixed         ", 122));
            codes.Add(new DhAlfaErrorStatusEntry("eUnrecoverableErrors       ", 123));
            codes.Add(new DhAlfaErrorStatusEntry("eNoDatabase                ", 124));  // Database does not exist
            codes.Add(new DhAlfaErrorStatusEntry("eXdataSizeExceeded         ", 125));
            codes.Add(new DhAlfaErrorStatusEntry("eRegappIdNotFound          ", 126));
            codes.Add(new DhAlfaErrorStatusEntry("eRepeatEntity              ", 127));
            codes.Add(new DhAlfaErrorStatusEntry("eRecordNotInTable          ", 128));  // Table record not found in table
            codes.Add(new DhAlfaErrorStatusEntry("eIteratorDone              ", 129));
            codes.Add(new DhAlfaErrorStatusEntry("eNullIterator              ", 130));
            codes.Add(new DhAlfaErrorStatusEntry("eNotInBlock                ", 131));
            codes.Add(new DhAlfaErrorStatusEntry("eOwnerNotInDatabase        ", 132));
            codes.Add(new DhAlfaErrorStatusEntry("eOwnerNotOpenForRead       ", 133));
            codes.Add(new DhAlfaErrorStatusEntry("eOwnerNotOpenForWrite      ", 134));
            codes.Add(new DhAlfaErrorStatusEntry("eExplodeBeforeTransform    ", 135));
            codes.Add(new DhAlfaErrorStatusEntry("eCannotScaleNonUniformly   ", 136));
            codes.Add(new DhAlfaErrorStatusEntry("eNotInDatabase             ", 137));
            codes.Add(new DhAlfaErrorStatusEntry("eNotCurrentDatabase        ", 138));
            codes.Add(new DhAlfaErrorStatusEntry("eIsAnEntity                ", 139));
            // This name fills all 27 characters of the padded width by itself, so its string has
            // no trailing space, unlike the entries around it.
            codes.Add(new DhAlfaErrorStatusEntry("eCannotChangeActiveViewport", 140));
            codes.Add(new DhAlfaErrorStatusEntry("eNotInPaperspace           ", 141));
            codes.Add(new DhAlfaErrorStatusEntry("eCommandWasInProgress      ", 142));
            // The numbering jumps from 142 to 150 here, so codes 143 through 149 have no names.
            codes.Add(new DhAlfaErrorStatusEntry("eGeneralModelingFailure    ", 150));
            codes.Add(new DhAlfaErrorStatusEntry("eOutOfRange                ", 151));
            codes.Add(new DhAlfaErrorStatusEntry("eNonCoplanarGeometry       ", 152));
            codes.Add(new DhAlfaErrorStatusEntry("eDegenerateGeometry        ", 153));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidAxis               ", 154));
            codes.Add(new DhAlfaErrorStatusEntry("ePointNotOnEntity          ", 155));
            codes.Add(new DhAlfaErrorStatusEntry("eSingularPoint             ", 156));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidOffset             ", 157));
            codes.Add(new DhAlfaErrorStatusEntry("eNonPlanarEntity           ", 158));
            codes.Add(new DhAlfaErrorStatusEntry("eCannotExplodeEntity       ", 159));
            codes.Add(new DhAlfaErrorStatusEntry("eStringTooLong             ", 160));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidSymTableFlag       ", 161));
            codes.Add(new DhAlfaErrorStatusEntry("eUndefinedLineType         ", 162));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidTextStyle          ", 163));
            codes.Add(new DhAlfaErrorStatusEntry("eTooFewLineTypeElements    ", 164));
            codes.Add(new DhAlfaErrorStatusEntry("eTooManyLineTypeElements   ", 165));
            codes.Add(new DhAlfaErrorStatusEntry("eExcessiveItemCount        ", 166));
            codes.Add(new DhAlfaErrorStatusEntry("eIgnoredLinetypeRedef      ", 167));
            codes.Add(new DhAlfaErrorStatusEntry("eBadUCS                    ", 168));
            codes.Add(new DhAlfaErrorStatusEntry("eBadPaperspaceView         ", 169));
            codes.Add(new DhAlfaErrorStatusEntry("eSomeInputDataLeftUnread   ", 170));
            codes.Add(new DhAlfaErrorStatusEntry("eNoInternalSpace           ", 171));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidDimStyle           ", 172));  // Invalid dimension style
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidLayer              ", 173));        // Invalid layer
            // Codes 174 through 179 are absent. After 181 the table resumes at 190, so 182 through
            // 189 are unnamed as well.
            codes.Add(new DhAlfaErrorStatusEntry("eUserBreak                 ", 180));
            codes.Add(new DhAlfaErrorStatusEntry("eUserUnloaded              ", 181));
            codes.Add(new DhAlfaErrorStatusEntry("eDwgNeedsRecovery          ", 190));
            codes.Add(new DhAlfaErrorStatusEntry("eDeleteEntity              ", 191));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidFix                ", 192));
            codes.Add(new DhAlfaErrorStatusEntry("eFSMError                  ", 193));
            codes.Add(new DhAlfaErrorStatusEntry("eBadLayerName              ", 200));
            codes.Add(new DhAlfaErrorStatusEntry("eLayerGroupCodeMissing     ", 201));
            codes.Add(new DhAlfaErrorStatusEntry("eBadColorIndex             ", 202));
            codes.Add(new DhAlfaErrorStatusEntry("eBadLinetypeName           ", 203));
            codes.Add(new DhAlfaErrorStatusEntry("eBadLinetypeScale          ", 204));
            codes.Add(new DhAlfaErrorStatusEntry("eBadVisibilityValue        ", 205));
            // This name is 29 characters long, wider than the 27-character column, so its string
            // is the name plus one space, 30 characters in all. ToString results therefore do not
            // all share one length.
            codes.Add(new DhAlfaErrorStatusEntry("eProperClassSeparatorExpected ", 206));
            codes.Add(new DhAlfaErrorStatusEntry("eBadLineWeightValue        ", 207));
            codes.Add(new DhAlfaErrorStatusEntry("eBadColor                  ", 208));
            // Code 209 has no entry between 208 and 210.
            codes.Add(new DhAlfaErrorStatusEntry("ePagerError                ", 210));
            codes.Add(new DhAlfaErrorStatusEntry("eOutOfPagerMemory          ", 211));
            codes.Add(new DhAlfaErrorStatusEntry("ePagerWriteError           ", 212));
            codes.Add(new DhAlfaErrorStatusEntry("eWasNotForwarding          ", 213));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidIdMap              ", 220));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidOwnerObject        ", 221));
            codes.Add(new DhAlfaErrorStatusEntry("eOwnerNotSet               ", 222));
            codes.Add(new DhAlfaErrorStatusEntry("eWrongSubentityType        ", 230));
            codes.Add(new DhAlfaErrorStatusEntry("eTooManyVertices           ", 231));
            codes.Add(new DhAlfaErrorStatusEntry("eTooFewVertices            ", 232));
            // Codes 233 through 249 are unnamed. The table resumes here at 250.
            codes.Add(new DhAlfaErrorStatusEntry("eNoActiveTransactions      ", 250));
            codes.Add(new DhAlfaErrorStatusEntry("eNotTopTransaction         ", 251));
            // This name also runs past the usual width. It has 33 characters plus one space, so
            // code 252 yields a 34-character string.
            codes.Add(new DhAlfaErrorStatusEntry("eTransactionOpenWhileCommandEnded ", 252));
            codes.Add(new DhAlfaErrorStatusEntry("eInProcessOfCommitting     ", 253));
            codes.Add(new DhAlfaErrorStatusEntry("eNotNewlyCreated           ", 254));
            codes.Add(new DhAlfaErrorStatusEntry("eLongTransReferenceError   ", 255));
            codes.Add(new DhAlfaErrorStatusEntry("eNoWorkSet                 ", 256));
            codes.Add(new DhAlfaErrorStatusEntry("eAlreadyInGroup            ", 260));
            codes.Add(new DhAlfaErrorStatusEntry("eNotInGroup                ", 261));
            // After 261 the next entry is 290, so every code from 262 through 289 resolves to an
            // empty string.
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidREFIID             ", 290));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidNormal             ", 291));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidStyle              ", 292));
            // Codes 293 through 299 have no entries.
            codes.Add(new DhAlfaErrorStatusEntry("eCannotRestoreFromAcisFile ", 300));
            codes.Add(new DhAlfaErrorStatusEntry("eMakeMeProxy               ", 301));
            codes.Add(new DhAlfaErrorStatusEntry("eNLSFileNotAvailable       ", 302));
            codes.Add(new DhAlfaErrorStatusEntry("eNotAllowedForThisProxy    ", 303));
            codes.Add(new DhAlfaErrorStatusEntry("eNotClonedPrimaryProxy     ", 304));
            // Codes 305 through 309 are absent between the 304 and 310 entries.
            codes.Add(new DhAlfaErrorStatusEntry("eNotSupportedInDwgApi      ", 310));
            codes.Add(new DhAlfaErrorStatusEntry("ePolyWidthLost             ", 311));
            codes.Add(new DhAlfaErrorStatusEntry("eNullExtents               ", 312));
            codes.Add(new DhAlfaErrorStatusEntry("eExplodeAgain              ", 313));  // "Explode may be able to explode more"
            codes.Add(new DhAlfaErrorStatusEntry("eBadDwgHeader              ", 314));
            // LOCK RELATED STATUSES
            codes.Add(new DhAlfaErrorStatusEntry("eLockViolation             ", 320));
            codes.Add(new DhAlfaErrorStatusEntry("eLockConflict              ", 321));
            codes.Add(new DhAlfaErrorStatusEntry("eDatabaseObjectsOpen       ", 322));
            codes.Add(new DhAlfaErrorStatusEntry("eLockChangeInProgress      ", 323));
            codes.Add(new DhAlfaErrorStatusEntry("eVetoed                    ", 325));
            codes.Add(new DhAlfaErrorStatusEntry("eNoDocument                ", 330));
            codes.Add(new DhAlfaErrorStatusEntry("eNotFromThisDocument       ", 331));
            codes.Add(new DhAlfaErrorStatusEntry("eLISPActive                ", 332));
            codes.Add(new DhAlfaErrorStatusEntry("eTargetDocNotQuiescent     ", 333));
            codes.Add(new DhAlfaErrorStatusEntry("eDocumentSwitchDisabled    ", 334));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidContext            ", 335));
            codes.Add(new DhAlfaErrorStatusEntry("eCreateFailed              ", 337));
            codes.Add(new DhAlfaErrorStatusEntry("eCreateInvalidName         ", 338));
            codes.Add(new DhAlfaErrorStatusEntry("eSetFailed                 ", 340));
            codes.Add(new DhAlfaErrorStatusEntry("eDelDoesNotExist           ", 342));
            codes.Add(new DhAlfaErrorStatusEntry("eDelIsModelSpace           ", 343));
            codes.Add(new DhAlfaErrorStatusEntry("eDelLastLayout             ", 344));
            codes.Add(new DhAlfaErrorStatusEntry("eDelUnableToSetCurrent     ", 345));
            codes.Add(new DhAlfaErrorStatusEntry("eDelUnableToFind           ", 346));
            codes.Add(new DhAlfaErrorStatusEntry("eRenameDoesNotExist        ", 348));
            codes.Add(new DhAlfaErrorStatusEntry("eRenameIsModelSpace        ", 349));
            codes.Add(new DhAlfaErrorStatusEntry("eRenameInvalidLayoutName   ", 350));
            codes.Add(new DhAlfaErrorStatusEntry("eRenameLayoutAlreadyExists ", 351));
            codes.Add(new DhAlfaErrorStatusEntry("eRenameInvalidName         ", 352));
            codes.Add(new DhAlfaErrorStatusEntry("eCopyDoesNotExist          ", 354));
            codes.Add(new DhAlfaErrorStatusEntry("eCopyIsModelSpace          ", 355));
            codes.Add(new DhAlfaErrorStatusEntry("eCopyFailed                ", 356));
            codes.Add(new DhAlfaErrorStatusEntry("eCopyInvalidName           ", 357));
            codes.Add(new DhAlfaErrorStatusEntry("eCopyNameExists            ", 358));
            codes.Add(new DhAlfaErrorStatusEntry("eProfileDoesNotExist       ", 359));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidFileExtension      ", 360));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidProfileName        ", 361));
            codes.Add(new DhAlfaErrorStatusEntry("eFileExists                ", 362));
            codes.Add(new DhAlfaErrorStatusEntry("eProfileIsInUse            ", 363));
            codes.Add(new DhAlfaErrorStatusEntry("eCantOpenFile              ", 364));
            codes.Add(new DhAlfaErrorStatusEntry("eNoFileName                ", 365));
            codes.Add(new DhAlfaErrorStatusEntry("eRegistryAccessError       ", 366));
            codes.Add(new DhAlfaErrorStatusEntry("eRegistryCreateError       ", 367));
            // DXF HANDLING
            codes.Add(new DhAlfaErrorStatusEntry("eBadDxfFile                ", 368));
            codes.Add(new DhAlfaErrorStatusEntry("eUnknownDxfFileFormat      ", 369));
            codes.Add(new DhAlfaErrorStatusEntry("eMissingDxfSection         ", 370));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidDxfSectionName     ", 371));
            codes.Add(new DhAlfaErrorStatusEntry("eNotDxfHeaderGroupCode     ", 372));
            codes.Add(new DhAlfaErrorStatusEntry("eUndefinedDxfGroupCode     ", 373));     //Undefined dxf group code
            codes.Add(new DhAlfaErrorStatusEntry("eNotInitializedYet         ", 374));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidDxf2dPoint         ", 375));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidDxf3dPoint         ", 376));
            codes.Add(new DhAlfaErrorStatusEntry("eBadlyNestedAppData        ", 378));
            codes.Add(new DhAlfaErrorStatusEntry("eIncompleteBlockDefinition ", 379));
            codes.Add(new DhAlfaErrorStatusEntry("eIncompleteComplexObject   ", 380));
            codes.Add(new DhAlfaErrorStatusEntry("eBlockDefInEntitySection   ", 381));
            codes.Add(new DhAlfaErrorStatusEntry("eNoBlockBegin              ", 382));
            codes.Add(new DhAlfaErrorStatusEntry("eDuplicateLayerName        ", 383));
            codes.Add(new DhAlfaErrorStatusEntry("eBadPlotStyleName          ", 384));
            codes.Add(new DhAlfaErrorStatusEntry("eDuplicateBlockName        ", 385));
            codes.Add(new DhAlfaErrorStatusEntry("eBadPlotStyleType          ", 386));
            codes.Add(new DhAlfaErrorStatusEntry("eBadPlotStyleNameHandle    ", 387));
            codes.Add(new DhAlfaErrorStatusEntry("eUndefineShapeName         ", 388));
            codes.Add(new DhAlfaErrorStatusEntry("eDuplicateBlockDefinition  ", 389));
            codes.Add(new DhAlfaErrorStatusEntry("eMissingBlockName          ", 390));   //Missing Block Name
            codes.Add(new DhAlfaErrorStatusEntry("eBinaryDataSizeExceeded    ", 391));
            codes.Add(new DhAlfaErrorStatusEntry("eObjectIsReferenced        ", 392));          // Object is referenced by another object
            codes.Add(new DhAlfaErrorStatusEntry("eNoThumbnailBitmap         ", 393));
            codes.Add(new DhAlfaErrorStatusEntry("eGuidNoAddress             ", 394));
            codes.Add(new DhAlfaErrorStatusEntry("eMustBe0to2                ", 395)); // The value of a datum must be in the range [0-2]
            codes.Add(new DhAlfaErrorStatusEntry("eMustBe0to3                ", 396));
            codes.Add(new DhAlfaErrorStatusEntry("eMustBe0to4                ", 397));
            codes.Add(new DhAlfaErrorStatusEntry("eMustBe0to5                ", 398));
            codes.Add(new DhAlfaErrorStatusEntry("eMustBe0to8                ", 399));
            codes.Add(new DhAlfaErrorStatusEntry("eMustBe1to8                ", 400));
            codes.Add(new DhAlfaErrorStatusEntry("eMustBe1to15               ", 401));
            codes.Add(new DhAlfaErrorStatusEntry("eMustBePositive            ", 402));
            codes.Add(new DhAlfaErrorStatusEntry("eMustBeNonNegative         ", 403));
            codes.Add(new DhAlfaErrorStatusEntry("eMustBeNonZero             ", 404));
            codes.Add(new DhAlfaErrorStatusEntry("eMustBe1to6                ", 405));
            // Both strings here are 31 characters long: the first is a 28-character name plus
            // three spaces, and the next line is a 30-character name plus one space.
            codes.Add(new DhAlfaErrorStatusEntry("eNoPlotStyleTranslationTable   ", 406));
            codes.Add(new DhAlfaErrorStatusEntry("ePlotStyleInColorDependentMode ", 407));
            codes.Add(new DhAlfaErrorStatusEntry("eMaxLayouts                ", 408));
            codes.Add(new DhAlfaErrorStatusEntry("eNoClassId                 ", 409));
            codes.Add(new DhAlfaErrorStatusEntry("eUndoOperationNotAvailable ", 410));
            codes.Add(new DhAlfaErrorStatusEntry("eUndoNoGroupBegin          ", 411));
            codes.Add(new DhAlfaErrorStatusEntry("eHatchTooDense             ", 420));
            codes.Add(new DhAlfaErrorStatusEntry("eOpenFileCancelled         ", 430));
            codes.Add(new DhAlfaErrorStatusEntry("eNotHandled                ", 431));
            codes.Add(new DhAlfaErrorStatusEntry("eMakeMeProxyAndResurrect   ", 432));
            codes.Add(new DhAlfaErrorStatusEntry("eFileSharingViolation      ", 433));	     // failure to open a file because of sharing violation
            codes.Add(new DhAlfaErrorStatusEntry("eUnsupportedFileFormat     ", 434));
            codes.Add(new DhAlfaErrorStatusEntry("eObsoleteFileFormat        ", 435));
            codes.Add(new DhAlfaErrorStatusEntry("eFileMissingSections       ", 436));
            codes.Add(new DhAlfaErrorStatusEntry("eRepeatedDwgRead           ", 437));
            codes.Add(new DhAlfaErrorStatusEntry("eWrongCellType             ", 440));
            codes.Add(new DhAlfaErrorStatusEntry("eCannotChangeColumnType    ", 441));
            codes.Add(new DhAlfaErrorStatusEntry("eRowsMustMatchColumns      ", 442));
            codes.Add(new DhAlfaErrorStatusEntry("eNullNodeId                ", 450));
            codes.Add(new DhAlfaErrorStatusEntry("eNoNodeActive              ", 451));
            codes.Add(new DhAlfaErrorStatusEntry("eGraphContainsProxies      ", 452));
            // The table jumps from 452 to 500, so 453 through 499 are unnamed.
            codes.Add(new DhAlfaErrorStatusEntry("eDwgShareDemandLoad        ", 500));
            codes.Add(new DhAlfaErrorStatusEntry("eDwgShareReadAccess        ", 501));
            codes.Add(new DhAlfaErrorStatusEntry("eDwgShareWriteAccess       ", 502));
            codes.Add(new DhAlfaErrorStatusEntry("eLoadFailed                ", 503));
            codes.Add(new DhAlfaErrorStatusEntry("eDeviceNotFound            ", 504));
            codes.Add(new DhAlfaErrorStatusEntry("eNoCurrentConfig           ", 505));
            codes.Add(new DhAlfaErrorStatusEntry("eNullPtr                   ", 506));
            codes.Add(new DhAlfaErrorStatusEntry("eNoLayout                  ", 507));
            codes.Add(new DhAlfaErrorStatusEntry("eIncompatiblePlotSettings  ", 508));
            codes.Add(new DhAlfaErrorStatusEntry("eNonePlotDevice            ", 509));
            codes.Add(new DhAlfaErrorStatusEntry("eNoMatchingMedia           ", 510));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidView               ", 511));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidWindowArea         ", 512));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidPlotArea           ", 513));
            codes.Add(new DhAlfaErrorStatusEntry("eCustomSizeNotPossible     ", 514));
            codes.Add(new DhAlfaErrorStatusEntry("ePageCancelled             ", 515));      // Page Creation Canceled
            codes.Add(new DhAlfaErrorStatusEntry("ePlotCancelled             ", 516));      // Plot Cancelled
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidEngineState        ", 517));
            codes.Add(new DhAlfaErrorStatusEntry("ePlotAlreadyStarted        ", 518));
            codes.Add(new DhAlfaErrorStatusEntry("eNoErrorHandler            ", 519));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidPlotInfo           ", 520));
            // This string and the two near the end of this run (527 and 528) are 28 characters
            // long, one more than the usual column.
            codes.Add(new DhAlfaErrorStatusEntry("eNumberOfCopiesNotSupported ", 521));
            codes.Add(new DhAlfaErrorStatusEntry("eLayoutNotCurrent          ", 522));
            codes.Add(new DhAlfaErrorStatusEntry("eGraphicsNotGenerated      ", 523));
            codes.Add(new DhAlfaErrorStatusEntry("eCannotPlotToFile          ", 524));    // Plot - Unable to write to plot file
            codes.Add(new DhAlfaErrorStatusEntry("eMustPlotToFile            ", 525));    // Plot - Must plot to file
            codes.Add(new DhAlfaErrorStatusEntry("eNotMultiPageCapable       ", 526));
            codes.Add(new DhAlfaErrorStatusEntry("eBackgroundPlotInProgress   ", 527));
            codes.Add(new DhAlfaErrorStatusEntry("eNotShownInPropertyPalette  ", 528));
            // Codes 529 through 549 have no entries.
            codes.Add(new DhAlfaErrorStatusEntry("eSubSelectionSetEmpty      ", 550));
            codes.Add(new DhAlfaErrorStatusEntry("eNoIntersections           ", 551));
            codes.Add(new DhAlfaErrorStatusEntry("eEmbeddedIntersections     ", 552));

            // From 600 on, the names are padded to a wider column of 31 characters, matching the
            // longest name in this block, eUnableToRemoveAssociation with its five trailing
            // spaces. A code here therefore yields a longer string than an equally short name
            // below 600.
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidObjectId               ", 600));
            codes.Add(new DhAlfaErrorStatusEntry("eInvalidXrefObjectId           ", 601));
            codes.Add(new DhAlfaErrorStatusEntry("eNoViewAssociation             ", 602));
            codes.Add(new DhAlfaErrorStatusEntry("eNoLabelBlock                  ", 603));
            codes.Add(new DhAlfaErrorStatusEntry("eUnableToSetViewAssociation    ", 604));
            codes.Add(new DhAlfaErrorStatusEntry("eUnableToGetViewAssociation    ", 605));
            codes.Add(new DhAlfaErrorStatusEntry("eUnableToSetLabelBlock         ", 606));
            codes.Add(new DhAlfaErrorStatusEntry("eUnableToGetLabelBlock         ", 607));
            codes.Add(new DhAlfaErrorStatusEntry("eUnableToRemoveAssociation     ", 608));
            codes.Add(new DhAlfaErrorStatusEntry("eUnableToSyncModelView         ", 609));

            // 700 stands alone. Codes 610 through 699 and 701 through 1000 have no names.
            codes.Add(new DhAlfaErrorStatusEntry("eXrefReloaded                  ", 700));

            // DIGITAL SIGNATURE
            // Initialization Errors
            codes.Add(new DhAlfaErrorStatusEntry("eSecInitializationFailure      ", 1001));
            codes.Add(new DhAlfaErrorStatusEntry("eSecErrorReadingFile           ", 1002));
            codes.Add(new DhAlfaErrorStatusEntry("eSecErrorWritingFile           ", 1003));

            // Signing Errors
            codes.Add(new DhAlfaErrorStatusEntry("eSecInvalidDigitalID           ", 1101));
            codes.Add(new DhAlfaErrorStatusEntry("eSecErrorGeneratingTimestamp   ", 1102));
            codes.Add(new DhAlfaErrorStatusEntry("eSecErrorComputingSignature    ", 1103));
            codes.Add(new DhAlfaErrorStatusEntry("eSecErrorWritingSignature      ", 1104));

            // Encryption Errors
            codes.Add(new DhAlfaErrorStatusEntry("eSecErrorEncryptingData        ", 1201));
            codes.Add(new DhAlfaErrorStatusEntry("eSecErrorCipherNotSupported    ", 1202));
            codes.Add(new DhAlfaErrorStatusEntry("eSecErrorDecryptingData        ", 1203));

            // 1300 and 1301 are the highest codes in the table. Any status above 1301 is unknown,
            // and looking it up scans every entry before ToString returns an empty string.
            codes.Add(new DhAlfaErrorStatusEntry("eNoAcDbHostApplication         ", 1300));
            codes.Add(new DhAlfaErrorStatusEntry("eNoUnderlayHost                ", 1301));
        }
    }
}
