using System;
using System.Windows.Forms;
using DorlaLor.SoftwareLicenseService;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.ServiceModel;

namespace DorlaLor
{
    /// <summary>
    /// These are keys for values kept through StorageHelper, and each comment names the stored
    /// value.
    /// </summary>
    public enum StorageSetting
    {
        rm,  // RegistrationMail
        li,  // LicenseInfo
        pw,  // Password
        prk, // XmlStringRSAParameters Key
        lk, //laatste keer licentie gecontroleerd naar de back office. (DateTime)FileLastVisitedBO
        lrm, //laatste melding
        drm  // dagelijkse reminder
    };
}
