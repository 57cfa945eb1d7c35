/*
 * Lazy per-type singleton for components. Instance returns the cached object, otherwise the first
 * active T found in the scene, otherwise a new GameObject named after the type with T added. An
 * instance destroyed, by a scene change say, is found or made anew; once the application quits, a
 * static flag makes Instance return null for the rest of the run.
 */
using UnityEngine;

namespace SylaVio
{
    public abstract class FRSingleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static bool applicationIsQuitting = false;

        private static T _instance;

        protected FRSingleton()
        {
        }

        [System.Obsolete("instance is deprecated, please use Instance instead.")]
        public static T instance
        {
            get { return Instance; }
        }

        public static T Instance
        {
            get
            {
                if (applicationIsQuitting)
                {
                    return null;
                }

                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                    if (_instance == null)
                    {
                        _instance = new GameObject().AddComponent<T>();
                        _instance.gameObject.name = _instance.GetType().Name;
                    }
                }

                return _instance;
            }
        }

        public static bool HasInstance
        {
            get { return !IsDestroyed; }
        }

        public static bool IsDestroyed
        {
            get
            {
                // Uses Unity's overloaded comparison, so an object destroyed but still referenced
                // counts as gone; neither this nor HasInstance creates an instance.
                if (_instance == null)
                {
                    return true;
                }

                return false;
            }
        }

        protected virtual void OnDestroy()
        {
            _instance = null;
        }

        protected virtual void OnApplicationQuit()
        {
            _instance = null;
            applicationIsQuitting = true;
        }
    }
}
