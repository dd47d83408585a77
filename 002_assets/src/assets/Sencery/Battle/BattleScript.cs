/*
 * Runs one battle scene from set-up to result. OnChangeScenery resets per-battle state, reads
 * stage HP, attack and skill bonuses, builds three member and three enemy characters plus a pool
 * of 100 projectile sprites, and starts the scripted event dialog. When the dialog ends,
 * EndEventMode sets waitingStartAnimation, the next Loop call plays StartAnimation, and two
 * seconds later playingBattle turns on. Each frame Loop handles taps and auto-heal, then runs
 * BattleEngineUpdate once per speed step until BattleWin or BattleLose shows a result panel,
 * awards experience and deducts lost HP from Globals.totalPoint. Initialize must run before
 * OnChangeScenery, because it caches the sprites and the speed button that OnChangeScenery uses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static com.dornetro.unityLibraries.LS;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Battle scene controller. HP values, the playing flag and the result-tap delay are static, so
/// they are shared by every instance and by the click delegates registered in Initialize.
/// </summary>
public class BattleScript : SceneryBase, ISceneryBase
{
    /// <summary>
    /// Player HP ceiling. OnChangeScenery sets it from Globals.totalPoint and forces it to at least
    /// 1, because SetHPImage divides by it.
    /// </summary>
    private static ulong selfHPMax;
    /// <summary>
    /// Current player HP. It is unsigned, so damage that goes past zero wraps to a huge value.
    /// SetHPImage treats any value above selfHPMax as zero.
    /// </summary>
    private static ulong selfHP;
    private static ulong enemyHPMax;
    /// <summary>
    /// Current enemy HP. It wraps below zero the same way selfHP does, and a value above enemyHPMax
    /// means the enemy is defeated.
    /// </summary>
    private static ulong enemyHP;
    /// <summary>
    /// Parent object of the heal number digits. Loop moves it to animate the heal popup.
    /// </summary>
    private GameObject healHPNumberBase;
    /// <summary>
    /// Parent object of the tap damage digits. Loop moves it from y 700 toward 750 while the popup
    /// fades in.
    /// </summary>
    private GameObject tapAttackNumberBase;
    /// <summary>
    /// Seconds between auto-heals at normal speed. Loop divides this by battleSpeedUpNum, so at
    /// speed 4 a heal comes every 1.25 s.
    /// </summary>
    private const float AUTO_HEAL_INTERVAL_SEC = 5f;
    /// <summary>
    /// Half period of the heal sparkle flicker. The sprite frame switches every 100 ms, giving a
    /// 200 ms cycle.
    /// </summary>
    private const int HEAL_EFFECT_INTERVAL_MILLIS = 100;
    /// <summary>
    /// Auto-attack power of each battle member. Only indices 1 to 3 are used, so they match the
    /// member slot numbers.
    /// </summary>
    private int[] memberAttack = new int[4];
    /// <summary>
    /// Slot of the member who deals the next auto-attack. It cycles 1, 2, 3, 1.
    /// </summary>
    private int nextAttacker = 1;
    /// <summary>
    /// Time until the next member attack. Three members strike in turn, so each one attacks about
    /// once per second.
    /// </summary>
    private float nextAttackWait = 0.33334f;
    /// <summary>
    /// Time until the next enemy hit. Each hit deals a quarter of enemyAttack every 0.25 s, so the
    /// full enemyAttack lands each second.
    /// </summary>
    private float nextDamageWait = 0.25f;
    private float autotHealPoint;
    private float tapHealPoint;
    /// <summary>
    /// A value of -1 means no heal has happened yet this battle. Loop then sets it to the time of
    /// the first playing frame.
    /// </summary>
    private float latestHealTimeSec = -1;
    private ulong tapHeal;
    private float tapAttack;
    private ulong enemyAttack;
    /// <summary>
    /// Taps are handled at most once per this many seconds. Extra taps inside the margin merge into
    /// the single tapped flag.
    /// </summary>
    private const float TAPPABLE_MARGIN_SEC = 0.1f;
    /// <summary>
    /// Set by the tap area click and consumed by Loop. Several taps between two checks count as
    /// one.
    /// </summary>
    private bool tapped;
    private float latestTapTimeSec;
    private bool needFirstStageGuide;
    private bool firstGuideShown;
    private UISprite firstGuide;
    private UISprite battle_healKirakira;
    private GameObject battle_healLabel_obj;
    private UISprite battle_healLabel;
    /// <summary>
    /// Set by EndEventMode. Loop then calls StartAnimation on its next frame, outside the click or
    /// easing callback that ended the dialog.
    /// </summary>
    private bool waitingStartAnimation;
    /// <summary>
    /// Counts engine steps already run within the current speed multiple. It persists across
    /// frames.
    /// </summary>
    private int currentUpdateNum;
    /// <summary>
    /// Simulation speed: 1, 2 or 4. It multiplies tap damage and tap heal, shortens the auto-heal
    /// interval, and sets how many engine steps run per frame.
    /// </summary>
    private int battleSpeedUpNum = 1;
    private GameObject nSpeedButtonGO;
    private UISprite nSpeedButton;
    public BattleScript(string layoutName)
        : base(layoutName)
    {
    }

    /// <summary>
    /// Gates all battle logic in Loop. It is true only between the end of the start animation and a
    /// win, a loss or an opened runaway dialog.
    /// </summary>
    private static bool playingBattle = false;

    /// <summary>
    /// Digit sprites for the player HP display. Index 0 is left empty because the layout objects
    /// are numbered from 1, giving 19 digits and 6 commas.
    /// </summary>
    private static UISprite[] selfHPNumberSprites = new UISprite[20];
    private static UISprite[] selfHPCommaSprites = new UISprite[7];
    private static UISprite[] enemyHPNumberSprites = new UISprite[20];
    private static UISprite[] enemyHPCommaSprites = new UISprite[7];

    private static UISprite[] healHPNumberSprites = new UISprite[20];
    private static UISprite[] healHPCommaSprites = new UISprite[7];

    /// <summary>
    /// Digit sprites for the tap damage popup: 9 digits and 2 commas, also filled from index 1.
    /// </summary>
    private static UISprite[] tapAttackNumberSprites = new UISprite[10];
    private static UISprite[] tapAttackCommaSprites = new UISprite[3];

    /// <summary>
    /// Set by BattleWin on the first clear of a stage. The win OK button reads it to decide whether
    /// to show the reward panel.
    /// </summary>
    public static bool firstClear = false;
    /// <summary>
    /// Set after buying a continue. StartAnimation reads it to pick the revival voice instead of a
    /// random start voice.
    /// </summary>
    public static bool continueFlag = false;
    /// <summary>
    /// Seconds during which result buttons ignore taps. BattleWin and BattleLose set it to 1, and
    /// Loop counts it down every frame even while the battle is stopped.
    /// </summary>
    private static float antiResultTapWait = 1f;
    /// <summary>
    /// Caches the number sprites and wires every button of the battle UI and its result, continue
    /// and runaway panels. The delegates read the static fields, so they stay valid across later
    /// battles.
    /// </summary>
    public void Initialize()
    {
        EventSetting.Initialize();
        StageSetting.Initialize();
        GirlsSetting.Initialize();

        // The loops start at 1 so that each index matches the numeric suffix of the layout object
        // names.
        for (int i = 1; i <= 19; i++)
        {
            selfHPNumberSprites[i] = Find("SelfHP/Number_" + i).GetComponent<UISprite>();
            enemyHPNumberSprites[i] = Find("EnemyHP/Number_" + i).GetComponent<UISprite>();
        }

        for (int i = 1; i <= 6; i++)
        {
            selfHPCommaSprites[i] = Find("SelfHP/Comma_" + i).GetComponent<UISprite>();
            enemyHPCommaSprites[i] = Find("EnemyHP/Comma_" + i).GetComponent<UISprite>();
        }
        for (int i = 1; i <= 19; i++)
        {
            healHPNumberSprites[i] = Find("HealPoints/num" + i).GetComponent<UISprite>();
        }

        for (int i = 1; i <= 6; i++)
        {
            healHPCommaSprites[i] = Find("HealPoints/comma" + i).GetComponent<UISprite>();
        }

        for (int i = 1; i <= 9; i++)
        {
            tapAttackNumberSprites[i] = Find("TapAttackPoints/num" + i).GetComponent<UISprite>();
        }

        for (int i = 1; i <= 2; i++)
        {
            tapAttackCommaSprites[i] = Find("TapAttackPoints/comma" + i).GetComponent<UISprite>();
        }

        // A tap on the event area advances the scripted dialog by one line.
        ClickEvent.SetOnClickEvent(Control.subLayouts["Battle_UI"].transform.Find("EventObject/EventModeTapArea"), delegate()
        {
            CancelEventPause();
        });

        // The runaway button works only during play. Clearing playingBattle stops Loop's battle
        // logic while the confirmation panel is open.
        ClickEvent.SetOnClickEvent(Control.subLayouts["Battle_UI"].transform.Find("BattleUI/Battle_runaway"), delegate()
        {
            if (!playingBattle)
            {
                return;
            }
            playingBattle = false;
            Control.subLayouts["BattleRunaway"].SetActive(true);
        });

        ClickEvent.SetOnClickEvent(Control.subLayouts["Battle_UI"].transform.Find("BattleUI/TapArea"), delegate()
        {
            OnclickTapAttack();
        });

        // Confirming the runaway counts as a loss, with partial experience and HP cost.
        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleRunaway"].transform.Find("Battle_runaway_yes"), delegate()
        {
           
            BattleLose();
            Control.subLayouts["BattleRunaway"].SetActive(false);
        });

        // Declining resumes the battle by turning playingBattle back on.
        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleRunaway"].transform.Find("Battle_runaway_no"), delegate()
        {
            Control.subLayouts["BattleRunaway"].SetActive(false);

            playingBattle = true;
        });

        // On a first clear of sub-stage 1, 3 or 5, the reward panel replaces the return to the
        // field. Stages 11 and above return to the "Field2" scenery.
        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleWin"].transform.Find("Battle_win_ok"), delegate()
        {
            if (antiResultTapWait > 0)
            {
                return;
            }
            if (firstClear)
            {
                if (Globals.battleSubStage == 1 || Globals.battleSubStage == 3 || Globals.battleSubStage == 5)
                {
                    SetItemGetWindow();
                    Control.subLayouts["BattleWin"].SetActive(false);
                    Control.subLayouts["BattleGet"].SetActive(true);
                    return;
                }
            }
            Control.changeSencery("Field" + (Globals.battleStage >= 11 ? "2" : ""));
        });

        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleWin"].transform.Find("Battle_win_training"), () =>
        {
            if (antiResultTapWait > 0)
            {
                return;
            }
            Control.changeSencery("Training");
        });

        // Shares a fixed text through the native plugin and logs an analytics event. Nothing else
        // in the battle state changes.
        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleWin"].transform.Find("Battle_sns"), () =>
        {
            dornetroUnityPlugin2.sendPlaneTextIntent("世界征服はじめました…。世界征服の野望クリッカー https://app.example/details?id=com.example.clicker&referrer=utm_source%3DsnsButton%26utm_medium%3DsnsButton%26utm_content%3DsnsButton");
            dornetroUnityPlugin2.sendGoogleAnalyticsEvent("director", "Tweet", "");
        });
        
        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleLose"].transform.Find("Battle_lose_runaway"), delegate()
        {
            if (antiResultTapWait > 0)
            {
                return;
            }
            Control.changeSencery("Field" + (Globals.battleStage >= 11 ? "2" : ""));
        });

        // Opens the continue panel at once and loads the stone count in the background. Success
        // writes a 5-digit count into both the continue panel and the shortage panel, and failure
        // shows their error text instead.
        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleLose"].transform.Find("Battle_lose_continue"), delegate()
        {
            if (antiResultTapWait > 0)
            {
                return;
            }
            GentlemanStone.LoadFromServer(() =>
            {
                Control.subLayouts["BattleContinue"].transform.Find("error_text").gameObject.SetActive(false);
                Control.subLayouts["BattleContinue"].transform.Find("StoneCount").gameObject.SetActive(true);
                Utils.SetImageNumbers(GentlemanStone.stoneCount, new UISprite[] { null, Control.subLayouts["BattleContinue"].transform.Find("StoneCount/Number_1").GetComponent<UISprite>(), Control.subLayouts["BattleContinue"].transform.Find("StoneCount/Number_2").GetComponent<UISprite>(), Control.subLayouts["BattleContinue"].transform.Find("StoneCount/Number_3").GetComponent<UISprite>(), Control.subLayouts["BattleContinue"].transform.Find("StoneCount/Number_4").GetComponent<UISprite>(), Control.subLayouts["BattleContinue"].transform.Find("StoneCount/Number_5").GetComponent<UISprite>() }, "stonePopup_number", 5);

                Control.subLayouts["BattleTarinai"].transform.Find("error_text").gameObject.SetActive(false);
                Control.subLayouts["BattleTarinai"].transform.Find("StoneCount").gameObject.SetActive(true);
                Utils.SetImageNumbers(GentlemanStone.stoneCount, new UISprite[] { null, Control.subLayouts["BattleTarinai"].transform.Find("StoneCount/Number_1").GetComponent<UISprite>(), Control.subLayouts["BattleTarinai"].transform.Find("StoneCount/Number_2").GetComponent<UISprite>(), Control.subLayouts["BattleTarinai"].transform.Find("StoneCount/Number_3").GetComponent<UISprite>(), Control.subLayouts["BattleTarinai"].transform.Find("StoneCount/Number_4").GetComponent<UISprite>(), Control.subLayouts["BattleTarinai"].transform.Find("StoneCount/Number_5").GetComponent<UISprite>() }, "stonePopup_number", 5);
            }, () =>
            {
                Control.subLayouts["BattleContinue"].transform.Find("error_text").gameObject.SetActive(true);
                Control.subLayouts["BattleContinue"].transform.Find("StoneCount").gameObject.SetActive(false);
                Control.subLayouts["BattleTarinai"].transform.Find("error_text").gameObject.SetActive(true);
                Control.subLayouts["BattleTarinai"].transform.Find("StoneCount").gameObject.SetActive(false);
            });
            Control.subLayouts["BattleContinue"].SetActive(true);

        });

        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleContinue"].transform.Find("Battle_continue_cancel"), delegate()
        {
            Control.subLayouts["BattleContinue"].SetActive(false);
        });

        // A continue costs 50 stones. If the purchase succeeds, player HP becomes pps × 3600
        // capped at selfHPMax, so pps 100 gives 360000, or 200000 when the max is 200000. Enemy HP
        // is kept, and StartAnimation restarts play. With fewer than 50 stones, the shortage panel
        // opens instead.
        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleContinue"].transform.Find("Battle_continue_buy"), delegate()
        {
            if (GentlemanStone.stoneCount >= 50)
            {
                GentlemanStone.UseStone(50, "Battle_continue", () =>
                {
                    selfHP = Globals.pps * 3600;
                    if (selfHP > selfHPMax)
                    {
                        selfHP = selfHPMax;
                    }
                    SetHPImage();
                    Control.subLayouts["BattleContinue"].SetActive(false);
                    Control.subLayouts["BattleLose"].SetActive(false);
                    continueFlag = true;
                    dornetroUnityPlugin2.sendGoogleAnalyticsEvent("director", "keizoku", "");
                    StartAnimation();
                }, () =>
                {
                    Control.subLayouts["ShopError"].SetActive(true);
                });
            }
            else
            {
                Control.subLayouts["BattleContinue"].SetActive(false);
                Control.subLayouts["BattleTarinai"].SetActive(true);
            }
        });

        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleTarinai"].transform.Find("stonePopup_tarinai_peke"), delegate()
        {
            Control.subLayouts["BattleTarinai"].SetActive(false);
        });

        ClickEvent.SetOnClickEvent(Control.subLayouts["BattleGet"].transform.Find("Battle_win_ok"), delegate()
        {
            Control.changeSencery((Globals.battleStage >= 11 ? "Field2" : "Field"));
        });

        // The speed button cycles 1 → 2 → 4 → 1 and shows the sprite "speed_" plus the current
        // value.
        nSpeedButtonGO = GameObject.Find("Layout_Battle_UI/BattleUI/BattleSpeedToggleButton");
        nSpeedButton = nSpeedButtonGO.GetComponent<UISprite>();
        nSpeedButton.spriteName = "speed_" + this.battleSpeedUpNum;
        ClickEvent.SetOnClickEvent(nSpeedButtonGO, () =>
        {
            switch (this.battleSpeedUpNum)
            {
                case 1:
                    this.battleSpeedUpNum = 2;
                    break;
                case 2:
                    this.battleSpeedUpNum = 4;
                    break;
                case 4:
                    this.battleSpeedUpNum = 1;
                    break;
            }
            nSpeedButton.spriteName = "speed_" + this.battleSpeedUpNum;
        }, UIButtonMessage.Trigger.OnClick);
    }

    public static string[] eventScripts;

    /// <summary>
    /// Prepares a new battle. It clears the sequencer and characters, resets the speed and flags,
    /// hides the battle UI until the intro finishes, starts the event dialog, and computes every
    /// HP, attack and heal value from the current stage and skills.
    /// </summary>
    public void OnChangeScenery()
    {
        Sequencer.Reset();
        charactors = new Dictionary<CharactorType, Charactor>();
        Resources.UnloadUnusedAssets();

        // The icon ad is shown and moved only while the user data flag is 0.
        if (Globals.userData["AdOffBought"] == 0)
        {
            AdManager adManager = AdManager.GetInstance();
            adManager.ShowSelect("IMobileIconAd");
            adManager.Get("IMobileIconAd").Move(0, -478);
        }

        // Each battle starts at normal speed, whatever was chosen last time.
        this.battleSpeedUpNum = 1;
        nSpeedButton.spriteName = "speed_" + battleSpeedUpNum;

        firstClear = false;
        continueFlag = false;

        // An empty handler makes the back key do nothing during battle.
        Control.SetBackKeyEvent(() =>
        {
        });

        Control.subLayouts["Battle_UI"].gameObject.SetActive(true);
        Control.subLayouts["Battle_SS"].gameObject.SetActive(true);

        // Skill bonuses are recomputed here so that the getters below use the current scouted
        // members.
        SkillLevelUtils.UpdateWithCurrentMemberSkill();

        playingBattle = false;
        Control.subLayouts["Battle_UI"].transform.Find("Anime_Start_Back").gameObject.SetActive(false);
        Control.subLayouts["Battle_UI"].transform.Find("Anime_Start_Text").gameObject.SetActive(false);
        Control.subLayouts["Battle_UI"].transform.Find("EventObject").gameObject.SetActive(false);
        Control.subLayouts["Battle_UI"].transform.Find("BattleUI").gameObject.SetActive(false);

        // Starting the dialog only changes UI and pauses after its first line, so the HP and
        // attack set-up below still finishes in this call before Loop can play.
        StartEventMode(EventSetting.GetEvent(Globals.battleStage, Globals.battleSubStage));

        // Player max HP equals the stored point total. Zero becomes 1 to keep SetHPImage's meter
        // division valid.
        selfHPMax = Globals.totalPoint;
        if (selfHPMax == 0)
        {
            selfHPMax = 1;
        }
        selfHP = selfHPMax;
        // Stage tables are keyed "stage-sub", for example "3-5" for stage 3, sub-stage 5.
        enemyHPMax = StageSetting.stageHP[Globals.battleStage + "-" + Globals.battleSubStage];
        enemyHP = enemyHPMax;
       
        enemyAttack = SkillLevelUtils.GetEnemyAttackWithGuardPointSkill();

        memberAttack[1] = SkillLevelUtils.GetAutoAttackPointWithSkill(1);
        memberAttack[2] = SkillLevelUtils.GetAutoAttackPointWithSkill(2);
        memberAttack[3] = SkillLevelUtils.GetAutoAttackPointWithSkill(3);
        tapAttack = SkillLevelUtils.GetTapAttackPointWithSkill();
        autotHealPoint = SkillLevelUtils.GetAutoHealPointWithSkill();
        tapHeal = SkillLevelUtils.GetTapHealPointWithSkill();
        nextAttacker = 1;
        nextAttackWait = 0.33334f;
        nextDamageWait = 0.25f;

        SetHPImage();
        // A member slot whose user data is 0 gets a hidden, inactive Charactor. Otherwise the
        // costume index is the equip number minus 1.
        for (int i = 1; i <= 3; i++)
        {
             if (Globals.userData["battleMember" + i] == 0)
             {
                charactors[(CharactorType)(i)] = new Charactor("SS_Member" + i);
             }
            else
             {
            charactors[(CharactorType)(i)] = new Charactor("SS_Member" + i, Girl.GetEquip(Globals.userData["battleMember" + i]) - 1, GirlsSetting.GetMemberCharaDefByIndex(Globals.userData["battleMember" + i]));
             }
        }

        // Enemies fill CharactorType values 4 to 6 with costume 0 and isEnemy set, so their
        // projectiles fly left.
        for (int i = 1; i <= 3; i++)
        {
            int enemyId = StageSetting.stageEnemy[Globals.battleStage + "-" + Globals.battleSubStage + "-" + i];
            charactors[(CharactorType)(i + 3)] = new Charactor("SS_Enemy" + i, 0, GirlsSetting.GetEnemyCharaDefByIndex(enemyId));
            charactors[(CharactorType)(i + 3)].isEnemy = true;
        }
        // The pool is static. Old GameObjects are destroyed before 100 fresh, inactive items are
        // created for this battle.
        foreach (ThrowableItem throwable in throwableItems)
        {
            Object.Destroy(throwable.gameObject);
        }
        throwableItems.Clear();
        for (int i = 0; i < 100; i++)
        {
            ThrowableItem throwable = new ThrowableItem("throwable_satutaba");
            throwable.alive = false;
            throwableItems.Add(throwable);
        }

        tapped = false;

        firstGuide = GameObject.Find("battle_firstGuide").GetComponent<UISprite>();
        firstGuide.alpha = 0;
        // The tap guide appears only on stage 1-1.
        needFirstStageGuide = (Globals.battleStage == 1 && Globals.battleSubStage == 1);

        battle_healKirakira = GameObject.Find("battle_healKirakira").GetComponent<UISprite>();
        battle_healKirakira.alpha = 0;
        latestHealTimeSec = -1;
        battle_healLabel_obj = GameObject.Find("battle_healLabel");
        battle_healLabel = battle_healLabel_obj.GetComponent<UISprite>();
        battle_healLabel.alpha = 0;
        // The heal number display starts hidden. The reference is cached for the popup animations
        // in Loop.
        Hide("HealPoints");
        healHPNumberBase = Find("HealPoints");
        Hide("TapAttackPoints");
        tapAttackNumberBase = Find("TapAttackPoints");

    }
    /// <summary>
    /// Values start at 1 so that member slots 1 to 3 cast directly. Loop indexes charactors with
    /// all six values, so every one must be filled.
    /// </summary>
    public enum CharactorType
    {
        Member1 = 1,Member2,Member3,
        Enemy1,Enemy2,Enemy3,
    }

    public Dictionary<CharactorType, Charactor> charactors = new Dictionary<CharactorType, Charactor>();

    /// <summary>
    /// One animated battle figure. It swaps between rest and throw animations and launches pooled
    /// projectiles.
    /// </summary>
    public class Charactor
    {
        /// <summary>
        /// Shared across all characters so that each delayed throw gets a unique sequencer tag.
        /// </summary>
        private static int animIndexCounter = 0;
        public bool isActive = true;
        public bool isEnemy = false;
        private int animIndex;
        public bool isAttackAnimation = false;
        private List<string> throwableItemSpriteNames = new List<string>();

        /// <summary>
        /// Random start in 1 to 59, because the integer Random.Range excludes its maximum.
        /// </summary>
        public int nextThrowFrame = Random.Range(1, 60);

        private GameObject gameObject;
        private SsSprite ssSprite;
        private SsSprite ssRestAnim;
        private SsSprite ssThrowAnim;

        private ThrowableItem nowThrowingItem;

        public bool exist = true;

        /// <summary>
        /// Empty slot: the object is hidden and isActive is false, so Loop never makes it attack.
        /// </summary>
        public Charactor(string baseObjectName)
        {
            Resources.UnloadUnusedAssets();
            exist = false;
            isActive = false;
            gameObject = Control.subLayouts["Battle_SS"].transform.Find(baseObjectName).gameObject;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Loads the rest and throw animation prefabs for the chosen costume, collects the weapon
        /// sprite names, and starts on the rest animation.
        /// </summary>
        public Charactor(string baseObjectName, int equipIndex, GirlsSetting.CharaDef charaDef)
        {
            Resources.UnloadUnusedAssets();
            exist = true;
            isActive = true;

            gameObject = Control.subLayouts["Battle_SS"].transform.Find(baseObjectName).gameObject;
            gameObject.SetActive(true);
            ssSprite = gameObject.GetComponent<SsSprite>();

            string restAnimPath = charaDef.costumeDefs[equipIndex].restAnimPath;
            string attackAnimPath = charaDef.costumeDefs[equipIndex].attackAnimPath;

            ssRestAnim = (Resources.Load(restAnimPath) as GameObject).GetComponent<SsSprite>();
            ssThrowAnim = (Resources.Load(attackAnimPath) as GameObject).GetComponent<SsSprite>();
            throwableItemSpriteNames.AddRange(charaDef.weaponSpriteNames);

            ssSprite.Animation = ssRestAnim.Animation;
        }

        /// <summary>
        /// Same set-up as the costume constructor, but with explicit animation paths and projectile
        /// sprite names.
        /// </summary>
        public Charactor(string baseObjectName, string restSsaPath, string throwSsaPath, params string[] throwItemSpriteNames)
        {
            Resources.UnloadUnusedAssets();
            exist = true;
            isActive = true;

            gameObject = Control.subLayouts["Battle_SS"].transform.Find(baseObjectName).gameObject;
            gameObject.SetActive(true);
            ssSprite = gameObject.GetComponent<SsSprite>();
            ssRestAnim = (Resources.Load(restSsaPath) as GameObject).GetComponent<SsSprite>();
            ssThrowAnim = (Resources.Load(throwSsaPath) as GameObject).GetComponent<SsSprite>();
            throwableItemSpriteNames.AddRange(throwItemSpriteNames);

            ssSprite.Animation = ssRestAnim.Animation;
        }

        /// <summary>
        /// Plays the throw animation once and returns to the rest animation when it finishes. A
        /// projectile is claimed immediately and marked ready, so no other attack can take it
        /// during the 1 s before StartThrowEasing makes it alive. GetNonAliveThrowableItem throws
        /// if all 100 are busy.
        /// </summary>
        public void Attack()
        {
            isAttackAnimation = true;
            ssSprite.Animation = ssThrowAnim.Animation;
            ssSprite.PlayCount = 1;
            ssSprite.AnimationFinished = delegate(SsSprite _ssSprite)
            {
                ssSprite.Animation = ssRestAnim.Animation;
                ssSprite.PlayCount = 0;
                isAttackAnimation = false;
            };

            ThrowableItem throwable = GetNonAliveThrowableItem();
            throwable.ready = true;
            // The integer Random.Range excludes its maximum, so any listed weapon sprite can be
            // picked.
            string throwableItemSpriteName = throwableItemSpriteNames[Random.Range(0, throwableItemSpriteNames.Count)];
            throwable.SetSpriteName(throwableItemSpriteName);
            throwable.x = gameObject.transform.localPosition.x;
            throwable.y = gameObject.transform.localPosition.y;

            animIndexCounter++;

            Sequencer.Add("animIndexTag" + animIndexCounter, 1f, delegate() {
                StartThrowEasing(throwable, gameObject, this.isEnemy);
            });

        }
    }
    /// <summary>
    /// Per-frame update. It advances the sequencer and result-tap timer, launches the start
    /// animation when requested, and during play processes taps, auto-heal, engine steps and random
    /// attack animations.
    /// </summary>
    public void Loop()
    {
        // Runs before the playingBattle check, so queued throws still fire while the battle is
        // stopped.
        Sequencer.Update(Time.time);
        
        antiResultTapWait -= Time.deltaTime;
        if (waitingStartAnimation)
        {
            StartAnimation();
            waitingStartAnimation = false;
            return;
        }
        if (!playingBattle)
        {
            return;
        }

        // Fades the first-stage guide in once. The first processed tap fades it out.
        if (this.needFirstStageGuide && !this.firstGuideShown)
        {
            this.firstGuideShown = true;
            Easing.EasyStart("firstGuideShow", Easing.Type.Linear, 1, 0, 1, delegate(float result)
            {
                this.firstGuide.alpha = result;
            },delegate()
            {
                this.firstGuide.alpha = 1;
            });
        }

        // Tap damage is the tap attack plus up to 5%, times the speed. With tapAttack 1000 at
        // speed 2 it lies between 2000 and 2100. If it exceeds enemy HP, enemyHP wraps above its
        // max, SetHPImage resets it to 0, and the check below wins.
        if (this.tapped && Time.time > this.latestTapTimeSec + TAPPABLE_MARGIN_SEC)
        {
            this.latestTapTimeSec = Time.time;
            this.tapped = false;
            float point = rnd5percent(tapAttack)*this.battleSpeedUpNum;

            enemyHP -= (ulong)point;

            SetHPImage();
            if (enemyHP <= 0 || enemyHP > enemyHPMax)
            {
                BattleWin();
                return;
            }

            // The damage popup rises from y 700 to 750 over 0.8 s and then hides.
            tapAttackNumberBase.transform.localPosition = new Vector3(23, 700, 0);
            Show(tapAttackNumberBase);
            Utils.SetImageNumbersWithComma((ulong)point, tapAttackNumberSprites, "battle_attacknum", 9, tapAttackCommaSprites, "battle_attacknum_comma", 2, "_1x1");
            Easing.EasyStart("tapAttackLabelEffect", Easing.Type.QuadraticOut, 0.8f, 0f, 1, delegate(float progress)
            {
                tapAttackNumberBase.transform.localPosition = new Vector3(23, 750 - 50 * (1 - progress), 0);

            }, delegate()
            {
                Hide(tapAttackNumberBase);
            });

            // Each processed tap also heals tapHeal plus up to 5%, times the speed, and reuses the
            // heal number display.
            ulong localHeal = rnd5percent(tapHeal) * (uint)battleSpeedUpNum;
            
            Show("HealPoints");
            Heal(localHeal);
            Utils.SetImageNumbersWithComma(localHeal, healHPNumberSprites, "battle_healnum", 19, healHPCommaSprites, "battle_healnum_comma", 6, "_1x1");
            // The tap heal uses the same easing key as the auto-heal label, and the auto-heal
            // label and sparkle are cleared so only the number shows.
            this.battle_healLabel.alpha = 0;
            this.battle_healKirakira.alpha = 0;
            Easing.EasyStart("autoHealLabelEffect", Easing.Type.QuadraticOut, 0.8f, 0f, 1, delegate(float progress)
            {
                healHPNumberBase.transform.localPosition = new Vector3(275,  - 50*(1-progress), 0);
                
            }, delegate()
            {
                Hide("HealPoints");
            });

            // The first processed tap fades out the guide and turns it off for the rest of the
            // battle.
            if (this.firstGuideShown)
            {
                this.firstGuideShown = false;
                this.needFirstStageGuide = false;
                Easing.EasyStart("firstGuideHide", Easing.Type.Linear, 1, 1, 0, delegate(float result)
                {
                    this.firstGuide.alpha = result;
                }, delegate()
                {
                    this.firstGuide.alpha = 0;
                });
            }
        }
        // The auto-heal interval counts from the first playing frame, not from scene load, which
        // includes the dialog and intro.
        if (latestHealTimeSec == -1)
        {
            latestHealTimeSec = Time.time;
        }

        // Auto-heal amounts do not scale with speed, but they come more often. Speed 2 heals every
        // 2.5 s.
        if (latestHealTimeSec + AUTO_HEAL_INTERVAL_SEC / this.battleSpeedUpNum< Time.time)
        {
            float localAutoHeal = rnd5percent(autotHealPoint);
            latestHealTimeSec = Time.time;

            // The sparkle fades from 1 to 0 over 1.4 s divided by the speed. Its frame alternates
            // by wall-clock time: millis % 200 below 100 shows frame 1.
            Easing.EasyStart("autoHealEffect", Easing.Type.QuarticIn, 1.4f /this.battleSpeedUpNum, 1, 0, delegate(float result)
            {
                int millisec = (int)(Time.time * 1000);
                if (millisec % (HEAL_EFFECT_INTERVAL_MILLIS* 2) < HEAL_EFFECT_INTERVAL_MILLIS)
                {
                    this.battle_healKirakira.spriteName = "battle_healKirakira1";
                }
                else
                {
                    this.battle_healKirakira.spriteName = "battle_healKirakira2";
                }
                this.battle_healKirakira.alpha = result;
            }, delegate()
            {
                this.battle_healKirakira.alpha = 0;
                Hide("HealPoints");    
            });
            Easing.EasyStart("autoHealLabelEffect", Easing.Type.QuadraticOut, 1.4f / this.battleSpeedUpNum, 0f, 1, delegate(float progress)
            {
                this.battle_healLabel.alpha = progress;
                battle_healLabel_obj.transform.localPosition = new Vector3(0, -50 * (1 - progress), 0);
                healHPNumberBase.transform.localPosition = new Vector3(275, -50 * (1 - progress), 0);
            }, delegate()
            {
                this.battle_healLabel.alpha = 0;
            });

            Show("HealPoints");
            Utils.SetImageNumbersWithComma((ulong)localAutoHeal, healHPNumberSprites, "battle_healnum", 19, healHPCommaSprites, "battle_healnum_comma", 6, "_1x1");
            Heal((ulong)localAutoHeal);

            
        }

        // Runs up to battleSpeedUpNum engine steps in this frame. Each step subtracts the full
        // Time.deltaTime again, so at speed 4 with 0.016 s frames the timers advance 0.064 s per
        // frame. A step that ends the battle stops the loop early.
        while (true)
        {
            bool isAssigned = BattleEngineUpdate();
            if (isAssigned) { break; }

            currentUpdateNum++;
            if (currentUpdateNum >= this.battleSpeedUpNum)
            {
                currentUpdateNum = 0;
                break;
            }
        }

        // Each active, idle character starts an attack animation with a 1-in-20 chance per frame.
        // These throws are visual only, since damage comes from BattleEngineUpdate.
        foreach (CharactorType type in Enum.GetValues(typeof(CharactorType)))
        {
            Charactor charactor = charactors[type];
            if (!charactor.isActive) continue;
            if (!charactor.isAttackAnimation && Random.Range(0, 20) == 0)
            {
                charactor.Attack();
            }
        }
    }

    /// <summary>
    /// One simulation step. It applies a member's attack when its timer expires and a quarter of
    /// the enemy attack when the damage timer expires, then refreshes the display and returns true
    /// once a side is down.
    /// </summary>
    private bool BattleEngineUpdate()
    {
        nextAttackWait -= Time.deltaTime;
        if (nextAttackWait <= 0)
        {
            enemyHP -= (ulong)memberAttack[nextAttacker];
            nextAttacker++;
            if (nextAttacker > 3)
            {
                nextAttacker = 1;
            }
            nextAttackWait = 0.33334f;
        }
        nextDamageWait -= Time.deltaTime;
        if (nextDamageWait <= 0)
        {
            // Integer division, so an enemyAttack below 4 deals no damage.
            selfHP -= enemyAttack / 4;
            nextDamageWait = 0.25f;
        }

        SetHPImage();

        // The win check comes first, so if both sides drop in the same step the player wins.
        // SetHPImage has already turned wrapped values into 0.
        if (enemyHP <= 0 || enemyHP > enemyHPMax)
        {
            BattleWin();
            return true;
        }

        if (selfHP <= 0 || selfHP > selfHPMax)
        {
            BattleLose();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Adds heal points with overflow checking. A sum past the ulong range becomes selfHPMax, and
    /// any sum above the max is capped to it.
    /// </summary>
    private void Heal(ulong point)
    {
        try
        {
            selfHP = checked(selfHP + point);
        }
        catch (OverflowException)
        {
            selfHP = selfHPMax;
        }

        if (selfHP > selfHPMax)
        {
            selfHP = selfHPMax;
        }
    }

    /// <summary>
    /// Scales a value by a random factor in 1 to 1.05 and truncates it, so 1000 gives 1000 to 1050.
    /// </summary>
    private static int rnd5percent(int i)
    {
        return (int)(i * Random.Range(1f, 1.05f));
    }

    private static float rnd5percent(float i)
    {
        return i * Random.Range(1f, 1.05f);
    }

    /// <summary>
    /// The multiplication runs in float, so large values keep only float precision before the cast
    /// back.
    /// </summary>
    private static ulong rnd5percent(ulong i)
    {
        return (ulong)(i * Random.Range(1f, 1.05f));
    }

    /// <summary>
    /// Only sets a flag. Loop applies the tap, at most once per TAPPABLE_MARGIN_SEC.
    /// </summary>
    public void OnclickTapAttack()
    {
        tapped = true;
    }

    /// <summary>
    /// Pooled projectile sprite. Setting alive shows or hides its GameObject, and setting x or y
    /// moves it at once. ready marks an item that is claimed but not yet flying.
    /// </summary>
    public class ThrowableItem
    {
        private static int instanceIndexCounter = 0;

        private static GameObject basePrefab;
        private static GameObject parentObject;

        public bool isEnemy;
        private bool _alive;
        /// <summary>
        /// Needs gameObject, so it must be set only after the constructor has created the object.
        /// </summary>
        public bool alive { get { return _alive; } set { _alive = value; gameObject.SetActive(value); } }
        public bool ready;
        /// <summary>
        /// Unique over the whole run. StartThrowEasing uses it in easing keys so that concurrent
        /// throws do not replace each other.
        /// </summary>
        public int instanceIndex;

        public float vx;
        public float vy;
        private float _x;
        public float x { get { return _x; } set { _x = value; UpdatePos(); } }
        private float _y;
        public float y { get { return _y; } set { _y = value; UpdatePos(); } }

        public GameObject gameObject;
        public UISprite sprite;
        private static UIAtlas uiAtlas;

        /// <summary>
        /// Lazily loads the shared prefab, atlas and parent on the first construction, then
        /// instantiates an item under the parent at local origin with unit scale.
        /// </summary>
        public ThrowableItem(string spriteName)
        {
            instanceIndex = instanceIndexCounter;
            instanceIndexCounter++;

            if (ThrowableItem.basePrefab == null)
            {
                ThrowableItem.basePrefab = (GameObject)Resources.Load("Prefabs/ThrowableItem", typeof(GameObject));
            }

            if (ThrowableItem.uiAtlas == null)
            {
                ThrowableItem.uiAtlas = GameObject.Find("Textures/Battle").GetComponent<UIAtlas>();
            }

            if (parentObject == null)
            {
                parentObject = GameObject.Find("Layout_Battle_UI/ThrowableItems");
            }
            gameObject = (GameObject)Object.Instantiate(basePrefab, new Vector3(0, 0, 0), Quaternion.identity);
            gameObject.name = "ThrowableInstance" + this.instanceIndex;
            sprite = gameObject.GetComponent<UISprite>();
            sprite.atlas = uiAtlas;
            sprite.spriteName = spriteName;
            gameObject.transform.parent = parentObject.transform;
            gameObject.transform.localScale = new Vector3(1, 1, 1);
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
        }

        public void UpdatePos()
        {
            gameObject.transform.localPosition = new Vector3(this._x, this._y, 0);
        }
        /// <summary>
        /// MakePixelPerfect resizes the sprite to the new image's native size.
        /// </summary>
        public void SetSpriteName(string str)
        {
            this.sprite.spriteName = str;
            this.sprite.MakePixelPerfect();
        }
        
    }
    public static List<ThrowableItem> throwableItems = new List<ThrowableItem>();

    /// <summary>
    /// Flies a projectile from the thrower's position. Y rises and falls over 100 units on a
    /// QuinticJump curve, while X moves linearly 300 units right for members or left for enemies,
    /// both over 0.5 s. When the Y tween completes, alive and ready are cleared, which returns the
    /// item to the pool.
    /// </summary>
    private static void StartThrowEasing(ThrowableItem throwable, GameObject gameObject,bool isEnemy)
    {
        throwable.alive = true;
        throwable.isEnemy = isEnemy;
        Easing.EasyStart("throwableY"+throwable.instanceIndex+"a", Easing.Type.QuinticJump, 0.5f, gameObject.transform.localPosition.y, gameObject.transform.localPosition.y + 100, delegate(float result)
        {
            throwable.y = (int)result;
        },delegate()
        {
            throwable.alive = false;
            throwable.ready = false;
        });

        float endX = gameObject.transform.localPosition.x + 300;

        if (isEnemy)
        {
            endX = gameObject.transform.localPosition.x - 300;
        }

        Easing.EasyStart("throwableX" + throwable.instanceIndex + "a", Easing.Type.Linear, 0.5f, gameObject.transform.localPosition.x, endX, delegate(float result)
        {
            throwable.x = (int)result;
        },delegate()
        {
        });
    }

    /// <summary>
    /// Returns the first pool item that is neither flying nor claimed. It throws a UnityException
    /// when all of them are busy.
    /// </summary>
    public static ThrowableItem GetNonAliveThrowableItem()
    {
        foreach (ThrowableItem throwable in throwableItems)
        {
            if (!throwable.alive && !throwable.ready)
            {
                return throwable;
            }
        }
        throw new UnityException("終了しているthrowableスロットがありませんでした。。");
    }
    /// <summary>
    /// Turns scouted girls' skills into percentage bonuses. Each table has 14 entries indexed by
    /// skill level minus 1, so levels 1 to 14 are supported. A -1 in currentAutoAttackUp marks
    /// bonuses not computed yet.
    /// </summary>
    public class SkillLevelUtils
    {
        private static float[] ATTACK_UP_1_POINTS = new float[]{ 10,15,20,25,30,35,40,45,50,55,60,65,70,75};
        private static float[] ATTACK_UP_2_POINTS = new float[]{15,25,35,45,55,65,75,85,95,105,115,125,135,145};
        private static float[] ATTACK_UP_3_POINTS = new float[]{30,45,60,75,90,105,120,135,150,165,180,195,210,225};

        private static float[] TAP_ATTACK_UP_2_POINTS = new float[]{ 15,25,35,45,55,65,75,85,95,105,115,125,135,145};
        private static float[] TAP_ATTACK_UP_3_POINTS = new float[]{30,45,60,75,90,105,120,135,150,165,180,195,210,225};

        private static float[] GUARD_UP_POINTS = new float[]{ 10,12,14,16,18,20,22,24,26,28,30,32,34,36};
        private static float[] EXP_UP_POINTS = new float[]{ 30,33,36,39,42,45,48,51,54,57,60,63,66,69};

        private static float[] HEALUP_1_POINTS = new float[]{ 50,60,70,80,90,100,110,120,130,140,150,160,170,180};
        private static float[] HEALUP_2_POINTS = new float[]{ 100,115,130,145,160,175,190,205,220,235,250,265,280,295};
        private static float[] HEALUP_3_POINTS = new float[]{ 150,200,250,300,350,400,450,500,550,600,650,700,750,800};
        public static float currentAutoAttackUp = -1;
        public static float currentTapAttackUp = -1;
        public static float currentAutoHealUp = -1;
        public static float currentTapHealUp = -1;
        public static float currentGuardUp = -1;
        public static float currentExperienceUp = -1;
        
        /// <summary>
        /// Sums the table values of every scouted girl from 1 to 15 by skill type. Two girls with
        /// AutoAttackUp1 at level 3 (20) and AutoAttackUp2 at level 1 (15) give 35, which is +35%
        /// auto attack. Skill types without a case add nothing.
        /// </summary>
        public static void UpdateWithCurrentMemberSkill()
        {
            currentAutoAttackUp = 0;
            currentTapAttackUp = 0;
            currentAutoHealUp = 0;
            currentTapHealUp = 0;
            currentGuardUp = 0;
            currentExperienceUp = 0;
            
            for (int i = 1; i <= 15; i++)
            {
                if (!Globals.girlScouted[i])
                {
                    continue;//スカウトしてないオンナはスキル効果無し
                }
                int skillLevelIndex = Girl.GetSkillLV(i) - 1;
                GirlsSetting.CharaDef girlDef = GirlsSetting.GetMemberCharaDefByIndex(i);

                switch (girlDef.skillType)
                {
                    case GirlsSetting.SkillType.AutoAttackUp1:
                        currentAutoAttackUp += ATTACK_UP_1_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.AutoAttackUp2:
                        currentAutoAttackUp += ATTACK_UP_2_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.AutoAttackUp3:
                        currentAutoAttackUp += ATTACK_UP_3_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.TapAttackUp2:
                        currentTapAttackUp += TAP_ATTACK_UP_2_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.TapAttackUp3:
                        currentTapAttackUp += TAP_ATTACK_UP_3_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.AutoHealUp1:
                        currentAutoHealUp += HEALUP_1_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.AutoHealUp2:
                        currentAutoHealUp += HEALUP_2_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.AutoHealUp3:
                        currentAutoHealUp += HEALUP_3_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.TapHealUp1:
                        currentTapHealUp += HEALUP_1_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.TapHealUp2:
                        currentTapHealUp += HEALUP_2_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.TapHealUp3:
                        currentTapHealUp += HEALUP_3_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.GuardUp:
                        currentGuardUp += GUARD_UP_POINTS[skillLevelIndex];
                        break;
                    case GirlsSetting.SkillType.ExperienceUp:
                        currentExperienceUp += EXP_UP_POINTS[skillLevelIndex];
                        break;
                }
            }

        }

        public SkillLevelUtils()
        {
        }

        /// <summary>
        /// The member's attack is multiplied by 1 + bonus/100, so 200 with a bonus of 35 gives 270.
        /// </summary>
        public static int GetAutoAttackPointWithSkill(int memberIndex)
        {
            if (currentAutoAttackUp == -1)
            {
                UpdateWithCurrentMemberSkill();
            }
            int attack = Girl.GetRealAttack(Globals.userData["battleMember"+memberIndex]);

            return (int)(attack * (currentAutoAttackUp / 100 + 1));
        }

        /// <summary>
        /// The team tap attack is multiplied by 1 + bonus/100.
        /// </summary>
        public static ulong GetTapAttackPointWithSkill()
        {
            if (currentAutoAttackUp == -1)
            {
                UpdateWithCurrentMemberSkill();
            }
            return (ulong)(Girl.GetTeamTapAttack() * (currentTapAttackUp / 100 + 1));
        }

        /// <summary>
        /// The base is pps × 5, multiplied by bonus/100 with no +1. So pps 1000 with a bonus of 50
        /// heals 2500, and with no heal skill it heals 0.
        /// </summary>
        public static ulong GetAutoHealPointWithSkill()
        {
            if (currentAutoAttackUp == -1)
            {
                UpdateWithCurrentMemberSkill();
            }
            ulong autoHealPoint = Globals.pps * 5;

            return (ulong)(autoHealPoint * (currentAutoHealUp / 100));

        }

        /// <summary>
        /// The base is pps, multiplied by bonus/100, so with no tap-heal skill it heals 0.
        /// </summary>
        public static ulong GetTapHealPointWithSkill()
        {
            if (currentAutoAttackUp == -1)
            {
                UpdateWithCurrentMemberSkill();
            }
            ulong tapHealPoint = Globals.pps;

            return (ulong)(tapHealPoint * (currentTapHealUp / 100));
        }

        /// <summary>
        /// The stage attack is reduced by the guard percentage, so 1000 with guard 30 gives 700.
        /// </summary>
        public static ulong GetEnemyAttackWithGuardPointSkill()
        {
            if (currentAutoAttackUp == -1)
            {
                UpdateWithCurrentMemberSkill();
            }

            ulong enemyAttack = StageSetting.stageAttack[Globals.battleStage + "-" + Globals.battleSubStage];
            
            return (ulong)(
                enemyAttack
                * (1 - currentGuardUp / 100)
                );
        }

        /// <summary>
        /// Stage experience multiplied by 1 + bonus/100.
        /// </summary>
        public static int GetExperienceWithUpSkill()
        {
            if (currentAutoAttackUp == -1)
            {
                UpdateWithCurrentMemberSkill();
            }

            int experience = StageSetting.stageExp[Globals.battleStage + "-" + Globals.battleSubStage];
            
            return (int)(experience * (currentExperienceUp / 100 + 1));
        }
        
        /// <summary>
        /// First-clear bonus experience, using the same multiplier.
        /// </summary>
        public static int GetBonusExperienceWithUpSkill()
        {
            if (currentAutoAttackUp == -1)
            {
                UpdateWithCurrentMemberSkill();
            }

            int experience = StageSetting.stageBonusExp[Globals.battleStage + "-" + Globals.battleSubStage];

            return (int)(experience * (currentExperienceUp / 100 + 1));
        }
        
        /// <summary>
        /// Pays stage experience in proportion to the enemy HP removed, computed in units of 100.
        /// With a max of 10000 and 2500 left, 25/100 remains, so 75% of the experience is paid
        /// before the skill multiplier.
        /// </summary>
        public static int GetLosedExperienceWithUpSkill()
        {
            if (currentAutoAttackUp == -1)
            {
                UpdateWithCurrentMemberSkill();
            }

            int experience =
                (int)((1.0 - ((double)(enemyHP / 100) / (enemyHPMax / 100))) * StageSetting.stageExp[Globals.battleStage + "-" + Globals.battleSubStage]);

            return (int)(experience * (currentExperienceUp / 100 + 1));
        }
    }

    /// <summary>
    /// Builds a text report of heal results at two pps values. It sets Globals.pps directly and
    /// leaves it at the last value tested.
    /// </summary>
    public static string Unittest()
    {
        string fileName = "BattleScript.cs";
        StringBuilder sb = new StringBuilder (); 
        sb.Append ("====" + fileName + " UNITTEST END====\n");
        sb.Append ("\n");
        Action reset = delegate()
        {
            BattleScript.SkillLevelUtils.currentAutoAttackUp = 1;
            BattleScript.SkillLevelUtils.currentTapAttackUp = 1;
            BattleScript.SkillLevelUtils.currentAutoHealUp = 1;
            BattleScript.SkillLevelUtils.currentTapHealUp = 1;
            BattleScript.SkillLevelUtils.currentGuardUp = 1;
            BattleScript.SkillLevelUtils.currentExperienceUp = 1;
        };
        ulong HP = 0;
        ulong maxHP = 0;
        // Heals through an int cast, as the second column of the report compares against the ulong
        // path.
        Action<int> HealBugLocal = delegate(int point)
        {
            HP = HP + (ulong)point;
            if (HP > maxHP)
            {
                HP = maxHP;
            }
        };
        Action<ulong> HealLocal = delegate(ulong point)
        {
            HP = HP + point;
            if (HP > maxHP)
            {
                HP = maxHP;
            }
        };
        float localAutoHeal;
        float localHeal;
        
        // Starts HP at a tenth of pps, then applies tap heal twice and auto-heal once, first
        // through the ulong path and then through the int path. Each value is appended with
        // thousands separators.
        Action<ulong> calc = delegate(ulong pps)
        {
            Globals.pps = pps;

            maxHP = Globals.pps;
            HP = Globals.pps;
            HP = HP / 10;
            
            localAutoHeal = rnd5percent(SkillLevelUtils.GetAutoHealPointWithSkill());
            localHeal = rnd5percent(SkillLevelUtils.GetTapHealPointWithSkill());

            sb.Append ("ＰＰＳ\u3000\u3000\u3000\u3000\u3000:\n\t " + Globals.pps.ToString("#,0") + "\n");
            sb.Append ("自動回復の値\u3000\u3000:\n\t" + localAutoHeal.ToString("#,0") + "\n");
            sb.Append ("タップ回復の値\u3000:\n\t" + localHeal.ToString("#,0") + "\n");

            sb.Append ("元ＨＰ\u3000\u3000\u3000\u3000\u3000:\n\t" + HP.ToString("#,0") + "\n");
            HealLocal((ulong)localHeal);
            sb.Append ("ヒールした値\u3000\u3000:\n\t" + HP.ToString("#,0") + "\n");
            HealLocal((ulong)localHeal);
            sb.Append ("もっかいの値\u3000\u3000:\n\t" + HP.ToString("#,0") + "\n");
            HealLocal((ulong)localAutoHeal);
            sb.Append ("自然回復した値\u3000:\n\t" + HP.ToString("#,0") + "\n");

            HP = maxHP / 10;
            sb.Append ("x元ＨＰ\u3000\u3000\u3000\u3000\u3000:\n\t" + HP.ToString("#,0") + "\n");
            HealBugLocal((int)localHeal);
            sb.Append ("xヒールした値\u3000\u3000:\n\t" + HP.ToString("#,0") + "\n");
            HealBugLocal((int)localHeal);
            sb.Append ("xもっかいの値\u3000\u3000:\n\t" + HP.ToString("#,0") + "\n");
            HealBugLocal((int)localAutoHeal);
            sb.Append ("x自然回復した値\u3000:\n\t" + HP.ToString("#,0") + "\n");

            sb.Append ("\n");

        };
        sb.Append ("【正常想定値のテスト】\n");
        calc (10000);
        sb.Append ("【バグ想定値のテスト】\n");
        calc (106971956480);
        
        sb.Append ("====" + fileName + " UNITTEST END====\n");
        return sb.ToString ();
    }

    /// <summary>
    /// Fills the reward panel for the current stage. Every stage from 1 to 20 with sub-stage 1, 3
    /// or 5 has an entry in both the image and text dictionaries, and any other key makes the
    /// indexer throw.
    /// </summary>
    public static void SetItemGetWindow()
    {
        if (Random.Range(0, 2) == 0)
        {
            FaceAnimation.PlayVoice_k(Random.Range(75, 77));
        }
        else
        {
            FaceAnimation.PlayVoice_c(Random.Range(77, 79));
        }
        Dictionary<string, string> getImageDict = new Dictionary<string, string>();
        Dictionary<string, string> getTextDict = new Dictionary<string, string>();
        Dictionary<String, int> boostDict = new Dictionary<String, int>();

        getImageDict["1-1"] = "get_1_1";
        getImageDict["1-3"] = "get_1_3";
        getImageDict["1-5"] = "get_1_5";
        getImageDict["2-1"] = "get_2_1";
        getImageDict["2-3"] = "get_2_3";
        getImageDict["2-5"] = "get_2_5";
        getImageDict["3-3"] = "get_3_3";
        getImageDict["3-5"] = "get_3_5";
        getImageDict["4-3"] = "get_4_3";
        getImageDict["4-5"] = "get_4_5";
        getImageDict["6-1"] = "get_6_1";
        getImageDict["7-3"] = "get_7_3";
        getImageDict["8-3"] = "get_8_3";
        getImageDict["9-3"] = "get_9_3";
        getImageDict["10-5"] = "get_10_5";
        getImageDict["11-1"] = "get_11_1";
        getImageDict["12-1"] = "get_12_1";
        getImageDict["13-1"] = "get_13_1";
        getImageDict["14-1"] = "get_14_1"; 
        getImageDict["15-1"] = "get_15_1";  
        getImageDict["16-1"] = "get_16_1";   
        getImageDict["17-1"] = "get_17_1";   
        getImageDict["18-1"] = "get_18_1";   
        getImageDict["19-1"] = "get_19_1";   
        getImageDict["20-1"] = "get_20_1";   

        getTextDict["1-1"] = "get";
        getTextDict["1-3"] = "get";
        getTextDict["1-5"] = "get";
        getTextDict["2-1"] = "get";
        getTextDict["2-3"] = "get";
        getTextDict["2-5"] = "get";
        getTextDict["3-3"] = "get";
        getTextDict["3-5"] = "get";
        getTextDict["4-3"] = "get";
        getTextDict["4-5"] = "get";
        getTextDict["6-1"] = "get";
        getTextDict["7-3"] = "get";
        getTextDict["8-3"] = "get";
        getTextDict["9-3"] = "get";
        getTextDict["10-5"] = "get";
        getTextDict["11-1"] = "get";
        getTextDict["12-1"] = "get";
        getTextDict["13-1"] = "get";
        getTextDict["14-1"] = "get"; 
        getTextDict["15-1"] = "get";  
        getTextDict["16-1"] = "get";   
        getTextDict["17-1"] = "get";   
        getTextDict["18-1"] = "get";   
        getTextDict["19-1"] = "get";   
        getTextDict["20-1"] = "get";   

        getImageDict["3-1"] = "boost_3_1";
        getImageDict["4-1"] = "boost_4_1";
        getImageDict["5-1"] = "boost_5_1";
        getImageDict["5-3"] = "boost_5_3";
        getImageDict["5-5"] = "boost_5_5";
        getImageDict["6-3"] = "boost_6_3";
        getImageDict["6-5"] = "boost_6_5";
        getImageDict["7-1"] = "boost_7_1";
        getImageDict["7-5"] = "boost_7_5";
        getImageDict["8-1"] = "boost_8_1";
        getImageDict["8-5"] = "boost_8_5";
        getImageDict["9-1"] = "boost_9_1";
        getImageDict["9-5"] = "boost_9_5";
        getImageDict["10-1"] = "boost_10_1";
        getImageDict["10-3"] = "boost_10_3";
        getImageDict["11-3"] = "boost_11_3";
        getImageDict["11-5"] = "boost_11_5";
        getImageDict["12-3"] = "boost_12_3";
        getImageDict["12-5"] = "boost_12_5";
        getImageDict["13-3"] = "boost_13_3";
        getImageDict["13-5"] = "boost_13_5";
        getImageDict["14-3"] = "boost_14_3";
        getImageDict["14-5"] = "boost_14_5";
        getImageDict["15-3"] = "boost_15_3";
        getImageDict["15-5"] = "boost_15_5";
        getImageDict["16-3"] = "boost_16_3";
        getImageDict["16-5"] = "boost_16_5";
        getImageDict["17-3"] = "boost_17_3";
        getImageDict["17-5"] = "boost_17_5";
        getImageDict["18-3"] = "boost_18_3";
        getImageDict["18-5"] = "boost_18_5";
        getImageDict["19-3"] = "boost_19_3";
        getImageDict["19-5"] = "boost_19_5";
        getImageDict["20-3"] = "boost_20_3";
        getImageDict["20-5"] = "boost_20_5";

        getTextDict["3-1"] = "boost";
        getTextDict["4-1"] = "boost";
        getTextDict["5-1"] = "boost";
        getTextDict["5-3"] = "boost";
        getTextDict["5-5"] = "boost";
        getTextDict["6-3"] = "boost";
        getTextDict["6-5"] = "boost";
        getTextDict["7-1"] = "boost";
        getTextDict["7-5"] = "boost";
        getTextDict["8-1"] = "boost";
        getTextDict["8-5"] = "boost";
        getTextDict["9-1"] = "boost";
        getTextDict["9-5"] = "boost";
        getTextDict["10-1"] = "boost";
        getTextDict["10-3"] = "boost";
        getTextDict["11-3"] = "boost";
        getTextDict["11-5"] = "boost";
        getTextDict["12-3"] = "boost";
        getTextDict["12-5"] = "boost";
        getTextDict["13-3"] = "boost";
        getTextDict["13-5"] = "boost";
        getTextDict["14-3"] = "boost";
        getTextDict["14-5"] = "boost";
        getTextDict["15-3"] = "boost";
        getTextDict["15-5"] = "boost";
        getTextDict["16-3"] = "boost";
        getTextDict["16-5"] = "boost";
        getTextDict["17-3"] = "boost";
        getTextDict["17-5"] = "boost";
        getTextDict["18-3"] = "boost";
        getTextDict["18-5"] = "boost";
        getTextDict["19-3"] = "boost";
        getTextDict["19-5"] = "boost";
        getTextDict["20-3"] = "boost";
        getTextDict["20-5"] = "boost";

        boostDict["3-1"] = 50;
        boostDict["4-1"] = 50;
        boostDict["5-1"] = 50;
        boostDict["5-3"] = 50;
        boostDict["5-5"] = 50;
        boostDict["6-3"] = 100;
        boostDict["6-5"] = 100;
        boostDict["7-1"] = 100;
        boostDict["7-5"] = 100;
        boostDict["8-1"] = 100;
        boostDict["8-5"] = 100;
        boostDict["9-1"] = 100;
        boostDict["9-5"] = 100;
        boostDict["10-1"] = 100;
        boostDict["10-3"] = 200;
        boostDict["11-3"] = 200;
        boostDict["11-5"] = 200;
        boostDict["12-3"] = 200;
        boostDict["12-5"] = 600; 
        boostDict["13-3"] = 200;
        boostDict["13-5"] = 600; 
        boostDict["14-3"] = 200; 
        boostDict["14-5"] = 600; 
        boostDict["15-3"] = 200;
        boostDict["15-5"] = 600;
        boostDict["16-3"] = 200;
        boostDict["16-5"] = 600;
        boostDict["17-3"] = 200;
        boostDict["17-5"] = 600;
        boostDict["18-3"] = 200;
        boostDict["18-5"] = 600;
        boostDict["19-3"] = 600;
        boostDict["19-5"] = 600;
        boostDict["20-3"] = 600;
        boostDict["20-5"] = 600;

        // "get" entries show a single text line. Boost entries show the other two lines and
        // recalculate and redraw pps.
        if (getTextDict[Globals.battleStage + "-" + Globals.battleSubStage] == "get")
        {
            Control.subLayouts["BattleGet"].transform.Find("Battle_get_text2").gameObject.SetActive(true);
            Control.subLayouts["BattleGet"].transform.Find("Battle_get_text3").gameObject.SetActive(false);
            Control.subLayouts["BattleGet"].transform.Find("Battle_get_text4").gameObject.SetActive(false);
        }
        else
        {
            Control.subLayouts["BattleGet"].transform.Find("Battle_get_text2").gameObject.SetActive(false);
            Control.subLayouts["BattleGet"].transform.Find("Battle_get_text3").gameObject.SetActive(true);
            Control.subLayouts["BattleGet"].transform.Find("Battle_get_text4").gameObject.SetActive(true);
            Counter.ReCalculationPps();
            Counter.SetPpsImage();
        }

    
        ImageUtils.ChangeSprite (Control.subLayouts ["BattleGet"].transform.Find("get"), getImageDict[Globals.battleStage + "-" + Globals.battleSubStage]);
    }
    /// <summary>
    /// Draws both HP numbers and meters. Wrapped values above the max are reset to 0 first, which
    /// is what lets the callers' win and loss checks see zero.
    /// </summary>
    private void SetHPImage()
    {
        if (selfHP < 0 || selfHP > selfHPMax)
        {
            selfHP = 0;
        }
        if (enemyHP < 0 || enemyHP > enemyHPMax)
        {
            enemyHP = 0;
        }
        Utils.SetImageNumbersWithComma(selfHP, selfHPNumberSprites, "Battle_HP_number", 19, selfHPCommaSprites, "Battle_HP_comma", 6, "");
        Utils.SetImageNumbersWithComma(enemyHP, enemyHPNumberSprites, "Battle_HP_number", 19, enemyHPCommaSprites, "Battle_HP_comma", 6, "");
        // A full meter is 552 px. Above 100000 max HP, both values are divided by 1000 first so
        // that the multiplication by 552 stays well within ulong. For example, 500000 of 1000000
        // gives 500 × 552 / 1000 = 276.
        if (selfHPMax > 100000)
        {
            Find ("SelfHpMater").GetComponent<UISprite> ().width = (int)(selfHP / 1000 * 552 / (selfHPMax / 1000));
        }
        else
        {
            Find ("SelfHpMater").GetComponent<UISprite> ().width = (int)(selfHP * 552 / selfHPMax);
        }
        
        Find("EnemyHpMater").GetComponent<UISprite>().width = (int)(enemyHP * 552 / enemyHPMax);
    }
    /// <summary>
    /// With no script, it waits 1.2 s and ends. Otherwise it shows lines until one pauses.
    /// ProcessEvent always pauses, so exactly one line shows per call, and eventLine then points to
    /// the next line. An empty script leaves the event area open until the first tap ends it.
    /// </summary>
    public void StartEventMode(string [] eventSetting)
    {
        if (eventSetting == null)
        {
            Easing.EasyStart("NullEventWait", Easing.Type.Linear, 1.2f, 0, 0, delegate(float result)
            {
                
            }, delegate()
            {
                EndEventMode();
            });
            return;
        }
        eventLine = 0;
        eventScripts = eventSetting;
        eventPause = false;
        Control.subLayouts["Battle_UI"].transform.Find("EventObject").gameObject.SetActive(true);
        for (int i = 0; i < eventScripts.Length; i++)
        {
            ProcessEvent(eventScripts[i]);
            eventLine++;
            if (eventPause)
            {
                return;
            }
        }
    }
    /// <summary>
    /// Stops the voice on channel 0 and shows the next line. When no line pauses, the script is
    /// finished and the battle intro follows.
    /// </summary>
    public void CancelEventPause()
    {
        Sound.StopSE(0);
        eventPause = false;
        for (int i = eventLine; i < eventScripts.Length; i++)
        {
            ProcessEvent(eventScripts[i]);
            eventLine++;
            if (eventPause)
            {
                return;
            }
        }
        EndEventMode();
    }
    public static int eventLine = 0;
    public static bool eventPause = false;
    /// <summary>
    /// Closes the dialog, silences SE channels 0 to 4, and hands off to Loop through
    /// waitingStartAnimation.
    /// </summary>
    public void EndEventMode()
    {
        eventPause =false;
        Control.subLayouts["Battle_UI"].transform.Find("EventObject").gameObject.SetActive(false);
        Sound.StopSE(0);
        Sound.StopSE(1);
        Sound.StopSE(2);
        Sound.StopSE(3);
        Sound.StopSE(4);
        waitingStartAnimation = true;
    }
    /// <summary>
    /// A script line is space-separated: text, then an optional face sprite name, then an optional
    /// voice name played from "Sound/Voice/&lt;name&gt;_" on channel 2. The text itself cannot
    /// contain spaces.
    /// </summary>
    public void ProcessEvent(string eventLine)
    {
        eventPause = true;
        Sound.StopSE(2);
        string[] eventTexts = eventLine.Split(' ');
        Control.subLayouts["Battle_UI"].transform.Find("EventObject/EventText").GetComponent<UILabel>().text = eventTexts[0];
        if (eventTexts.Length >= 2)
        {
            Control.subLayouts["Battle_UI"].transform.Find("EventObject/EventFace").GetComponent<UISprite>().spriteName = eventTexts[1];
        }
        if (eventTexts.Length >= 3)
        {
            Sound.PlaySE("Sound/Voice/" + eventTexts[2] + "_", 2, 1);
        }
    }

    /// <summary>
    /// Plays the intro banner, the stage BGM and a start voice. After 2 s it hides the banner,
    /// shows the battle UI and sets playingBattle. Stages up to 10 use one track, 14–16 and 17–19
    /// each share one, stage 20 has two, and the rest use "battle2".
    /// </summary>
    public void StartAnimation()
    {
        Control.subLayouts["Battle_UI"].transform.Find("Anime_Start_Back").localScale = new Vector3(1,0,1);
        Control.subLayouts["Battle_UI"].transform.Find("Anime_Start_Text").localScale = new Vector3(3,3,1);
        Control.subLayouts["Battle_UI"].transform.Find("Anime_Start_Back").gameObject.SetActive(true);
        Control.subLayouts["Battle_UI"].transform.Find("Anime_Start_Text").gameObject.SetActive(true);

        

        if (Globals.battleStage <= 10)
        {
            Sound.PlayBGM("Sound/battle", true, 0.4f);
        }
        else if (Globals.battleStage == 20)
        {
            if (Globals.battleSubStage == 5)
            {
                Sound.PlayBGM("Sound/song", true, 0.4f);
            }
            else
            {
                Sound.PlayBGM("Sound/last", true, 0.4f);
            }
        }
        else if (Globals.battleStage == 14 || Globals.battleStage == 15 || Globals.battleStage == 16)
        {
            Sound.PlayBGM("Sound/456" , true, 0.4f);
        }
        else if (Globals.battleStage == 17 || Globals.battleStage == 18 || Globals.battleStage == 19)
        {
            Sound.PlayBGM( "Sound/789" , true, 0.4f);
        }
        else
        {
            Sound.PlayBGM( "Sound/battle2" , true, 0.4f);
        }
        if (!continueFlag)
        {
            if(Random.Range(0, 2) == 0)
            {
                FaceAnimation.PlayVoice_k(Random.Range(66, 70));
            }
            else
            {
                FaceAnimation.PlayVoice_c(Random.Range(68, 72));
            }
        }
        else
        {
            if(Random.Range(0, 2) == 0)
            {
                FaceAnimation.PlayVoice_k(74);
            }
            else
            {
                FaceAnimation.PlayVoice_c(76);
            }
        }
        Easing.EasyStart(
            "StartAnimation_wait", Easing.Type.Linear, 2, 0, 0, delegate(float result)
            {
            }, delegate()
            {
                Control.subLayouts["Battle_UI"].transform.Find("Anime_Start_Back").gameObject.SetActive(false);
                Control.subLayouts["Battle_UI"].transform.Find("Anime_Start_Text").gameObject.SetActive(false);
                Control.subLayouts["Battle_UI"].transform.Find("BattleUI").gameObject.SetActive(true); 
                
                playingBattle = true;
            }
        );
        // The text scales from 3 down to 1 and the backdrop grows vertically from 0 to 1, both
        // with a bounce over 1 s.
        Easing.EasyStart(
            "StartAnimation_text_size", Easing.Type.OutBounce, 1, 3, 1, delegate(float result)
            {
                Control.subLayouts["Battle_UI"].transform.Find("Anime_Start_Text").localScale = new Vector3(result, result, 1);
            }, delegate()
            {
            }
        );
        Easing.EasyStart(
            "StartAnimation_back_size", Easing.Type.OutBounce, 1, 0, 1, delegate(float result)
            {
                Control.subLayouts["Battle_UI"].transform.Find("Anime_Start_Back").localScale = new Vector3(1, result, 1);
            }, delegate()
            {
            }
        );
    }
    /// <summary>
    /// Stops play, shows the win panel with base, bonus and total experience, marks the stage
    /// cleared, adds experience capped at 2000000000, recalculates pps, and charges the HP lost
    /// against the point total.
    /// </summary>
    public void BattleWin()
    {
        playingBattle = false;
        antiResultTapWait = 1f;
        Sound.PlayBGM("Sound/fanfare", true, 0.4f);
        if (Random.Range(0, 2) == 0)
        {
            FaceAnimation.PlayVoice_k(Random.Range(70, 73));
        }
        else
        {
            FaceAnimation.PlayVoice_c(Random.Range(72, 75));
        }

        ImageUtils.ChangeSprite(Control.subLayouts["BattleWin"].transform.Find("BattleSnsText"), "Battle_sns_text" + Random.Range(1, 4).ToString());

        int expGet = SkillLevelUtils.GetExperienceWithUpSkill();

        Utils.SetImageNumbersWithComma(SkillLevelUtils.GetExperienceWithUpSkill(), new UISprite[] { null, Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Number_1").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Number_2").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Number_3").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Number_4").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Number_5").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Number_6").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Number_7").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Number_8").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Number_9").GetComponent<UISprite>() }, "Battle_get_exp_number", 9, new UISprite[] { null, Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Comma_1").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Get/Comma_2").GetComponent<UISprite>() }, "Battle_get_exp_comma", 2);
        // The clear flag is checked before it is set below, so the bonus and firstClear apply only
        // on the first win.
        if (!Globals.stageClear[Globals.battleStage + "-" + Globals.battleSubStage])
        {
            firstClear = true;
            dornetroUnityPlugin2.sendGoogleAnalyticsEvent("director", "stageclear", "stage" + Globals.battleStage + "-" + Globals.battleSubStage);
            expGet += SkillLevelUtils.GetBonusExperienceWithUpSkill();
            Utils.SetImageNumbersWithComma(SkillLevelUtils.GetBonusExperienceWithUpSkill(), new UISprite[]{null, Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Number_1").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Number_2").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Number_3").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Number_4").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Number_5").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Number_6").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Number_7").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Number_8").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Number_9").GetComponent<UISprite>()}, "Battle_bonus_exp_number", 9, new UISprite[]{null, Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Comma_1").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus/Comma_2").GetComponent<UISprite>()}, "Battle_bonus_exp_number_comma", 2);
            Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus").gameObject.SetActive(true);
        }
        else
        {
            Control.subLayouts["BattleWin"].transform.Find("Exp_Bonus").gameObject.SetActive(false);
        }
        Utils.SetImageNumbersWithComma(expGet, new UISprite[] { null, Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Number_1").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Number_2").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Number_3").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Number_4").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Number_5").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Number_6").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Number_7").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Number_8").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Number_9").GetComponent<UISprite>() }, "Battle_sum_exp_number", 9, new UISprite[] { null, Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Comma_1").GetComponent<UISprite>(), Control.subLayouts["BattleWin"].transform.Find("Exp_Sum/Comma_2").GetComponent<UISprite>() }, "Battle_sum_exp_comma", 2);
        
        Globals.stageClear[Globals.battleStage + "-" + Globals.battleSubStage] = true;
        Globals.userData["Exp"] += expGet;

        if (Globals.userData["Exp"] > 2000000000)
        {
            Globals.userData["Exp"] = 2000000000;
        }

        Control.subLayouts["BattleWin"].SetActive(true);
        Counter.ReCalculationPps();
        Counter.SetPpsImage();

        UsePointFromTotalPoint();
    }
    /// <summary>
    /// Stops play and the BGM, awards the partial experience from GetLosedExperienceWithUpSkill
    /// with the same cap, shows the lose panel, and charges the HP lost.
    /// </summary>
    public void BattleLose()
    {
        playingBattle = false;
        antiResultTapWait = 1f;
        Sound.StopBGM();
        if (Random.Range(0, 2) == 0)
        {
            FaceAnimation.PlayVoice_k(73);
        }
        else
        {
            FaceAnimation.PlayVoice_c(75);
        }
        int expGet = SkillLevelUtils.GetLosedExperienceWithUpSkill();
        Utils.SetImageNumbersWithComma(expGet, new UISprite[] { null, Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Number_1").GetComponent<UISprite>(), Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Number_2").GetComponent<UISprite>(), Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Number_3").GetComponent<UISprite>(), Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Number_4").GetComponent<UISprite>(), Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Number_5").GetComponent<UISprite>(), Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Number_6").GetComponent<UISprite>(), Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Number_7").GetComponent<UISprite>(), Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Number_8").GetComponent<UISprite>(), Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Number_9").GetComponent<UISprite>() }, "Battle_get_exp_number", 9, new UISprite[] { null, Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Comma_1").GetComponent<UISprite>(), Control.subLayouts["BattleLose"].transform.Find("Exp_Get/Comma_2").GetComponent<UISprite>() }, "Battle_get_exp_comma", 2);
        Globals.userData["Exp"] += expGet;

        if (Globals.userData["Exp"] > 2000000000)
        {
            Globals.userData["Exp"] = 2000000000;
        }
        Control.subLayouts["BattleLose"].SetActive(true);

        UsePointFromTotalPoint();

    }
    /// <summary>
    /// Player HP came from Globals.totalPoint, so the HP lost is paid from it, with zero as the
    /// floor. For example, a max of 10000 with 3000 left and a total of 10000 leaves 3000.
    /// </summary>
    public void UsePointFromTotalPoint()
    {
        if (Globals.totalPoint >= selfHPMax - selfHP)
        {
            Globals.totalPoint -= selfHPMax - selfHP;
        }
        else
        {
            Globals.totalPoint = 0;
        }
    }
}
