/*
 * Base for MonoBehaviour singletons. Instance creates the object through WSingletonCreator on
 * first use and keeps it in a static field for each closed type. OnDestroy clears that field, so
 * the next access creates a new one. The path attributes carry a hierarchy path string given on
 * the class declaration.
 */
using System;
using UnityEngine;

namespace EvriDor {
    [AttributeUsage(AttributeTargets.Class)]
    public class WMonoSingletonPath : Attribute {
        private string mPathInHierarchy;

        public WMonoSingletonPath(string pathInHierarchy) {
            mPathInHierarchy = pathInHierarchy;
        }

        public string PathInHierarchy {
            get { return mPathInHierarchy; }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class WMonoSingletonAttribute : WMonoSingletonPath {
        public WMonoSingletonAttribute(string pathInHierarchy)
            : base(pathInHierarchy) {
        }
    }
    
    public abstract class WMonoSingleton<T> : MonoBehaviour, ISingleton where T : WMonoSingleton<T> {
        /// <summary>
        /// Static per T, so each derived type holds its own instance.
        /// </summary>
        protected static T mInstance;

        protected WMonoSingleton() { }

        public static T Instance {
            get {
                // Unity's overloaded equality makes a destroyed object compare equal to null, so a
                // destroyed instance is also recreated here.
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
                // In unit test mode the object and every ancestor up to the root are destroyed at
                // once and the field is cleared straight away. Otherwise Destroy waits until the
                // end of the frame, and OnDestroy clears the field.
                var currentGo = transform;
                while(currentGo != null) {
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
