// What the Silverlight build generates from ClipsControl.xaml.
namespace SyvaLio
{
    using System;
    using System.Windows;

    public partial class ClipsControl
    {
        internal System.Windows.Media.Animation.Storyboard ShowToolTipsHeader;
        internal System.Windows.Media.Animation.Storyboard HideToolTipsHeader;
        internal System.Windows.Media.ImageBrush centerImgBrush;
        internal System.Windows.Shapes.Rectangle MovieFade;
        internal System.Windows.Shapes.Rectangle smallRec;
        internal System.Windows.Shapes.Rectangle playRec;
        internal System.Windows.Controls.TextBlock textBlock;
        private bool _contentLoaded;

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Application.LoadComponent(this, new Uri("/SyvaLio;component/ClipsControl.xaml", UriKind.Relative));
        }
    }
}
