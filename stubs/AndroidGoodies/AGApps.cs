// Stand-in for the device plug-in: opens a video page.
namespace DeadMosquito.AndroidGoodies
{
    public static class AGApps
    {
        public static void WatchYoutubeVideo(string id)
        {
            UnityEngine.Application.OpenURL("https://www.youtube.com/watch?v=" + id);
        }
    }
}
