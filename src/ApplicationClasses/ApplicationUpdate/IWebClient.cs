namespace MultiDocWebView.ApplicationClasses.ApplicationUpdate
{
    /// <summary>
    /// The web access the update managers need, so that it can be replaced
    /// </summary>
    public interface IWebClient
    {
        string DownloadString(string address);
        void DownloadFile(string address, string fileName);
        void SetTimeout(int milliseconds);
        void SetUserAgent(string userAgent);
    }
}
