/*
 * Base for avatar loaders. Subclasses implement loading and cache checks, then call
 * FireOnAvatarLoadedEvent, which wraps the texture and id in a LoadedAvatarData and raises
 * OnAvatarLoaded only when a handler is subscribed.
 */
using UnityEngine;
using System;

public abstract class AbstractAvatarLoader : MonoBehaviour
{
    public event Action<LoadedAvatarData> OnAvatarLoaded;

    public abstract void LoadAvatar(LoadAvatarData data);
    public abstract bool IsAvatarCached(LoadAvatarData data);

    protected void FireOnAvatarLoadedEvent(Texture2D texture, string id)
    {
        if (OnAvatarLoaded != null)
        {
            LoadedAvatarData loadedData = new LoadedAvatarData()
            {
                Texture = texture,
                Id = id
            };
            OnAvatarLoaded(loadedData);
        }
    }
}
