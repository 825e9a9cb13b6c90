using System;
using System.Diagnostics;
using DorviNo;

namespace ElriTra
	{
	// ***********************************************
	/// WCGR Tuning instelling voor het vullen van de koudcache
	public class WcGrTuningVoorVullenKoudCache
		{
		/// minimaal aantal inputcombis dat wordt vullen per thread. Indien nodig zijn er dan ook inputcombis van andere inputdatums in de thread opgenomen
		/// <summary>minimaal aantal inputcombis dat wordt vullen per thread. Indien nodig zijn er dan ook inputcombis van andere inputdatums in de thread opgenomen</summary>
		public Int32 MIN_AANT_INPUTCOMBIS_PER_THREAD;
		/// minimaal aantal parts per thread. Pas na deze grens wordt getoetst op de MIN_AANT_INPUTCOMBIS_PER_THREAD grens
		/// <summary>minimaal aantal parts per thread. Pas na deze grens wordt getoetst op de MIN_AANT_INPUTCOMBIS_PER_THREAD grens</summary>
		public Int32 MIN_AANT_PART_PER_THREAD;
		/// minimaal aantal inputcombis waaruit een part minimaal moet bestaan. Indien wat toegevoegd wordt gelden andere regels!
		/// <summary>minimaal aantal inputcombis waaruit een part minimaal moet bestaan. Indien wat toegevoegd wordt gelden andere regels!</summary>
		public Int32 MIN_AANT_INPUTCOMBIS_PER_PART;
		/// maximaal aantal inputcombis waaruit een part bestaan mag. Indien deze comb groter is wordt hij opgesplitst!
		/// <summary>maximaal aantal inputcombis waaruit een part bestaan mag. Indien deze comb groter is wordt hij opgesplitst!</summary>
		public Int32 MAX_AANT_INPUTCOMBIS_PER_PART;
		/// Het aantal inputcombis dat moet worden afgewerkt voor de volgende stap in de evaluatie van multithreaded berekening in ms
		/// <summary>Het aantal inputcombis dat moet worden afgewerkt voor de volgende stap in de evaluatie van multithreaded berekening in ms</summary>
		public Int32 PROGRESSIE_AANT_EVAL_STAP_MT;

		// **************
		/// kopieer constructor
		/// <param name="Bron">bron object</param>
		internal WcGrTuningVoorVullenKoudCache( WcGrTuningVoorVullenKoudCache Bron )
			{
			// This is a field-by-field value copy. Because all fields are Int32, later changes to
			// either instance do not affect the other. Bron must not be null.
			this.MIN_AANT_INPUTCOMBIS_PER_THREAD = Bron.MIN_AANT_INPUTCOMBIS_PER_THREAD;
			this.MIN_AANT_PART_PER_THREAD = Bron.MIN_AANT_PART_PER_THREAD;
			this.MIN_AANT_INPUTCOMBIS_PER_PART = Bron.MIN_AANT_INPUTCOMBIS_PER_PART;
			this.MAX_AANT_INPUTCOMBIS_PER_PART = Bron.MAX_AANT_INPUTCOMBIS_PER_PART;
			this.PROGRESSIE_AANT_EVAL_STAP_MT = Bron.PROGRESSIE_AANT_EVAL_STAP_MT;
			}

		/// constructor vanuit instantie
		/// <param name="MIN_AANT_INPUTCOMBIS_PER_THREAD">minimaal aantal inputcombis dat wordt vullen per thread. Indien nodig zijn er dan ook inputcombis van andere inputdatums in de thread opgenomen</param>
		/// <param name="MIN_AANT_PART_PER_THREAD">minimaal aantal parts per thread. Pas na deze grens wordt getoetst op de MIN_AANT_INPUTCOMBIS_PER_THREAD grens</param>
		/// <param name="MIN_AANT_INPUTCOMBIS_PER_PART">minimaal aantal inputcombis waaruit een part minimaal moet bestaan. Indien wat toegevoegd wordt gelden andere regels!</param>
		/// <param name="MAX_AANT_INPUTCOMBIS_PER_PART">maximaal aantal inputcombis waaruit een part bestaan mag. Indien deze comb groter is wordt hij opgesplitst!</param>
		/// <param name="PROGRESSIE_AANT_EVAL_STAP_MT">Het aantal inputcombis dat moet worden afgewerkt voor de volgende stap in de evaluatie van multithreaded berekening in ms</param>
		internal WcGrTuningVoorVullenKoudCache( Int32 MIN_AANT_INPUTCOMBIS_PER_THREAD, Int32 MIN_AANT_PART_PER_THREAD, Int32 MIN_AANT_INPUTCOMBIS_PER_PART, Int32 MAX_AANT_INPUTCOMBIS_PER_PART, Int32 PROGRESSIE_AANT_EVAL_STAP_MT )
			{
			// Values are stored as given, with no range check. Whether zero or negative values
			// make sense is up to the code that uses these settings.
			this.MIN_AANT_INPUTCOMBIS_PER_THREAD = MIN_AANT_INPUTCOMBIS_PER_THREAD;
			this.MIN_AANT_PART_PER_THREAD = MIN_AANT_PART_PER_THREAD;
			this.MIN_AANT_INPUTCOMBIS_PER_PART = MIN_AANT_INPUTCOMBIS_PER_PART;
			this.MAX_AANT_INPUTCOMBIS_PER_PART = MAX_AANT_INPUTCOMBIS_PER_PART;
			this.PROGRESSIE_AANT_EVAL_STAP_MT = PROGRESSIE_AANT_EVAL_STAP_MT;
			}

		/// vul deze instantie met de configfile data voor parameters met gegeven naam
		/// <param name="ParNaam">naam van de parameter in het configfile</param>
		internal void VerwerkConfigFileData( String ParNaam )
			{
			// The row is read by position, so the order of reads below is the order of values in
			// the configuration row. Adding, removing or reordering a field means changing this
			// count, the reads, the assert, both constructors, Print and PrintVerschil together.
			Int32[] Pars = DorviNo.DhDbGlobals.GetConfigParameterIntRow( ParNaam, false, false, 5, 5 );
			// When no row is found, every field keeps its current value. Calling this on a copy
			// therefore leaves the copy equal to its source.
			if( Pars != null )
				{
				// deze parameters worden ingelezen in deze volgorde
				Int32 TmpInt;
				Int32 ParsIdx = 0;
				TmpInt = Pars[ ParsIdx++ ];
				// A value of -1 means "keep the current value", so each field keeps what the
				// constructor or an earlier call gave it. This also means -1 can never be set as a
				// real value through configuration.
				if( TmpInt != (-1) )
					MIN_AANT_INPUTCOMBIS_PER_THREAD = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					MIN_AANT_PART_PER_THREAD = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					MIN_AANT_INPUTCOMBIS_PER_PART = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					MAX_AANT_INPUTCOMBIS_PER_PART = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					PROGRESSIE_AANT_EVAL_STAP_MT = TmpInt;
				// This checks that exactly five values were consumed. It stays true only while the
				// number of reads above matches the count requested, so update both when the field
				// list changes.
				DorviNo.DhDbLog.LogAssert( ParsIdx == 5, "WG_ST_TVK_VWCFFLD_NPARM" );
				}
			}

		/// print deze instantie naar het log
		/// <param name="LeadStr">voorloop str voor elke geschreven regel</param>
		internal void Print( String LeadStr )
			{
			// "N0" formats with group separators in the current culture and no decimals. For
			// example, 12345 prints as "12,345" under en-US and as "12.345" under nl-NL, so log
			// text depends on the thread culture.
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVK_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "MIN_AANT_INPUTCOMBIS_PER_THREAD=" + MIN_AANT_INPUTCOMBIS_PER_THREAD.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVK_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "MIN_AANT_PART_PER_THREAD=" + MIN_AANT_PART_PER_THREAD.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVK_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "MIN_AANT_INPUTCOMBIS_PER_PART=" + MIN_AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVK_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "MAX_AANT_INPUTCOMBIS_PER_PART=" + MAX_AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVK_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "PROGRESSIE_AANT_EVAL_STAP_MT=" + PROGRESSIE_AANT_EVAL_STAP_MT.ToString( "N0" ) );
			}

		/// print verschil tussen deze instantie en de ander naar het log
		/// <param name="Ander">de andere instantie waarmee verschillen moeten worden weergegeven</param>
		/// <param name="LeadStrIk">voorloop str voor elke geschreven regel voor deze instantie</param>
		/// <param name="LeadStrAnder">voorloop str voor elke geschreven regel voor de andere instantie</param>
		internal void PrintVerschil( WcGrTuningVoorVullenKoudCache Ander, String LeadStrIk, String LeadStrAnder )
			{
			// Only fields that differ are logged, so two equal instances write nothing. Each line
			// shows this instance's value, with the other value in brackets after LeadStrAnder.
			// For example, 100 against 50 gives "...=100 (<LeadStrAnder>50)".
			if( this.MIN_AANT_INPUTCOMBIS_PER_THREAD != Ander.MIN_AANT_INPUTCOMBIS_PER_THREAD )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVK_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "MIN_AANT_INPUTCOMBIS_PER_THREAD=" + this.MIN_AANT_INPUTCOMBIS_PER_THREAD.ToString( "N0" ) + " (" + LeadStrAnder + Ander.MIN_AANT_INPUTCOMBIS_PER_THREAD.ToString( "N0" ) + ")" );
			if( this.MIN_AANT_PART_PER_THREAD != Ander.MIN_AANT_PART_PER_THREAD )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVK_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "MIN_AANT_PART_PER_THREAD=" + this.MIN_AANT_PART_PER_THREAD.ToString( "N0" ) + " (" + LeadStrAnder + Ander.MIN_AANT_PART_PER_THREAD.ToString( "N0" ) + ")" );
			if( this.MIN_AANT_INPUTCOMBIS_PER_PART != Ander.MIN_AANT_INPUTCOMBIS_PER_PART )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVK_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "MIN_AANT_INPUTCOMBIS_PER_PART=" + this.MIN_AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) + " (" + LeadStrAnder + Ander.MIN_AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) + ")" );
			if( this.MAX_AANT_INPUTCOMBIS_PER_PART != Ander.MAX_AANT_INPUTCOMBIS_PER_PART )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVK_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "MAX_AANT_INPUTCOMBIS_PER_PART=" + this.MAX_AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) + " (" + LeadStrAnder + Ander.MAX_AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) + ")" );
			if( this.PROGRESSIE_AANT_EVAL_STAP_MT != Ander.PROGRESSIE_AANT_EVAL_STAP_MT )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVK_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "PROGRESSIE_AANT_EVAL_STAP_MT=" + this.PROGRESSIE_AANT_EVAL_STAP_MT.ToString( "N0" ) + " (" + LeadStrAnder + Ander.PROGRESSIE_AANT_EVAL_STAP_MT.ToString( "N0" ) + ")" );
			}
		}

	// ***********************************************
	/// WCGR Tuning instelling voor de inputgroepenanalyse
	public class WcGrTuningVoorInputGroepenAnalyse
		{
		/// er wordt om de aangegeven aantal sec een melding (nieuwe regel) naar log geschreven over de voortgang
		/// <summary>er wordt om de aangegeven aantal sec een melding (nieuwe regel) naar log geschreven over de voortgang</summary>
		public Int32 MELD_PROGRESSIE_TIJDSTAP_SECONDEN;
		/// Hoeveel sec gewacht wordt met het stoppen van de achtergronddraden nadat het programma klaar is met de analyse
		/// <summary>Hoeveel sec gewacht wordt met het stoppen van de achtergronddraden nadat het programma klaar is met de analyse</summary>
		public Int32 MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN;
		/// minimaal aantal inputcombis in een hypervlak
		/// <summary>minimaal aantal inputcombis in een hypervlak</summary>
		public Int32 MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK;
		/// deze wordt gebruikt bij de bepaling van het aantal parts op basis van aantal aanwezige inputcombis
		/// <summary>deze wordt gebruikt bij de bepaling van het aantal parts op basis van aantal aanwezige inputcombis</summary>
		public Int32 AANT_INPUTCOMBIS_PER_PART;
		/// deze wordt gebruikt bij de bepaling van het aantal parts op basis van aantal aanwezige inputcombis
		/// <summary>deze wordt gebruikt bij de bepaling van het aantal parts op basis van aantal aanwezige inputcombis</summary>
		public Int32 MIN_AANT_PARTS;
		/// deze wordt gebruikt bij de bepaling van het aantal parts op basis van aantal aanwezige inputcombis, en geeft het minimum aantal inputcombis er in aan
		/// <summary>deze wordt gebruikt bij de bepaling van het aantal parts op basis van aantal aanwezige inputcombis, en geeft het minimum aantal inputcombis er in aan</summary>
		public Int32 MIN_AANT_INPUTCOMBIS_PER_PART;
		/// minimaal aantal inputcombis dat wordt vullen per thread. Indien nodig zijn er dan ook inputcombis van andere inputdatums in de thread opgenomen
		/// <summary>minimaal aantal inputcombis dat wordt vullen per thread. Indien nodig zijn er dan ook inputcombis van andere inputdatums in de thread opgenomen</summary>
		public Int32 MIN_AANT_INPUTCOMBIS_PER_THREAD;
		/// basis tijdstap in seconden voor de multithreaded evaluatie
		/// <summary>basis tijdstap in seconden voor de multithreaded evaluatie</summary>
		public Int32 BASIS_TIJDSTAP_SECONDEN_MT;
		/// aantal evaluaties bij tijdgridding voor de multithreaded evaluatie
		/// <summary>aantal evaluaties bij tijdgridding voor de multithreaded evaluatie</summary>
		public Int32 TIJDGRID_AANT_EVAL_MT;
		/// grens voor het aantal eval in verband met tijdgridding voor de multithreaded evaluatie
		/// <summary>grens voor het aantal eval in verband met tijdgridding voor de multithreaded evaluatie</summary>
		public Int32 AANT_EVAL_GRENS_VOOR_TIJDGRID_MT;

		// **************
		/// kopieer constructor
		/// <param name="Bron">bron object</param>
		internal WcGrTuningVoorInputGroepenAnalyse( WcGrTuningVoorInputGroepenAnalyse Bron )
			{
			// This copies all ten fields. A new field must be added here too, or copies will
			// silently keep its default of 0.
			this.MELD_PROGRESSIE_TIJDSTAP_SECONDEN = Bron.MELD_PROGRESSIE_TIJDSTAP_SECONDEN;
			this.MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN = Bron.MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN;
			this.MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK = Bron.MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK;
			this.AANT_INPUTCOMBIS_PER_PART = Bron.AANT_INPUTCOMBIS_PER_PART;
			this.MIN_AANT_PARTS = Bron.MIN_AANT_PARTS;
			this.MIN_AANT_INPUTCOMBIS_PER_PART = Bron.MIN_AANT_INPUTCOMBIS_PER_PART;
			this.MIN_AANT_INPUTCOMBIS_PER_THREAD = Bron.MIN_AANT_INPUTCOMBIS_PER_THREAD;
			this.BASIS_TIJDSTAP_SECONDEN_MT = Bron.BASIS_TIJDSTAP_SECONDEN_MT;
			this.TIJDGRID_AANT_EVAL_MT = Bron.TIJDGRID_AANT_EVAL_MT;
			this.AANT_EVAL_GRENS_VOOR_TIJDGRID_MT = Bron.AANT_EVAL_GRENS_VOOR_TIJDGRID_MT;
			}

		/// constructor vanuit instantie
		/// <param name="MELD_PROGRESSIE_TIJDSTAP_SECONDEN">er wordt om de aangegeven aantal sec een melding (nieuwe regel) naar log geschreven over de voortgang</param>
		/// <param name="MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN">Hoeveel sec gewacht wordt met het stoppen van de achtergronddraden nadat het programma klaar is met de analyse</param>
		/// <param name="MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK">minimaal aantal inputcombis in een hypervlak</param>
		/// <param name="AANT_INPUTCOMBIS_PER_PART">deze wordt gebruikt bij de bepaling van het aantal parts op basis van aantal aanwezige inputcombis</param>
		/// <param name="MIN_AANT_PARTS">deze wordt gebruikt bij de bepaling van het aantal parts op basis van aantal aanwezige inputcombis</param>
		/// <param name="MIN_AANT_INPUTCOMBIS_PER_PART">deze wordt gebruikt bij de bepaling van het aantal parts op basis van aantal aanwezige inputcombis, en geeft het minimum aantal inputcombis er in aan</param>
		/// <param name="MIN_AANT_INPUTCOMBIS_PER_THREAD">minimaal aantal inputcombis dat wordt vullen per thread. Indien nodig zijn er dan ook inputcombis van andere inputdatums in de thread opgenomen</param>
		/// <param name="BASIS_TIJDSTAP_SECONDEN_MT">basis tijdstap in seconden voor de multithreaded evaluatie</param>
		/// <param name="TIJDGRID_AANT_EVAL_MT">aantal evaluaties bij tijdgridding voor de multithreaded evaluatie</param>
		/// <param name="AANT_EVAL_GRENS_VOOR_TIJDGRID_MT">grens voor het aantal eval in verband met tijdgridding voor de multithreaded evaluatie</param>
		internal WcGrTuningVoorInputGroepenAnalyse( Int32 MELD_PROGRESSIE_TIJDSTAP_SECONDEN, Int32 MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN, Int32 MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK, Int32 AANT_INPUTCOMBIS_PER_PART, Int32 MIN_AANT_PARTS, Int32 MIN_AANT_INPUTCOMBIS_PER_PART, Int32 MIN_AANT_INPUTCOMBIS_PER_THREAD, Int32 BASIS_TIJDSTAP_SECONDEN_MT, Int32 TIJDGRID_AANT_EVAL_MT, Int32 AANT_EVAL_GRENS_VOOR_TIJDGRID_MT )
			{
			// This stores the ten settings as given, without validation.
			this.MELD_PROGRESSIE_TIJDSTAP_SECONDEN = MELD_PROGRESSIE_TIJDSTAP_SECONDEN;
			this.MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN = MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN;
			this.MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK = MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK;
			this.AANT_INPUTCOMBIS_PER_PART = AANT_INPUTCOMBIS_PER_PART;
			this.MIN_AANT_PARTS = MIN_AANT_PARTS;
			this.MIN_AANT_INPUTCOMBIS_PER_PART = MIN_AANT_INPUTCOMBIS_PER_PART;
			this.MIN_AANT_INPUTCOMBIS_PER_THREAD = MIN_AANT_INPUTCOMBIS_PER_THREAD;
			this.BASIS_TIJDSTAP_SECONDEN_MT = BASIS_TIJDSTAP_SECONDEN_MT;
			this.TIJDGRID_AANT_EVAL_MT = TIJDGRID_AANT_EVAL_MT;
			this.AANT_EVAL_GRENS_VOOR_TIJDGRID_MT = AANT_EVAL_GRENS_VOOR_TIJDGRID_MT;
			}

		/// vul deze instantie met de configfile data voor parameters met gegeven naam
		/// <param name="ParNaam">naam van de parameter in het configfile</param>
		internal void VerwerkConfigFileData( String ParNaam )
			{
			// Ten values are read by position in field declaration order. The requested count, the
			// reads and the assert below must change together.
			Int32[] Pars = DorviNo.DhDbGlobals.GetConfigParameterIntRow( ParNaam, false, false, 10, 10 );
			// With no configuration row, the instance stays as constructed or copied.
			if( Pars != null )
				{
				// deze parameters worden ingelezen in deze volgorde
				Int32 TmpInt;
				Int32 ParsIdx = 0;
				TmpInt = Pars[ ParsIdx++ ];
				// -1 leaves the field untouched, so a row such as "-1,-1,...,-1" changes nothing.
				// Each field can be overridden on its own without restating the others.
				if( TmpInt != (-1) )
					MELD_PROGRESSIE_TIJDSTAP_SECONDEN = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					AANT_INPUTCOMBIS_PER_PART = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					MIN_AANT_PARTS = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					MIN_AANT_INPUTCOMBIS_PER_PART = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					MIN_AANT_INPUTCOMBIS_PER_THREAD = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					BASIS_TIJDSTAP_SECONDEN_MT = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					TIJDGRID_AANT_EVAL_MT = TmpInt;
				TmpInt = Pars[ ParsIdx++ ];
				if( TmpInt != (-1) )
					AANT_EVAL_GRENS_VOOR_TIJDGRID_MT = TmpInt;
				// The assert guards against the number of reads above drifting from the ten values
				// requested.
				DorviNo.DhDbLog.LogAssert( ParsIdx == 10, "WG_ST_TVA_VWCFFLD_NPARM" );
				}
			}

		/// print deze instantie naar het log
		/// <param name="LeadStr">voorloop str voor elke geschreven regel</param>
		internal void Print( String LeadStr )
			{
			// Every field is written, one line each, with the same trace key. The values use "N0"
			// formatting, which depends on the culture.
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "MELD_PROGRESSIE_TIJDSTAP_SECONDEN=" + MELD_PROGRESSIE_TIJDSTAP_SECONDEN.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN=" + MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK=" + MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "AANT_INPUTCOMBIS_PER_PART=" + AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "MIN_AANT_PARTS=" + MIN_AANT_PARTS.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "MIN_AANT_INPUTCOMBIS_PER_PART=" + MIN_AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "MIN_AANT_INPUTCOMBIS_PER_THREAD=" + MIN_AANT_INPUTCOMBIS_PER_THREAD.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "BASIS_TIJDSTAP_SECONDEN_MT=" + BASIS_TIJDSTAP_SECONDEN_MT.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "TIJDGRID_AANT_EVAL_MT=" + TIJDGRID_AANT_EVAL_MT.ToString( "N0" ) );
			DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRINT_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStr + "AANT_EVAL_GRENS_VOOR_TIJDGRID_MT=" + AANT_EVAL_GRENS_VOOR_TIJDGRID_MT.ToString( "N0" ) );
			}

		/// print verschil tussen deze instantie en de ander naar het log
		/// <param name="Ander">de andere instantie waarmee verschillen moeten worden weergegeven</param>
		/// <param name="LeadStrIk">voorloop str voor elke geschreven regel voor deze instantie</param>
		/// <param name="LeadStrAnder">voorloop str voor elke geschreven regel voor de andere instantie</param>
		internal void PrintVerschil( WcGrTuningVoorInputGroepenAnalyse Ander, String LeadStrIk, String LeadStrAnder )
			{
			// Only differing fields produce a log line. An unchanged setting leaves no trace here,
			// so use Print for the full picture.
			if( this.MELD_PROGRESSIE_TIJDSTAP_SECONDEN != Ander.MELD_PROGRESSIE_TIJDSTAP_SECONDEN )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "MELD_PROGRESSIE_TIJDSTAP_SECONDEN=" + this.MELD_PROGRESSIE_TIJDSTAP_SECONDEN.ToString( "N0" ) + " (" + LeadStrAnder + Ander.MELD_PROGRESSIE_TIJDSTAP_SECONDEN.ToString( "N0" ) + ")" );
			if( this.MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN != Ander.MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN=" + this.MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN.ToString( "N0" ) + " (" + LeadStrAnder + Ander.MELD_EINDE_NA_ANALYSE_TIJD_SECONDEN.ToString( "N0" ) + ")" );
			if( this.MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK != Ander.MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK=" + this.MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK.ToString( "N0" ) + " (" + LeadStrAnder + Ander.MIN_AANT_INPUTCOMBIS_IN_HYPERVLAK.ToString( "N0" ) + ")" );
			if( this.AANT_INPUTCOMBIS_PER_PART != Ander.AANT_INPUTCOMBIS_PER_PART )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "AANT_INPUTCOMBIS_PER_PART=" + this.AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) + " (" + LeadStrAnder + Ander.AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) + ")" );
			if( this.MIN_AANT_PARTS != Ander.MIN_AANT_PARTS )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "MIN_AANT_PARTS=" + this.MIN_AANT_PARTS.ToString( "N0" ) + " (" + LeadStrAnder + Ander.MIN_AANT_PARTS.ToString( "N0" ) + ")" );
			if( this.MIN_AANT_INPUTCOMBIS_PER_PART != Ander.MIN_AANT_INPUTCOMBIS_PER_PART )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "MIN_AANT_INPUTCOMBIS_PER_PART=" + this.MIN_AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) + " (" + LeadStrAnder + Ander.MIN_AANT_INPUTCOMBIS_PER_PART.ToString( "N0" ) + ")" );
			if( this.MIN_AANT_INPUTCOMBIS_PER_THREAD != Ander.MIN_AANT_INPUTCOMBIS_PER_THREAD )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "MIN_AANT_INPUTCOMBIS_PER_THREAD=" + this.MIN_AANT_INPUTCOMBIS_PER_THREAD.ToString( "N0" ) + " (" + LeadStrAnder + Ander.MIN_AANT_INPUTCOMBIS_PER_THREAD.ToString( "N0" ) + ")" );
			if( this.BASIS_TIJDSTAP_SECONDEN_MT != Ander.BASIS_TIJDSTAP_SECONDEN_MT )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "BASIS_TIJDSTAP_SECONDEN_MT=" + this.BASIS_TIJDSTAP_SECONDEN_MT.ToString( "N0" ) + " (" + LeadStrAnder + Ander.BASIS_TIJDSTAP_SECONDEN_MT.ToString( "N0" ) + ")" );
			if( this.TIJDGRID_AANT_EVAL_MT != Ander.TIJDGRID_AANT_EVAL_MT )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "TIJDGRID_AANT_EVAL_MT=" + this.TIJDGRID_AANT_EVAL_MT.ToString( "N0" ) + " (" + LeadStrAnder + Ander.TIJDGRID_AANT_EVAL_MT.ToString( "N0" ) + ")" );
			if( this.AANT_EVAL_GRENS_VOOR_TIJDGRID_MT != Ander.AANT_EVAL_GRENS_VOOR_TIJDGRID_MT )
				DorviNo.DhDbLog.LogTrace( "WG_ST_TVA_PRTVS_TUNINGVAR", DorviNo.DhDbLogSeverity.Debug, null, LeadStrIk + "AANT_EVAL_GRENS_VOOR_TIJDGRID_MT=" + this.AANT_EVAL_GRENS_VOOR_TIJDGRID_MT.ToString( "N0" ) + " (" + LeadStrAnder + Ander.AANT_EVAL_GRENS_VOOR_TIJDGRID_MT.ToString( "N0" ) + ")" );
			}
		}
	}
