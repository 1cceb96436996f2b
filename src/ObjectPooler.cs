/*
 * Keeps a fixed set of inactive copies of each prefab per tag, created in Start, and reuses them
 * in rotation. A spawn takes the oldest copy from the queue, activates it, hands it the spell
 * through IPooledSpell and puts it back at the end. A pool of size n therefore reuses a copy after
 * n spawns, even if that copy is still active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


using UnityEngine.UI;

public class ObjectPooler : MonoBehaviour
{
    //Util https://gamedev.stackexchange.com/questions/124334/object-pooling-in-c-sharp
    #region Singleton
    public static ObjectPooler Instance;
    #endregion

    [System.Serializable]
    public class Pool
    {
        public string tag;
        public GameObject prefab;
        public int size;
    }

    public List<Pool> pools;

    public Dictionary<string, Queue<GameObject>> poolDictionary;

    PlayerDeck _deck;

    private void Awake()
    {
        Instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        _deck = MagicManager.Instance.Deck;
        // Each pool's tag becomes a key; Dictionary.Add throws if two pools share a tag.
        poolDictionary = new Dictionary<string, Queue<GameObject>>();

        foreach (var pool in pools)
        {
            Queue<GameObject> objectPool = new Queue<GameObject>();
            for (int i = 0; i < pool.size; i++)
            {
                GameObject obj = Instantiate(pool.prefab, transform);
                obj.SetActive(false);
                objectPool.Enqueue(obj);
            }

            poolDictionary.Add(pool.tag, objectPool);
        }
    }

#nullable enable
    public GameObject? SpawnSpell(string tag, Vector3 position, Quaternion rotation, Spell spell)
    {
        if (!poolDictionary.ContainsKey(tag))
        {
            print("Tag" + tag + "does not exists");
            return null;
        }
        // Spells whose first key is not "line" are spawned from the pool named by that key through
        // the overload below, and nothing is returned.
        if (spell.keys[0] != "line")
        {
            SpawnSpell(spell.keys[0]);
            return null;
        }

        GameObject objToSpawn = poolDictionary[tag].Dequeue();
        objToSpawn.SetActive(true);
        objToSpawn.transform.SetPositionAndRotation(position, rotation);

        //Simulate particle
        IPooledSpell pooledObj = objToSpawn.GetComponent<IPooledSpell>();
        pooledObj.OnObjectSpawn(spell);

        poolDictionary[tag].Enqueue(objToSpawn);
        return objToSpawn;
    }

#nullable disable
    public void SpawnSpell(string tag)
    {
        GameObject objToSpawn = poolDictionary[tag].Dequeue();
        objToSpawn.SetActive(true);

        //Simulate particle
        IPooledSpell pooledObj = objToSpawn.GetComponent<IPooledSpell>();
        // Spell data comes from the deck under the same tag, and the copy keeps its last position.
        pooledObj.OnObjectSpawn(_deck.GetSpellFromDictionary(tag));

        poolDictionary[tag].Enqueue(objToSpawn);
    }
}
