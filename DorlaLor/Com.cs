/*
 * Declares the COM contract for a license check: Controleer takes a silent flag, a product and a
 * check code, and returns a result with context, a state code, details and a verification value.
 */
using System;
using System.Windows.Forms;
using DorlaLor.SoftwareLicenseService;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Runtime.InteropServices;
using DorlaLor.Controls;

namespace DorlaLor
{
    /// <summary>
    /// COM clients bind to these fixed Guid values, so they must stay unchanged.
    /// </summary>
    [ComVisible(true)]
    [Guid("C488B799-286E-4A7D-AA71-9D3CC881027C")]
    public interface ITelriViaComInterface
    {
        // controleer  API
        TelriViaResultaat Controleer(bool silent, string product, string controlecode);

    }

    // resultaat
    [ComVisible(true)]
    [Guid("D93DD80E-2891-4F52-96F2-F701DF024803")]
    public interface ITelriViaResultaat
    {
        // resultaat uitleg
        string Context { get; }

        // resultaat code intern
        ResultaatToestand Toestand { get; }

        // details info resultaat
        string ToestandDetails { get; }

        // waarde verificatie
        string Verificatie { get; }
    }

    // enum
    [ComVisible(true)]
    [Guid("1D8483A3-0CAA-451E-8C4F-F26982AB8304")]
    public enum ResultaatToestand
    {
        /// <summary>
        /// COM sees these members as integers by position (OK 0, ServerProbleem 1, GeenToegang 2),
        /// so new values belong at the end.
        /// </summary>
        OK,
        ServerProbleem,
        GeenToegang
    }
}
