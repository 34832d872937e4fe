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
            string repoPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            // CodeBase is a URI; removing "file:\" turns the directory part into a plain path.
            repoPath = repoPath.Replace("file:\\", "");
            return repoPath;
        }

    }

}
