// Stand-in for the parts of Mono.Android that the Android head calls. Android itself cannot run
// here: the stand-in device plays the system, creating the launcher activity and calling OnCreate.
using System;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    public class Activity
    {
        protected virtual void OnCreate(Android.OS.Bundle savedInstanceState)
        {
        }
    }
}

namespace Android.OS
{
    public sealed class Bundle
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Rewrites the resource ids of a library on the phone; here there are none to rewrite.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}
