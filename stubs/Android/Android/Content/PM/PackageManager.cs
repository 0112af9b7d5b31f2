// Stand-in for the Android platform as Xamarin exposes it: Android.Content.PM.PackageManager and
// PackageInfo (package name and version from the AndroidManifest.xml beside the app), and
// ScreenOrientation.
using System;
using System.IO;
using System.Xml.Linq;
using Android.Runtime;

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
        Sensor = 4,
        ReverseLandscape = 8,
        ReversePortrait = 9,
        FullSensor = 10,
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1,
        MetaData = 128,
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }
        public int VersionCode { get; set; }
        public string VersionName { get; set; }
    }

    public abstract class PackageManager : Java.Lang.Object
    {
        static AppPackageManager app;

        internal static AppPackageManager App { get { return app ?? (app = new AppPackageManager()); } }

        public abstract PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags);

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name) { }
        }
    }

    internal sealed class AppPackageManager : PackageManager
    {
        readonly PackageInfo info;

        public AppPackageManager()
        {
            XNamespace android = Android.Util.XmlAttributeSet.AndroidNs;
            var manifest = Path.Combine(StandIn.AppDirectory, "AndroidManifest.xml");
            // A missing manifest falls back to the assembly name in lower case, version code 1 and
            // version name "1.0". On Android these values always come from the installed package.
            var root = File.Exists(manifest) ? XDocument.Load(manifest).Root : new XElement("manifest");
            int code;
            info = new PackageInfo
            {
                PackageName = (string)root.Attribute("package") ?? StandIn.AppAssembly.GetName().Name.ToLowerInvariant(),
                VersionCode = int.TryParse((string)root.Attribute(android + "versionCode"), out code) ? code : 1,
                VersionName = (string)root.Attribute(android + "versionName") ?? "1.0",
            };
        }

        public string PackageName { get { return info.PackageName; } }

        public override PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags)
        {
            // Only the app's own package is known here, and the flags are ignored. Any other name
            // throws NameNotFoundException, whereas Android answers for every installed package.
            if (packageName != info.PackageName)
                throw new NameNotFoundException(packageName);
            return info;
        }
    }
}
