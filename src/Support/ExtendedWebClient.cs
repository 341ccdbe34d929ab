namespace Support
{
    using System;
    using System.Net;

    /// <summary>
    /// A WebClient whose requests wait Timeout milliseconds (-1: no limit).
    /// </summary>
    public sealed class ExtendedWebClient : WebClient
    {
        public int Timeout = 100000;

        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            request.Timeout = Timeout;
            return request;
        }
    }
}
