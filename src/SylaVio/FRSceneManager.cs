/*
 * Tracks additively loaded scenes on a stack of names so the newest can be unloaded or reloaded,
 * and publishes a reactive flag that is true while a load runs. LoadScene can first pop and unload
 * the top scene, then pushes the new name and loads it either at once or through a coroutine
 * started on UniRx's MainThreadDispatcher. Both load paths make the new scene active once it is
 * loaded.
 */
using UnityEngine ;
using System.Collections;
using System.Collections.Generic ;
using UnityEngine.SceneManagement ;

using UniRx;

namespace SylaVio
{
    public class FRSceneManager
    {
        Stack<string> loadedScenes;    

        public ReactiveProperty<bool> loadingProperty { get; private set; }

        public FRSceneManager()
        {
            loadingProperty = new ReactiveProperty<bool>(false);    
            loadedScenes = new Stack<string>();
        }

        public void LoadScene(string loadSceneName, bool unloadCurrent = false, bool async = true)
        {
            if(unloadCurrent == true)
            {
                UnloadScene();
            }

            // The name is pushed before loading finishes, so the stack already lists it while
            // loadingProperty is still true.
            loadedScenes.Push(loadSceneName);

            if(async == true)
            {
                IEnumerator coroutine = AsyncLoadSceneEnumerator(loadSceneName);
                MainThreadDispatcher.StartCoroutine(coroutine);
            }
            else
            {
                SyncLoadLevel(loadSceneName);
            }
        }

        public void UnloadScene()
        {
            if(loadedScenes.Count > 0)
            {
                string sceneToUnload = loadedScenes.Pop();
                SceneManager.UnloadScene(sceneToUnload);
            }
        }

        public void ReloadScene()
        {
            if(loadedScenes.Count > 0)
            {
                string sceneToReload = loadedScenes.Peek();
                // Peek rather than Pop, because LoadScene with unloadCurrent pops and unloads this
                // same name before pushing it again, leaving the stack depth unchanged.
                LoadScene(sceneToReload, unloadCurrent: true, async: true);
            }
        }

        void SyncLoadLevel(string loadSceneName)
        {
            loadingProperty.Value = true;

            SceneManager.LoadScene(loadSceneName, LoadSceneMode.Additive);
            // LoadScene loads the scene on the next frame; it can be made active only then.
            MainThreadDispatcher.StartCoroutine(ActivateWhenLoaded(loadSceneName));
        }

        IEnumerator ActivateWhenLoaded(string loadSceneName)
        {
            while(!SceneManager.GetSceneByName(loadSceneName).isLoaded)
            {
                yield return null;
            }

            SceneManager.SetActiveScene (SceneManager.GetSceneByName (loadSceneName));
            loadingProperty.Value = false;
        }

        IEnumerator AsyncLoadSceneEnumerator(string loadSceneName)
        {
            loadingProperty.Value = true;

            var op = SceneManager.LoadSceneAsync(loadSceneName, LoadSceneMode.Additive);

            while(!op.isDone)
            {
                // Completion is checked every 0.1 seconds, so the flag may clear up to that long
                // after the load ends.
                yield return new WaitForSeconds(0.1f);
            }

            SceneManager.SetActiveScene (SceneManager.GetSceneByName (loadSceneName));
            loadingProperty.Value = false;

            yield return true;
        }
    }
}
