using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MelbeLio.WPF.StandardPopups
{
    /// <summary>
    /// A small topmost alert near the bottom-right corner of the screen's work area, with the
    /// system's notification sound. It closes itself after a few seconds.
    /// </summary>
    public static class SimplePopup
    {
        /// <summary>
        /// Returns at once: the window is shown, not shown as a dialog. Call it on the UI thread.
        /// </summary>
        public static void ShowPopup(string message)
        {
            Window popup = new Window();
            popup.Content = new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(10) };
            popup.Width = 300;
            popup.Height = 90;
            popup.WindowStyle = WindowStyle.ToolWindow;
            popup.ResizeMode = ResizeMode.NoResize;
            popup.Topmost = true;
            popup.ShowInTaskbar = false;
            popup.ShowActivated = false;
            popup.WindowStartupLocation = WindowStartupLocation.Manual;
            popup.Left = SystemParameters.WorkArea.Right - popup.Width;
            popup.Top = SystemParameters.WorkArea.Bottom - popup.Height;
            DispatcherTimer closeTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(5) };
            closeTimer.Tick += delegate { closeTimer.Stop(); popup.Close(); };
            SystemSounds.Asterisk.Play();
            popup.Show();
            closeTimer.Start();
        }
    }
}
