using UnityEngine;

namespace Weltavex
{
    /// <summary>
    /// The player's craft. While Gaming it flies along +Z at gameZSpeed, rolls and moves along its
    /// own up axis by the steering input, scores each obstacle it passes and ends the flight when
    /// it touches one. Idle puts it back at the origin.
    /// </summary>
    public class PlaneController : MonoBehaviour
    {
        // class properties //
        public static PlaneController Instance;
        // Forward speed of the flight, units per second.
        public static float CurrSpeed;

        // insepctors //
        public float gameZSpeed = 16f;
        // Degrees per second of roll at full input.
        public float rotationSpeed = 120f;
        // Units per second along the craft's up axis at full input.
        public float yMoveSpeed = 6f;
        public float shakeStrength = 0.5f;
        public Renderer planeRenderer;
        // One texture per theme, indexed by the last unlocked theme (Void first).
        public Texture[] themeTextureArr;

        // class functions //
        /// <summary>
        /// Dresses the craft in the texture of the last unlocked theme.
        /// </summary>
        public void CheckPlaneTexture()
        {
            if (planeRenderer == null || themeTextureArr == null || themeTextureArr.Length == 0)
            {
                return;
            }
            int index = Mathf.Clamp((int)PiecesManager.LastUnlockedTheme, 0, themeTextureArr.Length - 1);
            planeRenderer.material.mainTexture = themeTextureArr[index];
        }

        private void GameStatusChangeHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                case GameManager.GameStatusEnum.Idle:
                    transform.position = Vector3.zero;
                    transform.rotation = Quaternion.identity;
                    break;
                case GameManager.GameStatusEnum.Gaming:
                    CurrSpeed = gameZSpeed;
                    break;
            }
        }

        /// <summary>
        /// The obstacle the craft meets next is the one at CollisionSpawner.CurrCollisionIndex.
        /// currCollision is that obstacle, except after the craft has passed every spawned one:
        /// it then keeps the passed one until the next pass refreshes it, so the list is read
        /// here and each obstacle counts once.
        /// </summary>
        private void PassCheck()
        {
            int index = CollisionSpawner.CurrCollisionIndex;
            if (index < CollisionSpawner.spawnList.Count &&
                transform.position.z > CollisionSpawner.spawnList[index].transform.position.z)
            {
                GameManager.Score++;
                CollisionSpawner.Instance.RefreshCurrCollision();
            }
        }

        private void ShakeEnd(WSimpleBundle bundle)
        {
            FollowCamera.Instance.ShakeEndCallback();
        }

        // inherited functions //
        private void Awake()
        {
            Instance = this;
            CurrSpeed = gameZSpeed;
            GameManager.GameStatusChange += GameStatusChangeHandler;
        }

        private void FixedUpdate()
        {
            if (GameManager.CurrStatus != GameManager.GameStatusEnum.Gaming)
            {
                return;
            }
            // x rolls (positive turns clockwise as seen from behind), y moves along the craft's up.
            Vector2 input = GameManager.ShowTouchGuide ? GameWidget.GuideInput : InputManager.GetInput();
            float deltaTime = Time.deltaTime;
            transform.Rotate(Vector3.forward, -input.x * rotationSpeed * deltaTime);
            Vector3 move = transform.up * (input.y * yMoveSpeed * deltaTime);
            move.z += gameZSpeed * deltaTime;
            transform.position += move;
            // One unit is one metre.
            GameManager.SingleVoyage += gameZSpeed * deltaTime / 1000f;
            PassCheck();
        }

        /// <summary>
        /// Any enabled collider of an active obstacle ends the flight. The camera rig keeps its
        /// place behind the craft for the Ending move, and the camera shakes until Idle.
        /// </summary>
        private void OnTriggerEnter(Collider other)
        {
            if (GameManager.CurrStatus != GameManager.GameStatusEnum.Gaming)
            {
                return;
            }
            // The parts carry the colliders; the obstacle's script sits on a parent.
            Transform trans = other.transform;
            PlaneCollision collision = null;
            while (trans != null && collision == null)
            {
                collision = trans.GetComponent<PlaneCollision>();
                trans = trans.parent;
            }
            if (collision == null || !collision.activeFlag)
            {
                return;
            }
            Transform rig = FollowCamera.Instance.transform;
            FollowCamera.CameraZ = transform.InverseTransformPoint(rig.position).z;
            FollowCamera.CameraRotZ = Mathf.DeltaAngle(transform.eulerAngles.z, rig.eulerAngles.z);
            GameManager.End("Crash");
            FollowCamera.Instance.Shake(shakeStrength);
            WTimerManager.AddTimer(GameManager.Instance.endDuration, ShakeEnd, this, true);
        }
    }
}
