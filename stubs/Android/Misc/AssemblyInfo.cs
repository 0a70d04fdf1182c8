// Stand-in for the Android platform: the support-library stand-in shares the platform internals (fragment hosting).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Android.Support")]
