// Engine stand-in (UnityEngine): inspector and serialization attributes, UnityAction.
using System;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
  [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
  [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
  [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
  /// <summary>
  /// Both limits are discarded in this stub, unlike Unity, which keeps them in readonly min and max
  /// fields.
  /// </summary>
  [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }

  /// <summary>AddComponent adds the required components first.</summary>
  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute
  {
    public readonly Type[] Types;
    public RequireComponent(params Type[] types) { Types = types; }
  }
}

namespace UnityEngine.Events
{
  public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}
