// Stand-in for the Java bindings (Java.Lang, Java.IO, Java.Interop): the peer base class, strings, threads, files and [Export].
using System.IO;

namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public void Dispose() { }
    }

    public interface ICharSequence { }

    public sealed class String(string value) : Object, ICharSequence
    {
        public override string ToString() => value;
    }

    public class Exception(string? message = null) : System.Exception(message);

    public class Thread : Object
    {
        public static void Sleep(long millis) => System.Threading.Thread.Sleep((int)millis);
    }
}

namespace Java.IO
{
    /// <summary>A folder of this machine; its space is that of the drive it is on.</summary>
    public class File(string path) : Java.Lang.Object
    {
        public long TotalSpace => Drive()?.TotalSize ?? 0;
        public long FreeSpace => Drive()?.AvailableFreeSpace ?? 0;

        private DriveInfo? Drive()
        {
            try
            {
                Directory.CreateDirectory(path);
                return new DriveInfo(Path.GetFullPath(path));
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }
}

namespace Java.Interop
{
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class ExportAttribute(string name) : System.Attribute
    {
        public string Name { get; } = name;
    }
}
