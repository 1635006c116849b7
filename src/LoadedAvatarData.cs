/*
 * Holds the result of an avatar load: the texture, or null when AvatarLoader fails, plus the
 * requested id.
 */
using UnityEngine;

public class LoadedAvatarData
{
    public Texture2D Texture;
    public string Id;

    public LoadedAvatarData()
    {

    }
}
