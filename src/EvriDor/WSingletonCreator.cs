/*
 * Makes the MonoBehaviour singletons behind WSingleton and WMonoSingleton. A live instance already
 * in the scene is returned as it is. Otherwise a new GameObject named after the type gets the
 * component, is kept across scene loads and has OnSingletonInit called once.
 */
using UnityEngine;

namespace EvriDor {
    public static class WSingletonCreator {
        /// <summary>
        /// When true, Dispose destroys singletons at once (DestroyImmediate) instead of at the end
        /// of the frame.
        /// </summary>
        public static bool IsUnitTestMode;

        public static T CreateMonoSingleton<T>() where T : MonoBehaviour, ISingleton {
            // The component is added before OnSingletonInit runs, so a singleton asked for again
            // from inside that init is found here and neither made nor initialised a second time.
            T instance = Object.FindObjectOfType<T>();
            if (instance != null) {
                return instance;
            }

            var go = new GameObject(typeof(T).Name);
            instance = go.AddComponent<T>();
            Object.DontDestroyOnLoad(go);
            instance.OnSingletonInit();
            return instance;
        }
    }
}
