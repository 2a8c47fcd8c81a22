/*
 * Keeps one instantiated copy of each atlas prefab per Resources path and counts how many callers
 * hold it. Loading a path for the first time instantiates the prefab and sets the count to 1, and
 * loading a cached path adds one. RemoveAtlas takes one away, and at zero it drops the entry and
 * calls DestroyAtlas. An entry whose atlas was destroyed elsewhere compares equal to null and is
 * purged the next time that path is touched.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MovementEffects;


public class AtlasManager : MonoBehaviour {

    public bool dontDestroyOnLoad = true;
    private Dictionary<string,Atlas> _atlasesInUse = new Dictionary<string, Atlas> ();
    private Dictionary<string, int> _atlasLocks = new Dictionary<string, int>();

    public static AtlasManager Instance;

	
    public Atlas LoadAtlasAtPath(string atlasPath)
    {
        if(_atlasesInUse.ContainsKey(atlasPath))
        {
            if(_atlasesInUse[atlasPath] != null)
            {
                // Each hit adds a lock, which a matching RemoveAtlas call must release.
                _atlasLocks[atlasPath]++;
                return _atlasesInUse[atlasPath];
            }
            else
            {
                // The stale entry is purged and the caller gets null, so only a later call with
                // this path will load the atlas again.
                _atlasLocks.Remove(atlasPath);
                _atlasesInUse.Remove(atlasPath);
                return null;
            }
        }
        else
        {
            Atlas loadedAtlas = Resources.Load<Atlas>(atlasPath);
            // If nothing is found at the path, loadedAtlas is null and Instantiate throws before
            // the entry is added.
            _atlasesInUse.Add(atlasPath, Instantiate(loadedAtlas));
			if (dontDestroyOnLoad)
			{
            	// DontDestroyOnLoad on a component keeps that component's game object alive across
            	// scene loads.
            	DontDestroyOnLoad(_atlasesInUse[atlasPath]);
			}
            _atlasLocks.Add(atlasPath,1);
            return _atlasesInUse[atlasPath];
        }
    }

    public Atlas GetAtlasRefernce(string atlasPath)
    {
        Atlas returnAtlas = null;
        if(_atlasesInUse.ContainsKey(atlasPath))
        {
            returnAtlas = _atlasesInUse[atlasPath];
        }
        return returnAtlas;
    }

    public void LoadAtlasAtPathAsync(string atlasPath, Action<Atlas> actionOnAtlasLoad)
    {
        if(_atlasesInUse.ContainsKey(atlasPath))
        {
            if(_atlasesInUse[atlasPath] != null)
            {
                _atlasLocks[atlasPath]++;
                if (actionOnAtlasLoad != null)
                    actionOnAtlasLoad(_atlasesInUse[atlasPath]);
            }
            else
            {
                // As in the synchronous path, the stale entry is purged, and the callback is never
                // invoked.
                _atlasLocks.Remove(atlasPath);
                _atlasesInUse.Remove(atlasPath);
            }
        }
        else
        {
            // Two asynchronous requests for the same uncached path both start loads; the
            // second to finish reuses the atlas already added and takes another lock.
            Timing.RunCoroutine(LoadAsyncAtlas(atlasPath,(Atlas atlas) => {
                if (_atlasesInUse.ContainsKey(atlasPath) && _atlasesInUse[atlasPath] != null)
                {
                    _atlasLocks[atlasPath]++;
                }
                else
                {
                    _atlasesInUse[atlasPath] = Instantiate(atlas);
					if (dontDestroyOnLoad)
					{
						DontDestroyOnLoad(_atlasesInUse[atlasPath]);
					}
                    _atlasLocks[atlasPath] = 1;
                }

                if (actionOnAtlasLoad != null)
                    actionOnAtlasLoad(_atlasesInUse[atlasPath]);
            }));
        }
    }
    IEnumerator<float> LoadAsyncAtlas(string atlasPath, Action<Atlas> action)
    {
        ResourceRequest request = Resources.LoadAsync<Atlas>(atlasPath);

        while(!request.isDone)
        {
            // Yields once per frame until the request completes.
            yield return 0;
        }
        // When nothing loads at the path, action is never called, so the caller's callback never
        // runs and no lock is taken.
        if (request.asset != null)
        {
            action((request.asset as Atlas));
        }
    }

    public void RemoveAtlas(string atlasPath)
    {
        if(_atlasesInUse.ContainsKey(atlasPath))
        {
            if(_atlasesInUse[atlasPath] == null)
            {
                _atlasesInUse.Remove(atlasPath);
                _atlasLocks.Remove(atlasPath);
            }
            else
            {
                // Example: two loads give a count of 2. The first RemoveAtlas leaves 1, and the
                // second reaches 0, which removes both entries before DestroyAtlas unloads the
                // textures and destroys the object.
                _atlasLocks[atlasPath]--;
                if (_atlasLocks[atlasPath] <= 0)
                {
                    Atlas temp = _atlasesInUse[atlasPath];
                    _atlasesInUse.Remove(atlasPath);
                    _atlasLocks.Remove(atlasPath);
                    temp.DestroyAtlas();
                }
            }
        }
    }

    void Awake () {
        // A second manager leaves Instance unchanged and is not destroyed.
        if(Instance == null)
        {
            Instance = this;
        }
    }
}
