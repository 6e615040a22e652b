/*
 * Plays scripted dialogue scenes from a list of nodes, one node at a time. Each node types a line
 * for Ray, the player or a puzzle voice, fades a black cover, waits, or plays a sound. PlayList
 * saves the game state and calls StartLiHeui, whose canvas fade then calls NextNode. Each node's
 * completion callback advances nodeIndex and calls NextNode again; once the index passes the end,
 * CloseLiHeui fades out and runs the caller's done action. The typing methods share the text
 * controllers, the node list and nodeIndex, and read the current node to build a speaker prefix.
 * TranslationManager's layout picks between instant clears and animated fade-and-slide clears.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using TouchScript;
using UnityEngine.Events;

/// <summary>
/// StartLiHeui and CloseLiHeui must alternate: OnMission rejects a second start or a second close
/// with an error log and does nothing else.
/// </summary>
public class LiHeuiController : MonoBehaviour
{
    /// <summary>
    /// The values from SeriousFront onward count up from 0 (SmileFront = 5, Hurt = 14) and are sent
    /// to the Animator's "emotion" float as numbers. Last and NoLiHeui sit outside that range as
    /// special values.
    /// </summary>
    public enum RayEmotionEnum
    {
        /// <summary>
        /// Hides every sprite in LiHueiSpriteList; StartLiHeui, SetRayEmotion and RaySay all check
        /// for it.
        /// </summary>
        NoLiHeui=100,
        /// <summary>
        /// Means "keep the current emotion": SetRayEmotion returns at once for it, and it is the
        /// default emotion of RaySay.
        /// </summary>
        Last = 99,
        SeriousFront = 0,
        SeriousLeft,
        SeriousRight,
        SeeNothing,
        TiredFront,
        SmileFront,
        AngryFront,
        ShockFront,   //驚
        AwkwardFront, //不知所措
        NervousFront,
        Nervous2Front,
        QuestionFront,
        WorrySide,
        WorryFront,
        Hurt
    }
    /// <summary>
    /// Settings for a PlaySound node. Sound is the clip, Block makes the list wait until the clip
    /// has finished before advancing, and SoundVol is passed to playSFX as the volume.
    /// </summary>
    [System.Serializable]
    public class LiHeuiSoundOption
    {
        public AudioClip Sound;
        public bool Block = false;
        public float SoundVol = 1f;
    }
    /// <summary>
    /// For spoken nodes, OnStart fires after the line has finished typing, not when it begins. For
    /// fade, pause and sound nodes it fires right after the index advances. OnFinish fires once the
    /// node is done.
    /// </summary>
    [System.Serializable]
    public class LiHeuiSpecialEvent
    {
        public UnityEvent OnStart;
        public UnityEvent OnFinish;
    }
    /// <summary>
    /// NextNode reads Events and SoundsOption from this object without checking it, so every node
    /// is expected to carry it filled in.
    /// </summary>
    [System.Serializable]
    public class LiHeuAdvanced
    {
        /// <summary>
        /// Seconds passed to Invoke for a PauseTime node before NextNode runs.
        /// </summary>
        public float pauseTime; //暫停秒數
        public LiHeuiController.LiHeuiSoundOption SoundsOption;
        public LiHeuiController.LiHeuiSpecialEvent Events;
        /// <summary>
        /// When set, NextNode clears the player, puzzle and Ray text boxes before running the node,
        /// whatever its type.
        /// </summary>
        public bool ForceClear = false;
    }

    /// <summary>
    /// One step of a dialogue list. commandType selects the branch in NextNode, and the other
    /// fields are read only by the branches that need them.
    /// </summary>
    [System.Serializable]
    public class LiHeuiDialogueNode
    {
        /// <summary>
        /// In horizontal layout any tag except Default and None is translated through
        /// "#System_Tag_" plus the tag name and shown as a "Name:" line above the text.
        /// </summary>
        public enum LiHeuiTag
        {
            Default,
            None,
            Girl,
            Wei,
            Ray,
            Unknown,
            Phone
        }

        public enum LiHeuiType
        {
            RaySay,
            PlayerSay,
            BlackScreenFadeIn,
            BlackScreenFadeOut,
            PlaySound,
            PuzzleSay,
            PauseTime //暫停
        }

        /// <summary>
        /// Matches DefaultWordSpeed and makes new nodes wait for a tap, so a node built in code
        /// behaves like the field defaults.
        /// </summary>
        public LiHeuiDialogueNode()
        {
            wordSpeed = 10;
            WaitForInput = true;
        }

        public LiHeuiTag tag;
        public LiHeuiType commandType;
        /// <summary>
        /// Characters per second before TalkSpeed scaling; typing time is the text length divided
        /// by the scaled speed.
        /// </summary>
        public int wordSpeed;
        /// <summary>
        /// For RaySay it is passed on to RaySay. PlayerSay and PuzzleSay set it before typing. The
        /// first node's value also decides whether the sprites are shown when the scene opens.
        /// </summary>
        public RayEmotionEnum rayEmotion;
        /// <summary>
        /// When true, a spoken node waits for touchController input after typing; when false, the
        /// list moves on as soon as typing ends.
        /// </summary>
        public bool WaitForInput = true;
        [TextArea]
        public string content;
        public LiHeuiController.LiHeuAdvanced advanced;


    }

    /// <summary>
    /// Also the reference value that the Say methods compare with the scaled speed to decide
    /// whether to keep LiheuiTween.
    /// </summary>
    public const float DefaultWordSpeed = 10f;

    /// <summary>
    /// 是透過程式還是編輯器來呼叫
    /// </summary>
    public bool CallByCode = false;

    /// <summary>
    /// PlayList shows this object and PlayListForPuzzle shows backgroundPuzzle, each hiding the
    /// other. In horizontal layout with an EN group, Start replaces it with the EN group's
    /// background.
    /// </summary>
    [Header("Reference")]
    public GameObject background;
    public GameObject backgroundPuzzle;

    /// <summary>
    /// The list being played; the Say methods also read it to find the current node's tag.
    /// </summary>
    List<LiHeuiDialogueNode> currentNodes;
    /// <summary>
    /// Index of the node being shown. It advances only when a node completes, so during typing it
    /// still points at the node whose text is on screen.
    /// </summary>
    int nodeIndex = 0;
    /// <summary>
    /// Caller's completion action for the current list, cleared before it runs.
    /// </summary>
    System.Action _done;
    /// <summary>
    /// Only one saved state exists, so it belongs to the list started most recently.
    /// </summary>
    GameStateManager.GameState preState;
    /// <summary>
    /// Set by Pause. nextOnResume records that NextNode was called while paused, so Resume can
    /// replay that call once.
    /// </summary>
    bool isPaused = false;
    bool nextOnResume = false;

    /// <summary>
    /// Same as PlayList(LiHeuiDialogueList) but uses the PuzzleDialogue state and the puzzle
    /// background.
    /// </summary>
    public void PlayListForPuzzle(LiHeuiDialogueList list, System.Action done = null)
    {
        Debug.Log("Play List:" + list.name);
        // pause tasks
        preState = GameStateManager.CurrentState;
        // Switching state before the scene starts lets other systems see a dialogue is running;
        // the wrapped done restores the saved state before the caller's action.
        GameStateManager.CurrentState = GameStateManager.GameState.PuzzleDialogue;
        background.SetActive(false);
        backgroundPuzzle.SetActive(true);

        // Calls the node-list overload with a wrapper, so the saved state is restored before the
        // caller's done runs.
        PlayList(list.Dialogues,()=> {
            // resume tasks
            GameStateManager.CurrentState = preState;
            if (done != null)
            {
                done();
            }
        });

        // Runs right after the fade-in begins and before the first node plays, because NextNode
        // only runs once the fade completes.
        SetRayEmotion(list.StartEmotion);
    }

    /// <summary>
    /// Enters the Dialogue game state, shows the normal background, plays the list and restores the
    /// earlier state when it ends.
    /// </summary>
    public void PlayList(LiHeuiDialogueList list, System.Action done = null)
    {
        // pause tasks
        preState = GameStateManager.CurrentState;
        GameStateManager.CurrentState = GameStateManager.GameState.Dialogue;
        background.SetActive(true);
        backgroundPuzzle.SetActive(false);

        PlayList(list.Dialogues, () => {
            // resume tasks
            GameStateManager.CurrentState = preState;
            if (done != null)
            {
                done();
            }
        });

        SetRayEmotion(list.StartEmotion);
    }

    /// <summary>
    /// Starts the list at its first node; nodes must hold at least one entry because nodes[0] is
    /// read for the opening emotion. Calling it while a scene is open resets the list, but
    /// StartLiHeui logs an error and never calls NextNode.
    /// </summary>
    public void PlayList(List<LiHeuiDialogueNode> nodes, System.Action done = null)
    {
        currentNodes = nodes;
        nodeIndex = 0;
        _done = done;

        // NextNode runs only after the canvas fade-in completes, so the first line starts typing
        // on a fully visible view.
        StartLiHeui(() => {
            NextNode();
        }, nodes[0].rayEmotion);
    }

    /// <summary>
    /// Runs the node at nodeIndex, or closes the scene when the index has passed the end. Each
    /// branch arranges for NextNode to be called again, either from a typing, fade or sound
    /// callback, after input, after a delay, or directly.
    /// </summary>
    public void NextNode()
    {
        // While paused the call is only noted, not run. Resume then calls NextNode, so any
        // advance that arrives during a pause is carried out once on resume.
        if (isPaused) { nextOnResume = true; return; }
        // finish
        if (nodeIndex >= currentNodes.Count)
        {
            // The end of the list: all text is cleared and the canvas fades out before done runs.
            CloseLiHeui(() => {
                // _done is cleared before it is called, so a done action that starts a new list
                // keeps the new list's _done.
                var done = _done;
                _done = null;
                if (done != null)
                {
                    done();
                }
            });
            return;
        }

        // play sound or something
        var currentNode = currentNodes[nodeIndex];
        Debug.Log(currentNode.tag.ToString());
        // Runs before the branch-specific clears, so even a node type that does not clear text can
        // start on empty boxes.
        if (currentNode.advanced.ForceClear)
        {
            PlayerClear();
            PuzzleClear();
            RayClear();
        }

        // play text
        if (currentNode.commandType == LiHeuiDialogueNode.LiHeuiType.RaySay)
        {
            // Clears only the boxes that hold text. In the animated layout those clears fade out
            // while Ray's line starts.
            if (PlayerText.Text != string.Empty)
            {
                PlayerClear();
            }
            if (PuzzleText.Text != string.Empty)
            {
                PuzzleClear();
            }
            RaySay(currentNode.content, () => {
                // The index advances only after typing, because RaySay reads
                // currentNodes[nodeIndex] to build the speaker prefix. Moving it earlier would
                // show the next node's tag.
                nodeIndex++;
                if (currentNode.advanced.Events.OnStart != null)
                {
                    currentNode.advanced.Events.OnStart.Invoke();
                }

                if (currentNode.WaitForInput)
                {
                    // The lambda captures currentNode, so OnFinish still fires for this node after
                    // NextNode has moved on.
                    GameCore.instance.touchController.WaitForInput(() => {
                        // In this branch NextNode runs before OnFinish; in the PlayerSay and
                        // PuzzleSay branches OnFinish runs first.
                        NextNode();
                        if (currentNode.advanced.Events.OnFinish != null)
                        {
                            currentNode.advanced.Events.OnFinish.Invoke();
                        }
                    });
                }
                else
                {
                    NextNode();
                    if (currentNode.advanced.Events.OnFinish != null)
                    {
                        currentNode.advanced.Events.OnFinish.Invoke();
                    }
                }
            }, currentNode.rayEmotion, currentNode.wordSpeed);
        }
        else if (currentNode.commandType == LiHeuiDialogueNode.LiHeuiType.PlayerSay)
        {
            // RaySay sets the emotion itself, but player and puzzle lines set it here before
            // typing, so Ray's face can change while someone else speaks.
            SetRayEmotion(currentNode.rayEmotion);
            if (RayText.Text != string.Empty)
            {
                RayClear();
            }
            if (PuzzleText.Text != string.Empty)
            {
                PuzzleClear();
            }

            PlayerSay(currentNode.content, () => {
                nodeIndex++;
                if (currentNode.advanced.Events.OnStart != null)
                {
                    currentNode.advanced.Events.OnStart.Invoke();
                }

                if (currentNode.WaitForInput)
                {
                    // OnFinish runs before NextNode here, so the handler sees the scene before the
                    // next node starts.
                    GameCore.instance.touchController.WaitForInput(() => {
                        if (currentNode.advanced.Events.OnFinish != null)
                        {
                            currentNode.advanced.Events.OnFinish.Invoke();
                        }
                        NextNode();
                    });
                }
                else
                {
                    if (currentNode.advanced.Events.OnFinish != null)
                    {
                        currentNode.advanced.Events.OnFinish.Invoke();
                    }
                    NextNode();
                }

            }, currentNode.wordSpeed);
        }
        else if (currentNode.commandType == LiHeuiDialogueNode.LiHeuiType.PuzzleSay)
        {
            // Same flow as PlayerSay but in the puzzle text box; Ray and player text are cleared
            // first.
            SetRayEmotion(currentNode.rayEmotion);
            if (RayText.Text != string.Empty)
            {
                RayClear();
            }
            if (PlayerText.Text != string.Empty)
            {
                PlayerClear();
            }

            PuzzleSay(currentNode.content, () => {
                nodeIndex++;
                if (currentNode.advanced.Events.OnStart != null)
                {
                    currentNode.advanced.Events.OnStart.Invoke();
                }

                if (currentNode.WaitForInput)
                {
                    GameCore.instance.touchController.WaitForInput(() => {
                        if (currentNode.advanced.Events.OnFinish != null)
                        {
                            currentNode.advanced.Events.OnFinish.Invoke();
                        }
                        NextNode();
                    });
                }
                else
                {
                    if (currentNode.advanced.Events.OnFinish != null)
                    {
                        currentNode.advanced.Events.OnFinish.Invoke();
                    }
                    NextNode();
                }

            }, currentNode.wordSpeed);
        }
        else if (currentNode.commandType ==  LiHeuiController.LiHeuiDialogueNode.LiHeuiType.BlackScreenFadeIn)
        {
            // The index advances before the fade starts, so the NextNode in the fade callback runs
            // the following node.
            nodeIndex++;
            if (RayText.Text != string.Empty)
            {
                RayClear();
            }
            if (PlayerText.Text != string.Empty)
            {
                PlayerClear();
            }
            if (currentNode.advanced.Events.OnStart != null)
            {
                currentNode.advanced.Events.OnStart.Invoke();
            }

            // The cover fades in over a fixed 0.3 seconds. Only Ray and player text were cleared
            // above; puzzle text is left as it is.
            GameCore.instance.blackCoverManager.FadeInBlackCover(0.3f, ()=> {
                if (currentNode.advanced.Events.OnFinish != null)
                {
                    currentNode.advanced.Events.OnFinish.Invoke();
                }
                NextNode();
            });
        }
        else if (currentNode.commandType == LiHeuiController.LiHeuiDialogueNode.LiHeuiType.BlackScreenFadeOut)
        {
            // Unlike the fade-in, no text is cleared here.
            nodeIndex++;
            if (currentNode.advanced.Events.OnStart != null)
            {
                currentNode.advanced.Events.OnStart.Invoke();
            }

            GameCore.instance.blackCoverManager.FadeOutBlackCover(0.3f, ()=> {
                if (currentNode.advanced.Events.OnFinish != null)
                {
                    currentNode.advanced.Events.OnFinish.Invoke();
                }
                NextNode();

            });
        } else if (currentNode.commandType == LiHeuiController.LiHeuiDialogueNode.LiHeuiType.PauseTime)
        {
            // The index advances before the delay, so the delayed NextNode runs the following
            // node.
            nodeIndex++;
            if (currentNode.advanced.Events.OnStart != null)
            {
                currentNode.advanced.Events.OnStart.Invoke();
            }
            // Invoke uses the method name and the node's pauseTime in seconds. If Pause is active
            // when it fires, NextNode only records the request.
            Invoke("NextNode", currentNode.advanced.pauseTime);

        } else if (currentNode.commandType == LiHeuiController.LiHeuiDialogueNode.LiHeuiType.PlaySound)
        {
            // The index advances before the sound starts, so whichever path calls NextNode runs
            // the following node.
            nodeIndex++;

            if (currentNode.advanced.Events.OnStart != null)
            {
                currentNode.advanced.Events.OnStart.Invoke();
            }
            // A local copy is captured by the soundFinished handler, which may fire after NextNode
            // has moved on.
            var node = currentNode;
            // With no clip there is nothing to wait for, so even a blocking node moves on at once.
            if (node.advanced.SoundsOption.Sound == null)
            {
                Debug.Log("No AudioClip Attached!");
            }
            else
            {
                // OnFinish waits for soundFinished even when the node does not block, so it can
                // fire while later nodes are already playing.
                GameCore.instance.GameAudio.playSFX(node.advanced.SoundsOption.Sound, 0f, GameCore.instance.GameAudio.OneShotsGroup, transform, 0f, node.advanced.SoundsOption.SoundVol).soundFinished += () =>
                {
                    if (node.advanced.Events.OnFinish != null)
                    {
                        node.advanced.Events.OnFinish.Invoke();
                    }

                    // Only a blocking node advances from the sound callback; a non-blocking one
                    // has already advanced below.
                    if (node.advanced.SoundsOption.Block)
                    {
                        NextNode();
                    }
                };
            }
            // Runs at once when the node does not block or has no clip; a blocking node with a
            // clip advances only from soundFinished.
            if (!node.advanced.SoundsOption.Block || node.advanced.SoundsOption.Sound == null)
            {
                NextNode();
            }
        }
    }

    /// <summary>
    /// Stops NextNode from running until Resume; any typing, fade or sound already in progress
    /// continues.
    /// </summary>
    public void Pause()
    {
        isPaused = true;
    }

    /// <summary>
    /// Clears the flag before replaying the held advance, so that NextNode is not held again.
    /// </summary>
    public void Resume()
    {
        isPaused = false;
        if (nextOnResume)
        {
            nextOnResume = false;
            NextNode();
        }
    }

    
    /// <summary>
    /// Stores the flag and shows the matching sprite on the first entry of LiHueiSpriteList.
    /// GiveRayNecklace and RemoveRayNecklace change the sprite without touching this flag.
    /// </summary>
    public bool DoesFongHaveNecklace
    {
        get
        {
            return doesFongHaveNecklace;
        }
        set
        {
            doesFongHaveNecklace = value;
            if (value)
            {
                LiHueiSpriteList[0].sprite = haveNecklace;
            }
            else
            {
                LiHueiSpriteList[0].sprite = noNecklace;
            }
        }

    }
    /// <summary>
    /// Sets up layout and layers, registers the controller, and leaves the view hidden, transparent
    /// and empty so StartLiHeui's fade starts from nothing.
    /// </summary>
    private void Start()
    {
        gameObject.SetActive(false);
        // Vertical layout keeps the text controllers assigned in the inspector and shows the CH
        // group.
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.vertical)
        {
            if (EN_Group != null)
                EN_Group.gameObject.SetActive(false);
            if (CH_Group != null)
                CH_Group.gameObject.SetActive(true);
        }
        else
        {
            // Horizontal layout with an EN group swaps all three text controllers and the
            // background to that group. The rest of this class then works only with the EN
            // objects.
            if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal && EN_Group != null)
            {
                RayText = EN_Group.Ray;
                PlayerText = EN_Group.Player;
                PuzzleText = EN_Group.Puzzle;
                background = EN_Group.background.gameObject;
                CH_Group.gameObject.SetActive(false);
                EN_Group.gameObject.SetActive(true);
            }
        }
        // Moves the view to the UI camera position and puts the three text objects on the "UI"
        // layer.
        if (TextOnUILayer)
        {
            transform.position = GameCore.instance.UICamera.transform.position;
            int uiLayer = LayerMask.NameToLayer("UI");
            PlayerText.gameObject.layer = uiLayer;
            PuzzleText.gameObject.layer = uiLayer;
            RayText.gameObject.layer = uiLayer;
        }
        if (!CallByCode)
            GameCore.instance.LiHueiController = this;
        // The camera stays off until StartLiHeui enables it.
        LiHueiCamera = GetComponent<Camera>();
        LiHueiCamera.enabled = false;
        gameObject.SetActive(false);
        // Alpha 0 and empty text leave nothing visible before the first line; the Say methods set
        // Alpha back to 1.
        RayText.Alpha = PlayerText.Alpha = PuzzleText.Alpha = 0;
        RayText.Text = PlayerText.Text = PuzzleText.Text = string.Empty;
        // The shared canvas starts transparent, so StartLiHeui's fade to 1 is visible.
        GameCore.instance.LihueiCanvas.color = new Color(1f, 1f, 1f, 0);
    }

    private Camera LiHueiCamera;
    public Animator RayAnimator;

    public LiHeuiTextController RayText;
    public LiHeuiTextController PlayerText;
    public LiHeuiTextController PuzzleText;
    public LiheuiDialogueGroup CH_Group;
    public LiheuiDialogueGroup EN_Group;
    /// <summary>
    /// Text rest positions captured by StartLiHeui; the animated clears move text back here.
    /// </summary>
    public Vector3 RayTextInitPos, PlayerTextInitPos, PuzzleTextInitPos;
    [Header("Config")]
    private bool TextOnUILayer = true;
    /// <summary>
    /// Duration in seconds of the canvas fade in StartLiHeui and CloseLiHeui.
    /// </summary>
    public float FadeTime = 0.5f;
    public float TextFadeOutTime = 0.2f;
    /// <summary>
    /// Local x the text slides to while fading out: Ray text moves to +offset, player and puzzle
    /// text to -offset.
    /// </summary>
    public float TextFadeOffset = 0.01f;

    /// <summary>
    /// Every entry is shown or hidden together by emotion; entry 0 also carries the necklace
    /// sprite.
    /// </summary>
    public List<SpriteRenderer> LiHueiSpriteList = new List<SpriteRenderer>();

    bool doesFongHaveNecklace; //Fong是否有拿到 necklace
    public Sprite noNecklace;
    public Sprite haveNecklace;
    /// <summary>
    /// True between StartLiHeui and CloseLiHeui.
    /// </summary>
    bool OnMission = false;

    /// <summary>
    /// The text rest positions are captured when a scene opens, not on a rejected start, so a clear
    /// always returns text to where it was when the scene opened.
    /// </summary>
    public void StartLiHeui(System.Action OnFadeDone = null, RayEmotionEnum emotionRayStartLiHeui = RayEmotionEnum.SmileFront)
    {
        // A rejected start returns before the fade, so its OnFadeDone is never called.
        if (OnMission)
        {
            Debug.LogError("Start LiHeui Twice?");
            return;
        }
        RayTextInitPos = RayText.transform.position;
        PlayerTextInitPos = PlayerText.transform.position;
        PuzzleTextInitPos = PuzzleText.transform.position;
        OnMission = true;
        LiHueiCamera.enabled = true;
        gameObject.SetActive(true);
        // Sprites are hidden for the whole opening only when NoLiHeui is passed; any other value
        // shows them.
        for (int i = 0; i < LiHueiSpriteList.Count; i++)
        {
            LiHueiSpriteList[i].enabled = (emotionRayStartLiHeui != RayEmotionEnum.NoLiHeui);
        }
        GameCore.instance.LihueiCanvas.DOFade(1f, FadeTime).OnComplete(() =>
        {
            if (OnFadeDone != null)
            {
                OnFadeDone();
            }
        });
    }

    /// <summary>
    /// Clears all text, fades the canvas out, then turns off the camera and the object before
    /// calling OnFadeDone.
    /// </summary>
    public void CloseLiHeui(System.Action OnFadeDone = null)
    {
        // A rejected close never calls OnFadeDone, so any done action waiting on it does not run.
        if (!OnMission)
        {
            Debug.LogError("Close LiHeui Twice?");
            return;
        }
        OnMission = false;
        // In the animated layout these clears run alongside the canvas fade rather than before it.
        PlayerClear();
        RayClear();
        PuzzleClear();
        GameCore.instance.LihueiCanvas.DOFade(0f, FadeTime).OnComplete(() =>
        {
            LiHueiCamera.enabled = false;
            gameObject.SetActive(false);
            if (OnFadeDone != null)
            {
                OnFadeDone();
            }
        });
    }

    /// <summary>
    /// Last leaves everything unchanged. NoLiHeui hides the sprites, any other value shows them,
    /// and each value except Last is sent to the Animator as a float, e.g. SmileFront sends 5.
    /// </summary>
    public void SetRayEmotion(RayEmotionEnum emotion)
    {
        if (emotion == RayEmotionEnum.Last)
        {
            return;
        }
        for (int i = 0; i < LiHueiSpriteList.Count; i++)
        {
            LiHueiSpriteList[i].enabled = (emotion != RayEmotionEnum.NoLiHeui);
        }

        // NoLiHeui also reaches this line, so the Animator receives 100 for it.
        RayAnimator.SetFloat("emotion", (float)emotion);
    }

    /// <summary>
    /// Zero until RaySay first switches Ray's anchor to left in horizontal layout; after that it
    /// holds the centre position used to place each line.
    /// </summary>
    Vector3 initPos = Vector3.zero;//<-- auto break line
    public bool AutoBreakHorizontal = true;
    /// <summary>
    /// Line length passed to TranslationManager.AutoFormat when AutoBreakHorizontal is set in
    /// horizontal layout.
    /// </summary>
    public int EnglishLength = 38;//for calculate the sentence length

    /// <summary>
    /// Holds the typing tween of the line most recently started and is set to null when that tween
    /// completes.
    /// </summary>
    public Tween LiheuiTween;

    /// <summary>
    /// Types a line into Ray's text box. If the box already holds text, it is cleared first and
    /// typing starts in the clear's callback. AnimateDone runs when typing finishes.
    /// </summary>
    public void RaySay(string data, System.Action AnimateDone = null, RayEmotionEnum emotion = RayEmotionEnum.Last, float WordSpeed = DefaultWordSpeed)//<-- 句子媽
    {
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal && AutoBreakHorizontal)
            data = TranslationManager.AutoFormat(data, EnglishLength);
        // Scaling happens before the duration is computed, so a TalkSpeed of 2 halves the typing
        // time.
        WordSpeed *= TranslationManager.Instance.TalkSpeed;
        string prefix = string.Empty;
        RayText.Alpha = 1;
        // With Last, SetRayEmotion returns before its own loop, so this loop is what shows the
        // sprites for a line that keeps the current emotion.
        for (int i = 0; i < LiHueiSpriteList.Count; i++)
        {
            LiHueiSpriteList[i].enabled = (emotion != RayEmotionEnum.NoLiHeui);
        }
        SetRayEmotion(emotion);
        // The text controller reports when talking starts or stops, and the Animator's IsTalking
        // follows it.
        RayText.IsTalkCallback = (talk) =>
        {
            RayAnimator.SetBool("IsTalking", talk);
        };
        // Runs once: after the anchor becomes left, neither case matches again, so initPos keeps
        // the first centre position.
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
        {
            if (RayText.textMesh.anchor == TextAnchor.MiddleCenter)
            {
                initPos = RayText.transform.position;
                RayText.textMesh.anchor = TextAnchor.MiddleLeft;
            }
            else if (RayText.textMesh.anchor == TextAnchor.UpperCenter)
            {
                initPos = RayText.transform.position;
                RayText.textMesh.anchor = TextAnchor.UpperLeft;
            }
        }
        if (RayText.Text.Trim().Length == 0)
        {

            //<----auto break line
            if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal && initPos != Vector3.zero)
            {
                // Sets the full text on the mesh only to measure its width, then empties it. The
                // typing tween then grows text that is already placed correctly.
                RayText.textMesh.text = data;
                // Shifting left by half the rendered width makes left-anchored text sit centred on
                // initPos, e.g. a 4-unit-wide line starts 2 units left of centre.
                RayText.transform.position = initPos - new Vector3(RayText.textMesh.GetComponent<Renderer>().bounds.size.x / 2f, 0, 0);
                RayText.textMesh.text = string.Empty;
            }
            
            if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
            {
                // nodeIndex still points at the node being spoken here, because NextNode advances
                // it only after typing ends.
                if (currentNodes != null && nodeIndex < currentNodes.Count)
                {
                    var currentNode = currentNodes[nodeIndex];
                    if (currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.Default && currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.None)
                    {
                        prefix = TranslationManager.Instance.Translate("#System_Tag_" + currentNode.tag.ToString()) + ":\n";
                    }
                }
            }
            //----

            RayText.Text = prefix;
            // The string tween grows from the prefix to prefix plus data. Its duration counts only
            // data, e.g. 40 characters at speed 10 and TalkSpeed 1 take 4 seconds.
            LiheuiTween = DOTween.To(() => RayText.Text, x => RayText.Text = x, prefix + data, data.Length / WordSpeed).OnComplete(() =>
            {
                LiheuiTween = null;
                RayAnimator.SetBool("IsTalking", false);
                if (AnimateDone != null)
                {
                    AnimateDone();
                }
            });
        }
        else
        {
            // In horizontal layout RayClear runs this callback at once; otherwise it runs after
            // the fade-out, when position and alpha have been reset.
            RayClear(() =>
            {

                //<----auto break line
                if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal && initPos != Vector3.zero)
                {
                    RayText.textMesh.text = data;
                    RayText.transform.position = initPos - new Vector3(RayText.textMesh.GetComponent<Renderer>().bounds.size.x / 2f, 0, 0);
                    RayText.textMesh.text = string.Empty;
                }
                //----
                if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
                {
                    if (currentNodes != null && nodeIndex < currentNodes.Count)
                    {
                        var currentNode = currentNodes[nodeIndex];
                        if (currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.Default && currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.None)
                        {
                            prefix = TranslationManager.Instance.Translate("#System_Tag_" + currentNode.tag.ToString()) + ":\n";
                        }
                    }
                }

                RayText.Text = prefix;
                LiheuiTween = DOTween.To(() => RayText.Text, x => RayText.Text = x, prefix + data, data.Length / WordSpeed).OnComplete(() =>
                {
                    LiheuiTween = null; RayAnimator.SetBool("IsTalking", false);
                    if (AnimateDone != null)
                    {
                        AnimateDone();
                    }
                });
            });
        }
        // Only a line at the default scaled speed keeps its tween in LiheuiTween. If the tween is
        // created inside the clear callback after a fade, it is assigned after this check and is
        // kept.
        if (WordSpeed != (DefaultWordSpeed * TranslationManager.Instance.TalkSpeed)) //<-- auto break line and skip
        {
            LiheuiTween = null;
        }
    }
    public void GiveRayNecklace()
    {
        LiHueiSpriteList[0].sprite = haveNecklace;
    }
    public void RemoveRayNecklace()
    {
        LiHueiSpriteList[0].sprite = noNecklace;
    }

    /// <summary>
    /// In horizontal layout the text is emptied and AnimateDone runs at once. Otherwise the text
    /// fades and slides out, and afterwards it is emptied, moved back to RayTextInitPos and set to
    /// full alpha.
    /// </summary>
    public void RayClear(System.Action AnimateDone = null)
    {
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
        {
            RayText.Text = string.Empty;
            if (AnimateDone != null)
            {
                AnimateDone();
            }

            return;
        }
        DOTween.To(() => RayText.Alpha, x => RayText.Alpha = x, 0f, TextFadeOutTime);
        // SetRelative(false) makes TextFadeOffset an absolute local x, not a distance from the
        // current position.
        RayText.transform.DOLocalMoveX(TextFadeOffset, TextFadeOutTime).SetRelative(false).OnComplete(() =>
        {
            RayText.Text = string.Empty;
            // Alpha and position are restored after emptying, so the next line shows at full alpha
            // at the position captured when the scene opened.
            RayText.transform.position = RayTextInitPos;
            RayText.Alpha = 1;
            if (AnimateDone != null)
            {
                AnimateDone();
            }
        });
    }

    /// <summary>
    /// Types into the puzzle box like RaySay, without the emotion, sprite, Animator or centring
    /// steps.
    /// </summary>
    public void PuzzleSay(string data, System.Action AnimateDone = null, float WordSpeed = DefaultWordSpeed)
    {
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal && AutoBreakHorizontal)
            data = TranslationManager.AutoFormat(data, EnglishLength);
        string prefix = string.Empty;
        WordSpeed *= TranslationManager.Instance.TalkSpeed;
        PuzzleText.Alpha = 1;
        // An empty box starts typing now; a box with text is cleared first and typing starts in
        // the clear's callback.
        if (PuzzleText.Text.Trim().Length == 0)
        {

            if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
            {
                if (currentNodes != null && nodeIndex < currentNodes.Count)
                {
                    var currentNode = currentNodes[nodeIndex];
                    if (currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.Default && currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.None)
                    {
                        prefix = TranslationManager.Instance.Translate("#System_Tag_" + currentNode.tag.ToString()) + ":\n";
                    }
                }
            }
            PuzzleText.Text = prefix;
            LiheuiTween = DOTween.To(() => PuzzleText.Text, x => PuzzleText.Text = x, prefix + data, data.Length / WordSpeed).OnComplete(() =>
            {
                LiheuiTween = null;
                if (AnimateDone != null)
                {
                    AnimateDone();
                }
            });
        }
        else
        {
            PuzzleClear(() =>
            {
                if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
                {
                    if (currentNodes != null && nodeIndex < currentNodes.Count)
                    {
                        var currentNode = currentNodes[nodeIndex];
                        if (currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.Default && currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.None)
                        {
                            prefix = TranslationManager.Instance.Translate("#System_Tag_" + currentNode.tag.ToString()) + ":\n";
                        }
                    }
                }
                PuzzleText.Text = prefix;
                LiheuiTween = DOTween.To(() => PuzzleText.Text, x => PuzzleText.Text = x, prefix + data, data.Length / WordSpeed).OnComplete(() =>
                {
                    LiheuiTween = null;
                    if (AnimateDone != null)
                    {
                        AnimateDone();
                    }
                });
            });
        }
        // Same rule as in RaySay: only a default-speed line keeps its tween in LiheuiTween.
        if (WordSpeed != (DefaultWordSpeed * TranslationManager.Instance.TalkSpeed))
        {
            LiheuiTween = null;
        }
    }

    /// <summary>
    /// Types into the player box like PuzzleSay; Ray's emotion and sprites are left unchanged.
    /// </summary>
    public void PlayerSay(string data, System.Action AnimateDone = null, float WordSpeed = DefaultWordSpeed)//<-- user的對白
    {
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal && AutoBreakHorizontal)
            data = TranslationManager.AutoFormat(data, EnglishLength);
        WordSpeed *= TranslationManager.Instance.TalkSpeed;
        string prefix = string.Empty;
        PlayerText.Alpha = 1;
        if (PlayerText.Text.Trim().Length == 0)
        {
            if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
            {
                if (currentNodes != null && nodeIndex < currentNodes.Count)
                {
                    var currentNode = currentNodes[nodeIndex];
                    if (currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.Default && currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.None)
                    {
                        prefix = TranslationManager.Instance.Translate("#System_Tag_" + currentNode.tag.ToString()) + ":\n";
                    }
                }
            }
            PlayerText.Text = prefix;
            LiheuiTween = DOTween.To(() => PlayerText.Text, x => PlayerText.Text = x, prefix + data, data.Length / WordSpeed).OnComplete(() =>
            {
                LiheuiTween = null;
                if (AnimateDone != null)
                {
                    AnimateDone();
                }
            });
        }
        else
        {
            PlayerClear(() =>
            {
                if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
                {
                    if (currentNodes != null && nodeIndex < currentNodes.Count)
                    {
                        var currentNode = currentNodes[nodeIndex];
                        if (currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.Default && currentNode.tag != LiHeuiDialogueNode.LiHeuiTag.None)
                        {
                            prefix = TranslationManager.Instance.Translate("#System_Tag_" + currentNode.tag.ToString()) + ":\n";
                        }
                    }
                }
                PlayerText.Text = prefix;
                LiheuiTween = DOTween.To(() => PlayerText.Text, x => PlayerText.Text = x, prefix + data, data.Length / WordSpeed).OnComplete(() =>
                {
                    LiheuiTween = null;
                    if (AnimateDone != null)
                    {
                        AnimateDone();
                    }
                });
            });
        }
        // Same rule as in RaySay: only a default-speed line keeps its tween in LiheuiTween.
        if (WordSpeed != (DefaultWordSpeed * TranslationManager.Instance.TalkSpeed))
        {
            LiheuiTween = null;
        }
    }

    /// <summary>
    /// Types Ray's line, then waits for touch input before calling InputDone; a null InputDone is
    /// allowed.
    /// </summary>
    public void RaySayWithInputWait(string data, System.Action InputDone, RayEmotionEnum emotion = RayEmotionEnum.Last, float WordSpeed = DefaultWordSpeed)
    {
        RaySay(data, () =>
        {
            GameCore.instance.touchController.WaitForInput(() =>
            {
                if (InputDone != null)
                {
                    InputDone();
                }
            }
            );
        }, emotion, WordSpeed);
    }

    /// <summary>
    /// Player version of RaySayWithInputWait: typing ends, then input is awaited, then InputDone
    /// runs.
    /// </summary>
    public void PlayerSayWithInputWait(string data, System.Action InputDone = null, float WordSpeed = DefaultWordSpeed)
    {
        PlayerSay(data, () =>
        {
            GameCore.instance.touchController.WaitForInput(() =>
            {
                if (InputDone != null)
                {
                    InputDone();
                }
            }
            );
        }, WordSpeed);
    }

    /// <summary>
    /// Puzzle version of RaySayWithInputWait: typing ends, then input is awaited, then InputDone
    /// runs.
    /// </summary>
    public void PuzzleSayWithInputWait(string data, System.Action InputDone = null, float WordSpeed = DefaultWordSpeed)
    {
        PuzzleSay(data, () =>
        {
            GameCore.instance.touchController.WaitForInput(() =>
            {
                if (InputDone != null)
                {
                    InputDone();
                }
            }
            );
        }, WordSpeed);
    }

    /// <summary>
    /// Works like RayClear, but the puzzle text slides to -TextFadeOffset and returns to
    /// PuzzleTextInitPos.
    /// </summary>
    public void PuzzleClear(System.Action AnimateDone = null)
    {
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
        {
            PuzzleText.Text = string.Empty;
            if (AnimateDone != null)
            {
                AnimateDone();
            }
            return;
        }

        DOTween.To(() => PuzzleText.Alpha, x => PuzzleText.Alpha = x, 0f, TextFadeOutTime);
        // The alpha tween and the slide run together over TextFadeOutTime, and only the slide's
        // completion resets the box.
        PuzzleText.transform.DOLocalMoveX(-TextFadeOffset, TextFadeOutTime).SetRelative(false).OnComplete(() =>
        {
            PuzzleText.Text = string.Empty;
            PuzzleText.transform.position = PuzzleTextInitPos;
            PuzzleText.Alpha = 1;
            if (AnimateDone != null)
            {
                AnimateDone();
            }
        });
    }

    /// <summary>
    /// Works like PuzzleClear for the player box, returning it to PlayerTextInitPos.
    /// </summary>
    public void PlayerClear(System.Action AnimateDone = null)
    {
        if (TranslationManager.Instance.Layout == TranslationManager.LayoutType.horizontal)
        {
            PlayerText.Text = string.Empty;
            if (AnimateDone != null)
            {
                AnimateDone();
            }
            return;
        }

        DOTween.To(() => PlayerText.Alpha, x => PlayerText.Alpha = x, 0f, TextFadeOutTime);
        PlayerText.transform.DOLocalMoveX(-TextFadeOffset, TextFadeOutTime).SetRelative(false).OnComplete(() =>
        {
            PlayerText.Text = string.Empty;
            PlayerText.transform.position = PlayerTextInitPos;
            PlayerText.Alpha = 1;
            if (AnimateDone != null)
            {
                AnimateDone();
            }
        });
    }
}
