namespace DhDbKluis
{
   /// <summary>
   /// Interface for the web lock client
   /// </summary>
   public interface IDhWebLockClient
   {
      /// <summary>
      /// Gets the web lock URL.
      /// </summary>
      /// <param name="dbFolder">The database folder.</param>
      /// <returns>The web lock URL</returns>
      string GetWebLockUrl(string dbFolder);

      /// <summary>
      /// Requests the lock.
      /// </summary>
      /// <param name="baseURL">The base URL.</param>
      /// <param name="CurrentUser">The current user.</param>
      /// <returns>true if sucessful, false otherwise</returns>
      bool RequestLock(string baseURL, out string CurrentUser);

      /// <summary>
      /// Releases lock.
      /// </summary>
      /// <param name="baseURL">The base URL.</param>
      /// <returns>true if sucessful, false otherwise</returns>
      bool ReleaseLock(string baseURL);
   }
}
