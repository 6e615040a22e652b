/*
 * Shows a personalised newspaper in the demo scene and lets the player open and close it by
 * clicking. Start decides once whether a newspaper exists. If so, it picks an entry seeded by the
 * saved name and habit texts, fills in the placeholders and passes the text to liheuiText. Update
 * calls CheckMouseCollision every frame, which moves the static demoState from Normal through
 * Transition to NEWS and back, using timed Invoke calls. While demoState is Transition neither
 * branch reacts, so clicks during those delays are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using EasyEditor;

public class DemoNEWSManager : MonoBehaviour
{
    public MeshRenderer quad;

    public GameObject newsPaper;

    public GameObject newPaperUI;

    public NotePageInterface notePage;

    public SavableBoolean DemoDone;

    public SavableBoolean GetStudentID;

    public enum DemoState
    {
        Normal,
        Transition,
        NEWS
    }

    /// <summary>
    /// Static, so every instance and any other script read and write the same state.
    /// </summary>
    public static DemoState demoState;

    public const DemoState demoInPlaying = DemoState.Normal;

    public NEWSHint hint;

    public SavableString NameText;

    public SavableString HabbitText;

    [System.Serializable]
    public class NEWSEntry
    {
        public Sprite title;

        [TextArea]
        public string Data;
    }

    public List<NEWSEntry> NEWSEntries;

    public LiHeuiTextController liheuiText;

    public SpriteRenderer sr;

    public AudioSource pageSound;

    // Start is called before the first frame update
    bool HasNEWS = false;
    /// <summary>
    /// HasNEWS stays false unless all four conditions hold, and that keeps the Normal branch of
    /// CheckMouseCollision from reacting.
    /// </summary>
    void Start()
    {
        if (SignCardManager.thePictureTexture2D != null && DemoDone.Value && TranslationManager.Instance.GetLanguage() == "ch" && GetStudentID.Value)
        {
            quad.material.mainTexture = SignCardManager.thePictureTexture2D;

            // The seed is the hash of name plus habit text, so equal hash values always give the
            // same entry.
            System.Random rand = new System.Random((NameText.Value + HabbitText.Value).GetHashCode());
            // The upper bound of Next is exclusive, so the random pick never lands on the last
            // entry. With three entries it returns 0 or 1, and entry 2 is chosen only by the habit
            // check below.
            int index = rand.Next(0, NEWSEntries.Count - 1);
            if (HabbitText.Value.Contains("遊戲"))
            {
                index = NEWSEntries.Count - 1;
            }

            liheuiText.inputString = NEWSEntries[index].Data;
            // The name token is replaced first, then the habit token, and only after both is KeyIn
            // called.
            liheuiText.inputString = liheuiText.inputString.Replace("ＸＸＸ", NameText.Value);
            liheuiText.inputString = liheuiText.inputString.Replace("＊＊＊＊", HabbitText.Value);
            liheuiText.KeyIn();

            sr.sprite = NEWSEntries[index].title;

            HasNEWS = true;
        }
        else
        {
            // The newspaper is hidden and HasNEWS keeps its false value.
            newsPaper.gameObject.SetActive(false);
            Debug.Log("Texture2D Not Get");
        }
    }


    public int TextIndex;

    [Inspector]
    public void TestNEWS()
    {
        // Same fill-in as Start, but for the entry at TextIndex, with no range check and no change
        // to HasNEWS.
        liheuiText.inputString = NEWSEntries[TextIndex].Data;
        liheuiText.inputString = liheuiText.inputString.Replace("ＸＸＸ", NameText.Value);
        liheuiText.inputString = liheuiText.inputString.Replace("＊＊＊＊", HabbitText.Value);
        liheuiText.KeyIn();

        sr.sprite = NEWSEntries[TextIndex].title;
    }

    public Camera myCamera;

    public Camera uiCamera;

    public LayerMask mask;

    public LayerMask uiMask;

    public CursorManager cursorManager;

    public bool hitInteract;

    /// <summary>
    /// The NEWS branch does not check HasNEWS; it is reached once a click in the Normal branch has
    /// moved demoState on.
    /// </summary>
    public void CheckMouseCollision()
    {
        if (HasNEWS && demoState == DemoState.Normal)
        {
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = 0;

            Ray ray = myCamera.ScreenPointToRay(mousePosition);
            RaycastHit hit = new RaycastHit();
            // The ray goes from myCamera for up to 100 units against mask; when nothing is struck,
            // hit keeps its default null collider.
            Physics.Raycast(ray, out hit, 100.0F, mask);

            if (hit.collider != null)
            {
                hitInteract = true;
            }
            else
            {
                hitInteract = false;
            }

            if (hitInteract == true)
            {
                cursorManager.SetCursor(CursorManager.CursorType.Grab);
            }
            else
            {
                cursorManager.SetCursor(CursorManager.CursorType.Normal);
            }

            // notePage is activated at alpha 0 with Showed set, and demoState stays Transition for
            // 0.5 seconds until ChangeToNews runs.
            if (hitInteract == true && Input.GetMouseButtonDown(0))
            {
                cursorManager.SetCursor(CursorManager.CursorType.Normal);
                demoState = DemoState.Transition;
                pageSound.Play();
                notePage.SetAlpha(0f);
                notePage.gameObject.SetActive(true);
                notePage.Showed = true;
                hitInteract = false;
                hint.ClickNEWS.Value = true;
                Invoke("ChangeToNews", 0.5f);
            }
        
        }
        else if (demoState == DemoState.NEWS)
        {
            Vector3 mousePosition = Input.mousePosition;
            mousePosition.z = 0;

            // In the open state the ray uses uiCamera and uiMask instead, so a hit means the
            // pointer is over something on uiMask.
            Ray ray = uiCamera.ScreenPointToRay(mousePosition);
            RaycastHit hit = new RaycastHit();
            Physics.Raycast(ray, out hit, 100.0F, uiMask);

            if (hit.collider != null)
            {
                hitInteract = true;
            }
            else
            {
                hitInteract = false;
            }

            if (hitInteract == true)
            {
                cursorManager.SetCursor(CursorManager.CursorType.Normal);
            }
            else
            {
                cursorManager.SetCursor(CursorManager.CursorType.Leave);
            }

            // A click that hits nothing on uiMask closes the page, but the note page is
            // deactivated only when ChangeToNormal runs 0.6 seconds later.
            if (hitInteract == false && Input.GetMouseButtonDown(0))
            {
                cursorManager.SetCursor(CursorManager.CursorType.Normal);
                demoState = DemoState.Transition;
                notePage.Showed = false;
                hitInteract = false;
                Invoke("ChangeToNormal", 0.6f);
            }
        }
    }

    void ChangeToNews()
    {
        demoState = DemoState.NEWS;
    }

    /// <summary>
    /// demoState returns to Normal, so the next frame's check can open the newspaper again.
    /// </summary>
    void ChangeToNormal()
    {
        demoState = DemoState.Normal;
        notePage.gameObject.SetActive(false);
    }


    // Update is called once per frame
    void Update()
    {
        CheckMouseCollision();
    }
}
