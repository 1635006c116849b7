/*
 * Login variant of the auth panel that turns each auth button click into a LayoutEvent carrying a
 * SocialNetworkType parsed from the button's tag. Button handlers are attached in OnEnable and
 * removed in OnDisable, so clicks are handled only while the panel is active. For Russian the
 * message pattern is shown as it is, without the network name.
 */
using System;
using UnityEngine;

/// <summary>
/// Login panel: only the Lanmeza button group is shown whatever the language, and reward icons stay
/// hidden even when rewardAvaliable is true.
/// </summary>
public class AuthWindowLayoutLogin : AuthWindowLayout {

    [SerializeField]
    private GameObject _ruButtons;
    [SerializeField]
    private GameObject _anotherButtons;
    [SerializeField]
    private GameObject _lanmezaButtons;

    [SerializeField]
    private tk2dUIItem[] _authButtons;

    [SerializeField]
    private GameObject[] _rewardIcon;

    public override void EnableLayout(LangType lang, SocialNetworkType network, bool isEnable, bool rewardAvaliable)
    {
        base.EnableLayout(lang, network, isEnable, rewardAvaliable);
        _lanmezaButtons.SetActive(true);
        _ruButtons.SetActive(false);
        _anotherButtons.SetActive(false);

        for (int i = 0; i < _rewardIcon.Length; i++)
        {
          _rewardIcon[i].SetActive(false);   
        }
    }

    private void OnEnable()
    {
        for (int i = 0; i < _authButtons.Length; i++)
        {
            _authButtons[i].OnClickUIItem += OnAuthButtonClick;
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < _authButtons.Length; i++)
        {
            _authButtons[i].OnClickUIItem -= OnAuthButtonClick;
        }
    }

    private void OnAuthButtonClick(tk2dUIItem obj)
    {
        // The button's tag must exactly match a SocialNetworkType name, otherwise Enum.Parse
        // throws.
        SocialNetworkType net = (SocialNetworkType)Enum.Parse(typeof(SocialNetworkType),obj.tag);
        FireLayoutEvent(net);
    }

    protected override string GetMessageText(LangType lang, SocialNetworkType network, string pattern)
    {
        // _isRU is set by the base EnableLayout before UpdateLangElement calls this override.
        if (_isRU)
        {
            return pattern;
        }
        return base.GetMessageText(lang, network, pattern);
    }
}
