/*
 * Runs a video player page in the browser. Startup parameters can name a video to play at once. A
 * clip list downloaded as XML fills a thumbnail panel, and clicking a thumbnail plays that clip in
 * the single MediaElement. A remote SOAP check receives the page's folder address and a code; a
 * "0" answer shows a warning and stops playback, both when the answer arrives and when media opens
 * afterwards. When AutoPlay is on, a dispatcher timer copies the play position into a 0 to 1
 * timeline slider and the time text, and user moves of the slider seek. The handlers share the
 * clip list, the selected clip's control name, an end-of-media flag and storyboards fetched from
 * the button templates, and they report failures as coded text in one text block.
 */
namespace SyvaLio
{
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Input;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using SyvaLio.ServiceReference1;
    using System.IO;
    using System.Xml;
    using System.Windows.Threading;
    using System.ServiceModel;
    using System.Windows.Media.Imaging;
    using System.Windows.Browser;
    using Microsoft.Windows.Controls;

    public partial class Page : UserControl
    {

        public Page()
        {
            InitializeComponent();
        }

        delegate void AppendTextDelegate(string text);
        #region Variables

        // private fields
        double _defaultPlayerWidth = 600;
        /// <summary>
        /// Sizes the player returns to when it leaves full screen. The page itself goes back to 600
        /// by 350, so these leave room below the video for the controls.
        /// </summary>
        double _defaultPlayerHeight = 292;
        /// <summary>
        /// Holds the opened media's length. It stays zero until MediaOpened fires, which is why the
        /// timer skips its slider update while TotalSeconds is not above zero.
        /// </summary>
        private TimeSpan _duration; // contains totaldutation of the duration of the media
        private bool _timeRemaining = false; // indicates whether to show time as elapsed or remaining           
        /// <summary>
        /// Set when playback ends or Stop is pressed. The Play button and the time text read it to
        /// restart playback, and MediaOpened clears it.
        /// </summary>
        private bool mediaEnd = false;
        private bool _timerSetsSlider = false; // set while the timer moves the slider to the position
        /// <summary>
        /// Reused as the clip currently being filled while the XML is parsed; each Clip element
        /// gets a new instance before it is added to S_Videos.
        /// </summary>
        private StructureVideo myVideo = null;
        private MediaElement media = null;
        private System.Windows.Controls.Image Imagemedia = null;
        private Storyboard Play_sb;
        private Storyboard Pause_sb;
        private Storyboard Stop_sb;
        delegate TimeSpan TimeLine(TimeSpan position);
        private DispatcherTimer _Timer = new DispatcherTimer();
        private DispatcherTimer _playTimer = new DispatcherTimer();
        TreeView tv = new TreeView();
        /// <summary>
        /// Filled only from the videosource startup parameter. When it is non-empty, Page_Loded
        /// plays it directly instead of showing the clip panel first.
        /// </summary>
        private string _iniParamVideoname = "";
        private string _iniParamVideoInfo = "";
        /// <summary>
        /// Only "y" or "yes", in any case, reopens the clip panel when a video ends; the default
        /// "no" leaves it closed.
        /// </summary>
        private string _PopUpVideos = "no";
        /// <summary>
        /// Sent unchanged to the validity service together with the page's folder address.
        /// </summary>
        private string _Comcode = "3";

        /// <summary>
        /// Relative address of the clip list XML. When it is empty, MapClips.xml is downloaded
        /// instead.
        /// </summary>
        private string _videolist = "";
        /// <summary>
        /// A one- or two-letter code for the video stretch mode: "F" gives Fill, "U" gives Uniform,
        /// "UF" gives UniformToFill, and anything else gives None.
        /// </summary>
        private string _Stretch = "N";
        private double size = 0.0;
        /// <summary>
        /// Name of the last clicked thumbnail control, such as "img_3". The clip info buttons match
        /// it against each clip's number to find the text to show. It stays null while only a
        /// startup video has played.
        /// </summary>
        private string VideoNo;
        /// <summary>
        /// Holds the service's answer as a string. It is empty until the asynchronous reply
        /// arrives, so checks made before then do not stop playback.
        /// </summary>
        private string Valid = "";
        /// <summary>
        /// Clips in the order their Clip elements appear in the XML. Thumbnails, clicks and info
        /// lookups all walk this list.
        /// </summary>
        List<StructureVideo> S_Videos = new List<StructureVideo>();
        #endregion
        
        #region Initialize
        /// <summary>
        /// Reads the host page's startup parameters. Each key is copied only if present, so a
        /// missing key keeps the field default shown above. The key spellings differ in case
        /// ("videosource" but "PopUpVideos" and "Stretch") and must be given exactly as checked.
        /// </summary>
        public Page(IDictionary<string, string> initParams)
        {
            InitializeComponent();
             
            if (initParams.Count > 0)
            {
                if (initParams.ContainsKey("videosource"))                
                    _iniParamVideoname = initParams["videosource"];
                if (initParams.ContainsKey("videoinfo"))
                    _iniParamVideoInfo = initParams["videoinfo"];
                if (initParams.ContainsKey("comcode"))
                    _Comcode = initParams["comcode"];
                if (initParams.ContainsKey("videolist"))                
                    _videolist = initParams["videolist"];
                if (initParams.ContainsKey("PopUpVideos"))                
                    _PopUpVideos = initParams["PopUpVideos"];  
                if (initParams.ContainsKey("Stretch"))                
                    _Stretch = initParams["Stretch"];              
            }
        }

        /// <summary>
        /// Runs once the page is loaded. It wires the player, resize and slider events, starts the
        /// clip list download, plays a startup video if one was given, and then asks the validity
        /// service. The download and the service call are both asynchronous, so the startup video
        /// can begin before the thumbnails or the validity answer exist.
        /// </summary>
        private void Page_Loded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Add event handler for MediaFailed
                mediaPlayer.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(mediaPlayer_MediaFailed);
                // Get resized event
                Application.Current.Host.Content.Resized += new EventHandler(Content_Resized);

                // Register slider events with handler method
                sliderTimeline.ValueChanged += new RoutedPropertyChangedEventHandler<double>(sliderTimeline_ValueChanged);
                // The slider's range is a fraction of the clip from 0 to 1, so a step of 0.01
                // moves 1% of its length, for example 3 seconds of a 300 second clip.
                sliderTimeline.LargeChange = 0.01;
                sliderTimeline.SmallChange = 0.01;                             
                Uri url = null;
                if (_videolist == null || _videolist == string.Empty)
                {
                    url = new Uri("MapClips.xml", UriKind.Relative);
                }
                else
                {
                    url = new Uri(_videolist, UriKind.Relative);
                }

                // The completion handler runs later on the UI thread. It parses the list and
                // builds the thumbnails, so the clip panel shown below can be empty at first.
                WebClient client = new WebClient();
                client.DownloadStringCompleted += new DownloadStringCompletedEventHandler(client_DownloadStringCompleted);
                client.DownloadStringAsync(url);  
                // Provided, try to play the file              

                if ((_iniParamVideoname == string.Empty) || (_iniParamVideoname == null))
                {
                    // There is no video from args go to next steps.
                    Clips_Panel.Visibility = Visibility.Visible;
                }
                else
                {                    
                    try
                    {                      
                        // Stops whatever the player had before the new source is assigned.
                        mediaPlayer.Stop();
                        // A leading ".." becomes the page's address, so new Uri below can
                        // accept the path without a base.
                        _iniParamVideoname = WithDomainName(_iniParamVideoname);
                        mediaPlayer.Source = new Uri(_iniParamVideoname); 

                        // The startup info text fills the info panel directly, because no clip
                        // control name exists for the info buttons to look up.
                        if (_iniParamVideoInfo != string.Empty && _iniParamVideoInfo != null)  
                           VideoInfoText.Text = _iniParamVideoInfo;                         
                        else
                           VideoInfoText.Text = "No Info Available.";

                        if (_Stretch == "F")                        
                            mediaPlayer.Stretch = Stretch.Fill;
                        else if (_Stretch == "U")                        
                            mediaPlayer.Stretch = Stretch.Uniform;
                        else if (_Stretch == "UF")                        
                            mediaPlayer.Stretch = Stretch.UniformToFill;
                        else
                            mediaPlayer.Stretch = Stretch.None;

                        // The exceptions below only cover building and assigning the source. A
                        // stream that fails to load later is reported through
                        // mediaPlayer_MediaFailed instead.
                        mediaPlayer.Play();
                    }
                    catch (System.IO.FileLoadException)
                    {
                        VideoExceptionsText.Text = "E1:CANNOT LOAD VIDEO";
                        // Could not load the file, maybe the path was wrong
                    }
                    catch (System.IO.FileNotFoundException)
                    {
                        VideoExceptionsText.Text = "E2:VIDEO NOT FOUND:"+_iniParamVideoname;
                        // The delivered file was not a real file
                    }
                    catch (System.UriFormatException)
                    {
                        VideoExceptionsText.Text = "E3:VIDEO URL NOT FOUND:"+_iniParamVideoname;
                        // The filename contained characters from the reserved set, ie matching ://
                    }
                    catch (System.UnauthorizedAccessException)
                    {
                        VideoExceptionsText.Text = "E4:Video Unauthorized Access Found";
                        // Did not have the required user rights
                    }
                }

               

                // Called whether or not a startup video was given, so the validity check runs on
                // every load.
                CheckValidPlayer();

               

            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E5:"+ex.Message;
            }



        }

        /// <summary>
        /// Builds the binding and the endpoint in code and calls the service asynchronously. The
        /// answer is delivered to asmx_CheckValidCompleted, which stores it in Valid and applies it
        /// straight away.
        /// </summary>
        private void CheckValidPlayer()
        {
            BasicHttpBinding bind = new BasicHttpBinding();
            EndpointAddress endpoint = new EndpointAddress("http://www.player-services.example/websrv/CheckValidPlayer.asmx");
            CheckValidPlayerSoapClient client = new CheckValidPlayerSoapClient(bind, endpoint);
            client.CheckValidCompleted += new EventHandler<SyvaLio.ServiceReference1.CheckValidCompletedEventArgs>(asmx_CheckValidCompleted);
            String path = GetAppPath();

            client.CheckValidAsync(path, _Comcode);
            
           
        }

        private void asmx_CheckValidCompleted(object sender, CheckValidCompletedEventArgs e)
        {
            // Stores the answer as text, so later comparisons are against the string "0".
            Valid = e.Result.ToString();
            CheckValidResult();
        }

        private string GetAppPath()
        {
            string path = System.Windows.Browser.HtmlPage.Document.DocumentUri.AbsolutePath;
            path = path.Substring(0, path.LastIndexOf("/") + 1);
            return GetDomainName() + path;
        }

        private string GetDomainName()
        {
            return "http://" + System.Windows.Browser.HtmlPage.Document.DocumentUri.Host + ":" + System.Windows.Browser.HtmlPage.Document.DocumentUri.Port;
        }

        // A leading ".." in a path stands for the page's http://host:port.
        private string WithDomainName(string path)
        {
            return path.StartsWith("..") ? GetDomainName() + path.Substring(2) : path;
        }


        private void Page_Updated(object sender, EventArgs e)
        {

        }
        #endregion

      

        /// <summary>
        /// Shows the startup parameter's video name, whichever source actually failed.
        /// </summary>
        private void mediaPlayer_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            VideoExceptionsText.Text = "VIDEO NOT FOUND OR FAILED:" + _iniParamVideoname;
        }
        /// <summary>
        /// Adds one thumbnail control per clip, in list order, to DemoList. Each control is named
        /// "img_" plus the clip number; this name is the only link the click and info handlers have
        /// back to the clip. If one clip throws, the catch ends the loop, and the thumbnails
        /// already added stay.
        /// </summary>
        private void LoadImagesToStack()
        {
            try
            {
                if (S_Videos != null)
                {
                    if (S_Videos.Count > 0)
                    {
                        ClipsControl imagemedia;

                        foreach (StructureVideo clip in this.S_Videos)
                        {
                            imagemedia = new ClipsControl();

                            // m_ClipJPG starts empty, so a Clip element without a thumbnail
                            // attribute gets the placeholder image.
                            if (clip.m_ClipJPG.Trim() == string.Empty || clip.m_ClipJPG.Trim() == null)
                            {                                
                                imagemedia.centerImgBrush.ImageSource = new BitmapImage(new Uri("VideoThumnailnotavailable.png", UriKind.RelativeOrAbsolute));
                            }
                            else
                            {                                
                                // Thumbnail paths go through the same ".." expansion as video
                                // paths, so both can be written relative to the site root.
                                imagemedia.centerImgBrush.ImageSource = new BitmapImage(new Uri(WithDomainName(clip.m_ClipJPG), UriKind.RelativeOrAbsolute));
                            }
                          
                            imagemedia.MouseLeftButtonDown += new MouseButtonEventHandler(Imagemedia_MouseLeftButtonDown);
                            imagemedia.MouseEnter += new MouseEventHandler(Imagemedia_MouseEnter);
                            imagemedia.MouseLeave += new MouseEventHandler(Imagemedia_MouseLeave);
                            imagemedia.Cursor = Cursors.Hand;
                            imagemedia.Name = "img_" +  clip.m_ClipNo;
                            imagemedia.textBlock.Text = clip.m_ClipName;
                            DemoList.Children.Add(imagemedia);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E6:Images Error:" + ex.Message;
            }    
        }

        /// <summary>
        /// Restores the dimmed overlays and hides the tooltip header. The height set on mouse enter
        /// is not reset here.
        /// </summary>
        private void Imagemedia_MouseLeave(object sender, MouseEventArgs e)
        {
            ClipsControl im = (ClipsControl)sender;
            im.MovieFade.Opacity = 0.3;
            im.smallRec.Opacity = 0.5;
            im.playRec.Opacity = 1;
            im.HideToolTipsHeader.Begin();

        }

        /// <summary>
        /// Clears the overlays so the thumbnail shows at full strength, grows the control to 120
        /// high and plays the header animation.
        /// </summary>
        private void Imagemedia_MouseEnter(object sender, MouseEventArgs e)
        {
            ClipsControl im = (ClipsControl)sender;
            im.MovieFade.Opacity = 0;
            im.smallRec.Opacity = 0;
            im.playRec.Opacity = 0;
            im.Height = 120;
            
            im.ShowToolTipsHeader.Begin();
            

        }
        /// <summary>
        /// Plays the clicked clip. The clip panel is hidden and the video shown, and any running
        /// Pause or Stop animation is ended so the buttons no longer look paused or stopped. The
        /// control name is kept in VideoNo for the info panel. Then every clip whose "img_" name
        /// matches has its location expanded and loaded into the player.
        /// </summary>
        private void Imagemedia_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try{
                Clips_Panel.Visibility = System.Windows.Visibility.Collapsed;
                video.Visibility = System.Windows.Visibility.Visible;

                if (Pause_sb != null)
                {
                    // GetCurrentState returns a ClockState, and comparing its lowercase name
                    // catches both a running animation ("active") and one holding its last frame
                    // ("filling").
                    if (Pause_sb.GetCurrentState().ToString().ToLower() == "active" || Pause_sb.GetCurrentState().ToString().ToLower() == "filling")
                    {
                        Pause_sb.Stop();
                    }
                }
                if (Stop_sb != null)
                {
                    if (Stop_sb.GetCurrentState().ToString().ToLower() == "active" || Stop_sb.GetCurrentState().ToString().ToLower() == "filling")
                    {
                        Stop_sb.Stop();
                    }
                }

                ClipsControl im = (ClipsControl)sender;
                 VideoNo = im.Name;
                if (S_Videos != null)
                {
                    if (S_Videos.Count > 0)
                    {

                        foreach (StructureVideo clip in this.S_Videos)
                        {                                                       
                                if (im.Name == "img_" + clip.m_ClipNo)
                                {
                                    mediaPlayer.Source = new Uri(WithDomainName(clip.m_ClipLocation));
                                    mediaPlayer.Play();                                     
                                }                           
                        }
                    }
                }
            }
            catch (System.Exception)
            {
                VideoExceptionsText.Text = "E7:VIDEO NOT FOUND OR FAILED";    
            }
           
        }

        /// <summary>
        /// Parses the downloaded clip list into S_Videos and a tree of areas and clips, then builds
        /// the thumbnails. On a download error nothing is parsed, but LoadImagesToStack still runs
        /// and adds nothing because the list is empty.
        /// </summary>
        private void client_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {

                bool addMe = false;
                if (e.Error == null)
                {
                    TreeViewItem tvArea = null;
                    // A fresh tree for each download; clip nodes are added under the most recently
                    // read Area element.
                    tv = new TreeView();

                    TreeViewItem tvClips = new TreeViewItem();
                    tvClips.Header = "Clips";
                    tv.Items.Add(tvClips);

                    XmlReader reader = XmlReader.Create(new StringReader(e.Result));
                    string name = string.Empty; //First Element
                    string secArea = string.Empty;
                    string info = string.Empty;
                    // Counts clips that have at least one attribute, starting at 1. That count
                    // becomes the clip number used in the "img_" control names.
                    int i = 0;
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (reader.Name == "Area")
                            {
                                // An Area's first attribute, whatever its name, becomes the area
                                // header.
                                if (reader.MoveToFirstAttribute())
                                {
                                    secArea = reader.Value;
                                    tvArea = new TreeViewItem();
                                    tvArea.Header = secArea;
                                    tvClips.Items.Add(tvArea);

                                }

                            }
                            else if (reader.Name == "Clip")
                            {
                                addMe = true;
                                myVideo = new StructureVideo();
                                // Attributes are taken by position, not by name: the first is the
                                // clip name, the second its video location and the third its
                                // thumbnail. Reordering the attributes in the XML therefore mixes
                                // these fields up. For example, <Clip n="Intro" v="../v/intro.wmv"
                                // t="../v/intro.jpg"> gives clip 1, named Intro, with that video
                                // and thumbnail.
                                if (reader.MoveToFirstAttribute())
                                {
                                    i = i + 1;
                                    myVideo.m_ClipNo = i;
                                        myVideo.m_ClipName = reader.Value;
                                        name = reader.Value;
                                }
                                if (reader.MoveToNextAttribute())
                                {
                                    myVideo.m_ClipLocation = reader.Value;
                                }
                                if (reader.MoveToNextAttribute())
                                {
                                    myVideo.m_ClipJPG = reader.Value;

                                }

                                // Moves the reader onto the element's content; a self-closing Clip
                                // has none, so the reader stays on it. The info text is only taken
                                // when the very first child node is text; otherwise the clip gets
                                // the default info string.
                                reader.MoveToElement();
                                if (!reader.IsEmptyElement)
                                    reader.Read();
                                if (reader.NodeType == XmlNodeType.Text)
                                {
                                    info = reader.Value;

                                    // Replaces markup characters in the shown info text; for
                                    // example "Q&A <part 1>" becomes "QandA (part 1)". The tree
                                    // node keeps the unaltered text in its Tag.
                                    myVideo.m_ClipInfo = reader.Value.Replace("&", "and").Replace("<", "(").Replace(">",")") ;

                                    TreeViewItem tvClip = new TreeViewItem();
                                    tvClip.Header = name;
                                    tvClip.Tag = info;

                                    // A clip before any Area element still joins S_Videos but gets
                                    // no tree node.
                                    if (null != tvArea)
                                        tvArea.Items.Add(tvClip);
                                }
                                else
                                    myVideo.m_ClipInfo = "No Info Available.";

                                if (addMe == true)
                                {
                                    S_Videos.Add(myVideo);                                  
                                }
                                addMe = false;

                            }


                        }
                    }

                }

                LoadImagesToStack();
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E8:" +ex.Message;
            }
        }

        /// <summary>
        /// Plays the source of a clicked MediaElement in the main player after hiding the clip
        /// panel and ending the Pause and Stop animations, in the same way as a thumbnail click.
        /// </summary>
        private void media_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                MediaElement im = (MediaElement)sender;
                Clips_Panel.Visibility = System.Windows.Visibility.Collapsed;
                video.Visibility = System.Windows.Visibility.Visible;

                if (Pause_sb != null)
                {
                    if (Pause_sb.GetCurrentState().ToString().ToLower() == "active" || Pause_sb.GetCurrentState().ToString().ToLower() == "filling")
                    {
                        Pause_sb.Stop();
                    }
                }
                if (Stop_sb != null)
                {
                    if (Stop_sb.GetCurrentState().ToString().ToLower() == "active" || Stop_sb.GetCurrentState().ToString().ToLower() == "filling")
                    {
                        Stop_sb.Stop();
                    }
                }

                mediaPlayer.Source = im.Source;
                mediaPlayer.Play();
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E9:"+ex.Message;    
            }        
        }

        /// <summary>
        /// Applies the layout for the current mode whenever the host content is resized. In full
        /// screen, the page, the player and the background fill the screen, side panels are hidden
        /// and the controls are placed relative to the bottom right. Inline, the fixed 600 by 350
        /// page and the default player size return.
        /// </summary>
        private void Content_Resized(object sender, EventArgs e)
        {
            try
            {
                // Check if app is running in full-screen mode
                if (System.Windows.Application.Current.Host.Content.IsFullScreen == true)
                {
                    double fullWidth = System.Windows.Application.Current.Host.Content.ActualWidth;
                    double fullHeight = System.Windows.Application.Current.Host.Content.ActualHeight;

                    // Example: on a 1920 by 1080 screen, the page and the player both become 1920
                    // by 1080.
                    this.Width = fullWidth;
                    this.Height = fullHeight;

                    // Get the page's dimensions
                    mediaPlayer.Width = fullWidth;
                    mediaPlayer.Height = fullHeight;
                    VideoScreen_Background.Width = fullWidth;
                    VideoScreen_Background.Height = fullHeight;
                    VideoScreen_Background.Margin = new Thickness(0, 0, 0, 0);
                    Frame_Image.Visibility = System.Windows.Visibility.Collapsed;
                    mediaPlayer.Margin = new Thickness(0, 0, 0, 0);
                    g_Game_info.Visibility = System.Windows.Visibility.Collapsed;
                    g_info_Clip.Visibility = System.Windows.Visibility.Collapsed;
                    RepositionCenterPlay();

                }
                else
                {
                    this.Width = 600;
                    this.Height = 350;

                    // Set the video back to its inline size.
                    mediaPlayer.Width = _defaultPlayerWidth;
                    mediaPlayer.Height = _defaultPlayerHeight;
                    mediaPlayer.Margin = new Thickness(0, 0, 0, 0);
                    VideoScreen_Background.Margin = new Thickness(0, 0, 0, 0);
                    Frame_Image.Visibility = System.Windows.Visibility.Visible;
                    g_Game_info.Visibility = System.Windows.Visibility.Visible;
                    g_info_Clip.Visibility = System.Windows.Visibility.Visible;
                    RepositionNormalPlay();
                    if (UpperControlsForFullscreen.Visibility == Visibility.Visible)
                    {
                        // Leaves the upper full-screen strip transparent inline; its mouse enter
                        // handler raises the opacity only in full screen.
                        UpperControlsForFullscreen.Opacity = 0;                        
                    }

                }
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E10:" + ex.Message;
            }
        }

        /// <summary>
        /// Switches full screen on or off and lays the page out for the new mode with the same
        /// steps as Content_Resized. The host can also raise Resized for the switch, and that
        /// handler then applies the same layout again.
        /// </summary>
        private void mediaControls_FullScreenClicked(object sender, EventArgs e)
        {
            try
            {
                // What to do when full-screen is clicked in the controls
                if (System.Windows.Application.Current.Host.Content.IsFullScreen == true)
                {
                    System.Windows.Application.Current.Host.Content.IsFullScreen = false;
                    this.Width = 600;
                    this.Height = 350;

                    // Set the video back to its inline size.
                    mediaPlayer.Width = _defaultPlayerWidth;
                    mediaPlayer.Height = _defaultPlayerHeight;
                    mediaPlayer.Margin = new Thickness(0, 0, 0, 0);
                    VideoScreen_Background.Margin = new Thickness(0, 0, 0, 0);
                    Frame_Image.Visibility = System.Windows.Visibility.Visible;
                    g_Game_info.Visibility = System.Windows.Visibility.Visible;
                    g_info_Clip.Visibility = System.Windows.Visibility.Visible;
                    RepositionNormalPlay();
                    if (UpperControlsForFullscreen.Visibility == Visibility.Visible)
                    {
                        UpperControlsForFullscreen.Opacity = 0;                        
                    }
                }
                else
                {
                    System.Windows.Application.Current.Host.Content.IsFullScreen = true;

                    // The sizes are read right after switching into full screen and are used as
                    // the screen size.
                    double fullWidth = System.Windows.Application.Current.Host.Content.ActualWidth;
                    double fullHeight = System.Windows.Application.Current.Host.Content.ActualHeight;

                    this.Width = fullWidth;
                    this.Height = fullHeight;

                    // Get the page's dimensions
                    mediaPlayer.Width = fullWidth;
                    mediaPlayer.Height = fullHeight;
                    VideoScreen_Background.Width = fullWidth;
                    VideoScreen_Background.Height = fullHeight;
                    VideoScreen_Background.Margin = new Thickness(0, 0, 0, 0);
                    Frame_Image.Visibility = System.Windows.Visibility.Collapsed;
                    g_Game_info.Visibility = System.Windows.Visibility.Collapsed;
                    g_info_Clip.Visibility = System.Windows.Visibility.Collapsed;
                    mediaPlayer.Margin = new Thickness(0, 0, 0, 0);
                    RepositionCenterPlay();

                }
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E11:"+ ex.Message;
            }
        }

        /// <summary>
        /// Puts the control bar 440 left of the right edge and 288 above the bottom edge. Example:
        /// on 1920 by 1080 it sits at Left 1480, Top 792. The inline layout uses 440 and 288
        /// measured from the top left instead.
        /// </summary>
        private void RepositionCenterPlay()
        {
            double resPosx = System.Windows.Application.Current.Host.Content.ActualWidth - 440;
            double resPosy = System.Windows.Application.Current.Host.Content.ActualHeight-288;
            mediaControls.SetValue(Canvas.LeftProperty, resPosx);
            mediaControls.SetValue(Canvas.TopProperty, resPosy);
        }
        private void RepositionNormalPlay()
        {
            try
            {
                double resPosx = 440;
                double resPosy = 288;
                mediaControls.SetValue(Canvas.LeftProperty, resPosx);
                mediaControls.SetValue(Canvas.TopProperty, resPosy);
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E12:" + ex.Message;
            }
        }
        #region Player functionality
        #region MediaPlayer_MediaOpened
        /// <summary>
        /// Runs when a source has opened. It records the duration and total time text, clears the
        /// end flag, starts the Play button's green animation if its template has one, starts the
        /// position timer when AutoPlay is on, and sets the slider to the current fraction. The
        /// inner try blocks let a failure in one step leave the later steps running.
        /// </summary>
        private void mediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                // When the media is opened get the total time (duration)
                try
                {
                    VideoExceptionsText.Text = "";                      
                    _duration = mediaPlayer.NaturalDuration.TimeSpan;
                    // Formats only the hours, minutes and seconds parts; for example a 754.6
                    // second clip shows 00:12:34.
                    tbTotalTime.Text = string.Format("{0:00}:{1:00}:{2:00}", _duration.Hours, _duration.Minutes, _duration.Seconds);
                    mediaEnd = false;

                }
                catch (Exception ex)
                {
                    VideoExceptionsText.Text = "E13A:"+ex.Message;
                }
                try
                {
                    // Play_sb is set here only if the Play button's template root is a Grid
                    // holding a "Play_GoGreen" resource; otherwise it keeps its earlier value,
                    // which may be null.
                    if (VisualTreeHelper.GetChildrenCount(PlayButton) > 0)
                    {
                        Grid g_temp = VisualTreeHelper.GetChild(PlayButton, 0) as Grid;
                        if (g_temp != null)
                        {
                            if (g_temp.Resources.Contains("Play_GoGreen"))
                            {
                                Play_sb = g_temp.Resources["Play_GoGreen"] as Storyboard;
                                Play_sb.Begin();
                            }
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    VideoExceptionsText.Text = "E13B:"+ex.Message;
                }

                if (mediaPlayer.AutoPlay == true)
                {
                    // A Tick handler is attached each time media opens, and the timer's Interval
                    // is never set in this code.
                    _playTimer.Tick += new EventHandler(_playTimer_Tick);
                    _playTimer.Start();
                }
                
                // Start playback
                start();

                 // Repeats the validity result here because the answer may arrive before the media
                 // opens. CheckValidResult only stops media that is already playing, opening or
                 // buffering, so media opened later is stopped by this check.
                 if (Valid == "0")
                 {
                     if (mediaPlayer != null)
                     {
                         if (mediaPlayer.CurrentState == System.Windows.Media.MediaElementState.Playing ||
                             mediaPlayer.CurrentState == System.Windows.Media.MediaElementState.Opening ||
                             mediaPlayer.CurrentState == System.Windows.Media.MediaElementState.Buffering)
                         {
                             mediaPlayer.Stop();
                         }
                     }
                 }
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E13:" + ex.Message;
            }
        }
        #endregion

        private void mediaControls_Loaded(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// Depth-first search of the visual tree, returning the first descendant of type childItem
        /// in visiting order. Each child is tested before its own children are searched, and null
        /// is returned when nothing matches. Example: for a Border holding a Grid holding a
        /// TextBlock, asking for a TextBlock searches the Grid before returning the TextBlock.
        /// </summary>
        public childItem FindVisualChild<childItem>(DependencyObject obj)
            where childItem : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                    return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }

        #region MediaPlayer_MediaEnded
        /// <summary>
        /// Marks the end of playback so Play can restart from the start. It also reopens the clip
        /// panel when the PopUpVideos parameter allows it.
        /// </summary>
        private void mediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
            Play_sb.Stop();
            mediaEnd = true;
            if (_PopUpVideos.ToLower() == "y" || _PopUpVideos.ToLower() == "yes")
            {
                Clips_Panel.Visibility = Visibility.Visible;
            }
            
        }

        #endregion

        #region Start
        private void start()
        {
            // Start updating progressbar and time indicator of MediaElement
            try
            {
                // Shows the position as a fraction of the clip, for example 0 when playback begins
                // at the start.
                sliderTimeline.Value = mediaPlayer.Position.TotalSeconds / _duration.TotalSeconds;
            }
            catch (Exception ex)
            {
                VideoExceptionsText.Text = "E23:"+ex.Message;
            }
        }
        #endregion

        #region _playTimer_Tick
        /// <summary>
        /// Copies the position into the time text and the slider. The flag is set around the slider
        /// write so sliderTimeline_ValueChanged treats the move as the timer's own and does not
        /// seek. Example: 30 seconds into a 120 second clip sets the slider to 0.25.
        /// </summary>
        private void _playTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                SetCurrentTime();
                if (this._duration.TotalSeconds > 0)
                {
                    _timerSetsSlider = true;
                    sliderTimeline.Value = mediaPlayer.Position.TotalSeconds / _duration.TotalSeconds;
                    _timerSetsSlider = false;
                }

            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E24:" + ex.Message;
            }

        }
        #endregion


        #region Set CurrentTime and remaining Time
        /// <summary>
        /// Writes either elapsed or remaining time. Example: on a 3:00 clip at 1:10, elapsed shows
        /// 00:01:10 and remaining shows 00:01:50.
        /// </summary>
        void SetCurrentTime()
        {
            if (_timeRemaining == false)
            {
                _tbCurrentTime.Text = string.Format("{0:00}:{1:00}:{2:00}", mediaPlayer.Position.Hours, mediaPlayer.Position.Minutes, mediaPlayer.Position.Seconds);
            }
            else
            {
                TimeSpan time = _duration.Subtract(mediaPlayer.Position);
                _tbCurrentTime.Text = string.Format("{0:00}:{1:00}:{2:00}",
                    time.Hours, time.Minutes, time.Seconds);
            }
        }
        #endregion

        #region tbCurrentTime_MouseLeftButtonUp
        /// <summary>
        /// Defines whether to show time as elapsed or remaining
        /// </summary>
        private void tbCurrentTime_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A click on the time text also restarts playback after the media has ended.
            if ((mediaEnd == true))
            {
                mediaPlayer.Play();
            }

            // The text is refreshed in the current mode before the flag flips, so the new mode
            // first appears on the next timer tick.
            SetCurrentTime();

            if (_timeRemaining)
                _timeRemaining = false;
            else
                _timeRemaining = true;
        }


        #endregion
        private void VolumeBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        void sliderTimeline_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // update media position 
            if (!_timerSetsSlider && e.NewValue != mediaPlayer.Position.TotalSeconds / _duration.TotalSeconds)
            {
                // The slider runs from 0 to 1 as a fraction of the clip, so a value of 0.25 on a
                // 200 second clip seeks to 50 seconds. The timer's own updates cause no seek: the
                // playing media has moved on since the timer read its position.
                mediaPlayer.Position = TimeSpan.FromSeconds(_duration.TotalSeconds * e.NewValue);
            }
        }
        #region MediaPlayer_CurrentStateChanged
        private void mediaPlayer_CurrentStateChanged(object sender, RoutedEventArgs e)
        {
            // Starts the looping buffering animation only while it is stopped, so repeated
            // Buffering notifications do not restart it. Any other state hides the indicator.
            if ((mediaPlayer.CurrentState == MediaElementState.Buffering))
            {
              
                if ((GoBuffringStoryboard.GetCurrentState() == ClockState.Stopped))
                {
                    BufferOps.Visibility = Visibility.Visible;
                    GoBuffringStoryboard.RepeatBehavior = RepeatBehavior.Forever;
                    GoBuffringStoryboard.Begin();
                }
            }
            else
            {
                GoBuffringStoryboard.Stop();
                BufferOps.Visibility = Visibility.Collapsed;
            }
        }

        private void mediaPlayer_BuffringProceeChanged(object sender, RoutedEventArgs e)
        {
            if ((mediaPlayer.CurrentState == MediaElementState.Buffering))
            {
                if ((GoBuffringStoryboard.GetCurrentState() == ClockState.Stopped))
                {
                    BufferOps.Visibility = Visibility.Visible;
                    GoBuffringStoryboard.RepeatBehavior = RepeatBehavior.Forever;
                    GoBuffringStoryboard.Begin();
                }
            }
            BuffringCount.Text = "";
            BuffringCount.FontSize = 12;
            BuffringCount.FontFamily = new FontFamily("Arial");
            // Turns the 0 to 1 progress into a whole percentage. Convert.ToInt32 rounds halves to
            // even, so 0.374 shows "37%" and 0.125 shows "12%".
            BuffringCount.Text = Convert.ToInt32(mediaPlayer.BufferingProgress * 100).ToString() + "%";

        }
        #endregion
        #endregion
        private void g_Adjust_Control_Click(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E15:" + ex.Message;
            }
        }
        /// <summary>
        /// Toggles the clip panel. When the panel opens, the info panel is closed so the two panels
        /// do not cover each other.
        /// </summary>
        private void g_Game_info_click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Clips_Panel.Visibility == Visibility.Visible)
                {
                    Clips_Panel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Clips_Panel.Visibility = Visibility.Visible;
                    if (Clips_InfoPanel.Visibility == Visibility.Visible)
                    {
                      Clips_InfoPanel.Visibility = Visibility.Collapsed;
                    }
                }

            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E16:" + ex.Message; 
            }
        }

        /// <summary>
        /// Toggles the info panel. When it opens, the text of the clip whose number matches VideoNo
        /// is shown. Without a clicked clip, the text stays as it was, for example the startup
        /// videoinfo text. The clip panel is closed while the info panel is open.
        /// </summary>
        private void g_info_Clip_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Clips_InfoPanel.Visibility == Visibility.Visible)
                {
                    Clips_InfoPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Clips_InfoPanel.Visibility = Visibility.Visible;

                    if (VideoNo != null)
                    {
                        if (S_Videos != null)
                        {
                            if (S_Videos.Count > 0)
                            {

                                foreach (StructureVideo clip in this.S_Videos)
                                {
                                    if (VideoNo == "img_" + clip.m_ClipNo.ToString())
                                    {
                                        VideoInfoText.Text = clip.m_ClipInfo;
                                    }
                                }
                            }
                        }
                    }
                    if (Clips_Panel.Visibility == Visibility.Visible)
                    {
                        Clips_Panel.Visibility = Visibility.Collapsed;
                    }


                }
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E17:" + ex.Message;
            }

        }

        /// <summary>
        /// Resumes or restarts playback. Only an ended clip whose slider sits exactly at 1.0 is
        /// rewound to zero; otherwise play continues from the current position. Both panels are
        /// hidden, the Pause and Stop animations are ended, and the green play animation starts. A
        /// missing Play_sb is reported as E18.
        /// </summary>
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            
            try
            {

                if (mediaPlayer.Source != null)
                {

                    if (mediaEnd)
                    {
                        if (sliderTimeline.Value == 1.0)
                        {
                            mediaPlayer.Position = TimeSpan.Zero;
                        }
                    }
                    
                    if (Pause_sb != null)
                     {
                         if (Pause_sb.GetCurrentState().ToString().ToLower() == "active" || Pause_sb.GetCurrentState().ToString().ToLower() == "filling")
                        {
                         Pause_sb.Stop();
                        }
                    }

                    if (Stop_sb != null)
                    {
                        if (Stop_sb.GetCurrentState().ToString().ToLower() == "active" || Stop_sb.GetCurrentState().ToString().ToLower() == "filling")
                        {
                            Stop_sb.Stop();
                        }
                    }


                    if (Clips_Panel.Visibility == Visibility.Visible)
                    {
                        Clips_Panel.Visibility = Visibility.Collapsed;
                    }
                    if (Clips_InfoPanel.Visibility == Visibility.Visible)
                    {
                        Clips_InfoPanel.Visibility = Visibility.Collapsed;
                    }

                    mediaEnd = false;
                    mediaPlayer.Play();
                    Play_sb.Begin();
                }
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E18:"+ex.Message;
            }
        }

        /// <summary>
        /// Loads the pause animation from the Pause button's template on each click and sets it to
        /// loop. The player is paused, and the play animation swapped for the pause animation, only
        /// while the player is actually playing.
        /// </summary>
        private void PauseButton_Click(object sender, RoutedEventArgs e)
        {
           try
            {
                if (mediaPlayer.Source != null)
                {

                    Grid g_temp = (Grid)VisualTreeHelper.GetChild(PauseButton, 0);
                    Pause_sb = (Storyboard)g_temp.Resources["Pause_GoActive"];
                    Pause_sb.RepeatBehavior = RepeatBehavior.Forever;

                    if (mediaPlayer.CurrentState == MediaElementState.Playing)
                    {
                        mediaPlayer.Pause();
                        Play_sb.Stop();
                        Pause_sb.Begin();
                    }
                }
            }
            catch (System.Exception ex)
            {
                VideoExceptionsText.Text = "E19:"+ex.Message;
            }
        }

        /// <summary>
        /// Stops playback and shows the stop animation. The end flag is set so the Play button and
        /// the time text treat the clip as finished. Unlike the other buttons, this handler has no
        /// try/catch, and the Pause animation is stopped only while "active".
        /// </summary>
        private void StopButton_Click(object sender, RoutedEventArgs e)
        {

            if (mediaPlayer.Source != null)
            {
                if (Pause_sb != null)
                {
                    if (Pause_sb.GetCurrentState().ToString().ToLower() == "active")
                    {
                        Pause_sb.Stop();
                    }
                }
                // Play_sb is only set once MediaOpened has found the storyboard.
                if (Play_sb != null)
                {
                    if (Play_sb.GetCurrentState().ToString().ToLower() == "active" || Play_sb.GetCurrentState().ToString().ToLower() == "filling")
                    {
                        Play_sb.Stop();
                    }
                }
                mediaEnd = true; 
                Grid g_temp = (Grid)VisualTreeHelper.GetChild(StopButton, 0);
                Stop_sb = (Storyboard)g_temp.Resources["Stop_GoActive"];
                Stop_sb.Begin();
                mediaPlayer.Stop();
            }
           
        }

        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
           
        }

        /// <summary>
        /// Toggles sound through the slider rather than the player, so VolumeSlider_ValueChange
        /// applies the new volume. Unmuting sets 0.5, not the level used before muting.
        /// </summary>
        private void Mute_Btn_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer.Source != null)
            {
                if (mediaPlayer.Volume == 0)
                {
                    VolumeSlider.Value = 0.5;
                }
                else
                {
                    VolumeSlider.Value = 0;
                }
            }
        }

        /// <summary>
        /// Copies the slider value (0 to 1) into the player's volume; the null check covers the
        /// event arriving while mediaPlayer is not set.
        /// </summary>
        private void VolumeSlider_ValueChange(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer != null)
            {
                mediaPlayer.Volume = VolumeSlider.Value;
            }
        }

        private void ExitButtonClips_Click(object sender, RoutedEventArgs e)
        {
            if (Clips_Panel.Visibility == Visibility.Visible)
            {
                Clips_Panel.Visibility = Visibility.Collapsed;
            }            
        }

        /// <summary>
        /// Jumps 10 seconds ahead, but only while playing. The TimeSpan is rebuilt from hours,
        /// minutes and seconds, so overflowing seconds carry over and fractions are dropped.
        /// Example: 0:00:55.8 becomes 0:01:05.
        /// </summary>
        private void ForwardButton_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer.Source != null)
            {
                if (mediaPlayer.CurrentState == MediaElementState.Playing)
                {
                    TimeSpan t = mediaPlayer.Position;
                    mediaPlayer.Position = new TimeSpan(t.Hours, t.Minutes, t.Seconds + 10);
                    
                }
            }
        }

        /// <summary>
        /// Jumps 10 seconds back in any state and clamps at the start. Example: 0:01:05 becomes
        /// 0:00:55, and 0:00:07 gives minus 3 seconds, so the position goes to zero.
        /// </summary>
        private void BackwardButton_Click(object sender, RoutedEventArgs e)
        {
            if (mediaPlayer.Source != null)
            {
                TimeSpan t = mediaPlayer.Position;
                TimeSpan nt = new TimeSpan(t.Hours, t.Minutes, (t.Seconds - 10));
                if (nt > TimeSpan.Zero)
                {
                    mediaPlayer.Position = nt;                   
                }
                else
                {
                    mediaPlayer.Position = TimeSpan.Zero;
                }
            }
        }

        private void ExitButtonClipsInfo_Click(object sender, RoutedEventArgs e)
        {
            Clips_InfoPanel.Visibility= Visibility.Collapsed;
        }                      

        private void velnolinLink1_click(object sender, MouseButtonEventArgs e)
        {
            // Sends the whole browser window to a fixed external address, which replaces the page
            // holding the player.
            HtmlPage.Window.Navigate(new Uri("http://www.player-vendor.example/"));
        }


        /// <summary>
        /// Applies the validity answer once it arrives. A "0" shows the warning and stops media
        /// that is playing, opening or buffering; any other answer changes nothing.
        /// </summary>
        void CheckValidResult()
        {

            if (Valid == "0")
            {
                Warnning_Clip.Visibility = Visibility.Visible;
                if (mediaPlayer != null)
                {
                    if (mediaPlayer.CurrentState == System.Windows.Media.MediaElementState.Playing ||
                        mediaPlayer.CurrentState == System.Windows.Media.MediaElementState.Opening ||
                        mediaPlayer.CurrentState == System.Windows.Media.MediaElementState.Buffering)
                    {
                        mediaPlayer.Stop();
                    }
                }

            }


        }

        private void UpperControlsForFullscreen_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shows the upper strip on hover only in full screen; leaving it hides the strip again
            // in either mode.
            if (System.Windows.Application.Current.Host.Content.IsFullScreen == true)
            {
                UpperControlsForFullscreen.Opacity = 50;
            }
        }

        private void UpperControlsForFullscreen_MouseLeave(object sender, MouseEventArgs e)
        {
            UpperControlsForFullscreen.Opacity = 0;
        }

        /// <summary>
        /// Works like g_info_Clip_Click for the upper full-screen strip, but without its try/catch.
        /// </summary>
        private void Upper_ClipInfo_click(object sender, RoutedEventArgs e)
        {
                if (Clips_InfoPanel.Visibility == Visibility.Visible)
                {
                    Clips_InfoPanel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Clips_InfoPanel.Visibility = Visibility.Visible;
                    if (VideoNo != null)
                    {
                        if (S_Videos != null)
                        {
                            if (S_Videos.Count > 0)
                            {

                                foreach (StructureVideo clip in this.S_Videos)
                                {
                                    if (VideoNo == "img_" + clip.m_ClipNo.ToString())
                                    {
                                        VideoInfoText.Text = clip.m_ClipInfo;
                                    }
                                }
                            }
                        }
                    }
                    if (Clips_Panel.Visibility == Visibility.Visible)
                    {
                        Clips_Panel.Visibility = Visibility.Collapsed;
                    }


                }
        }

        private void b_VideoControls_Click(object sender, RoutedEventArgs e)
        {
           

        }

        /// <summary>
        /// Works like g_Game_info_click for the upper strip: it toggles the clip panel and closes
        /// the info panel whenever the clip panel opens.
        /// </summary>
        private void b_ShowClips_click(object sender, RoutedEventArgs e)
        {
                if (Clips_Panel.Visibility == Visibility.Visible)
                {
                    Clips_Panel.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Clips_Panel.Visibility = Visibility.Visible;
                    if (Clips_InfoPanel.Visibility == Visibility.Visible)
                    {
                        Clips_InfoPanel.Visibility = Visibility.Collapsed;
                    }
                }
        }

        private void VelnolinLOGO_Click(object sender, MouseButtonEventArgs e)
        {
            HtmlPage.Window.Navigate(new Uri("http://www.player-vendor.example/"));
           
        }
    }
}
