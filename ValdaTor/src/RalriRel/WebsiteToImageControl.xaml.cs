/*
 * Shows Input inside a browser page once the control loads. The Loaded handler creates a hosted
 * WinForms WebBrowser and reads the maths/dd.html template. It replaces "@Maths" with Input as a
 * JavaScript string, writes the page to a file named from Common.MD5EncryptString(Input),
 * navigates to that file and adds the host to gdRoot. Input must be set before Loaded fires.
 */
using QuaroDor;
using System;
using System.CodeDom;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Web;

namespace RalriRel
{
    /// <summary>
    /// WebsiteToImageControl.xaml 的交互逻辑
    /// </summary>
    public partial class WebsiteToImageControl : UserControl
    {
        public WebsiteToImageControl()
        {
            InitializeComponent();


            // The page is built on Loaded rather than here, so that an Input assigned after
            // construction is already set when the template is filled.
            this.Loaded += WebsiteToImageControlLoaded;
        }

        /// <summary>
        /// Input 为网站url或者为LaTex语法
        /// </summary>
        public string Input { get; set; }

        private void WebsiteToImageControlLoaded(object sender, RoutedEventArgs e)
        {
            WindowsFormsHost windowsFormsHost = new WindowsFormsHost();
            System.Windows.Forms.WebBrowser webWFBrowser = new System.Windows.Forms.WebBrowser()
            {
                ScrollBarsEnabled = false,
                ScriptErrorsSuppressed = true
            };
            windowsFormsHost.Child = webWFBrowser;

            var html = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "maths", "dd.html"));
            // With addDoubleQuotes true, the placeholder becomes a complete quoted JavaScript
            // string literal, and any quotes or backslashes in Input are escaped.
            html = html.Replace("@Maths", HttpUtility.JavaScriptStringEncode(Input, true));
            // The output file name comes from Input, so a repeated Input writes over its earlier
            // file in maths instead of adding a new one.
            var path=Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "maths", Common.MD5EncryptString(Input) + ".html");
            File.WriteAllText(path, html);
            Uri url=new Uri(path, UriKind.RelativeOrAbsolute);
            webWFBrowser.Navigate(url);
            gdRoot.Children.Add(windowsFormsHost);
        }
    }
}
