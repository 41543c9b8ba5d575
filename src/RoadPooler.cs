/*
 * Keeps a growing pool of road pieces. Start lays pooledAmount copies end to end 400 apart on x
 * (0, 400, 800, ...). GetPooledObject returns the first inactive one, or instantiates and adds a
 * new copy.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoadPooler : MonoBehaviour {
    public GameObject pooledObject;
    public int pooledAmount;
    public List<GameObject> pooledObjects;
    Vector3 initpos = new Vector3(0f, 0f, 0f);
    float roadlength = 400f;
    void Start() {
        pooledObjects = new List<GameObject>();
        for (int i = 0; i < pooledAmount; i++) {
            GameObject obj = Instantiate(pooledObject, initpos, Quaternion.identity);
            pooledObjects.Add(obj);
            initpos.x += roadlength;
        }
    }

    public GameObject GetPooledObject() {
        for (int i = 0; i < pooledObjects.Count; i++) {
            if (!pooledObjects[i].activeInHierarchy)
            {
                return pooledObjects[i];
            }
        }

        GameObject obj = Instantiate(pooledObject);
        pooledObjects.Add(obj);
        return obj;
    }
}
