/*
 * Shows a splash screen, then loads the "Fly" scene once any required OBB data is present. Awake
 * caches the CanvasGroup before Start calls Open. Open starts the fade tweens, and when the child
 * fade-in ends it either loads at once or polls through CheckObbCB. Polling continues until
 * KPlatformNew.ObbExistCheck succeeds.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Weltavex
{
    public class SplashWidget : MonoBehaviour
    {
        // class variables //
        private CanvasGroup _cg;
        public float showDuration = 2f;
        public float fadeDuration = 1f;

        // insepctors //
        public ShaderVariantCollection shaderCollection;
        public CanvasGroup childCG;

        // class functions //
        public void Open()
        {
            _cg.alpha = 1f;
            // With the defaults, the child fades in over 0 to 1 s and out over 1 to 2 s, and the
            // whole splash fades out over 2 to 3 s.
            _cg.DOFade(0f, fadeDuration).SetDelay(showDuration);

            childCG.DOFade(1f, 1f).OnComplete(() => {
                if(!KPlatformNew.Obb_Download_FLag)
                {
                    KLog.Log("Load directly");
                    Load();
                }
                else
                {
                    WTimerManager.AddTimer(1f, CheckObbCB, this, true, 1, null, null);
                }
            });

            childCG.DOFade(0f, 1f).SetDelay(showDuration - 1f);
        }

        /// <summary>
        /// Reschedules itself each time the check fails, so loading waits as long as the OBB is
        /// missing.
        /// </summary>
        private void CheckObbCB(WSimpleBundle bundle)
        {
            if(KPlatformNew.ObbExistCheck())
            {
                Load();
            }
            else
            {
                WTimerManager.AddTimer(1f, CheckObbCB, this, true, 1, null, null);
            }
        }



        private void Load()
        {
            // Compiles the collected shader variants before the scene loads, which avoids stalls
            // the first time they are drawn.
            shaderCollection.WarmUp();
            SceneManager.LoadSceneAsync("Fly");
        }



        // inherited functions //
        private void Awake()
        {
            Application.targetFrameRate = 30;
            _cg = GetComponent<CanvasGroup>();
        }

        private void Start()
        {
            Open();
        }
    }
}
