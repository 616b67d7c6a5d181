// Stand-in for Android.Runtime.ResourceIdManager of the Android platform (Mono.Android).
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// On Android this rewrites the generated resource ids with the values of the installed
        /// package. There are no Android resources on this stand-in, so it does nothing.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
