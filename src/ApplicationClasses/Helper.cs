using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MultiDocWebView.ApplicationClasses
{
    public static class Helper
    {
        /// <summary>
        /// A new id for a content (a web tab's ID).
        /// </summary>
        public static string GenerateUniqueId()
        {
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Clips the button to an ellipse that fills it, and keeps it so when the button is resized.
        /// </summary>
        public static void MakeButtonRound(Button button)
        {
            button.FlatAppearance.BorderSize = 0;
            ApplyRoundRegion(button);
            button.Resize -= Button_Resize;
            button.Resize += Button_Resize;
        }

        private static void Button_Resize(object sender, EventArgs e)
        {
            ApplyRoundRegion((Button)sender);
        }

        private static void ApplyRoundRegion(Button button)
        {
            using (var path = new GraphicsPath())
            {
                path.AddEllipse(0, 0, button.Width, button.Height);
                var old = button.Region;
                button.Region = new Region(path);
                old?.Dispose();
            }
        }

        /// <summary>
        /// The site's domain for a tab caption: "https://www.google.com/search?q=x" gives "google.com".
        /// An address with no host (about:blank, a file) is given back as it is.
        /// </summary>
        public static string ExtractDomainName(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return string.Empty;
            }

            if (!Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri) || string.IsNullOrEmpty(uri.Host))
            {
                return url.Trim();
            }

            var host = uri.Host;
            if (host.StartsWith("www.", StringComparison.OrdinalIgnoreCase))
            {
                host = host.Substring(4);
            }
            return host;
        }
    }
}
