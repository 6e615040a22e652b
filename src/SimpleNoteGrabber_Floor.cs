/// <summary>
/// A SimpleNoteGrabber for a note on the floor, which other scripts ask whether it was taken.
/// </summary>
public class SimpleNoteGrabber_Floor : SimpleNoteGrabber
{
    public bool IsTaken()
    {
        return TakenBoolean.Value;
    }
}
