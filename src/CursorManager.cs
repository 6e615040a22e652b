/*
 * Draws a sprite cursor that follows the mouse through uiCamera and animates it with per-type
 * frame lists. Start hides the system cursor and indexes cursorStates by type into datas.
 * SetCursor switches the state and restarts its animation. Update chooses between the system
 * cursor and the sprite from the game state, places the sprite at the mouse plus a hotspot offset,
 * and advances frames every changeTime seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
/// <summary>
/// cursor change
/// </summary>
public class CursorManager : MonoBehaviour
{
    public enum HintState
    {
        Normal,             // 正常
        NotInteractable,    // 点击不可交互
        OnInteractable      // 同可交互物体重叠
    }
    public SpriteRenderer cursorSprite;
    public Camera uiCamera;
    public bool HideCursor = false;

    private HintState _hintstate = HintState.Normal;

    Dictionary<CursorType, CursorState> datas = new Dictionary<CursorType, CursorState>();

    public Color NormalColor = Color.white;
    public Color HintedColor = Color.white;
    public Color DisableColor = Color.gray;

    public CursorState currentState;
    public List<CursorState> cursorStates;
    public int index = 0;
    public float counter = 0;
    Vector2 offset = new Vector2(21, 21);
    public HintState CurrentHintState {
        get {
            return _hintstate;
        }
        set {
            _hintstate = value;
        }
    }


    public enum CursorType
    {
        Normal,
        Check,
        Door,
        Interact,
        Leave,
        Talk,
        StairRightUp,
        StairRightDown,
        StairLeftUp,
        StairLeftDown,
        InArrow,
        OutArrow,
        Grab,
        RightWalk,
        LeftWalk,
        Lamp,
        Default = Normal
    }
    [Serializable]
    public class CursorState
    {
        public Vector2 hotSpot;
        public CursorType type;
        public List<Sprite> textures;
        public float changeTime = 1.0f;
    }
    void Start()
    {
        // Fix cursor when in Unity Editor
        Cursor.lockState = CursorLockMode.Confined;
        Cursor.visible = false;
        foreach (var c in cursorStates)
        {
            // Dictionary.Add throws on a repeated key, so each CursorType may appear only once in
            // cursorStates; SetCursor throws for a type with no entry.
            datas.Add(c.type, c);
        }
        
    }

    public void SetCursor(CursorType type)
    {
        // every scene will call this to fix cursor at right points 
        // and will start from the begining
        if (type != currentState.type)
        {
            // Only a change of type resets counter and index, so repeated calls with the same type
            // leave the animation running.
            currentState = datas[type];
            counter = 0f;
            index = 0;
            cursorSprite.sprite = currentState.textures[index];
        }
    }
    // Update is called once per frame
    void Update()
    {
        counter += Time.deltaTime;
        if (GameStateManager.CurrentState == GameStateManager.GameState.SignCard
            || GameStateManager.CurrentState == GameStateManager.GameState.DialogueError)
        {
            // 签名或者提示语句?
            cursorSprite.enabled = false;
            Cursor.visible = true;
            // The system cursor shows the current frame's texture, using the fixed offset (21, 21)
            // as its hotspot rather than currentState.hotSpot.
            Cursor.SetCursor(cursorSprite.sprite.texture, offset, CursorMode.ForceSoftware);
        }
        else if (GameStateManager.CurrentState == GameStateManager.GameState.FileSelect)
        {
            cursorSprite.enabled = false;
            Cursor.visible = true;
            // A null texture restores the default system cursor.
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);

         }
        else
        {
            cursorSprite.enabled = true;
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Confined;
        }
        Vector3 position = Input.mousePosition;
        var finalPosition = uiCamera.ScreenToWorldPoint(position);
        finalPosition.z = 0.5f;
        // hotSpot is divided by 100 and y is negated, then scaled by the sprite's x scale; e.g.
        // hotSpot (20, 10) at scale 2 shifts the sprite by (0.4, -0.2).
        var hotSpotOffset = (Vector3)(currentState.hotSpot/ 100f);
        hotSpotOffset.y = -hotSpotOffset.y;
        finalPosition += hotSpotOffset * cursorSprite.transform.localScale.x; 
        cursorSprite.transform.position = finalPosition;

        // At most one frame advances per Update, and the modulo wraps the index; with 3 textures
        // it runs 0, 1, 2, 0.
        if (counter > currentState.changeTime)
        {
            counter = 0;
            index++;
            index = index % currentState.textures.Count;
            cursorSprite.sprite = currentState.textures[index];
        }
    }
}
