using UnityEngine;

/// <summary>
/// The note is shown only after the bowl has been got and while it has not yet been taken; this is
/// checked once, on level start.
/// </summary>
public class A1_S12_note_logic : MonoBehaviour
{
    public GameObject noteOb;
    public SimpleNoteGrabber noteGrabber;
    public A1_S12_savable savable;
    // Start is called before the first frame update
    void Start()
    {
        GameCore.instance.OnLevelStarted.AddListener(delegate
        {
            if (savable.A1_S13_bowlGot.Value == true && noteGrabber.TakenBoolean.Value == false)
            {
                noteOb.SetActive(true);
            }
            else
            {
                noteOb.SetActive(false);
            }
        });
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
