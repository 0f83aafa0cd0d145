/*
 * Pins down how LRC.LrcAnalytic turns a click file into Info_Click regions. Read writes the given
 * lines to a temporary file, points an LRC at it, parses it, and returns the regions along with
 * the bounds the parse leaves in imageRect. Each test then checks times and rectangles, and the
 * derived next time, duration, marker speed and start point. The cases are plain lines, a
 * read-along pair mid-file and a pair on the last line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using CustomControls.Common;
using Xunit;

namespace CalteDor.Tests.ClickPlay
{
    /// <summary>
    /// The rules of ClickPlay's click file: the first line holds the picture's bounds, each timed line a
    /// region (left|top|right|bottom), a comma pairs a read-along region with the one before it.
    /// </summary>
    public class LrcAnalyticTests
    {
        private static List<Info_Click> Read(out Rect imageRect, params string[] lines)
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(file, lines);
                LRC lrc = new LRC();
                lrc.LRC_loc = file;
                List<Info_Click> regions = lrc.LrcAnalytic();
                imageRect = lrc.imageRect;
                return regions;
            }
            finally
            {
                // The finally deletes the temporary file even when writing or parsing throws.
                File.Delete(file);
            }
        }

        [Fact]
        public void EachTimedLineIsARegionWhoseMarkerCrossesItByTheNextRegionsTime()
        {
            Rect imageRect;
            // The empty second line is expected to be passed over, leaving two regions.
            var regions = Read(out imageRect,
                "[00:00.00]@0|0|800|600",
                "",
                "[00:01.00]@10|20|110|70",
                "[00:03.500]@10|80|210|130");

            Assert.Equal(new Rect(0, 0, 800, 600), imageRect);
            // The bounds line, stamped 00:00.00, is no region.
            Assert.Equal(2, regions.Count);
            Assert.Equal(new[] { 0, 1 }, new[] { regions[0].ID, regions[1].ID });
            Assert.Equal(TimeSpan.FromSeconds(1), regions[0].ts);
            // Fields are left|top|right|bottom, so 10|20|110|70 becomes x 10, y 20, width 100,
            // height 50.
            Assert.Equal(new Rect(10, 20, 100, 50), regions[0].rect);
            Assert.False(regions[0].is_following);
            Assert.Equal(TimeSpan.FromSeconds(3.5), regions[0].next_ts);
            // Duration is next_ts minus ts, 3.5 − 1 = 2.5 s, and speed is width per millisecond,
            // 100 / 2500 = 0.04.
            Assert.Equal(TimeSpan.FromSeconds(2.5), regions[0].timer);
            Assert.Equal(100 / 2500d, regions[0].speed, 10);
            // The marker starts at the left edge, halfway down: 20 + 50 / 2 = 45.
            Assert.Equal(new Point(10, 45), regions[0].start_pos);
            // The last region has no time after it: the marker only starts there.
            Assert.Equal(TimeSpan.FromSeconds(3.5), regions[1].ts);
            Assert.Equal(TimeSpan.Zero, regions[1].next_ts);
            Assert.Equal(0d, regions[1].speed);
            Assert.Equal(new Point(10, 105), regions[1].start_pos);
        }

        [Fact]
        public void AReadAlongPairSharesOneTimeAndTheMarkerCrossesBothByTheTimeAfterThePair()
        {
            Rect imageRect;
            var regions = Read(out imageRect,
                "[00:00.00]@0|0|800|600",
                "[00:01.00]@10|20|110|70,120|20|180|70",
                "[00:03.00]@10|80|110|130");

            Assert.Equal(3, regions.Count);
            Info_Click leading = regions[0], following = regions[1];
            Assert.Equal(new[] { 0, 1, 2 }, new[] { leading.ID, following.ID, regions[2].ID });
            Assert.False(leading.is_following);
            Assert.True(following.is_following);
            Assert.Equal(TimeSpan.FromSeconds(1), following.ts);
            Assert.Equal(new Rect(120, 20, 60, 50), following.rect);
            // Both widths are crossed in the two seconds up to the next line's time.
            Assert.Equal(TimeSpan.FromSeconds(3), leading.next_ts);
            // The pair's widths add up, 100 + 60 = 160, over the 2000 ms from 1 s to 3 s, giving
            // 0.08 per millisecond for both.
            Assert.Equal(160 / 2000d, leading.speed, 10);
            Assert.Equal(TimeSpan.FromSeconds(3), following.next_ts);
            Assert.Equal(leading.speed, following.speed);
            // The following region's marker starts at its own left edge, 120, at its own
            // mid-height.
            Assert.Equal(new Point(120, 45), following.start_pos);
            Assert.False(regions[2].is_following);
        }

        [Fact]
        public void APairEndingTheFileKeepsBothRegionsWithNoTimeAfterThem()
        {
            Rect imageRect;
            var regions = Read(out imageRect,
                "[00:00.00]@0|0|800|600",
                "[00:01.00]@10|20|110|70",
                "[00:02.00]@10|80|110|130,120|80|180|130");

            Assert.Equal(3, regions.Count);
            Assert.Equal(TimeSpan.FromSeconds(2), regions[0].next_ts);
            // As the pair ends the file, its leading region has no later time, so its next time
            // and speed are zero.
            Assert.Equal(TimeSpan.Zero, regions[1].next_ts);
            Assert.Equal(0d, regions[1].speed);
            Assert.Equal(new Point(10, 105), regions[1].start_pos);
            Assert.True(regions[2].is_following);
            // The following region on the last line still gets its start point: 120, and (80 +
            // 130) / 2 = 105.
            Assert.Equal(new Point(120, 105), regions[2].start_pos);
        }
    }
}
