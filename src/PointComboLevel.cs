/*
 * Unity-serializable record pairing a level number with two audio clips and a color.
 */
using System;
using UnityEngine;

[Serializable]
public class PointComboLevel
{
    public int Level;
    public AudioClip Sound;
    public AudioClip ZombieSound;
    /// <summary>
    /// Starts as white until a serialized value overrides it.
    /// </summary>
    public Color Color = Color.white;
}
