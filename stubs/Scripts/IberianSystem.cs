// Stand-in for the sign-in and cloud-save library, which can't be had here: saved data is JSON in
// Application.persistentDataPath, and switching account signs in at once with no service.
using System.IO;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace IberianSystem
{
    public class IdentityManager : Singleton<IdentityManager>
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public bool IsGuest { get; internal set; } = true;

        public void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void Save<T>(T data)
        {
            File.WriteAllText(PathOf<T>(), JsonSerializer.Serialize(data, Options));
        }

        /// <summary>
        /// Null when nothing is saved.
        /// </summary>
        public T Load<T>() where T : class
        {
            return File.Exists(PathOf<T>()) ? JsonSerializer.Deserialize<T>(File.ReadAllText(PathOf<T>()), Options) : null;
        }

        private static string PathOf<T>()
        {
            return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".json");
        }
    }

    public class SwitchToAuthManager : Singleton<SwitchToAuthManager>
    {
        /// <summary>
        /// Signs the identity in and reloads the main menu, as an account switch does.
        /// </summary>
        public void Switch()
        {
            Singleton<IdentityManager>.Instance.IsGuest = false;
            SceneManager.LoadScene("MainMenu");
        }
    }
}
