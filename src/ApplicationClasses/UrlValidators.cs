using ApplicationClasses;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace MultiDocWebView.ApplicationClasses
{
    public static class UrlValidators
    {
        private static readonly Regex SchemePattern = new Regex(@"^[a-zA-Z][a-zA-Z0-9+.\-]*://", RegexOptions.Compiled);
        private static readonly Regex IPv4Pattern = new Regex(@"^\d{1,3}(\.\d{1,3}){3}$", RegexOptions.Compiled);
        private static readonly string[] SchemesWithoutSlashes = { "about:", "data:", "javascript:", "mailto:", "file:", "edge:" };

        /// <summary>
        /// What the URL box's text means as an address: one with a scheme is kept, one without gets "https://",
        /// and anything that is not an address (words, spaces, no domain) becomes a search on
        /// <c>UserData.DefaultSearchEngineURL</c>. Empty text is given back as it is.
        /// </summary>
        public static string ValidateAndCorrectUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return url;
            }

            var text = url.Trim();

            if (SchemePattern.IsMatch(text) ||
                SchemesWithoutSlashes.Any(s => text.StartsWith(s, StringComparison.OrdinalIgnoreCase)))
            {
                return text;
            }

            if (LooksLikeAddress(text))
            {
                return "https://" + text;
            }

            return GlobalVariable.UserData.DefaultSearchEngineURL + Uri.EscapeDataString(text);
        }

        // A host with a dot and a non-numeric top-level label (example.com/x), "localhost" or an IP, with no spaces.
        private static bool LooksLikeAddress(string text)
        {
            if (text.Any(char.IsWhiteSpace))
            {
                return false;
            }

            if (!Uri.TryCreate("https://" + text, UriKind.Absolute, out var uri) || string.IsNullOrEmpty(uri.Host))
            {
                return false;
            }

            var host = uri.Host;
            if (host.Equals("localhost", StringComparison.OrdinalIgnoreCase) || IPv4Pattern.IsMatch(host) || host.StartsWith("["))
            {
                return true;
            }

            var labels = host.Split('.');
            if (labels.Length < 2 || labels.Any(string.IsNullOrEmpty))
            {
                return false;
            }

            var topLevel = labels[labels.Length - 1];
            return topLevel.Length >= 2 && topLevel.All(char.IsLetter);
        }
    }
}
