using System.Drawing;

namespace MultiDocWebView.Properties
{
    // The program's art is missing from the sources: a blank placeholder stands in for it.
    internal static class Resources
    {
        private static Image _androidChrome512x512;

        internal static Image android_chrome_512x512 => _androidChrome512x512 ??= new Bitmap(512, 512);
    }
}
