/*
 * The contract of the objects that WSingletonCreator makes: OnSingletonInit runs once, right after
 * the singleton is created and before its first caller receives it.
 */
namespace EvriDor {
    public interface ISingleton {
        /// <summary>
        /// Called once when the singleton is first created.
        /// </summary>
        void OnSingletonInit();
    }
}
