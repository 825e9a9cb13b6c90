using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;
using DhDbKluis;
using DhDbKluis.Models;
using System.Diagnostics;

namespace DhDbKluis
{
   /// <summary>
   /// Handles the web lock client
   /// </summary>
   public class DhWebLockClient : IDhWebLockClient
   {
      /// <summary>
      /// The lock endpoint
      /// </summary>
      private static readonly string mLockEndpoint = "Lock/lock";

      /// <summary>
      /// The unlock endpoint
      /// </summary>
      private static readonly string mUnlockEndpoint = "Lock/unlock";

      /// <summary>
      /// The key file name
      /// </summary>
      private static readonly string mKeyFileName = @"\network-lock.txt";

      /// <summary>
      /// The GUID
      /// </summary>
      private readonly Guid mGuid;

      /// <summary>
      /// The HTTP client
      /// </summary>
      private readonly HttpClient mHttpClient;

      /// <summary>
      /// Gets the web lock URL.
      /// </summary>
      /// <param name="dbFolder">The database folder.</param>
      /// <returns>The url</returns>
      public string GetWebLockUrl(string dbFolder)
      {
         try
         {
            // The file name starts with a backslash, so dbFolder must not end with one. For
            // example, "X:\db" becomes "X:\db\network-lock.txt".
            string[] lines = File.ReadAllLines(dbFolder + mKeyFileName);

            if (lines.Count() > 0)
            {
               // Only the first line is used as the URL. An empty file gives null.
               return lines.First();
            }

            return null;
         }
         catch (FileNotFoundException)
         {
            // A missing file or folder means no lock service is configured. Other I/O errors
            // propagate.
            return null;
         }
         catch (DirectoryNotFoundException)
         {
            return null;
         }
      }

      /// <summary>
      /// Requests the lock.
      /// </summary>
      /// <param name="baseURL">The base URL.</param>
      /// <param name="CurrentUser">The current user.</param>
      /// <returns>True if sucessful, false otherwise</returns>
      public bool RequestLock(string baseURL, out string CurrentUser)
      {
         // CurrentUser stays null when the lock is granted.
         CurrentUser = null;

         LockRequestDTO lockRequest = new LockRequestDTO()
         {
            Guid = mGuid,
            User = GetUserName(),
            Host = GetMachineName(),
            AppName = GetProcessName(),
            AppVersion = GetVersion(),
         };

         string endPoint = baseURL + mLockEndpoint;

         try
         {
            // Blocking on .Result wraps transport failures in an AggregateException, so both the
            // plain and the wrapped HttpRequestException are caught. Other exceptions, such as a
            // timeout or unreadable JSON, propagate to the caller.
            var response = mHttpClient.PostAsync(endPoint, new StringContent(JsonConvert.SerializeObject(lockRequest), Encoding.UTF8, "application/json")).Result;
            var json = response.Content.ReadAsStringAsync().Result;
            // The body is parsed whatever the HTTP status code is. Only the LockGranted flag
            // decides the result.
            LockResponseDTO lockResult = JsonConvert.DeserializeObject<LockResponseDTO>(json);
            if (!lockResult.LockGranted)
            {
               // A refusal reports the holder as User@Host, for example "user@host".
               CurrentUser = lockResult.User + "@" + lockResult.Host;
            }

            return lockResult.LockGranted;
         }
         catch (HttpRequestException)
         {
            // On a connection failure CurrentUser carries this message instead of a holder, so the
            // caller can show it the same way.
            CurrentUser = "Failed to connect to web lock server";
            return false;
         }
         catch (AggregateException ex) when (ex.InnerException is HttpRequestException)
         {
            CurrentUser = "Failed to connect to web lock server";
            return false;
         }
      }

      /// <summary>
      /// Releases the lock.
      /// </summary>
      /// <param name="baseURL">The base URL.</param>
      /// <returns>True is sucessful, false otherwise</returns>
      public bool ReleaseLock(string baseURL)
      {
         UnlockRequestDTO lockRequest = new UnlockRequestDTO()
         {
            Guid = mGuid,
            User = GetUserName(),
            Host = GetMachineName(),
            AppName = GetProcessName(),
            AppVersion = GetVersion(),
         };

         string endPoint = baseURL + mUnlockEndpoint;

         try
         {
            var response = mHttpClient.PostAsync(endPoint, new StringContent(JsonConvert.SerializeObject(lockRequest), Encoding.UTF8, "application/json")).Result;
            UnlockResponseDTO result = JsonConvert.DeserializeObject<UnlockResponseDTO>(response.Content.ReadAsStringAsync().Result);
            return result.Success;
         }
         catch (HttpRequestException)
         {
            return false;
         }
         catch (AggregateException ex) when (ex.InnerException is HttpRequestException)
         {
            return false;
         }
      }

      /// <summary>
      /// Gets the name of the machine.
      /// </summary>
      /// <returns>The machine name</returns>
      private static string GetMachineName()
      {
         return Environment.MachineName;
      }

      /// <summary>
      /// Gets the name of the user.
      /// </summary>
      /// <returns>The user name</returns>
      private static string GetUserName()
      {
         return WindowsIdentity.GetCurrent().Name.ToString();
      }

      /// <summary>
      /// Gets the name of the process.
      /// </summary>
      /// <returns>The process name</returns>
      private static string GetProcessName()
      {
         return Process.GetCurrentProcess().ProcessName;
      }

      /// <summary>
      /// Gets the version.
      /// </summary>
      /// <returns>The version</returns>
      private static string GetVersion()
      {
         return "2024.2.0.22024-03-20 07-11";
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="DhWebLockClient"/> class.
      /// </summary>
      public DhWebLockClient()
      {
         // One GUID per client instance is sent with both the lock and the unlock request. Release
         // the lock through the same instance that took it so the two requests carry the same
         // GUID.
         mGuid = Guid.NewGuid();
         mHttpClient = new HttpClient();
         mHttpClient.DefaultRequestHeaders.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("application/json"));
      }
   }
}
