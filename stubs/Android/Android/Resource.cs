// Stand-in for the Android platform as Xamarin exposes it: Android.Resource, the framework's own
// resource ids (the values are the platform's). Their names and texts are known to the stand-in's
// Resources (framework ids are looked up here before the app's Resource class).
namespace Android
{
    public sealed class Resource
    {
        public sealed class Color
        {
            public const int White = 17170443;
        }

        public sealed class Id
        {
            public const int Button1 = 16908313;
            public const int Button2 = 16908314;
            public const int Button3 = 16908315;
            public const int Checkbox = 16908289;
            public const int Content = 16908290;
            public const int Home = 16908332;
            public const int Icon = 16908294;
            public const int List = 16908298;
            public const int Text1 = 16908308;
            public const int Text2 = 16908309;
        }

        public sealed class String
        {
            public const int Cancel = 17039360;
            public const int No = 17039369;
            public const int Ok = 17039370;
            public const int Yes = 17039379;
        }
    }
}
