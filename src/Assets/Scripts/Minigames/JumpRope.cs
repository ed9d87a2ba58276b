/*
 * Runs a jump rope minigame in which the player's jumps are counted from a speed value and from
 * hits in a rhythm game. Start loads the player model, finds the player's "JumpRope" animation
 * state and the rope's first animation state, and shows the idle rope; a button press during Intro
 * calls GameStart, which spawns a RythmGame under GuiManager. Each Normal-state Update adds speed
 * into a jump timer, keeps the rope animation in step with the player, switches between the
 * stopped and moving poses, moves the camera, and, when no device is connected, takes fSpeed from
 * the rhythm game's tier. A hit in the rhythm game starts a jump coroutine that sets bInteractOn,
 * which freezes the player pose, spins the rope and speeds up jump counting until its delay ends.
 * Pause and UnPause save and restore the player's animation speeds and pause every particle system
 * in the scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JumpRope : MiniGameBase, IGovernObjects
{
    private Player mPlayer;
    /// <summary>
    /// Camera name that UnPause returns to, with zero transition time.
    /// </summary>
    private string sLastCam = "CamStop";
    private GameObject Player;
    private AnimationState PlayerAnimState;
    private AnimationState RopeAnimState;
    /// <summary>
    /// Whole jumps counted so far; each one is also copied to Stats and drives the GUI and star
    /// count.
    /// </summary>
    private int nJumps = 0;
    private float fInputSpeed = 0;
    /// <summary>
    /// Fraction of the next jump, in 0..1; the carry is kept when a whole jump is taken out.
    /// </summary>
    private float fJumTimer = 0;

    private Transform TransShadow;
    private Transform TransPlayerRoot;
    private Vector3 InitShadowScale;
    private Vector3 InitRootPos;

    private bool bInteractOn = false;
    private bool bPromptIsSpecial = false;
    /// <summary>
    /// Starts true so that the first DoGoMove switches to the moving rope and the running
    /// animation.
    /// </summary>
    private bool bPlayerStopped = true;

    private RythmGame mRythmGame;
    private int nDeviceID;

    private const float INPUT_SPEED_STOP = 0f;
    private const float INPUT_SPEED_SLOW = 1f;
    private const float INPUT_SPEED_NORMAL = 2f;
    private const float INPUT_SPEED_FAST = 3f;
    private const float ANIM_SPEED_STOP = 1f;
    private const float ANIM_SPEED_SLOW = 0.9f;
    private const float ANIM_SPEED_NORM = 1.2f;
    private const float ANIM_SPEED_FAST = 1.5f;
    private const float SHADOW_SCALE = 0.5f;
    private const float POPUP_Y = 2.1f;
    private const float POPUP_DIST = 15f;

    //pause -----
    public CutScene PauseCutscene;
    /// <summary>
    /// Player animation speeds saved by Pause, in the order the animation states are enumerated, so
    /// UnPause can restore them by position.
    /// </summary>
    private List<float> mAnimSpeeds = new List<float> ();
    public Transform[] Cams;

    public Animation RopeAnim;
    public GameObject RopeIdle;
    public ParticleSystem FxPlus1;
    public ParticleSystem FxDust;
    public HeadController HeadController;

    public Transform PosBnPopup;
    public Animation InteractJump;

    /// <summary>
    /// Rope position relative to the player while idle; when moving the rope sits at the player's
    /// position with no offset.
    /// </summary>
    Vector3 RopeStillOffset = new Vector3(0f, -0.1391f, -0.1189f);
    /// <summary>
    /// Handed to the rhythm game in GameStart through SetNoteDelays.
    /// </summary>
    float[] NOTE_DELAYS = { 2f, 2f, 2f, 2f, 2f, 2f, 2f, 2.2f, 2.5f };
    
    void OnEnable()
    {
        if (DeviceManager.Instance.GetBGDevice() != null)
        {
            // Removing before adding keeps a single subscription when the component is disabled
            // and enabled again.
            DeviceManager.Instance.GetBGDevice().EvtStep -= DoEvtStep;
            DeviceManager.Instance.GetBGDevice().EvtStep += DoEvtStep;
        }
        else
        {
            Debug.LogError("FITMAN IS NULL");
        }
        // A leftover shadow clone is destroyed here; UpdateShadow later looks the shadow up by the
        // same name and caches it.
        GameObject mShadow = GameObject.Find("ShadowTri(Clone)");
        if (mShadow)
        {
            Destroy(mShadow);
        }
        // Three star thresholds for this game, read through the base class when UpdateStarCount is
        // given the jump count.
        this.CheckStarPointsValueChecks = new float[3] { 75f, 100f, 150f };
    }

    void Start()
    {
        nDeviceID = (int)Stats.Instance.EquipmentType;

        mPlayer = CharacterModel.Instance.LoadPlayerPrefab(true, true);
        Player = mPlayer.myBoxer;
        if (FxPlus1)
        {
            // With an emission rate of zero the effect only fires through the Emit(1) call made
            // for each counted jump.
            FxPlus1.emissionRate = 0;
        }
        if (FxDust)
        {
            FxDust.enableEmission = false;
        }

        foreach (AnimationState state in Player.animation)
        {
            if (state.name == "JumpRope")
            {
                PlayerAnimState = state;
                break;
            }
        }
        if (RopeAnim)
        {
            RopeAnim.transform.position = Player.transform.position + RopeStillOffset;
        }
        // Only the first rope animation state is taken, and it is frozen; Update sets its time by
        // hand to match the player.
        foreach (AnimationState state in RopeAnim)
        {
            RopeAnimState = state;
            RopeAnimState.speed = 0;
            break;
        }
        RopeAnim.gameObject.SetActiveRecursively(false);
        RopeIdle.SetActiveRecursively(true);
        mPlayer.AnimController.Play("JumpRopeIdle", PlayMode.StopSameLayer);

        // Clears any RegisterEvents request made before Start, so the button handlers attach only
        // if RegisterEvents is called after this.
        bRegisterEvents = false;
    }//------------------------------------------------

    /// <summary>
    /// Static so that RegisterEvents can request it without an instance; the next Update subscribes
    /// the button handlers and clears it.
    /// </summary>
    static bool bRegisterEvents = false;
    void Update()
    {
        if (bRegisterEvents)
        {
            GuiListener.Instance.evnt_LeftControllerButtonTop += HitButtonLeft;
            GuiListener.Instance.evnt_RightControllerButtonTop += HitButtonRight;
            bRegisterEvents = false;
        }

        if (State == MiniGameBase.eState.Intro)
        {
            if (GojiInput.GetAnyButtonDown())
            {
                GameStart();
            }
        }
        else if (bPaused == false && State == MiniGameBase.eState.Normal)
        {
            // Example: with fInputSpeed 1 and a 0.02 s frame this adds 0.06, so a jump every 17
            // frames or so; while a jump coroutine runs, the factor of five makes it 0.3.
            float fAdded = fInputSpeed * 3f * Time.deltaTime;
            if (bInteractOn)
            {
                fAdded *= 5f;
            }

            //add input speed 
            fJumTimer += fAdded;
            // At most one jump is counted per frame; any extra above 1 stays in the timer and is
            // counted on later frames.
            if (fJumTimer >= 1f)
            {
                fJumTimer -= 1f;

                //add whole ++
                nJumps++;
                if (FxPlus1)
                {
                    FxPlus1.Emit(1);
                }
                Stats.Instance.nCurrentMiniJumpCount = nJumps;
            }
            if (mRythmGame)
            {
                mRythmGame.SetSpeed(fSpeed);
            }
            UpdateGui();
            UpdateShadow();
            // While moving, the rope replays the player's animation time so the swing matches the
            // jump; while stopped it is held at one fixed pose. During a jump coroutine the rope
            // runs on its own speed instead.
            if (PlayerAnimState && RopeAnimState && !bInteractOn)
            {
                if (!bPlayerStopped)
                {
                    RopeAnimState.time = PlayerAnimState.time;
                }
                else
                {
                    RopeAnimState.time = 0.057f;
                }
            }
            UpdateDeviceInput();
            if (!bInteractOn)
            {
                UpdateSpeed();
            }
            // Keeps the player on the mid-jump frame that the jump coroutine set, for as long as
            // the coroutine runs.
            if (bInteractOn)
            {
                PlayerAnimState.time = 0.5f;
            }
            // Runs after UpdateSpeed, so without a device a tier change affects speed and camera
            // on the next frame.
            UpdateTierSpeed();
        }
        if (State == MiniGameBase.eState.Normal && DeviceManager.Instance.IsConnected())
        {
            GojiInput.Instance.GetAccelerometerData();
        }

        // Called every frame in any state, so idle and intro animations also advance.
        mPlayer.AnimController.Update();
    }
    //------------------------------------------------
    void UpdateGui()
    {
        GuiListener.Instance.SpeedChange(string.Format("{0:0.00}", fInputSpeed) + " mi/hr");
        GuiListener.Instance.JumpChange(nJumps.ToString());
        UpdateStarCount(nJumps);
    }
    void UpdateSpeed()
    {
        //rope spin spd stuff
        if (fSpeed <= 0.1f)
        {
            // Speeds of 0.1 or less count as standing still, which also sets fInputSpeed to zero
            // and stops jumps from adding up.
            DoGoStop();
        }
        else
        {
            if (bPlayerStopped)
            {
                // On the first moving frame the camera jumps to Cams[1] before the camera follow
                // below takes over.
                Cam.Do(Cams[1].transform.position, Cams[1].transform.rotation);
            }
            DoGoMove();
        }
        if (bPlayerStopped)
        {
            Cam.Do(Cams[0].transform.position, Cams[0].transform.rotation);
        }
        else
        {
            Transform transA, transB;
            float blend = 0.0f;
            if (fSpeed > ACCEL_SPEED_FAST)
            {
                transA = Cams[2];
                transB = Cams[3];
                // Lerp and Slerp clamp blend to 0..1; example: fSpeed 0.2 above ACCEL_SPEED_FAST
                // gives 0.6 of the way from Cams[2] to Cams[3], and anything 1/3 or more above it
                // gives Cams[3] exactly.
                blend = (fSpeed - ACCEL_SPEED_FAST) * 3f;

            }
            else if (fSpeed > ACCEL_SPEED_NORM)
            {
                transA = Cams[1];
                transB = Cams[2];
                blend = (fSpeed - ACCEL_SPEED_NORM) * 3f;
            }
            else
            {
                // Both ends are Cams[1], so blend has no effect in this band.
                transA = Cams[1];
                transB = Cams[1];
                blend = (fSpeed - 0f) * 3f;
            }


            Vector3 vPos = Vector3.Lerp(transA.position, transB.position, blend);
            Quaternion vRotation = Quaternion.Slerp(transA.rotation, transB.rotation, blend);
            // Each frame the camera closes a deltaTime share of the gap to the target, e.g. 2% at
            // 0.02 s, so it eases in and trails speed changes.
            blend = Time.deltaTime * 1f;//built a decaying 'follow' behavior
            GameObject mGo = Cam.GetCameraGO();
            Cam.Do(Vector3.Lerp(mGo.transform.position, vPos, blend), Quaternion.Slerp(mGo.transform.rotation, vRotation, blend));
        }
    }
    void UpdateShadow()
    {
        if (TransShadow == null)
        {
            TransShadow = GameObject.Find("ShadowTri(Clone)").transform;
            InitShadowScale = TransShadow.localScale;
        }
        if (TransPlayerRoot == null)
        {
            TransPlayerRoot = Player.transform.Find("_:Player_Character_Rig/_:Root_jnt");
            InitRootPos = TransPlayerRoot.position;
        }
        if (TransShadow && TransPlayerRoot)
        {
            // Example: the root joint 0.4 units above its starting height scales the shadow to 0.8
            // of its starting size.
            TransShadow.localScale = InitShadowScale * (1f - SHADOW_SCALE * (TransPlayerRoot.position.y - InitRootPos.y));
        }
    }
    /// <summary>
    /// Counts device steps into Stats for this minigame, whatever the game state.
    /// </summary>
    void DoEvtStep(float magnitude)
    {
        ++Stats.Instance.nStepsTotalMiniJumprope;
        Debug.Log("Step: " + Stats.Instance.nStepsTotalMiniJumprope);
    }
    void HitButtonLeft()
    {
        HitButton(-1);
    }
    void HitButtonRight()
    {
        HitButton(1);
    }
    /// <summary>
    /// inSide is -1 for the left button and 1 for the right; it is ignored while a special prompt
    /// is shown, and either button then sends Star.
    /// </summary>
    void HitButton(int inSide)
    {
        if (State == MiniGameBase.eState.Intro)
        {
            GameStart();
        }
        else if (bPaused == false && State == MiniGameBase.eState.Normal && mRythmGame)
        {
            if (bPromptIsSpecial)
            {
                if (mRythmGame.ButtonDown(RythmGame.eButton.Star))
                {
                    // The jump only plays when the rhythm game accepts the press as a hit.
                    StartCoroutine(DoJumpSpecial());
                }
            }
            else
            {
                if (inSide == -1)
                {
                    if (mRythmGame.ButtonDown(RythmGame.eButton.Left))
                    {
                        StartCoroutine(DoJumpNormal());
                    }
                }
                else if (inSide == 1)
                {
                    if (mRythmGame.ButtonDown(RythmGame.eButton.Right))
                    {
                        StartCoroutine(DoJumpNormal());
                    }
                }
            }
        }
    }
    void PromptInputNormal()
    {
        bPromptIsSpecial = false;
    }
    /// <summary>
    /// Sets the flag HitButton reads and shows a button popup at PosBnPopup, or 2.1 units above the
    /// player if no anchor is set.
    /// </summary>
    void PromptInputSpecial()
    {
        bPromptIsSpecial = true;
        Vector3 vPos = (PosBnPopup ? PosBnPopup.position : mPlayer.myBoxer.transform.position + Vector3.up * POPUP_Y);
        Instantiate(Resources.Load("Prefabs/Minigame/ButtonPopup"), vPos, Quaternion.identity);
    }

    /// <summary>
    /// Holds the player mid-jump and spins the rope for a time that grows with the hit streak, then
    /// stops the rope and hands control back to Update.
    /// </summary>
    IEnumerator DoJumpNormal()
    {
        bInteractOn = true;
        float theDelay = 0.25f;
        // Example: a streak of 3 falls in the second band, so 0.35 s, and the matching "Jumprope2"
        // clip plays below.
        if (mRythmGame.GetStreak() >5)
        {
            theDelay = 0.5f;
        }
        else if (mRythmGame.GetStreak() >2)
        {
            theDelay = 0.35f;
        }
        else
        {
            theDelay = 0.25f;
        }

        // Speed zero with a fixed time holds a single pose; Update also pins time at 0.5 while
        // bInteractOn is set.
        PlayerAnimState.speed = 0;
        PlayerAnimState.time = 0.5f;
        RopeAnimState.speed = 3f;
        if (InteractJump)
        {
            if (theDelay >= 0.5f)
            {
                InteractJump.Play("Jumprope3");
            }
            else if (theDelay >= 0.35f)
            {
                InteractJump.Play("Jumprope2");
            }
            else
            {
                InteractJump.Play("Jumprope1");
            }
        }
        Sound.PlayOneShot(Sound.eSoundID.eRopeSuperWhoosh);
        yield return new WaitForSeconds(theDelay);//here comes the rope /-<
        Sound.PlayOneShot(Sound.eSoundID.eFootsteps);
        RopeAnimState.speed = 0;
        bInteractOn = false;
    }
    /// <summary>
    /// Same sequence as the normal jump with a faster rope, a longer 1.5 s hold and one fixed clip,
    /// used for Star hits.
    /// </summary>
    IEnumerator DoJumpSpecial()
    {
        bInteractOn = true;

        PlayerAnimState.speed = 0;
        PlayerAnimState.time = 0.5f;
        RopeAnimState.speed = 4f;
        if (InteractJump)
        {
            InteractJump.Play("JumpropeSuper");
        }
        Sound.PlayOneShot(Sound.eSoundID.eRopeSuperWhoosh);
        yield return new WaitForSeconds(1.5f);//here comes the rope super speed
        Sound.PlayOneShot(Sound.eSoundID.eFootsteps);
        RopeAnimState.speed = 0;
        bInteractOn = false;
    }
    void ClearNotes()
    {

    }
    public void DoGoStop()
    {
        // Evaluates to zero.
        fInputSpeed = INPUT_SPEED_STOP/10;
        // The pose, effect and rope swap run only on the change from moving to stopped; later
        // calls only keep the flag and speed at rest.
        if (!bPlayerStopped)
        {
            mPlayer.AnimController.Stop();
            mPlayer.AnimController.Play("JumpRopeIdle", PlayMode.StopSameLayer);
            if (FxDust)
            {
                FxDust.enableEmission = false;
            }
            if (RopeAnim && Player)
            {
                RopeAnim.transform.position = Player.transform.position + RopeStillOffset;
            }
            RopeAnim.gameObject.SetActiveRecursively(false);
            RopeIdle.SetActiveRecursively(true);
        }
        bPlayerStopped = true;
    }//-
    public void DoGoMove()
    {
        fInputSpeed = fSpeed;
        if (bPlayerStopped)
        {
            mPlayer.AnimController.Stop();
            mPlayer.AnimController.Play("JumpRope", PlayMode.StopSameLayer);
            bPlayerStopped = false;
            if (FxDust)
            {
                FxDust.enableEmission = true;
            }
            if (RopeAnim && Player)
            {
                RopeAnim.transform.position = Player.transform.position;
            }
            RopeAnim.gameObject.SetActiveRecursively(true);
            RopeIdle.SetActiveRecursively(false);
        }
        // Example: fSpeed 1 plays the run at 1.5 times normal speed and, below, raises the whoosh
        // pitch base to 1.25.
        this.Player.animation["JumpRope"].speed = fSpeed * ANIM_SPEED_FAST;
        if (Sound.TheSounds.ContainsKey(Sound.eSoundID.eRopeWhoosh))
        {
            Sound.TheSounds[Sound.eSoundID.eRopeWhoosh].fPitchBase = 0.75f + 0.5f * fSpeed;
        }
        
    }//------------------------------------------------
    /// <summary>
    /// Has an effect only in the Normal state, so pausing in the intro does nothing.
    /// </summary>
    public void Pause()
    {
        if (State == MiniGameBase.eState.Normal)
        {
            PauseCutscene.Play(true);

            mAnimSpeeds.Clear();
            foreach (AnimationState state in Player.animation)
            {
                mAnimSpeeds.Add(state.speed);
                state.speed = 0f;
            }
            if (RopeAnimState)
            {
                RopeAnimState.speed = 0f;
            }
            ParticleSystem[] mArray;
            // Pauses every particle system in the scene, not only this game's effects.
            mArray = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];
            for (int i = 0; i < mArray.Length; i++)
            {
                mArray[i].Pause();
            }

            if (HeadController)
            {
                HeadController.Pause();
            }
            if (mRythmGame)
            {
                mRythmGame.SetPaused(true);
            }

            bPaused = true;
        }
    }//------------------------------------------------
    public void UnPause()
    {
        if (State == MiniGameBase.eState.Normal)
        {
            Cam.StopCuts(false);
            Cam.GotoCam(sLastCam, 0f, iTween.EaseType.easeInOutSine);
            int n = 0;
            // Speeds go back in enumeration order; states past the saved count keep the zero speed
            // Pause gave them.
            foreach (AnimationState state in Player.animation)
            {
                if (n < mAnimSpeeds.Count)
                {
                    state.speed = mAnimSpeeds[n];
                    ++n;
                }
            }
            ParticleSystem[] mArray;
            mArray = FindObjectsOfType(typeof(ParticleSystem)) as ParticleSystem[];
            for (int i = 0; i < mArray.Length; i++)
            {
                mArray[i].Play();
            }
            if (HeadController)
            {
                HeadController.UnPause();
            }
            if (mRythmGame)
            {
                mRythmGame.SetPaused(false);
            }

            bPaused = false;
        }
    }//------------------------------------------------
    public override void GameAwardStar(int nStarFillLevel)
    {
        Sound.PlayOneShot(Sound.eSoundID.eStar);
        Stats.Instance.SetStarLevel(eStar.Retaliate, nStarFillLevel);
    }//------------------------------------------------
    /// <summary>
    /// The star level is reset before the rhythm game is made; without a GuiManager object no
    /// rhythm game is created.
    /// </summary>
    public override void GameStart()//kick off game and stats
    {
        State = MiniGameBase.eState.Normal;
        Stats.Instance.SetStarLevel(eStar.Retaliate, 0);
        LevelManager.Event_UnPauseGame();
        GuiListener.Instance.EndCutSceneGUI();
        if (HeadController)
        {
            HeadController.UnPause();
        }
        GameObject mGui = GameObject.Find("GuiManager");
        if (mGui)
        {
            GameObject mObj = (GameObject)Instantiate(Resources.Load("Prefabs/Minigame/RythmGame"));
            // Parented under the GUI object at local depth 10; this component is set as its
            // message receiver and given the note delays.
            mObj.transform.parent = (mGui.transform);
            mObj.transform.localPosition = new Vector3(0, 0, 10);
            mRythmGame = mObj.GetComponent<RythmGame>();
            mRythmGame.SetMsgReceiver(this.transform);
            mRythmGame.SetNoteDelays(NOTE_DELAYS);
        }
        //kick off tier
        Debug.Log("Kick off tier");
        // A connected device starts at tier 0, and button-only play starts one tier higher.
        if (DeviceManager.Instance.IsConnected())
        {
            mRythmGame.SetTier(RythmGame.eTier.eTier0);
        }
        else
        {
            mRythmGame.SetTier(RythmGame.eTier.eTier1);
        }
        mRythmGame.SetTierStreak(0);
    }

    void UpdateTierSpeed()//set speed based on rhythm game state: not 'tier'.
    {
        // With a connected device fSpeed is not set here.
        if (!DeviceManager.Instance.IsConnected())
        {
            RythmGame.eTier mTier = mRythmGame.GetCurTier();
            switch (mTier)
            {
                case RythmGame.eTier.eTier0:
                    fSpeed = 0;
                    break;
                case RythmGame.eTier.eTier1:
                    fSpeed = ACCEL_SPEED_NORM;
                    break;
                case RythmGame.eTier.eTier2:
                    fSpeed = ACCEL_SPEED_FAST;
                    break;
                case RythmGame.eTier.eTier3:
                    // Tier 3 sets fSpeed to 1, so UpdateSpeed uses the fast camera pair and
                    // DoGoMove plays the run at 1.5 times speed.
                    fSpeed = 1f;
                    break;
            }
        }
    }

    /// <summary>
    /// Only marks the request; the subscription happens in the next Update of an instance that has
    /// already run Start.
    /// </summary>
    public static void RegisterEvents()
    {
        bRegisterEvents = true;
    }
}//---------------
