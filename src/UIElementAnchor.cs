/*
 * Snaps an element to one screen edge at Start and rescales it for screens whose view width
 * differs from the base layout. The parent moves to the chosen edge on one axis. Its first child
 * is scaled by the width ratio, then either has its designed offset stretched by the ratio or is
 * pushed inward by half its mesh size so its edge meets the screen edge. The ratios come from
 * GetScreenInUnits and are exposed through the properties once Start has run; before that they
 * read zero.
 */
using UnityEngine;

public class UIElementAnchor : MonoBehaviour {
    /// <summary>
    /// The base layout is 1136 by 640 pixels at about 49.24 pixels per unit, which gives the
    /// 23.0714 by 12.99798 unit sizes below.
    /// </summary>
    public const float BASE_SCREEN_WIDTH = 1136f;
    public const float BASE_SCREEN_HEIGHT = 640f;
    public const float BASE_SCREEN_WIDTH_UNITS = 23.0714f;
    public const float BASE_SCREEN_HEIGHT_UNITS = 12.99798f;
    public const float BASE_PIXELS_PER_UNIT = 49.23845f;
	
	[SerializeField]
	private AnchorPosition 	_anchorPosition;
	[SerializeField]
	private bool 			        _scale;
	[SerializeField]
	private bool 			        _offset;
    private float 		        _widthUnitConversion;
    private float 		        _heightUnitConversion;
    private Camera		        _mainCam;
	private Transform 		    _childTransform;
	/// <summary>
	/// Set only when the child has a MeshFilter; without one, and with _offset off, the child keeps
	/// its position.
	/// </summary>
	private Mesh 			        _childMesh;

    public float WidthUnitConversion { get { return _widthUnitConversion; } }
    public float HeightUnitConversion { get { return _heightUnitConversion; } }

    private void Start() {
		_mainCam = Camera.main;
        GetScreenInUnits();

		_childTransform = transform.GetChild(0);
		if(_childTransform.GetComponent<MeshFilter>() != null) {
			_childMesh = _childTransform.GetComponent<MeshFilter>().mesh;
		}
		
		if (_scale) {
		    // Both axes use the width ratio, so the element keeps its proportions; the height
		    // ratio is used only for offsets on the Top and Bottom anchors.
		    float conversionMultiplier = _widthUnitConversion; 
			Vector3 localScale = _childTransform.localScale;
            _childTransform.localScale = new Vector3(localScale.x * conversionMultiplier, localScale.y * conversionMultiplier, localScale.z);
        }
        
        // Any anchor value other than these four leaves both parent and child where they are.
        switch(_anchorPosition) {
            case(AnchorPosition.Right): {
                // Only x moves, to the right edge of the camera's view; y and z stay.
                transform.position = new Vector3(Camera.main.ViewportToWorldPoint(new Vector3(1, 0, 0)).x, transform.position.y, transform.position.z);

                if (_offset) {
					// With _offset, the designed x offset is stretched by the width ratio; for
					// example, -3 at ratio 1.1 becomes -3.3.
					_childTransform.localPosition = new Vector3(_childTransform.localPosition.x * _widthUnitConversion,
					                                                             _childTransform.localPosition.y, 
					                                                             _childTransform.localPosition.z);
				}
				else if (_childMesh != null) {
					// Otherwise the child moves left by half its scaled mesh width. For example,
					// width 2 at scale 1.1 gives -1.1, so a mesh centred on its pivot ends flush
					// with the right edge.
					_childTransform.localPosition = new Vector3(-(_childMesh.bounds.size.x/2) * _childTransform.localScale.x, 
					                                                             _childTransform.localPosition.y, 
					                                                             _childTransform.localPosition.z);
                }
            }
            break;
            
            case(AnchorPosition.Left): {
				transform.position = new Vector3(Camera.main.ViewportToWorldPoint(Vector3.zero).x, transform.position.y, transform.position.z);

                if (_offset) {
					_childTransform.localPosition = new Vector3(_childTransform.localPosition.x * _widthUnitConversion,
					                                                             _childTransform.localPosition.y, 
					                                                             _childTransform.localPosition.z);
				}
				else if(_childMesh != null) {
					// Mirror of the Right case: half the scaled width to the right, so the mesh's
					// left edge meets the screen edge.
					_childTransform.localPosition = new Vector3((_childMesh.bounds.size.x/2) * _childTransform.localScale.x, 
					                                                             _childTransform.localPosition.y, 
					                                                             _childTransform.localPosition.z);
                }
            }
            break;
                        
            case(AnchorPosition.Top): {
                transform.position = new Vector3(transform.position.x, Camera.main.ViewportToWorldPoint(new Vector3(0, 1, 0)).y, transform.position.z);

                if (_offset) {
					_childTransform.localPosition = new Vector3(_childTransform.localPosition.x, 
					                                                             _childTransform.localPosition.y * _heightUnitConversion,
					                                                             _childTransform.localPosition.z);
				}
				else if (_childMesh != null) {
					// Half the scaled mesh height downward, so the top of the mesh meets the top
					// of the view.
					_childTransform.localPosition = new Vector3(_childTransform.localPosition.x, 
					                                                             -(_childMesh.bounds.size.y/2) * _childTransform.localScale.y, 
					                                                             _childTransform.localPosition.z);
                }
            }
            break;
                        
            case(AnchorPosition.Bottom): {
                transform.position = new Vector3(transform.position.x, Camera.main.ViewportToWorldPoint(Vector3.zero).y, transform.position.z);
                
                if (_offset) {
					_childTransform.localPosition = new Vector3(_childTransform.localPosition.x, 
					                                                             _childTransform.localPosition.y * _heightUnitConversion,
					                                                             _childTransform.localPosition.z);
				}
				else if (_childMesh != null) {
					// Half the scaled height upward, which rests the mesh on the bottom edge.
					_childTransform.localPosition = new Vector3(_childTransform.localPosition.x, 
					                                                             (_childMesh.bounds.size.y/2) * _childTransform.localScale.y, 
					                                                             _childTransform.localPosition.z);
                }
            }
            break;
        }
        
    }

    private void GetScreenInUnits() {

        // Width and height are the world distances between the viewport's corners, divided by the
        // base sizes; a view 12.99798 units high gives a height ratio of exactly 1.
        float cameraWidth = _mainCam.ViewportToWorldPoint(Vector3.one).x - _mainCam.ViewportToWorldPoint(Vector3.zero).x;
        _widthUnitConversion = cameraWidth / BASE_SCREEN_WIDTH_UNITS;

        float cameraHeight = _mainCam.ViewportToWorldPoint(Vector3.one).y - _mainCam.ViewportToWorldPoint(Vector3.zero).y;
        _heightUnitConversion = cameraHeight / BASE_SCREEN_HEIGHT_UNITS;

    }
}
