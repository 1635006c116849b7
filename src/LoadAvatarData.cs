/*
 * Describes one avatar request: id, picture URL, network type and whether to cache the download.
 * It is filled from a social profile or from a displayed person.
 */
using UnityEngine;

public class LoadAvatarData
{
    public string Id;
    public string Url;
    public bool Write;
    public SocialNetworkType NetworkType;

    public LoadAvatarData()
    {

    }

    public LoadAvatarData(SocialProfile profile, bool write)
    {
        Id = profile.Uid;
        Url = profile.PictureUrl;
        NetworkType = profile.NetworkType;
        Write = write;
    }

    public LoadAvatarData(SocialArea.PersonDispalyData person, bool write)
    {
        Id = person.Id;
        Url = person.PictureUrl;
        NetworkType = person.NetworkType;
        Write = write;
    }
}
