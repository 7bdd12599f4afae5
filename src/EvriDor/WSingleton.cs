/*
 * The same lazy MonoBehaviour singleton as WMonoSingleton, but with a public constructor. The UI
 * and pool code use it to reach GlobalManager and ResourcesManager, and WObjectPool derives from
 * it.
 */
namespace EvriDor {
    using UnityEngine;

    /// <summary>
    /// 单例基类
    /// </summary>
    public class WSingleton<T> : MonoBehaviour, ISingleton where T : WSingleton<T> {

        protected static T mInstance;

        public WSingleton() { }

        public static T Instance {
            get {
                if (mInstance == null) {
                    mInstance = WSingletonCreator.CreateMonoSingleton<T>();
                }

                return mInstance;
            }
        }

        public virtual void OnSingletonInit() {
        }

        /// <summary>
        /// 让框架能够自动销毁 继承于 MonoSingletion的单例对象
        /// </summary>
        public virtual void Dispose() {

            if (WSingletonCreator.IsUnitTestMode) {
                // The parent is saved before each destroy because the current transform is gone
                // after DestroyImmediate, so the walk still reaches the root.
                var currentGo = transform;
                while (currentGo != null) {
                    var parent = currentGo.parent;
                    DestroyImmediate(currentGo.gameObject);
                    currentGo = parent;
                }

                mInstance = null;
            } else {
                Destroy(gameObject);
            }
        }

        protected virtual void OnDestroy() {
            mInstance = null;
        }

    }
}
