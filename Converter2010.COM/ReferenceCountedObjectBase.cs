using System.Runtime.InteropServices;

namespace Converter2010.COM
{
    /// <summary>
    /// Base of the classes that calling programs create. In a COM local server it counts the live
    /// objects so that the server process ends with the last one. Mono has no COM registration or
    /// activation: the caller creates the class in its own process, so there is no server to end
    /// and nothing to count.
    /// </summary>
    [ComVisible(false)]
    public class ReferenceCountedObjectBase
    {
        public ReferenceCountedObjectBase()
        {
        }
    }
}
