/*
 * Reuses GameObjects through one queue of inactive instances per string type. When the queue is
 * empty, it instantiates from a template object or a Resources prefab. Spawn takes an object from
 * the queue, and Despawn resets, hides and returns it. The SpawnInList and DespawnList variants
 * also track live objects in a caller's list.
 */
using ElneRo;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviourSingleton<PoolManager>
{
    /// <summary>
    /// A type's queue is created by its first Spawn; Despawn ignores types that have no queue yet.
    /// </summary>
    private Dictionary<string, Queue<GameObject>> m_PoolDict = new Dictionary<string, Queue<GameObject>>();

    #region 풀 매니저(리스트 주입)

    public GameObject SpawnInList(string type, GameObject obj, List<GameObject> list)
    {
        GameObject go = Spawn(type, obj);
        list.Add(go);

        return go;
    }
    public GameObject SpawnInList(string type, string path, List<GameObject> list)
    {
        GameObject go = Spawn(type, path);
        list.Add(go);

        return go;
    }
    #endregion 풀 매니저(리스트 주입)

    public GameObject Spawn(string type, GameObject obj)
    {
        GameObject go = null;

        if (m_PoolDict.ContainsKey(type) == false)
        {
            Queue<GameObject> queue = new Queue<GameObject>();
            m_PoolDict.Add(type, queue);
        }

        if (m_PoolDict[type].Count > 0)
        {
            go = m_PoolDict[type].Dequeue();
            // A queued object destroyed in the meantime compares equal to null in Unity and is
            // replaced by a fresh instance.
            if (go == null)
            {
                go = Instantiate(obj);
            }
        }
        else
        {
            go = Instantiate(obj);
        }

        // Spawn never reactivates the object, so one taken from the queue is still inactive from
        // Despawn and the caller must enable it.
        if (go != null)
        {
            // The copy takes the template's parent, local position, scale and RectTransform size,
            // so the template must have a RectTransform.
            go.transform.SetParent(obj.transform.parent);
            go.transform.localPosition = obj.transform.localPosition;
            go.transform.localScale = obj.transform.localScale;
            if (go.GetComponent<RectTransform>() == null)
            {
                go.AddComponent<RectTransform>();
            }
            go.GetComponent<RectTransform>().sizeDelta = obj.GetComponent<RectTransform>().sizeDelta;
        }

        return go;
    }

    public GameObject Spawn(string type, string path, Transform target = null)
    {
        GameObject go = null;

        if (m_PoolDict.ContainsKey(type) == false)
        {
            Queue<GameObject> queue = new Queue<GameObject>();
            m_PoolDict.Add(type, queue);
        }

        if (m_PoolDict[type].Count > 0)
        {
            go = m_PoolDict[type].Dequeue();
            if (go == null)
            {
                GameObject prefab = Resources.Load(path) as GameObject;
                go = Instantiate(prefab);
            }
        }
        else
        {
            GameObject prefab = Resources.Load(path) as GameObject;
            go = Instantiate(prefab);
        }

        if (go != null)
        {
            // Without a target the object keeps whatever parent and transform it had, such as the
            // pool manager after a despawn.
            if (target != null)
            {
                go.transform.SetParent(target);
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = new Vector3(1, 1, 1);
            }
        }

        return go;
    }

    public void Despawn(string type, GameObject obj, bool backToParent = true)
    {
        if (m_PoolDict.ContainsKey(type))
        {
            m_PoolDict[type].Enqueue(obj);
            // IReset lets the pooled object clear its own state before it is hidden.
            IReset iReset = obj.GetComponent<IReset>();
            if (iReset != null)
            {
                iReset.Reset();
            }

            obj.SetActive(false);
            
            if(backToParent)
                obj.transform.SetParent(transform);
        }
    }

    public void DespawnList(string type, List<GameObject> list)
    {
        for(int i = 0; i < list.Count; i++)
        {
            Despawn(type, list[i], true);
        }
        list.Clear();
    }

    public void ClearAll()
    {
        // Only the queues are dropped; pooled objects are not destroyed and stay in the scene.
        m_PoolDict.Clear();
    }
}
