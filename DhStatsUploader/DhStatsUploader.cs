/*
 * Uploads each *.xml file in a source folder to a statistics endpoint by HTTP POST and deletes
 * each file the server acknowledges with "OK". Start first checks a named mutex to detect a
 * concurrent run, then keeps its own mutex handle open for the whole run while it loops over the
 * files. PostXml sends each document as UTF-8 and parses the reply. A WebException stops the loop
 * and leaves the remaining files in place, while any other error skips only that file.
 */
using System;
using System.Text;
using System.Threading;
using System.IO;
using System.Net;
using System.Xml;
using LorsaLin;

namespace DhStatsUploader
{
	public static class StatsUploader
	{
		public enum StatsUploaderResultaat
		{
			Geen,
			Geslaagd,		// Alle statistiekbestanden geüpload. Ze zijn niet meer aanwezig.
			GeheelOnuitgevoerd,		// Geen enkel statistiekbestand is geüpload.
			GedeeltelijkOnuitgevoerd,	// Bijv. eerste upload geslaagd, tweede niet. 'Geslaagde-upload'-statistiekbestanden zijn verwijderd.
			Bezig		// Uploader wordt op dit moment uitgevoerd.
		}

		private const string cStatsUploaderMutexName = "Mutex_StatsUploader";
		private const string cStatsUploadSiteUrl = "http://stats.example/statistieken/dbb/v2/Ontvangen.aspx";

		public static StatsUploaderResultaat Start(string Bronmap)
		{
			// Only the mutex's existence is checked; it is never acquired. Another run is detected
			// only while that run's Start still holds its handle inside the using block below.
			if (IsApplicationRunning(cStatsUploaderMutexName) == true)
			{
				return StatsUploaderResultaat.Bezig;
			}
			
			using (Mutex m = new Mutex(false, cStatsUploaderMutexName))
			{
				try
				{
					if (string.IsNullOrEmpty(Bronmap) == true) { throw new StatsUploaderException("Geen bronmap aangeleverd."); }
					if (Directory.Exists(Bronmap) == false) { throw new StatsUploaderException("Bronmap '" + Bronmap + "' bestaat niet."); }

					string[] Bestanden = Directory.GetFiles(Bronmap, "*.xml");
					int Aantal_Statistieken_Geupload = 0;

					foreach (string Bestand in Bestanden)
					{
						try
						{
							XmlDocument xmlResult, xmlDoc = new XmlDocument();
							xmlDoc.Load(Bestand);

							// The DH_STATS_UPLOAD_URL environment variable, when set, overrides
							// the built-in address.
							xmlResult = PostXml(Environment.GetEnvironmentVariable("DH_STATS_UPLOAD_URL") ?? cStatsUploadSiteUrl, xmlDoc);
							// The reply's root element must hold the status as its first child and
							// a message as its second. If PostXml returns null on a non-200
							// status, this line throws and the generic catch keeps the file.
							string id = xmlResult.ChildNodes[0].ChildNodes[0].InnerText;
							string melding = xmlResult.ChildNodes[0].ChildNodes[1].InnerText;
							if (id == "OK")
							{
								File.Delete(Bestand);
								Aantal_Statistieken_Geupload++;
							}
						}
						catch (WebException)
						{
							// A connection or HTTP failure ends the run. The files not yet tried
							// count as not uploaded.
							break;
						}
						catch (Exception)
						{
							// Geen enkel bestand geüpload met mysterieuze foutmelding. Bestand kan blijven staan.
						}
					}
					// With 3 files: 0 uploaded gives GeheelOnuitgevoerd, 2 gives
					// GedeeltelijkOnuitgevoerd, and 3 gives Geslaagd. An empty folder also gives
					// Geslaagd.
					if ((Aantal_Statistieken_Geupload == 0) && (Bestanden.Length > 0)) { return StatsUploaderResultaat.GeheelOnuitgevoerd; }
					if (Aantal_Statistieken_Geupload < Bestanden.Length) { return StatsUploaderResultaat.GedeeltelijkOnuitgevoerd; }
					return StatsUploaderResultaat.Geslaagd;
				}
				catch (Exception exc)
				{
					throw new StatsUploaderException("De statistieken-upload is niet geslaagd.", exc);
				}
			}
		}

		private static bool IsApplicationRunning(string ApplicationMutexName)
		{
			try
			{
				bool n;
				using (Mutex m = new Mutex(false, ApplicationMutexName, out n))
				{
					// The out flag is false when the named mutex already existed, which means
					// another holder has it open.
					return !n;
				}
			}
			catch (Exception exc)
			{
				throw new StatsUploaderException("De aanwezigheid van de applicatie kon niet getest worden.", exc);
			}
		}
		private static XmlDocument PostXml(string url, XmlDocument xmlDoc)
		{
			XmlDocument xmlResult = null;	// Resultaat van de aanroep wordt in dit document gestopt
			HttpWebResponse objHWR = null;
			Stream strm1 = null, strm2 = null;
			try
			{
				// Prepare web request...
				HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(url);
				// ContentLength must be the byte count of the UTF-8 encoding, not the character
				// count.
				byte[] bytedata = Encoding.UTF8.GetBytes(xmlDoc.InnerXml);
				myHttpWebRequest.Method = "POST";
				myHttpWebRequest.ContentLength = bytedata.Length;
				myHttpWebRequest.ContentType = "text/xml; encoding='utf-8'";

				// insert the xml
				strm1 = myHttpWebRequest.GetRequestStream();
				strm1.Write(bytedata, 0, bytedata.Length);
				strm1.Close();

				// submit the xml
				objHWR = (HttpWebResponse)myHttpWebRequest.GetResponse();

				if (objHWR.StatusCode == HttpStatusCode.OK)
				{

					strm2 = objHWR.GetResponseStream();
					XmlTextReader myXMLReader = new XmlTextReader(strm2);
					// With no resolver, the parser fetches no external DTDs or entities referenced
					// by the reply.
					myXMLReader.XmlResolver = null;
					XmlDocument myResponseXMLdoc = new XmlDocument();
					myResponseXMLdoc.Load(myXMLReader);

					xmlResult = myResponseXMLdoc;
					myXMLReader.Close();
				}
				objHWR.Close();
			}
			catch (Exception)
			{
				throw;
			}
			finally
			{
				if (strm1 != null) { strm1.Close(); }
				if (strm2 != null) { strm2.Close(); }
				if (objHWR != null) { objHWR.Close(); }
			}
			return xmlResult;
		}
	}
	/// <summary>
	/// Start raises this type for its own errors and wraps any other exception in it.
	/// </summary>
	internal class StatsUploaderException : DhException
	{
		public StatsUploaderException() : base() { }
		public StatsUploaderException(string Mededeling) : base(Mededeling) { }
		public StatsUploaderException(string Mededeling, Exception InnerException) : base(Mededeling, InnerException) { }
	}
}
