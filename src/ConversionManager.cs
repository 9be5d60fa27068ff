using UnityEngine;

public class ConversionManager : MonoBehaviour {
	// 16 : 9 scale for default screen. All multi-resolution settings will be in relation to this.
	public const float BASE_SCREEN_WIDTH = 1136.0f;
	public const float BASE_SCREEN_HEIGHT = 640.0f;

	public const float BASE_SCREEN_WIDTH_UNITS = 21.3f;
	public const float BASE_SCREEN_HEIGHT_UNITS = 12.0f;

	public const float BASE_PIXELS_PER_UNIT = 49.23845f;

	public static ConversionManager Instance;

	private float _widthUnitConversion;
	public float WidthUnitConversion{ get{return _widthUnitConversion;}}

	private float _currentScreenWidthUnits;
	public float CurrentScreenWidthUnits{ get{return _currentScreenWidthUnits;}}

	private float _currentScreenWidthPixels;
	public float CurrentScreenWidthPixels{ get{return _currentScreenWidthPixels;}}


	private float _pixelsPerUnit;
	public float PixelsPerUnit{ get{return _pixelsPerUnit;}}

	// This is the main camera. It is always gonna be used for conversion calculations.
	Camera _mainCam;

	// make sure that this is in the first scene of the game.
	void Awake( )
	{
		if (Instance != null && Instance != this)
		{
			Destroy(this.gameObject);
			return;
		} 
		else {
			Instance = this;
		}

		DontDestroyOnLoad (this.gameObject);

		_mainCam = Camera.main;

		GetScreenInUnits();
	}

	// This one gets current width of the screen.
	void GetScreenInUnits()
	{
		_currentScreenWidthUnits = _mainCam.ViewportToWorldPoint (Vector3.one).x - _mainCam.ViewportToWorldPoint (Vector3.zero).x;
		_currentScreenWidthPixels = (Camera.main.ViewportToScreenPoint(Vector3.one) - Camera.main.ViewportToScreenPoint(Vector3.zero)).x;
		_pixelsPerUnit = _currentScreenWidthPixels / _currentScreenWidthUnits;
		_widthUnitConversion = _currentScreenWidthUnits/BASE_SCREEN_WIDTH_UNITS;
	}
}
