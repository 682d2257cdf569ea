/*
 * Pools up to Size copies of one prefab in a FIFO queue. Instantiate creates new objects until the
 * queue holds Size, then hands the oldest one back at the new position. Destroy never removes or
 * destroys anything: it deactivates a pooled object matched by name and renames it, so the pool
 * keeps its count. Clear is what really destroys the pooled objects and empties the queue.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace ObvaRix.Mars.Util
{
  public class ObjectBuffer
  {
    public ObjectBuffer(GameObject prefab, int size)
    {
      // The random prefix makes names from different buffers of the same prefab differ, which
      // matters because Destroy looks objects up by name.
      Id = RichRandom.RandomStringSimple(12) + "-" + prefab.name;
      Prefab = prefab;
      Size = size;

      objectPool = new Queue<GameObject>(size);
    }

    public string Id { get; private set; }
    public long InstantiateCount { get; private set; }
    public GameObject Prefab { get; private set; }
    public int Size { get; private set; }

    public void Fill([CanBeNull] GameObject parent = null)
    {
      // Each pass creates and at once deactivates an object, so an empty buffer of Size 3 ends
      // with three inactive objects; on a partly filled buffer the later passes recycle instead.
      for (int i = 0; i < Size; i++)
      {
        Destroy(Instantiate(parent));
      }
    }

    public void Clear()
    {
      for (int i = 0; i < Size; i++)
      {
        if (objectPool.IsNullOrEmpty())
          continue;

        var gameObject = objectPool.Dequeue();
        Object.Destroy(gameObject);
      }
    }

    public GameObject Instantiate([CanBeNull] GameObject parent = null)
    {
      return Instantiate(Vector3.zero, Quaternion.identity, parent);
    }

    [CanBeNull]
    public GameObject Instantiate(Vector3 p, Quaternion r, [CanBeNull] GameObject parent = null)
    {
      if (null == Prefab)
      {
        WxLogger.Warn("Can't instantiate null object in buffer: " + Id);

        return null;
      }

      // Once the queue is full, the oldest object is reused whether or not Destroy deactivated it.
      if (Size > objectPool.Count)
      {
        ++InstantiateCount;
        var newObject = Object.Instantiate(Prefab, p, r);
        newObject.name = "wx-buffer-" + Id + "-object-" + InstantiateCount;

        newObject.transform.position = p;
        newObject.transform.rotation = r;

        if (null != parent)
          newObject.transform.SetParent(parent.transform, true);

        objectPool.Enqueue(newObject);

        return newObject;
      }

      // we recycle the pooled object
      var dequeuedObject = objectPool.Dequeue();
      dequeuedObject.SetActive(true);
      dequeuedObject.transform.position = p;
      dequeuedObject.transform.rotation = r;

      if (null != parent)
        dequeuedObject.transform.SetParent(parent.transform, true);
      objectPool.Enqueue(dequeuedObject);

      return dequeuedObject;
    }

    public void Destroy(GameObject gameObject)
    {
      if (null == gameObject)
        return;

      // Matching compares names, so objects not in the queue are ignored; a recycled object keeps
      // its "-destroyed-" name, and that name is what matches next time.
      var found = objectPool.FirstOrDefault(o => null != o && o.name == gameObject.name);

      if (null == found)
        return;

      found.SetActive(false);
      found.name = "wx-buffer-" + Id + "-destroyed-" + RichRandom.RandomStringSimple();
      found.transform.position = Vector3.zero;
      found.transform.rotation = Quaternion.identity;
    }

    public void Destroy(MonoBehaviour context, GameObject gameObject, float after)
    {
      context.StartCoroutine(DestroyAfterImpl(gameObject, after));
    }

    private readonly Queue<GameObject> objectPool;

    private IEnumerator DestroyAfterImpl(GameObject gameObject, float after)
    {
      yield return new WaitForSeconds(after);

      Destroy(gameObject);
    }

    public override string ToString()
    {
      return Id;
    }
  }
}
