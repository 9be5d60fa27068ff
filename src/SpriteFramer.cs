/*
 * Each frame rescales this object's starting local position by the parent sprite's x and y scale,
 * and its starting scale on the enabled axes. For example, an offset of (2,1) with a parent scale
 * of (0.5,3) becomes (1,3).
 */
using UnityEngine;

public class SpriteFramer : MonoBehaviour 
{
	[SerializeField] private tk2dSprite _parent;
	private Vector3 _offsetMult;
	private Vector3 _scaleMult;
	[SerializeField] private bool _scaleX = true;
	[SerializeField] private bool _scaleY = true;
	
	public void Awake ()
	{
		_offsetMult = transform.localPosition;
		_scaleMult = transform.localScale;
	}
	
	public void LateUpdate ()
	{
		Vector3 parentScale = _parent.scale;
		Vector3 s = _offsetMult;
		s.x *= parentScale.x;
		s.y *= parentScale.y;
		transform.localPosition = s;
		s = _scaleMult;
		if (_scaleX)
		{
			s.x *= parentScale.x;
		}
		if (_scaleY)
		{
			s.y *= parentScale.y;
		}
		transform.localScale = s;
	}
}
