using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// Base of a theme's backdrop. RenderManager.ChangeTheme shows the backdrop of the theme in use
    /// and hides the others. Only the children are shown or hidden; the object itself stays
    /// active so its handlers keep running.
    /// </summary>
    public class Background : MonoBehaviour
    {
        protected bool _activeFlag;

        public void SetBackgroundActive(bool active)
        {
            _activeFlag = active;
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(active);
            }
        }

        /// <summary>
        /// Hidden until a theme is applied: GameManager applies the remembered theme once the
        /// scene has started.
        /// </summary>
        public virtual void Start()
        {
            SetBackgroundActive(false);
        }
    }
}
