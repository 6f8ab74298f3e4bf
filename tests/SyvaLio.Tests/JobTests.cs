/*
 * Checks the player's visible behaviour end to end: each test starts the page through Player.Start
 * or Player.Playing, which build a PluginHost on a fixed page address, run the dispatcher so
 * downloads and licence replies arrive, and then feed action strings such as "click img_2" or
 * "media opened 00:02:00" to host.Do in order. Later Do calls act on the same host, so each step
 * sees the state the earlier ones left. Assertions read the page's named elements, its
 * storyboards' clock states and the static HtmlPage.Window and Player.Log, which outlive a single
 * test.
 */
namespace SyvaLio.Tests
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Browser;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    using Xunit;

    // One test a job of the player, each through the page as the plug-in starts and drives it.
    public class JobTests
    {
        [Theory]
        [InlineData("videoinfo=Intro,Stretch=F", "Intro", Stretch.Fill)]
        [InlineData("Stretch=U", "No Info Available.", Stretch.Uniform)]
        [InlineData("Stretch=UF", "No Info Available.", Stretch.UniformToFill)]
        [InlineData("Stretch=X", "No Info Available.", Stretch.None)]
        public void StartsWithTheGivenVideo(string initParams, string info, Stretch stretch)
        {
            Page page = Player.Start("videosource=../videos/intro.wmv," + initParams).Page;
            Assert.Equal(new Uri("http://games.example:8080/videos/intro.wmv"), page.mediaPlayer.Source);
            Assert.Equal(info, page.VideoInfoText.Text);
            Assert.Equal(stretch, page.mediaPlayer.Stretch);
            Assert.Equal(Visibility.Collapsed, page.Clips_Panel.Visibility);
        }

        [Fact]
        public void StartsWithoutVideoOnTheClipsPanel()
        {
            // With no videosource, the player opens on the clip list and the media element gets no
            // source.
            Page page = Player.Start().Page;
            Assert.Equal(Visibility.Visible, page.Clips_Panel.Visibility);
            Assert.Null(page.mediaPlayer.Source);
        }

        [Fact]
        public void ShowsOneThumbnailPerClip()
        {
            Page page = Player.Start().Page;
            // The default clip list gives four thumbnails, named img_1 to img_4 in list order.
            var thumbnails = page.DemoList.Children.Cast<ClipsControl>().ToList();
            Assert.Equal(new[] { "img_1", "img_2", "img_3", "img_4" }, thumbnails.Select(t => t.Name));
            Assert.Equal("Harbour Raid", thumbnails[1].textBlock.Text);
            Assert.Equal("http://games.example:8080/thumbs/harbour.jpg", ((BitmapImage)thumbnails[1].centerImgBrush.ImageSource).UriSource.ToString());
            // The third clip's image falls back to a bare relative file name that is not resolved
            // against the host, unlike the second's thumbnail address.
            Assert.Equal("VideoThumnailnotavailable.png", ((BitmapImage)thumbnails[2].centerImgBrush.ImageSource).UriSource.ToString());
        }

        [Fact]
        public void ClickingAThumbnailPlaysItsClip()
        {
            // Only the source is set here; the state stays Opening because no "media opened"
            // action follows.
            Page page = Player.Start("", "click img_2").Page;
            Assert.Equal(Visibility.Collapsed, page.Clips_Panel.Visibility);
            Assert.Equal(new Uri("http://games.example:8080/videos/harbour.wmv"), page.mediaPlayer.Source);
            Assert.Equal(MediaElementState.Opening, page.mediaPlayer.CurrentState);
        }

        [Fact]
        public void HoveringAThumbnailHighlightsIt()
        {
            PluginHost host = Player.Start("", "enter img_1");
            var thumbnail = (ClipsControl)host.Find("img_1");
            // Entering fades MovieFade to 0 and starts the tooltip storyboard. Leaving brings back
            // the three opacities 0.3, 0.5 and 1 and starts the hide storyboard instead.
            Assert.Equal(0, thumbnail.MovieFade.Opacity);
            Assert.Equal(ClockState.Active, thumbnail.ShowToolTipsHeader.GetCurrentState());
            host.Do("leave img_1");
            Assert.Equal(new[] { 0.3, 0.5, 1 }, new[] { thumbnail.MovieFade.Opacity, thumbnail.smallRec.Opacity, thumbnail.playRec.Opacity });
            Assert.Equal(ClockState.Active, thumbnail.HideToolTipsHeader.GetCurrentState());
        }

        [Fact]
        public void PlayPauseStopAndReplay()
        {
            PluginHost host = Player.Playing();
            MediaElement media = host.Page.mediaPlayer;
            // The storyboards live in the resources of the Grid that is each button's first visual
            // child, so they are reached through VisualTreeHelper rather than through the page.
            Storyboard play = (Storyboard)((Grid)VisualTreeHelper.GetChild(host.Page.PlayButton, 0)).Resources["Play_GoGreen"];
            Assert.Equal(MediaElementState.Playing, media.CurrentState);
            Assert.Equal(ClockState.Active, play.GetCurrentState());
            host.Do("click PauseButton");
            Assert.Equal(MediaElementState.Paused, media.CurrentState);
            Assert.Equal(ClockState.Stopped, play.GetCurrentState());
            host.Do("click StopButton");
            Assert.Equal(MediaElementState.Stopped, media.CurrentState);
            Assert.Equal(ClockState.Active, ((Storyboard)((Grid)VisualTreeHelper.GetChild(host.Page.StopButton, 0)).Resources["Stop_GoActive"]).GetCurrentState());
            host.Do("click PlayButton");
            host.Do("media ended");
            // After the clip ended, Play must start again from the beginning rather than stay at
            // the end.
            host.Do("click PlayButton");
            Assert.Equal(MediaElementState.Playing, media.CurrentState);
            Assert.Equal(TimeSpan.Zero, media.Position);
        }

        [Fact]
        public void SkipsTenSecondsForwardAndBack()
        {
            // The skip steps are worked from 55 s: forward gives 65 s (00:01:05), and two steps
            // back give 45 s. While paused, forward leaves 45 s unchanged. From 4 s, back stops at
            // zero instead of reaching -6 s.
            PluginHost host = Player.Playing();
            MediaElement media = host.Page.mediaPlayer;
            media.Position = new TimeSpan(0, 0, 55);
            host.Do("click ForwardButton");
            Assert.Equal(new TimeSpan(0, 1, 5), media.Position);
            host.Do("click BackwardButton");
            host.Do("click BackwardButton");
            Assert.Equal(new TimeSpan(0, 0, 45), media.Position);
            host.Do("click PauseButton");
            host.Do("click ForwardButton");
            Assert.Equal(new TimeSpan(0, 0, 45), media.Position);
            media.Position = TimeSpan.FromSeconds(4);
            host.Do("click BackwardButton");
            Assert.Equal(TimeSpan.Zero, media.Position);
        }

        [Fact]
        public void TimelineShowsAndSeeksTheTime()
        {
            PluginHost host = Player.Playing();
            Page page = host.Page;
            // The total comes from the 00:02:00 passed to "media opened" in Player.Playing.
            Assert.Equal("00:02:00", page.tbTotalTime.Text);
            page.mediaPlayer.Position = TimeSpan.FromSeconds(30);
            // Run gives each running timer one tick, which is what copies the 30 s position into
            // the label and the slider (30 / 120 = 0.25).
            Dispatcher.Run();
            Assert.Equal("00:00:30", page._tbCurrentTime.Text);
            Assert.Equal(0.25, page.sliderTimeline.Value);
            // A slider value of 0.75 seeks to 0.75 × 120 s = 90 s.
            host.Do("slide sliderTimeline 0.75");
            Assert.Equal(TimeSpan.FromSeconds(90), page.mediaPlayer.Position);
            host.Do("click _tbCurrentTime");
            // The first click on the time label is expected to show 00:00:30, the 30 s left of
            // 120. The second click shows the elapsed 00:01:30 again.
            Assert.Equal("00:00:30", page._tbCurrentTime.Text);
            host.Do("click _tbCurrentTime");
            Assert.Equal("00:01:30", page._tbCurrentTime.Text);
            host.Do("media ended");
            host.Do("click _tbCurrentTime");
            // Once the clip has ended, clicking the time label is expected to start playback
            // again.
            Assert.Equal(MediaElementState.Playing, page.mediaPlayer.CurrentState);
        }

        [Fact]
        public void VolumeSliderAndMute()
        {
            PluginHost host = Player.Playing();
            host.Do("slide VolumeSlider 0.8");
            Assert.Equal(0.8, host.Page.mediaPlayer.Volume);
            host.Do("click Mute_Btn");
            Assert.Equal(0, host.Page.mediaPlayer.Volume);
            host.Do("click Mute_Btn");
            // Unmuting gives 0.5, not the 0.8 the slider had before the mute.
            Assert.Equal(0.5, host.Page.mediaPlayer.Volume);
        }

        [Fact]
        public void FullScreenAndBack()
        {
            PluginHost host = Player.Playing();
            Page page = host.Page;
            // The same checks run twice, leaving full screen once with Escape and once with the
            // button.
            foreach (string leave in new[] { "escape", "click FullScreenButton" })
            {
                host.Do("click FullScreenButton");
                Assert.Equal(new[] { 1280.0, 720, 1280, 720 }, new[] { page.Width, page.Height, page.mediaPlayer.Width, page.mediaPlayer.Height });
                // GetValue gives boxed doubles, so the expected values are written as 840.0 and
                // 432.0; boxed ints would not compare equal.
                Assert.Equal(new object[] { 840.0, 432.0 }, new[] { page.mediaControls.GetValue(Canvas.LeftProperty), page.mediaControls.GetValue(Canvas.TopProperty) });
                Assert.Equal(Visibility.Collapsed, page.g_Game_info.Visibility);
                host.Do("enter UpperControlsForFullscreen");
                Assert.True(page.UpperControlsForFullscreen.Opacity > 0);
                host.Do(leave);
                Assert.Equal(new[] { 600.0, 350, 600, 292 }, new[] { page.Width, page.Height, page.mediaPlayer.Width, page.mediaPlayer.Height });
                Assert.Equal(new object[] { 440.0, 288.0 }, new[] { page.mediaControls.GetValue(Canvas.LeftProperty), page.mediaControls.GetValue(Canvas.TopProperty) });
                Assert.Equal(Visibility.Visible, page.g_info_Clip.Visibility);
                Assert.Equal(0, page.UpperControlsForFullscreen.Opacity);
            }
        }

        [Theory]
        [InlineData("g_Game_info", "g_info_Clip")]
        [InlineData("b_ShowClips", "Upper_ClipInfo")]
        public void ClipsAndInfoPanelsToggle(string clips, string info)
        {
            // Each case pairs one control that toggles the clip list with one that toggles the
            // info panel. Clicking img_2 first makes the info text that clip's description.
            PluginHost host = Player.Start("", "click img_2", "click " + info);
            Page page = host.Page;
            Assert.Equal(Visibility.Visible, page.Clips_InfoPanel.Visibility);
            Assert.Equal("A night raid on the harbour.", page.VideoInfoText.Text);
            host.Do("click " + clips);
            // Showing the clip list hides the info panel.
            Assert.Equal(new[] { Visibility.Visible, Visibility.Collapsed }, new[] { page.Clips_Panel.Visibility, page.Clips_InfoPanel.Visibility });
            host.Do("click " + clips);
            Assert.Equal(Visibility.Collapsed, page.Clips_Panel.Visibility);
            host.Do("click " + info);
            host.Do("click " + info);
            Assert.Equal(Visibility.Collapsed, page.Clips_InfoPanel.Visibility);
            host.Do("click " + info);
            host.Do("click ExitButtonClipsInfo");
            host.Do("click " + clips);
            host.Do("click ExitButtonClips");
            // Each exit button closes its own panel, leaving both collapsed.
            Assert.Equal(new[] { Visibility.Collapsed, Visibility.Collapsed }, new[] { page.Clips_Panel.Visibility, page.Clips_InfoPanel.Visibility });
        }

        [Fact]
        public void BufferingShowsItsProgress()
        {
            PluginHost host = Player.Playing();
            Page page = host.Page;
            // A progress of 0.456 is shown as 45.6 % rounded to "46%". A progress of 1 hides the
            // panel and stops the storyboard.
            host.Do("media buffering 0.456");
            Assert.Equal(Visibility.Visible, page.BufferOps.Visibility);
            Assert.Equal("46%", page.BuffringCount.Text);
            Assert.Equal(ClockState.Active, page.GoBuffringStoryboard.GetCurrentState());
            host.Do("media buffering 1");
            Assert.Equal(Visibility.Collapsed, page.BufferOps.Visibility);
            Assert.Equal(ClockState.Stopped, page.GoBuffringStoryboard.GetCurrentState());
        }

        [Theory]
        [InlineData("PopUpVideos=Yes", Visibility.Visible)]
        [InlineData("PopUpVideos=no", Visibility.Collapsed)]
        public void ClipEndShowsTheClipListWhenAsked(string initParams, Visibility clips)
        {
            PluginHost host = Player.Playing(initParams);
            host.Do("media ended");
            // Only "Yes" and "no" are exercised here.
            Assert.Equal(clips, host.Page.Clips_Panel.Visibility);
        }

        [Fact]
        public void MediaFailureShowsTheError()
        {
            PluginHost host = Player.Start("videosource=../videos/missing.wmv", "media failed", "click StopButton");
            // The error text keeps the resolved address, and the later Stop click must not clear
            // it.
            Assert.Equal("VIDEO NOT FOUND OR FAILED:http://games.example:8080/videos/missing.wmv", host.Page.VideoExceptionsText.Text);
        }

        [Fact]
        public void LicenceRefusalShowsTheWarningAndStopsPlayback()
        {
            PluginHost host = Player.Start("comcode=7", "click img_1", "media opened 00:02:00");
            // Player.Log collects the licence service's lines for the whole run and is never
            // cleared, so the check uses Contains. The path sent is the page's folder, and the
            // service's reply of 0 is what brings up the warning and stops playback.
            Assert.Contains("CheckValid path=http://games.example:8080/clips/ comcode=7 -> 0", Player.Log.ToString());
            Assert.Equal(Visibility.Visible, host.Page.Warnning_Clip.Visibility);
            Assert.Equal(MediaElementState.Stopped, host.Page.mediaPlayer.CurrentState);
        }

        [Theory]
        [InlineData("VelnolinLOGO")]
        [InlineData("velnolinLink1")]
        public void LogoAndLinkGoToTheVendorsSite(string element)
        {
            // HtmlPage.Window is static, so it is reset first so that an earlier test's navigation
            // cannot satisfy the check. Tests in this assembly run one at a time, which keeps the
            // reset in force.
            HtmlPage.Window.Navigate(null);
            Player.Start("", "click " + element);
            Assert.Equal(new Uri("http://www.player-vendor.example/"), HtmlPage.Window.NavigatedTo);
        }
    }
}
