using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads pictures by URL, once each: GetImage returns a texture at once, which the picture fills
/// when its download ends.
/// </summary>
public class ImagesLoader : MonoBehaviour
{
  private static ImagesLoader _instance;

  private readonly Dictionary<string, Texture2D> _images = new Dictionary<string, Texture2D>();

  /// <summary>
  /// Made on first use, on an object that outlives scene loads.
  /// </summary>
  public static ImagesLoader Instance
  {
    get
    {
      if (_instance == null)
      {
        GameObject holder = new GameObject("ImagesLoader");
        DontDestroyOnLoad(holder);
        _instance = holder.AddComponent<ImagesLoader>();
      }
      return _instance;
    }
  }

  public Texture2D GetImage(string url)
  {
    Texture2D image;
    if (!_images.TryGetValue(url, out image))
    {
      image = new Texture2D(64, 64, TextureFormat.RGBA32, false);
      _images[url] = image;
      StartCoroutine(Load(url, image));
    }
    return image;
  }

  /// <summary>
  /// A failed download leaves the texture blank.
  /// </summary>
  private IEnumerator Load(string url, Texture2D image)
  {
    WWW www = new WWW(url);
    yield return www;
    if (string.IsNullOrEmpty(www.error))
    {
      www.LoadImageIntoTexture(image);
    }
  }
}
