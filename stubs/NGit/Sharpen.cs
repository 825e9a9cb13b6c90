// Stands in for Sharpen's FilePath (the Java File of NGit's port), which CloneCommand.SetDirectory takes, and for NGit.Util,
// whose namespace 073's data projects import; GitPad turns the file URI the callers build into a path for libgit2.
namespace Sharpen
{
    public class FilePath
    {
        private readonly string m_Pad;
        public FilePath(string path) { m_Pad = path; }
        public static implicit operator FilePath(string path) => new FilePath(path);
        public static implicit operator string(FilePath f) => f.m_Pad;
    }
}

namespace NGit.Util
{
    public static class GitPad
    {
        /// <summary>"file:///" + "C:/x" or + "/x" gives C:/x or /x.</summary>
        public static string UitUri(string uri) => uri.StartsWith("file:///") ? uri.Substring(8) : uri;
    }
}
