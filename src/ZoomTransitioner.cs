/*
 * Runs a zoom transition by scaling a sprite through _zoomProfile as ZoomAmount moves between 0
 * and 1 over _zoomDuration seconds. It plays a sound when each zoom starts and fires OnZoomIn or
 * OnZoomOut on arrival. The sprite follows _zoomTarget but falls back to the camera position when
 * the target is off screen, and Awake starts a zoom out from 0.
 */
using UnityEngine;

public class ZoomTransitioner : MonoBehaviour 
{
	public static ZoomTransitioner Instance { get; private set; }
	
	[SerializeField] private tk2dSprite _sprite;
	[SerializeField] private float _zoomDuration = .5f;
	[SerializeField] private AnimationCurve _zoomProfile = AnimationCurve.Linear(0, 0.01f, 1, 10);
	[SerializeField] private Transform _zoomTarget;
	[SerializeField] private Camera _camera;
	[SerializeField] private AudioClip _zoomOutSound;
	[SerializeField] private AudioClip _zoomInSound;
	private float _zoomAmount = 0;
	public float ZoomAmount
	{
		get
		{
			return _zoomAmount;
		}
		private set
		{
			// Clamping keeps the curve input within 0..1. With the default curve, 0 gives a scale
			// of 0.01 and 1 gives a scale of 10.
			_zoomAmount = Mathf.Clamp01(value);
			float f = _zoomProfile.Evaluate(_zoomAmount);
			_sprite.scale = new Vector3 (f, f, 1);
		}
	}
	
	/// <summary>
	/// A value of -1 zooms in toward 0, 1 zooms out toward 1, and 0 means idle.
	/// </summary>
	private int _zoomMode = 0;
	public bool Zooming
	{
		get
		{
			return _zoomMode != 0;
		}
	}
	
	public System.Action OnZoomIn { get; set; }
	public System.Action OnZoomOut { get; set; }
	
	public void ZoomIn ()
	{
		_zoomMode = -1;
		
		audio.Stop();
		audio.clip = _zoomInSound;
		audio.Play ();
	}
	
	public void ZoomOut ()
	{
		_zoomMode = 1;
		
		audio.Stop();
		audio.clip = _zoomOutSound;
		audio.Play();
	}
	
	private void Awake ()
	{
		Instance = this;
		ZoomAmount = 0;
		
		ZoomOut();
	}
	
	private void Update ()
	{
		UpdateViewpoint();
		if (_zoomMode == -1)
		{
			ZoomAmount -= Time.deltaTime / _zoomDuration;
			if (ZoomAmount <= 0f)
			{
				_zoomMode = 0;
				if (OnZoomIn != null)
					OnZoomIn ();
			}
		}
		else if (_zoomMode == 1)
		{
			ZoomAmount += Time.deltaTime / _zoomDuration;
			if (ZoomAmount >= 1f)
			{
				_zoomMode = 0;
				if (OnZoomOut != null)
					OnZoomOut ();
			}
		}
	}
	
	private void UpdateViewpoint ()
	{
		Vector3 position = _zoomTarget.position;
		Vector3 cameraPos = _camera.transform.position;
		Vector3 delta = position - cameraPos;
		float cameraYClamp = _camera.orthographicSize;
		float cameraXClamp = _camera.orthographicSize * _camera.aspect;

		// A target farther than half the view height or half the view width from the camera centre
		// counts as off screen.
		if (Mathf.Abs(delta.y) > cameraYClamp || Mathf.Abs (delta.x) > cameraXClamp)
		{
			position = cameraPos;
		}
		position.z = transform.position.z;
		transform.position = position;
	}
}
