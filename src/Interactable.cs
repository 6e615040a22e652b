using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Collider2D))]
public class Interactable : MonoBehaviour
{
    public enum InteractType
    {
        ToMousePosition,
        ClickAndInteract,
        ToObjectPosition,
        ChaseObjectRange,
        ToPosition = ToMousePosition
    }

    public enum HintType
    {
        ColorChange,
        TextLabel,
        Outline = ColorChange,
    }

    public const float HintFadeTime = 0.5f;
    

    public InteractType interactType = InteractType.ToMousePosition;

    public MainCharacterController.MoveState facing = MainCharacterController.MoveState.NoControl;
    public CursorManager.CursorType cursorType = CursorManager.CursorType.Check;

    [EasyEditor.Visibility("interactType", InteractType.ChaseObjectRange)]
    public float DistanceRange;

    /// <summary>
    /// The registration of what to do when interacted.
    /// This method must be assigned.
    /// </summary>
    public System.Action interaction;

    /// <summary>
    /// When a ItemInterface is dragged to this object, if the object is based on
    /// this interactable interface.
    /// This method can be assigned.
    /// </summary>
    public System.Action<ItemInterface> onItemInteraction;

    /// <summary>
    /// The text of the interaction hint
    /// </summary>
    [HideInInspector]
    public string InteractionText = "互動";

    /// <summary>
    /// The text offset the object itself, 
    /// meaning the text will show at = object position + TextOffset
    /// the this doesn't use with InteractType = ToMousePosition.
    /// </summary>
    [HideInInspector]
    public Vector3 TextOffset;

	/// <summary>
	/// Can this object interactable?
	/// </summary>
	public bool interactable = true;

    public HintType hintType = HintType.ColorChange;

    [EasyEditor.Visibility("hintType", HintType.ColorChange)]
    public SpriteRenderer targetRenederer;
    [EasyEditor.Visibility("hintType", HintType.ColorChange)]
    public Color originColor = new Color(200f/255f, 200f / 255f, 200f / 255f, 1);

    [EasyEditor.Visibility("hintType", HintType.ColorChange)]
    public Color hoverColor = new Color(255f /255f, 255f / 255f, 255f / 255f, 1f);

    [EasyEditor.Visibility("hintType", HintType.ColorChange)]
    public System.Collections.Generic.List<SpriteRenderer> multiTargetRender = new System.Collections.Generic.List<SpriteRenderer>();

    public MeshRenderer targetMesh;

    /// <summary>
    /// The puzzle that checks drag-to-scene items dropped while this object is hovered.
    /// </summary>
    public PuzzleInterface puzzle;

    private GameStateManager.GameState lastState;

    /// <summary>
    /// Paints every hint target with the resting color so the first hover change starts from a
    /// known color.
    /// </summary>
    public void Start()
	{
        if (hintType == HintType.ColorChange)
        {
            if (targetRenederer == null)
            {
                // With no renderer assigned, falls back to one on this object; if there is none,
                // only the multi-target list is recolored.
                targetRenederer = this.GetComponent<SpriteRenderer>();
            }

            if (targetRenederer != null)
            {
                targetRenederer.color = originColor;
            }

            for (int i = 0; i < multiTargetRender.Count; i++)
            {
                multiTargetRender[i].color = originColor;
            }
        }
	}

    /// <summary>
    /// Hover hint: the hint targets fade to hoverColor, and back to originColor on UnHinted.
    /// </summary>
    public void Hinted()
    {
        FadeHintTargets(hoverColor);
    }

    public void UnHinted()
    {
        FadeHintTargets(originColor);
    }

    void FadeHintTargets(Color color)
    {
        if (targetRenederer != null)
        {
            targetRenederer.DOColor(color, HintFadeTime);
        }

        for (int i = 0; i < multiTargetRender.Count; i++)
        {
            multiTargetRender[i].DOColor(color, HintFadeTime);
        }
    }


    /// <summary>
    /// Restores the state saved by Interact before running the callback, so the callback can set
    /// its own state and keep it.
    /// </summary>
    void InteractDelayed()
    {
        GameStateManager.CurrentState = lastState;
        if (interaction != null)
        {
            interaction();
        }
    }

    /// <summary>
    /// Moving interaction types first turn the main character to face, then wait 0.1 seconds before
    /// acting; ClickAndInteract acts at once.
    /// </summary>
    public void Interact()
    {
        if (interactType != InteractType.ClickAndInteract)
        {
            GameCore.instance.mainCharacterController.ForceAnimationState(facing);
        }


        lastState = GameStateManager.CurrentState;
        // The System state holds during the short delay, so other input is ignored until
        // InteractDelayed restores the previous state.
        GameStateManager.CurrentState = GameStateManager.GameState.System;
        if (interactType != InteractType.ClickAndInteract)
        { 
            Invoke("InteractDelayed", 0.1f);
        }
        else
        {
            InteractDelayed();
        }
    }
}
