using System;

namespace DhDbKluis.Models
{
   /// <summary>
   /// The lock request details
   /// </summary>
   public class LockRequestDTO
   {
      #region Properties

      /// <summary>
      /// Gets or sets the GUID.
      /// </summary>
      /// <value>
      /// The GUID.
      /// </value>
      public Guid Guid { get; set; }

      /// <summary>
      /// Gets or sets the user.
      /// </summary>
      /// <value>
      /// The user.
      /// </value>
      public string User { get; set; }

      /// <summary>
      /// Gets or sets the host.
      /// </summary>
      /// <value>
      /// The host.
      /// </value>
      public string Host { get; set; }

      /// <summary>
      /// Gets or sets the name of the application.
      /// </summary>
      /// <value>
      /// The name of the application.
      /// </value>
      public string AppName { get; set; }
      /// <summary>
      /// Gets or sets the version.
      /// </summary>
      /// <value>
      /// The application version.
      /// </value>
      public string AppVersion { get; set; }
      #endregion

   }
}
