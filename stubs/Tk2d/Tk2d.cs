// Stand-in for the 2D Toolkit plug-in: sprites, tiled sprites, text meshes, the sprite animator
// and UI items. Plain stand-in: no pixels are drawn; sprites keep the names, colours and scales set.
using System;
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
}

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Vector3 scale = Vector3.one;
    [SerializeField] string _spriteName = "";
    bool _flipX, _flipY;

    public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = _spriteName }; } }
    public bool FlipX { get { return _flipX; } set { _flipX = value; } }
    public bool FlipY { get { return _flipY; } set { _flipY = value; } }
    public void SetSprite(string spriteName) { _spriteName = spriteName; }
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dTiledSprite : tk2dBaseSprite { }

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    public string text = "";
    public Color color = Color.white;
    public string CommittedText { get; private set; }

    // Text and colour show once committed.
    public void Commit() { CommittedText = text; }
}

public class tk2dSpriteAnimationClip
{
    public string name;
}

// Plays a named clip for ClipLength seconds, then ends it and raises AnimationCompleted.
public class tk2dSpriteAnimator : MonoBehaviour
{
    public const float ClipLength = 0.5f;
    const string DefaultClip = "Default";
    tk2dSpriteAnimationClip _current;
    float _timeLeft;

    public event Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    public tk2dSpriteAnimationClip CurrentClip { get { return _current ?? (_current = new tk2dSpriteAnimationClip { name = DefaultClip }); } }
    public bool Playing { get { return _timeLeft > 0f; } }

    public void Play() { Play(CurrentClip.name); }
    public void Play(string clipName)
    {
        _current = new tk2dSpriteAnimationClip { name = clipName };
        _timeLeft = ClipLength;
    }
    public void Stop() { _timeLeft = 0f; }
    public bool IsPlaying(string clipName) { return Playing && CurrentClip.name == clipName; }

    void Update()
    {
        if (_timeLeft <= 0f) return;
        _timeLeft -= Time.deltaTime;
        if (_timeLeft <= 0f && AnimationCompleted != null) AnimationCompleted(this, _current);
    }
}

public class tk2dUIItem : MonoBehaviour
{
    public event Action OnDown, OnUp, OnClick, OnRelease;

    // The host's finger on the button: down, up, click, release, in the toolkit's order.
    public void Press()
    {
        if (OnDown != null) OnDown();
        if (OnUp != null) OnUp();
        if (OnClick != null) OnClick();
        if (OnRelease != null) OnRelease();
    }
}
