// Stand-in for the Unity engine (not the engine itself): sound, particles, sprites and scenes, with
// only the members that the project calls. Nothing is heard or drawn; AudioSource prints what it plays.

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        private float end = -1;

        public AudioClip clip { get; set; }
        public bool isPlaying { get { return Time.time < end; } }

        /// <summary>The speaker's stand-in: prints the clip's name, and plays for the clip's length.</summary>
        public void Play()
        {
            Debug.Log("sound: " + clip.name);
            end = Time.time + clip.length;
        }

        public void Stop() { end = -1; }
    }

    public class ParticleSystem : Component
    {
        public float duration = 1;
    }

    public class SpriteRenderer : Component
    {
        public Color color { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static string active = "";

        /// <summary>The scenes are not part of the project: every object goes, and the new scene starts empty.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in EngineLoop.objects.ToArray())
                Object.Destroy(go);
            active = sceneName;
        }

        public static Scene GetActiveScene() { return new Scene { name = active }; }
    }
}
