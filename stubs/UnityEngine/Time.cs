// Stand-in for UnityEngine.Time (Unity engine): the game clock that UnityPlayer.PlayerLoop advances each frame.
namespace UnityEngine
{
    public static class Time
    {
        /// <summary>Game seconds at the start of this frame.</summary>
        public static float time { get; internal set; }

        /// <summary>Game seconds that the last frame took.</summary>
        public static float deltaTime { get; internal set; }

        public static int frameCount { get; internal set; }

        public static float timeScale { get; set; } = 1f;
    }
}
