using System.Drawing;

namespace Converter2010.Properties
{
    /// <summary>
    /// The program's images. The original pictures are not at hand: each is a blank 16x16
    /// placeholder.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap Clear_16x16 { get { return new Bitmap(16, 16); } }

        internal static Bitmap sum_plus { get { return new Bitmap(16, 16); } }

        internal static Bitmap sum { get { return new Bitmap(16, 16); } }
    }
}
