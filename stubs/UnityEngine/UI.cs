// Stand-in for UnityEngine.UI (not Unity's UI): the text, bar and input field values only,
// nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }

    public class Image : Component
    {
        public float fillAmount = 1;
    }

    public class InputField : Component
    {
        public Text textComponent;
        string value;

        // What is typed shows in the text component.
        public string text
        {
            get => value;
            set
            {
                this.value = value;
                if (textComponent) textComponent.text = value;
            }
        }
    }
}
