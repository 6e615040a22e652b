/*
 * Teleports the player, and optionally Ray, to another level when the attached Interactable fires.
 * MenuallyTeleport turns the inspector settings into a GameCore.ChangeSceneDataStruct and calls
 * ChangeToScene, using either custom or default 0.5 s fades. If beforeBubbleDialogue is set, Start
 * first switches the game state to Dialogue and plays the bubbles. It restores Playing before
 * teleporting and playing teleportAudio. With SayOnce, that dialogue plays only while a flag keyed
 * to this object is still true.
 */
using UnityEngine;
using DG.Tweening;
using EasyEditor;

[RequireComponent(typeof(Interactable))]
public class TeleportScript : MonoBehaviour {

    /// <summary>
    /// ProgressOnly shares the value of Percentage, so every Percentage branch also handles it.
    /// </summary>
    public enum PositionType { Percentage, PositionX, PositionXY, ProgressOnly = Percentage }

    private Interactable interactable;

    public PositionType type;

    public string levelName;

    /// <summary>
    /// The Visibility attributes show each position field in the inspector only for its matching
    /// type.
    /// </summary>
    [Visibility("type", PositionType.Percentage)]
    [Range(0, 100)]
    public float playerPos = 0;

    [Visibility("type", PositionType.PositionX)]
    public float positionX;

    [Visibility("type", PositionType.PositionXY)]
    public Vector2 positionXY = new Vector2();

    public MainCharacterController.MoveState faceState;


    /// <summary>
    /// When false, the Ray settings below are still copied into the scene data, with SetRayPos
    /// false.
    /// </summary>
    public bool setRayPos = false;
    public PositionType rayType;

    [Visibility("rayType", PositionType.Percentage)]
    [Range(0, 100)]
    public float rayPos = 0;

    [Visibility("rayType", PositionType.PositionX)]
    public float rayPositionX;

    [Visibility("rayType", PositionType.PositionXY)]
    public Vector2 rayPositionXY = new Vector2();

    public MainCharacterController.MoveState rayfaceState;


    public bool CustomizeCameraPos;
    /// <summary>
    /// Copied into the scene data in every case. CustomizeCameraPos tells the receiver whether to
    /// use it.
    /// </summary>
    [Visibility("CustomizeCameraPos", true)] public Vector3 CameraPos;

    public bool CustomizeFadeTime;
    [Visibility("CustomizeFadeTime", true)] public float FadeinTime = 0.5f;
    [Visibility("CustomizeFadeTime", true)] public float FadeoutTime = 0.5f;
    [Visibility("CustomizeFadeTime", true)] public float DelayTime = 0f;

    public InteractAudio teleportAudio;

    [Header("With Dialogue")]
    public bool SayOnce = true;
    public BubbleDialogueList beforeBubbleDialogue;


    /// <summary>
    /// Can also be called directly from other code. It does nothing while the component is
    /// disabled.
    /// </summary>
    public void MenuallyTeleport()
    {
        if(enabled)
        {
            // For Percentage or ProgressOnly, only x carries the value, in the range 0–100. The y
            // component stays 0 unless PositionXY is chosen.
            Vector2 playerTarget = Vector2.zero;
            if (type == PositionType.Percentage)
                playerTarget.x = playerPos;
            else if (type == PositionType.PositionX)
                playerTarget.x = positionX;
            else if (type == PositionType.PositionXY)
            {
                playerTarget.x = positionXY.x;
                playerTarget.y = positionXY.y;
            }


            // Ray's target is resolved the same way, but from rayType and the ray fields.
            Vector2 rayTarget = Vector2.zero;
            if (rayType == PositionType.Percentage)
                rayTarget.x = rayPos;
            else if (rayType == PositionType.PositionX)
                rayTarget.x = rayPositionX;
            else if (rayType == PositionType.PositionXY)
            {
                rayTarget.x = rayPositionXY.x;
                rayTarget.y = rayPositionXY.y;
            }

            GameCore.ChangeSceneDataStruct cData = new GameCore.ChangeSceneDataStruct();

            cData.levelName = levelName;
            cData.playerPos = playerTarget;
            cData.positionType = type;
            cData.characterDirection = faceState;

            cData.SetRayPos = setRayPos;
            cData.rayPos = rayTarget;
            cData.rayPositionType = rayType;
            cData.rayDirection = rayfaceState;

            cData.CustomizeCameraPos = CustomizeCameraPos;
            cData.CameraPos = CameraPos;

            if(CustomizeFadeTime)
            {
                // With CustomizeFadeTime off, the three inspector timings are ignored, and the
                // call below uses 0.5 s in, 0.5 s out and no delay.
                GameCore.instance.ChangeToScene(cData,null, FadeinTime, FadeoutTime, DelayTime,true);
            }
            else
            {
                GameCore.instance.ChangeToScene(cData, null, 0.5f, 0.5f, 0f, true);
            }
        }

    }


    void Start()
    {
        interactable = GetComponent<Interactable>();

        interactable.interaction += () =>
        {
            if (beforeBubbleDialogue != null)
            {

                // The flag's id joins the object name and its x position, so an object named
                // "Door" at x 3.5 gets "Door3.5". Same-named teleporters at different x positions
                // keep separate flags.
                var canSay = new SavableBoolean();
                canSay.id = gameObject.name + transform.position.x;
                canSay.defaultValue = true;
                if (SayOnce)
                {
                    if(canSay.Value)
                    {
                        // The flag is cleared before the dialogue starts, so a second interaction
                        // during the dialogue takes the direct-teleport branch.
                        canSay.Value = false;

                        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

                        // The game state goes back to Playing in the completion callback, before
                        // the teleport begins.
                        GameCore.instance.dialogueManager.StartBubbleDialogue(beforeBubbleDialogue, () => {

                            GameStateManager.CurrentState = GameStateManager.GameState.Playing;

                            MenuallyTeleport();
                            if (teleportAudio != null)
                                teleportAudio.triggerInteractAudio();
                        }, null, true, 1f);
                    }
                    else
                    {
                        MenuallyTeleport();
                        if (teleportAudio != null)
                            teleportAudio.triggerInteractAudio();
                    }
                }
                else
                {
                    GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;

                    GameCore.instance.dialogueManager.StartBubbleDialogue(beforeBubbleDialogue, () => {

                        GameStateManager.CurrentState = GameStateManager.GameState.Playing;

                        MenuallyTeleport();
                        if (teleportAudio != null)
                            teleportAudio.triggerInteractAudio();
                    }, null, true, 1f);
                }

            }
            else
            {
                MenuallyTeleport();
                if (teleportAudio != null)
                    teleportAudio.triggerInteractAudio();
            }
        };
    }
}
