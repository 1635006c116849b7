using UnityEngine;
using System.Collections.Generic;
namespace SocialArea {
    //helper item class that can set persons avatars and descriptions
    public class ScrollableAreaPersonItem : ScrollableAreaPoolItem {
        //avatars dummys - should be shown when we have to wait for real avatar to load
        [SerializeField]
        protected tk2dBaseSprite[] _avatarDummy;

        //real avatar mesh renderer
        [SerializeField]
        protected MeshRenderer[] _realAvatar;

        //render border around avatar
        [SerializeField]
        private tk2dBaseSprite[] _border;

        //avatar loader reference
        protected AbstractAvatarLoader _avatarLoader;

        //inner data refernce
        protected List<PersonDispalyData> _data;

        [SerializeField]
        protected bool _refreshBorder = true;

        //find avatar loader here
        protected void FindAvatarLoader() {
            if (_avatarLoader == null) {
                _avatarLoader = FindObjectOfType<AbstractAvatarLoader>();
            }
        }

        //refresh all content
        //call on parents data refresh
        public override void Refresh(ScrollableAreaPoolItemData data) {
            base.Refresh(data);
            FindAvatarLoader();
            // Data of any other type leaves _data and all slots untouched, so stale content from
            // the previous refresh stays visible.
            if (data.Data is List<PersonDispalyData>) {
                _data = data.Data as List<PersonDispalyData>;
                // The arrays of avatars, dummies, borders and names are indexed by the list
                // position, so they must be at least as long as any list passed in.
                for (int i = 0; i < _data.Count; i++) {
                    RefreshTexts(_data[i], i);
                    RefreshBorder(_data[i], i);
                }
                LoadAvatar();
            }
        }

        //refresh text depending on child implementation
        protected virtual void RefreshTexts(PersonDispalyData data, int index) { }

        //set proper border color    
        protected virtual void RefreshBorder(PersonDispalyData data, int index) {
            if (_refreshBorder) {
                if (data.IsPlayer) {
                    _border[index].SetSprite("border_user");
                } else {
                    _border[index].SetSprite("border_friend");
                }
            }
        }

        //subsribe avatar loaded event
        protected virtual void OnEnable() {
            FindAvatarLoader();
            // The loader is looked up again here because OnEnable can run before Refresh ever did;
            // if no AbstractAvatarLoader exists in the scene this subscription fails.
            _avatarLoader.OnAvatarLoaded += OnAvatarLoaded;

        }

        //unsubsribe avatar loaded event
        protected virtual void OnDisable() {
            _avatarLoader.OnAvatarLoaded -= OnAvatarLoaded;

        }

        //set avatar by data on loaded
        //if data loaded - show it
        //otherwice show dummy
        protected virtual void OnAvatarLoaded(LoadedAvatarData obj) {
            if (_data != null && obj != null) {
                for (int i = 0; i < _data.Count; i++) {
                    // Matches by Id, so avatars loaded for persons this item no longer shows are
                    // ignored; one loaded avatar fills every slot with the same Id.
                    if (_data[i] != null && _data[i].Id == obj.Id) {
                        _avatarDummy[i].gameObject.SetActive(false);
                        _realAvatar[i].enabled = true;
                        // Accessing material creates a per-renderer material instance, so each
                        // slot gets its own texture.
                        _realAvatar[i].material.mainTexture = obj.Texture;
                    }
                }
            }
        }

        //load avatar with avatar loader helper
        //dummy sprite will be seted to dummy renderer by default
        protected void LoadAvatar() {
            for (int i = 0; i < _data.Count; i++) {
                if (!string.IsNullOrEmpty(_data[i].PictureUrl)) {
                    LoadAvatarData candidate = new LoadAvatarData(_data[i], false);
                    // A cached avatar hides the dummy right away and only waits for the loaded
                    // event; an uncached one shows the dummy and hides the real renderer until
                    // then.
                    if (!_avatarLoader.IsAvatarCached(candidate)) {
                        _realAvatar[i].enabled = false;
                        _avatarDummy[i].gameObject.SetActive(true);
                    } else {
                        _avatarDummy[i].gameObject.SetActive(false);
                    }
                    _avatarLoader.LoadAvatar(candidate);
                } else {
                    // Without a picture URL the slot falls back to a named sprite on the dummy and
                    // never expects a loaded event.
                    _avatarDummy[i].gameObject.SetActive(true);
                    _realAvatar[i].enabled = false;
                    _avatarDummy[i].SetSprite(_data[i].SpriteName);
                }
            }
        }
    }

}
