// Plain stand-ins for what Unity does not get rebuilt here: the renderer (nothing is drawn), the speaker (sounds are
// logged by name), the network (WWW reads files under WWW_ROOT) and the Android device bridge (calls are logged).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class TrailRenderer : Renderer
    {
    }

    public class ParticleSystem : Component
    {
        public float startLifetime = 1f;

        public void Play() { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;

        public void Play() { }

        public void Stop() { }

        public void PlayOneShot(AudioClip clip) { Host.Log.Add("sound: " + clip.name); }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public byte[] bytes;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame
    {
    }

    // Reads http://HOST/PATH from the file WWW_ROOT/HOST/PATH, the query left off; unset root or no file is an error, as offline.
    public class WWW
    {
        public string error;
        public string text;
        public Texture2D texture;

        public WWW(string url)
        {
            var uri = new Uri(url);
            string root = Environment.GetEnvironmentVariable("WWW_ROOT");
            string file = root == null ? null : Path.Combine(root, uri.Host + uri.AbsolutePath);
            if (file == null || !File.Exists(file))
            {
                error = "Could not resolve host: " + uri.Host;
                return;
            }
            byte[] bytes = File.ReadAllBytes(file);
            text = Encoding.UTF8.GetString(bytes);
            texture = new Texture2D { name = Path.GetFileName(file), bytes = bytes };
        }
    }

    public class AndroidJavaClass
    {
        string className;

        public AndroidJavaClass(string className) { this.className = className; }

        public void CallStatic(string methodName, params object[] args)
        {
            Host.Log.Add(className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }
}
