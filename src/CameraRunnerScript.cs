using UnityEngine;

public class CameraRunnerScript : MonoBehaviour {
    
    [SerializeField] Transform _toFollow;
    Vector3 _viewTarget = new Vector3();
    
    public static CameraRunnerScript Instance { get; private set; }
    
    public float ScreenShake { get; set; }
    [SerializeField] float _screenShakeDuration = 0.5f;
    [SerializeField] AnimationCurve _screenShakeProfile = AnimationCurve.Linear(0, 0, 1, 0.333f);
    public bool Follow { get; set; }
    
    public void CauseScreenShake() {
        ScreenShake = 1;
    }
    
    void Start() {
        Instance = this;
        ScreenShake = 0;
        _viewTarget = transform.position;
        Follow = true;
    }
    
    void Update() {
        if (_toFollow && Follow) {
            _viewTarget.x = _toFollow.position.x;
        }
        
        Vector3 curPos = _viewTarget;
        
        ScreenShake = Mathf.Clamp01(ScreenShake - Time.deltaTime / _screenShakeDuration);
        float magnitude = _screenShakeProfile.Evaluate(ScreenShake) * Random.value;
        float angle = Random.value * Mathf.PI * 2.0f;
        // combine the above two lines to get a screen shake on the X-Y plane
        curPos.x += Mathf.Cos(angle) * magnitude;  // X is toward the right of the screen.
        curPos.y += Mathf.Sin(angle) * magnitude;  // Y is toward the top of the screen.
        
        transform.position = curPos;
    }
}
