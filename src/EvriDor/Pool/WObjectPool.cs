/*
 * Keeps inactive GameObjects grouped by name so they can be reused instead of instantiated again.
 * GetObj hands out a stored instance when one exists. Otherwise it loads the prefab through the
 * ResourcesManager once, caches it, and instantiates a copy named after the key. RecycleObj parks
 * an object under the shared parent, deactivates it and files it by its current name, so an object
 * renamed after GetObj goes back into a different list.
 */
using System.Collections.Generic;
using UnityEngine;
using EvriDor.Managers;

namespace EvriDor.Pool {
    public class WObjectPool : WSingleton<WObjectPool> {
        /// <summary>
        /// 资源池
        /// </summary>
        private Dictionary<string, List<GameObject>> pool;
        /// <summary>
        /// 预制体
        /// </summary>
        private Dictionary<string, GameObject> prefabs;
        /// <summary>
        /// 作为作池是不能被实例化的，不然作池就无法保证了
        /// </summary>
        private WObjectPool() {
            // Both maps live as long as the singleton: pool holds the parked instances per name,
            // and prefabs holds one loaded prefab per name.
            pool = new Dictionary<string, List<GameObject>>();
            prefabs = new Dictionary<string, GameObject>();
        }

        /// <summary>
        /// 用来存取资源统一的父节点
        /// </summary>
        public GameObject ObjectPool { get; set; }

        void Start () {
            // 项目是会有单例的管理物体，所以在start里实例化不会犯迷糊
            ObjectPool = new GameObject();
            ObjectPool.name = "ObjectPool";
        }

        /// <summary>
        /// 从对象池中获取一个对象
        /// </summary>
        /// <returns></returns>
        public GameObject GetObj(string objName) {
            GameObject obj = null;
            //未实例化时有两种情况，存取中没有该资源，有该资源但已经全部取空了
            //如果池中有这个对象
            if (pool.ContainsKey(objName) && pool[objName].Count > 0) {
                // Takes the first stored instance. It is activated before it leaves the list, and
                // its parent stays the pool node.
                obj = pool[objName][0];
                obj.SetActive(true);
                //在池中移除该对象
                pool[objName].Remove(obj);
                return obj;
            }
            //池中没有该对象，实例为新的对象
            GameObject prefab = null;
            if (prefabs.ContainsKey(objName)) {
                prefab = prefabs[objName];
            }
            else {
                prefab = WSingleton<ResourcesManager>.Instance.CreateGameObject(objName);
                // Each prefab is loaded once per name and shared by GetObj and GetPrefab.
                prefabs.Add(objName, prefab);
            }
            obj = GameObject.Instantiate(prefab);
            obj.name = objName;
            return obj;
        }

        /// <summary>
        /// 存放一个对象到对象池中
        /// </summary>
        /// <param name="obj"></param>
        public void RecycleObj(GameObject obj) {
            obj.transform.SetParent(ObjectPool.transform);
            obj.SetActive(false);
            // An object with a name not seen before starts its own list.
            if (pool.ContainsKey(obj.name)) {
                pool[obj.name].Add(obj);
            }
            else {
                pool.Add(obj.name, new List<GameObject>() { obj });
            }
        }

        /// <summary>
        /// 返回预制体
        /// </summary>
        /// <param name="objName"></param>
        /// <returns></returns>
        public GameObject GetPrefab(string objName) {
            GameObject prefab = null;
            if (prefabs.ContainsKey(objName)) {
                prefab = prefabs[objName];
            }
            else {
                prefab = WSingleton<ResourcesManager>.Instance.CreateGameObject(objName);
                prefabs.Add(objName, prefab);
            }
            return prefab;
        }
    }
}
