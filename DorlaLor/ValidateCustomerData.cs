using System;
using System.Text.RegularExpressions;

namespace DorlaLor
{
    /// <summary>
    /// Controles op de klantgegevens die in de schermen worden ingevoerd.
    /// </summary>
    public static class ValidateCustomerData
    {
        private static readonly Regex EmailPatroon = new Regex(@"^[^@\s]+@[^@\s]+\.[^@\s]+$");

        public static bool IsValidEmailAddress(string emailadres)
        {
            return !String.IsNullOrEmpty(emailadres) && EmailPatroon.IsMatch(emailadres.Trim());
        }
    }
}
