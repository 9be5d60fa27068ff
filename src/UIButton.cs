/*
 * Base for tk2d buttons: enabling wires the item's click, up, down and release events to
 * overridable handlers, and disabling removes them, so a subclass only has to write ClickEvent.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
[RequireComponent(typeof(BoxCollider))]
public abstract class UIButton : MonoBehaviour {
    private tk2dUIItem _ui;

	/// <summary>
	/// Subclasses that override OnEnable or OnDisable must call the base version, or the handlers
	/// are never wired or never removed.
	/// </summary>
	public virtual void OnEnable() {
		if((_ui = GetComponent<tk2dUIItem>()) != null) {
	        _ui.OnClick   += ClickEvent;
	        _ui.OnUp      += UpEvent;
	        _ui.OnDown    += DownEvent;
	        _ui.OnRelease += ReleaseEvent;
		}
		else {
			Debug.Log("Attach Tk 2d UIItem Script to: " + gameObject.name);
		}
    }
    
    public virtual void DownEvent()     {   }
    public virtual void UpEvent()       {   }
    public virtual void ReleaseEvent()  {   }

    public virtual void OnDisable() {
        if(_ui != null) {
            _ui.OnClick     -= ClickEvent;
            _ui.OnUp        -= UpEvent;
            _ui.OnDown      -= DownEvent;
            _ui.OnRelease   -= ReleaseEvent;
        }
    }

    public abstract void ClickEvent();
}
