/*
 * One star in the rating window. A tap reports the star itself to listeners, SetActiveStarState
 * toggles its lit overlay and records the flag that IsStarActive returns, and
 * ApplyBackgroundAnimation sets the alpha of the background sprite.
 */
using UnityEngine;

public class StarButton : MonoBehaviour
{
    [SerializeField]
    private tk2dUIItem tk2dButton;
    [SerializeField]
    private GameObject _activeStateGameObject;
    [SerializeField]
    private tk2dBaseSprite _starBackgroundSprite;

    private bool _isActive;

    public event System.Action<StarButton> OnStarButtonPressed;

    private void Start()
    {
        SetActiveStarState(false);
    }

    private void OnEnable()
    {
        tk2dButton.OnClickUIItem += OnButtonPressed;
    }

    private void OnDisable()
    {
        tk2dButton.OnClickUIItem -= OnButtonPressed;
    }

    private void OnButtonPressed(tk2dUIItem obj)
    {
        if (OnStarButtonPressed != null)
        {
            // Passes itself so the listener can find this star's position in its list.
            OnStarButtonPressed(this);
        }
    }

    public void SetActiveStarState(bool isActive)
    {
        _isActive = isActive;
        _activeStateGameObject.SetActive(isActive);
    }

    public bool IsStarActive()
    {
        return _isActive;
    }

    public void ApplyBackgroundAnimation(float alpha)
    {
        // The color is reset to white on every call, so only the alpha varies.
        _starBackgroundSprite.color = new Color(1f, 1f, 1f, alpha);
    }
}
