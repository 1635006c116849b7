/*
 * Info window showing the friend who helps in a season: either a built-in mermaid avatar or a
 * social friend whose picture loads asynchronously. GetHelperFriend fills the name and avatar,
 * LoadPersonAvatar records the friend id, and OnAvatarLoaded applies a texture only when its id
 * matches that record. The play button starts a battle and closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseFriendHelpWindow : BaseInfoWindow
{
    public TextMeshController FriendName;
    public tk2dSprite DefaultAvatar;
    public GameObject PersonAvatar;

    public tk2dUIItem ButtonPlay;

    protected AvatarLoader _loader;
    protected string _friendId;

    protected bool GetHelperFriend(int season)
    {
        string friendId = ViralController.GetFirendHelper(season);
        Debug.Log(friendId);
        // Returns true for any non-empty id, even if no friend in the progress list matches; in
        // that case the avatar and name are left as they were.
        if (!string.IsNullOrEmpty(friendId))
        {
            //if friend id is == mermaid then load default image
            if (friendId == "mermaid")
            {
                LoadMermaidAvatar();
            }
            else

                //find friend with id
            {
                SocialWorker worker = AppController.GetInstance().SocialWorker;
                List<FriendProgress> friends = worker.GetFriendsProgress();
                foreach (FriendProgress friend in friends)
                {
                    if (friend.profile.Uid == friendId)
                    {
                        LoadPersonAvatar(friend.profile);
                        break;
                    }
                }
            }
            return true;
        }
        return false;
    }

    protected void LoadMermaidAvatar()
    {
        DefaultAvatar.SetSprite("avatarMermaid1");
        PersonAvatar.SetActive(false);
        FriendName.Text = LangManager.GetText(LangElement.FriendHelperDefaultName);
        FriendName.ChangeFont(LangManager.GetCurrentFont());
        FriendName.Commit();
    }

    protected void LoadPersonAvatar(SocialProfile profile)
    {
        FindAvatarLoader();
        // The id is recorded before the load request so the loaded callback can be matched to this
        // friend.
        _friendId = profile.Uid;
        _loader.LoadAvatar(new LoadAvatarData(profile, false));
        FriendName.ChangeFont(LangManager.GetCurrentFont());
		FriendName.Text = profile.FirstName;
		FriendName.Commit();
    }

    protected void FindAvatarLoader()
    {
        // The loader is fetched once and cached; OnEnable and OnDisable both call this so the
        // handler is added to and removed from the same loader.
        if (_loader == null)
        {
            _loader = AppController.GetInstance().AvatarLoader;
        }
    }

    #region Events

    protected override void OnEnable()
    {
        base.OnEnable();
        FindAvatarLoader();
        _loader.OnAvatarLoaded += OnAvatarLoaded;
        ButtonPlay.OnClickUIItem += OnPlayButtonPressed;
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        FindAvatarLoader();
        _loader.OnAvatarLoaded -= OnAvatarLoaded;
        ButtonPlay.OnClickUIItem -= OnPlayButtonPressed;
    }

    private void OnAvatarLoaded(LoadedAvatarData data)
    {
        if (data.Texture != null)
        {
            // The loader is shared, so results for other ids or without a texture are ignored.
            if (data.Id == _friendId)
            {
                DefaultAvatar.gameObject.SetActive(false);
                PersonAvatar.SetActive(true);
                PersonAvatar.GetComponent<Renderer>().material.mainTexture = data.Texture;
            }
        }
    }

    protected virtual void OnPlayButtonPressed(tk2dUIItem obj)
    {
        AppController.GetInstance().StartBattle();
        OnWindowClose();
    }
    #endregion
}
