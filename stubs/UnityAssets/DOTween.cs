// Stand-in for the DOTween tweening package (namespace DG.Tweening): only the shortcut the scripts call,
// which gives the tween's end result at once.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static void DOColor(this Graphic target, Color endValue, float duration)
        {
            target.color = endValue;
        }
    }
}
