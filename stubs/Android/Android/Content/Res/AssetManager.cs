// Stand-in for the Android platform as Xamarin exposes it: Android.Content.Res.AssetManager and
// AssetFileDescriptor over the app's Assets/ folder (copied beside the app), and
// Java.IO.FileDescriptor naming the file.
using System.IO;
using Android.Runtime;

namespace Android.Content.Res
{
    public sealed class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager App = new AssetManager();

        static string PathOf(string fileName)
        {
            var path = System.IO.Path.Combine(StandIn.AppDirectory, "Assets", fileName);
            if (!File.Exists(path))
                throw new Java.IO.FileNotFoundException(fileName);
            return path;
        }

        public Stream Open(string fileName) { return File.OpenRead(PathOf(fileName)); }

        public AssetFileDescriptor OpenFd(string fileName)
        {
            var path = PathOf(fileName);
            // The descriptor only names the file, and the asset always starts at offset 0 and
            // spans the whole file. On Android it is an open descriptor, often pointing inside the
            // APK at a nonzero offset.
            return new AssetFileDescriptor(new Java.IO.FileDescriptor(path), 0, new FileInfo(path).Length);
        }
    }

    public class AssetFileDescriptor : Java.Lang.Object
    {
        internal AssetFileDescriptor(Java.IO.FileDescriptor fd, long startOffset, long length)
        {
            FileDescriptor = fd;
            StartOffset = startOffset;
            Length = length;
        }

        public Java.IO.FileDescriptor FileDescriptor { get; private set; }
        public long StartOffset { get; private set; }
        public long Length { get; private set; }
    }
}

namespace Java.IO
{
    public sealed class FileDescriptor : Java.Lang.Object
    {
        public FileDescriptor(string path) { Path = path; }

        /// <summary>The file it stands for.</summary>
        public string Path { get; private set; }
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message) { }
    }

    public class FileNotFoundException : IOException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
