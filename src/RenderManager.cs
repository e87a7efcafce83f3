/*
 * Drives the scene's colour, fog, particle systems and theme backdrops in response to game status,
 * music, quality and theme events. Awake stores the single Instance, loads the colour mask, theme
 * and HSV bounds from PlayerPrefs, and subscribes to GameManager, KQuality and AudioManager
 * events; Start then blacks out the fog and hides every particle system. A new colour comes from
 * the enabled ColorDefine entries, is randomised in HSV, and is applied to fog, camera background,
 * bloom tint and particle start colour, either at once or as a tween. A theme change selects the
 * matching RenderCFG, flashes to black, tweens to a new colour, and switches particles and
 * backdrops. The static setters and ChangeTheme reach the scene through Instance, so they need
 * Awake to have run.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using VacuumShaders.CurvedWorld;

namespace Weltavex
{
    public class RenderManager : MonoBehaviour
    {
        /// <summary>
        /// Same numbers as the fallbacks Awake passes to PlayerPrefs for the four HSV bounds.
        /// </summary>
        public const float Saturation_High = 0.7f;
        public const float Saturation_Low = 0.2f;
        public const float Value_High = 0.9f;
        public const float Value_Low = 0.7f;

        /// <summary>
        /// Holds the colorType values of the enabled ColorDefine entries and is rebuilt by
        /// RefreshColorEnable. GetNewColor uses these values directly as colorDefineArr indices, so
        /// each entry must sit at the index of its colorType.
        /// </summary>
        public static List<int> CurrColorArr { get; private set; }

        /// <summary>
        /// A bit mask in which bit i enables colorDefineArr[i]; for example, 5 (binary 101) enables
        /// entries 0 and 2. The setter only acts on a real change, rebuilding the enabled list and
        /// saving the mask.
        /// </summary>
        public static int ColorEnable
        {
            get { return _ColorEnable; }
            set
            {
                if (value != _ColorEnable)
                {
                    _ColorEnable = value;
                    Instance.RefreshColorEnable();
                    PlayerPrefs.SetInt("ColorEnable", _ColorEnable);
                }
            }
        }

        /// <summary>
        /// Changing a bound affects only colours picked afterwards, through GetColorBySeed, and
        /// leaves the current colour as it is. The value is mirrored into the inspector field and
        /// saved.
        /// </summary>
        public static float SaturationHigh
        {
            get { return _SaturationHigh; }
            set
            {
                if (value != _SaturationHigh)
                {
                    _SaturationHigh = value;
                    Instance.saturationHighForWatch = value;
                    PlayerPrefs.SetFloat("SaturationHigh", _SaturationHigh);
                }
            }
        }

        public static float SaturationLow
        {
            get { return _SaturationLow; }
            set
            {
                if (value != _SaturationLow)
                {
                    _SaturationLow = value;
                    Instance.saturationLowForWatch = value;
                    PlayerPrefs.SetFloat("SaturationLow", _SaturationLow);
                }
            }
        }

        /// <summary>
        /// Read-only from outside; it changes only through ChangeTheme, and the initial value is
        /// loaded in Awake.
        /// </summary>
        public static GameManager.ThemeEnum CurrTheme { get { return _CurrTheme; } }

        public static float ValueHigh
        {
            get { return _ValueHigh; }
            set
            {
                if (value != _ValueHigh)
                {
                    _ValueHigh = value;
                    Instance.ValueHighForWatch = value;
                    PlayerPrefs.SetFloat("ValueHigh", _ValueHigh);
                }
            }
        }

        public static float ValueLow
        {
            get { return _ValueLow; }
            set
            {
                if (value != _ValueLow)
                {
                    _ValueLow = value;
                    Instance.ValueLowForWatch = value;
                    PlayerPrefs.SetFloat("ValueLow", _ValueLow);
                }
            }
        }

        /// <summary>
        /// Upper bound of the HSV value that ImmersionColorCheck draws for its grey.
        /// </summary>
        public float immersionValueH = 0.7f;

        /// <summary>
        /// Lower bound of that same grey value range.
        /// </summary>
        public float immersionValueL = 0.5f;

        /// <summary>
        /// Raised by ChangeColor with the unscaled colour and the duration, which is 0 for an
        /// instant change.
        /// </summary>
        public static Action<Color, float> ColorChange;

        /// <summary>
        /// Raised on every ChangeTheme call that passes the Null/EX check, even when the theme did
        /// not change.
        /// </summary>
        public static Action<GameManager.ThemeEnum> ThemeChange;

        public static RenderManager Instance;

        /// <summary>
        /// ChangeTheme activates only the backdrops whose theme matches. GetAvailableTheme also
        /// reads this array in order when it builds the theme cycle.
        /// </summary>
        public RenderManager.ThemeCFG[] backgroundArr;

        /// <summary>
        /// One fog setup per theme; ThemeChangeHandler takes the first entry whose theme matches.
        /// </summary>
        public RenderManager.RenderCFG[] CFGArr;

        public static Color CurrColor;

        /// <summary>
        /// Index order must follow ColorTypeEnum, because seeds index this array directly and seed
        /// 7 is the entry whose saturation GetColorBySeed leaves alone.
        /// </summary>
        [Header("顺序为赤橙黄绿青蓝紫白")]
        public RenderManager.ColorDefine[] colorDefineArr;

        public RenderManager.ParticleCFG[] particleCFGArr;

        private BlurBehind _blurBehind;

        private FxPro _fxPro;

        /// <summary>
        /// Set by ChangeColor(bool). While it is true, GetNewColorFromAll and GetNewColorByCurrSeed
        /// return black.
        /// </summary>
        private bool _blackFlag;

        private static GameManager.ThemeEnum _CurrTheme;

        private static int _ColorEnable;

        private Color _color;

        /// <summary>
        /// Index of the last ColorDefine picked. GetNewColor avoids repeating it, and the bloom
        /// tint in ChangeColor(Color, ...) is drawn from it.
        /// </summary>
        private static int _ColorSeed;

        private RenderManager.RenderCFG _currCFG;

        private static float _SaturationHigh;

        private static float _SaturationLow;

        /// <summary>
        /// The tween handles are kept so each new fog or colour change can kill the one still
        /// running before it starts.
        /// </summary>
        private Tween _fogStartTween;

        private Tween _fogEndTween;

        private Tween _fogColorTween;

        private Tween _backgroundColorTween;

        /// <summary>
        /// Theme-driven particle indices from the last ChangeParticleByTheme call, used as the
        /// baseline for the next diff.
        /// </summary>
        private List<int> _lastParticleList = new List<int>();

        /// <summary>
        /// Music-driven particle indices from the last MusicChangeHandler call, kept separate from
        /// the theme baseline.
        /// </summary>
        private List<int> _lastMusicParticleList = new List<int>();

        private static float _ValueHigh;

        private static float _ValueLow;

        /// <summary>
        /// Holds the theme that was active before Immersion was entered, so ImmersionEndCB can
        /// switch back to it.
        /// </summary>
        private static GameManager.ThemeEnum _LastTheme;

        /// <summary>
        /// Instance copies of the static bounds, written by the setters so they show in the
        /// inspector.
        /// </summary>
        public float saturationHighForWatch;
        public float saturationLowForWatch;
        public float ValueHighForWatch;
        public float ValueLowForWatch;

        /// <summary>
        /// For a non-black colour, GetNewColor writes the new seed straight into _ColorSeed. A
        /// black request leaves the seed unchanged.
        /// </summary>
        private void ChangeColor(bool black = false, float duration = 0f)
        {
            if (black)
            {
                this._color = Color.black;
            }
            else
            {
                RenderManager.GetNewColor(out this._color, out RenderManager._ColorSeed);
            }

            this._blackFlag = black;
            // In the Immersion theme even black passes through ImmersionColorCheck and comes out
            // as a random grey, so the black-only branches below do not apply there.
            this.ChangeColor(RenderManager.ImmersionColorCheck(this._color), RenderManager._ColorSeed, duration);
        }

        private void ChangeColor(Color color, int seed, float duration = 0f)
        {
            // For black the bloom tint keeps its previous value. Otherwise the tint is a separate
            // random colour of the same seed, not the exact colour passed in.
            if (color != Color.black)
            {
                Color colorBySeed = this.GetColorBySeed(RenderManager._ColorSeed);
                this._fxPro.BloomParams.BloomTint = RenderManager.ImmersionColorCheck(colorBySeed);
                this._fxPro.Init(false);
            }

            // A running colour tween is killed first, so an older, longer one cannot finish last
            // on the previous tint. A tween leaves black unscaled, because black times the scale
            // is still black.
            this._fogColorTween?.Kill();
            this._backgroundColorTween?.Kill();
            // On the tween path black is scaled as well, which still yields black.
            if (duration > 0f)
            {
                this._fogColorTween = DOTween.To(() => RenderSettings.fogColor, delegate(Color x) { RenderSettings.fogColor = x; },
                    color * this._currCFG.fogColorScale, duration).SetEase(Ease.InSine);
                this._backgroundColorTween = DOTween
                    .To(() => Camera.main.backgroundColor,
                        delegate(Color x) { Camera.main.backgroundColor = x; },
                        color * this._currCFG.fogColorScale, duration)
                    .SetEase(Ease.InSine);
            }
            else if (color == Color.black)
            {
                RenderSettings.fogColor = color;
                Camera.main.backgroundColor = color;
            }
            else
            {
                // Color times float scales all four channels. For example, (0.8, 0.4, 0.2, 1)
                // times 0.75 gives (0.6, 0.3, 0.15, 0.75).
                RenderSettings.fogColor = color * this._currCFG.fogColorScale;
                Camera.main.backgroundColor = color * this._currCFG.fogColorScale;
            }

            // Listeners and CurrColor receive the unscaled colour, not the dimmed fog value.
            if (ColorChange != null) ColorChange(color, duration);

            CurrColor = color;
            // For black the particles keep their last start colour.
            if (color != Color.black)
            {
                this.ChangeParticleColor(color);
            }
        }

        /// <summary>
        /// SetUpdate(true) runs both fog tweens on unscaled time, so they keep moving while
        /// Time.timeScale is 0.
        /// </summary>
        private void ChangeFog(float fogStart, float fogEnd, float duration, Ease ease = Ease.OutQuad)
        {
            this._fogStartTween?.Kill();
            this._fogEndTween?.Kill();

            this._fogStartTween = DOTween.To(() => RenderSettings.fogStartDistance, delegate(float x)
                {
                    RenderSettings.fogStartDistance = x;
                }, fogStart, duration)
                .SetUpdate(true)
                .SetEase(ease);
            this._fogEndTween = DOTween.To(() => RenderSettings.fogEndDistance, delegate(float x)
            {
                RenderSettings.fogEndDistance = x;
            }, fogEnd, duration)
                .SetUpdate(true)
                .SetEase(ease);
        }

        /// <summary>
        /// Diffs against the previous set of the same group (theme-driven or music-driven) so only
        /// systems that change state get toggled, and one group never turns off the other's. The
        /// passed list is kept as the group's new baseline by reference, so the caller must not
        /// change it afterwards.
        /// </summary>
        private void ChangeParticle(List<int> list, ref List<int> lastList)
        {
            // First pass turns off groups that were in the old set but are missing from the new
            // one. For example, with old {1,3} and new {3,4}, group 1 is switched off.
            for (int i = 0; i < lastList.Count; i++)
            {
                int num = lastList[i];
                if (!list.Contains(num))
                {
                    for (int j = 0; j < this.particleCFGArr[num].particleArr.Length; j++)
                    {
                        this.particleCFGArr[num].particleArr[j].gameObject.SetActive(false);
                    }
                }
            }

            // Second pass turns on groups that are new; in the same example group 4 is switched on
            // and group 3 is not touched.
            for (int k = 0; k < list.Count; k++)
            {
                int num2 = list[k];
                if (!lastList.Contains(num2))
                {
                    for (int l = 0; l < this.particleCFGArr[num2].particleArr.Length; l++)
                    {
                        this.particleCFGArr[num2].particleArr[l].gameObject.SetActive(true);
                    }
                }
            }

            lastList = list;
        }

        /// <summary>
        /// Collects indices of non-music entries whose theme list contains the current theme. An
        /// index listed under several matching themes is added more than once, which is harmless
        /// because ChangeParticle only uses Contains.
        /// </summary>
        private void ChangeParticleByTheme()
        {
            List<int> list = new List<int>();
            for (int i = 0; i < this.particleCFGArr.Length; i++)
            {
                if (!this.particleCFGArr[i].basedOnMusic)
                {
                    for (int j = 0; j < this.particleCFGArr[i].theme.Length; j++)
                    {
                        if (this.particleCFGArr[i].theme[j] == RenderManager._CurrTheme)
                        {
                            list.Add(i);
                        }
                    }
                }
            }

            this.ChangeParticle(list, ref this._lastParticleList);
        }

        /// <summary>
        /// Sets the start colour on every system, inactive ones included, so a system switched on
        /// later starts in the current colour. Only newly emitted particles take on the change.
        /// </summary>
        private void ChangeParticleColor(Color color)
        {
            for (int i = 0; i < this.particleCFGArr.Length; i++)
            {
                for (int j = 0; j < this.particleCFGArr[i].particleArr.Length; j++)
                {
                    var mainModule = particleCFGArr[i].particleArr[j].main;
                    mainModule.startColor = color;
                }
            }
        }

        private void GameStatusChangeHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                case GameManager.GameStatusEnum.Idle:
                    // Blur is enabled here only at High quality. The new colour tweens over 1.2 s
                    // and the fog opens to the theme's normal range over startDuration.
                    if (KQuality.Quality == KQuality.QualityEnum.High) this._blurBehind.enabled = true;

                    this.ChangeColor(false, 1.2f);
                    this.ChangeFog(this._currCFG.normalFogStart, this._currCFG.normalFogEnd,
                        GameManager.Instance.startDuration);
                    this.ChangeParticleByTheme();
                    break;

                case GameManager.GameStatusEnum.Gaming:
                    this._blurBehind.enabled = false;
                    break;

                case GameManager.GameStatusEnum.Ending:
                    // Fog collapses to 0–0.1, darkening the scene as it ends. In Immersion games
                    // the timer fires 0.1 s before endDuration so the previous theme is restored
                    // just before the end.
                    this.ChangeFog(0f, 0.1f, GameManager.Instance.endDuration, Ease.InCubic);
                    if (GameManager.CurrGameType == GameManager.GameTypeEnum.Immersion)
                    {
                        WTimerManager.AddTimer(GameManager.Instance.endDuration - 0.1f, ImmersionEndCB,
                            this, true);
                    }
                    break;
            }
        }

        /// <summary>
        /// Blends between the entry's two limit colours at random, then redraws saturation and
        /// value in HSV while keeping the hue. For example, with the default bounds 0.7/0.9, a
        /// valueOffset of 0 and a draw of 0.5, the value becomes 0.8.
        /// </summary>
        private Color GetColorBySeed(int seed)
        {
            RenderManager.ColorDefine colorDefine = this.colorDefineArr[seed];
            Color color = Color.Lerp(colorDefine.limit1, colorDefine.limit2,
                UnityEngine.Random.Range(0f, 1f));

            Vector3 vector;
            vector = KUtils.RGBToHSV(color);
            // Seed 7 keeps the saturation of the blended colour; every other seed gets a random
            // saturation from SaturationLow up to SaturationHigh plus that entry's offset.
            if (seed != 7)
            {
                vector.y = Mathf.Lerp(RenderManager.SaturationLow,
                    RenderManager.SaturationHigh + colorDefine.saturationHighOffset,
                    UnityEngine.Random.Range(0f, 1f));
            }

            vector.z = Mathf.Lerp(RenderManager.ValueLow + colorDefine.valueOffset,
                RenderManager.ValueHigh + colorDefine.valueOffset, UnityEngine.Random.Range(0f, 1f));
            color = Color.HSVToRGB(vector.x, vector.y, vector.z);

            return color;
        }

        private void ImmersionEndCB(WSimpleBundle bundle)
        {
            RenderManager.ChangeTheme(RenderManager._LastTheme);
        }

        /// <summary>
        /// Decodes the mask bit by bit. With a mask of 6, only entries 1 and 2 are enabled, so
        /// CurrColorArr becomes their two colorType values.
        /// </summary>
        private void RefreshColorEnable()
        {
            for (int i = 0; i < this.colorDefineArr.Length; i++)
            {
                int num = (int)Mathf.Pow(2f, i);
                this.colorDefineArr[i].enable = ((RenderManager._ColorEnable & num) == num);
            }

            RenderManager.CurrColorArr = new List<int>();
            for (int j = 0; j < this.colorDefineArr.Length; j++)
            {
                if (this.colorDefineArr[j].enable)
                {
                    RenderManager.CurrColorArr.Add((int)this.colorDefineArr[j].colorType);
                }
            }
        }

        /// <summary>
        /// Builds the music-driven set and diffs it against its own baseline, so the theme-driven
        /// particles are left alone.
        /// </summary>
        private void MusicChangeHandler(AudioManager.MusicEnum music)
        {
            List<int> list = new List<int>();
            for (int i = 0; i < this.particleCFGArr.Length; i++)
            {
                if (this.particleCFGArr[i].basedOnMusic)
                {
                    for (int j = 0; j < this.particleCFGArr[i].music.Length; j++)
                    {
                        if (this.particleCFGArr[i].music[j] == music)
                        {
                            list.Add(i);
                        }
                    }
                }
            }

            this.ChangeParticle(list, ref this._lastMusicParticleList);
        }

        private void QualityChangeHandler(KQuality.QualityEnum quality)
        {
            if (quality == KQuality.QualityEnum.High)
            {
                this._fxPro.enabled = true;
                this._blurBehind.enabled = true;
            }
            else
            {
                this._fxPro.enabled = false;
                this._blurBehind.enabled = false;
            }
        }

        private void ThemeChangeHandler()
        {
            // If no entry matches, _currCFG keeps its previous value, which is null before the
            // first match.
            for (int i = 0; i < this.CFGArr.Length; i++)
            {
                if (this.CFGArr[i].theme == RenderManager._CurrTheme)
                {
                    this._currCFG = this.CFGArr[i];
                    break;
                }
            }

            // Cuts to black instantly, killing any running colour tweens, then tweens from black
            // to the new colour over 0.8 s.
            this.ChangeColor(true);
            this.ChangeColor(false, 0.8f);
            this.ChangeParticleByTheme();
        }

        private void Awake()
        {
            RenderManager.Instance = this;
            this._fxPro = Camera.main.GetComponent<FxPro>();
            this._blurBehind = Camera.main.GetComponent<BlurBehind>();
            GameManager.GameStatusChange += this.GameStatusChangeHandler;
            KQuality.QualityChangeEvent += this.QualityChangeHandler;
            AudioManager.MusicChange += this.MusicChangeHandler;

            // Order matters here: RefreshColorEnable needs the mask loaded first. The default of
            // 255 enables all eight colour entries, and a missing theme key reads as 0.
            RenderManager._ColorEnable = PlayerPrefs.GetInt("ColorEnable", 255);
            RenderManager._CurrTheme = (GameManager.ThemeEnum)PlayerPrefs.GetInt("Theme");
            this.RefreshColorEnable();

            RenderManager._SaturationHigh = PlayerPrefs.GetFloat("SaturationHigh", 0.7f);
            RenderManager._SaturationLow = PlayerPrefs.GetFloat("SaturationLow", 0.2f);
            RenderManager._ValueHigh = PlayerPrefs.GetFloat("ValueHigh", 0.9f);
            RenderManager._ValueLow = PlayerPrefs.GetFloat("ValueLow", 0.7f);
        }

        private void Start()
        {
            // Starts dark: the fog is collapsed and the colour is set to black. The black path
            // does not read _currCFG, which is still null at this point.
            this.ChangeFog(0f, 0.1f, 0f);
            this.ChangeColor(true);

            // Every system starts off while both baselines are empty, so the first diff only
            // switches systems on.
            for (int i = 0; i < this.particleCFGArr.Length; i++)
            {
                for (int j = 0; j < this.particleCFGArr[i].particleArr.Length; j++)
                {
                    this.particleCFGArr[i].particleArr[j].gameObject.SetActive(false);
                }
            }
        }

        private void Update()
        {
            if (this._currCFG != null && GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming)
            {
                // During play the fog end slides with progress. For example, with ends of 190 and
                // 70 and a progress of 0.5, it sits at 130. Mathf.Lerp clamps progress to 0–1.
                RenderSettings.fogEndDistance = Mathf.Lerp(this._currCFG.normalFogEnd, _currCFG.nearestFogEnd, GameManager.Progress);
            }
        }

        public static void ChangeTheme(GameManager.ThemeEnum theme)
        {
            // Null and EX are ignored entirely; no event fires and nothing changes.
            if (theme == GameManager.ThemeEnum.Null || theme == GameManager.ThemeEnum.EX)
            {
                return;
            }

            if (RenderManager._CurrTheme != theme)
            {
                // The previous theme is saved only on a real switch into Immersion, so a repeated
                // Immersion call cannot overwrite it with Immersion. Immersion itself is never
                // saved to PlayerPrefs.
                if (theme == GameManager.ThemeEnum.Immersion)
                {
                    RenderManager._LastTheme = RenderManager._CurrTheme;
                }
                RenderManager._CurrTheme = theme;
                if (RenderManager._CurrTheme != GameManager.ThemeEnum.Immersion)
                {
                    PlayerPrefs.SetInt("Theme", (int)RenderManager._CurrTheme);
                }
            }

            if (RenderManager.ThemeChange != null) RenderManager.ThemeChange(RenderManager._CurrTheme);

            // Runs even when the theme is unchanged, so calling again re-picks the colour and
            // resets particles and backdrops.
            Instance.ThemeChangeHandler();
            for (int i = 0; i < RenderManager.Instance.backgroundArr.Length; i++)
            {
                RenderManager.Instance.backgroundArr[i].background.SetBackgroundActive(
                    RenderManager.Instance.backgroundArr[i].theme == RenderManager._CurrTheme);
            }
        }

        /// <summary>
        /// Ignores the enable mask and picks uniformly from all entries. It does not update
        /// _ColorSeed.
        /// </summary>
        public static Color GetNewColorFromAll()
        {
            if (RenderManager.Instance._blackFlag)
            {
                return Color.black;
            }
            int num = UnityEngine.Random.Range(0, RenderManager.Instance.colorDefineArr.Length);
            return Instance.GetColorBySeed(num);
        }

        public static void GetNewColor(out Color color, out int seed)
        {
            // In the editor, the enabled list is rebuilt from the mask on every call.
            if (Application.isEditor)
            {
                Instance.RefreshColorEnable();
            }

            // At least one colour must be enabled, because element 0 is read first. With a single
            // entry that seed is reused even if it matches the last one.
            int num = RenderManager.CurrColorArr[0];
            if (RenderManager.CurrColorArr.Count > 1)
            {
                // Redraws while the draw equals the previous seed. For example, with [0, 3]
                // enabled and a previous seed of 0, the loop repeats until it draws 3.
                do
                {
                    int index = UnityEngine.Random.Range(0, RenderManager.CurrColorArr.Count);
                    num = RenderManager.CurrColorArr[index];
                }
                while (num == RenderManager._ColorSeed);
            }

            seed = num;
            color = Instance.GetColorBySeed(seed);
        }

        public static Color GetNewColorByCurrSeed()
        {
            // Returns a fresh random variant of the current seed, or black while the black flag is
            // set.
            if (RenderManager.Instance._blackFlag) return Color.black;
            return RenderManager.Instance.GetColorBySeed(_ColorSeed);
        }

        public static Color ImmersionColorCheck(Color color)
        {
            if (_CurrTheme == GameManager.ThemeEnum.Immersion)
            {
                // With saturation set to 0, the result is a grey whose value falls between
                // immersionValueL and immersionValueH (0.5–0.7 by default); the hue has no visible
                // effect.
                color = Color.HSVToRGB(KUtils.RGBToHSV(color).x, 0f,
                    UnityEngine.Random.Range(Instance.immersionValueL, Instance.immersionValueH));
            }
            return color;
        }

        /// <summary>
        /// Moves through the unlocked themes up to Hope and wraps from the last to the first. This
        /// assumes the current theme is in that list.
        /// </summary>
        public static void NextTheme()
        {
            if (PiecesManager.LastUnlockedTheme != GameManager.ThemeEnum.Null)
            {
                List<GameManager.ThemeEnum> list = GetAvailableTheme();
                // Because the comparison is by enum value, a theme below the last available one
                // steps forward. For example, [A, B, C] at B goes to C, and C wraps to A.
                if (RenderManager._CurrTheme < list[list.Count - 1])
                {
                    RenderManager.ChangeTheme(list[list.IndexOf(RenderManager._CurrTheme) + 1]);
                    return;
                }
                RenderManager.ChangeTheme(list[0]);
            }
        }

        /// <summary>
        /// Mirror of NextTheme: it steps back through the available themes and wraps from the first
        /// to the last, assuming the current theme is in the list.
        /// </summary>
        public static void PrevTheme()
        {
            if (PiecesManager.LastUnlockedTheme != GameManager.ThemeEnum.Null)
            {
                List<GameManager.ThemeEnum> list = GetAvailableTheme();
                if (RenderManager._CurrTheme > list[0])
                {
                    RenderManager.ChangeTheme(list[list.IndexOf(RenderManager._CurrTheme) - 1]);
                    return;
                }
                RenderManager.ChangeTheme(list[list.Count - 1]);
            }
        }

        public static void RechangeColor()
        {
            Color color = Color.clear;
            // GetNewColor writes the chosen seed straight into _ColorSeed before the overload
            // stores it again.
            RenderManager.GetNewColor(out color, out RenderManager._ColorSeed);
            RenderManager.RechangeColor(color, RenderManager._ColorSeed);
        }

        public static void RechangeColor(Color color, int seed)
        {
            // The seed has to be stored first, because ChangeColor draws the bloom tint from
            // _ColorSeed. The change is always tweened over 1 s.
            RenderManager._ColorSeed = seed;
            RenderManager.Instance.ChangeColor(RenderManager.ImmersionColorCheck(color), seed, 1f);
        }

        /// <summary>
        /// Returns backdrop themes up to the last unlocked one and no later than Hope, in backgroundArr
        /// order. NextTheme and PrevTheme compare by enum value, so this order must match enum
        /// order.
        /// </summary>
        private static List<GameManager.ThemeEnum> GetAvailableTheme()
        {
            List<GameManager.ThemeEnum> list = new List<GameManager.ThemeEnum>();
            for (int i = 0; i < RenderManager.Instance.backgroundArr.Length; i++)
            {
                if (RenderManager.Instance.backgroundArr[i].theme <=
                    PiecesManager.LastUnlockedTheme && RenderManager.Instance.backgroundArr[i]
                    .theme <= GameManager.ThemeEnum.Hope)
                {
                    list.Add(RenderManager.Instance.backgroundArr[i].theme);
                }
            }

            return list;
        }

        /// <summary>
        /// limit1 and limit2 bound the random blend. The offsets shift the upper saturation bound
        /// and both value bounds for this entry only.
        /// </summary>
        [Serializable]
        public class ColorDefine
        {
            public RenderManager.ColorTypeEnum colorType;

            public bool enable;

            public Color limit1;

            public Color limit2;

            public float saturationHighOffset;

            public float valueOffset;
        }

        /// <summary>
        /// The numeric values serve as seeds and as colorDefineArr indices, and white (7) is the
        /// seed that keeps its own saturation.
        /// </summary>
        public enum ColorTypeEnum
        {
            red,
            orange,
            yellow,
            green,
            cyan,
            blue,
            purple,
            white
        }

        /// <summary>
        /// basedOnMusic decides which list applies: music when it is true, theme when it is false.
        /// The other list is ignored.
        /// </summary>
        [Serializable]
        public class ParticleCFG
        {
            public AudioManager.MusicEnum[] music;

            public ParticleSystem[] particleArr;

            public bool basedOnMusic;

            public GameManager.ThemeEnum[] theme;
        }

        [Serializable]
        public class RenderCFG
        {
            /// <summary>
            /// Fog and background are this fraction of the chosen colour, so the default 0.75 dims
            /// them by a quarter.
            /// </summary>
            public float fogColorScale = 0.75f;

            /// <summary>
            /// nearestFogEnd and normalFogEnd are the two ends of the fog lerp in Update;
            /// normalFogStart and normalFogEnd are also the fog range set on Idle.
            /// </summary>
            public float nearestFogEnd = 70f;

            public float normalFogEnd = 190f;

            public float normalFogStart;

            public GameManager.ThemeEnum theme;
        }

        [Serializable]
        public class ThemeCFG
        {
            public Background background;

            public GameManager.ThemeEnum theme;
        }
    }
}
