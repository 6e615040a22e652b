using UnityEngine;

/// <summary>
/// A note lying in the scene: clicking it adds its page to the notebook, and the taken flag keeps
/// it gone on later visits.
/// </summary>
public class SimpleNoteGrabber : MonoBehaviour
{
    public Interactable interactable;
    public NotePageInterface note;
    public SavableBoolean TakenBoolean;
    public GameObject NoteOb;

    void Start()
    {
        // Same name-based save key as PuzzleNoteGrabberScript when no id is set.
        if (TakenBoolean.id == string.Empty)
        {
            TakenBoolean.id = name + "_Taken";
            TakenBoolean.defaultValue = false;
        }

        if (interactable == null)
        {
            interactable = GetComponent<Interactable>();
        }

        if (NoteOb == null)
        {
            NoteOb = this.gameObject;
        }

        interactable.interaction += () =>
        {
            if (enabled && !TakenBoolean.Value)
            {
                // The flag is saved only once the notebook reports the page as added.
                GameCore.instance.noteBookManager.AddNoteBookPage(note, () =>
                {
                    TakenBoolean.Value = true;
                    NoteOb.SetActive(false);
                });
            }
        };
    }
}
