// Stand-in for UnityEngine.UI.Text (the text it shows, nothing drawn); UnityEngine.Events is only named.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.Events
{
    // Present because src/ names the namespace; nothing in it is used.
    internal static class EventsNamespace { }
}
