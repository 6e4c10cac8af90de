using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base class for name-to-hash lookups, which subclasses fill in Init.
/// </summary>
public abstract class AbstractHashIDs : MonoBehaviour
{
	protected Dictionary<string, int> hashes;
	
	protected virtual void Awake()
	{
		// Creates the initial dictionary
		// Refer to: http://forum.unity3d.com/threads/3693-State-Management-with-hashes
		hashes = new Dictionary<string, int>();
		// Init runs after the dictionary is created, so overrides can add entries directly.
		Init();
	}

	//this is the virtual class that is called to initialize all hashes
	public virtual void Init()
	{}

    public int GetHashID(string name)
    {
        if (hashes.ContainsKey(name))
        {
            return hashes[name];
        }
        else
        {
            Debug.LogError("The key " + name + " is not present in the HashIDs script. Check the script and the Mecanim state machine");
            // 0 means missing; it is logged rather than thrown.
            return 0;
        }
    }
}
