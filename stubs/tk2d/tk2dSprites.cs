// Stand-in for 2D Toolkit (tk2d) sprites: base, plain, sliced and clipped sprites, sprite collections and tk2dSystem.
using System.Collections.Generic;
using UnityEngine;

/// <summary>One sprite of a collection; only its name is known.</summary>
[System.Serializable]
public class tk2dSpriteDefinition
{
  public string name = "";
}

/// <summary>Size settings of a collection made at run time.</summary>
public class tk2dSpriteCollectionSize
{
  public float pixelsPerMeter = 100;

  public static tk2dSpriteCollectionSize PixelsPerMeter(float pixelsPerMeter)
  {
    return new tk2dSpriteCollectionSize { pixelsPerMeter = pixelsPerMeter };
  }
}

/// <summary>A sprite collection: the names of its sprites.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
  public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
}

/// <summary>The platform (1x/2x) and the collections loaded by name.</summary>
public static class tk2dSystem
{
  private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

  static tk2dSystem()
  {
    Engine.Resetting += () => { loaded.Clear(); CurrentPlatform = ""; };
  }

  public static string CurrentPlatform { get; set; } = "";

  /// <summary>
  /// Art is not shipped, so a component type gives a kept object of that name holding the
  /// component (a collection holds one sprite of that name); other types go to Resources.Load.
  /// </summary>
  public static T LoadResourceByName<T>(string name) where T : Object
  {
    Object found;
    if (loaded.TryGetValue(name, out found) && found != null)
    {
      return found as T;
    }
    T result;
    if (typeof(Component).IsAssignableFrom(typeof(T)))
    {
      var go = new GameObject(name);
      Object.DontDestroyOnLoad(go);
      result = (T)(Object)go.AddComponent(typeof(T));
      var data = result as tk2dSpriteCollectionData;
      if (data != null)
      {
        data.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = name } };
      }
    }
    else
    {
      result = Resources.Load<T>(name);
    }
    loaded[name] = result;
    return result;
  }
}

/// <summary>Common sprite state: sprite, collection, colour, scale and size; drawn by its MeshRenderer (added with it, as in tk2d).</summary>
[UnityEngine.RequireComponent(typeof(UnityEngine.MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
  [SerializeField] private Color _color = Color.white;
  [SerializeField] private Vector3 _scale = Vector3.one;
  /// <summary>Not serialized, so that built objects get no placeholder collection child.</summary>
  [System.NonSerialized] private tk2dSpriteCollectionData _collection;
  [SerializeField] private tk2dSpriteDefinition _sprite = new tk2dSpriteDefinition();
  /// <summary>Size of the art in world units; unknown art has none.</summary>
  [SerializeField] protected Vector2 _artSize;

  public Color color { get { return _color; } set { _color = value; } }
  public Vector3 scale { get { return _scale; } set { _scale = value; } }
  public tk2dSpriteCollectionData Collection { get { return _collection; } }
  public tk2dSpriteDefinition CurrentSprite { get { return _sprite; } }

  public void SetSprite(string spriteName)
  {
    _sprite = new tk2dSpriteDefinition { name = spriteName };
  }

  public void SetSprite(tk2dSpriteCollectionData collection, int id)
  {
    _collection = collection;
    var defs = collection != null ? collection.spriteDefinitions : null;
    _sprite = defs != null && id >= 0 && id < defs.Length && defs[id] != null ? defs[id] : new tk2dSpriteDefinition { name = id.ToString() };
  }

  /// <summary>Size before scale; sliced sprites use their dimensions.</summary>
  protected virtual Vector2 Size { get { return _artSize; } }

  /// <summary>Local bounds: a box of the sprite's size and scale around its pivot.</summary>
  public Bounds GetBounds()
  {
    Vector2 s = Size;
    return new Bounds(Vector3.zero, new Vector3(s.x * Mathf.Abs(_scale.x), s.y * Mathf.Abs(_scale.y), 0));
  }
}

public class tk2dSprite : tk2dBaseSprite
{
  /// <summary>A new object with a sprite showing the region of the texture, in a collection of its own.</summary>
  public static GameObject CreateFromTexture(Texture2D texture, tk2dSpriteCollectionSize size, Rect region, Vector2 anchor)
  {
    var collection = new GameObject("SpriteCollection").AddComponent<tk2dSpriteCollectionData>();
    collection.spriteDefinitions = new[] { new tk2dSpriteDefinition { name = texture != null ? texture.name : "" } };
    var go = new GameObject("Sprite");
    var sprite = go.AddComponent<tk2dSprite>();
    sprite.SetSprite(collection, 0);
    float ppm = size != null && size.pixelsPerMeter > 0 ? size.pixelsPerMeter : 1;
    sprite._artSize = new Vector2(region.width / ppm, region.height / ppm);
    return go;
  }
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
  [SerializeField] private Vector2 _dimensions = new Vector2(50, 50);

  /// <summary>Width and height in pixels (one pixel is one world unit here).</summary>
  public Vector2 dimensions { get { return _dimensions; } set { _dimensions = value; } }

  protected override Vector2 Size { get { return _dimensions; } }
}

public class tk2dClippedSprite : tk2dBaseSprite
{
  [SerializeField] private Rect _clipRect = new Rect(0, 0, 1, 1);

  /// <summary>The visible part, as fractions of the sprite.</summary>
  public Rect ClipRect { get { return _clipRect; } set { _clipRect = value; } }

  protected override Vector2 Size { get { return new Vector2(base.Size.x * _clipRect.width, base.Size.y * _clipRect.height); } }
}
