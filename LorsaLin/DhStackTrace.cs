using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace LorsaLin
{
    /// <summary>
    /// One traced call. Invoer holds its child calls in call order.
    /// </summary>
    [ComVisible( false )]
    public class DhStackTraceNode
    {
        public Guid? ObjectId { get; private set; }
        public string Type { get; private set; }
        public string Naam { get; set; }
        public string Foutmelding { get; set; }
        public List<DhStackTraceNode> Invoer { get; private set; }
        public bool FoutmeldingInDescendant { get; set; }
        public object Waarde { get; set; }
        public DateTime Start { get; set; }
        public double TotaleDuur { get; set; }

        public DhStackTraceNode( string type, string naam, string foutmelding, List<DhStackTraceNode> invoer, DateTime start, Guid? objectId )
        {
            Type = type;
            Naam = naam;
            Foutmelding = foutmelding;
            Invoer = invoer;
            Start = start;
            ObjectId = objectId;
        }

        public override string ToString()
        {
            // Children are printed below their parent, indented two more spaces per nesting level.
            return String.Join( "\n", new[] { Display() }.Concat( Invoer.SelectMany( i => i.ToString().Split( new[] { "\n" }, StringSplitOptions.None ).Select( s => "  " + s ) ) ).ToArray() );
        }

        public string Display()
        {
            // Type "Recept", Naam "Muur" and TotaleDuur 12.6 give "Recept: Muur (13 ms)". An empty
            // Type drops the prefix.
            return ( Type == "" ? "" : Type + ": " ) + Naam + ( Foutmelding == "" ? "" : " ERROR: " + Foutmelding ) + ( Waarde == null ? "" : " (heeft waarde)" ) + String.Format( " ({0:0} ms)", TotaleDuur );
        }
    }

    /// <summary>
    /// Klasse voor input en analyse van het debuggen in GeoViewer
    /// </summary>
    [ComVisible( false )]
    public class DhStackTrace {
        /// <summary>
        /// Alles excludes Altijd. Pushing with Altijd bypasses the filter, and pushing with Niets
        /// always passes too, since HasFlag(0) is true.
        /// </summary>
        [Flags]
        [ComVisible( false )]
        public enum LogFilter { Niets = 0, Methoden = 1, Recepten = 2, Bestanden = 4, Dlls = 8, Eval = 16, Bestekken = 32, Geometrie = 64, CUF = 128, ReceptMethoden=256, Alles = Methoden | Recepten | Bestanden | Dlls | Eval | Bestekken | Geometrie | CUF | ReceptMethoden, Altijd=512 }

        [ComVisible(false)]
        public delegate void TraceCompleetEventHandler( DhStackTraceNode sender, EventArgs e );

        [ThreadStatic]
        private static DhStackTrace m_StackTracePerThread;
        private static DhStackTrace m_StackTraceGlobaal;

        /// <summary>
        /// Globale switch die aangeeft of de stack trace per thread of voor het hele proces gebruikt moet worden.
        /// </summary>
        public static bool GebruikStacktracePerThread { get; set; }

        /// <summary>
        /// Chosen on every access, so toggling GebruikStacktracePerThread mid-trace switches to
        /// another instance with its own stack, level and handlers.
        /// </summary>
        public static DhStackTrace Huidig
        {
            get
            {
                if ( GebruikStacktracePerThread )
                {
                    if ( m_StackTracePerThread == null )
                    {
                        m_StackTracePerThread = new DhStackTrace();
                    }
                    return m_StackTracePerThread;
                }
                else
                {
                    if ( m_StackTraceGlobaal == null )
                    {
                        m_StackTraceGlobaal = new DhStackTrace();
                    }
                    return m_StackTraceGlobaal;
                }
            }
        }

        #region Tracecompletè event

        public static event TraceCompleetEventHandler TraceCompleet
        {
            add
            {
                // Handlers bind to the instance that is current when subscribing. With per-thread
                // traces, only StopLoggen on that thread raises them.
                Huidig.m_TraceCompleet += value;
            }
            remove
            {
                Huidig.m_TraceCompleet -= value;
            }
        }

        private event TraceCompleetEventHandler m_TraceCompleet;

        #endregion Tracecompletè event

        #region Public Velden

        /// <summary>
        /// Stack enumerates from the top, so Last() is the root pushed by StartLoggen and First()
        /// is the active node. StartLoggen must have run on this instance.
        /// </summary>
        public static DhStackTraceNode Boom { get { return Huidig.DebugStack.Last(); } }

        public static bool BezigMetStackTrace { get { return Huidig.mBezigMetStackTrace; } }

        public static bool ForceerUitvoeren { get { return Huidig.mForceerUitvoeren; } }

        #endregion Public Velden

        #region Max Frames

        /// <summary>
        /// Bepaal het maximaal aantal stack frames wat getraced moet worden.
        /// </summary>
        public int MaxFrameCount { get; set; }

        public static bool MoetAfbreken()
        {
            return Huidig.StackMoetAfbreken();
        }

        private bool StackMoetAfbreken()
        {
            // MaxFrameCount 0 means no limit. Once exceeded, the flag stays set until the next
            // StartLoggen, so this keeps returning true after the depth drops.
            if ( MaxFrameCount != 0 )
            {
                // Is het maximaal aantal frames bereikt of hebben we al een stack overflow bereikt?
                if ( Level > MaxFrameCount )
                {
                    mStackOverflowBereikt = true;
                }
                if ( mStackOverflowBereikt )
                {
                    DebugStack.First().Foutmelding = "StackOverflow";
                    return true;
                }
            }
            return false; // Breek het traceen niet af.
        }

        #endregion Max Frames

        #region Debugging:

        private Stack<string> sanityStack = new Stack<string>();
        private bool doeSanityCheck = false;

        /// <summary>
        /// Stack voor alle inkomende gegevens
        /// Bevat assemblies, recepten, methoden, sets en arrays van native en CUF
        /// </summary>
        private Stack<DhStackTraceNode> DebugStack;

        private LogFilter mFilter;

        private bool mBezigMetStackTrace;
        private bool mForceerUitvoeren;
        private bool mStackOverflowBereikt;

        /// <summary>
        /// Eigenschap die bepaalt of de huidige node getoond moet gaan worden.
        /// </summary>
        private bool LogHuidigeNode { get; set; }

        private int mLevel;
        /// <summary>
        /// Diepte in de stack
        /// </summary>
        public static int Level { get { return Huidig.mLevel; } }
        public static LogFilter Filter { get { return Huidig.mFilter; } set { Huidig.mFilter = value; } }

        private int mRestoreLevel;
        public int RestoreLevel { get { return mRestoreLevel; } }

        /// <summary>
        /// Initializeer een nieuwe stacktrace node.
        /// </summary>
        /// <param name="filter">Het filter voor deze node.</param>
        /// <param name="naam">De naam voor deze node.</param>
        /// <param name="objectId">Optioneel de id van het gerelateerde object</param>
        public static void Push( LogFilter filter, string type, string naam = null, Guid? objectId = null )
        {
            Huidig.StackPush( filter, type, naam, objectId );
        }

        private void StackPush( LogFilter filter, string type, string naam, Guid? objectId = null )
        {
            if ( doeSanityCheck ) {
                StackFrame frame = new StackFrame( 1, true );
                string zijnNaam = frame.GetMethod().DeclaringType.Name + "." + frame.GetMethod().Name;
                sanityStack.Push( zijnNaam );
            }

            // Level counts every Push, filtered ones included, so it stays paired with Pop one to
            // one.
            mLevel++;

            // The first push the filter rejects records its level and suspends logging. With
            // Filter Methoden, a Recepten push at level 3 suspends, nested pushes at 4 and 5 add
            // no nodes, and logging resumes in the Pop at level 3.
            if ( LogHuidigeNode && !Filter.HasFlag( filter ) && filter != LogFilter.Altijd ) {
                mRestoreLevel = Level;
                LogHuidigeNode = false;
            }

            if ( !LogHuidigeNode || !Filter.HasFlag( filter ) && filter != LogFilter.Altijd ) {
                return;
            }

            var newNode = new DhStackTraceNode( type, naam, "", new List<DhStackTraceNode>(), DateTime.Now, objectId );
            // The new node is added as a child of the active node before it becomes active itself.
            DebugStack.First().Invoer.Add( newNode );
            DebugStack.Push( newNode );
        }

        /// <summary>
        /// Zet de waarde van de huidige actieve node.
        /// </summary>
        /// <param name="waarde">De waarde.</param>
        public static void ZetWaardeActieveNode( object waarde )
        {
            // While logging is suspended the value is dropped.
            if ( !Huidig.LogHuidigeNode ) return;
            Huidig.DebugStack.First().Waarde = waarde;
        }

        private Action<DhBasisObject,IDhBasisRuntimeRecept> ms_OnOperatie;

        private void StackTraceOperatie( DhBasisObject receptOperatie, IDhBasisRuntimeRecept RuntimeData )
        {
            // Filter Niets, as before StartLoggen or after StopLoggen, suppresses the callback.
            if ( Filter == 0 ) return;
            if ( ms_OnOperatie == null ) return;
            ms_OnOperatie( receptOperatie, RuntimeData );
        }
        
        public static void TraceOperatie( DhBasisObject receptOperatie, IDhBasisRuntimeRecept RuntimeData )
        {
            Huidig.StackTraceOperatie( receptOperatie, RuntimeData );
        }

        /// <summary>
        /// Pop de top entry van de stack trace
        /// </summary>
        /// <param name="resultaat">Check dit resultaat voor foutmeldingen in het node.</param>
        public static void Pop( DhResultaat resultaat = null, string postfix = null )
        {
            Huidig.StackPop( resultaat, postfix );
        }

        private void StackPop( DhResultaat resultaat = null, string postfix = null )
        {
            if ( doeSanityCheck ) {
                StackFrame frame = new StackFrame( 1, true );
                string mijnNaam= frame.GetMethod().DeclaringType.Name + "." + frame.GetMethod().Name;

                string zijnNaam= sanityStack.Pop();
                if ( mijnNaam != zijnNaam ) {
                    throw new DhException( "Push komt niet overeen met Pop; er zit ergens een fout in de code" );
                }
            }

            // Only pops a node when its Push created one. Suspended pushes created none.
            if ( LogHuidigeNode ) {
                if ( postfix != null )
                {
                    // The postfix goes on the node being closed, before it is popped.
                    DebugStack.First().Naam += postfix;
                }
                DebugStack.First().TotaleDuur = ( DateTime.Now - DebugStack.First().Start ).TotalMilliseconds;

                DebugStack.Pop();

                if ( resultaat != null && !resultaat.Resultaat ) {
                    DebugStack.First().Foutmelding = resultaat.Melding;
                    if ( resultaat.Object != null ) {
                        DebugStack.First().Foutmelding += " in regel: " + resultaat.Object.ToString();
                    }
                    if ( resultaat.Melding != "") {
                        // When the message is non-empty, every node still on the stack is flagged,
                        // up to the root.
                        foreach ( DhStackTraceNode node in DebugStack ) {
                            node.FoutmeldingInDescendant = true;
                        }
                    }
                }
            }

            // Resumes only in the Pop that matches the Push which suspended logging, and before
            // the level is decremented.
            if ( BezigMetStackTrace && Level == RestoreLevel ) {
                LogHuidigeNode = true;
            }

            mLevel--;
        }

        /// <summary>
        /// Update de naam van het huidige node. Deze Action wordt pas aangeroepen wanneer LogHuidigeNode true is.
        /// </summary>
        /// <param name="update">Action waarin aangegeven in hoe de naam moet worden gewijzigd</param>
        public static void UpdateNaam( Func<string,string> update )
        {
            Huidig.StackUpdateNaam( update );
        }

        private void StackUpdateNaam( Func<string,string> update )
        {
            // The update function is not called while logging is suspended.
            if( LogHuidigeNode ) DebugStack.First().Naam = update( DebugStack.First().Naam );
        }

        /// <summary>
        /// Start met het raceen van de stack
        /// </summary>
        /// <param name="filter">Het filter van waaruit gelogd moet worden.</param>
        /// <param name="rootName">De root node.</param>
        /// <param name="forceerUitvoeren">Indien <c>True</c> wordt het uitvoeren van recepttable verzekerd (ook bij meerdere gebruikers hetzelfde proces</param>
        public static void StartLoggen( LogFilter filter, string rootNaam, bool forceerUitvoeren = false, int maxFramecount = 0 )
        {
            Huidig.StackStartLoggen( filter, rootNaam, forceerUitvoeren, maxFramecount );
        }

        private void StackStartLoggen( LogFilter filter, string rootNaam, bool forceerUitvoeren = false, int maxFramecount = 0 )
        {
            Filter = filter;
            mForceerUitvoeren = forceerUitvoeren;
            mStackOverflowBereikt = false;
            MaxFrameCount = maxFramecount;

            mLevel = 0;
            mRestoreLevel = 0;

            mBezigMetStackTrace = true;

            // A fresh stack per run. The previous tree stays reachable only through references
            // already taken.
            DebugStack = new Stack<DhStackTraceNode>();
            DebugStack.Push( new DhStackTraceNode("", rootNaam, "", new List<DhStackTraceNode>(), DateTime.Now, null ) );

            LogHuidigeNode = true;
        }

        /// <summary>
        /// Stop met het raceen van de stack
        /// </summary>
        public static void StopLoggen()
        {
            Huidig.StackStopLoggen();
        }

        private void StackStopLoggen()
        {
            Filter = LogFilter.Niets;
            MaxFrameCount = 0;

            LogHuidigeNode = false;

            mBezigMetStackTrace = false;

            Boom.TotaleDuur = ( DateTime.Now - Boom.Start ).TotalMilliseconds;

            if( m_TraceCompleet != null )
            {
                // DebugStack is kept, so Boom still returns the finished tree afterwards.
                m_TraceCompleet( Boom, new EventArgs() );
            }
        }
        #endregion Debugging


        public static void OnOperatie( Action<DhBasisObject,IDhBasisRuntimeRecept> aktie )
        {
            // Replaces any earlier callback, and only for the current instance.
            Huidig.ms_OnOperatie = aktie;
        }
    }
}
