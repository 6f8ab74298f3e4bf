// What the Silverlight build generates from Page.xaml.
namespace SyvaLio
{
    using System;
    using System.Windows;

    public partial class Page
    {
        internal System.Windows.Media.Animation.Storyboard GoBuffringStoryboard;
        internal System.Windows.Controls.Grid VideoScreen_Background;
        internal System.Windows.Controls.Grid video;
        internal System.Windows.Controls.MediaElement mediaPlayer;
        internal System.Windows.Controls.Image Frame_Image;
        internal System.Windows.Controls.TextBlock VideoExceptionsText;
        internal System.Windows.Controls.StackPanel BufferOps;
        internal System.Windows.Controls.TextBlock BuffringCount;
        internal System.Windows.Controls.StackPanel UpperControlsForFullscreen;
        internal System.Windows.Controls.Button Upper_ClipInfo;
        internal System.Windows.Controls.Button b_ShowClips;
        internal System.Windows.Controls.Button b_VideoControls;
        internal System.Windows.Controls.Button ExitButton;
        internal System.Windows.Controls.Grid Clips_Panel;
        internal System.Windows.Controls.StackPanel DemoList;
        internal System.Windows.Controls.Button ExitButtonClips;
        internal System.Windows.Controls.Grid Clips_InfoPanel;
        internal System.Windows.Controls.TextBlock VideoInfoText;
        internal System.Windows.Controls.Button ExitButtonClipsInfo;
        internal System.Windows.Controls.TextBlock Warnning_Clip;
        internal System.Windows.Controls.Button g_Game_info;
        internal System.Windows.Controls.Button g_info_Clip;
        internal System.Windows.Controls.Button g_Adjust_Control;
        internal System.Windows.Controls.Image VelnolinLOGO;
        internal System.Windows.Controls.TextBlock velnolinLink1;
        internal System.Windows.Controls.StackPanel mediaControls;
        internal System.Windows.Controls.Button PlayButton;
        internal System.Windows.Controls.Button PauseButton;
        internal System.Windows.Controls.Button StopButton;
        internal System.Windows.Controls.Button BackwardButton;
        internal System.Windows.Controls.Button ForwardButton;
        internal System.Windows.Controls.Button FullScreenButton;
        internal System.Windows.Controls.Slider sliderTimeline;
        internal System.Windows.Controls.TextBlock _tbCurrentTime;
        internal System.Windows.Controls.TextBlock tbTotalTime;
        internal System.Windows.Controls.StackPanel VolumeBar;
        internal System.Windows.Controls.Button Mute_Btn;
        internal System.Windows.Controls.Slider VolumeSlider;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/SyvaLio;component/Page.xaml", UriKind.Relative));
        }
    }
}
