/*
 * Extends the async indication by hiding a controls object and showing an optional stub while the
 * operation runs, then restoring both when the end animation finishes.
 */
using UnityEngine;

public class HideControllsAsyncIndication : BaseAsyncIndication
{
    [SerializeField]
    protected GameObject _controlls;
    [SerializeField]
    protected GameObject _stub;
    [SerializeField]
    protected GUILocalizedText _stubText;

    public override void Init()
    {
        base.Init();

        if (_stub != null)
        {
            _stub.SetActive(false);
        }
    }

    protected override void Start()
    {
        base.Start();
        
        if (_stub != null)
        {
            _stub.SetActive(false);
        }
    }

    public override void ReportOperationStart()
    {
        base.ReportOperationStart();

        _controlls.SetActive(false);
        if (_stub != null)
        {
            _stub.SetActive(true);
        }

        if (_stubText != null)
        {
            // Refreshes the stub's localized text each time an operation starts.
            _stubText.UpdateText(null);
        }
    }

    protected override void OnAnimationEnds(bool result)
    {
        _controlls.SetActive(true);

        if(_stub != null)
        {
            _stub.SetActive(false);
        }

        // Controls are restored before the base hides the indicator and fires OnAnimationFinished,
        // so listeners already see them active.
        base.OnAnimationEnds(result);
    }
}
