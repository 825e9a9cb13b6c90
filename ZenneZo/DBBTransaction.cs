using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace ZenneZo
{

    /// <summary>
    /// Static stack of transactions shared by every caller. Create pushes a transaction, Start
    /// begins the top one, and Commit or RollBack ends it and pops it.
    /// </summary>
    public static class DBBTransaction
    {


        /// <summary>
        /// Om achteraf nog fouten op te kunnen vragen
        /// </summary>
        private static FoutEnWaarschuwingAfhandeling _preprocessor;


        /// <summary>
        /// Stapel van aangemaakte transacties
        /// </summary>
        private static List<TransactionData> _transactionList;

        /// <summary>
        /// Entry in the transaction stack; the document title and name are kept for reading when
        /// the stack is inspected.
        /// </summary>
        public class TransactionData
        {
            public Transaction Trans;
            public Document Doc;
            public string docnaam = string.Empty;
            public string naam = string.Empty;

            public TransactionData(Document doc, Transaction transactie)
            {
                Trans = transactie;
                Doc = doc;
                docnaam = doc.Title;
                naam = Trans.GetName();
            }
        }



        /// <summary>
        /// Nieuwe transactie aanmaken (BVB)
        /// </summary>
        /// <param name="Doc"></param>
        public static void Create(Document Doc, string Name)
        {
            FoutEnWaarschuwingAfhandeling _preprocessor2 = null;
            Create(Doc, Name, _preprocessor2); // Eigen afhandeling
        }
        /// <summary>
        /// Nieuwe transactie aanmaken (SOLRADEX)
        /// </summary>
        /// <param name="Doc"></param>
        public static void CreateSOLRADEX(Document Doc, string Name, IFailuresPreprocessor Preprocessor = null)
        {
            // Prefixes the name with SOLRADEX unless it already has one of the two known prefixes.
            Name = CheckName(Name, "SOLRADEX");
            Create(Doc, Name, Preprocessor);
        }
        /// <summary>
        /// Nieuwe transactie aanmaken (BELNELOR)
        /// </summary>
        /// <param name="Doc"></param>
        public static void CreateBELNELOR(Document Doc, string Name)
        {
            FoutEnWaarschuwingAfhandeling _preprocessor2 = null;
            Name = CheckName(Name, "BELNELOR");
            Create(Doc, Name, _preprocessor2); // Eigen afhandeling
        }
        /// <summary>
        /// Nieuwe transactie aanmaken, 2024
        /// </summary>
        /// <param name="Doc"></param>
        public static void Create(Document Doc, string Name, IFailuresPreprocessor Preprocessor)
        {
            if (Doc == null || !Doc.IsValidObject)
            {
                return;
            }

            if (_transactionList == null)
            {
                _transactionList = new List<TransactionData>();
            }

            // Names without one of the known prefixes get BELNELOR; an empty name is passed on
            // unchanged.
            if (!string.IsNullOrEmpty(Name))
            {
                Name = CheckName(Name, "BELNELOR");
            }

            Transaction transactie = new Transaction(Doc, Name);
            // _opties holds the options of the newest transaction only, so nested creates
            // overwrite it.
            _opties = transactie.GetFailureHandlingOptions();
            if (Preprocessor != null)
            {
                _opties.SetFailuresPreprocessor(Preprocessor);
                // A caller's own preprocessor cannot be read back, so HasErrors and the results
                // report nothing for it.
                _preprocessor = null;
            }
            else
            {
                // Voorgedefinieerde Standaard Fouten Afhandelen
                _preprocessor = new FoutEnWaarschuwingAfhandeling();
                _opties.SetFailuresPreprocessor(_preprocessor); // The failure processor we just wrote.
            }
            transactie.SetFailureHandlingOptions(_opties);
            _transactionList.Add(new TransactionData(Doc, transactie));
        }

        /// <summary>
        /// De transactie starten met een optionele naam
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        public static bool Start(string Name = "")
        {
            try
            {
                if (!string.IsNullOrEmpty(Name))
                {
                    Name = CheckName(Name, "BELNELOR");
                    CurrentTransaction.Start(Name);
                    return true;
                }
                else if (CurrentTransaction != null )
                {
                    CurrentTransaction.Start();
                    return true;
                }
            }
            catch(Exception ex)
            {
                var msg = ex.ToString();
            }

            return false;
        }

        public static bool HasStarted()
        {
            if (CurrentTransaction != null && CurrentTransaction.HasStarted())
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public static bool HasErrors()
        {
            // After a Commit or RollBack, _preprocessor still refers to the last handler, so
            // HasErrors keeps reporting that transaction's result.
            if (_preprocessor == null)
                GetResultaat();

            if (_preprocessor != null)
            {
                if (_preprocessor.HeeftFouten)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// De transactie committen
        /// </summary>
        /// <returns></returns>
        public static FoutafhandelingResultaat Commit(FailureHandlingOptions failOpt = null)
        {
            FoutafhandelingResultaat fout = null;
            if (_transactionList != null)
            {
                // The result is read before committing. It is the same object the preprocessor
                // fills in during the commit, so the caller still sees those warnings afterwards.
                fout = GetResultaat();

                // A transaction that was never started is only popped, not committed.
                if (CurrentTransaction != null && CurrentTransaction.HasStarted())
                {
                    if (failOpt != null)
                    {
                        CurrentTransaction.Commit(failOpt);
                    }
                    else
                    {
                        CurrentTransaction.Commit();
                    }

                }
                // The top entry is popped even when the commit throws no exception but fails.
                Opruimen();
            }
            return fout;

        }

        /// <summary>
        /// De transactie terugdraaien
        /// </summary>
        /// <returns></returns>
        public static FoutafhandelingResultaat RollBack(FailureHandlingOptions failOpt = null)
        {
            FoutafhandelingResultaat fout = null;
            if (_transactionList != null)
            {
                fout = GetResultaat();

                if (CurrentTransaction != null && CurrentTransaction.HasStarted())
                {
                    if (failOpt != null)
                    {
                        CurrentTransaction.RollBack(failOpt);
                    }
                    else
                    {
                        CurrentTransaction.RollBack();
                    }
                }
                Opruimen();
            }
            return fout;

        }

        /// <summary>
        /// Uitlezen de fouten
        /// </summary>
        /// <returns></returns>
        private static FoutafhandelingResultaat GetResultaat()
        {
            FoutafhandelingResultaat fout = null;
            if (CurrentTransaction == null)
            {
                return fout;
            }
            _preprocessor = CurrentTransaction.GetFailureHandlingOptions().GetFailuresPreprocessor() as FoutEnWaarschuwingAfhandeling;
            if (_preprocessor != null)
            {
                fout = _preprocessor.AfhandelingsResultaat;
            }
            return fout;
        }

        public static FailureHandlingOptions Opties
        {
            get 
            { 
                return _opties; 
            }
        }
        private static FailureHandlingOptions _opties;

        /// <summary>
        /// The top of the stack. Returns null when the stack is null, which Opruimen sets once the
        /// last entry is removed.
        /// </summary>
        public static Transaction CurrentTransaction
        {
            get
            {
                if (_transactionList != null)
                {
                    int aantal = _transactionList.Count;
                    return _transactionList[aantal - 1].Trans;
                }
                else
                {
                    return null;
                }
            }
        }

        public static List<TransactionData> TransactionList
        {
            get { return _transactionList; }
        }

        /// <summary>
        /// [21-08-2023 14:28:55] Prefix en naam netjes maken en voorvoegsel toevoegen
        /// </summary>
        /// <param name="Name"></param>
        /// <returns></returns>
        private static string CheckName(string Name, string VoorVoegsel = "BELNELOR")
        {
            if (!string.IsNullOrEmpty(Name))
            {
                if (!Name.StartsWith("BELNELOR:", StringComparison.CurrentCultureIgnoreCase) && !Name.StartsWith("SOLRADEX:", StringComparison.CurrentCultureIgnoreCase))
                {
                    Name = VoorVoegsel + ": " + Name.Trim();
                }
            }
            return Name;
        }

            /// <summary>
            /// Transactie opruimen en netjes verwijderen uit lijst
            /// </summary>
            private static void Opruimen()
        {
            if (_transactionList != null)
            {
                if (_transactionList.Count > 0)
                {
                    // Removes only the top entry, so Commit and RollBack must end transactions in
                    // reverse order of Create.
                    _transactionList.RemoveAt(_transactionList.Count - 1);
                }
                if (_transactionList.Count == 0)
                {
                    _transactionList = null;
                }
            }
        }
    }

    public static class SOLRADEXDefines
    {
        /// <summary>
        /// De characters die worden gebruikt bij het omzetten van een wuid naar een string om een Object id toe te voegen aan de gezamenlijke naam van Familytype en categorie in Revit
        /// </summary>
        public static string WuidNaarHashKaraktersVoorFamilyNamen = "0123456789abcdefghijklmnopqrstuvwxyz";
    }
}
