/*
 * Pins this object to a point of the camera's view, given as screen percentages plus offsets, and
 * at Start scales chosen transforms to the current view width. The width ratio comes from
 * GetScreenInUnits against the base width in UIElementAnchor. The position comes from
 * ScreenPoint.Position and is set either once in Start or in every LateUpdate, so the object can
 * follow a moving camera.
 */
using UnityEngine;

public class AnchorToScreen : MonoBehaviour {
    [SerializeField]
    private ScreenPoint _anchor = new ScreenPoint();

    [SerializeField]
    private Camera                  _camera;
    [SerializeField]
    private bool                    _scale              = true;
    [SerializeField]
    private Transform[]             _scaleThese;
    [SerializeField]
    private bool                    _useLateUpdate      = true;
    private float                   _widthUnitConversion;
    private Transform               _childTransform;

    private void Start() {
        // Falls back to the main camera when none is assigned; GetScreenInUnits needs a camera, so
        // this must come first.
        if (_camera == null) {
            _camera = Camera.main;
        }

        GetScreenInUnits();

        if (_scale) {
            float conversionMultiplier = _widthUnitConversion;
            // Listed transforms take priority, and the first child is scaled only when the list is
            // empty. X and y grow by the width ratio alone, so proportions hold, and z is left as
            // it is.
            if (_scaleThese.Length > 0) {
                for (int i = 0; i < _scaleThese.Length; i++) {
                    Vector3 localScale = _scaleThese[i].localScale;
                    _scaleThese[i].localScale = new Vector3(localScale.x * conversionMultiplier, localScale.y * conversionMultiplier, localScale.z);
                }
            } else {
                _childTransform = transform.GetChild(0);
                Vector3 localScale = _childTransform.localScale;
                _childTransform.localScale = new Vector3(localScale.x * conversionMultiplier, localScale.y * conversionMultiplier, localScale.z);
            }
        }

        if (!_useLateUpdate) {
            Vector2 screenPoint = _anchor.Position(_camera);
            // Only x and y come from the anchor; z keeps the object's own depth.
            Vector3 toScreenPoint = transform.position;
            toScreenPoint.x = screenPoint.x;
            toScreenPoint.y = screenPoint.y;
            transform.position = toScreenPoint;
        }
    }

    public void LateUpdate() {
        if (_useLateUpdate) {
            Vector2 screenPoint = _anchor.Position(_camera);
            Vector3 toScreenPoint = transform.position;
            toScreenPoint.x = screenPoint.x;
            toScreenPoint.y = screenPoint.y;
            transform.position = toScreenPoint;
        }
    }

    private void GetScreenInUnits() {
        float cameraWidth = _camera.ViewportToWorldPoint(Vector3.one).x - _camera.ViewportToWorldPoint(Vector3.zero).x;
        // A view 25.38 units wide gives a multiplier of about 1.1.
        _widthUnitConversion = cameraWidth / UIElementAnchor.BASE_SCREEN_WIDTH_UNITS;
    }
}
