/*
 * Drives whole flights through the Fly scene and checks the rules they follow. FlightTests plays
 * flights through the UI, finger and tilt input, and checks scoring, pausing, the crash and ending
 * sequence, and the touch guide. FlightRuleTests uses reflection on private fields and methods,
 * along with altered level setups, to check how obstacles are placed, grouped and moved, and when
 * text spawns. Every test starts with Fly.Boot, which resets the engine, the profile and the
 * random seed. Because of that reset, each test can rely on static state such as Score, CurrStatus
 * and PlayerPrefs starting fresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;
using Xunit;
using static Weltavex.GameManager;
using static Weltavex.GameManager.GameStatusEnum;
using Guide = I2.Loc.ScriptLocalization.Guide;

namespace Weltavex.Tests
{
    public class FlightTests
    {
        static Transform Plane => PlaneController.Instance.transform;

        static void Fingers(float left, float right)
        {
            // Finger 0 sits on the left side of the screen and finger 1 on the right; only their
            // heights vary between calls.
            Input.SetFinger(0, new Vector2(480, left));
            Input.SetFinger(1, new Vector2(1440, right));
        }

        static bool Tap(string button) => Fly.Click("Canvas/GameWidget/" + button);

        /// <summary>
        /// Fly.Find fails the test with the path in its message when nothing is there, so a missing
        /// object is reported before GetComponent runs.
        /// </summary>
        static T At<T>(string path) => Fly.Find("Canvas/" + path).GetComponent<T>();

        static bool RunUntil(Func<bool> done, float seconds)
        {
            // Each second counts as 30 Engine.Step calls, and the loop stops early once done is
            // true. For example, a limit of 40 allows up to 1200 steps. done is checked once more
            // on return, so the result reflects the final frame.
            for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Step();
            return done();
        }

        [Fact]
        public void NormalFlightSteersScoresAndEndsByACrash()
        {
            Fly.Boot(3);
            Assert.True(Fly.Click("Canvas/MainWidget/StartBtn"));
            Engine.Run(1);
            Assert.Equal(Gaming, CurrStatus);
            Assert.False(At<CanvasGroup>("MainWidget").blocksRaycasts);
            Assert.True(At<CanvasGroup>("GameWidget").alpha > 0.9f);
            Assert.True(At<CanvasGroup>("GameWidget/Song").alpha > 0.3f);
            Assert.StartsWith("Void", At<Text>("GameWidget/Song/Name").text);
            // After one second of flight, the plane's z rounded to whole units equals gameZSpeed,
            // so it covers gameZSpeed units per second.
            Assert.Equal(PlaneController.Instance.gameZSpeed, Plane.position.z, 0);
            Assert.NotEqual(Vector2.zero, CurvedWorld_Controller.get.Bend);

            Fingers(810, 270);
            Engine.Run(0.5f);
            // DeltaAngle maps eulerAngles.z, which runs from 0 to 360, into the range -180 to 180.
            // A stored 300 therefore reads as -60.
            Assert.Equal(-60f, Mathf.DeltaAngle(0, Plane.eulerAngles.z), 0);
            Fingers(270, 810);
            Engine.Run(0.5f);
            Input.LiftAll();
            // Swapping the finger heights for the same half second brings the roll back to level,
            // to three decimals.
            Assert.Equal(0f, Mathf.DeltaAngle(0, Plane.eulerAngles.z), 3);
            Assert.True(RunUntil(() => Score >= 2 && CurvedWorld_Controller.get.Bend != Vector2.zero, 40));

            // Switching to gyro makes device acceleration steer instead of fingers. A y of 0.5
            // settles the plane at height 3 within a second.
            InputManager.InputType = InputManager.inputTypeEnum.Gyro;
            Input.SetAcceleration(new Vector3(0, 0.5f, 0));
            Engine.Run(1);
            Assert.Equal(3f, Plane.position.y, 0);
            Input.SetAcceleration(Vector3.zero);
            int score = Score;
            // With tilt released, the flight ends by a crash within 15 s, and no point is added
            // while it ends.
            Assert.True(RunUntil(() => CurrStatus != Gaming, 15));
            Assert.Equal(score, Score);
            Transform rig = FollowCamera.Instance.transform, cam = Camera.main.transform;
            // The camera rig is parented to the plane. After 1.6 s of the ending, its local z has
            // reached 0 while the camera is still away from its rest offset.
            Assert.Same(Plane, rig.parent);
            Engine.Run(1.6f);
            Assert.Equal(0f, rig.localPosition.z, 2);
            Assert.NotEqual(new Vector3(0, 1, -6), cam.localPosition);
            float fog = 0f;
            Assert.True(RunUntil(() =>
            {
                // The value kept is the fog end distance on the last Ending frame. The check below
                // it requires that value to have dropped to between 0.1 and 1 before Idle.
                if (CurrStatus == Ending) fog = RenderSettings.fogEndDistance;
                return CurrStatus == Idle;
            }, 0.5f));
            Assert.InRange(fog, 0.1f, 1f);
            Assert.Equal(new Vector3(0, 1, -6), cam.localPosition);
            Engine.Run(1);
            Assert.True(At<CanvasGroup>("MainWidget").blocksRaycasts);
            // On a first flight, the crash score becomes the high score and the flight count
            // becomes 1. The total voyage also equals the single voyage, which the text shows with
            // one decimal followed by KM.
            Assert.Equal(score, PlayerPrefs.GetInt("HighestScore"));
            Assert.Equal(1, PlayerPrefs.GetInt("FlightCount"));
            Assert.Equal(SingleVoyage, Voyage, 4);
            Assert.Equal(Voyage.ToString("F1") + "KM", At<Text>("VoyageText").text);
        }

        [Fact]
        public void CraftHeldUpwardCannotFlyRoundTheObstacles()
        {
            Fly.Boot(3);
            Fly.Click("Canvas/MainWidget/StartBtn");
            // Both fingers at 1000 hold the craft climbing. The flight must still end within 60 s,
            // with the plane above 50 and no more than 2 points, so obstacles cannot be passed by
            // flying over them.
            Fingers(1000, 1000);
            Assert.True(RunUntil(() => CurrStatus != Gaming, 60));
            Assert.True(Plane.position.y > 50f && Score <= 2, Plane.position + " score " + Score);
        }

        [Fact]
        public void PauseStopsTheFlightPlayResumesAndExitEndsIt()
        {
            Fly.Boot(5);
            Fly.Click("Canvas/MainWidget/StartBtn");
            Engine.Run(2);
            Assert.False(At<Button>("GameWidget/ExitBtn").gameObject.activeSelf);
            // The first spawned obstacle is given a rotation so the test can check that its roll
            // freezes while paused and changes after resuming.
            PlaneCollision spinner = CollisionSpawner.spawnList[0];
            spinner.SetRot(40f);
            Assert.True(Tap("PauseBtn"));
            Assert.Equal(0f, Time.timeScale);
            // Once paused, the pause button no longer receives a click.
            Assert.False(Tap("PauseBtn"));
            float z = Plane.position.z, roll = spinner.transform.eulerAngles.z;
            Engine.Run(1);
            // A timeScale of 0 freezes both the plane's z and the obstacle's roll exactly.
            Assert.Equal(z, Plane.position.z);
            Assert.Equal(roll, spinner.transform.eulerAngles.z);
            Assert.True(Tap("PlayBtn"));
            Engine.Run(1);
            Assert.False(At<Button>("GameWidget/PlayBtn").gameObject.activeSelf);
            // After a second of play, the plane has moved more than 10 units further on.
            Assert.True(Plane.position.z > z + 10);
            Assert.NotEqual(roll, spinner.transform.eulerAngles.z);

            Tap("PauseBtn");
            // An exit tap made straight after pausing leaves the flight running and the play
            // button fully shown. Only after another 0.6 s is the exit tap received, and it moves
            // the status to Ending.
            Tap("ExitBtn");
            Engine.Run(0.5f);
            Assert.Equal(Gaming, CurrStatus);
            Assert.Equal(1f, At<CanvasGroup>("GameWidget/PlayBtn").alpha);
            Engine.Run(0.6f);
            Assert.True(Tap("ExitBtn"));
            Assert.Equal(Ending, CurrStatus);
            Engine.Run(2.1f);
            // The ending takes about 2 s before Idle, and an exited flight still counts once in
            // FlightCount.
            Assert.Equal(Idle, CurrStatus);
            Assert.Equal(1, PlayerPrefs.GetInt("FlightCount"));
        }

        [Fact]
        public void TouchGuideFlightPassesEveryGuideObstacle()
        {
            Fly.Boot(9);
            // The touch guide is started from Settings and then Help, not from the start button.
            Fly.Click("Canvas/MainWidget/SettingsIcon/SettingsBtn");
            Engine.Run(1);
            Assert.True(Fly.Click("Canvas/SettingWidget/HelpBtn"));
            Engine.Run(1);
            Assert.Equal(GameTypeEnum.TouchGuide, CurrGameType);
            Text hint = At<Text>("GameWidget/Hint");
            Assert.Equal(Guide.CannotInput, hint.text);
            KTransform.SimpleTrans[] guide = CollisionSpawner.Instance.guideCollisionArr;
            var hints = new List<string>();
            var fingerY = new HashSet<float>();
            var left = At<RectTransform>("GameWidget/LeftFinger");
            float roll = 0f;
            Assert.True(RunUntil(() =>
            {
                // Each step, the loop records a hint only when the text changes, every height of
                // the animated left finger, and the largest roll so far. It ends once every guide
                // obstacle has been scored or the flight stops.
                if (hints.LastOrDefault() != hint.text) hints.Add(hint.text);
                fingerY.Add(left.anchoredPosition.y);
                roll = Mathf.Max(roll, Mathf.Abs(Mathf.DeltaAngle(0, Plane.eulerAngles.z)));
                return Score == guide.Length || CurrStatus != Gaming;
            }, 60));
            Assert.Equal(Gaming, CurrStatus);
            // The guide shows these five hints, each once and in this order, with no crash before
            // the end.
            Assert.Equal(new[] { Guide.CannotInput, Guide.Up, Guide.Down, Guide.Left, Guide.Right }, hints);
            Assert.True(fingerY.Count > 10);
            Assert.True(roll > 20f, "rolled " + roll);
            for (int i = 0; i < guide.Length; i++)
            {
                // The i-th spawned obstacle must stand at the height and roll of the i-th guide
                // entry.
                Transform t = CollisionSpawner.spawnList[i].transform;
                Assert.Equal(guide[i].pos.y, t.position.y, 3);
                Assert.Equal(0f, Mathf.DeltaAngle(guide[i].rot.z, t.eulerAngles.z), 2);
            }
            // About 3.5 s after the last guide obstacle, the guide switches off, its finger fades
            // out, and finger input lifts the plane by 3 in half a second.
            Engine.Run(3.5f);
            Assert.False(ShowTouchGuide);
            Assert.Equal(Guide.GuideHint, hint.text);
            Assert.Equal(0f, left.GetComponent<CanvasGroup>().alpha);
            float y = Plane.position.y;
            Fingers(1000, 1000);
            Engine.Run(0.5f);
            Assert.Equal(y + 3f, Plane.position.y, 0);
        }
    }

    public class FlightRuleTests
    {
        /// <summary>
        /// GetField and GetMethod return null for a missing name, so a renamed member makes these
        /// helpers throw rather than read a default.
        /// </summary>
        const BindingFlags Own = BindingFlags.NonPublic | BindingFlags.Instance;
        static T Get<T>(object o, string f) => (T)o.GetType().GetField(f, Own).GetValue(o);
        static void Set(object o, string f, object v) => o.GetType().GetField(f, Own).SetValue(o, v);
        static void Call(object o, string m) => o.GetType().GetMethod(m, Own).Invoke(o, null);

        /// <summary>
        /// Collects every obstacle prefab of every level from its normal, difficult and last
        /// arrays, with each counted once.
        /// </summary>
        static IEnumerable<PlaneCollision> Prefabs => CollisionContainer.Instance.levelArr
            .SelectMany(l => l.normalArr.Concat(l.difficultArr).Concat(l.lastArr)).Distinct();

        static PlaneCollision Prefab<T>() => Prefabs.First(p => p is T);

        // A flight that no obstacle can end: the obstacles it met, as (kind, slot in its group, z).
        static List<(string kind, int slot, float z)> LongFlight(int seed, float seconds, Action setup = null)
        {
            Fly.Boot(seed);
            setup?.Invoke();
            Fly.Click("Canvas/MainWidget/StartBtn");
            // Disabling the plane's sphere collider is what lets the flight run for the full time;
            // the flight is then asserted to still be Gaming.
            PlaneController.Instance.GetComponent<SphereCollider>().enabled = false;
            Engine.Run(seconds);
            Assert.Equal(Gaming, CurrStatus);
            // The slot is the integer after the first ';' in the obstacle's name; a name such as
            // "X;3" gives slot 3.
            return CollisionSpawner.spawnList.Select(c => (c.GetType().Name, int.Parse(c.name.Split(';')[1]), c.transform.position.z)).ToList();
        }

        [Fact]
        public void ObstaclesStandOnTheBeatsAndWrapWithTheSong()
        {
            var met = LongFlight(4, 100);
            List<MusicData.Beat> beats = AudioManager.MusicData.beatList;
            float speed = PlaneController.Instance.gameZSpeed, length = AudioManager.MusicData.length;
            // At least one obstacle lies before spawnZForward, and at least one lies more than a
            // song length plus 1 s ahead, so the song has looped.
            Assert.Contains(met, m => m.z < CollisionSpawner.Instance.spawnZForward);
            Assert.Contains(met, m => m.z / speed > length + 1);
            foreach (var m in met)
            {
                // z divided by speed is the time at which the plane reaches the obstacle, folded
                // into one song loop. For example, with speed 10 and length 60, z 650 gives 65 s,
                // which becomes 5.
                float t = m.z / speed % length;
                // An obstacle may sit up to 0.051 s before a beat, but no more than 0.001 s after
                // it.
                Assert.Contains(beats, b => t > b.time - 0.051f && t < b.time + 0.001f);
            }
            // The opening sits off the flight line along the obstacle's own up axis, on either side.
            var sides = new HashSet<bool>();
            // Only obstacles with a rotating part, or with a rotateSpeed of zero, are checked.
            foreach (PlaneCollision c in CollisionSpawner.spawnList.Where(c => c.rotateTrans != null || Get<float>(c, "rotateSpeed") == 0))
            {
                // The offset runs from the flight line (x 0, y 0) to the obstacle. Its length must
                // equal its component along the obstacle's up axis, so the offset lies wholly on
                // that axis.
                Vector3 offset = c.transform.position - new Vector3(0, 0, c.transform.position.z);
                float along = Vector3.Dot(offset, c.transform.up);
                Assert.Equal(offset.magnitude, Mathf.Abs(along), 3);
                // Rotation leaves float error on an opening at the 1-unit limit.
                Assert.InRange(Mathf.Abs(along), 0.9999f, 5.0001f);
                sides.Add(along > 0);
            }
            Assert.Equal(2, sides.Count);
        }

        [Fact]
        public void GroupsEndWithALastObstacleAndOnlyLateSlotsAreDifficult()
        {
            var met = LongFlight(6, 80, () =>
            {
                // A single level with one kind each for normal, difficult and last slots makes the
                // kinds readable from the names. Zero text distances keep text from taking any
                // slots, and a fullProgressScore of 10 sets the score scale used below.
                Instance.fullProgressScore = 10;
                CollisionSpawner.Instance.textZ = CollisionSpawner.Instance.textSpawnDistance = 0;
                CollisionContainer.Instance.levelArr = new[] { new CollisionContainer.Level
                {
                    spawnDistanceL = 20, spawnDistanceH = 25, normalArr = new[] { Prefab<GapNormal>() },
                    difficultArr = new[] { Prefab<GapDouble>() }, lastArr = new[] { Prefab<HoleRound>() },
                } };
                CollisionContainer.Instance.RefreshLevelList();
            });
            // A group's size and difficult slots come from the score when the group before it ended.
            var starts = Enumerable.Range(0, met.Count).Where(i => met[i].slot == 0).ToList();
            Assert.True(starts.Count > 5);
            for (int g = 0; g + 1 < starts.Count; g++)
            {
                int a = starts[g], n = starts[g + 1] - a;
                // The score counted is the number of obstacles already passed when the previous
                // group's last obstacle spawned, meaning those more than spawnZForward behind it.
                int score = a == 0 ? 0 : met.Count(m => m.z < met[a - 1].z - CollisionSpawner.Instance.spawnZForward);
                // Lerp clamps its parameter, so scores of 0, 5 and 10 or more give 1, 2 and 3
                // difficult slots.
                int d = (int)Mathf.Lerp(1, 3, score / 10f);
                Assert.InRange(n, 4 + d, 6 + d);
                Assert.Equal(nameof(HoleRound), met[a + n - 1].kind);
                for (int k = 0; k < n - 1; k++)
                    Assert.True(met[a + k].slot == k && (met[a + k].kind == nameof(GapNormal) || k >= n - d));
            }
            Assert.Contains(met, m => m.kind == nameof(GapDouble));
        }

        [Fact]
        public void TextChanceGrowsUntilTheGuaranteeAndNoPieceForcesText()
        {
            Fly.Boot(2);
            Fly.Click("Canvas/MainWidget/StartBtn");
            Engine.Run(1);
            CollisionSpawner s = CollisionSpawner.Instance;
            bool GroupEnd(float? chance = null)
            {
                // Setting the index to the group count minus one makes TextSpawnCheck treat the
                // current group as ending, without waiting for the flight.
                Set(s, "_collisionCountIndex", Get<int>(s, "_collisionCount") - 1);
                if (chance.HasValue) Set(s, "_currTextChance", chance.Value);
                Call(s, "TextSpawnCheck");
                return Get<bool>(s, "_spawnTextFlag");
            }
            // With no piece unlocked yet, text spawns even at a chance of 0.
            Assert.True(GroupEnd(0f));
            CurrGameType = GameTypeEnum.TouchGuide;
            // The touch guide never spawns text, even at a chance of 1.
            Assert.False(GroupEnd(1f));
            CurrGameType = GameTypeEnum.Normal;
            Assert.True(PiecesManager.UnlockPiece("Void_01"));
            for (int n = 1; n <= 5; n++)
            {
                if (n > 1) Assert.False(GroupEnd(0f));
                Assert.Equal(n, PlayerPrefs.GetInt("CurrNoGuaranteeCount"));
                // Each group end without text raises CurrNoGuaranteeCount by one. The chance moves
                // to 0.3 plus 0.1 per miss, so 1 gives 0.4 and 4 gives 0.7, and the fifth miss
                // makes it 1.
                Assert.Equal(n < 5 ? 0.3f + 0.1f * n : 1f, Get<float>(s, "_currTextChance"), 4);
            }
            // When text spawns at the guaranteed chance, the miss count and chance reset to 0, and
            // the next spawn gap becomes textSpawnDistance.
            Assert.True(GroupEnd());
            Assert.Equal(0, PlayerPrefs.GetInt("CurrNoGuaranteeCount"));
            Assert.Equal(0f, Get<float>(s, "_currTextChance"));
            Assert.Equal(s.textSpawnDistance, Get<float>(s, "_spawnDistance"));
        }

        // Whether a point of the obstacle's own plane (x, y) lies in one of its shown parts.
        static bool Solid(PlaneCollision c, string xy)
        {
            // Takes a point in the obstacle's local plane at z 0, moves it into each child box's
            // local space and tests it against half the box size on each axis.
            float[] v = xy.Split(',').Select(float.Parse).ToArray();
            Vector3 p = c.transform.TransformPoint(new Vector3(v[0], v[1], 0));
            return c.GetComponentsInChildren<BoxCollider>().Any(b =>
            {
                Vector3 l = b.transform.InverseTransformPoint(p) - b.center;
                return Mathf.Abs(l.x) <= b.size.x / 2 && Mathf.Abs(l.y) <= b.size.y / 2 && Mathf.Abs(l.z) <= b.size.z / 2;
            });
        }

        // "free points|solid points"
        static bool Fits(PlaneCollision c, string spec) =>
            spec.Split('|')[0].Split(' ').All(p => !Solid(c, p)) && spec.Split('|')[1].Split(' ').All(p => Solid(c, p));

        /// <summary>
        /// Each spec checks that points at 1.4 from the centre are free and points at 1.6 are
        /// solid, which brackets an opening edge at 1.5. Gap also requires x 20 to be free, so the
        /// bars are finite; Rect runs to 4.5 in y.
        /// </summary>
        const string Gap = "0,1.4 0,-1.4 20,0|0,1.6 0,-1.6", Hole = "1.4,0 -1.4,0 0,1.4 0,-1.4|1.6,0 -1.6,0 0,1.6 0,-1.6",
            Rect = "1.4,0 -1.4,0 0,4.4 0,-4.4|1.6,0 -1.6,0 0,4.6 0,-4.6";

        // Each kind inited with an opening of half size 1.5 and 100 units ahead: its parts as they
        // first stand, and (for the moving ones) as they stand at some time in the next 7 s.
        static readonly (Type kind, string first, string later)[] Kinds =
        {
            (typeof(GapNormal), Gap, null), (typeof(WaveUnit), Gap, null),
            (typeof(GapCross), Gap, "1.4,5 -1.4,-5|1.6,5 -1.6,-5"),
            (typeof(GapDouble), "0,-1.6 0,-2.9|0,0.1 0,-3.1 0,3.1", "0,0.1 0,2.9|0,-0.1 0,3.1"),
            (typeof(GapClosing), "0,4.9 0,-4.9|0,5.1 0,-5.1", Gap),
            (typeof(HoleRound), Hole, null), (typeof(LaserFixed), Hole, null), (typeof(HoleRect), Rect, null),
            (typeof(HoleClosing), "3.9,0 -3.9,0 0,6.9 0,-6.9|4.1,0 -4.1,0 0,7.1 0,-7.1", Rect),
            (typeof(LaserRect), "2.9,0 -2.9,0 0,2.9 0,-2.9|3.1,0 -3.1,0 0,3.1 0,-3.1", null),
            (typeof(Roller), "0,2.4 0,-10 10,0|0,2.6 10,5", null),
            (typeof(Flow), Gap, null), (typeof(RandomCollision), "0,0 0,1.4 1.4,0|1.6,1.6 -1.6,-1.6", null),
        };

        [Fact]
        public void EachObstacleKindPlacesAndMovesItsParts()
        {
            Fly.Boot(8);
            // The kind list and the set of prefab types used by the levels must name the same
            // types.
            Assert.Equal(Kinds.Select(k => k.kind).OrderBy(t => t.Name), Prefabs.Select(p => p.GetType()).OrderBy(t => t.Name));
            var live = Kinds.Select(k => KPool.Spawn(Prefabs.First(p => p.GetType() == k.kind), new Vector3(0, 0, 100), Quaternion.identity)).ToList();
            var moved = new HashSet<Type>();
            float sway = 0f;
            for (int i = 0; i < Kinds.Length; i++)
            {
                // The second argument is the opening half size of 1.5 that the specs in Kinds are
                // built around.
                live[i].Init(1f, 1.5f, 0f);
                Assert.True(Fits(live[i], Kinds[i].first), Kinds[i].kind.Name);
            }
            // The last kind, RandomCollision, keeps its variants under rotateTrans, and exactly
            // one of them is active.
            Transform variants = live.Last().rotateTrans;
            Assert.Single(Enumerable.Range(0, variants.childCount), k => variants.GetChild(k).gameObject.activeSelf);
            // 210 steps make up the 7 s that the later specs allow, and a kind counts as moved
            // once its later spec fits on any frame.
            for (int f = 0; f < 210; f++)
            {
                Engine.Step();
                for (int i = 0; i < Kinds.Length; i++)
                    if (Kinds[i].later != null && Fits(live[i], Kinds[i].later))
                        moved.Add(Kinds[i].kind);
                // Index 11 is Flow; the test records the largest distance its moving part drifts
                // from its rest position.
                sway = Mathf.Max(sway, live[11].rotateTrans.localPosition.magnitude);
            }
            Assert.Equal(Kinds.Where(k => k.later != null).Select(k => k.kind), moved.OrderBy(t => Array.FindIndex(Kinds, k => k.kind == t)));
            // The drift must be real but stay within 1.5 times root 2, roughly 2.12.
            Assert.InRange(sway, 0.1f, 1.5f * Mathf.Sqrt(2f));
            foreach (PlaneCollision c in live)
            {
                // SetRot turns rotateTrans when there is one, and otherwise the obstacle itself,
                // by 45 degrees within a second, measured relative to where it started.
                Transform t = c.rotateTrans ?? c.transform;
                float z = t.eulerAngles.z;
                c.SetRot(45f);
                Engine.Run(1);
                Assert.Equal(45f, Mathf.DeltaAngle(z, t.eulerAngles.z), 1);
            }
        }
    }
}
