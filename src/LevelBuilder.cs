/*
 * Streams an endless level along x. Components ahead of the focus are spawned one per frame as
 * needed, and those left far behind are destroyed. Each new piece is picked by weighted random
 * choice among group prefabs allowed at the current height and difficulty. Its integer-truncated
 * end point becomes the next join point.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelBuilder : MonoBehaviour
{
    [SerializeField] private LevelPrefabGroup[] _prefabGroups;
    [SerializeField] private LevelComponent _startComponent;
    [SerializeField] private Transform _creationFocus;
    /// <summary>
    /// Maps world x to difficulty; by default difficulty rises linearly from 0 at x 0 to 1 at x
    /// 1000.
    /// </summary>
    [SerializeField] private AnimationCurve _difficultyProfile = AnimationCurve.Linear(0f, 0f, 1000f, 1f);
    [SerializeField] private int _minFloorY = -6;
    [SerializeField] private int _maxFloorY = 3;
    /// <summary>
    /// Distance behind the focus that a component's end must pass before it is destroyed, and
    /// distance ahead of the focus within which the next component is spawned.
    /// </summary>
    [SerializeField] private float _disposeBuffer = 50.0f;
    [SerializeField] private float _createBuffer = 100.0f;

    /// <summary>
    /// Reused scratch list of weight–prefab pairs, cleared on each spawn.
    /// </summary>
    private List<KeyValuePair<float, GameObject>> _spawnOptions = new List<KeyValuePair<float, GameObject>>();

    public Vector3 CurrentPoint { get; set; }
    public Queue<LevelComponent> ActiveComponents { get; private set; }

    public void Start()
    {
        ActiveComponents = new Queue<LevelComponent>();
        ActiveComponents.Enqueue(_startComponent);

        foreach (var group in _prefabGroups)
        {
            group.Init(_minFloorY, _maxFloorY);
        }
        
        CurrentPoint = _startComponent.WorldEndPoint;
    }

    public void Update()
    {
        var disposePos = _creationFocus.position.x;
        // Components are queued in spawn order, which is increasing x, so checking only the front
        // is enough, and the loop stops at the first component still near the focus.
        while (ActiveComponents.Count > 0 && ActiveComponents.Peek().WorldEndPoint.x < disposePos - _disposeBuffer)
        {
            var component = ActiveComponents.Dequeue();
            Destroy(component.gameObject);
        }

        // Spawns at most one component per frame; a large gap is filled over several frames.
        if (disposePos + _createBuffer >= CurrentPoint.x)
        {
            SpawnLevelComponent();
        }
    }

    private void SpawnLevelComponent()
    {
        _spawnOptions.Clear();

        float difficulty = _difficultyProfile.Evaluate(CurrentPoint.x);

        foreach (var group in _prefabGroups)
        {
            group.PopulateOptions(difficulty, CurrentPoint.y, _spawnOptions);
        }

        if (_spawnOptions.Count > 0)
        {
            float totalWeight = 0f;
            foreach (var kv in _spawnOptions)
            {
                totalWeight += kv.Key;
            }

            // Weighted pick: the total weight is scaled by a random fraction and weights are
            // subtracted in order until it drops to zero or below. For example, weights 2, 1 and 1
            // with a random 0.6 give 2.4: subtracting 2 leaves 0.4, and subtracting 1 leaves −0.6,
            // so the second prefab is picked.
            totalWeight *= UnityEngine.Random.value;
            GameObject spawnPrefab = null;
            for (int i = 0; i < _spawnOptions.Count && totalWeight > 0; ++i)
            {
                spawnPrefab = _spawnOptions[i].Value;
                totalWeight -= _spawnOptions[i].Key;
            }

            var component = ((GameObject)Instantiate(spawnPrefab)).GetComponent<LevelComponent>();
            component.gameObject.SetActive(true);
            component.SetToPoint(CurrentPoint);
            component.gameObject.isStatic = true;
            ActiveComponents.Enqueue(component);
            // The end point is truncated so later height checks and joins work with whole units.
            CurrentPoint = SimplifyV3(component.WorldEndPoint);

            // Difficulty is passed on to any component script that handles SetToDifficulty;
            // DontRequireReceiver keeps components without one from raising an error.
            component.gameObject.SendMessage("SetToDifficulty", difficulty, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            Debug.LogError("WTF??? NO LEVEL COMPONENT AVAILABLE FOR DIFFICULTY [" + difficulty + "] AT [" + CurrentPoint + "]!!!!!");
        }
    }

    private Vector3 SimplifyV3(Vector3 v)
    {
        // Casting to int truncates toward zero, so (12.7, −3.4, 0) becomes (12, −3, 0).
        return new Vector3((int) v.x, (int) v.y, (int) v.z);
    }

    [System.Serializable]
    public class LevelPrefabGroup
    {
        [SerializeField] private LevelPrefab[] _prefabs;
        [SerializeField] private string _name = string.Empty;

        public string Name { get { return _name; } }

        /// <summary>
        /// Shifts the allowed floor range by each prefab's ShiftY; with a floor range of −6 to 3
        /// and a ShiftY of 2, the prefab may start only where y is between −8 and 1.
        /// </summary>
        public void Init(int minFloorY, int maxFloorY) 
        {
            foreach (var prefab in _prefabs)
            {
                var shiftY = prefab.Prefab.GetComponent<LevelComponent>().ShiftY;
                prefab.MinY = minFloorY - shiftY;
                prefab.MaxY = maxFloorY - shiftY;
            }
        }

        public void PopulateOptions(float difficulty, float y, List<KeyValuePair<float, GameObject>> prefabs)
        {
            foreach (var prefabInfo in _prefabs)
            {
                // Weights of zero or below are dropped, so a prefab whose height range excludes y,
                // where SpawnChance returns −1, is never a candidate.
                float weight = prefabInfo.SpawnChance(difficulty, y);
                if (weight > 0.0f)
                {
                    prefabs.Add(new KeyValuePair<float, GameObject>(weight, prefabInfo.Prefab));
                }
            }
        }

        [System.Serializable]
        public class LevelPrefab
        {
            public GameObject Prefab;
            /// <summary>
            /// Spawn weight as a function of difficulty; the default gives every difficulty a
            /// weight of 1.
            /// </summary>
            public AnimationCurve ChanceProfile = AnimationCurve.Linear(0f, 1f, 1f, 1f);

            public int MinY { get; set; }
            public int MaxY { get; set; }

            public float SpawnChance(float difficulty, float y)
            {
                if (y >= MinY && y <= MaxY)
                {
                    return ChanceProfile.Evaluate(difficulty);
                }
                return -1f;
            }
        }
    }
}
