// Stand-in for the Android platform's framework resource ids (Android.Resource): the platform's values.
namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 0x01020002;
            public const int Message = 0x0102000b;
            public const int Title = 0x01020016;
            public const int Button1 = 0x01020019;
            public const int Button2 = 0x0102001a;
            public const int Home = 0x0102002c;
        }

        public static class Color
        {
            public const int White = 0x0106000b;
        }
    }
}
