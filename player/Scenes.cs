// The player's scenes, built in code as Unity's scene files would hold them: every object, child name
// and inspector value that the scripts look up, with blank placeholder art (no meshes, sounds or
// pictures; materials, clips, sprites and textures are empty named placeholders).
//
// Clickable paths (click, or set/drag where said). A panel takes clicks only while it is open;
// "Shield" is each panel's full-screen backdrop, which closes it. "#N" picks the N-th of same-named
// children (the music rows are copies of one prefab).
//   Menu:      Canvas/MainWidget/StartBtn, Canvas/MainWidget/SettingsIcon/SettingsBtn,
//              Canvas/MainWidget/MusicIcon/MusicBtn, Canvas/MainWidget/ZenIcon/ZenBtn,
//              Canvas/MainWidget/GoogleIcon/GoogleBtn, Canvas/MainWidget/BookIcon/BookBtn and
//              Canvas/MainWidget/ImmersionIcon/ImmersionBtn (both shown once a piece is owned)
//   Flight:    Canvas/GameWidget/PauseBtn, Canvas/GameWidget/PlayBtn, Canvas/GameWidget/ExitBtn
//   Settings:  Canvas/SettingWidget/Shield, .../Languages/English|Simplified|Traditional|PortugueseBR|
//              Russian|Ukrainian, .../Steering/Touch|SecureTouch|Gyro, .../YInverse,
//              .../Sensitivity (set 0.2..2), .../Quality/Performance|High, .../ColorSettingBtn,
//              .../AboutBtn, .../HelpBtn (touch guide flight), .../RestoreBtn (hidden)
//   Colours:   Canvas/ColorSettingWidget/Shield, .../Red|Orange|Yellow|Green|Cyan|Blue|Purple|White,
//              drag .../Saturation/MinHandle|MaxHandle X Y, drag .../Value/MinHandle|MaxHandle X Y
//   Music:     Canvas/MusicWidget/Shield, .../AlbumBtn,
//              .../Content/MusicRow(Clone)#N/CG/Toggle1|Toggle2/MusicBG (preview) and .../Label (use
//              in flights); rows N = 1 Void, 2 Hope, 3 EX
//   Book:      Canvas/BookWidget/Shield, .../PrevBtn, .../NextBtn
//   Zen:       Canvas/ZenWidget/Shield, .../StartBtn (interactable once Zen is unlocked)
//   Immersion: Canvas/ImmersionWidget/Shield, .../HintBtn, .../StartBtn
//   Hint:      Canvas/HintWidget/Shield (shown at the first start; closes after 2 s)
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using Theme = Weltavex.GameManager.ThemeEnum;
using Track = Weltavex.AudioManager.MusicEnum;
using Kind = Weltavex.PlaneCollision.collisionTypeEnum;

namespace Weltavex.Player
{
    /// <summary>
    /// Every object is made fresh by the small makers at the end, which set local position and z
    /// rotation only, so each coordinate given below is relative to its parent.
    /// </summary>
    public static class Scenes
    {
        // Obstacle parts: width across the tunnel and depth away from the opening, in units. The craft
        // moves at most 6 units a second up or down (its input is clamped at any sensitivity), so
        // between two obstacles, or from the start to the first, it stays well within 200 units of
        // an opening: parts that reach that far leave it no way round.
        const float W = 400f, L = 200f;

        /// <summary>
        /// Maps each scene name to the builder that makes it; this has to run before the first
        /// LoadScene of either name.
        /// </summary>
        public static void Register()
        {
            SceneManager.Register("Splash", BuildSplash);
            SceneManager.Register("Fly", BuildFly);
        }

        /// <summary>
        /// The splash gets a Canvas of its own from MakeCanvas, with a SplashWidget group filling
        /// the 1136 by 640 reference size.
        /// </summary>
        static void BuildSplash()
        {
            var cg = UI<CanvasGroup>("SplashWidget", MakeCanvas(), 0, 0, 1136, 640);
            var splash = cg.gameObject.AddComponent<SplashWidget>();
            splash.childCG = UI<CanvasGroup>("Logo", cg.transform);
            // The Logo group starts fully transparent.
            splash.childCG.alpha = 0f;
            splash.shaderCollection = new ShaderVariantCollection { name = "Shaders" };
        }

        /// <summary>
        /// Builds the flight scene in this order: managers, the craft and its camera, audio,
        /// obstacle spawning, floating text, world curving, the look and finally the canvas.
        /// Objects that serve only as prefabs go under the Prefabs root.
        /// </summary>
        static void BuildFly()
        {
            // Prefab roots live under an inactive root, so they never wake, update or collide.
            Transform prefabs = Go("Prefabs").transform;
            // Deactivated before anything is added beneath it, so every prefab built later sits in
            // an inactive hierarchy from the start.
            prefabs.gameObject.SetActive(false);

            // Three manager objects at the scene's top level, each holding one component.
            Add<GameManager>("GameManager", null);
            Add<WInputController>("WInputController", null);
            Add<WTimerManager>("WTimerManager", null);

            var plane = Add<PlaneController>("Plane", null);
            // The craft's collider is a trigger sphere of radius 0.3; the obstacle boxes are
            // triggers too, so meetings are reported as trigger overlaps rather than as physical
            // contacts.
            var sphere = plane.gameObject.AddComponent<SphereCollider>();
            sphere.isTrigger = true;
            sphere.radius = 0.3f;
            // The renderer sits on a child named Body, apart from the collider on Plane itself.
            plane.planeRenderer = Add<MeshRenderer>("Body", plane.transform);
            plane.planeRenderer.sharedMaterial = Mat("Plane");
            // One texture per theme, in the order Void, Hope, Immersion, EX, which is also the
            // order BuildLook walks the themes.
            plane.themeTextureArr = new Texture[] { Tex("PlaneVoid"), Tex("PlaneHope"), Tex("PlaneImmersion"), Tex("PlaneEX") };

            var rig = Add<FollowCamera>("CameraRig", null);
            rig.target = plane.transform;
            // The camera sits 1 unit up and 6 units back along z from the rig, which is given the
            // plane as its target.
            var cam = Add<Camera>("Main Camera", rig.transform, 0, 1, -6);
            // The MainCamera tag is what Camera.main looks for.
            cam.tag = "MainCamera";
            cam.gameObject.AddComponent<FxPro>();
            cam.gameObject.AddComponent<BlurBehind>();

            BuildAudio();

            var spawner = Add<CollisionSpawner>("CollisionSpawner", null);
            // Beyond the fog's normal end (190), and far enough past nearestSpawnZ for the pre-spawn.
            spawner.spawnZForward = 250f;
            // The touch guide: an up move, a down move, then a left and a right roll through gaps
            // centred where the craft flies.
            spawner.guideCollisionArr = new[] { Guide(2f, 0f), Guide(0f, 0f), Guide(0f, 60f), Guide(0f, -30f) };
            // Obstacle prefabs go under the inactive root, while the CollisionContainer that lists
            // them is a scene root.
            BuildObstacles(prefabs);

            var text = Add<TextSpawner>("TextSpawner", null);
            // The FlowText prefab and its particle live under the inactive root; TextSpawner holds
            // only the reference to the prefab.
            text.prefab = Add<FlowText>("FlowText", prefabs);
            text.prefab.TMPRO = text.prefab.gameObject.AddComponent<TextMeshPro>();
            // Materials are looked up by shader name through Mat and take that name as their own.
            text.prefab.TMPRO.fontSharedMaterial = Mat("TextMeshPro/Distance Field");
            text.prefab.disParticle = Particle("DisParticle", prefabs);

            var curve = Add<CurveManager>("CurveManager", null);
            // CurvedWorld_Controller shares the CurveManager's GameObject.
            curve.gameObject.AddComponent<CurvedWorld_Controller>();

            BuildLook(prefabs);
            BuildCanvas(prefabs);
        }

        static void BuildAudio()
        {
            var audio = Add<AudioManager>("AudioManager", null);
            var tracks = new List<AudioManager.Music>();
            foreach (Track t in Enum.GetValues(typeof(Track)))
            {
                string name = t.ToString();
                // Each MusicEnum value becomes a Music entry whose name splits off the value's
                // last character, so Void1 becomes "Void 1" and Immersion2 "Immersion 2"; the clip
                // and the icons use the full value name, as in Void1Icon and Void1PlayIcon.
                tracks.Add(new AudioManager.Music
                {
                    name = name.Substring(0, name.Length - 1) + " " + name.Substring(name.Length - 1),
                    musicEnum = t, clip = Clip(name),
                    normalIcon = new Sprite { name = name + "Icon" }, playIcon = new Sprite { name = name + "PlayIcon" },
                });
            }
            audio.musicArr = tracks.ToArray();
            // Rows in the music screen's order (Void and Hope on top, EX below); Immersion gets no row.
            audio.CFGArr = new[]
            {
                MusicRow(Theme.Void, Track.Void1, Track.Void2), MusicRow(Theme.Hope, Track.Hope1, Track.Hope2),
                MusicRow(Theme.EX, Track.EX1, Track.EX2), MusicRow(Theme.Immersion, Track.Immersion1, Track.Immersion2),
            };
            // The interface sounds are separate clips apart from musicArr, each named for its use.
            audio.widgetClip = Clip("Widget");
            audio.buttonOnClip = Clip("ButtonOn");
            audio.buttonOffClip = Clip("ButtonOff");
            audio.getPieceClip = Clip("GetPiece");
            audio.startClip = Clip("Start");
        }

        // ---- obstacles: one prefab per kind; parts carry the colliders and leave the opening free ----

        static void BuildObstacles(Transform prefabs)
        {
            // Each obstacle here is a prefab under the inactive root, and its parts are trigger
            // boxes from Part, whose box offsets put one edge of every box on its transform's
            // origin.
            var gapNormal = Obstacle<GapNormal>(prefabs, Kind.Gap);
            // Box centre ±L/2 with height L makes Top span y 0 to 200 and Bottom y -200 to 0 in
            // their own space, so wherever a part is placed, its edge facing the opening sits at
            // that place; both are 400 wide, x -200 to 200.
            gapNormal.top = Part("Top", gapNormal.transform, 0, L / 2, W, L);
            gapNormal.bottom = Part("Bottom", gapNormal.transform, 0, -L / 2, W, L);

            var gapDouble = Obstacle<GapDouble>(prefabs, Kind.Gap);
            gapDouble.top = Part("Top", gapDouble.transform, 0, L / 2, W, L);
            // Middle is a thin bar, 400 wide and 1 high, centred on its own transform.
            gapDouble.middle = Part("Middle", gapDouble.transform, 0, 0, W, 1);
            gapDouble.bottom = Part("Bottom", gapDouble.transform, 0, -L / 2, W, L);
            // Timings differ per obstacle: 0.5 move and 1 stay here, 0.6 and 1.2 for the cross.
            gapDouble.moveDuration = 0.5f;
            gapDouble.stayDuration = 1f;

            // Quarters that open up and down, then swing apart to open left and right.
            var gapCross = Obstacle<GapCross>(prefabs, Kind.Gap);
            // Each quarter's box is offset by half its width and height so its inner corner lies
            // on the part's origin: TopLeft spans x -400 to 0 and y 0 to 200, BottomRight x 0 to
            // 400 and y -200 to 0.
            gapCross.topLeft = Part("TopLeft", gapCross.transform, -W / 2, L / 2, W, L);
            gapCross.topRight = Part("TopRight", gapCross.transform, W / 2, L / 2, W, L);
            gapCross.bottomLeft = Part("BottomLeft", gapCross.transform, -W / 2, -L / 2, W, L);
            gapCross.bottomRight = Part("BottomRight", gapCross.transform, W / 2, -L / 2, W, L);
            gapCross.moveDuration = 0.6f;
            gapCross.stayDuration = 1.2f;

            var gapClosing = Obstacle<GapClosing>(prefabs, Kind.Gap);
            gapClosing.top = Part("Top", gapClosing.transform, 0, L / 2, W, L);
            gapClosing.bottom = Part("Bottom", gapClosing.transform, 0, -L / 2, W, L);
            gapClosing.halfYScale = 1f;

            // HoleRound is the only obstacle given the Round shape; every other one keeps
            // Obstacle's Rect default.
            var holeRound = Obstacle<HoleRound>(prefabs, Kind.Hole, PlaneCollision.collisionShapeEnum.Round);
            // Init scales the frame by the opening's half size, 0.5 at the least.
            holeRound.hole = Frame("Hole", holeRound.transform, 1f, 2 * L);

            var holeRect = Obstacle<HoleRect>(prefabs, Kind.Hole);
            // The box runs from y -(minDis - disDiff) to L beyond that on each pivot, so each
            // side's inner edge sits at disDiff - minDis; both values are read from the component
            // just added, so they are whatever it starts with.
            holeRect.collisionArr = Sides(holeRect.transform, "Side", -(holeRect.minDis - holeRect.disDiff) + L / 2, W, L);

            var holeClosing = Obstacle<HoleClosing>(prefabs, Kind.Hole);
            holeClosing.collisionArr = Sides(holeClosing.transform, "Side", -(holeClosing.minDis - holeClosing.disDiff) + L / 2, W, L);
            holeClosing.halfYScale = 1f;

            var laserFixed = Obstacle<LaserFixed>(prefabs, Kind.Laser);
            // The laser is a Frame of half size 1 and depth 2L, the same shape as HoleRound's
            // frame.
            laserFixed.laser = Frame("Laser", laserFixed.transform, 1f, 2 * L);
            laserFixed.scaleFactor = 1f;

            // Four beams, L deep from the opening; Init stretches their width at least 5.5 times into a
            // square around the opening.
            var laserRect = Obstacle<LaserRect>(prefabs, Kind.Laser);
            // y = L/2 - 0.5 with height L puts each beam from y -0.5 to 199.5 on its pivot, and
            // W/5 makes it 80 wide before Init stretches it.
            laserRect.laserArr = Sides(laserRect.transform, "Beam", L / 2 - 0.5f, W / 5, L);

            var roller = Obstacle<Roller>(prefabs, Kind.StickRoller);
            // Stick hangs from Pedestal, a child object, so it moves with whatever turns or shifts
            // the pedestal; its box covers y 0 to 200 above the pedestal's origin.
            roller.pedestal = Go("Pedestal", roller.transform).transform;
            Part("Stick", roller.pedestal, 0, L / 2, W, L);
            roller.pedestalRange = 2.5f;
            // Roller overrides the shared rotation defaults from Obstacle: it always picks
            // rotation (probability 1) at 30 to 60, against 0.3 and 10 to 30 for the rest.
            roller.rotateType = PlaneCollision.rotateTypeEnum.RotateUnlimited;
            roller.rotProbability = 1f;
            roller.rotSpeedRangeL = 30f;
            roller.rotSpeedRangeH = 60f;

            var wave = Obstacle<WaveUnit>(prefabs, Kind.StickWave);
            // Init sets both parts minDis above the opening's edges, so their boxes start minDis below.
            wave.top = Part("Top", wave.transform, 0, L / 2 - wave.minDis, W, L);
            wave.bottom = Part("Bottom", wave.transform, 0, -L / 2 - wave.minDis, W, L);

            var flow = Obstacle<Flow>(prefabs, Kind.Flow);
            // The flow's gap is built under its own rotateTrans child, with an opening of half
            // height 1.5, that is y -1.5 to 1.5, 3 units tall.
            flow.rotateTrans = Go("Flow", flow.transform).transform;
            Gap(flow.rotateTrans, 1.5f);
            flow.xyRangeLimit = 1.5f;
            flow.waveTimeLimitLow = 2f;
            flow.waveTimeLimitHigh = 4f;
            flow.rotSpeedLimit = 30f;

            // One variant shows per spawn: a level gap, an upright gap or a hole.
            var random = Obstacle<RandomCollision>(prefabs, Kind.Air);
            // Level and Upright are the same 3-unit gap, Upright turned 90 degrees about z so the
            // opening runs up and down. Hole is a frame of half size 1.5 whose parts are only L
            // deep, half the depth of the other frames.
            random.rotateTrans = Go("Variants", random.transform).transform;
            Gap(Go("Level", random.rotateTrans).transform, 1.5f);
            Gap(Go("Upright", random.rotateTrans, 0, 0, 0, 90).transform, 1.5f);
            Frame("Hole", random.rotateTrans, 1.5f, L);

            // Each Level gives the score it unlocks at, the spawn distance range, whether
            // rotations are shared, and three pools: normal, difficult and last.
            var container = Add<CollisionContainer>("CollisionContainer", null);
            // Level 0 spaces obstacles 40 to 80, level 10 spaces them 40 to 70, and level 20
            // spaces them 35 to 60 with shared rotation. One prefab may sit in several pools:
            // gapNormal is both normal and last in the first level, and gapDouble appears in two
            // levels.
            container.levelArr = new[]
            {
                Level(0, 40, 80, false, new PlaneCollision[] { gapNormal, wave }, new PlaneCollision[] { gapDouble }, new PlaneCollision[] { gapNormal }),
                Level(10, 40, 70, false, new PlaneCollision[] { gapCross, holeRound, holeRect }, new PlaneCollision[] { gapClosing, holeClosing }, new PlaneCollision[] { laserFixed }),
                Level(20, 35, 60, true, new PlaneCollision[] { laserRect, roller, flow }, new PlaneCollision[] { random, gapDouble }, new PlaneCollision[] { laserRect }),
            };
        }

        /// <summary>
        /// Adds the component under the prefab root on an object named after the type (GapNormal,
        /// HoleRound and so on) and gives every obstacle the same rotation defaults, which callers
        /// may then override.
        /// </summary>
        static T Obstacle<T>(Transform prefabs, Kind kind, PlaneCollision.collisionShapeEnum shape = PlaneCollision.collisionShapeEnum.Rect) where T : PlaneCollision
        {
            var c = Add<T>(typeof(T).Name, prefabs);
            c.collisionType = kind;
            c.collisionShape = shape;
            c.rotateType = PlaneCollision.rotateTypeEnum.RotateUnlimited;
            c.rotProbability = 0.3f;
            c.rotSpeedRangeL = 10f;
            c.rotSpeedRangeH = 30f;
            return c;
        }

        // A part at (x, y) whose box, of w by h and one unit thick, sits at its origin.
        static Transform Part(string name, Transform parent, float x, float y, float w, float h, float px = 0, float py = 0)
        {
            // px and py move the part's transform, while x and y offset only its box, so Gap can
            // shift whole parts and still keep each box's edge on its origin.
            var box = Add<BoxCollider>(name, parent, px, py);
            // A trigger, like the craft's sphere.
            box.isTrigger = true;
            box.center = new Vector3(x, y, 0f);
            box.size = new Vector3(w, h, 1f);
            return box.transform;
        }

        // Top and bottom parts leaving an opening of half height h.
        static void Gap(Transform parent, float h)
        {
            // Each part's transform moves by h while its box keeps its ±L/2 offset: with h 1.5,
            // Top spans y 1.5 to 201.5 and Bottom y -201.5 to -1.5.
            Part("Top", parent, 0, L / 2, W, L, 0, h);
            Part("Bottom", parent, 0, -L / 2, W, L, 0, -h);
        }

        // Four parts round a square opening of half size h; the whole frame scales with its transform.
        static Transform Frame(string name, Transform parent, float h, float depth)
        {
            Transform frame = Go(name, parent).transform;
            // Top and Bottom are 2(h + depth) wide so they cover the corners, and Left and Right
            // are only 2h high between them. With h 1 and depth 400, Top spans y 1 to 401 and x
            // -401 to 401, and Left spans x -401 to -1 and y -1 to 1.
            Part("Top", frame, 0, h + depth / 2, 2 * (h + depth), depth);
            Part("Bottom", frame, 0, -h - depth / 2, 2 * (h + depth), depth);
            Part("Left", frame, -h - depth / 2, 0, depth, 2 * h);
            Part("Right", frame, h + depth / 2, 0, depth, 2 * h);
            return frame;
        }

        // Four parts, each under a pivot turned a quarter further, so Init's local y moves each outward.
        static Transform[] Sides(Transform parent, string name, float y, float w, float h)
        {
            var arr = new Transform[4];
            for (int i = 0; i < 4; i++)
                arr[i] = Part(name, Go("Pivot" + i, parent, 0, 0, 0, i * 90f).transform, 0, y, w, h);
            return arr;
        }

        static CollisionContainer.Level Level(int unlockScore, float spawnL, float spawnH, bool rotateSame,
            PlaneCollision[] normal, PlaneCollision[] difficult, PlaneCollision[] last)
        {
            return new CollisionContainer.Level
            {
                unlockScore = unlockScore, spawnDistanceL = spawnL, spawnDistanceH = spawnH, rotateSameFlag = rotateSame,
                normalArr = normal, difficultArr = difficult, lastArr = last,
            };
        }

        /// <summary>
        /// Only y and the z roll are set; x and the other angles stay 0, so each guide obstacle is
        /// centred across the tunnel.
        /// </summary>
        static KTransform.SimpleTrans Guide(float y, float rotZ)
        {
            return new KTransform.SimpleTrans { pos = new Vector3(0f, y, 0f), rot = new Vector3(0f, 0f, rotZ) };
        }

        // ---- the look: colours, fog configs, backdrops, particles, polar lights ----

        static void BuildLook(Transform prefabs)
        {
            // Backdrops and particles keep to the craft's z.
            Transform follow = Add<Follow>("Follow", null).transform;
            // Backdrops are made in the order Void, Hope, Immersion, EX and paired with their
            // theme in backgroundArr. Immersion alone gets a FinalTunnelBackground with a side
            // prefab instead of a flat backdrop.
            var backgrounds = new List<RenderManager.ThemeCFG>();
            foreach (Theme theme in new[] { Theme.Void, Theme.Hope, Theme.Immersion, Theme.EX })
            {
                Background bg;
                if (theme == Theme.Immersion)
                {
                    var tunnel = Add<FinalTunnelBackground>("FinalTunnelBackground", follow);
                    // The side prefab goes under the inactive root, while the tunnel object itself
                    // stays under Follow.
                    tunnel.sidePrefab = Add<MeshRenderer>("TunnelSide", prefabs).transform;
                    tunnel.sidePrefab.GetComponent<MeshRenderer>().sharedMaterial = Mat("TunnelSide");
                    bg = tunnel;
                }
                else
                {
                    // Names come from the theme, so Void gives VoidBackground with a Backdrop
                    // child using the VoidBackdrop material.
                    bg = Add<Background>(theme + "Background", follow);
                    Add<MeshRenderer>("Backdrop", bg.transform).sharedMaterial = Mat(theme + "Backdrop");
                }
                backgrounds.Add(new RenderManager.ThemeCFG { theme = theme, background = bg });
            }

            Transform particles = Go("Particles", follow).transform;
            ParticleSystem dust = Particle("Dust", particles), stars = Particle("Stars", particles), snow = Particle("Snow", particles);
            var render = Add<RenderManager>("RenderManager", null);
            render.backgroundArr = backgrounds.ToArray();
            // Immersion is the only theme set apart here, with fog colour scaled to 0.6 and a
            // normal fog end of 150; the other three keep RenderCFG's defaults.
            render.CFGArr = new[]
            {
                new RenderManager.RenderCFG { theme = Theme.Void }, new RenderManager.RenderCFG { theme = Theme.Hope },
                new RenderManager.RenderCFG { theme = Theme.Immersion, fogColorScale = 0.6f, normalFogEnd = 150f },
                new RenderManager.RenderCFG { theme = Theme.EX },
            };
            // Three entries each pair one system with one theme and an empty music list; the
            // fourth is keyed on the EX1 and EX2 tracks with an empty theme list.
            render.particleCFGArr = new[]
            {
                ThemeParticles(dust, Theme.Void), ThemeParticles(stars, Theme.Hope), ThemeParticles(snow, Theme.Immersion),
                // The track's own, beside the theme's: rain for EX.
                MusicParticles(Particle("Rain", particles), Track.EX1, Track.EX2),
            };
            // Red, orange, yellow, green, cyan, blue, purple, white: two ends of each slot's range.
            float[,] c =
            {
                { 1f, 0.2f, 0.2f, 1f, 0.3f, 0.35f }, { 1f, 0.5f, 0.15f, 1f, 0.6f, 0.25f }, { 1f, 0.85f, 0.2f, 0.95f, 1f, 0.3f },
                { 0.3f, 1f, 0.35f, 0.45f, 1f, 0.6f }, { 0.25f, 1f, 0.95f, 0.3f, 0.85f, 1f }, { 0.25f, 0.4f, 1f, 0.35f, 0.55f, 1f },
                { 0.6f, 0.3f, 1f, 0.85f, 0.3f, 1f }, { 0.92f, 0.92f, 0.95f, 1f, 1f, 1f },
            };
            // Row i of c gives limit1 from its first three numbers and limit2 from its last three,
            // and i also becomes the ColorTypeEnum value, so the rows follow that enum's order.
            // Row 0 gives (1, 0.2, 0.2) and (1, 0.3, 0.35). All eight are enabled.
            render.colorDefineArr = new RenderManager.ColorDefine[8];
            for (int i = 0; i < 8; i++)
                render.colorDefineArr[i] = new RenderManager.ColorDefine
                {
                    colorType = (RenderManager.ColorTypeEnum)i, enable = true,
                    limit1 = new Color(c[i, 0], c[i, 1], c[i, 2]), limit2 = new Color(c[i, 3], c[i, 4], c[i, 5]),
                };

            // The polar lights keep to the craft's z while flying.
            var lights = Add<FollowByGameStatus>("PolarLights", null);
            lights.followStatus = GameManager.GameStatusEnum.Gaming;
            for (int i = 0; i < 2; i++)
            {
                // Two lights 40 units ahead of the follower, rolled +30 and -30 degrees about z.
                var light = Add<PolarLight>("PolarLight" + (i + 1), lights.transform, 0, 0, 40, i == 0 ? 30 : -30);
                light.particle = Particle("Aurora", light.transform);
                // The Aurora system is the one given a renderer with a material here.
                light.particle.gameObject.AddComponent<ParticleSystemRenderer>().sharedMaterial = Mat("Aurora");
                light.smallStar = Particle("SmallStar", light.transform);
                light.bigStar = Particle("BigStar", light.transform);
                // Not playing on wake: PolarLight plays them only in Immersion flights.
                light.particle.Stop(); light.smallStar.Stop(); light.bigStar.Stop();
                // Only the first light has checkOther set; the values after it are the same for
                // both.
                light.checkOther = i == 0;
                light.colorValueL = 0.1f;
                light.appearProbobilityL = 0.3f;
                light.appearAccDelay = 10f;
            }
        }

        static RenderManager.ParticleCFG ThemeParticles(ParticleSystem particle, Theme theme)
        {
            // Theme entries carry an empty music array rather than null, and music entries an
            // empty theme array.
            return new RenderManager.ParticleCFG { theme = new[] { theme }, music = new Track[0], particleArr = new[] { particle } };
        }

        static RenderManager.ParticleCFG MusicParticles(ParticleSystem particle, params Track[] music)
        {
            return new RenderManager.ParticleCFG { basedOnMusic = true, theme = new Theme[0], music = music, particleArr = new[] { particle } };
        }

        // ---- the canvas and its widgets ----

        static void BuildCanvas(Transform prefabs)
        {
            // A second Canvas root, apart from the splash's, with UIManager on it.
            Transform canvas = MakeCanvas();
            var ui = canvas.gameObject.AddComponent<UIManager>();
            ui.uiMaterial = Mat("UI/Tint");
            ui.blurMaterial = Mat("UI/Blur");
            // The backdrop colour is black at 60% opacity.
            ui.shieldColor = new Color(0f, 0f, 0f, 0.6f);
            // VoyageText starts as "0.0KM" near the top (y 280) and DebugText starts empty near
            // the bottom (y -300).
            ui.voyageText = Label(canvas, "0.0KM", "VoyageText", 0, 280);
            ui.debugText = Label(canvas, "", "DebugText", 0, -300);
            // Collects the Image of each panel backdrop, including the Immersion one made inline,
            // for ui.shieldArr. The HintWidget's Shield is made with Btn directly and is not
            // collected.
            var shields = new List<Image>();

            // Panels are created in this order under the canvas; later siblings draw over earlier
            // ones.
            var main = Panel(canvas, "MainWidget").gameObject.AddComponent<MainWidget>();
            main.startBtn = Btn("StartBtn", main.transform, "Start", 0, -60);
            main.startBtn.gameObject.AddComponent<Animator>();
            // MainWidget holds the BookIcon object, and BookBtn is a child of it; the piece count
            // and particle sit under the same icon.
            main.bookIconBg = Rect("BookIcon", main.transform, -450, -200).gameObject;
            Btn("BookBtn", main.bookIconBg.transform);
            main.pieceCountText = Label(main.bookIconBg.transform, "", "PieceCount", 0, -50);
            main.bookParticle = Particle("BookParticle", main.bookIconBg.transform);
            // BookModel is a scene root, not part of the canvas.
            main.bookModel = Add<MeshRenderer>("BookModel", null).transform;
            main.zenIconBg = Icon(main.transform, "ZenIcon", "ZenBtn");
            main.zenBtnForShow = UI<Image>("ZenFlash", main.zenIconBg.transform).rectTransform;
            // ZenFlash starts inactive.
            main.zenBtnForShow.gameObject.SetActive(false);
            main.immersionIconBg = Icon(main.transform, "ImmersionIcon", "ImmersionBtn");
            main.googleIconBg = Icon(main.transform, "GoogleIcon", "GoogleBtn");
            // Settings and music are held as their Button, which GetComponentInChildren finds on
            // the child because the icon object itself has no Button; Zen, Immersion and Google
            // are held as the icon objects.
            main.settingsBtn = Icon(main.transform, "SettingsIcon", "SettingsBtn").GetComponentInChildren<Button>();
            main.MusicBtn = Icon(main.transform, "MusicIcon", "MusicBtn").GetComponentInChildren<Button>();
            // GuideBtn starts inactive.
            main.guideBtn = UI<Animator>("GuideBtn", main.transform, 0, -200).gameObject;
            main.guideBtn.SetActive(false);
            main.lAnchor = Rect("LAnchor", main.transform, -500, 0);
            main.rAnchor = Rect("RAnchor", main.transform, 500, 0);

            var game = Panel(canvas, "GameWidget").gameObject.AddComponent<GameWidget>();
            // A null label gives no Text child; PauseBtn sits at the top right (520, 280), and
            // PlayBtn at the centre.
            game.pauseBtn = Btn("PauseBtn", game.transform, null, 520, 280).gameObject;
            game.playBtn = Btn("PlayBtn", game.transform).gameObject;
            game.playBtn.AddComponent<CanvasGroup>();
            game.playBtn.AddComponent<Animator>();
            game.exitBtn = Btn("ExitBtn", game.transform, "Exit", 0, -120).gameObject;
            game.hint = Label(game.transform, "", "Hint", 0, 150);
            // Both fingers start transparent through Finger.
            game.leftFinger = Finger(game.transform, "LeftFinger");
            game.rightFinger = Finger(game.transform, "RightFinger");
            game.songCG = UI<CanvasGroup>("Song", game.transform, -420, 280);
            // The Song group starts transparent, with its icon and a Name label 80 units to the
            // right.
            game.songCG.alpha = 0f;
            game.songIcon = UI<Image>("Icon", game.songCG.transform);
            Label(game.songCG.transform, "", "Name", 80, 0);

            var set = Panel(canvas, "SettingWidget").gameObject.AddComponent<SettingWidget>();
            // Only the settings, book and zen shields get listeners here, each wired to a
            // UIManager method; the colour, music and immersion shields get none from this code.
            Shield(set.transform, shields).onClick.AddListener(ui.SettingsCGHide);
            set.languages = Add<ToggleGroup>("Languages", set.transform).gameObject;
            var lang = set.languages.GetComponent<ToggleGroup>();
            // Tgl with a ToggleGroup parent joins that group. English, Touch and High start on,
            // one per group.
            set.englishToggle = Tgl("English", lang, "English", true);
            set.simpleToggle = Tgl("Simplified", lang, "简体中文");
            set.traditionalToggle = Tgl("Traditional", lang, "繁體中文");
            set.portuguesBRToggle = Tgl("PortugueseBR", lang, "Português");
            set.russianToggle = Tgl("Russian", lang, "Русский");
            set.ukrainianToggle = Tgl("Ukrainian", lang, "Українська");
            var steer = Add<ToggleGroup>("Steering", set.transform);
            set.touchToggle = Tgl("Touch", steer, "Touch", true);
            set.secureTouchToggle = Tgl("SecureTouch", steer, "Secure touch");
            set.gyroToggle = Tgl("Gyro", steer, "Gyroscope");
            // YInverse is parented to the panel itself, so it joins no group and works on its own.
            set.yInverseToggle = Tgl("YInverse", set.transform, "Invert Y");
            set.sensitivitySlider = UI<Slider>("Sensitivity", set.transform);
            // Sensitivity ranges 0.2 to 2 and starts at 1.
            set.sensitivitySlider.minValue = 0.2f;
            set.sensitivitySlider.maxValue = 2f;
            set.sensitivitySlider.value = 1f;
            Label(set.sensitivitySlider.transform, "Sensitivity");
            var quality = Add<ToggleGroup>("Quality", set.transform);
            set.performanceToggle = Tgl("Performance", quality, "Performance");
            set.qualityToggle = Tgl("High", quality, "Quality", true);
            set.colorSettingButton = Btn("ColorSettingBtn", set.transform, "Colours");
            set.restoreButton = Btn("RestoreBtn", set.transform, "Restore purchases");
            set.aboutButton = Btn("AboutBtn", set.transform, "About");
            set.helpButton = Btn("HelpBtn", set.transform, "Help");
            // The version label starts empty.
            set.versionText = Label(set.transform, "", "Version", 0, -290);

            var colour = Panel(canvas, "ColorSettingWidget").gameObject.AddComponent<ColorSettingWidget>();
            Shield(colour.transform, shields);
            Toggle[] hues = new Toggle[8];
            string[] hueNames = { "Red", "Orange", "Yellow", "Green", "Cyan", "Blue", "Purple", "White" };
            for (int i = 0; i < 8; i++)
            {
                // Eight hue toggles, 120 apart from x -420 to 420 at y 150, all on at the start,
                // each with a CanvasGroup.
                hues[i] = Tgl(hueNames[i], colour.transform, hueNames[i], true, -420 + i * 120, 150);
                hues[i].gameObject.AddComponent<CanvasGroup>();
            }
            colour.redToggle = hues[0]; colour.orangeToggle = hues[1]; colour.yellowToggle = hues[2]; colour.greenToggle = hues[3];
            colour.cyanToggle = hues[4]; colour.blueToggle = hues[5]; colour.purpleToggle = hues[6]; colour.whiteToggle = hues[7];
            // The two range sliders are stacked, Saturation at y 0 and Value at y -100.
            colour.saturationSlider = MinMax(colour.transform, "Saturation", 0);
            colour.valueSlider = MinMax(colour.transform, "Value", -100);

            var music = Panel(canvas, "MusicWidget").gameObject.AddComponent<MusicWidget>();
            Shield(music.transform, shields);
            music.albumBtn = Btn("AlbumBtn", music.transform, "Album", 0, -270);
            // Content starts empty; the rows come from itemPrefab.
            music.content = Rect("Content", music.transform);
            music.itemPrefab = MusicItem(prefabs);
            // Three keys in each array, in the row order Void, Hope, EX.
            music.locKeyArr = new[] { "Music/VoidLocked", "Music/HopeLocked", "Music/EXLocked" };
            music.unlockLocKeyArr = new[] { "Music/Void", "Music/Hope", "Music/EX" };
            // The rain particle and its mask are prefabs under the inactive root.
            music.rainPrefab = Particle("Rain", prefabs);
            music.rainMask = UI<Image>("RainMask", prefabs).gameObject;

            var immersion = Panel(canvas, "ImmersionWidget").gameObject.AddComponent<ImmersionWidget>();
            // The Immersion backdrop is made with Btn and added to the list by hand.
            shields.Add(Btn("Shield", immersion.transform, null, 0, 0, 1136, 640).GetComponent<Image>());
            immersion.hintButton = Btn("HintBtn", immersion.transform, null, 500, 260);
            immersion.hintBg = Rect("HintBg", immersion.transform, 0, 76, 600, 200);
            Label(immersion.hintBg, "Immersion: a calm flight through a grey tunnel, with its own music and polar lights.");
            immersion.startBtn = Btn("StartBtn", immersion.transform, "Start", 0, -100);
            immersion.startBtn.gameObject.AddComponent<CanvasGroup>();
            immersion.startBtn.gameObject.AddComponent<Animator>();
            // Two 800 by 2 lines, both at the panel's centre.
            immersion.line1 = Rect("Line1", immersion.transform, 0, 0, 800, 2);
            immersion.line2 = Rect("Line2", immersion.transform, 0, 0, 800, 2);

            var book = Panel(canvas, "BookWidget").gameObject.AddComponent<BookWidget>();
            Shield(book.transform, shields).onClick.AddListener(ui.PostcardShieldClicked);
            book.summaryText = Label(book.transform, "", "Summary", 0, 200);
            book.contentText = Label(book.transform, "", "Content", 0, 0);
            book.pageText = Label(book.transform, "", "Page", 0, -250);
            book.prevBtn = Btn("PrevBtn", book.transform, "<", -450, 0);
            book.nextBtn = Btn("NextBtn", book.transform, ">", 450, 0);

            var zen = Panel(canvas, "ZenWidget").gameObject.AddComponent<ZenWidget>();
            Shield(zen.transform, shields).onClick.AddListener(ui.ZenShieldClicked);
            // The Zen panel holds only its backdrop and a Start button.
            zen.startBtn = Btn("StartBtn", zen.transform, "Start", 0, -100);

            var hint = Panel(canvas, "HintWidget").gameObject.AddComponent<HintWidget>();
            Btn("Shield", hint.transform, null, 0, 0, 1136, 640);
            // The hint's backdrop is a plain full-screen Btn with no listener added here.
            Label(hint.transform, "Hold a finger on each side of the screen to steer.");

            var indicator = Panel(canvas, "IndicatorWidget").gameObject.AddComponent<IndicatorWidget>();
            // The loading group starts transparent.
            indicator.loadingCG = UI<CanvasGroup>("Loading", indicator.transform);
            indicator.loadingCG.alpha = 0f;
            indicator.fadeInEase = Ease.OutQuad;
            indicator.fadeOutEase = Ease.InOutQuad;

            // Assigned last, after every panel has added its backdrop, in the order settings,
            // colours, music, immersion, book, zen.
            ui.shieldArr = shields.ToArray();
        }

        // A music screen row: a title with two marks, and two tracks with a preview button and a use toggle.
        static RectTransform MusicItem(Transform prefabs)
        {
            // The row is a prefab under the inactive root, 480 by 120, with a title flanked by two
            // 132-wide marks.
            RectTransform row = Rect("MusicRow", prefabs, 0, 0, 480, 120);
            Text title = Label(row, "");
            Rect("ImageL", title.transform, -116, 2, 132, 4).gameObject.AddComponent<Image>();
            Rect("ImageR", title.transform, 116, 2, 132, 4).gameObject.AddComponent<Image>();
            Transform cg = UI<CanvasGroup>("CG", row).transform;
            for (int i = 1; i <= 2; i++)
            {
                // Each toggle holds Border with a Checkmark inside, the MusicBG button with normal
                // and play icons, and a Label; the two toggles sit at x -120 and 120.
                Transform toggle = Rect("Toggle" + i, cg, i == 1 ? -120 : 120, -30);
                UI<Image>("Checkmark", UI<Image>("Border", toggle, -60).transform);
                Button bg = Btn("MusicBG", toggle);
                UI<Image>("NormalIcon", bg.transform);
                UI<Image>("PlayIcon", bg.transform);
                // The Label gets a Button so it can take a click as a path of its own,
                // .../Toggle1/Label.
                UI<Text>("Label", toggle, 60).gameObject.AddComponent<Button>();
            }
            return row;
        }

        static MinMaxSlider MinMax(Transform parent, string name, float y)
        {
            // The handles start at the two ends of the 400-wide slider, x -200 and 200, the same
            // width as Fill and its Gradient.
            var slider = UI<MinMaxSlider>(name, parent, 0, y, 400, 30);
            slider.minHandle = UI<MinMaxSliderHandle>("MinHandle", slider.transform, -200);
            slider.maxHandle = UI<MinMaxSliderHandle>("MaxHandle", slider.transform, 200);
            slider.fillTrans = Rect("Fill", slider.transform, 0, 0, 400, 10);
            UI<Image>("Gradient", slider.fillTrans, 0, 0, 400, 10);
            return slider;
        }

        static RectTransform Finger(Transform parent, string name)
        {
            var cg = UI<CanvasGroup>(name, parent);
            // Fingers start transparent, each with a Light image inside.
            cg.alpha = 0f;
            UI<Image>("Light", cg.transform);
            return (RectTransform)cg.transform;
        }

        static GameObject Icon(Transform parent, string name, string button)
        {
            // The icon object holds no Button itself; its Button is the one child made by Btn.
            RectTransform bg = Rect(name, parent);
            Btn(button, bg);
            return bg.gameObject;
        }

        static CanvasGroup Panel(Transform canvas, string name)
        {
            // A full 1136 by 640 panel that starts transparent and lets raycasts through, so none
            // of its controls take clicks until something changes these two values.
            var cg = UI<CanvasGroup>(name, canvas, 0, 0, 1136, 640);
            cg.alpha = 0f;
            cg.blocksRaycasts = false;
            return cg;
        }

        // A panel's full-screen backdrop: its first child, a button that closes the panel.
        static Button Shield(Transform panel, List<Image> shields)
        {
            // Each caller makes this before any other child of the panel, which is what keeps the
            // backdrop first and drawn behind the panel's controls.
            Button b = Btn("Shield", panel, null, 0, 0, 1136, 640);
            shields.Add(b.GetComponent<Image>());
            return b;
        }

        static Transform MakeCanvas()
        {
            // The Canvas and its CanvasScaler both use 1136 by 640 as the reference size.
            var canvas = UI<Canvas>("Canvas", null, 0, 0, 1136, 640);
            canvas.gameObject.AddComponent<CanvasScaler>().referenceResolution = new Vector2(1136, 640);
            return canvas.transform;
        }

        // ---- small makers ----

        static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, float rotZ = 0)
        {
            var go = new GameObject(name);
            // Parenting with worldPositionStays false keeps the local values set next relative to
            // the parent; a null parent leaves the object at the scene root. Only the z angle can
            // be set.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, z);
            go.transform.localEulerAngles = new Vector3(0, 0, rotZ);
            return go;
        }

        static T Add<T>(string name, Transform parent, float x = 0, float y = 0, float z = 0, float rotZ = 0) where T : Component
        {
            return Go(name, parent, x, y, z, rotZ).AddComponent<T>();
        }

        static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0, float w = 160, float h = 60)
        {
            // Adding a RectTransform to a new GameObject replaces its plain Transform; w and h
            // become sizeDelta, 160 by 60 by default.
            var rt = new GameObject(name).AddComponent<RectTransform>();
            rt.SetParent(parent, false);
            rt.anchoredPosition = new Vector2(x, y);
            rt.sizeDelta = new Vector2(w, h);
            return rt;
        }

        static T UI<T>(string name, Transform parent, float x = 0, float y = 0, float w = 160, float h = 60) where T : Component
        {
            return Rect(name, parent, x, y, w, h).gameObject.AddComponent<T>();
        }

        static Text Label(Transform parent, string text, string name = "Text", float x = 0, float y = 0)
        {
            // Labels are 600 wide, with the default height of 60.
            var t = UI<Text>(name, parent, x, y, 600);
            t.text = text;
            return t;
        }

        static Button Btn(string name, Transform parent, string label = null, float x = 0, float y = 0, float w = 160, float h = 60)
        {
            // Every button gets an Image, and a non-null label adds a child named Text.
            var b = UI<Button>(name, parent, x, y, w, h);
            b.gameObject.AddComponent<Image>();
            if (label != null) Label(b.transform, label);
            return b;
        }

        static Toggle Tgl(string name, Component parent, string label, bool on = false, float x = 0, float y = 0)
        {
            // Taking a Component lets callers pass either a ToggleGroup or a Transform; the cast
            // gives null for a plain Transform, which leaves the toggle ungrouped. Each toggle
            // also gets an Image and a label.
            var t = UI<Toggle>(name, parent.transform, x, y);
            t.gameObject.AddComponent<Image>();
            Label(t.transform, label);
            t.isOn = on;
            t.group = parent as ToggleGroup;
            return t;
        }

        static ParticleSystem Particle(string name, Transform parent) => Add<ParticleSystem>(name, parent);

        /// <summary>
        /// The shader is found by name, and the material takes that same name.
        /// </summary>
        static Material Mat(string name) => new Material(Shader.Find(name)) { name = name };

        /// <summary>
        /// A 4 by 4 texture that carries only its name.
        /// </summary>
        static Texture Tex(string name) => new Texture2D(4, 4) { name = name };

        static AudioClip Clip(string name) => new AudioClip { name = name };

        /// <summary>
        /// Each row pairs the theme that unlocks it with its two tracks.
        /// </summary>
        static AudioManager.MusicCFG MusicRow(Theme theme, Track a, Track b) => new AudioManager.MusicCFG { unlockedTheme = theme, musicArr = new[] { a, b } };
    }
}
