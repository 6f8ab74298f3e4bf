/*
 * Checks the parsing rules and failure paths behind the player's features: how the clip list XML
 * is read, what happens when the list or a video address is bad, and a licence reply that arrives
 * after the media opened.
 */
namespace SyvaLio.Tests
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Xunit;

    // The rules and error paths the jobs rest on.
    public class RuleTests
    {
        [Fact]
        public void ClipListIsReadByAttributePosition()
        {
            // The list is written next to the test binaries. The test expects fields read by
            // position, so title, src and jpg serve as name, location and thumbnail, and clips
            // nested in Area join the same flat list.
            File.WriteAllText(Path.Combine(AppContext.BaseDirectory, "RuleClips.xml"), "<Clips>"
                + "<Clip name=\"Before\" location=\"../v/before.wmv\" thumbnail=\"../t/before.jpg\">A &amp; B &lt;x&gt;</Clip>"
                + "<Area name=\"Area\"><Clip title=\"Reordered\" src=\"../v/r.wmv\" jpg=\"../t/r.jpg\"><b/>text</Clip>"
                + "<Clip name=\"NoThumb\" location=\"../v/n.wmv\">n</Clip><Clip name=\"After\" location=\"../v/a.wmv\" thumbnail=\"../t/a.jpg\">a</Clip></Area></Clips>");
            PluginHost host = Player.Start("videolist=RuleClips.xml");
            var thumbnails = host.Page.DemoList.Children.Cast<ClipsControl>().ToList();
            Assert.Equal(new[] { "Before", "Reordered", "NoThumb", "After" }, thumbnails.Select(t => t.textBlock.Text));
            Assert.Equal("VideoThumnailnotavailable.png", ((BitmapImage)thumbnails[2].centerImgBrush.ImageSource).UriSource.ToString());
            Assert.Equal("", host.Page.VideoExceptionsText.Text);
            // "A & B <x>" is expected as "A and B (x)". The clip whose text holds a child element
            // gets the fallback sentence.
            foreach (var clip in new[] { ("img_1", "A and B (x)"), ("img_2", "No Info Available.") })
            {
                host.Do("click " + clip.Item1);
                host.Do("click g_info_Clip");
                Assert.Equal(clip.Item2, host.Page.VideoInfoText.Text);
                host.Do("click g_info_Clip");
            }
            Assert.Equal(new Uri("http://games.example:8080/v/r.wmv"), host.Page.mediaPlayer.Source);
        }

        [Fact]
        public void ClipListThatFailsToDownloadLeavesNoThumbnails()
        {
            // A list that fails to download leaves no thumbnails and no error text, and the clip
            // list stays open.
            Page page = Player.Start("videolist=missing.xml").Page;
            Assert.Empty(page.DemoList.Children);
            Assert.Equal("", page.VideoExceptionsText.Text);
            Assert.Equal(Visibility.Visible, page.Clips_Panel.Visibility);
        }

        [Fact]
        public void BadVideoAddressShowsE3()
        {
            Page page = Player.Start("videosource=no address").Page;
            // A videosource that is not an address gives the E3 message, and no source is set.
            Assert.Equal("E3:VIDEO URL NOT FOUND:no address", page.VideoExceptionsText.Text);
            Assert.Null(page.mediaPlayer.Source);
        }

        [Fact]
        public void LicenceReplyAfterTheMediaOpenedStopsIt()
        {
            // Load does not run the dispatcher, so the licence reply is held back until the media
            // has already opened and is playing. The Run that follows delivers the reply of 0,
            // which stops playback.
            Page page = Player.Load("videosource=../videos/intro.wmv").Page;
            page.mediaPlayer.ReportOpened(TimeSpan.FromMinutes(2));
            Assert.Equal(MediaElementState.Playing, page.mediaPlayer.CurrentState);
            Dispatcher.Run();
            Assert.Equal(Visibility.Visible, page.Warnning_Clip.Visibility);
            Assert.Equal(MediaElementState.Stopped, page.mediaPlayer.CurrentState);
        }
    }
}
