using UnityEngine.UI;

namespace UI.UGUI
{
    /// <summary>
    /// Content size fitter kept on long lists such as the chat, which sizes its rect to its
    /// content.
    /// </summary>
    public class OptimizeContentSizeFitter : ContentSizeFitter
    {
    }
}
