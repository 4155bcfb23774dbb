/*
 * A small window that starts hidden watches the clipboard for Discord attachment links and YouTube
 * links and offers to download them. A one-second timer reads the clipboard text and compares it
 * with ignoreClip. It shows the window with the link when the text starts with a known prefix and
 * hides it otherwise. The download handler reads the clipboard again and passes video links to the
 * YoutubeExplode download and attachment links to a WebClient that drives the progress bar. It
 * then clears the clipboard, which hides the window on the next tick, and opens the download
 * folder.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Threading;
using YoutubeExplode.Videos.Streams;

namespace DiscordBoard
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Clipboard text the timer leaves alone: while the clipboard still equals it, ticks change
        /// nothing, so a dismissed link does not bring the window back until different text is
        /// copied.
        /// </summary>
        public string ignoreClip = "hehee";


        public MainWindow()
        {
            InitializeComponent();
            // Places the window in the bottom-right corner of the primary screen, using the Width
            // and Height set in XAML.
            Left = SystemParameters.PrimaryScreenWidth - this.Width;
            Top = SystemParameters.PrimaryScreenHeight - this.Height;

            this.Visibility = Visibility.Hidden;
            progressBar.Visibility = Visibility.Hidden;

            // DispatcherTimer ticks on the window's thread, so the handler can read the clipboard
            // and update controls directly.
            DispatcherTimer dispatcherTimer = new DispatcherTimer();
            dispatcherTimer.Tick += new EventHandler(dispatcherTimer_Tick);
            dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dispatcherTimer.Start();



        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            string currentClip;
            try
            {
                currentClip = Clipboard.GetText();
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                // Another program holds the clipboard open; the next tick reads it again.
                return;
            }
            // When the text equals ignoreClip, the whole block is skipped and the window keeps
            // whatever state it had.
            if (ignoreClip != currentClip)
            {


                if (currentClip != null)
                {
                    // Each of the four prefixes leads to the same three steps: show the window,
                    // show the link, and let the download button take clicks again.
                    if (currentClip.StartsWith("https://cdn.discordapp.com/attachments/")) 
                    {
                        this.Visibility = Visibility.Visible;
                        currentClipB.Content = currentClip;
                        downloadButton.IsHitTestVisible = true;                 
                    }
                    else if (currentClip.StartsWith("https://media.discordapp.net/attachments/"))
                    {
                        this.Visibility = Visibility.Visible;
                        currentClipB.Content = currentClip;
                        downloadButton.IsHitTestVisible = true;
                    }
                    else if (currentClip.StartsWith("https://www.youtube.com"))
                    {
                        this.Visibility = Visibility.Visible;
                        currentClipB.Content = currentClip;
                        downloadButton.IsHitTestVisible = true;
                    }
                    else if (currentClip.StartsWith("https://youtu.be/"))
                    {
                        this.Visibility = Visibility.Visible;
                        currentClipB.Content = currentClip;
                        downloadButton.IsHitTestVisible = true;
                    }
                    else
                    {
                        // IsHitTestVisible false leaves the button drawn but makes it ignore
                        // clicks, so a non-link cannot reach the download handler.
                        this.Visibility = Visibility.Hidden;
                        downloadButton.IsHitTestVisible = false;
                        currentClipB.Content = "No URL currently copied";
                    }
                }
                else
                {
                    this.Visibility = Visibility.Hidden;
                    downloadButton.IsHitTestVisible = false;
                    currentClipB.Content = "No URL currently copied";
                }

            }

                      


                    
                
            
        }

        private void wc_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // At 100 percent the bar is reset and hidden here, so the completion handler only
            // needs to act on an error.
            if (e.ProgressPercentage == 100)
            {
                progressBar.Value = 0;
                progressBar.Visibility = Visibility.Hidden;
            }
            else
            {
                progressBar.Value = e.ProgressPercentage;
            }


        }

        private void wc_DownloadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
        {
            // A failed attachment download, such as an expired link, is shown instead of dropped.
            if (e.Error != null)
            {
                progressBar.Value = 0;
                progressBar.Visibility = Visibility.Hidden;
                MessageBox.Show(e.Error.Message, "DiscordBoard");
            }
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            // Storing the current text in ignoreClip makes the next tick skip it, so the window
            // stays hidden until something else is copied.
            this.Visibility = Visibility.Hidden;
            downloadButton.IsHitTestVisible = false;
            currentClipB.Content = "No URL currently copied";
            ignoreClip = Clipboard.GetText();
        }

        /// <summary>
        /// The click handler does not await this async void method, so it returns at the first
        /// await and the folder opens while the video is still downloading.
        /// </summary>
        public async void download(string url)
        {
            var youtube = new YoutubeExplode.YoutubeClient();
            var video = await youtube.Videos.GetAsync(url);

            var title = video.Title;
            // Removes * ' " , _ & # ^ @ : and -, then turns spaces into hyphens. For example "Cat:
            // the-movie?" becomes "Cat themovie?", then "Cat-themovie?", then "Cat-themovie" after
            // the ? is removed. Hyphens are added after the removal step, so they survive.
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"[*'"",_&#^@:-]");
            title = regex.Replace(title, string.Empty);
            System.Text.RegularExpressions.Regex spaces = new System.Text.RegularExpressions.Regex("[ ]");
            title = spaces.Replace(title, @"-");
            title = title.Replace("?", "");
            // Drops every character the platform reports as invalid in a file name, so the title
            // can be used as a path segment.
            foreach (char invalid in System.IO.Path.GetInvalidFileNameChars())
            {
                title = title.Replace(invalid.ToString(), "");
            }
            var streamManifest = await youtube.Videos.Streams.GetManifestAsync(video.Id);
            // Muxed streams carry audio and video in one file, so no merging step is needed.
            var streamInfo = streamManifest.GetMuxedStreams().GetWithHighestVideoQuality();
            var stream = await youtube.Videos.Streams.GetAsync(streamInfo);
            stream.Dispose();
            // The container gives the extension, so the example title is saved as
            // "Cat-themovie.mp4" in D:/DiscordBoard.
            await youtube.Videos.Streams.DownloadAsync(streamInfo, $"D:/DiscordBoard/{title}.{streamInfo.Container}");
        }
        private void downloadButton_Click(object send,  RoutedEventArgs e)
        {
            // Both downloads and the folder window need the folder; it is made if missing.
            System.IO.Directory.CreateDirectory("D:\\DiscordBoard");
            // The clipboard is read again rather than the shown label, so the link acted on is
            // whatever is copied at the moment of the click.
            string url = Clipboard.GetText();
            if (url != null)
            {
                if (url.StartsWith("https://www.youtube.com/")) 
                {
                    download(url);
                }
                else if(url.StartsWith("https://youtu.be/")) 
                {
                    download(url);
                 } 
                else if (url.StartsWith("https://cdn.discordapp.com/attachments/") || url.StartsWith("https://media.discordapp.net/attachments/"))
                {
                    progressBar.Visibility = Visibility.Visible;
                    using (WebClient wc = new WebClient())
                    {
                        // The extension is taken from the link's path, e.g. ".png" or ".mp4",
                        // so a query string after it is left out.
                        var extension = System.IO.Path.GetExtension(new Uri(url).AbsolutePath);
                        DateTime now = DateTime.Now;
                        // Milliseconds are dropped, so the file name has one-second resolution and
                        // two downloads started in the same second get the same path.
                        var timestamp = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
                        string fullfilepath = $"D:\\DiscordBoard\\{timestamp}{extension}";
                        // The DateTime is formatted with the current culture, so the name may
                        // contain ':' from the time part and '/' from the date part; the colon
                        // after the drive letter is replaced too, and restored on the next line.
                        fullfilepath = fullfilepath.Replace(":", "_").Replace("/", "_");
                        var filepath = "D:" + fullfilepath.Substring(2);
                        Console.WriteLine(filepath);
                        // Both handlers are attached before the download starts. Because the
                        // download is started from the window's thread, its events come back on
                        // that thread and can touch the progress bar.
                        wc.DownloadProgressChanged += wc_DownloadProgressChanged;
                        wc.DownloadFileCompleted += wc_DownloadFileCompleted;
                        wc.DownloadFileAsync(new Uri(url), filepath);
                    }


                }

            }

            // Clearing the clipboard runs for every branch. The next tick then reads empty text
            // that matches no prefix and hides the window.
            Clipboard.SetText("");

            // Runs cmd.exe hidden with "start" on the folder, which opens it in the shell. This
            // happens even when the clipboard held no usable link.
            Process exeprocess = new Process();
            ProcessStartInfo start = new ProcessStartInfo();
            start.WindowStyle = ProcessWindowStyle.Hidden;
            start.FileName = "cmd.exe";
            var text = "d:/discordboard";
            start.Arguments = $"/C start {text}"; 
            exeprocess.StartInfo = start;
            exeprocess.Start();
            exeprocess.Dispose();

        }


    }
}
