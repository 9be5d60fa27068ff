/*
 * Keeps one persistent manager whose own AudioSource plays a clip when it is idle. When that
 * source is busy, each extra clip gets a new OneShotSound prefab instance, parented under the
 * manager.
 */
using UnityEngine;

// this allows for the sound to be played from anywhere
[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour {

	public static SoundManager Instance;
	
	[SerializeField]
	private GameObject _oneShotSoundPrefab;
	private AudioSource _source;
	
	private void Awake() {
        // A second manager, such as one in a reloaded scene, destroys itself so that Instance
        // stays the first.
        if (Instance != null && Instance != this) {
            Destroy(gameObject);
            return;
        } else {
            Instance = this;
        }
		DontDestroyOnLoad(gameObject);
		_source = GetComponent<AudioSource>();
	}

    public void Play(AudioClip clip, bool loop = false) {
        if (clip != null) {
			if(!_source.isPlaying) {
				_source.clip = clip;
				_source.loop = loop;
				_source.Play();
			}
			else {
				var prefab = Instantiate(_oneShotSoundPrefab, Vector3.zero, Quaternion.identity) as GameObject;
				prefab.transform.parent = this.transform;
				var oneShot = prefab.GetComponent<OneShotSound>();
				oneShot.Source.clip = clip;
				oneShot.Source.loop = loop;
				oneShot.Source.Play();
			}
		} else {
            // A null clip only logs an error; nothing plays.
            Debug.LogError("Clip is null in SoundManager.Play");
        }
    }
}
