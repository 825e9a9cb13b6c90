/*
 * Works out from a request URL whether the site is being shown as a manufacturer portal and, if
 * so, loads that portal's settings from Config/FabrikantenPortal.config into instance fields.
 * TestOpFabrikantenPortal reduces the URL authority to a short name and passes it to
 * TestOpPortaalFabrikant, which finds the config element with that name and copies attributes from
 * its children into the fields. The fields stay on the instance between calls, and the properties
 * only return what the last test left behind. So TestOpFabrikantenPortal must run before the
 * properties are read.
 */
using System;
using System.Linq;
using System.Xml;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace TelteNor.Models
{
    public class FabrikantenPortal
    {
        private bool m_IsFabrikantenPortal;
        /// <summary>
        /// Holds the short portal name, such as "acme". It is also the cache key checked at the
        /// start of TestOpPortaalFabrikant.
        /// </summary>
        private string mFabrikantPortalKort;
        private string mFabrikantPortalView;
        private string mFabrikantPortalCSSClass;
        private string mFabrikantPortalZoekstring;
        private bool mFabrikantAfbeeldingEerst;


        public bool IsFabrikantenPortal
        {
            get { return m_IsFabrikantenPortal; }
        }


        public void TestOpFabrikantenPortal(System.Uri url)
        {
            // A null URL clears every field, the same way a failed match does at the end of this
            // method.
            if(url == null) { m_IsFabrikantenPortal = false; mFabrikantAfbeeldingEerst = false;  mFabrikantPortalView = ""; mFabrikantPortalKort = ""; mFabrikantPortalCSSClass = ""; mFabrikantPortalZoekstring = ""; return; }
            string authority = url.Authority;
            string strHost = ".belnelor-online.nl";
            string strSub = "www.";


            // Removes the text anywhere in the authority, not only as a prefix or suffix; a port
            // stays attached, so "acme.belnelor-online.nl:8080" becomes "acme:8080".
            authority = authority.Replace(strSub, "");
            authority = authority.Replace(strHost, "").ToLower();

            // Any authority containing "localhost" is never treated as a portal, so no config file
            // is read for it.
            if (!authority.Contains("localhost"))
            {
                // On success only the flag is set here, because TestOpPortaalFabrikant has already
                // filled the other fields.
                if (TestOpPortaalFabrikant(authority))
                {
                    m_IsFabrikantenPortal = true;
                    return;
                }
            }
            // Resetting everything means a failed test cannot keep settings left over from an
            // earlier portal match on this instance.
            m_IsFabrikantenPortal = false; mFabrikantAfbeeldingEerst = false;  mFabrikantPortalView = ""; mFabrikantPortalKort = ""; mFabrikantPortalCSSClass = ""; mFabrikantPortalZoekstring = "";
        }

        public string FabrikantenZoekString
        {
            get { return mFabrikantPortalZoekstring; }
        }

        public string FabrikantPortaalKort
        {
            get { return mFabrikantPortalKort; }
        }

        private bool TestOpPortaalFabrikant(string fabrikantString)
        {
            //Dit is bedoelt voor cash in session; maar je kunt alleen veranderen op het moment 
            // dat je aan het bestek werkt; wordt een andere portaal dan gaat er iets fout.
            if (string.Compare(fabrikantString, mFabrikantPortalKort, true) == 0) { return true; }
            // MapPath("~") gives the application root. Unless the cached name matched above, the
            // file is read again on every call.
            string fileName = Path.Combine(HostingEnvironment.MapPath("~"), "Config", "FabrikantenPortal.config");
            bool b = false;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(fileName);
                // Each child element of a configuration element is one portal, and its element
                // name is the short name. The authority was lowercased, so only lowercase element
                // names can match.
                XmlNodeList nodeListPortalen = doc.DocumentElement.SelectNodes("//configuration/*");
                if (nodeListPortalen != null)
                {
                    foreach (Object nodePortaal in nodeListPortalen)
                    {
                        XmlNode portaalNode = (XmlNode)nodePortaal;
                        if (portaalNode.NamespaceURI.Length != 0 || string.CompareOrdinal(portaalNode.Name, fabrikantString) != 0)
                        {
                            continue;
                        }
                        // Every non-comment child is read in order, so a later child overwrites an
                        // attribute value set by an earlier one.
                        foreach (XmlNode node in portaalNode.ChildNodes)
                        {
                            if (node.NodeType != XmlNodeType.Comment)
                            {
                                // Only FabrikantZoekString marks the portal as found. The other
                                // attributes are stored even when it is absent.
                                if (node.Attributes["FabrikantZoekString"] != null)
                                {
                                    mFabrikantPortalZoekstring = (node.Attributes["FabrikantZoekString"].Value);
                                    b = true;
                                }
                                if (node.Attributes["FabrikantCSSClass"] != null)
                                {
                                    mFabrikantPortalCSSClass = node.Attributes["FabrikantCSSClass"].Value;
                                }
                                if (node.Attributes["FabrikantView"] != null)
                                {
                                    mFabrikantPortalView = node.Attributes["FabrikantView"].Value;
                                }
                                if (node.Attributes["FabrikantAfbeeldingEerst"] != null)
                                {
                                    string sAfbeeldingEerst = node.Attributes["FabrikantAfbeeldingEerst"].Value;
                                    // Case does not matter, so "True" and "TRUE" both give true.
                                    // Any other value gives false.
                                    mFabrikantAfbeeldingEerst =
                                       sAfbeeldingEerst.ToString().ToLower().Equals("true");
                                }
                                
                            }
                        }
                    }
                }
            }
            //In dit geval geen configFile
            //Dan gewoon standaard document
            catch (FileNotFoundException fileNotFoundException)
            {
                // Any load or parse error returns false. Fields set before the error stay set
                // until the caller clears them.
                return false;
            }
            catch (Exception ex)
            {
                return false;
            }

            if (b)
            {
                // Caching the name here lets a later call with the same name return true at the
                // top of this method without reading the file.
                mFabrikantPortalKort = fabrikantString;
                // Stores the inverse of the flag: a portal that puts the product image first
                // shows the 3D picture after it.
                TelteNor.Helpers.SessieHelper.ZoekSessie.Plaatje3dEerst = !mFabrikantAfbeeldingEerst;
            }
            return b;
        }

        public string GeefLayoutPagina()
        {
            return "~/Views/Shared/_Layout.cshtml";
        }

        public string FabrikantPortaalCSSClass
        {
             get
            {
                // For example, Kort "acme" and class "blauw" give
                // "/Content/FabrikantenPortal/acme/blauw.css". With no portal, both values are
                // empty and the path becomes "/Content/FabrikantenPortal//.css".
                return "/Content/FabrikantenPortal/" + mFabrikantPortalKort + "/" + mFabrikantPortalCSSClass + ".css";
            }
        }
            
    }
}
