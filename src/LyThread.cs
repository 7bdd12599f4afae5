/*
 * Lets code on any thread hand an Action to the Unity main thread. init installs a function that
 * appends to a locked list in MainThreadDispatcher, and creates a persistent GameObject whose
 * helper component drains that list on a repeating invoke. runOnAppMainThread calls whichever
 * function is installed, or runs the action at once if none is. init has to run on the main
 * thread, because it creates a GameObject.
 */
using UnityEngine;
using System.Collections.Generic;

public class LyThread {

	public delegate void RunOnMainThreadFunc (System.Action action);

	/// <summary>
	/// Stays null until init or setRunOnMainThreadFunc runs.
	/// </summary>
	static RunOnMainThreadFunc m_runOnMainThreadFunc = null;
	

	public static void init(){
        MainThreadDispatcher.init();
		m_runOnMainThreadFunc = (System.Action action) => {
			MainThreadDispatcher.DispatchToMainThread (()=>{
				action();
			});
		};
	}

	/// <summary>
	/// Replaces the dispatch route, including the one set by init. Passing null makes
	/// runOnAppMainThread run actions inline.
	/// </summary>
	public static void setRunOnMainThreadFunc( RunOnMainThreadFunc runOnMainThreadFunc){
		m_runOnMainThreadFunc = runOnMainThreadFunc;
	}

	public static void runOnAppMainThread (System.Action action)
	{
        if (m_runOnMainThreadFunc!=null){
			m_runOnMainThreadFunc(action);
		}else{
			// With no installed function, the action runs synchronously on the caller's thread.
			action();						
		} 
    }

    internal static class MainThreadDispatcher
    {
        private static List<System.Action> dispatchActions = new List<System.Action>();
        private static bool helperCreated = false;
        public static int currentFrame = 0;
        public static bool gameActive = true;
        public static bool gameEnded = false; 
        //use this method to initialize the MainThreadDispatcher when the application starts
        public static void init()
        {
            // helperCreated keeps repeat calls from creating a second helper object.
            if (!helperCreated)
            {
                createHelperGameObject(); 
            }
        }

        // create a helper GameObject in the scene where MainThreadDispatchHelper resides
        private static void createHelperGameObject()
        {
            GameObject dispatchObject = new GameObject("MainThreadDispatchHelper");
            dispatchObject.AddComponent<MainThreadDispatchHelper>();
            helperCreated = true; 
        }

        //place this method in Update of MainThreadDispatchHelper
        public static void update()
        { 
            dispatchActionsIfPresent();
        }

        private static void dispatchActionsIfPresent()
        {
            // The count is read outside the lock, so an action added at that moment is picked up
            // on the next tick.
            if (dispatchActions != null && dispatchActions.Count > 0)
            {
                System.Action[] actions;
                lock (dispatchActions)
                {
                    // Copies and clears the queue under the lock, then runs the copy outside it,
                    // so an action can queue more actions without deadlocking; those run on a
                    // later tick. PulseAll wakes any thread waiting on the list's monitor.
                    actions = dispatchActions.ToArray();
                    dispatchActions.Clear();
                    System.Threading.Monitor.PulseAll(dispatchActions);
                }
                foreach (System.Action action in actions)
                {
                    action(); 
                }
            }
        }

        public static void DispatchToMainThread(System.Action action)
        {
            lock (dispatchActions)
            {
                dispatchActions.Add(action);
            }
        }
    }

    internal class MainThreadDispatchHelper : MonoBehaviour
    {
        /// <summary>
        /// Period in seconds, used as both the first delay and the repeat rate for InvokeRepeating.
        /// </summary>
        float WaitForSecondsTime = 0.001f;
        private void Awake()
        {
            // Keeps the helper, and with it the dispatching, alive across scene loads.
            DontDestroyOnLoad(gameObject);
            InvokeRepeating("UpdateMainThreadDispatcher", WaitForSecondsTime, WaitForSecondsTime);
        }

        void Update()
        { 
            MainThreadDispatcher.currentFrame = Time.frameCount;
        }

        void OnApplicationPause(bool pause)
        { 
            MainThreadDispatcher.gameActive = !pause; 
        } 
       

        void OnApplicationQuit()
        {
            MainThreadDispatcher.gameEnded = true;
        }

        void UpdateMainThreadDispatcher()
        {
            MainThreadDispatcher.update();
        }
    }
}
