// Stand-in for 2D Toolkit (tk2d) camera: tk2dCamera with its zoom and the screen extents it shows.
using UnityEngine;

/// <summary>A pixel camera: one world unit is one screen pixel at zoom 1. It draws through its Camera.</summary>
[RequireComponent(typeof(Camera))]
public class tk2dCamera : MonoBehaviour
{
  [SerializeField] private float zoomFactor = 1;

  public float ZoomFactor { get { return zoomFactor; } set { zoomFactor = value; } }

  /// <summary>The visible area in world units, centred on the camera.</summary>
  public Rect ScreenExtents
  {
    get
    {
      float zoom = zoomFactor != 0 ? zoomFactor : 1;
      float w = Screen.width / zoom, h = Screen.height / zoom;
      return new Rect(-w / 2, -h / 2, w, h);
    }
  }
}
