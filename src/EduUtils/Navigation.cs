using UnityEngine.SceneManagement;

namespace EduUtils.Interface.Navigation
{
    public class Navigator
    {
        private static readonly Navigator instance = new Navigator();

        public static Navigator getInstance()
        {
            return instance;
        }

        public void LoadLevel(string level)
        {
            SceneManager.LoadScene(level);
        }
    }

    /// <summary>
    /// What the VideoPlayer scene plays: the movie, the scenes to go to after it and on a skip, and the
    /// flags handed with them.
    /// </summary>
    public class MovieConfig
    {
        public enum MovieType { NORMAL }

        /// <summary>
        /// The config last made, which the VideoPlayer scene reads.
        /// </summary>
        public static MovieConfig Current { get; private set; }

        public string movie;
        public string sceneAfter;
        public string sceneOnSkip;
        public bool[] flags;
        public MovieType type;

        public static MovieConfig Create(string movie, string sceneAfter, string sceneOnSkip, bool flag1, bool flag2,
            bool flag3, bool flag4, bool flag5, MovieType type, bool flag6)
        {
            Current = new MovieConfig
            {
                movie = movie,
                sceneAfter = sceneAfter,
                sceneOnSkip = sceneOnSkip,
                flags = new[] { flag1, flag2, flag3, flag4, flag5, flag6 },
                type = type
            };
            return Current;
        }
    }

    /// <summary>
    /// What the Intro scene reads: the image to show and the game chosen.
    /// </summary>
    public static class LoadHelper
    {
        public static string image;
        public static string selectedGameName;
    }
}
