/*
 * Turns percentages of an orthographic camera's view, plus world-unit offsets, into a world
 * position. For example, ortho size 5, aspect 1.5, PercentX 1 and camera x 2 give x 9.5.
 */
using UnityEngine;

[System.Serializable]
public class ScreenPoint {

    public float PercentX = 0.5f;
    public float PercentY = 0.5f;

    public float OffsetX;
    public float OffsetY;

    public Vector2 Position(Camera camera)  {
        Vector3 cameraPosition      = camera.transform.position;
        float orthoSize             = camera.orthographicSize;
        float halfWidth             = orthoSize * camera.aspect;
        // Mathf.Lerp clamps the percentage to 0–1, so only the offsets can reach past an edge.
        float fromCameraX           = Mathf.Lerp(-(halfWidth), halfWidth, PercentX)  + OffsetX;
        float fromCameraY           = Mathf.Lerp(-(orthoSize), orthoSize, PercentY)  + OffsetY;
        return new Vector2(fromCameraX + cameraPosition.x, fromCameraY + cameraPosition.y);
    }

}
