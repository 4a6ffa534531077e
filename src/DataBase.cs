/*
 * Keeps an in-memory store of JSON tables, one id-keyed dictionary per row type derived from
 * DbBaseData. LoadLocalData reads a Resources text asset, and the LoadData coroutine reads one
 * from an asset bundle. Both parse the text into rows, call InitData on each row and register the
 * table once per type. HasData and GetData find rows through GetDataDictionary, and CleanDatabase
 * empties the whole store.
 */
using System;
using System.Collections.Generic;
using melbeVo;
using UnityEngine;
using System.Collections;
using AssetBundles;
public class DataBase {
    /// <summary>
    /// Values are boxed Dictionary&lt;string, T&gt; instances, which GetDataDictionary casts back
    /// to the requested row type.
    /// </summary>
    private static Dictionary<Type, System.Object> m_dbs = new Dictionary<Type, System.Object>();
    public static string JsonFilaPath = "";


    public static void LoadLocalData<T>(string fileName) where T:DbBaseData
    {
        try
        {
            var asset = Resources.Load<TextAsset>(JsonFilaPath + fileName);

            if (asset == null || string.IsNullOrEmpty(asset.text))
            {
                Debug.LogError("数据库文件加载失败 " + fileName);
                return;
            }
            // Parsing comes before the duplicate-table check, so reloading a type that is already
            // stored parses the whole file and then only warns.
            List<T> dataList = LitJson.JsonMapper.ToObject<List<T>>(asset.text);

            if (m_dbs.ContainsKey(typeof(T)))
            {
                Debug.LogWarning("已经添加该数据库");
                return;
            }
            Dictionary<string, T> mdic = new Dictionary<string, T>();
            for (int i = 0; i < dataList.Count; ++i)
            {
                dataList[i].InitData();

                // On a duplicate id the first row is kept and later ones are logged and skipped,
                // with an extra hint when the id is "0"; for example ids "1", "2", "1" store two
                // rows.
                if (mdic.ContainsKey(dataList[i].id))
                {
                    if (dataList[i].id.Equals("0"))
                    {
                        Debug.LogError(fileName + "配置有id字段为0，请检查配置" + dataList[i].id);
                    }
                    Debug.LogError(fileName + "已经包含了" + dataList[i].id);
                    continue;
                }
                mdic.Add(dataList[i].id, dataList[i]);
            }
            m_dbs.Add(typeof(T), mdic);
        }
        catch (Exception e)
        {
            // Any failure is logged here; since registration is the last step, T stays
            // unregistered after an error.
            Debug.LogError("数据表加载错误 " + e);
        }
    }

    

    public static IEnumerator LoadData<T>(string assetBundle, string fileName) where T : DbBaseData
    {
        TextAsset asset = null;
        yield return AssetBundleManager.CoroutineLoadAsset(assetBundle, fileName, typeof(TextAsset), (request) =>
        {
            var loaded = request.GetAsset<TextAsset>();
            if (loaded != null)
            {
                asset = loaded;
            }
        });
        yield return asset;

        // Covers both a load whose callback got no asset and an empty file; nothing is registered
        // in either case.
        if (asset == null || string.IsNullOrEmpty(asset.text))
        {
            Debug.LogError("数据库文件加载失败 " + fileName + " 在 "+assetBundle);
            yield return null;
            yield break;
        }
        // Reports progress 1.0 for this table before its JSON is parsed.
        Facade.instance.DispatchEvent(new CEvent(Enum_BundleEvent.BundlerDownloading.ToString(),
        new object[] { "加载数据表数据 " + fileName, 1.0f }));

        List<T> dataList = LitJson.JsonMapper.ToObject<List<T>>(asset.text);

        if (m_dbs.ContainsKey(typeof(T)))
        {
            Debug.LogWarning("已经添加该数据库");
            yield break;
        }
        Dictionary<string, T> mdic = new Dictionary<string, T>();
        for (int i = 0; i < dataList.Count; ++i)
        {
            dataList[i].InitData();

            if (mdic.ContainsKey(dataList[i].id))
            {
                if (dataList[i].id.Equals("0"))
                {
                    Debug.LogError(fileName + "配置有id字段为0，请检查配置" + dataList[i].id);
                }
                Debug.LogError(fileName + "已经包含了" + dataList[i].id);
                continue;
            }
            mdic.Add(dataList[i].id, dataList[i]);
        }
        m_dbs.Add(typeof(T), mdic);
    }

    public static void CleanDatabase()
    {
        m_dbs.Clear();
    }

    //拿到一個表 裏面包含了好多 代表一行的dbbasedata
    public static Dictionary<string, T> GetDataDictionary<T>() where T : DbBaseData
    {
        // Null means no table of any type is loaded; a missing type in a non-empty store gets a
        // new empty dictionary, so callers see no error for it.
        if (m_dbs.Count < 1)
        {
            DebugTool.LogError("数据库没有表格数据");
            return null;
        }
        if (m_dbs.ContainsKey(typeof(T)))
        {
            return m_dbs[typeof(T)] as Dictionary<string, T>;
        }

        return new Dictionary<string, T>();
    }

    public static bool HasData<T>(string id) where T : DbBaseData
    {
        // Given that rule, this message appears only when the whole store is empty, not when just
        // T is missing.
        Dictionary<string, T> mdic = GetDataDictionary<T>();
        if (mdic == null)
        {
            // 数据库未加载
            Debug.LogError(string.Format("数据库 {0} 尚未加载，请检查资源", typeof(T).ToString()));
            return false;
        }
        return mdic.ContainsKey(id);
    }

    public static T GetData<T>(string id) where T : DbBaseData
    {
        // Returns null, the default of a class type, for an empty id, a missing table or a missing
        // id, each with a log.
        if (string.IsNullOrEmpty(id))
        {
            Debug.LogError("输入的数据库查询ID为空");
            return default(T);
        }
        Dictionary<string, T> mdic = GetDataDictionary<T>();
        if (mdic != null && mdic.ContainsKey(id))
        {
            return mdic[id];
        }
        else
        {
            Debug.LogError("数据库" + typeof(T).ToString() + "当中不包含id" + id);
        }
        return default(T);
    }
}
