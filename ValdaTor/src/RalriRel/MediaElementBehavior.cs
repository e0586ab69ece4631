/*
 * Drives a MediaElement from XAML through two attached properties. Setting MediaPlayUrl loads a
 * new source and subscribes a MediaEnded handler that restarts playback, so media loops. Setting
 * IsClose to true removes that handler and clears the source. Both callbacks share the single
 * static MediaEnded handler, which is why each removes it before any re-subscription. Targets
 * other than MediaElement are ignored.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace RalriRel
{
    /// <summary>
    /// MediaElementBehavior
    /// </summary>
    public class MediaElementBehavior : DependencyObject
    {
        /// <summary>
        /// MediaPlayUrlProperty
        /// </summary>
        public static readonly DependencyProperty MediaPlayUrlProperty =
            DependencyProperty.RegisterAttached("MediaPlayUrl",
                                                typeof(string),
                                                typeof(MediaElementBehavior),
                                                new PropertyMetadata(null, OnMediaPlayUrlChanged));

        /// <summary>
        /// IsCloseProperty
        /// </summary>
        public static readonly DependencyProperty IsCloseProperty =
            DependencyProperty.RegisterAttached("IsClose",
                                                typeof(bool),
                                                typeof(MediaElementBehavior),
                                                new PropertyMetadata(false, OnIsCloseChanged));

        /// <summary>
        /// GetIsClose
        /// </summary>
        /// <param name="obj">OBJ</param>
        /// <returns>是否关闭</returns>
        public static bool GetIsClose(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCloseProperty);
        }

        /// <summary>
        /// SetIsClose
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">是否关闭</param>
        public static void SetIsClose(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCloseProperty, value);
        }

        /// <summary>
        /// GetMediaPlayUrl
        /// </summary>
        /// <param name="obj">OBJ</param>
        /// <returns>播放地址</returns>
        public static string GetMediaPlayUrl(DependencyObject obj)
        {
            return (string)obj.GetValue(MediaPlayUrlProperty);
        }

        /// <summary>
        /// SetMediaPlayUrl
        /// </summary>
        /// <param name="obj">DependencyObject</param>
        /// <param name="value">Url</param>
        public static void SetMediaPlayUrl(DependencyObject obj, string value)
        {
            obj.SetValue(MediaPlayUrlProperty, value);
        }

        /// <summary>
        /// OnIsCloseChanged
        /// </summary>
        /// <param name="d">OBJ</param>
        /// <param name="e">参数</param>
        private static void OnIsCloseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback runs only when the value changes, and only a change to true acts.
            // IsClose must go back to false before another true can close the element again. A
            // later MediaPlayUrl change resubscribes the looping handler.
            if (e.NewValue is bool value && value)
            {
                if (d is MediaElement element)
                {
                    element.MediaEnded -= MediaEnded;
                    element.Source = null;
                }
            }
        }

        /// <summary>
        /// 视频播放地址
        /// </summary>
        /// <param name="d">DependencyObject</param>
        /// <param name="e">DependencyPropertyChanged</param>
        private static void OnMediaPlayUrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null new value fails this pattern test, so clearing the property to null leaves
            // the current source and looping in place. An empty string instead clears the source
            // below.
            if (e.NewValue is string value)
            {
                if (d is MediaElement element)
                {
                    // Removing before adding keeps exactly one subscription per element, even when
                    // the URL changes many times.
                    element.MediaEnded -= MediaEnded;
                    element.MediaEnded += MediaEnded;
                    // RelativeOrAbsolute accepts both full URLs and relative paths, while an empty
                    // string sets Source to null.
                    element.Source = string.IsNullOrEmpty(value) ? null : new Uri(value, UriKind.RelativeOrAbsolute);
                }
            }
        }

        /// <summary>
        /// MediaEnded
        /// </summary>
        /// <param name="sender">OBJ</param>
        /// <param name="e">参数</param>
        private static void MediaEnded(object sender, RoutedEventArgs e)
        {
            if (sender is MediaElement element)
            {
                // WPF's interactive Stop and Play calls require LoadedBehavior to be Manual. The
                // mode is switched for the restart and then set back to Play, so the media replays
                // from the start each time it ends.
                element.LoadedBehavior = MediaState.Manual;
                element.Stop();
                element.Play();
                element.LoadedBehavior = MediaState.Play;
            }
        }
    }
}
