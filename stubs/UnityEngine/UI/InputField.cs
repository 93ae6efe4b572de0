// Stand-in for UnityEngine.UI.InputField: the text typed into it (the player's `type` command
// sets it).
namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        string value = "";

        // null reads back as "".
        public string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }
    }
}
