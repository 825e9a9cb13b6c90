// IDhBerichtControleMeting

using DhBerichtenService;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace IDhBerichtenService
{
    // Berichten met betrekking tot Metingen
    [Guid("DFCD8C20-89CA-4B70-89A2-19AF2A8A4E9F")]
    public interface IDhBerichtControleMeting
    {
        string TeMetenEigenschap { get; set; }
        /// <summary>
        /// TeMetenEigenschap, TeMetenWaarde and TeMetenWaardeType use the same nested enums as
        /// IDhBerichtMeetVerzoekNaarApplicatie, so one check measurement carries the fields of one
        /// measurement request.
        /// </summary>
        DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde TeMetenWaarde { get; set; }
        DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaardeType TeMetenWaardeType { get; set; }

        // PAID
        string[] PAIDs { get; }
        /// <summary>
        /// PAIDs has no setter, so entries go in through VoegPAIDToe and come back by index through
        /// AantalPAIDs and GeefPAID.
        /// </summary>
        int AantalPAIDs();
        string GeefPAID(int n);
        void VoegPAIDToe(string paidWaarde);
    }
}
