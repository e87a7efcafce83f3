/*
 * Chases the target in FixedUpdate in every status except Ending. Idle detaches the rig and resets
 * it to the origin. Ending parents it to the plane, applies the static CameraZ and CameraRotZ as a
 * local offset, and tweens back to the plane's origin over 1.5 s. Shake shakes the main camera,
 * and ShakeEndCallback restores the local position captured in Start.
 */
using DG.Tweening;
using UnityEngine;

namespace Weltavex
{
    public class FollowCamera:MonoBehaviour
    {
        public Transform target;
        public float posZLerp = 0.3f;
        public float posXYLerp = 0.5f;
        public float rotLerp = 0.3f;

        private Transform _cam;
        private Vector3 _camLocalPos;
        private Vector3 _tempPos;

        public static float CameraZ;
        public static float CameraRotZ;

        public static FollowCamera Instance;

        void GameStatusChangeHandler(GameManager.GameStatusEnum status)
        {
            switch (status)
            {
                case GameManager.GameStatusEnum.Idle:
                    transform.parent = null;
                    transform.position = Vector3.zero;
                    transform.rotation = Quaternion.identity;
                    break;
                case GameManager.GameStatusEnum.Gaming:

                    break;
                case GameManager.GameStatusEnum.Ending:
                    transform.parent = PlaneController.Instance.transform;
                    transform.localPosition=new Vector3(0,0,CameraZ);
                    transform.localEulerAngles=new Vector3(0,0,CameraRotZ);
                    transform.DOLocalMoveZ(0, 1.5f);
                    // SetUpdate(true) makes this rotation tween ignore Time.timeScale.
                    transform.DOLocalRotate(Vector3.zero, 1.5f).SetUpdate(true);
                    break;
            }
        }

        public void Shake(float strength)
        {
            // Shakes for endDuration with vibrato 50 and randomness 180, fading out, and ignores
            // Time.timeScale.
            _cam.DOShakePosition(GameManager.Instance.endDuration, strength, 50, 180, false, true).SetUpdate(true);
        }

        public void ShakeEndCallback()
        {
            _cam.DOKill(false);
            _cam.localPosition = _camLocalPos;
        }

        void Start()
        {
            Instance = this;
            GameManager.GameStatusChange += GameStatusChangeHandler;
            _cam = Camera.main.transform;
            _camLocalPos = _cam.localPosition;
        }

        void OnDestroy()
        {
            GameManager.GameStatusChange -= GameStatusChangeHandler;
        }

        void FixedUpdate()
        {
            if (target != null&&GameManager.CurrStatus!= GameManager.GameStatusEnum.Ending)
            {
                _tempPos = transform.position;
                // Each fixed step closes a fixed fraction of the gap; with 0.5, a gap of 4 becomes
                // 2 and then 1.
                _tempPos.x = Mathf.Lerp(_tempPos.x, target.position.x, posXYLerp);
                _tempPos.y = Mathf.Lerp(_tempPos.y, target.position.y, posXYLerp);
                _tempPos.z = Mathf.Lerp(_tempPos.z, target.position.z, posZLerp);
                transform.position = _tempPos;
                transform.localRotation = Quaternion.Lerp(transform.localRotation, target.localRotation, rotLerp);
            }
        }
    }

}
