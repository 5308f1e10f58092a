/*
 * Builds a name-to-prefab lookup once in Awake from the inspector list, then resolves names
 * against it first and the device config's objects list second. Awake first drops repeated
 * references through a HashSet, then keeps the first prefab seen for each name and logs any later
 * one with the same name.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabHash : SingletonMonoBehaviour<PrefabHash>
{
    public List<GameObject> prefabs;
    // storage prefabs;
    private HashSet<GameObject> _prefabs;
    private HashSet<string> _names;
    private Dictionary<string, GameObject> _dicPrefabs;


    private void Awake()
    {
        _prefabs = new HashSet<GameObject>();
        _dicPrefabs = new Dictionary<string, GameObject>();
        _names = new HashSet<string>();
        foreach(GameObject go in prefabs)
        {
            _prefabs.Add(go);
        }

        int count = 0;
        foreach(GameObject prefab in _prefabs)
        {
            count++;
            // HashSet.Add returns false for a name already seen, so that prefab is logged and left
            // out of the dictionary; count numbers the deduplicated set, whose order need not
            // match the inspector list.
            if (_names.Add(prefab.name))
            {
                _dicPrefabs.Add(prefab.name, prefab);
            }
            else
            {
                DebugPanel.LogInfo("元素名有重复,index: " + count + ",name: " + prefab.name);
            }
        }
    }

    /// <summary>
    /// 按名字获取对应预制件
    /// </summary>
    /// <param name="theName">对应预制件的名字</param>
    /// <returns></returns>
    public GameObject GetPrefabByName(string theName)
    {
        GameObject result = null;
        _dicPrefabs.TryGetValue(theName, out result);
        // A miss falls back to the first config object whose name matches exactly; with no match
        // the result stays null.
        if (result == null)
        {
            DevicesConfig devConfig = UIController.Instance.devicesConfig;
            var list = devConfig.objects.FindAll(ele => ele.name.Equals(theName));
            if (list.Count > 0)
            {
                result = list[0];
            }
        }
        return result;
    }
}
