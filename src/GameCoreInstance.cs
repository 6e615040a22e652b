/*
 * Holds inspector references to the core game modules plus the death-scene settings. On Start, an
 * instance that is not the one stored in GameCore.instance.GameCoreInstance destroys its whole
 * GameObject, so only the registered instance is kept.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameCoreInstance : MonoBehaviour {
    [EasyEditor.Inspector(group = "GameCoreModules")]
    public BlackCoverManager blackCoverManager;
    public TouchController touchController;
    public DialoguerManager dialogueManager;
    public PlayerCommander playerCommander;
    public ItemManager itemManager;
    public PuzzleManager puzzleManager;
    public CursorManager cursorManager;
    public RawImage LihueiCanvas;
    public BubbleOptionManager BubbleOptionManager;
    public GameAudio GameAudio;
    public SavableManager savableConfig;
    public List<RenderTexture> fullScreenRenderTextures;
    public RayItemInteractionManager rayItemInteractionManager;
    public HitNotification hitNotification;
    public MonsterManager monsterManager;
    public Camera UIcamera;
    public TutorialHintManager tutorialManager;

    public SavableBoolean EnterDeathWorld;
    public GameCore.ChangeSceneDataStruct DeathScene;

    public void Start()
    {
        if (GameCore.instance.GameCoreInstance != this)
        {
            Destroy(gameObject);
        }
    }
}
