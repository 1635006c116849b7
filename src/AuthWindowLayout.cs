/*
 * Shows an auth-window panel and fills its message from a localized pattern, with the social
 * network's name formatted into it. EnableLayout stores language and network, shows or hides the
 * panel, and when showing calls UpdateLangElement, which reads those stored values through the
 * overridable GetMessageText. Subclasses report user choices to listeners by raising LayoutEvent
 * through FireLayoutEvent.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AuthWindowLayout : MonoBehaviour
{
    public event Action<object> LayoutEvent;   

    [SerializeField]
    private TextMeshController _messsageTextMesh;
    [SerializeField]
    private LangElement _patternText;
    
    protected bool _isRU;

    private LangType _lang;
    private SocialNetworkType _network;

    public virtual void EnableLayout(LangType lang, SocialNetworkType network, bool isEnable, bool rewardAvaliable)
    {
        // Language and network must be stored before UpdateLangElement runs, because
        // GetMessageText and subclass overrides that read _isRU depend on them.
        _lang = lang;
        _network = network;
        _isRU = lang == LangType.RU;

        gameObject.SetActive(isEnable);
        if (isEnable)
        {
            UpdateLangElement(_patternText);
        }
    }

    public virtual void UpdateLangElement(LangElement langElement)
    {
        _patternText = langElement;
        _messsageTextMesh.Text = GetMessageText(_lang, _network, LangManager.GetText(langElement));
        _messsageTextMesh.Commit();
    }

    protected virtual string GetMessageText(LangType lang, SocialNetworkType network, string pattern)
    {
        // The pattern's {0} placeholder receives the network's display name from
        // Constants.NETWORK_NAMES.
        return string.Format(pattern, Constants.NETWORK_NAMES[network]);
    }

    protected void FireLayoutEvent(object obj)
    {
        // With no subscribers the event is null, and the call does nothing.
        if (LayoutEvent != null)
        {
            LayoutEvent(obj);
        }
    }
}
