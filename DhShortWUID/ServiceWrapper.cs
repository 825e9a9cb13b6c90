/*
 * Wraps a generated SOAP client that turns WUIDs into short WUIDs and back, copying each reply
 * into the plain helper records. Two static switches, shared by every instance, decide whether the
 * service is called at all. When calls are skipped, results are filled with "Disabled" and empty
 * strings. The batch methods require exactly one reply per input and throw DhException when the
 * counts differ.
 */
using DhShortWUID.WUIDService;
using LorsaLin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace DhShortWUID
{
    public class ServiceWrapper
    {
        WUIDServiceClient mServiceClient;
        /// <summary>
        /// Passed as the validation argument on every service call.
        /// </summary>
        const string mValidatieToken = "YOUR_VALIDATION_TOKEN";

        /// <summary>
        /// WUIDs shorter than this many characters (default 1000) are not sent for shortening.
        /// </summary>
        public static int MinWuidLength { get; set; } = 1000;
        /// <summary>
        /// When true, all four public methods return "Disabled" results without contacting the
        /// service.
        /// </summary>
        public static bool SkipShortWuid { get; set; } = false;

        /// <summary>
        /// De WUID service wrapper. Parameters zijn optioneel.
        /// </summary>
        /// <param name="TimeoutInSeconds"></param>
        /// <param name="WUIDServiceEindpunt"></param>
        public ServiceWrapper(int TimeoutInSeconds = 60, string WUIDServiceEindpunt = "https://services.wuid.nl/WUIDService.svc")
        {
            // The DH_WUID_SERVICE_URL environment variable, when set, overrides the endpoint
            // parameter.
            var endPoint = new EndpointAddress(Environment.GetEnvironmentVariable("DH_WUID_SERVICE_URL") ?? WUIDServiceEindpunt);
            // Uses HTTPS transport security and accepts replies of up to 10485760 bytes.
            var binding = new BasicHttpsBinding(BasicHttpsSecurityMode.Transport)
            {
                MaxReceivedMessageSize = 10485760
            };

            mServiceClient = new WUIDServiceClient(binding, endPoint);
            // TimeSpan takes days, hours, minutes and seconds, so the default of 60 gives a
            // one-minute send timeout.
            mServiceClient.Endpoint.Binding.SendTimeout = new TimeSpan(0, 0, 0, TimeoutInSeconds);
        }

        /// <summary>
        /// Geeft een ShortWUID terug
        /// </summary>
        /// <param name="WUID"></param>
        /// <returns></returns>
        public DhShortWUIDHelper GeefShortWUID(string WUID)
        {
            // With the default minimum of 1000, a 500-character WUID gets back Disabled and an
            // empty ShortWUID.
            if (SkipProcess(WUID))
            {
                return new DhShortWUIDHelper { Mededeling = "Disabled", ShortWUID = "" };
            }
            DhShortWUIDHelper result = new DhShortWUIDHelper();  
            shortenedWUID helper = mServiceClient.GeefShortWUID(WUID, mValidatieToken);
            result.ShortWUID = helper.ShortenedWUID;
            result.Mededeling = helper.Mededeling;
            return result;
        }



        /// <summary>
        /// Geeft een lijst van ShortWUIDs terug
        /// </summary>
        /// <param name="WUIDs"></param>
        /// <returns></returns>
        public List<DhShortWUIDHelper> GeefShortWUIDs(string[] WUIDs)
        {
            // The batch is skipped only when every entry would be skipped on its own; otherwise
            // the whole array, short entries included, goes to the service.
            if (SkipProcess(WUIDs))
            {
                // Produces one Disabled entry per input, so positions still line up with the
                // request.
                return WUIDs.Select(x => new DhShortWUIDHelper { Mededeling = "Disabled", ShortWUID = "" }).ToList();
            }
            List<DhShortWUIDHelper> results = new List<DhShortWUIDHelper>();
            foreach (shortenedWUID helper in mServiceClient.GeefShortWUIDs(WUIDs, mValidatieToken))
            {
                DhShortWUIDHelper result = new DhShortWUIDHelper();
                result.ShortWUID = helper.ShortenedWUID;
                result.Mededeling = helper.Mededeling;
                results.Add(result);
            }
            // Callers rely on one result per requested WUID, so a count mismatch is raised rather
            // than returned.
            if (WUIDs.Length != results.Count)
            {
                Exception innerEx = new Exception();
                // A single reply to a multi-item request is treated as a service error, and its
                // Mededeling is kept as the inner exception's message.
                if (results.Count == 1)
                {
                    //waarschijnlijk is er iets mis gegaan ... gooi maar een fout o.b.v.deze verhaal ...
                    innerEx = new Exception(results[0].Mededeling);
                }
                throw new DhException(string.Format("GeefShortWUIDs vroeg {0} ShortWUIDs op en kreeg er maar {1} terug.", WUIDs.Length, results.Count),
                   innerEx);
            }
            return results;
        }


        /// <summary>
        /// Geeft een originele WUID terug
        /// </summary>
        /// <param name="ShortWUID"></param>
        /// <returns></returns>
        public DhWUIDHelper GeefWUID(string ShortWUID)
        {
            // Only the switch is checked here; MinWuidLength does not apply to short WUIDs.
            if (SkipShortWuid)
            {
                return new DhWUIDHelper { Mededeling = "Disabled", WUID = "" };
            }

            DhWUIDHelper result = new DhWUIDHelper();
            WUIDHelper helper = mServiceClient.GeefWUID(ShortWUID, mValidatieToken);
            result.WUID = helper.WUID;
            result.Mededeling = helper.Mededeling;
            return result;
        }



        /// <summary>
        /// Geeft een lijst met originele WUIDs terug
        /// </summary>
        /// <param name="ShortWUIDs"></param>
        /// <returns></returns>
        public List<DhWUIDHelper> GeefWUIDs(string[] ShortWUIDs)
        {
            if (SkipShortWuid)
            {
                // Produces one Disabled entry per input, keeping positions aligned with the
                // request.
                return ShortWUIDs.Select(x => new DhWUIDHelper { Mededeling = "Disabled", WUID = "" }).ToList().ToList();
            }

            List<DhWUIDHelper> results = new List<DhWUIDHelper>();

            WUIDHelper[] helpers = mServiceClient.GeefWUIDs(ShortWUIDs, mValidatieToken);
            foreach (WUIDHelper helper in helpers)
            {
                DhWUIDHelper result = new DhWUIDHelper();
                result.WUID = helper.WUID;
                result.Mededeling = helper.Mededeling;
                results.Add(result);
            }

            // Applies the same one-result-per-input rule as GeefShortWUIDs.
            if (ShortWUIDs != null && ShortWUIDs.Length != results.Count)
            {
                Exception innerEx = new Exception();
                if (results.Count == 1)
                {
                    //waarschijnlijk is er iets mis gegaan ... gooi maar een fout o.b.v.deze verhaal ...
                    innerEx = new Exception(results[0].Mededeling);
                }
                throw new DhException(string.Format("GeefWUIDs vroeg {0} ShortWUIDs op en kreeg er maar {1} terug.", ShortWUIDs.Length, results.Count),
                   innerEx);
            }
            return results;
        }


        /// <summary>
        /// Returns true when the switch is on, or the WUID is null, empty or below MinWuidLength.
        /// With the default of 1000, a 999-character WUID is skipped and a 1000-character one is
        /// sent.
        /// </summary>
        bool SkipProcess(string WUID)
        {
            if (SkipShortWuid)
            {
                return true;
            }
            if (string.IsNullOrEmpty(WUID) || WUID.Length < MinWuidLength)
            {
                return true;
            }
            return false;
        }

        bool SkipProcess(string[] WUIDs)
        {
            bool result = false;

            if (SkipShortWuid)
            {
                return true;
            }

            if (WUIDs == null || WUIDs.Count() == 0)
            {
                return true;
            }

            // Starts at true, so the loop only has to find one item that would be processed to
            // clear it.
            result = true;
            foreach (var item in WUIDs)
            {
                if (!SkipProcess(item))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
    }
}
