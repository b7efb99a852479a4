// Stand-in of the UnityEngine engine: time, input, the application, the device, the on-screen
// keyboard and WWW, for what the scripts in src/ call. The host sets time and input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
    }

    /// <summary>
    /// The host sets the pointer before a frame: a press or a release lasts that frame, holding
    /// lasts until the release.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool pressed;
        public static bool held;
        public static bool released;

        public static bool GetMouseButtonDown(int button)
        {
            return pressed;
        }
        public static bool GetMouseButton(int button)
        {
            return held;
        }
        public static bool GetMouseButtonUp(int button)
        {
            return released;
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static event Action quitting;

        /// <summary>
        /// A folder under the user's local data folder, made when missing.
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ballgame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// The host ends the program when told through quitting.
        /// </summary>
        public static void Quit()
        {
            quitting?.Invoke();
        }
        public static void OpenURL(string url)
        {
            Console.WriteLine("[open] " + url);
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// Stable on this machine for this user.
        /// </summary>
        public static string deviceUniqueIdentifier => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName))).ToLowerInvariant();
    }

    public static class Debug
    {
    }

    public enum TouchScreenKeyboardType
    {
        Default,
        ASCIICapable
    }

    public class TouchScreenKeyboard
    {
        private static TouchScreenKeyboard open;
        public string text;
        public bool done;

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
        {
            open = new TouchScreenKeyboard { text = text };
            return open;
        }

        /// <summary>
        /// The host's typing: the open keyboard closes with the text. False when none is open.
        /// </summary>
        public static bool Close(string text)
        {
            if (open == null)
            {
                return false;
            }
            open.text = text;
            open.done = true;
            open = null;
            return true;
        }
    }

    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value, Encoding e)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, e.GetString(e.GetBytes(value))));
        }
        public void AddField(string fieldName, int i)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString()));
        }
    }

    /// <summary>
    /// Posts the form over HTTP and waits for the answer in its constructor; the standard proxy
    /// setting applies.
    /// </summary>
    public class WWW
    {
        public string error;
        public byte[] bytes = new byte[0];
        public int bytesDownloaded => bytes.Length;

        public WWW(string url, WWWForm form)
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    HttpResponseMessage response = client.PostAsync(url, new FormUrlEncodedContent(form.fields)).Result;
                    bytes = response.Content.ReadAsByteArrayAsync().Result;
                    if (!response.IsSuccessStatusCode)
                    {
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }
    }
}
