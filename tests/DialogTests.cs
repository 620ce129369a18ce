/*
 * Shows a toast and lets it paint and settle. It then checks that a plain repaint raises no
 * RegionChanged, and that a new size gives a region whose bounds match that size.
 */
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace BRIRIBEX.Tests
{
    public class DialogTests
    {
        // Nothing in the program shows a toast yet; the message constructor needs Windows' Gdi32.dll (CreateRoundRectRgn)
        [Fact]
        public void AShownToastKeepsItsRoundedRegionThroughRepaintsAndRoundsANewSize()
        {
            Ui.Run(() =>
            {
                using var toast = new ToastForm();
                int paints = 0, regionChanges = 0;
                toast.Paint += (s, e) => paints++;
                toast.Show();
                Assert.True(Ui.WaitUntil(() => paints > 0));
                Ui.WaitUntil(() => false, 300);

                // Counting starts only after the first paint, so a region set while the toast
                // first appears is not counted.
                toast.RegionChanged += (s, e) => regionChanges++;
                paints = 0;
                toast.Invalidate();
                Assert.True(Ui.WaitUntil(() => paints > 0));
                Ui.WaitUntil(() => false, 300);
                Assert.Equal(0, regionChanges);

                toast.Size = new Size(420, 120);
                using var graphics = toast.CreateGraphics();
                // Bounds of 0, 0, 420, 120 show that the region follows the new size, not the
                // first one.
                Assert.Equal(new Rectangle(0, 0, 420, 120), Rectangle.Round(toast.Region.GetBounds(graphics)));
            });
        }
    }
}
