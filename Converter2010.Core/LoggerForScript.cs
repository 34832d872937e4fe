namespace Converter2010.Core
{
    /// <summary>
    /// Exposed to scripts as ScriptStaticObjects.Logger.
    /// </summary>
    public class LoggerForScript
    {
        public void AddMessage(string text)
        {
            logger.AddMessage(text);
        }
    }

    static class ReflectionHelper
    {
        public static string GetAssemblyPath()
        {
            // CodeBase is a URI ("file:///C:/dir/x.dll", "file:///dir/x.dll"); its LocalPath is the
            // plain path on every platform.
            return System.IO.Path.GetDirectoryName(new System.Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
        }

    }

}
