namespace DhDbKluis.Models
{
   /// <summary>
   /// The lock response details
   /// </summary>
   public class LockResponseDTO
   {

      #region Properties

      /// <summary>
      /// Gets or sets a value indicating whether the lock was granted (technically it is an exclusive till this is released).
      /// </summary>
      /// <value>
      ///   <c>true</c> if [lock granted]; otherwise, <c>false</c>.
      /// </value>
      public bool LockGranted { get; set; }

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
      /// Gets or sets the application version.
      /// </summary>
      /// <value>
      /// The application version.
      /// </value>
      public string AppVersion { get; set; }
      #endregion
   }
}
