using UnityEngine;

/// <summary>
/// The friends' mini top in the champion window. The window passes it nothing (its Init ignores
/// the persons), so it has no members of its own.
/// </summary>
public class MiniTopController : MonoBehaviour
{
}
