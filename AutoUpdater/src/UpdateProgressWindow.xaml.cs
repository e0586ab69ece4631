/*
 * Downloads the archive named by DownloadUrl into a _temp folder beside the updater, moving a
 * progress bar forward as bytes arrive, then unpacks it over the updater's own directory. Both
 * properties must be set before the window loads, because the Loaded handler reads them. After
 * extracting, it deletes the temporary folder, starts CallExeName and shuts the updater down.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Windows;

namespace AutoUpdater
{
    /// <summary>
    /// UpdateProgressWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateProgressWindow : Window
    {
        public string CallExeName { get; set; }
        public string DownloadUrl { get; set; }

        public UpdateProgressWindow()
        {
            InitializeComponent();
            Loaded += UpdateProgressWindowLoaded;
        }

        private void BorderMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void CloseClick(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private async void UpdateProgressWindowLoaded(object sender, RoutedEventArgs e)
        {
            // Uses the same case-insensitive name check as the prompt window, here recoloring the
            // title bar and progress bar.
            if (CallExeName.ToLower().Contains("baby"))
            {
                bdTitle.Background = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF00CC66"));
                pbProgress.Foreground = new System.Windows.Media.SolidColorBrush((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#FF00CC66"));
            }
            var downDir = AppDomain.CurrentDomain.BaseDirectory + "_temp";
            if (!Directory.Exists(downDir))
            {
                Directory.CreateDirectory(downDir);
            }
            await DownloadUpdateFile(downDir);
            // Extraction runs only once the bytes written have reached the maximum that the
            // download took from Content-Length. A failed status or a missing length writes
            // nothing and leaves the value where it was.
            if (pbProgress.Value >= pbProgress.Maximum)
            {
                var baseDir = Path.GetFullPath(AppDomain.CurrentDomain.BaseDirectory);
                // The trailing separator stops the prefix test below from matching a sibling
                // folder, such as App2 when the base is App.
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseDir += Path.DirectorySeparatorChar;
                }
                using (var zip = ZipFile.OpenRead(Path.Combine(downDir, Path.GetFileName(DownloadUrl))))
                {
                    foreach (var za in zip.Entries)
                    {
                        if (!string.IsNullOrEmpty(za.Name))
                        {
                            // With base C:\App\, entry sub/a.dll resolves to C:\App\sub\a.dll and
                            // is written. Entry ../x.dll resolves to C:\x.dll, fails the prefix
                            // test and is skipped. Entries with an empty Name are folder entries
                            // and are passed over.
                            var fn = Path.GetFullPath(Path.Combine(baseDir, za.FullName));
                            if (!fn.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                            {
                                continue;
                            }
                            Directory.CreateDirectory(Path.GetDirectoryName(fn));
                            // ExtractToFile without its overwrite flag throws if the file exists,
                            // so any existing copy is deleted first.
                            if (File.Exists(fn))
                            {
                                File.Delete(fn);
                            }
                            za.ExtractToFile(fn);
                        }
                    }
                }
                Directory.Delete(downDir, true);
                //启动需要更新的程序
                Process.Start(new ProcessStartInfo(CallExeName));
                //关闭升级程序自身
                Application.Current.Shutdown();
            }
        }
        private async Task DownloadUpdateFile(string desPath)
        {
            // The local file name is the last segment of the URL, the same name the extraction
            // step later opens.
            string path = Path.Combine(desPath, Path.GetFileName(DownloadUrl));
            HttpClient client = new HttpClient();
            client.DefaultRequestHeaders.Range = new RangeHeaderValue(0, null);
            HttpResponseMessage response = await client.GetAsync(this.DownloadUrl, HttpCompletionOption.ResponseHeadersRead);
            if (response.IsSuccessStatusCode)
            {

               var length= response.Content.Headers.ContentLength;
                if (length>0)
                {
                    // Maximum is the byte count, so adding each chunk's length to Value moves the
                    // bar in proportion. For a 30 MB body and the 10 MiB buffer, at least three
                    // reads are needed.
                    pbProgress.Maximum = response.Content.Headers.ContentLength ?? 0;
                    using (FileStream fs = new FileStream(path, FileMode.OpenOrCreate))
                    {
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        {
                            byte[] buffer = new byte[1024 * 1024 * 10];
                            bool isMoreToRead = true;

                            do
                            {
                                int read = await stream.ReadAsync(buffer, 0, buffer.Length);
                                // A zero-byte read marks the end of the response stream and ends
                                // the loop.
                                if (read == 0)
                                {
                                    isMoreToRead = false;
                                }
                                else
                                {
                                    await fs.WriteAsync(buffer, 0, read);
                                    pbProgress.Value += read;
                                }
                            } while (isMoreToRead);
                        }
                    }
                }
            }
        }
    }
}
