using System.Windows;

namespace Torvitor.Controls
{
    /// <summary>
    /// Shows the splash window while the dictionaries load. Closing it a second time does nothing.
    /// </summary>
    public static class Splasher
    {
        public static Window Splash { get; set; }

        public static void ShowSplash()
        {
            Splash.Show();
        }

        public static void CloseSplash()
        {
            if (Splash != null)
            {
                Splash.Close();
                Splash = null;
            }
        }
    }
}
