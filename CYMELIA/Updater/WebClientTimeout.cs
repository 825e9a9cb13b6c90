/*
 * A WebClient whose requests get a configurable timeout in milliseconds, 60000 by default. The
 * GetWebRequest override applies it to each request before the base class uses it.
 */
using System;
using System.Net;

namespace CYMELIA.Updater
{
    public class WebClientTimeout : System.Net.WebClient
    {
        public int Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }

        private int _timeout;
        
        
        public WebClientTimeout()
        {
            _timeout = 60000;
        }
        public WebClientTimeout(int timeout)
        {
            _timeout = timeout;
        }    

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest wr = base.GetWebRequest(address);
            wr.Timeout = _timeout;
            return wr;
        }
    }
}
