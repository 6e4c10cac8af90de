using UnityEngine;
using System.Collections.Generic;
using System.Linq;



/* This generic pool is used for pooling object:
 * Objects instantiated by the pool and destroyed by the pool are handled by 
 * the InitPool() and ClearPool() functions, respectively
*/

public class PoolManager : MonoBehaviour {

	public int startingObjects = 2;
	public int maxObjectsHardLimits = 10;
	public PoolObject[] prefab; //make from prefab
	public bool randomInstantiation;

	public bool initializeOnStart;

	public bool hardLimit ;
	protected bool isPoolInitialized;

	// Watch for performance issues:
	// For the Pool to be the fastest, this list should never be full 
	// and we should not have to increase list capacity
	protected List<PoolObject> free;

	// Keep track on pulled prefabs
	protected Dictionary<int, PoolObject> used;

	void Start()
	{
		if (initializeOnStart)
			InitPool();
	}

	// Could be executed on Start()
	public virtual void InitPool(){
		if (isPoolInitialized)
			return;

		// Set before filling so that CreateObj, which refuses an uninitialized pool, works inside
		// the loop below.
		isPoolInitialized = true;

		//Verify
		if(free == null)
			free = new List<PoolObject>(startingObjects);

		if(used == null)
			used = new Dictionary<int,PoolObject>(startingObjects); // keeps track of objects ids that could be used, this helps whith dictionary busquedas

		int ix = 0;
		// Without random choice, the first prefab.Length objects take one of each prefab, then ix
		// cycles from 1, e.g. 3 prefabs and 5 objects give indices 0,1,2,1,2.
		for(int i = 0; i < startingObjects; i++){
			if(randomInstantiation)
			{
				CreateObj();
			}else{
				if (i < prefab.Length)
					CreateObj(i);
				else {
					ix++;
					if (ix >= prefab.Length)
						ix = 0;
					CreateObj (ix);
				}
			}
		}

	}

	/* Creates an object and adds it to the Pool's free list
	 */
	public virtual bool CreateObj()
	{
		int index = 0;
		if(prefab.Length > 1)
			index = Random.Range(0, prefab.Length);

		return CreateObj(index);
	}

	/* Creates an object and adds it to the Pool's free list
	 */
	public virtual bool CreateObj(int prefabIndex)
	{
		// Returns false with nothing created for an uninitialized pool or an index past the prefab
		// array.
		if(!isPoolInitialized || prefabIndex >= prefab.Length)
			return false;

		PoolObject obj = (PoolObject)Instantiate(prefab[prefabIndex]);

		// Hide game object, hide it even in the editor
		obj.gameObject.SetActive(false);

		// addobject to free list
		free.Add(obj);
		// attatch to pool
		obj.transform.parent = transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localRotation = Quaternion.identity;

		return true;
	}
		
	/* Pops an object from the free list if there is one available on the stack
	 * Adds the object to the used list
	 * Activates the game GameObject and attaches the PoolObject's release
	 * event to our ReleaseObject() method delegate
	 * 
	 * Returns the PoolObject or NULL if the pool is uninitialized.
	 */
	public virtual PoolObject GetObject()
	{
		if (!isPoolInitialized)
			return null;

		// If we have no free objects, create one so somebody can have this one
		if(free.Count == 0 ){
			// The object created here is the one free[0] hands out below.
			CreateObj();

			if (hardLimit && used.Count > maxObjectsHardLimits) {
				PoolObject oldest = used.Values.First ();
				used.Remove (oldest.GetInstanceID ());
				Destroy (oldest.gameObject);
			}
		}


		PoolObject obj = free[0];

		// Add to used list
		used.Add(obj.GetInstanceID(), obj);
		// Remove from free list
		free.RemoveAt(0);

		// Subscribe to the PoolObject OnReleaseEvent
		obj.onRelease += ReleaseObject;

		// Activate the game object in the hierarchy (usefull for enabling renederer, colliders, etc)
		obj.gameObject.SetActive(true);

		return obj;
	}

	/* Releases an object and adds it back to the Pool's free list if it was actually
	 * created by the pool, otherwise the object is discarded
	 * 
	 * Returns true if the object was taken back by the pool
	 */
	public virtual bool ReleaseObject(PoolObject obj) 
	{
		if (isPoolInitialized) {
			// Objects not in used, whether foreign or already released, return false and are never
			// added to free twice.
			if (used.ContainsKey (obj.GetInstanceID ())) {
				// Reset the position
				obj.transform.parent = transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;

				// Remove from list of used objects
				used.Remove (obj.GetInstanceID ());

				// Add to free list
				free.Add (obj);

				// Unsubscribe from the PoolObject OnReleaseEvent
				obj.onRelease -= ReleaseObject;

				return true;
			}
		}

		return false;
	}

	/* Destroys the Pool
	 */
	public virtual void ClearPool()
	{
		if (used != null){
			used.Values.ToList().ForEach(delegate(PoolObject o) 
				{ 
					Destroy(o.gameObject); 
				});
			used.Clear();
		}

		if(free != null){
			// Walks backwards so RemoveAt does not shift the items still to visit.
			for(int i = free.Count - 1; i >= 0; i--){
				PoolObject p = free[i];
				free.RemoveAt(i);
				Destroy(p.gameObject);
			}
		}
	}

	// Make sure to clean up the pool when the pool is destroyed
	void OnDestroy(){
		ClearPool();
	}
}
