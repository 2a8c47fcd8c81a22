/*
 * Loads a maze prefab by name from Resources, replaces the previous maze with an instance of it,
 * applies the maze's ambient light and gives the minimap its texture. Other code reaches the
 * active maze through Instance for its name, spawn points, gate and reflection probe.
 * SetCurrentMaze lets an existing Maze be registered without spawning one.
 */
namespace Ixnenor.MazeMilitia.Gameplaycode
{
    using UnityEngine;

    public class MazeManager : MonoBehaviour
    {
        public static MazeManager Instance;

        private Maze _currentMaze;
        private Texture2D _currentMinimap;
        private string currentMazeName;

        public string GetCurrentMazeName()
        {
            return currentMazeName;
        }
        public void EnableReflectionProbe(bool isEnable)
        {
            // Unity's bool conversion treats a destroyed maze as absent. If a probe exists, its
            // object is activated when needed, then the probe is enabled and rendered once.
            if (_currentMaze && _currentMaze.reflectionProbe != null)
	        {
                if (!_currentMaze.reflectionProbe.gameObject.activeInHierarchy)
	            {
                    _currentMaze.reflectionProbe.gameObject.SetActive(true);
	            }
                _currentMaze.reflectionProbe.enabled = true;
                _currentMaze.reflectionProbe.RenderProbe();
	        }
        }
        public void SpawnMaze(string mazeName)
        {
            GameObject currentMaze = Resources.Load<GameObject>(mazeName);
            
            DebugHelper.Log(mazeName + " maze Loaded" + (currentMaze != null ? currentMaze.name : string.Empty), GetType().Name);
            // The name is recorded even when the load fails, and in that case the old maze stays
            // in place.
            currentMazeName = mazeName;
            if (currentMaze != null)
            {
                DebugHelper.Log(mazeName + " maze is going to created", GetType().Name);
		        // The previous maze and its minimap texture are destroyed before the new maze is
		        // instantiated.
		        DestroyCurrentMaze();
                GameObject spawnedMaze = (GameObject)Instantiate(currentMaze);
                _currentMaze = spawnedMaze.GetComponent<Maze>();
                RenderSettings.ambientLight = _currentMaze.ambientLightColor;
            }
            currentMaze = null;
            SetMiniMapTexture();

        }

        public void SetMiniMapTexture()
        {
            // Only fills an empty minimap. The texture is loaded from Resources under the maze's
            // mazeName, and if none is found the minimap stays empty.
            if (GameManager.Instance.minimap.MapTexture == null)
	        {
                _currentMinimap = Resources.Load<Texture2D>(_currentMaze.mazeName);
                if (_currentMinimap != null)
                {
                    GameManager.Instance.minimap.MapTexture = _currentMinimap;
                    _currentMinimap = null;
                }
	        }
        }

        public Transform GetCurrenMazeSpawnPointsParent()
        {
            return _currentMaze.spawnPointsParent;
        }

        public Transform GetCurrentGateTarget()
        {
            return _currentMaze.gate;
        }
        public void SetCurrentMaze(Maze maze)
        {
            _currentMaze = maze;
        }

        private void DestroyCurrentMaze()
        {
            if (_currentMaze != null)
            {
                Destroy(_currentMaze.gameObject);
                Destroy(_currentMinimap);
            }
        }
        private void Awake()
        {
            // Each Awake overwrites Instance, so the last MazeManager to wake is the one used.
            Instance = this;
        }

        void OnDisable()
        {
        }
    }
}
