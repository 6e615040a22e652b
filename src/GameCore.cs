/*
 * GameCore is a singleton that survives scene loads. It owns a clone of the GameCoreInstance
 * prefab and exposes that clone's manager modules through forwarding properties. It also drives
 * level changes. ChangeToScene stores a ChangeSceneDataStruct, fades to black and loads the level.
 * When the next scene's GameCore runs Awake, it calls the surviving instance's OnSceneLoaded,
 * which places the player, ray and camera through SetPlayer, saves, and later calls FadeIn to
 * reveal the scene. The fields changingLevel, changeLevelDone, nextFadeOutTime and blackDelay
 * carry state from ChangeToScene to that later FadeIn. SaveGame writes the current positions back
 * into the same struct.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;
using UnityEngine.UI;
using UnityEngine.Events;
using EasyEditor;
using Com.LuisPedroFonseca.ProCamera2D;

public class GameCore : MonoBehaviour
{
    /// <summary>
    /// Set by the first GameCore to Awake. BackToTitle clears it so that a later GameCore can take
    /// over instead of destroying itself.
    /// </summary>
    public static GameCore instance = null;
    public bool ShowSceneInstance;
    public bool ShowEvents;
    // Turns walk and run speeds into units per second: path walking divides them by the reference
    // sprite scale 0.35 and by the path tween's duration of 100.
    public float MAGIC_NUMBER = 35f;

    /// <summary>
    /// UpdateSceneModule swaps this reference and the camera reference. SetPlayer and SaveGame read
    /// them.
    /// </summary>
    [Inspector(group = "Scene Instance")]
    [Comment("Dont Assign Scene Instance in Editor, it will automatically load on the run time.")]
    public MainCharacterController mainCharacterController;
    public MainCameraScript mainCameraControl;
    public RayController rayControl;
    public LiHeuiController LiHueiController;

    [Inspector(group = "GameCoreModules")]
    public GameCoreInstance GameCoreInstance;

    /// <summary>
    /// Forwards the camera script's flag, so mainCameraControl must be assigned before this is
    /// read.
    /// </summary>
    public bool MonsterEngaged
    {
        get
        {
            return mainCameraControl.MonsterEngaged;
        }
    }

    public ChangeSceneDataStruct deathScene { get { return GameCoreInstance.DeathScene; } }
    /// <summary>
    /// Setting the System state first keeps FadeIn from switching to Playing during the fade. The
    /// persistent object is destroyed only after the screen is black.
    /// </summary>
    public void BackToTitle()
    {
        Debug.Log("BackToTitle");
        GameStateManager.CurrentState = GameStateManager.GameState.System;
        blackCoverManager.FadeInBlackCover(() =>
            {
                if (GameCore.instance.mainCameraControl != null)
                {
                    GameCore.instance.mainCameraControl.enabled = false;
                }

                Destroy(gameObject);
                // Without clearing this, the main menu's GameCore (if any) would see a live
                // instance and destroy itself in Awake.
                instance = null;
                Application.LoadLevel(@"MainMenu");
            });
    }

    public SavableBoolean EnterDeathWorld
    {
        get { return GameCoreInstance.EnterDeathWorld; }
    }

    /// <summary>
    /// The record is dropped only after the black cover has fully faded in, just before the
    /// application quits.
    /// </summary>
    public void ExitGame()
    {
        Debug.Log("ExitGame");
        GameStateManager.CurrentState = GameStateManager.GameState.System;
        blackCoverManager.FadeInBlackCover(() =>
            {
                VariableManager.killRecord();
                Application.Quit();
            });
    }

    public TutorialHintManager tutorialManager { get { return GameCoreInstance.tutorialManager; } }

    public MonsterManager monsterManager { get { return GameCoreInstance.monsterManager; } }

    public HitNotification hitNotificationManager { get { return GameCoreInstance.hitNotification; } }

    public BlackCoverManager blackCoverManager { get { return GameCoreInstance.blackCoverManager; } }

    public TouchController touchController { get { return GameCoreInstance.touchController; } }

    /// <summary>
    /// Returns the same touchController object as the property above.
    /// </summary>
    public TouchController interactableManager { get { return GameCoreInstance.touchController; } }

    public DialoguerManager dialogueManager { get { return GameCoreInstance.dialogueManager; } }

    /// <summary>
    /// Reached through the item manager rather than directly through GameCoreInstance.
    /// </summary>
    public NotebookManager noteBookManager { get { return itemManager.notebookManager; } }

    public PlayerCommander playerCommander { get { return GameCoreInstance.playerCommander; } }

    public ItemManager itemManager { get { return GameCoreInstance.itemManager; } }

    public PuzzleManager puzzleManager { get { return GameCoreInstance.puzzleManager; } }

    public CursorManager cursorManager { get { return GameCoreInstance.cursorManager; } }

    public RawImage LihueiCanvas { get { return GameCoreInstance.LihueiCanvas; } }

    public BubbleOptionManager BubbleOptionManager { get { return GameCoreInstance.BubbleOptionManager; } }

    public GameAudio GameAudio { get { return GameCoreInstance.GameAudio; } }

    public List<RenderTexture> fullScreenRenderTextures { get { return GameCoreInstance.fullScreenRenderTextures; } }

    public Camera UICamera { get { return GameCoreInstance.UIcamera; } }

    public RayItemInteractionManager rayItemInteractionManager { get { return GameCoreInstance.rayItemInteractionManager; } }

    /// <summary>
    /// All three events are one-shot. ChangeToScene and FadeIn remove every listener right after
    /// invoking them, so listeners must be added again for each level change.
    /// </summary>
    [Inspector(group = "GameCoreEvents")]
    public UnityEvent OnLevelStarted;
    public UnityEvent OnLevelFadeOutDone;
    public UnityEvent OnLevelStartChange;

    /// <summary>
    /// InitManager runs in Start. Save runs on each scene load that follows ChangeToScene.
    /// </summary>
    private ParseManager parseManager = new ParseManager();
    // Use this for initialization
    void Start()
    {
        parseManager.InitManager();
    }

    // Update is called once per frame
    void Update()
    {
    }


    /// <summary>
    /// Both current references must be set, because their objects are deactivated before the new
    /// ones are swapped in and activated.
    /// </summary>
    public void UpdateSceneModule(MainCharacterController newMainCharacterController,
        MainCameraScript newMainCameraControl)
    {
        mainCharacterController.gameObject.SetActive(false);
        mainCameraControl.gameObject.SetActive(false);
        mainCharacterController = newMainCharacterController;
        mainCameraControl = newMainCameraControl;
        mainCharacterController.gameObject.SetActive(true);
        mainCameraControl.gameObject.SetActive(true);
    }

    /// <summary>
    /// Applies _changeSceneData to the new scene. ProgressOnly treats playerPos.x as a progress
    /// value along the path. PositionX keeps the current y and z. PositionXY keeps z. For example,
    /// playerPos (4, -2) with PositionX moves a player at (0, 1, 5) to (4, 1, 5).
    /// </summary>
    public void SetPlayer()
    {
        if (_changeSceneData.positionType == TeleportScript.PositionType.ProgressOnly)
            mainCharacterController.SetProgress(_changeSceneData.playerPos.x);
        else if (_changeSceneData.positionType == TeleportScript.PositionType.PositionX)
        {
            mainCharacterController.transform.position = new Vector3(_changeSceneData.playerPos.x,
                mainCharacterController.transform.position.y, mainCharacterController.transform.position.z);
            // Run after the transform moves, so the line position follows the new spot.
            mainCharacterController.UpdateLinePosition();
        }
        else if (_changeSceneData.positionType == TeleportScript.PositionType.PositionXY)
        {
            mainCharacterController.transform.position = new Vector3(_changeSceneData.playerPos.x,
                _changeSceneData.playerPos.y, mainCharacterController.transform.position.z);
            mainCharacterController.UpdateLinePosition();
        }
        // Facing is applied whichever position mode was chosen, including none of the three.
        mainCharacterController.ForceAnimationState(_changeSceneData.characterDirection);

        // A saved camera position keeps the camera's own z. Otherwise ProCamera2D recenters only
        // when it is set to center on its target at start.
        if (_changeSceneData.CustomizeCameraPos)
        {
            mainCameraControl.transform.position = new Vector3(_changeSceneData.CameraPos.x,
                _changeSceneData.CameraPos.y, mainCameraControl.transform.position.z);
        }
        else
        {
            ProCamera2D cam = mainCameraControl.GetComponent<ProCamera2D>();

            if (cam != null && cam.CenterTargetOnStart)
                cam.Reset(true);
        }

        // The ray uses the same three position modes as the player. Of the direction states, only
        // the four facing values change its facing: FaceIn maps to FaceBack and FaceOut to
        // FaceDown. Any other state leaves it as it was.
        if (_changeSceneData.SetRayPos)
        {
            if (_changeSceneData.rayPositionType == TeleportScript.PositionType.ProgressOnly)
                rayControl.SetProgress(_changeSceneData.rayPos.x);
            else if (_changeSceneData.rayPositionType == TeleportScript.PositionType.PositionX)
            {
                rayControl.UpdateLinePosition(new Vector3(_changeSceneData.rayPos.x,
                    rayControl.transform.position.y, rayControl.transform.position.z));
            }
            else if (_changeSceneData.rayPositionType == TeleportScript.PositionType.PositionXY)
            {
                rayControl.UpdateLinePosition(new Vector3(_changeSceneData.rayPos.x, _changeSceneData.rayPos.y,
                    rayControl.transform.position.z));
            }
            if (_changeSceneData.rayDirection == MainCharacterController.MoveState.FaceRight)
            {
                rayControl.FaceRight();
            }
            else if (_changeSceneData.rayDirection == MainCharacterController.MoveState.FaceLeft)
            {
                rayControl.FaceLeft();
            }
            else if (_changeSceneData.rayDirection == MainCharacterController.MoveState.FaceIn)
            {
                rayControl.FaceBack();
            }
            else if (_changeSceneData.rayDirection == MainCharacterController.MoveState.FaceOut)
            {
                rayControl.FaceDown();
            }
        }

    }

    /// <summary>
    /// Describes where to go and how to place things on arrival. It is used both for teleports and
    /// for save data.
    /// </summary>
    [Serializable]
    public class ChangeSceneDataStruct
    {
        public string levelName;
        public Vector2 playerPos;
        public TeleportScript.PositionType positionType;
        public MainCharacterController.MoveState characterDirection;
        public bool SetRayPos;
        public Vector2 rayPos;
        public TeleportScript.PositionType rayPositionType;
        public MainCharacterController.MoveState rayDirection;
        public bool CustomizeCameraPos;
        public Vector3 CameraPos;

        /// <summary>
        /// Enums are stored as ints.
        /// </summary>
        public JSONObject ToJSON()
        {
            // Vectors are flattened into one field per component, and enums are written as their
            // int values.
            JSONObject json = new JSONObject();
            json.AddField("levelName", levelName);
            json.AddField("playerPosX", playerPos.x);
            json.AddField("playerPosY", playerPos.y);
            json.AddField("positionType", (int)positionType);
            json.AddField("characterDirection", (int)characterDirection);
            json.AddField("SetRayPos", SetRayPos);
            json.AddField("rayPosX", rayPos.x);
            json.AddField("rayPosY", rayPos.y);
            json.AddField("rayPositionType", (int)rayPositionType);
            json.AddField("rayDirection", (int)rayDirection);
            json.AddField("CustomizeCameraPos", CustomizeCameraPos);
            json.AddField("CameraPosX", CameraPos.x);
            json.AddField("CameraPosY", CameraPos.y);
            json.AddField("CameraPosZ", CameraPos.z);
            return json;
        }

        /// <summary>
        /// Expects the keys written by ToJSON. Enum fields are read as floats and cast through int
        /// back to the enum type.
        /// </summary>
        public void LoadJSON(JSONObject json)
        {
            levelName = json["levelName"].str;
            playerPos = new Vector2(json["playerPosX"].f, json["playerPosY"].f);
            positionType = (TeleportScript.PositionType)(int)json["positionType"].f;
            characterDirection = (MainCharacterController.MoveState)(int)json["characterDirection"].f;
            SetRayPos = json["SetRayPos"].b;
            rayPos = new Vector2(json["rayPosX"].f, json["rayPosY"].f);
            rayPositionType = (TeleportScript.PositionType)(int)json["rayPositionType"].f;
            rayDirection = (MainCharacterController.MoveState)(int)json["rayDirection"].f;
            CustomizeCameraPos = json["CustomizeCameraPos"].b;
            CameraPos = new Vector3(json["CameraPosX"].f, json["CameraPosY"].f, json["CameraPosZ"].f);
        }
    }

    /// <summary>
    /// ChangeToScene replaces this reference, and SaveGame changes it in place. lastSavePoint may
    /// point to the same object.
    /// </summary>
    public ChangeSceneDataStruct _changeSceneData = new ChangeSceneDataStruct();
    /// <summary>
    /// True from ChangeToScene until the next fade-out finishes. It decides whether OnSceneLoaded
    /// repositions and saves.
    /// </summary>
    private bool changingLevel;
    /// <summary>
    /// Caller's callback from ChangeToScene. It runs after the new scene is revealed, not when
    /// loading starts.
    /// </summary>
    private Action changeLevelDone;

    /// <summary>
    /// Invoke with zero delay puts SetPlayer off until a later update instead of running it inside
    /// Awake. Save therefore runs before the player has been placed. The 1.2 s wait before FadeIn
    /// happens on every scene load, level change or not.
    /// </summary>
    public void OnSceneLoaded()
    {
        Debug.Log("OnSceneChanged");
        if (changingLevel)
        {
            Invoke("SetPlayer", 0);

            parseManager.Save();
        }
        Invoke("FadeIn", 1.2f);
    }

    /// <summary>
    /// Default fade-out length. Once a fade-out finishes, nextFadeOutTime is reset to this value.
    /// For example, ChangeToScene with fadeOutTime 2 gives one 2 s reveal, and later reveals use
    /// FadingTime.
    /// </summary>
    public float FadingTime = 0.5f;
    private float nextFadeOutTime = 0.5f;
    /// <summary>
    /// Hides LihueiCanvas by setting its alpha to 0, then fades the black cover out after
    /// blackDelay seconds. All of the bookkeeping in the callback depends on OnLevelFadeOutDone not
    /// being null.
    /// </summary>
    public void FadeIn()
    {
        if (OnLevelStarted != null)
        {
            OnLevelStarted.Invoke();
        }


        LihueiCanvas.color = new Color(1, 1, 1, 0);
        blackCoverManager.FadeOutBlackCover(nextFadeOutTime, () =>
            {
                nextFadeOutTime = FadingTime;
                if (OnLevelFadeOutDone != null)
                {
                    // The level change ends here. The flag is cleared before the callback runs, so
                    // a ChangeToScene started from the callback sets it again.
                    if (changingLevel)
                    {
                        changingLevel = false;
                        if (changeLevelDone != null)
                        {
                            changeLevelDone.Invoke();
                        }
                    }
                    else
                    {

                    }

                    // Only LevelChanging is promoted, so a System state set by BackToTitle or
                    // ExitGame survives the fade.
                    if (GameStateManager.CurrentState == GameStateManager.GameState.LevelChanging)
                    {
                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;
                    }

                    if (OnLevelFadeOutDone != null)
                    {
                        // If a listener throws, the exception is logged and RemoveAllListeners is
                        // skipped, so those listeners stay attached for the next fade.
                        try
                        {
                            OnLevelFadeOutDone.Invoke();
                            OnLevelFadeOutDone.RemoveAllListeners();
                        }
                        catch (Exception e)
                        {
                            Debug.Log(e.StackTrace);
                        }
                    }

                    if (OnLevelStarted != null)
                    {
                        OnLevelStarted.RemoveAllListeners();
                    }
                }
            }, delay: blackDelay);
    }



    /// <summary>
    /// Set by ChangeToScene and never reset, so later fade-outs with no level change use the same
    /// delay.
    /// </summary>
    private float blackDelay = 0;
    /// <summary>
    /// Order matters here. The callback, data and fade-out time are stored before the fade starts,
    /// because FadeIn reads them after the new scene loads. cancelPlayerAnimate controls only the
    /// first cancel and idle; CancelMission is called again unconditionally further down.
    /// </summary>
    public void ChangeToScene(ChangeSceneDataStruct changeSceneData, Action callback = null, float fadeInTime = 0.5f, float fadeOutTime = 0.5f, float delayTime = 0, bool cancelPlayerAnimate = true)
    {
        blackDelay = delayTime;
        GameStateManager.CurrentState = GameStateManager.GameState.LevelChanging;
        if (mainCharacterController != null && cancelPlayerAnimate)
        {
            playerCommander.CancelMission();
            mainCharacterController.ForceIdle();
        }

        changeLevelDone = callback;

        _changeSceneData = changeSceneData;
        // Records the target level name through ParseManager's static data before loading.
        ParseManager.SetData("change level", _changeSceneData.levelName);

        changingLevel = true;
        nextFadeOutTime = fadeOutTime;
        if (OnLevelStartChange != null)
        {
            OnLevelStartChange.Invoke();
            OnLevelStartChange.RemoveAllListeners();
        }

        playerCommander.CancelMission();
        // Once the screen is black, monsters are reset and the commander is turned back on with
        // the player idle, then the level loads. The callback is not run here.
        instance.blackCoverManager.FadeInBlackCover(fadeInTime, () =>
            {
                monsterManager.ResetMonsterManager();
                if (mainCharacterController != null)
                {
                    playerCommander.enabled = true;
                    mainCharacterController.ForceIdle();
                }

                Application.LoadLevel(_changeSceneData.levelName);
            });

    }

    /// <summary>
    /// The first GameCore replaces its prefab reference with a child clone placed at local (0, 10,
    /// 0). It starts the black cover fully opaque so FadeIn can reveal the scene, and sizes each
    /// full-screen render texture to the screen. When save data exists, it restores the scene data,
    /// items and notebooks, then queues SetPlayer.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            GameCoreInstance =
                Instantiate(GameCoreInstance.gameObject).GetComponent<GameCoreInstance>();
            GameCoreInstance.transform.parent = transform;
            GameCoreInstance.transform.localPosition = new Vector3(0, 10, 0);

            blackCoverManager.BlackCover.color = new Color(0, 0, 0, 1);
            DontDestroyOnLoad(gameObject);
            if (fullScreenRenderTextures != null)
            {
                foreach (RenderTexture renderTexture in fullScreenRenderTextures)
                {
                    renderTexture.width = Screen.width;
                    renderTexture.height = Screen.height;
                }
            }
            if (SavableManager.SceneData != null)
            {
                _changeSceneData = SavableManager.SceneData;
                // This is the same object as _changeSceneData, not a copy.
                lastSavePoint = _changeSceneData;
                itemManager.LoadJSON(VariableManager.JsonRecord["gameStates"]["_items"]);
                noteBookManager.LoadJSON(VariableManager.JsonRecord["gameStates"]["_notebooks"]);
                Invoke("SetPlayer", 0);
            }

        }
        else
        {
            // Destroy takes effect at the end of the frame, so execution continues to the call
            // below.
            Destroy(gameObject);
        }

        // Runs for duplicates as well. This is how the surviving instance learns that a new scene
        // has loaded.
        instance.OnSceneLoaded();


    }

    /// <summary>
    /// Holds the same reference as _changeSceneData after a load or save, so later changes to that
    /// struct show through here until ChangeToScene replaces it.
    /// </summary>
    public ChangeSceneDataStruct lastSavePoint;

    [Inspector]
    public void SaveGame()
    {
        try
        {
            // The exact camera position is stored so that a reload does not recenter the camera.
            _changeSceneData.CustomizeCameraPos = true;
            _changeSceneData.CameraPos = mainCameraControl.transform.position;
            if (mainCharacterController.CurrentState == MainCharacterController.MoveState.FaceOut ||
                mainCharacterController.CurrentState == MainCharacterController.MoveState.FaceIn ||
                mainCharacterController.CurrentState == MainCharacterController.MoveState.FaceRight ||
                mainCharacterController.CurrentState == MainCharacterController.MoveState.FaceLeft)
                _changeSceneData.characterDirection = mainCharacterController.CurrentState;
            else if (mainCharacterController.transform.localScale.x < 0 ||
                     mainCharacterController.transform.localScale.z < 0)
                _changeSceneData.characterDirection = MainCharacterController.MoveState.FaceLeft;
            else
                _changeSceneData.characterDirection = MainCharacterController.MoveState.FaceRight;
            _changeSceneData.levelName = Application.loadedLevelName;
            _changeSceneData.positionType = TeleportScript.PositionType.PositionXY;
            _changeSceneData.playerPos = mainCharacterController.transform.position;
            // Without a ray, SetRayPos is false and the earlier ray fields stay untouched.
            _changeSceneData.SetRayPos = rayControl != null;
            if (rayControl != null)
            {
                _changeSceneData.rayPos = rayControl.transform.position;
                _changeSceneData.rayPositionType = TeleportScript.PositionType.PositionXY;
            }
            lastSavePoint = _changeSceneData;
            GameCoreInstance.savableConfig.SaveData(this);
        }
        catch (Exception e)
        {
            // On failure, any fields already written to _changeSceneData are kept, and nothing is
            // passed to savableConfig.
            Debug.LogError("Can not save game right now" + e.StackTrace);
        }

    }
}
