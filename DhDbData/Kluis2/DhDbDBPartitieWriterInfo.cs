/*
 * Describes which partition writer holds database access, and decides whether another writer may
 * take over, start a mutation series, or be stored as a new value. A record of six columns (group,
 * session ID, priority, user, server, UTC time stamp) is read from an object array at an offset.
 * It is checked at once by EvalueerDbWaarde and rejected with an exception if inconsistent. The
 * group byte carries the regime in its upper bits, so BepaalRegiem sorts every group into special,
 * SWA or MWA, and the matching, evaluation and text methods all branch on that. Reserved QUATANO
 * and NU values in the columns mark unused or still-to-fill fields, and the SQL literal strings
 * and MaakSqlUpdateCommandDeel write the same columns back.
 */
using System;
using DorviNo;
using DhDbData.Kluis2;


namespace DhDbData.Kluis2
{
    #region Alias types
    using DbPwGroep = DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep;
    using DbPwRegiem = DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterRegiem;
    using DbPwToestand = DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterToestand;
    #endregion


    /// <summary>
    /// Informatie over de partitie-writer die toegang tot de database heeft.<br/>
    /// De informatie betreft: Partitie-writer-groep (SWA en MWA), SessieId, Prioriteit, UserName, ServerName en TimeStamp
    /// </summary>
    public class DhDbDBPartitieWriterInfo
    {
        #region Nested types and constants

        /// <summary>
        /// Number of bits the regime is shifted left inside a group value. With 5,
        /// SingleWriterAccess (1) gives group 32 and MultiWriterAccess (2) gives 64, while the
        /// special groups 0 to 3 all shift down to regime 0; changing it changes every stored group
        /// byte.
        /// </summary>
        public const int REGIEM_SHIFT = 5;

        /// <summary>
        /// Maximum priority in database
        /// </summary>
        public const byte PRIORITEIT_MAX_IN_DB = 200;

        /// <summary>
        /// One above PRIORITEIT_MAX_IN_DB. Match_SWA only takes over when the stored priority is
        /// strictly lower than the requested one, so a request at 201 beats every valid stored
        /// priority, which is at most 200.
        /// </summary>
        public const byte PRIORITEIT_MAX_TBV_MATCHING = 201;

        /// <summary>
        /// No priority
        /// </summary>
        public const byte PRIORITEIT_QUATANO = 220;

        /// <summary>
        /// Lowest priority a real writer can have; a request with 0 never wins over a stored writer
        /// of another session, since 0 is not greater than any byte.
        /// </summary>
        public const byte PRIORITEIT_NORMAAL_IN_DB = 0;

        /// <summary>
        /// One above PRIORITEIT_NORMAAL_IN_DB, so a request at this value wins in Match_SWA over a
        /// stored writer of another session with priority 0, and over nothing higher.
        /// </summary>
        public const byte PRIORITEIT_FORCEER_MATCH_NORMAAL = 1;

        /// <summary>
        /// Priority used when matching to start a mutation series (used within the library only)
        /// </summary>
        internal const byte PRIORITEIT_MATCH_DUMMY = 255;

        /// <summary>
        /// Prefix to identify special values in DB. This is for <b>UserName</b>, <b>ServerName</b>
        /// </summary>
        public const string SPECIAL_PREFIX = "___";
        /// <summary>
        /// Reserved user name for QUATANO records; because it starts with SPECIAL_PREFIX, both
        /// evaluation methods refuse it as the name of a real SWA writer.
        /// </summary>
        public const string USERNAME_QUATANO = SPECIAL_PREFIX + "UN_QUATANO";
        /// <summary>
        /// Reserved server name, refused as a real server name for the same prefix reason.
        /// </summary>
        public const string SERVERNAME_QUATANO = SPECIAL_PREFIX + "SN_QUATANO";

        /// <summary>
        /// A special value in DB: no session ID applies
        /// </summary>
        public static readonly Guid SESSIE_ID_QUATANO = new Guid("000af928-6f33-434b-b8a1-b59ac92373f9");

        /// <summary>
        /// A special value in DB matches any Session ID for SWA
        /// </summary>
        public static readonly Guid SESSIE_ID_MATCHT_OP_ALLES_SWA = new Guid("1114F548-E78A-4B2C-B313-EA621BFAB45E");

        /// <summary>
        /// Special values in DB: no time applies, and the actual time is to be filled in
        /// </summary>
        public static readonly DateTime TIMESTAMP_QUATANO = new DateTime(2000 /* SPECIAL_VALUE_BASIS_JAAR */, 1, 1, 12 /* hour */, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Marker meaning the current UTC time still has to be filled in;
        /// VulZonodigHuidigeDatumEnTijdIn replaces it. In an SWA record it is accepted only by
        /// EvalueerDbWaarde with TimeStampNuIsToegestaan set and by
        /// EvalueerNieuwePartitieWriterDbWaarde.
        /// </summary>
        public static readonly DateTime TIMESTAMP_NU = new DateTime(2001 /* SPECIAL_VALUE_BASIS_JAAR + 1 */, 1, 1, 12 /* hour */, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Used within the library only
        /// </summary>
        internal static readonly DhDbDBPartitieWriterInfo QUATANO_INFO_IN_DB =
            new DhDbDBPartitieWriterInfo(DbPwGroep._NietVanToepassing, SESSIE_ID_QUATANO, PRIORITEIT_QUATANO /* special value */, USERNAME_QUATANO /* special value */, SERVERNAME_QUATANO /* special value */, TIMESTAMP_QUATANO /* special value */);

        /// <summary>
        /// The comments inside the TIMESTAMP_QUATANO and TIMESTAMP_NU constructors refer to this year.
        /// If it changes, those literals, TIMESTAMP_QUATANO_DB_STR and the initial SQL strings must
        /// change with it.
        /// </summary>
        private const int SPECIAL_VALUE_BASIS_JAAR = 2000;
        /// <summary>
        /// Real time stamps must lie in 2021 or later. Years 2000 and 2001 are reserved for
        /// TIMESTAMP_QUATANO and TIMESTAMP_NU.
        /// </summary>
        public const int GEWOON_JAAR_MIN = SPECIAL_VALUE_BASIS_JAAR + 21;
        /// <summary>
        /// Database literal of TIMESTAMP_QUATANO, in the same yyyy-MM-ddTHH:mm:ss form that
        /// MaakSqlUpdateCommandDeel writes.
        /// </summary>
        public const string TIMESTAMP_QUATANO_DB_STR = "N'2000-01-01T12:00:00'";

        /// <summary>
        /// Literal copy of QUATANO_INFO_IN_DB in column order. It must stay in step with SESSIE_ID_QUATANO,
        /// PRIORITEIT_QUATANO, USERNAME_QUATANO, SERVERNAME_QUATANO and TIMESTAMP_QUATANO.
        /// </summary>
        internal const string INITIELE_DB_WAARDEN_ZONDER_MODUS_1_STR = "0, CAST('000af928-6f33-434b-b8a1-b59ac92373f9' AS UNIQUEIDENTIFIER), 220, '___UN_QUATANO', '___SN_QUATANO', N'2000-01-01T12:00:00'";

        /// <summary>
        /// Value list for an insert that also fills the ModusEncoding and Modus columns, both zero,
        /// placed in front of the six partition-writer values.
        /// </summary>
        internal const string INITIELE_DB_WAARDEN_MET_MODUS_1_STR = "0" /* ModusEncoding */ + ", "
                                                                                   + "'0'" /* Modus */ + ", "
                                                                                   + INITIELE_DB_WAARDEN_ZONDER_MODUS_1_STR
            ;

        /// <summary>
        /// Same initial values written as column assignments; the six Pw columns and their order
        /// match what MaakSqlUpdateCommandDeel produces, and the resulting record (group 0, all
        /// fields QUATANO) is classified by EvalueerDbWaarde as Initieel.
        /// </summary>
        internal const string INITIELE_DB_WAARDEN_MET_MODUS_2_STR = "ModusEncoding=0" + ", "
                                                                    + "Modus='0'" + ", "
                                                                    + "PwGroep=0, "
                                                                    + "PwSessieId=CAST('000af928-6f33-434b-b8a1-b59ac92373f9' AS UNIQUEIDENTIFIER), "
                                                                    + "PwPrioriteit=220, "
                                                                    + "PwUserName='___UN_QUATANO', "
                                                                    + "PwServerName='___SN_QUATANO', "
                                                                    + "PwTimeStamp=N'2000-01-01T12:00:00'"
            ;

        internal enum eDhDbLeesEnSchrijfFunctieContext
        {
            WisPwSwa,
            ZetPwSwa,
            ZetPwMwa,
            UpdatePwSwaTimeStamp
        }

        /// <summary>
        /// Purpose of a match. Only PartitieWriterWorden can claim an empty slot or a
        /// QUATANO-session slot, or win on priority; the other goals pass only where the stored
        /// record already grants access.
        /// </summary>
        internal enum eDhDbMatchDoel
        {
            PartitieWriterWorden,
            PartitieWriterWissen,
            MutatieReeksUitvoeren,
            AttribuutWijzigen
        }

        /// <summary>
        /// Stored group byte. Values 0 to 3 are special and have regime 0; real groups are a regime
        /// shifted by REGIEM_SHIFT plus a number within it, so WoonConnect is 32, VulProgramma 64
        /// and ToetsingGebruiker 65, and each shifts back to its regime in BepaalRegiem.
        /// </summary>
        public enum eDhDbDBPartitieWriterGroep : byte
        {
            /// <summary>
            /// Not one of the writer groups
            /// </summary>
            _NietVanToepassing = 0,

            /// <summary>
            /// Special value in database
            /// </summary>
            _MatchtOpAlles = 1,

            /// <summary>
            /// Special value in database
            /// </summary>
            _MatchtOpAllesSWA = 2,

            /// <summary>
            /// Special value in database
            /// </summary>
            _MatchtOpAllesMWA = 3,

            /// <summary>
            /// SWA-group
            /// </summary>
            WoonConnect = (byte)DbPwRegiem.SingleWriterAccess << REGIEM_SHIFT,

            /// <summary>
            /// MWA-group
            /// </summary>
            VulProgramma = (byte)DbPwRegiem.MultiWriterAccess << REGIEM_SHIFT,

            /// <summary>
            /// MWA-group
            /// </summary>
            ToetsingGebruiker = VulProgramma + 1
        };

        /// <summary>
        /// Regime number kept in the upper bits of a group. Every special group yields
        /// NietVanToepassing; group bytes of 96 and up give 3 or more, which fall into the default
        /// branches that throw or fail.
        /// </summary>
        public enum eDhDbDBPartitieWriterRegiem : byte
        {
            NietVanToepassing = 0,
            SingleWriterAccess = 1,
            MultiWriterAccess = 2
        }

        /// <summary>
        /// Classification returned by EvalueerDbWaarde. Invalid remains only when the evaluation
        /// fails; each other member stands for exactly one accepted combination of group, session
        /// and time stamp.
        /// </summary>
        public enum eDhDbDBPartitieWriterToestand
        {
            Invalid = 0,
            Initieel,
            ToegangAlleGroepen,
            ToegangAlleSwaGroepen,
            ToegangAlleMwaGroepen,
            SwaGroepIsVast,
            Toegang1SwaGroepAlleSessies,
            Toegang1MwaGroep,
            Toegang1SwaGroep1Sessie,
            TimeStampNogNietIngevuldSwa
        }

        #endregion

        #region Properties

        /// <summary>
        /// Lokale systeemtijd die bij meest recente toegang in de database is opgeslagen
        /// </summary>
        public DateTime TimeStampLocalTime { get { return TimeStamp.ToLocalTime (); } }

        /// <summary>
        /// UTC-tijd die bij meest recente toegang in de database is opgeslagen
        /// </summary>
        public DateTime TimeStampUTC { get { return TimeStamp; } }

        /// <summary>
        /// Partitie-writer-regiem, afgeleid van <see cref="PartitieWriterGroep"/>
        /// </summary>
        public DbPwRegiem PartitieWriterRegiem
        {
            // Computed on every read, so it follows any later change to the public
            // PartitieWriterGroep field.
            get { return BepaalRegiem (PartitieWriterGroep); }
        }

        #endregion


        #region Attributes

        /// <summary>
        /// Groep waar het SWA-of-MWA-apparaat bij hoort
        /// </summary>
        public DbPwGroep PartitieWriterGroep;

        /// <summary>
        /// Sessie-ID van de meest recente toegang
        /// </summary>
        public Guid SessieId;

        /// <summary>
        /// Prioriteit van de meest recente toegang, of <see cref="PRIORITEIT_QUATANO"/>
        /// </summary>
        public byte Prioriteit;

        /// <summary>
        /// Domainnaam\usernaam van de meest recente toegang
        /// </summary>
        public string UserName;

        /// <summary>
        /// Computernaam van de meest recente toegang
        /// </summary>
        public string ServerName;

        /// <summary>
        /// UTC-tijd van de meest recente toegang
        /// </summary>
        internal DateTime TimeStamp;

        #endregion


        #region Construction

        /// <summary>
        /// Nieuwe instantie
        /// </summary>
        internal DhDbDBPartitieWriterInfo (DbPwGroep PartitieWriterGroep, Guid SessieId, byte Prioriteit, string UserName, string ServerName, DateTime TimeStamp)
        {
            // Fields are stored as given without validation, unlike the constructor that reads a
            // database record; QUATANO_INFO_IN_DB is built this way from the reserved values.
            this.PartitieWriterGroep = PartitieWriterGroep;
            this.SessieId = SessieId;
            this.Prioriteit = Prioriteit;
            this.UserName = UserName;
            this.ServerName = ServerName;
            this.TimeStamp = TimeStamp;
        }

        private DhDbDBPartitieWriterInfo (DhDbDBPartitieWriterInfo Info)
        {
            // Field-by-field copy; the two strings become shared references, and since strings are
            // immutable a later assignment to one instance's field leaves the other unchanged.
            PartitieWriterGroep = Info.PartitieWriterGroep;
            SessieId = Info.SessieId;
            Prioriteit = Info.Prioriteit;
            UserName = Info.UserName;
            ServerName = Info.ServerName;
            TimeStamp = Info.TimeStamp;
        }

        /// <summary>
        /// Reads the six partition-writer columns starting at Offset in the order group, session
        /// ID, priority, user name, server name, time stamp; with Offset 2 the group comes from
        /// InRecord[2] and the time stamp from InRecord[7].
        /// </summary>
        internal DhDbDBPartitieWriterInfo (object[] InRecord, int Offset, DhDbKluis2Manager.eDhDbDatabaseSoort DbSoort)
        {
            byte PwgDbWaarde = DhDbDataManager.GeefByteVeldWaarde (InRecord [Offset + 0], DbSoort);
            // The byte is cast without a range check; a byte such as 5, which has regime 0 but is
            // not a special group, is reported by EvalueerDbWaarde below as '[Foute Groep]'.
            PartitieWriterGroep = (DbPwGroep)PwgDbWaarde;
            SessieId = DhDbDataManager.GeefGuidVeldWaarde (InRecord [Offset + 1]);
            Prioriteit = DhDbDataManager.GeefByteVeldWaarde (InRecord [Offset + 2], DbSoort);
            UserName = DhDbDataManager.GeefStringVeldWaarde (InRecord [Offset + 3], false);
            ServerName = DhDbDataManager.GeefStringVeldWaarde (InRecord [Offset + 4], false);
            DateTime TimeStampZonderTimeKind = DhDbDataManager.GeefDateTimeVeldWaarde (InRecord [Offset + 5], false, DateTime.MinValue);
            // The stored time carries no zone, so it is marked as UTC here; EvalueerDbWaarde
            // rejects any value whose Kind is not UTC as '[TimeStamp is niet UTC]'.
            TimeStamp = DateTime.SpecifyKind (TimeStampZonderTimeKind, DateTimeKind.Utc);

            string FoutTekst;
            DbPwToestand MogelijkeToestand;

            // Validated with TimeStampNuIsToegestaan false, so a stored TIMESTAMP_NU in an SWA
            // record counts as invalid here; the state is discarded and only the error text is
            // used.
            if (!EvalueerDbWaarde(false, out MogelijkeToestand, out FoutTekst))
            {
                // The full text of all fields goes into the exception message, so the rejected
                // record can be read from it.
                string Inhoud = NaarString();
                throw new DhDbException ("DTKLDBPT_CTRDB_INVALID", DhDbLogSeverity.Range, "PartitieWriter-info in DB is incorrect: " + FoutTekst + ", inhoud: " + Inhoud, null);
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Reruns the constructor's evaluation on the current field values, which may have changed
        /// since because the fields are public. An SWA record whose time stamp is still
        /// TIMESTAMP_NU gives Invalid with '[TimeStamp is special value]', because 2001 is below
        /// GEWOON_JAAR_MIN.
        /// </summary>
        public DbPwToestand GeefToestand (out string FoutTekst)
        {
            DbPwToestand Toestand;

            EvalueerDbWaarde (false, out Toestand, out FoutTekst);

            return Toestand;
        }

        /// <summary>
        /// Geeft een string die de informatie bevat
        /// </summary>
        public string NaarString ()
        {
            DbPwRegiem Regiem = BepaalRegiem(PartitieWriterGroep);

            string SessieIdStr;

            // Reserved session IDs are shown by name instead of as a GUID.
            if (SessieId == SESSIE_ID_QUATANO)
            {
                SessieIdStr = "<quatano>";
            }
            else if (SessieId == SESSIE_ID_MATCHT_OP_ALLES_SWA)
            {
                SessieIdStr = "<MatchAllesSWA>";
            }
            else
            {
                // The doubled braces print literal braces, so a real session appears as the GUID
                // in its standard hyphenated form wrapped in { }.
                SessieIdStr = string.Format("{{{0}}}", SessieId);
            }

            string PrioriteitStr;

            if (Prioriteit == PRIORITEIT_QUATANO)
            {
                PrioriteitStr = "<quatano>";
            }
            else
            {
                PrioriteitStr = Prioriteit.ToString();
            }

            string UserNameStr;

            if (UserName == USERNAME_QUATANO)
            {
                UserNameStr = "<quatano>";
            }
            else
            {
                // Real names go in square brackets, so an empty or space-padded name is still
                // visible.
                UserNameStr = "[" + UserName + "]";
            }

            string ServerNameStr;

            if (ServerName == SERVERNAME_QUATANO)
            {
                ServerNameStr = "<quatano>";
            }
            else
            {
                ServerNameStr = "[" + ServerName + "]";
            }

            string TimeStampStr;

            // DateTime equality compares ticks only, so the reserved time stamps are recognised
            // whatever their Kind.
            if (TimeStamp == TIMESTAMP_QUATANO)
            {
                TimeStampStr = "<quatano>";
            }
            else if (TimeStamp == TIMESTAMP_NU)
            {
                TimeStampStr = "<nu>";
            }
            else
            {
                // G uses the current culture's short date and long time pattern; the value is
                // shown as stored in UTC, not converted to local time.
                TimeStampStr = string.Format("[{0:G}]", TimeStamp);
            }

            // A fully reserved MWA record prints as
            // Regiem=MultiWriterAccess,Groep=VulProgramma,SessieId=<quatano>,Prio=<quatano>,User=<quatano>,Server=<quatano>,TimeStamp=<quatano>.
            return string.Format("Regiem={0},Groep={1},SessieId={2},Prio={3},", Regiem, PartitieWriterGroep, SessieIdStr, PrioriteitStr) + "User=" + UserNameStr + ",Server=" + ServerNameStr + ",TimeStamp=" + TimeStampStr;
        }

        /// <summary>
        /// Identifies the writer without details. MWA groups leave out the session, because every
        /// MWA record has the QUATANO session.
        /// </summary>
        public string NaarStringId ()
        {
            string SessieIdIdStr;

            // MWA is tested first, so even an MWA record with an unexpected session ID is
            // identified by its group alone.
            if (BepaalRegiem (PartitieWriterGroep) == DbPwRegiem.MultiWriterAccess)
            {
                SessieIdIdStr = null;
            }
            else if (SessieId == SESSIE_ID_QUATANO)
            {
                SessieIdIdStr = "<quatano>";
            }
            else if (SessieId == SESSIE_ID_MATCHT_OP_ALLES_SWA)
            {
                SessieIdIdStr = "<MatchAllesSWA>";
            }
            else
            {
                SessieIdIdStr = string.Format("{{{0}}}", SessieId);
            }

            // The prefix is added only for SWA and special groups; for MWA the null argument
            // formats as empty, giving 'Groep=VulProgramma' against
            // 'Groep=WoonConnect,SessieId={...}'.
            if (SessieIdIdStr != null)
            {
                SessieIdIdStr = ",SessieId=" + SessieIdIdStr;
            }

            return string.Format("Groep={0}{1}", PartitieWriterGroep, SessieIdIdStr);
        }

        /// <summary>
        /// Geeft <b>True</b> als de partitie-writer met de gegeven kwalificaties een mutatiereeks mag starten
        /// </summary>
        /// <param name="PartitieWriterGroep_SWA"/>
        /// <param name="SessieId"/>
        /// <exception cref="DhDbException">
        /// Het regiem van <paramref name="PartitieWriterGroep_SWA"/> is NIET <see cref="DbPwRegiem.SingleWriterAccess"/>
        /// OF <paramref name="SessieId"/> is een speciale waarde
        /// </exception>
        public bool MagIkMutatieReeksStarten_SWA(DbPwGroep PartitieWriterGroep_SWA, Guid SessieId)
        {
            // Throws before any matching when the group is not SWA or the session is reserved, so
            // only a real writer is compared with this stored record.
            CheckOfEchteGebruikerIs_SWA (PartitieWriterGroep_SWA, SessieId);

            bool MagUpdatenInDb;

            // With goal MutatieReeksUitvoeren the priority comparison in Match_SWA is never
            // reached, so the dummy 255 has no effect. The result is true for _MatchtOpAlles,
            // _MatchtOpAllesSWA, the same group with the match-all session, or the same group and
            // session; MagUpdatenInDb is discarded.
            return Match_SWA (eDhDbMatchDoel.MutatieReeksUitvoeren, this, PartitieWriterGroep_SWA, SessieId, PRIORITEIT_MATCH_DUMMY /* Dit is geen echte */, out MagUpdatenInDb);
        }

        /// <summary>
        /// Geeft <b>True</b> als de partitie-writer met de gegeven kwalificatie een mutatiereeks mag starten
        /// </summary>
        /// <param name="PartitieWriterGroep_MWA"/>
        /// <exception cref="DhDbException">
        /// Het regiem van <paramref name="PartitieWriterGroep_MWA"/> is NIET <see cref="DbPwRegiem.MultiWriterAccess"/>
        /// </exception>
        public bool MagIkMutatieReeksStarten_MWA(DbPwGroep PartitieWriterGroep_MWA)
        {
            // Throws unless the group's regime is MWA.
            CheckOfEchteGroepIs_MWA (PartitieWriterGroep_MWA);

            bool MagUpdatenInDb;

            // True when the stored group is _MatchtOpAlles, _MatchtOpAllesMWA or exactly the
            // requested MWA group; an empty _NietVanToepassing slot or any SWA record gives false
            // for this goal.
            return Match_MWA (eDhDbMatchDoel.MutatieReeksUitvoeren, this.PartitieWriterGroep, PartitieWriterGroep_MWA, out MagUpdatenInDb);
        }

        /// <summary>
        /// Decides for an MWA group whether the stored group grants access; MWA records hold no
        /// session or priority, so only group bytes are compared. MagUpdatenInDb becomes true only
        /// when an empty _NietVanToepassing slot is claimed with goal PartitieWriterWorden; a match
        /// on the same group leaves it false, as that record already holds the group and only
        /// QUATANO values.
        /// </summary>
        internal static bool Match_MWA (eDhDbMatchDoel MatchDoel, DbPwGroep OrigineleGroepInDb, DbPwGroep MatchGroepInDb, out bool MagUpdatenInDb)
        {
            // Wiping and attribute changes are not expected for an MWA match; these assertions
            // report them.
            DorviNo.DhDbLog.LogAssert (MatchDoel != eDhDbMatchDoel.PartitieWriterWissen, "DTKLDBPT_MATCHMWA_MTCHDLWIS");
            DorviNo.DhDbLog.LogAssert (MatchDoel != eDhDbMatchDoel.AttribuutWijzigen, "DTKLDBPT_MATCHMWA_MTCHDLAWZ");

            // Default false, so every path that does not set it reports that the database record
            // need not be rewritten.
            MagUpdatenInDb = default(bool);
            bool MagGeenfuncWrd;

            switch (BepaalRegiem(OrigineleGroepInDb))
            {
                case DbPwRegiem.NietVanToepassing:
                    switch (OrigineleGroepInDb)
                    {
                        // An empty initial record can be claimed only by a writer asking to become
                        // the writer, and claiming it requires a rewrite.
                        case DbPwGroep._NietVanToepassing:
                            if (MatchDoel == eDhDbMatchDoel.PartitieWriterWorden)
                            {
                                MagGeenfuncWrd = true;
                                MagUpdatenInDb = true;
                            }
                            else
                            {
                                MagGeenfuncWrd = false;
                            }
                            break;

                        // The all-groups and all-MWA markers admit every MWA group for every goal,
                        // without a rewrite.
                        case DbPwGroep._MatchtOpAlles:
                        case DbPwGroep._MatchtOpAllesMWA:
                            MagGeenfuncWrd = true;
                            break;

                        // The all-SWA marker excludes every MWA group.
                        case DbPwGroep._MatchtOpAllesSWA:
                            MagGeenfuncWrd = false;
                            break;

                        // Regime 0 with a byte other than 0 to 3, such as 5, is not a known
                        // special group.
                        default:
                            throw new DhDbException ("DTKLDBPT_MATCHMWA_PWGINDB1", DhDbLogSeverity.Range, string.Format("In DB foute PartitieWriterGroep: {0}",OrigineleGroepInDb), null);
                    }
                    break;

                // A stored SWA writer blocks every MWA group for every goal.
                case DbPwRegiem.SingleWriterAccess:
                    MagGeenfuncWrd = false;
                    break;

                case DbPwRegiem.MultiWriterAccess:
                    // Only the identical MWA group matches; VulProgramma (64) and
                    // ToetsingGebruiker (65) exclude each other.
                    if (OrigineleGroepInDb != MatchGroepInDb)
                    {
                        MagGeenfuncWrd = false;
                    }
                    else
                    {
                        MagGeenfuncWrd = true;
                    }
                    break;

                // Regime 3 or higher, from group bytes 96 and up.
                default:
                    throw new DhDbException ("DTKLDBPT_MATCHMWA_PWGINDB2", DhDbLogSeverity.Range, string.Format("In DB foute PartitieWriterGroep: {0}", OrigineleGroepInDb), null);
            }

            return MagGeenfuncWrd;
        }

        /// <summary>
        /// SWA counterpart of Match_MWA that also weighs the stored session and priority. The
        /// result tells whether the requester matches. MagUpdatenInDb tells whether the stored
        /// record is to be rewritten with the requester's data: when an empty slot or QUATANO
        /// session is claimed, when the same session matches, or when a higher priority takes over.
        /// </summary>
        internal static bool Match_SWA (eDhDbMatchDoel MatchDoel, DhDbDBPartitieWriterInfo OrigineleInfoInDb, DbPwGroep MatchGroepInDb, Guid MatchSessieId, byte MatchPrioriteit, out bool MagUpdatenInDb)
        {
            MagUpdatenInDb = default(bool);
            bool MagGeenfuncWrd;

            switch (BepaalRegiem(OrigineleInfoInDb.PartitieWriterGroep))
            {
                case DbPwRegiem.NietVanToepassing:
                    switch (OrigineleInfoInDb.PartitieWriterGroep)
                    {
                        // An empty initial record can be claimed only by a writer asking to become
                        // the writer, and claiming it requires a rewrite.
                        case DbPwGroep._NietVanToepassing:
                            if (MatchDoel == eDhDbMatchDoel.PartitieWriterWorden)
                            {
                                MagGeenfuncWrd = true;
                                MagUpdatenInDb = true;
                            }
                            else
                            {
                                MagGeenfuncWrd = false;
                            }
                            break;

                        // The all-groups and all-SWA markers admit every SWA group and session for
                        // every goal, without a rewrite.
                        case DbPwGroep._MatchtOpAlles:
                        case DbPwGroep._MatchtOpAllesSWA:
                            MagGeenfuncWrd = true;
                            break;

                        // The all-MWA marker excludes every SWA group.
                        case DbPwGroep._MatchtOpAllesMWA:
                            MagGeenfuncWrd = false;
                            break;

                        default:
                            throw new DhDbException ("DTKLDBPT_MATCHSWA_PWGINDB1", DhDbLogSeverity.Range, string.Format("In DB foute PartitieWriterGroep: {0}", OrigineleInfoInDb.PartitieWriterGroep), null);
                    }
                    break;

                // A stored MWA group blocks every SWA group for every goal.
                case DbPwRegiem.MultiWriterAccess:
                    MagGeenfuncWrd = false;
                    break;

                case DbPwRegiem.SingleWriterAccess:
                    // A different SWA group never matches, even with a higher priority.
                    if (OrigineleInfoInDb.PartitieWriterGroep != MatchGroepInDb)
                    {
                        MagGeenfuncWrd = false;
                    }
                    else if (OrigineleInfoInDb.SessieId == SESSIE_ID_MATCHT_OP_ALLES_SWA)
                    {
                        // Match-all session for this group: any session of the group is admitted
                        // for every goal and the record is left as it is.
                        MagGeenfuncWrd = true;
                    }
                    else if (OrigineleInfoInDb.SessieId == SESSIE_ID_QUATANO)
                    {
                        // A QUATANO session in a real SWA group is the SwaGroepIsVast state: the
                        // group is fixed but no session holds it, so only a writer asking to
                        // become the writer may claim it.
                        if (MatchDoel == eDhDbMatchDoel.PartitieWriterWorden)
                        {
                            MagGeenfuncWrd = true;
                            MagUpdatenInDb = true;
                        }
                        else
                        {
                            MagGeenfuncWrd = false;
                        }
                    }
                    else if (OrigineleInfoInDb.SessieId == MatchSessieId)
                    {
                        // Same session: a match for every goal, and the record is to be rewritten.
                        MagGeenfuncWrd = true;
                        MagUpdatenInDb = true;
                    }
                    else if (MatchDoel == eDhDbMatchDoel.PartitieWriterWorden)
                    {
                        // Takeover from another session needs a strictly higher number: stored 10
                        // against requested 50 wins and rewrites the record, stored 50 against
                        // requested 50 loses.
                        if (OrigineleInfoInDb.Prioriteit < MatchPrioriteit)
                        {
                            MagGeenfuncWrd = true;
                            MagUpdatenInDb = true;
                        }
                        else
                        {
                            MagGeenfuncWrd = false;
                        }
                    }
                    else
                    {
                        MagGeenfuncWrd = false;
                    }
                    break;

                default:
                    // Regime 3 or higher, from group bytes 96 and up.
                    throw new DhDbException ("DTKLDBPT_MATCHSWA_PWGINDB2", DhDbLogSeverity.Range, string.Format("In DB foute PartitieWriterGroep: {0}", OrigineleInfoInDb.PartitieWriterGroep), null);
            }

            return MagGeenfuncWrd;
        }

        /// <summary>
        /// Classifies the record into a state. It returns false with a reason when the combination
        /// of fields is inconsistent, and Toestand then stays Invalid. Special groups and MWA
        /// groups require every other field to hold its QUATANO value. SWA records need either a
        /// special session with all other fields QUATANO, or a real writer with a priority of at most
        /// 200, a non-empty user and server without the special prefix, and a normal time stamp.
        /// </summary>
        internal bool EvalueerDbWaarde (bool TimeStampNuIsToegestaan, out DbPwToestand Toestand, out string FoutTekst)
        {
            // Invalid is set first, so every failing return leaves it in place.
            FoutTekst = null;
            Toestand = DbPwToestand.Invalid;

            // Checked before anything else; a non-UTC time stamp is rejected whatever the group.
            if (TimeStamp.Kind != DateTimeKind.Utc)
            {
                const bool MagGeenfuncWrd = false;
                FoutTekst = "[TimeStamp is niet UTC]";
                return MagGeenfuncWrd;
            }

            switch (PartitieWriterGroep)
            {
                case DbPwGroep._NietVanToepassing:
                case DbPwGroep._MatchtOpAlles:
                case DbPwGroep._MatchtOpAllesSWA:
                case DbPwGroep._MatchtOpAllesMWA:
                    // Special groups exist only as fully reserved records; any real session,
                    // priority, name or time stamp makes the record inconsistent.
                    if (SessieId == SESSIE_ID_QUATANO && Prioriteit == PRIORITEIT_QUATANO && UserName == USERNAME_QUATANO && ServerName == SERVERNAME_QUATANO && TimeStamp == TIMESTAMP_QUATANO)
                    {
                        const bool MagGeenfuncWrd = true;
                        switch (PartitieWriterGroep)
                        {
                            case DbPwGroep._NietVanToepassing:
                                Toestand = DbPwToestand.Initieel;
                                break;
                            case DbPwGroep._MatchtOpAlles:
                                Toestand = DbPwToestand.ToegangAlleGroepen;
                                break;
                            case DbPwGroep._MatchtOpAllesSWA:
                                Toestand = DbPwToestand.ToegangAlleSwaGroepen;
                                break;
                            case DbPwGroep._MatchtOpAllesMWA:
                                Toestand = DbPwToestand.ToegangAlleMwaGroepen;
                                break;
                            default:
                                // Not reachable, because the outer case labels list the same four
                                // groups.
                                DorviNo.DhDbLog.LogAssert (false, "DTKLDBPT_EVLDBWRD_PWGROEP");
                                break;
                        }
                        return MagGeenfuncWrd;
                    }
                    else
                    {
                        const bool MagGeenfuncWrd = false;
                        FoutTekst = "[veld(en) niet QUATANO bij special value Groep]";
                        return MagGeenfuncWrd;
                    }

                default:
                    // Every other byte is classified by its regime; bytes 4 to 31 give regime 0
                    // and end in '[Foute Groep]'.
                    DbPwRegiem Regiem = BepaalRegiem(PartitieWriterGroep);

                    switch (Regiem)
                    {
                        case DbPwRegiem.SingleWriterAccess:
                        {
                            bool MagGeenfuncWrd = true;

                            // Both reserved session IDs describe a group-level state rather than a
                            // real writer, so all other fields must then be QUATANO.
                            if (SessieId == SESSIE_ID_QUATANO || SessieId == SESSIE_ID_MATCHT_OP_ALLES_SWA)
                            {
                                if (Prioriteit != PRIORITEIT_QUATANO || UserName != USERNAME_QUATANO || ServerName != SERVERNAME_QUATANO || TimeStamp != TIMESTAMP_QUATANO)
                                {
                                    MagGeenfuncWrd = false;
                                    if (SessieId == SESSIE_ID_QUATANO)
                                    {
                                        FoutTekst = "[veld(en) niet QUATANO bij SWA-Groep en SessieId=QUATANO]";
                                    }
                                    else // if (SessieId = SESSIE_ID_MATCHT_OP_ALLES_SWA)
                                    {
                                        FoutTekst = "[veld(en) niet QUATANO bij SWA-Groep en SessieId die alles matcht]";
                                    }
                                }
                                else
                                {
                                    if (SessieId == SESSIE_ID_QUATANO)
                                    {
                                        Toestand = DbPwToestand.SwaGroepIsVast;
                                    }
                                    else // if (SessieId = SESSIE_ID_MATCHT_OP_ALLES_SWA)
                                    {
                                        Toestand = DbPwToestand.Toegang1SwaGroepAlleSessies;
                                    }
                                }
                            }
                            else
                            {
                                // The checks run in turn and each later one is skipped after a
                                // failure, so only the first problem is reported, in the order
                                // priority, user, server, time stamp.
                                if (Prioriteit > PRIORITEIT_MAX_IN_DB)
                                {
                                    MagGeenfuncWrd = false;
                                    FoutTekst = "[Prioriteit is te groot]";
                                }

                                if (MagGeenfuncWrd)
                                {
                                    // A name starting with the three-underscore prefix is refused,
                                    // so a real writer can never carry a reserved value.
                                    if (UserName == null || UserName == string.Empty || UserName.StartsWith(SPECIAL_PREFIX))
                                    {
                                        MagGeenfuncWrd = false;
                                        FoutTekst = "[UserName is null of leeg of special value]";
                                    }
                                }

                                if (MagGeenfuncWrd)
                                {
                                    if (ServerName == null || ServerName == string.Empty || ServerName.StartsWith(SPECIAL_PREFIX))
                                    {
                                        MagGeenfuncWrd = false;
                                        FoutTekst = "[ServerName is null of leeg of special value]";
                                    }
                                }

                                if (MagGeenfuncWrd)
                                {
                                    // TIMESTAMP_NU has year 2001, so without
                                    // TimeStampNuIsToegestaan it falls into the year test and
                                    // fails as a special value; a time in 2020 fails the same way,
                                    // one in 2021 passes.
                                    if (TimeStampNuIsToegestaan && TimeStamp == TIMESTAMP_NU)
                                    {
                                        Toestand = DbPwToestand.TimeStampNogNietIngevuldSwa;
                                    }
                                    else if (TimeStamp.Year < GEWOON_JAAR_MIN)
                                    {
                                        MagGeenfuncWrd = false;
                                        FoutTekst = "[TimeStamp is special value]";
                                    }
                                    else
                                    {
                                        Toestand = DbPwToestand.Toegang1SwaGroep1Sessie;
                                    }
                                }
                            }
                            return MagGeenfuncWrd;
                        }

                        case DbPwRegiem.MultiWriterAccess:
                            // MWA records hold only their group; all other columns must be
                            // reserved values.
                            if (SessieId == SESSIE_ID_QUATANO && Prioriteit == PRIORITEIT_QUATANO && UserName == USERNAME_QUATANO && ServerName == SERVERNAME_QUATANO && TimeStamp == TIMESTAMP_QUATANO)
                            {
                                const bool MagGeenfuncWrd = true;
                                Toestand = DbPwToestand.Toegang1MwaGroep;
                                return MagGeenfuncWrd;
                            }
                            else
                            {
                                const bool MagGeenfuncWrd = false;
                                FoutTekst = "[veld(en) niet QUATANO bij MWA-Groep]";
                                return MagGeenfuncWrd;
                            }

                        // Regime 0 or 3 and higher, for a byte that is not one of the four special
                        // groups.
                        default:
                        {
                            const bool MagGeenfuncWrd = false;
                            FoutTekst = "[Foute Groep]";
                            return MagGeenfuncWrd;
                        }
                    }
            }
        }

        /// <summary>
        /// Geeft <b>False</b> met een fouttekst als de waarde ongeldig is of <see cref="PartitieWriterGroep"/> niet in <paramref name="VereistRegiem"/> zit
        /// </summary>
        internal bool EvalueerNieuwePartitieWriterDbWaarde (DbPwRegiem VereistRegiem, out string FoutTekst)
        {
            // Validates a record about to be written rather than one read back. Unlike
            // EvalueerDbWaarde it gives no state, always allows TIMESTAMP_NU in an SWA record, and
            // refuses every special group, because regime 0 reaches the default branch.
            bool MagGeenfuncWrd = false;
            FoutTekst = null;
            bool Goed = true;

            DbPwRegiem Regiem = BepaalRegiem (PartitieWriterGroep);

            if (TimeStamp.Kind != DateTimeKind.Utc)
            {
                MagGeenfuncWrd = false;
                FoutTekst = "[TimeStamp is niet UTC]";
                Goed = false;
            }
            if (Goed)
            {
                // NietVanToepassing as required regime accepts either SWA or MWA; any other value
                // must equal the group's regime.
                if (VereistRegiem != DbPwRegiem.NietVanToepassing && VereistRegiem != Regiem)
                {
                    MagGeenfuncWrd = false;
                    FoutTekst = "[Regiem is fout]";
                    Goed = false;
                }
            }

            if (Goed)
            {
                switch (Regiem)
                {
                    case DbPwRegiem.SingleWriterAccess:
                    {
                        MagGeenfuncWrd = true;

                        // Unlike EvalueerDbWaarde, neither reserved session is allowed, so a new
                        // SWA value must carry a real session.
                        if (SessieIdIsSpecial (SessieId))
                        {
                            MagGeenfuncWrd = false;
                            FoutTekst = "[SessieId is niet-toegestane special value bij SWA-Groep]";
                        }
                        else
                        {
                            if (Prioriteit > PRIORITEIT_MAX_IN_DB)
                            {
                                MagGeenfuncWrd = false;
                                FoutTekst = "[Prioriteit is te groot]";
                            }

                            if (MagGeenfuncWrd)
                            {
                                if (UserName == null || UserName == string.Empty || UserName.StartsWith(SPECIAL_PREFIX))
                                {
                                    MagGeenfuncWrd = false;
                                    FoutTekst = "[UserName is null of leeg of special value]";
                                }
                            }

                            if (MagGeenfuncWrd)
                            {
                                if (ServerName == null || ServerName == string.Empty || ServerName.StartsWith(SPECIAL_PREFIX))
                                {
                                    MagGeenfuncWrd = false;
                                    FoutTekst = "[ServerName is null of leeg of special value]";
                                }
                            }

                            if (MagGeenfuncWrd)
                            {
                                // TIMESTAMP_NU passes so that VulZonodigHuidigeDatumEnTijdIn can
                                // replace it; every other year below 2021 is refused.
                                if (TimeStamp != TIMESTAMP_NU && TimeStamp.Year < GEWOON_JAAR_MIN)
                                {
                                    MagGeenfuncWrd = false;
                                    FoutTekst = "[TimeStamp is special value]";
                                }
                            }
                        }
                        break;
                    }

                    case DbPwRegiem.MultiWriterAccess:
                        if (SessieId == SESSIE_ID_QUATANO && Prioriteit == PRIORITEIT_QUATANO && UserName == USERNAME_QUATANO && ServerName == SERVERNAME_QUATANO && TimeStamp == TIMESTAMP_QUATANO)
                        {
                            MagGeenfuncWrd = true;
                        }
                        else
                        {
                            MagGeenfuncWrd = false;
                            FoutTekst = "[Veld(en) niet QUATANO bij MWA-Groep]";
                        }
                        break;

                    default:
                        MagGeenfuncWrd = false;
                        FoutTekst = "[Foute Groep]";
                        break;
                }
            }
            return MagGeenfuncWrd;
        }


        /// <exception cref="DhDbException">
        /// Het regiem van <paramref name="PartitieWriterGroep_SWA"/> is NIET <see cref="DbPwRegiem.SingleWriterAccess"/>
        /// OF <paramref name="SessieId"/> is een van de speciale waarden
        /// </exception>
        internal static void CheckOfEchteGebruikerIs_SWA (DbPwGroep PartitieWriterGroep_SWA, Guid SessieId)
        {
            // The group is checked first, so a wrong group is reported even when the session is
            // also reserved.
            CheckOfEchteGroepIs_SWA(PartitieWriterGroep_SWA);

            if (SessieIdIsSpecial(SessieId))
            {
                throw new DhDbException("DTKLDBPT_CKECHTGBRS_SESIDSPCL", DhDbLogSeverity.Ongeldige_invoer, string.Format("SessieId is speciaal: {{{0}}}", SessieId), null);
            }
        }

        private static void CheckOfEchteGroepIs_SWA(DbPwGroep PartitieWriterGroep_SWA)
        {
            DbPwRegiem Regiem = BepaalRegiem(PartitieWriterGroep_SWA);

            if (Regiem != DbPwRegiem.SingleWriterAccess)
            {
                throw new DhDbException("DTKLDBPT_CKECHTGRPS_RGMNSWA", DhDbLogSeverity.Ongeldige_invoer, string.Format("Regiem is niet SWA: Regiem={0}, Groep={1}", Regiem, PartitieWriterGroep_SWA), null);
            }
        }

        internal static void CheckOfEchteGroepIs_MWA(DbPwGroep PartitieWriterGroep_MWA)
        {
            DbPwRegiem Regiem = BepaalRegiem(PartitieWriterGroep_MWA);

            if (Regiem != DbPwRegiem.MultiWriterAccess)
            {
                throw new DhDbException("DTKLDBPT_CKECHTGRPM_RGMNMWA", DhDbLogSeverity.Ongeldige_invoer, string.Format("Regiem is niet MWA: Regiem={0}, Groep={1}", Regiem, PartitieWriterGroep_MWA), null);
            }
        }

        private static DbPwRegiem BepaalRegiem (DbPwGroep Groep)
        {
            // Integer shift of the group byte: 65 >> 5 is 2 (MultiWriterAccess), 32 >> 5 is 1
            // (SingleWriterAccess), and 0 to 31 give 0. The result is cast without a range check.
            return (DbPwRegiem)((byte)Groep >> REGIEM_SHIFT);
        }

        internal static DbPwRegiem BepaalRegiem (DbPwGroep Groep, bool MoetEchtRegiemZijn)
        {
            DbPwRegiem Regiem = BepaalRegiem (Groep);

            // With MoetEchtRegiemZijn set, special groups (regime 0) and bytes 96 and up (regime 3
            // to 7) are refused.
            if (MoetEchtRegiemZijn && Regiem != DbPwRegiem.SingleWriterAccess && Regiem != DbPwRegiem.MultiWriterAccess)
            {
                throw new DhDbException ("DTKLDBPT_BPLRGM_RGMNVT", DhDbLogSeverity.Ongeldige_invoer, string.Format("Regiem-waarde is niet een echt regiem: [{0}]",Regiem), null);
            }

            return Regiem;
        }

        /// <summary>
        /// Only replaces the TIMESTAMP_NU marker. Any other value, including TIMESTAMP_QUATANO, is
        /// kept.
        /// </summary>
        internal void VulZonodigHuidigeDatumEnTijdIn()
        {
            if (TimeStamp == TIMESTAMP_NU)
            {
                // DateTime.UtcNow has Kind UTC and, on a current clock, a year of at least 2021,
                // so the record then passes the time-stamp checks as a normal time.
                TimeStamp = DateTime.UtcNow;
            }
        }

        private static bool SessieIdIsSpecial(Guid SessieId)
        {
            return SessieId == SESSIE_ID_QUATANO || SessieId == SESSIE_ID_MATCHT_OP_ALLES_SWA;
        }

        private static string SqlTekst (string Waarde)
        {
            // Null becomes an empty string and each single quote is doubled, so the text stays
            // inside its SQL quotes: a'b becomes a''b.
            return (Waarde ?? string.Empty).Replace ("'", "''");
        }

        internal string MaakSqlUpdateCommandDeel ()
        {
            // Fractions of a second are dropped and no zone is written; TIMESTAMP_QUATANO becomes
            // 2000-01-01T12:00:00, the same text as TIMESTAMP_QUATANO_DB_STR.
            string TimeStampStr = TimeStamp.ToString("yyyy-MM-ddTHH:mm:ss");

            // Builds the column assignments in the same order and form as
            // INITIELE_DB_WAARDEN_MET_MODUS_2_STR without the Modus columns. The group is written
            // as its byte, such as PwGroep=65 for ToetsingGebruiker, and the session in the Guid's
            // default hyphenated form inside a CAST.
            return string.Format ("PwGroep={0}, ", (byte)PartitieWriterGroep) +
                             string.Format ("PwSessieId=CAST('{0}' AS UNIQUEIDENTIFIER), ", SessieId) +
                             string.Format ("PwPrioriteit={0}, ", Prioriteit) +
                            "PwUserName='" + SqlTekst (UserName) + "', " +
                            "PwServerName='" + SqlTekst (ServerName) + "', " +
                            "PwTimeStamp=N'" + TimeStampStr + "'";
        }

        #endregion
    }
}
