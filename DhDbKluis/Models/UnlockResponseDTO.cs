namespace DhDbKluis.Models
{
   /// <summary>
   /// The unlock response details
   /// </summary>
   public class UnlockResponseDTO
   {

      #region Properties

      /// <summary>
      /// Gets or sets a value indicating whether this <see cref="UnlockResponseDTO"/> is success.
      /// </summary>
      /// <value>
      ///   <c>true</c> if success; otherwise, <c>false</c>.
      /// </value>
      public bool Success { get; set; }
      #endregion
   }
}
