/*
 * Runs a collect-a-word offer in which the player opens hidden letter chips. Each letter not yet
 * collected flies into its slot in the word, and a full word turns on unlimited-lives mode and
 * shows the reward window. A chip opens by paying after a confirm panel, by logging in to a social
 * network, or for free. Every open first counts an attempt for the current slot, then
 * CheckChanceAndFixChip may swap letters between chips to force a hit or a miss. Progress is read
 * from player prefs in Start and written back by SaveProgress after each change.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class MakeWord2016OfferWindow : BaseOfferWindow
{
    /// <summary>
    /// Per-state layout setup: SwitchState turns on Layout and the optional Content for the chosen
    /// state and moves the word group to WordPosition.
    /// </summary>
    [System.Serializable]
    public class WindowStateData
    {
        public WindowState WindowState;
        public GameObject Layout;
        public Vector3 WordPosition;
        public GameObject Content;
    }

    /// <summary>
    /// Per-language word setup chosen by GetCharsData. Word gives the slot letters and StartSet the
    /// letters dealt onto chips. ChipTypesForNotAuthState gives a chip type per chip index in the
    /// not-authorized state, so it needs at least as many entries as StartSet has letters.
    /// </summary>
    [System.Serializable]
    public class CharData
    {
        public LangType Lang;
        public string Word;
        public string StartSet;
        public List<MakeWord2016OfferChipType> ChipTypesForNotAuthState = new List<MakeWord2016OfferChipType>();
    }

    /// <summary>
    /// Hit odds for one word slot, indexed by how many letters are already collected. Chance is the
    /// roll threshold and GuaranteedAttempt is the attempt count from which a hit is forced.
    /// </summary>
    [System.Serializable]
    public class ChanceData
    {
        public int Chance;
        public int GuaranteedAttempt;
    }

    /// <summary>
    /// None is only the starting value of _currentState; Start and RefreshChipsCoroutine always
    /// pick one of the other three.
    /// </summary>
    public enum WindowState
    {
        Tutorial = 0,
        Authorized = 1,
        NotAuthorized = 2,
        None = 3,
    }

    /// <summary>
    /// Raised after every SaveProgress so other code can react to the changed offer data.
    /// </summary>
    public static System.Action OnDataUpdated;
    /// <summary>
    /// Raised after a successful social login has opened the pending chip.
    /// </summary>
    public static System.Action OnAuth;

    [SerializeField]
    private GameObject _wordGroup;
    [SerializeField]
    private List<WindowStateData> _statesData = new List<WindowStateData>();
    [SerializeField]
    private List<CharData> _charsData = new List<CharData>();
    /// <summary>
    /// One text slot per letter of the word; the slot's parent transform is where a collected chip
    /// is placed.
    /// </summary>
    [SerializeField] private List<TextMeshController> _word = new List<TextMeshController>();
    [SerializeField]
    private Vector3 _chipInWordOffset;
    [SerializeField]
    private GameObject _chipPrefab;
    /// <summary>
    /// Chips the letters are dealt onto; UpdateChipsSet fills as many of them as StartSet has
    /// letters.
    /// </summary>
    [SerializeField]
    private List<MakeWord2016OfferChip> _chips = new List<MakeWord2016OfferChip>();
    [SerializeField]
    private GameObject _indicator;
    [SerializeField]
    private GameObject _shadow;
    [SerializeField]
    private GameObject _openChipPanel;
    [SerializeField]
    private List<ChanceData> _chance = new List<ChanceData>();
    [SerializeField]
    private GameObject _timerGroup;
    [SerializeField]
    private TextMeshController _timer;

    /// <summary>
    /// True while an open sequence runs; OnChipClick and the close button ignore input until it
    /// clears.
    /// </summary>
    private bool _isAnimation;
    private WindowState _currentState = WindowState.None;
    private MakeWord2016OfferData _makeWord2016OfferData;
    /// <summary>
    /// Letters collected so far, in collection order rather than word order. Only its Length and
    /// Contains are used, so Length also serves as the index of the next slot into _chance and
    /// Attempts.
    /// </summary>
    private string _currentWord = string.Empty;
    private List<MakeWord2016OfferChip> _chipsInWord = new List<MakeWord2016OfferChip>();
    /// <summary>
    /// Chip waiting for purchase confirmation or a login result; OkButtonClick or OnLoginFinished
    /// opens it.
    /// </summary>
    private MakeWord2016OfferChip _openedSocialShip;
    private MakeWord2016OfferButton _button;

    /// <summary>
    /// Order matters here. The slot texts must be set before InitializeWord copies them, and
    /// SwitchState must set _currentState before UpdateChipsSet picks chip types from it.
    /// </summary>
    private void Start()
    {
        _makeWord2016OfferData = PlayerPrefsSaver.ReadMakeWord2016OfferData();

        foreach (MakeWord2016OfferChip chip in _chips)
        {
            chip.OnClickAction = OnChipClick;
        }

        WindowState state = WindowState.None;
        if (_makeWord2016OfferData.IsTutorialRequired)
        {
            state = WindowState.Tutorial;
        }
        else
        {
            // Once the tutorial is done, a player logged in to no network who still has the free
            // auth chip gets the not-authorized layout; everyone else gets the authorized one.
            SocialNetworkType type = AppController.GetInstance().SocialWorker.GetCurrentType();
            if (_makeWord2016OfferData.IsFreeChipForAuthAvailable && type == SocialNetworkType.None)
            {
                state = WindowState.NotAuthorized;
            }
            else
            {
                state = WindowState.Authorized;
            }
        }

        for (int i = 0; i < _word.Count; i++)
        {
            _word[i].Text = GetChar(i);
            _word[i].Commit();
        }
        
        SwitchState(state);
        InitializeWord();
        UpdateChipsSet();
    }

    /// <summary>
    /// Rebuilds the chips already placed in the word from the saved slot indexes, so a reopened
    /// window shows earlier progress; each saved index must be a valid position in _word.
    /// </summary>
    private void InitializeWord()
    {
        foreach (int index in _makeWord2016OfferData.WordCollectedIndexes)
        {
            GameObject instance = GameObject.Instantiate(_chipPrefab) as GameObject;
            Vector3 targetPosition = _word[index].transform.parent.position + _chipInWordOffset;
            instance.transform.parent = _word[index].transform.parent;
            instance.transform.position = targetPosition;
            var chip = instance.GetComponent<MakeWord2016OfferChip>();
            _chipsInWord.Add(chip);
            chip.Initialize(_word[index].Text, false, true, MakeWord2016OfferChipType.Default);
            _currentWord += _word[index].Text;
        }
    }

    /// <summary>
    /// Hides every state's layout, then shows only the chosen one. It needs an entry in _statesData
    /// for that state, since GetStateData returns null otherwise.
    /// </summary>
    private void SwitchState(WindowState state)
    {
        foreach (WindowStateData layoutData in _statesData)
        {
            SwitchContentAndLayout(layoutData, false);
        }

        _currentState = state;

        WindowStateData stateData = GetStateData(state);
        _wordGroup.transform.localPosition = stateData.WordPosition;
        SwitchContentAndLayout(stateData, true);
    }

    private void SwitchContentAndLayout(WindowStateData stateData, bool value)
    {
        if(stateData.Content != null)
        {
            stateData.Content.SetActive(value);
        }

        stateData.Layout.SetActive(value);
    }

    private WindowStateData GetStateData(WindowState state)
    {
        foreach (WindowStateData data in _statesData)
        {
            if (data.WindowState == state)
            {
                return data;
            }
        }
        return null;
    }

    /// <summary>
    /// Deals a shuffled copy of the language's StartSet onto the first chips, reactivating each
    /// one; chips past the set's length are left as they are.
    /// </summary>
    private void UpdateChipsSet()
    {
        CharData charData = GetCharsData();
        List<char> chars = charData.StartSet.ToList();
        // Fisher–Yates shuffle: as n walks down from the last index, that position swaps with a
        // random index from 0 to n. For a three-letter set, n takes the values 2 and then 1.
        System.Random r = new System.Random();
        int n = chars.Count;
        while (n > 1)
        {
            n--;
            int k = r.Next(n + 1);
            char value = chars[k];
            chars[k] = chars[n];
            chars[n] = value;
        }

        for (int i = 0; i < chars.Count; i++)
        {
            _chips[i].gameObject.SetActive(true);
            // Tutorial chips are all free and authorized chips all paid. In the not-authorized
            // state the configured list decides per chip index, which is how social-login chips
            // appear.
            MakeWord2016OfferChipType type = MakeWord2016OfferChipType.Default;
            if (_currentState == WindowState.Tutorial)
            {
                type = MakeWord2016OfferChipType.Free;
            }
            else if (_currentState == WindowState.Authorized)
            {
                type = MakeWord2016OfferChipType.Default;
            }
            else
            {
                type = GetCharsData().ChipTypesForNotAuthState[i];
            }
            _chips[i].Initialize(chars[i].ToString(), true, false, type);
        }
    }

    /// <summary>
    /// Decides before the chip is revealed whether this open yields a new letter, then makes the
    /// chip's letter fit by swapping with another chip. Callers increment the current slot's
    /// attempt counter first, so the guarantee includes this click.
    /// </summary>
    private void CheckChanceAndFixChip(MakeWord2016OfferChip openedChip)
    {
        ChanceData data = _chance[_currentWord.Length];
        // Range(0,100) returns 0 to 99, and the roll succeeds when it is at most Chance; with
        // Chance 29, the values 0 to 29 succeed, 30 out of 100.
        int result = UnityEngine.Random.Range(0,100);
        bool success = result <= data.Chance;
        // Example: with GuaranteedAttempt 3, a miss on the third or any later attempt for this
        // slot is turned into a hit.
        if (!success && _makeWord2016OfferData.Attempts[_currentWord.Length] >= data.GuaranteedAttempt)
        {
            success = true;
        }

        if (!success)
        {
            // Chips opened through a social login always yield a new letter.
            if (openedChip.ChipType == MakeWord2016OfferChipType.Vk || openedChip.ChipType == MakeWord2016OfferChipType.Fb || openedChip.ChipType == MakeWord2016OfferChipType.Ok)
            {
                success = true;
            }
        }

        if (!success)
        {
            // On a miss, a chip holding an uncollected letter trades letters with the first other
            // chip whose letter is already collected, so the reveal shows a duplicate. If no such
            // chip exists, the letter stays and the open still collects it.
            if (!_currentWord.Contains(openedChip.Char))
            {
                foreach (MakeWord2016OfferChip chip in _chips)
                {
                    if (chip.Char != openedChip.Char && _currentWord.Contains(chip.Char))
                    {
                        string oldValue = chip.Char;
                        chip.Char = openedChip.Char;
                        openedChip.Char = oldValue;
                        break;
                    }
                }
            }
        }
        else
        {
            // On a hit, a chip holding an already collected letter trades with the first chip
            // holding an uncollected one; if none is found, the open ends as a duplicate.
            if (_currentWord.Contains(openedChip.Char))
            {
                foreach (MakeWord2016OfferChip chip in _chips)
                {
                    if (chip.Char != openedChip.Char && !_currentWord.Contains(chip.Char))
                    {
                        string oldValue = chip.Char;
                        chip.Char = openedChip.Char;
                        openedChip.Char = oldValue;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reveals the chip, then either collects its letter or shakes it together with its placed
    /// twin. Collecting saves the new slot index and flies a copy into the word. Afterwards the
    /// coroutine either finishes the offer or reveals all chips and deals a new set.
    /// </summary>
    private IEnumerator OpenChipCoroutine(MakeWord2016OfferChip chip)
    {
        _isAnimation = true;
        yield return StartCoroutine(chip.OpenCoroutine());

        if (!_currentWord.Contains(chip.Char))
        {
            SendAnalytics(chip, true);
            // Analytics was sent before this append, so it read Attempts at the slot now being
            // collected.
            _currentWord += chip.Char;
            int index = GetIndexOfChar(chip.Char);
            _makeWord2016OfferData.WordCollectedIndexes.Add(index);
            SaveProgress();
            yield return StartCoroutine(CreateAndMoveChip(chip));
        }
        else
        {
            SendAnalytics(chip, false);
            yield return StartCoroutine(ShakeChipsCoroutine(chip));
        }

        // Completion is checked against _currentWord rather than the saved indexes, because
        // SaveProgress clears the indexes once the word is full.
        if (_currentWord.Length == GetCharsData().Word.Length)
        {
            yield return StartCoroutine(AnimateCollectedWord());
            // _isAnimation stays true as the window closes, so no further clicks are taken.
            _windowsController.ShowWindow(WindowType.MakeWord2016Reward);
            OnWindowClose();
            yield break;
        }

        // Every chip shows its letter before the new set is dealt.
        yield return StartCoroutine(OpenAllChipsCoroutine());
        yield return StartCoroutine(RefreshChipsCoroutine());

        _isAnimation = false;
    }

    /// <summary>
    /// Pulses each placed chip in word order, 0.05 s apart, then holds 1.5 s before the reward
    /// window appears. Chips are found by letter, so every letter needs a placed chip.
    /// </summary>
    private IEnumerator AnimateCollectedWord()
    {
        yield return new WaitForSeconds(0.5f);
        string word = GetCharsData().Word;
        for (int i = 0; i < word.Length; i++)
        {
            char @char = word[i];
            MakeWord2016OfferChip chip = _chipsInWord.FirstOrDefault(c => c.Char == @char.ToString());
            chip.Scale();
            yield return new WaitForSeconds(0.05f);
        }

        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// Starts each active chip's reveal 0.02 s apart without waiting for it to finish, then allows
    /// 0.5 s. The chip just collected is inactive and is skipped.
    /// </summary>
    private IEnumerator OpenAllChipsCoroutine()
    {
        foreach (MakeWord2016OfferChip chip in _chips)
        {
            if (!chip.gameObject.activeSelf)
            {
                continue;
            }

            StartCoroutine(chip.OpenCoroutine());
            yield return new WaitForSeconds(0.02f);
        }

        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Clones the opened chip under the letter's word slot, at the same world position and scale,
    /// and hides the original. It then tweens the clone to the slot plus _chipInWordOffset at unit
    /// scale; the 0.7 s wait matches both tweens.
    /// </summary>
    private IEnumerator CreateAndMoveChip(MakeWord2016OfferChip chip)
    {
        GameObject instance = GameObject.Instantiate(chip.gameObject) as GameObject;
        instance.transform.parent = _word[GetIndexOfChar(chip.Char)].transform.parent;
        var newChip = instance.GetComponent<MakeWord2016OfferChip>();
        _chipsInWord.Add(newChip);
        newChip.Initialize(chip.Char, false, false, chip.ChipType);
        instance.transform.position = chip.transform.position;
        instance.transform.localScale = chip.transform.localScale;
        chip.gameObject.SetActive(false);
        Vector3 targetPosition = _word[GetIndexOfChar(chip.Char)].transform.parent.position + _chipInWordOffset;
        instance.transform.DOMove(targetPosition, 0.7f).SetEase(Ease.InOutCubic);
        instance.transform.DOScale(Vector3.one, 0.7f).SetEase(Ease.InOutCubic);
        yield return new WaitForSeconds(0.7f);
    }

    /// <summary>
    /// Returns the first position of the letter in the word, or -1 when the letter is absent; since
    /// only the first match counts, each letter fills one slot.
    /// </summary>
    private int GetIndexOfChar(string @char)
    {
        CharData charData = GetCharsData();
        return charData.Word.IndexOf(@char);
    }

    /// <summary>
    /// Shakes the opened chip and the chip already placed for the same letter; this runs only for
    /// duplicates, so the placed chip exists.
    /// </summary>
    private IEnumerator ShakeChipsCoroutine(MakeWord2016OfferChip chip)
    {
        chip.Shake();
        GetChipInWord(chip.Char).Shake();
        yield return new WaitForSeconds(0.8f);
    }

    private MakeWord2016OfferChip GetChipInWord(string @char)
    {
        foreach (MakeWord2016OfferChip chip in _chipsInWord)
        {
            if (chip.Char == @char)
            {
                return chip;
            }
        }

        return null;
    }

    /// <summary>
    /// Drops chips 1000 units in reverse order, 0.03 s apart, and waits 0.4 s for the last drop. It
    /// then rechecks the auth state, since a login may have used the free chip. Finally it deals a
    /// new set and raises the chips back by the same 1000 units in forward order.
    /// </summary>
    private IEnumerator RefreshChipsCoroutine()
    {
        for (int i = _chips.Count - 1; i >= 0; i--)
        {
            float endY = _chips[i].transform.localPosition.y - 1000f;
            _chips[i].transform.DOLocalMoveY(endY, 0.4f).SetEase(Ease.InQuart);

            yield return new WaitForSeconds(0.03f);
        }

        yield return new WaitForSeconds(0.4f);

        WindowState state = WindowState.None;
        if (_makeWord2016OfferData.IsFreeChipForAuthAvailable && !AppController.GetInstance().SocialWorker.IsLogined())
        {
            state = WindowState.NotAuthorized;
        }
        else
        {
            state = WindowState.Authorized;
        }

        if (_currentState != state)
        {
            SwitchState(state);
        }

        // The new set is dealt while the chips are off screen, so their letters and types are not
        // seen changing.
        UpdateChipsSet();

        foreach (MakeWord2016OfferChip chip in _chips)
        {
            float endY = chip.transform.localPosition.y + 1000f;
            chip.transform.DOLocalMoveY(endY, 0.4f).SetEase(Ease.OutQuart);

            yield return new WaitForSeconds(0.03f);
        }
    }

    private string GetChar(int index)
    {
        CharData charData = GetCharsData();
        return charData.Word[index].ToString();
    }

    /// <summary>
    /// Languages other than RU and EN fall back to EN; null is returned when nothing matches, so
    /// _charsData needs entries for both.
    /// </summary>
    private CharData GetCharsData()
    {
        LangType type = LangManager.GetCurrentLanguage();
        if(type != LangType.RU && type != LangType.EN)
        {
            type = LangType.EN;
        }
        
        foreach (CharData data in _charsData)
        {
            if (data.Lang == type)
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Once every slot index is saved, unlimited-lives mode is turned on and the indexes are
    /// cleared so a later run starts from an empty word. Example: a five-letter word triggers this
    /// on the fifth saved index. The data is then written and OnDataUpdated raised.
    /// </summary>
    private void SaveProgress()
    {
        if (_makeWord2016OfferData.WordCollectedIndexes.Count == GetCharsData().Word.Length)
        {
            UserDataHolder.EnableUnlimitedLivesMode();
            _makeWord2016OfferData.WordCollectedIndexes.Clear();
        }

        PlayerPrefsSaver.WriteMakeWord2016OfferData(_makeWord2016OfferData);
        if (OnDataUpdated != null)
        {
            OnDataUpdated();
        }
    }

    private void OnChipClick(MakeWord2016OfferChip chip)
    {
        if(_isAnimation)
        {
            return;
        }

        // Leaving the tutorial is saved on the first click, before the chip's own route runs.
        if(_currentState == WindowState.Tutorial)
        {
            _makeWord2016OfferData.IsTutorialRequired = false;
            SaveProgress();
        }

        switch(chip.ChipType)
        {
            case MakeWord2016OfferChipType.Default:
                // A paid chip needs at least 100 coins before the confirm panel shows; otherwise
                // the bank window opens with the make-word reason.
                if(UserDataHolder.CheckCoins(100))
                {
                    _openedSocialShip = chip;
                    _shadow.SetActive(true);
                    _openChipPanel.SetActive(true);
                }
                else
                {
                    AnalyticsSender.Reason = TransactionReason.MakeWord;
                    BankWindow bank = _windowsController.ShowWindow(WindowType.Bank) as BankWindow;
                    bank.SetReason(BankWindowReason.OpenStore);
                }
                break;
            case MakeWord2016OfferChipType.Fb:
            case MakeWord2016OfferChipType.Vk:
            case MakeWord2016OfferChipType.Ok:
                // Social chips need a network connection; without one an info window is shown and
                // the chip stays closed.
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    InfoWindow window = AppController.GetInstance().WindowsController.ShowWindow(WindowType.Info) as InfoWindow;
                    window.Init(LangElement.NoInternetHeader, LangElement.NoInternetMessage);
                }
                else
                {
                    _openedSocialShip = chip;
                    AuthCallback(chip.ChipType == MakeWord2016OfferChipType.Fb ? SocialNetworkType.Facebook :
                        chip.ChipType == MakeWord2016OfferChipType.Vk ? SocialNetworkType.VK : SocialNetworkType.OK);
                }
                break;
            // Free chips and any other types open at once; the attempt is counted and saved before
            // the chance check reads it.
            default:
                _makeWord2016OfferData.Attempts[_currentWord.Length]++;
                SaveProgress();
                CheckChanceAndFixChip(chip);
                StartCoroutine(OpenChipCoroutine(chip));
                break;
        }
    }             

    /// <summary>
    /// Shows the busy indicator and shadow while the login for the given network runs;
    /// OnLoginFinished hides them again.
    /// </summary>
    private void AuthCallback(SocialNetworkType socialType)
    {
        if (socialType == SocialNetworkType.None)
        {
            return;
        }

        _indicator.SetActive(true);
        _shadow.SetActive(true);

        LoginOptions options = new LoginOptions();
        options.SocialNetwork = socialType;
        AppController.GetInstance().SocialWorker.Login(socialType, OnLoginFinished);
    }

    /// <summary>
    /// Only a successful login opens the pending chip. It also spends the one-time free auth chip,
    /// so later refreshes choose the authorized layout.
    /// </summary>
    private void OnLoginFinished(LoginResponse response)
    {
        _indicator.SetActive(false);
        _shadow.SetActive(false);

        if (response.Code == LoginResponse.ResponseCode.Success)
        {
            _makeWord2016OfferData.IsFreeChipForAuthAvailable = false;
            _makeWord2016OfferData.Attempts[_currentWord.Length]++;
            SaveProgress();
            CheckChanceAndFixChip(_openedSocialShip);
            StartCoroutine(OpenChipCoroutine(_openedSocialShip));
            if (OnAuth != null)
            {
                OnAuth();
            }
        }
    }

    /// <summary>
    /// Closes the purchase confirm panel without buying; the pending chip stays closed.
    /// </summary>
    private void CancelButtonClick()
    {
        _shadow.SetActive(false);
        _openChipPanel.SetActive(false);
    }

    /// <summary>
    /// Confirms the purchase of the pending chip, then follows the same count, save, check and open
    /// sequence as the other routes.
    /// </summary>
    private void OkButtonClick()
    {
        _shadow.SetActive(false);
        _openChipPanel.SetActive(false);

        UserDataHolder.BuyMakeWord2016OfferChip();
        _makeWord2016OfferData.Attempts[_currentWord.Length]++;
        SaveProgress();
        CheckChanceAndFixChip(_openedSocialShip);
        StartCoroutine(OpenChipCoroutine(_openedSocialShip));
    }

    /// <summary>
    /// Shows the countdown only when the offer's end time is ahead but less than three days away;
    /// for example, 2 days 5 hours shows it and 4 days does not.
    /// </summary>
    private void CheckTimer()
    {
        OfferData userData = OfferUserDataHolder.GetOfferData("MakeWord2016");
        DateTime endDateTime = userData.GetEndTime();
        TimeSpan leftTime = endDateTime - DateTime.Now;
        if (leftTime.TotalSeconds > 0 && leftTime.TotalDays < 3)
        {
            _timerGroup.SetActive(true);
            _timer.Text = TimerHelper.FormatTimerHours(leftTime);
            _timer.Commit();
            StartCoroutine(TimerCoroutine(leftTime));
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        CheckTimer();
    }
    
    /// <summary>
    /// Stopping all coroutines ends the countdown, and any open sequence still running, when the
    /// window is disabled.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        StopAllCoroutines();
    }

    /// <summary>
    /// Counts down from the span captured when the timer started, subtracting one second per tick
    /// instead of rereading the clock. When the span runs out, it saves and closes the window.
    /// </summary>
    private IEnumerator TimerCoroutine(TimeSpan span)
    {
        while (true)
        {
            if (span.TotalSeconds > 0 && span.TotalDays < 3)
            {
                _timerGroup.SetActive(true);
                _timer.Text = TimerHelper.FormatTimerHours(span);
                _timer.Commit();
                span = span.Subtract(TimeSpan.FromSeconds(1));
            }
            else
            {
                SaveProgress();
                OnWindowClose();
                yield break;
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Builds one event per open. Social chips report the 1-based word position and the network,
    /// and the free chip a fixed value. Paid chips report the 0-based position (0 for a duplicate),
    /// a new inner transaction id, the 100-coin cost and the slot's attempt count.
    /// </summary>
    private void SendAnalytics(MakeWord2016OfferChip chip, bool isNewChar)
    {
        var data = new AnalyticsEvent();
        data.event_name = "collect word";
        switch(chip.ChipType)
        {
            case MakeWord2016OfferChipType.Fb:
                data.event_id = "10.57";
                data.event_category = "click";
                data.event_label = "auth letter";
                data.event_value = GetIndexOfChar(chip.Char) + 1;
                data.text1 = "fb";
                break;
            case MakeWord2016OfferChipType.Ok:
                data.event_id = "10.57";
                data.event_category = "click";
                data.event_label = "auth letter";
                data.event_value = GetIndexOfChar(chip.Char) + 1;
                data.text1 = "ok";
                break;
            case MakeWord2016OfferChipType.Vk:
                data.event_id = "10.57";
                data.event_category = "click";
                data.event_label = "auth letter";
                data.event_value = GetIndexOfChar(chip.Char) + 1;
                data.text1 = "vk";
                break;
            case MakeWord2016OfferChipType.Free:
                data.event_id = "10.58";
                data.event_category = "click";
                data.event_label = "first letter";
                data.event_value = 1;
                break;
            case MakeWord2016OfferChipType.Default:
                data.event_id = "10.57";
                data.event_category = "purchase";
                data.event_label = "buy letter";
                data.event_value = isNewChar ? GetIndexOfChar(chip.Char) : 0;
                // The id is read and then increased, so each purchase event gets its own count.
                data.event_count = AppController.GetInstance().AnalyticsSender.GetInnerTransactionId();
                AppController.GetInstance().AnalyticsSender.IncreaseInnerTransactionId();
                data.coin_operations = 100;
                data.value6 = isNewChar ? _makeWord2016OfferData.Attempts[_currentWord.Length] : 0;
                break;
        }

        AppController.GetInstance().AnalyticsSender.SendEvent(data);
    }

	/// <summary>
	/// Unity calls this on both pause and resume; whenever the offer is no longer available at the
	/// current time, progress is saved and the window closes.
	/// </summary>
	private void OnApplicationPause(bool isPaused)
	{
		var offerData = OfferUserDataHolder.GetOfferData("MakeWord2016");
		bool isAvaliable = offerData.IsOfferAvaliable(DateTime.Now);
		if (!isAvaliable)
		{
			SaveProgress();
			OnWindowClose();
		}
	}

    /// <summary>
    /// Closing is refused while an open sequence runs.
    /// </summary>
    protected override void tk2dOnCloseButtonPressed(tk2dUIItem item)
    {
        if (_isAnimation)
            return;
        
        base.tk2dOnCloseButtonPressed(item);
    }
}
