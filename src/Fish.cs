/*
 * Represents a colored fish tile that can carry removable layers (crab, sand, oil, seaweed, conch,
 * aquarium) along with package, star, eel and echinus-countdown states, and that can hold a super
 * type which fires lightning when the fish is destroyed. Damage, DamageAsCenter and
 * DamageAsNearItem first store the destroyer and may hand the hit to an eel. They then run a
 * coroutine that removes the first layer present, or clears the fish itself, and ends by calling
 * OnSingleTileDamaged on that destroyer. Most Set...State methods store a flag or level and redraw
 * just that layer, while RefreshGraphics redraws the fish sprite, the echinus number and the super
 * indicator.
 */
using System.Collections;
using UnityEngine;

public class Fish : SelectableItem
{
    /// <summary>
    /// Drives the indicator in RefreshGraphics and the lightning pattern emitted when the fish is
    /// destroyed; ClearType resets it to Simple.
    /// </summary>
    public FigureType _superType;
    public tk2dSpriteAnimator SpriteSuperIndicatior;
    public GameObject Package;
    public tk2dSpriteAnimator AquariumAnimator;
    public tk2dSprite ConchGraphics;
    public Animator ConchAnimator;
    public GameObject OilGraphics;
    public GameObject SeaweedGraphics;
    public MeshNumbersController EchinusText;
    private bool _isInPackage;
    /// <summary>
    /// Remaining aquarium hits; any value above zero means the fish is in an aquarium.
    /// </summary>
    private int _aquariumLevel;
    /// <summary>
    /// Conch hits left; sand is stored as level 1 with the sand flag set, so a fish on sand also
    /// counts as in a conch.
    /// </summary>
    private int _conchLevel;
    private bool _isInOil;
    private bool _isOnStar;
    private bool _isOnSand;
    private bool _isOnCrab;
    private bool _isOnSeaweed;

    /// <summary>
    /// Echinus countdown; -1 means no echinus, and only values above zero count as one in
    /// IsEchinus.
    /// </summary>
    private int _echinusSteps = -1;
    private bool _isEchinusAnimated;
    /// <summary>
    /// Pulse state for the echinus scale animation run in Update; the timer advances at twice real
    /// time up to _echinusTimerMax.
    /// </summary>
    private float _echinusTimer;
    private float _echinusTimerMax;
    private float _echinusAnimationScale;
    [SerializeField]
    private GameObject starIndication;
    [SerializeField]
    private Vector3[] starIndictaionPositions;
    private bool _isOnEel;
    
    /// <summary>
    /// When the fish lies on an eel that this fish does not block, the hit goes to the eel at these
    /// coordinates and the fish is untouched; if no eel is found there, the fish takes a normal
    /// non-center hit.
    /// </summary>
    public override void Damage(TilesDestroyer destroyer)
    {
        _currentDestroyer = destroyer;
        if (IsOnEel() && !Eel.IsBlockedBy(this))
        {
            Eel eel = MyFieldController.GetEel(Coords);
            if (eel != null)
            {
                eel.Damage(_currentDestroyer);
                return;
            }
        }
        StartCoroutine(PerformDamage(false));
    }
    

    /// <summary>
    /// A neighboring hit only peels a crab, sand, oil or conch layer and never destroys the fish.
    /// </summary>
    public override void DamageAsNearItem(TilesDestroyer destroyer)
    {
        _currentDestroyer = destroyer;
        StartCoroutine(PerformNearDamage());
    }

    /// <summary>
    /// Same eel redirect as Damage, but the fish is hit as the center of the match: it is reported
    /// and cleared of echinus, package and star, yet stays visible, and the destroyer is told it
    /// was not destroyed.
    /// </summary>
    public override void DamageAsCenter(TilesDestroyer destroyer)
    {
        _currentDestroyer = destroyer;
        
        if (IsOnEel() && !Eel.IsBlockedBy(this))
        {
            Eel eel = MyFieldController.GetEel(Coords);
            if (eel != null)
            {
                eel.Damage(_currentDestroyer);
                return;
            }
        }
        StartCoroutine(PerformDamage(true));
    }

    public void ChangeSuperType(FigureType type)
    {
        _superType = type;
        // SuperLong also turns the fish into RunFish, which no color case in RefreshGraphics
        // matches, so the sprite is left as it was while the SuperLong case hides the main
        // renderer; other super types keep the color.
        if (type == FigureType.SuperLong)
        {
            Type = ItemType.RunFish;
            SoundManager.PlaySound(SoundType.ButterflyCollected);
        }
        else
        {
            SoundManager.PlaySound(SoundType.LightingCollected);
        }
        RefreshGraphics();
    }

    private void OnMouseUp()
    {
    }

    public FigureType GetSuperType()
    {
        return _superType;
    }

    protected override void Update()
    {
        base.Update();
        if (_isEchinusAnimated)
        {
            // Scale is 1 plus amplitude times the absolute sine of 2 pi t; with the values from
            // DecreaseEchinus (max 0.3, amplitude 0.2), t reaches 0.3 in about 0.15 s and the
            // scale peaks at 1.2 when t is 0.25.
            if (_echinusTimer < _echinusTimerMax)
            {
                _echinusTimer += Time.deltaTime * 2;
                MainSprite.scale = Vector3.one + Vector3.one * _echinusAnimationScale * Mathf.Abs(Mathf.Sin(_echinusTimer * Mathf.PI * 2));
            }
            else
            {
                // When the pulse ends the scale snaps back and RefreshGraphics runs, which is also
                // when the echinus number changed by DecreaseEchinus is redrawn.
                _echinusTimer = 0;
                _isEchinusAnimated = false;
                MainSprite.scale = Vector3.one;
                RefreshGraphics();
            }
        }
    }

    public override void Move(ItemCoords target, ItemsMoveController currentController)
    {
        // Snaps the graphic back from any jump offset before the move starts.
        StopJumpAnim();
        base.Move(target, currentController);
    }

    protected override void RefreshGraphics()
    {
        // Echinus fish use a prefixed sprite name, e.g. a yellow echinus becomes "echinus_yellow",
        // or "bomb_yellow" in the March2016 special mode.
        string specialText = string.Empty;
        if (IsEchinus())
        {
            specialText = "echinus_";
            if (AppController.GetInstance().SpecialMode == SpecialSeasonMode.March2016)
            {
                specialText = "bomb_";
            }
        }

        // Types without a case here, such as RunFish, keep whatever sprite they already had.
        switch (Type)
        {
            case ItemType.FishRed:
                MainSprite.SetSprite(specialText + "red");
                break;
            case ItemType.FishGreen:
                MainSprite.SetSprite(specialText + "green");
                break;
            case ItemType.FishBlue:
                MainSprite.SetSprite(specialText + "blue");
                break;
            case ItemType.FishYellow:
                MainSprite.SetSprite(specialText + "yellow");
                break;
            case ItemType.FishPurple:
                MainSprite.SetSprite(specialText + "purple");
                break;
            case ItemType.FishOrange:
                MainSprite.SetSprite(specialText + "orange");
                break;
            case ItemType.FishWhite:
                MainSprite.SetSprite(specialText + "white");
                break;
        }

        RefreshEchinusText();

        // The renderer is enabled first and then hidden again for a conch or a SuperLong fish, so
        // the last matching rule wins.
        MainSprite.GetComponent<Renderer>().enabled = true;

        if (IsInConch())
        {
            MainSprite.GetComponent<Renderer>().enabled = false;
        }
        

        // Reset on every redraw so a previous LongVertical rotation does not carry over to another
        // super type.
        SpriteSuperIndicatior.transform.rotation = Quaternion.identity;

        // Super types without a case here (the star shapes) leave the indicator as it was.
        switch (_superType)
        {
            case FigureType.Cross:
                SpriteSuperIndicatior.gameObject.SetActive(true);
                SpriteSuperIndicatior.Play("LightBoth");
                break;
            case FigureType.LongHorizontal:
                SpriteSuperIndicatior.gameObject.SetActive(true);
                SpriteSuperIndicatior.Play("LightHorizontal");
                break;
            // Vertical reuses the horizontal clip turned 90 degrees.
            case FigureType.LongVertical:
                SpriteSuperIndicatior.gameObject.SetActive(true);
                SpriteSuperIndicatior.Play("LightHorizontal");
                SpriteSuperIndicatior.transform.rotation = Quaternion.Euler(0, 0, 90);
                break;
            case FigureType.SuperLong:
                MainSprite.GetComponent<Renderer>().enabled = false;
                SpriteSuperIndicatior.Play("SuperLong");
                SpriteSuperIndicatior.gameObject.SetActive(true);
                break;
            case FigureType.Simple:
                SpriteSuperIndicatior.gameObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Resets per-use state when Activate brings the item back: super type, sprite scale and the
    /// echinus pulse.
    /// </summary>
    protected override void ClearType()
    {
        base.ClearType();
        _superType = FigureType.Simple;
        MainSprite.scale = Vector3.one;
        _isEchinusAnimated = false;
    }

    IEnumerator PerformDamage(bool asCenter)
    {
        // Only the first layer present is removed per hit, in the order crab, sand, oil, seaweed,
        // conch, aquarium, and the fish itself is cleared only when none is present; destroy
        // becomes true only for a bare fish hit outside center mode.
        bool destroy = false;
        if (_isOnCrab)
        {
            // If a crab object is found the hit goes to it; otherwise the crab and sand flags are
            // dropped.
            Crab crab = MyFieldController.GetCrab(Coords);
            if (crab != null)
            {
                crab.Damage(_currentDestroyer);
            }
            else
            {
                SetCrabState(false);
                SetSandState(false);
            }
        }
        else
            if (_isOnSand)
        {
            SetSandState(false);
        }
        else
            if (IsInOil())
        {
            SoundManager.PlaySound(SoundType.Sand);
            SetOilState(false);
            MyFieldController.OnOilDamaged();
        }
        else
            if (IsOnSeaweed())
        {
            SoundManager.PlaySound(SoundType.Sand);
            SetSeaweedState(false);
            MyFieldController.TaskController.ReportSeaweedDestroyed(this);
            MyFieldController.OnSeaweedDamaged();
        }
        else
            if (IsInConch())
        {
            // A Grinch object counts as in a conch whatever its level, and its hit is forwarded to
            // the octopus at these coordinates.
            if (IsGrinchObject)
            {
                MyFieldController.DamageOctopus(Coords);
            }
            else
            {
                // The particles get the conch level from before it is lowered.
                MyFieldController.ParticlesController.EmmitConch(Coords, _conchLevel);
                DecreaseConchLevel();
                SoundManager.PlaySound(SoundType.Crate);
            }
        }
        else
            if (IsInAquarium())
        {
            SoundManager.PlaySound(SoundType.Metal);
            DamageAquarium();
        }
        else
        {
            if (IsEchinus())
            {
                SoundManager.PlaySound(SoundType.Bug);
            }


            // The center fish is reported and stripped of echinus, package and star, but stays
            // visible and destroy stays false.
            if (asCenter)
            {
                if (!_destroyReported)
                {
                    MyFieldController.TaskController.ReportFishDestroyed(this);
                }
                ClearEchinus();
                SetPackageState(false);
                SetStarState(false);
            }
            else
            {
                // _destroyReported limits the task report to once per use; Deactivate clears it.
                if (!_destroyReported)
                {
                    MyFieldController.TaskController.ReportFishDestroyed(this);
                    _destroyReported = true;
                }
                ClearEchinus();
                MainSprite.GetComponent<Renderer>().enabled = false;
                destroy = true;
                SetPackageState(false);
                SetStarState(false);
            }
        }

        MyFieldController.ParticlesController.EmitBubbles(Coords);

        // A destroyed super fish fires lightning limited by the clamp and max-size arrays from
        // GetTilesToSidesWithCoral, then waits an extra 0.5 s for the explosion, so the destroyer
        // is notified after 0.6 s instead of 0.1 s.
        if (!asCenter && destroy)
        {
            bool superEffect = false;
            SpriteSuperIndicatior.gameObject.SetActive(false);

            int[] clamp;
            int[] maxSize;
            MyFieldController.GetTilesToSidesWithCoral(Coords, out clamp, out maxSize);

            switch (_superType)
            {
                case FigureType.Cross:
                    MyFieldController.ParticlesController.EmmitLigtning(Coords, LightType.Cross, clamp, maxSize);
                    superEffect = true;
                    break;
                case FigureType.LongHorizontal:
                    MyFieldController.ParticlesController.EmmitLigtning(Coords, LightType.Horizontal, clamp, maxSize);
                    superEffect = true;
                    break;
                case FigureType.LongVertical:
                    MyFieldController.ParticlesController.EmmitLigtning(Coords, LightType.Vertical, clamp, maxSize);
                    superEffect = true;
                    break;
                case FigureType.EigthStar:
                    MyFieldController.ParticlesController.EmmitLigtning(Coords, LightType.Eight, clamp, maxSize);
                    superEffect = true;
                    break;
                case FigureType.SixStarHorizontal:
                    MyFieldController.ParticlesController.EmmitLigtning(Coords, LightType.SixHorizontal, clamp, maxSize);
                    superEffect = true;
                    break;
                case FigureType.SixStarVertical:
                    MyFieldController.ParticlesController.EmmitLigtning(Coords, LightType.SixVertical, clamp, maxSize);
                    superEffect = true;
                    break;
            }

            if (superEffect)
            {
                SoundManager.PlaySound(SoundType.Explosion);
                yield return new WaitForSeconds(0.5f);
            }
        }

        
        yield return new WaitForSeconds(0.1f);
        _currentDestroyer.OnSingleTileDamaged(this, destroy);
    }

    IEnumerator PerformNearDamage()
    {
        // Covers crab, sand, oil and conch only (no seaweed or aquarium), then waits 0.3 s and
        // always reports the fish as not destroyed.
        if (_isOnCrab)
        {
            Crab crab = MyFieldController.GetCrab(Coords);
            if (crab != null)
            {
                crab.Damage(_currentDestroyer);
            }
            else
            {
                SetCrabState(false);
                SetSandState(false);
            }
        }
        else
            if (IsOnSand())
        {
            SetSandState(false);
        }
        else
            if (IsInOil())
        {
            SetOilState(false);
            MyFieldController.OnOilDamaged();
            SoundManager.PlaySound(SoundType.Sand);

        }
        else
            if (IsInConch())
        {
            if (IsGrinchObject)
            {
                MyFieldController.DamageOctopus(Coords);
            }
            else
            {
                MyFieldController.ParticlesController.EmmitConch(Coords, _conchLevel);
                DecreaseConchLevel();
                SoundManager.PlaySound(SoundType.Crate);
        }
        }
        yield return new WaitForSeconds(0.3f);
        _currentDestroyer.OnSingleTileDamaged(this, false);
    }

    public bool IsInPackage()
    {
        return _isInPackage;
    }

    void RefreshPackageGraphics()
    {
        if (_isInPackage)
        {
            Package.SetActive(true);
        }
        else
        {
            Package.SetActive(false);
        }
    }
    
    public void SetPackageState(bool isEnabled)
    {
        _isInPackage = isEnabled;
        RefreshPackageGraphics();
    }

    public bool IsOnStar()
    {
        return _isOnStar;
    }
    void RefreshStarGraphics()
    {
        if (_isOnStar)
        {
            starIndication.SetActive(true);
        }
        else
        {
            starIndication.SetActive(false);
        }
        
        // The position is set even while the marker is hidden, so it is already correct once
        // shown.
        Transform starIndTransform = starIndication.GetComponent<Transform>();
        if (Type == ItemType.FishRed || Type == ItemType.FishBlue || Type == ItemType.FishOrange || Type == ItemType.FishWhite)
        {
            starIndTransform.localPosition = starIndictaionPositions[0];
        }
        else
        {
            starIndTransform.localPosition = starIndictaionPositions[1];
        }
        
    }
    
    public Vector3 GetStarLocalPosition()
    {
        // Same index choice as RefreshStarGraphics, for callers that need the marker offset
        // without the object.
        if (Type == ItemType.FishRed ||
            Type == ItemType.FishBlue ||
            Type == ItemType.FishOrange ||
            Type == ItemType.FishWhite)
        {
            return starIndictaionPositions[0];
        }
        else
        {
            return starIndictaionPositions[1];
        }
    }

    public void SetStarState(bool isEnabled)
    {
        _isOnStar = isEnabled;
        RefreshStarGraphics();
    }

    public bool IsInAquarium()
    {
        return _aquariumLevel > 0;
    }

    public void DamageAquarium()
    {
        // The clip is picked from the level before the decrement: level 2 plays AquariumBeltBreak
        // and drops to 1, and level 1 plays AquariumBreak and drops to 0, which subscribes a
        // handler that hides the aquarium when the clip completes.
        AquariumAnimator.Play(GetAquariumAnimationName());
        AquariumAnimator.Resume();
        _aquariumLevel--;
        if (_aquariumLevel == 0)
        {
            AquariumAnimator.AnimationCompleted += OnAquariumAnimationFinished;
        }
    }

    public void SetAquariumState(int level)
    {
        // Level 0 only hides the graphics and leaves _aquariumLevel unchanged; other levels are
        // stored and their clip is shown paused until DamageAquarium resumes it.
        if (level == 0)
        {
            AquariumAnimator.gameObject.SetActive(false);
        }
        else
        {
            _aquariumLevel = level;
            AquariumAnimator.gameObject.SetActive(true);
            AquariumAnimator.Play(GetAquariumAnimationName());
            AquariumAnimator.Pause();
        }
    }
    public void SetSandState(bool isActive, bool withAnimation = true)
    {
        // A call with the current state returns at once, so the appear animation runs only on a
        // real change; sand is drawn through the conch layer as level 1.
        if (_isOnSand == isActive)
            return;
        _isOnSand = isActive;
        if (isActive)
        {
            if (withAnimation)
            {
                ConchAnimator.enabled = true;
                ConchAnimator.Play("AppearScaling");
            }
            SetConchLevel(1);
        }
        else
        {
            // Clearing drops any conch level and resets the scale that AppearScaling may have
            // left.
            SetConchLevel(0);
            ConchAnimator.enabled = false;
            ConchGraphics.scale = Vector3.one;
        }

    }
    public void SetCrabState(bool state) { _isOnCrab = state; }
    public bool IsOnCrab() { return _isOnCrab; }

    public bool IsOnSand()
    {
        return _isOnSand;
    }

    string GetAquariumAnimationName()
    {
        // Only level 2 maps to the belt break; every other level uses AquariumBreak.
        switch (_aquariumLevel)
        {
            case 2:
                return "AquariumBeltBreak";
            case 1:
                return "AquariumBreak";
            case 0:
                return "AquariumBreak";
            default:
                return "AquariumBreak";
        }
    }

    void OnAquariumAnimationFinished(tk2dSpriteAnimator animator, tk2dSpriteAnimationClip clip)
    {
        // Unsubscribes itself so the handler runs once per aquarium break.
        AquariumAnimator.AnimationCompleted -= OnAquariumAnimationFinished;
        AquariumAnimator.gameObject.SetActive(false);
    }

    void RefreshConchGraphics()
    {
        // For a Grinch object the conch graphics are not switched on, though a sprite is still
        // chosen; level 1 shows sand or conch by the sand flag, and levels outside 1 to 3 keep the
        // previous sprite.
        if (IsInConch())
        {
            if (!IsGrinchObject)
            {
                ConchGraphics.gameObject.SetActive(true);
            }
            switch (_conchLevel)
            {
                case 1:
                {
                    if (_isOnSand)
                    {   
                        ConchGraphics.SetSprite("sand");
                    }
                    else
                    {
                        ConchGraphics.SetSprite("conch");
                    }
                }
                    break;
                case 2:
                    ConchGraphics.SetSprite("conch_2");
                    break;
                case 3:
                    ConchGraphics.SetSprite("conch_3");
                    break;
            }
            MainSprite.GetComponent<Renderer>().enabled = false;
        }
        else
        {
            ConchGraphics.gameObject.SetActive(false);
            // A RunFish keeps its main renderer off after leaving a conch.
            if (Type != ItemType.RunFish)
            {
                MainSprite.GetComponent<Renderer>().enabled = true;
            }
        }
    }

    public void SetConchLevel(int level)
    {
        _conchLevel = level;
        RefreshConchGraphics();
    }

    public void DecreaseConchLevel()
    {
        // Clamped at zero, so extra calls leave it at zero; e.g. level 3 becomes 2 and shows
        // conch_2.
        _conchLevel--;
        if (_conchLevel < 0)
        {
            _conchLevel = 0;
        }
        RefreshConchGraphics();
    }
    public bool IsInConch()
    {
        // A Grinch object always counts as in a conch, whatever the level.
        return _conchLevel > 0 || IsGrinchObject;
    }

    public bool IsInOil()
    {
        return _isInOil;
    }
    public void SetOilState(bool enabled)
    {
        _isInOil = enabled;
        RefreshOilGraphics();
    }
    void RefreshOilGraphics()
    {
        if (_isInOil)
        {
            OilGraphics.SetActive(true);
        }
        else
        {
            OilGraphics.SetActive(false);
        }
    }

    public bool IsOnSeaweed()
    {
        return _isOnSeaweed;
    }
    public void SetSeaweedState(bool enabled)
    {
        _isOnSeaweed = enabled;
        RefreshSeaweedGraphics();
    }
    void RefreshSeaweedGraphics()
    {
        if (_isOnSeaweed)
        {
            SeaweedGraphics.SetActive(true);
        }
        else
        {
            SeaweedGraphics.SetActive(false);
        }
    }
    
    public void SetEchinusState(int echinusSteps)
    {
        _echinusSteps = echinusSteps;
        RefreshGraphics();
    }

    public void AddEchinusSteps(int echinusSteps)
    {
        // Adds to the raw value, so on a fish with no echinus (-1) adding 3 gives 2.
        _echinusSteps += echinusSteps;
        RefreshGraphics();
    }

    void ClearEchinus()
    {
        _echinusSteps = -1;
        RefreshGraphics();
    }

    public int GetEchinusSteps()
    {
        return _echinusSteps;
    }
    public bool IsEchinus()
    {
        return _echinusSteps > 0;
    }

    public bool DecreaseEchinus()
    {
        // Returns true once the countdown reaches zero or below, e.g. 1 becomes 0 and returns true
        // with no pulse, while 3 becomes 2, starts a pulse and returns false.
        _echinusSteps--;
        if (_echinusSteps > 0)
        {
           
            AnimateEchinus(0.3f, 0.2f);
            return false;
        }
        return true;
    }

    public void AnimateEchinus(float maxTimer, float scale)
    {
        _isEchinusAnimated = true;
        _echinusTimerMax = maxTimer;
        _echinusAnimationScale = scale;
    }

    public bool IsEchinusAnimated()
    {
        return _isEchinusAnimated;
    }

    public void PrepareEchinusExplode()
    {
        // Deactivates the objects rather than their renderers, and RefreshGraphics only toggles
        // the main renderer, so the sprite stays hidden through later redraws.
        MainSprite.gameObject.SetActive(false);
        EchinusText.gameObject.SetActive(false);
    }

    public void RefreshEchinusText()
    {
        if (IsEchinus())
        {
            EchinusText.gameObject.SetActive(true);
            EchinusText.SetNumber(_echinusSteps);
        }
        else
        {
            EchinusText.gameObject.SetActive(false);
        }
    }

    public bool IsOnEel()
    {
        return _isOnEel;
    }
    public void SetEelState(bool isOnEel)
    {
        // Only stores the flag; nothing is redrawn.
        _isOnEel = isOnEel;
    }

    protected override bool IsCanSelect()
    {
        // Locked input, or any aquarium, conch (including sand), oil, eel or seaweed layer, blocks
        // selection.
        return !MyFieldController.GetInputLockedState() && !IsInAquarium() && !IsInConch() && !IsInOil() && !IsOnEel() && !IsOnSeaweed();
    }

    public override bool IsCanDamageBackField()
    {
        // Same layer checks as IsCanSelect, without the input lock.
        return !IsInOil() && !IsInConch() && !IsInAquarium() && !IsOnEel() && !IsOnSeaweed();
    }

    public bool IsSimple()
    {
        // Unlike the two checks above, seaweed is not considered here.
        return !IsInAquarium() && !IsInConch() && !IsInOil() && !IsOnEel();
    }
}
