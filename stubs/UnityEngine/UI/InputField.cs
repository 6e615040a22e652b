// Stand-in for UnityEngine.UI.InputField: the typed text, shown in its text component.
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public Text textComponent;
        string _text = "";

        public string text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                if (textComponent != null) textComponent.text = _text;
            }
        }
    }
}
