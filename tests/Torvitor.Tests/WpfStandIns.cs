// Stand-ins for the two WPF types that the linked model files name, so that they compile on
// net10.0 without WPF. Only the members the model files use.

namespace System.Windows.Media
{
    public class FontFamily
    {
        public FontFamily(string familyName)
        {
            Source = familyName;
        }

        public string Source { get; private set; }
    }
}

namespace System.Windows
{
    public enum WindowState
    {
        Normal,
        Minimized,
        Maximized
    }
}
