/*
 * Base class for every obstacle. Init turns colliders on, resets the rotation child and rolls a
 * scale, but only on an inactive object. SetDisactive turns colliders off, except any on layer 9.
 * SetRot picks or reuses a spin speed. FixedUpdate spins active obstacles and, for the Rotate
 * type, pulls them toward the plane's X and Y while they are still far away.
 */
using DG.Tweening;
using UnityEngine;

namespace Weltavex
{
    public class PlaneCollision : MonoBehaviour
    {
        public enum collisionShapeEnum { Rect, Round, Triangle, Null }

        public enum collisionTypeEnum { Gap, Hole, Air, Laser, StickRoller, LaserWave, StickWave, Flow }

        public enum rotateTypeEnum { Stay, Rotate, RotateUnlimited }

        public collisionTypeEnum collisionType;
        public collisionShapeEnum collisionShape;
        public rotateTypeEnum rotateType;
        public int codeName;

        /// <summary>
        /// Assigned by CollisionSpawner from its running spawn count.
        /// </summary>
        [HideInInspector]
        public int id;
        /// <summary>
        /// Child that spins and scales instead of the whole object when set.
        /// </summary>
        public Transform rotateTrans;
        /// <summary>
        /// Subtracted from the spawn distance when the arrival time passed to Init is worked out.
        /// </summary>
        public float thickness = 1f;
        public bool showThroughFX = true;

        // 是否激活物体
        [HideInInspector]
        public bool activeFlag;
        // 物体旋转速度范围
        public float rotSpeedRangeL;
        public float rotSpeedRangeH;
        [Range(0f, 1f)]
        public float rotProbability;
        // 物体旋转方向
        public Vector3 rotateAxis = Vector3.forward;
        // 物体旋转几率是否随着进度增加而增加
        public bool rotProAffectedByProgress = true;
        public bool rotateFollowDamp;
        public float rotateFollowDistance = 80f;

        /// <summary>
        /// Init picks a uniform scale in this range for rotateTrans. With both at 1 the scale stays
        /// 1.
        /// </summary>
        public float scaleLimitLow = 1f;
        public float scaleLimitHigh = 1f;

        protected float rotateSpeed;
        protected Vector3 rotateAnchor;

        /// <summary>
        /// Lerp factor per FixedUpdate for following the plane. Init sets it to 0.3, and a tween
        /// can drive it to 0.
        /// </summary>
        float _followDamp;
        bool _followDampChangeFlag;

        // 初始化关卡
        public virtual void Init(float centerDis, float halfY, float duration)
        {
            // 激活碰撞体
            if (activeFlag == false)
            {
                // The activeFlag guard keeps a second Init call from redoing the reset and the
                // scale roll.
                Collider[] colliders = GetComponentsInChildren<Collider>();
                for (int i = 0; i < colliders.Length; i++)
                {
                    colliders[i].enabled = true;
                }
                activeFlag = true;
                if (rotateTrans != null)
                {
                    rotateTrans.localEulerAngles = Vector3.zero;
                    rotateTrans.localScale = Vector3.one * Random.Range(scaleLimitLow, scaleLimitHigh);
                }
                _followDamp = 0.3f;
                _followDampChangeFlag = false;
            }
        }

        public virtual void SetDisactive()
        {
            if (activeFlag == true)
            {
                Collider[] colliders = GetComponentsInChildren<Collider>();
                for (int i = 0; i < colliders.Length; i++)
                {
                    // Colliders on layer 9 stay enabled after deactivation.
                    if (colliders[i].gameObject.layer != 9)
                        colliders[i].enabled = false;
                }
                activeFlag = false;
            }
        }

        /// <summary>
        /// 旋转方向设置
        /// </summary>
        public float SetRot(float rotSpeed)
        {
            // A nonzero speed is reused as given. Zero rolls a new speed: spin with chance
            // rotProbability, scaled by progress when enabled, at a random speed in range and a
            // random sign. Example: 0.5 at progress 0.4 gives a 0.2 chance. The return is 0 when
            // no spin was rolled.
            if (rotSpeed != 0)
            {
                rotateSpeed = rotSpeed;
            }
            else
            {
                rotateSpeed = 0f;
                float rotPro = rotProbability;
                if (rotProAffectedByProgress)
                {
                    rotPro *= GameManager.Progress;
                }
                if (Random.Range(0f, 1f) < rotPro)
                {
                    rotateSpeed = Random.Range(rotSpeedRangeL, rotSpeedRangeH);
                    rotateSpeed *= Random.Range(0, 2) == 1 ? 1 : -1;
                }
            }
            if (rotateSpeed != 0f)
            {
                // A zero rotateAxis means a random axis from inside the unit sphere is used.
                if (rotateAxis == Vector3.zero)
                {
                    rotateAnchor = Random.insideUnitSphere;
                }
                else
                {
                    rotateAnchor = rotateAxis;
                }
            }
            return rotateSpeed;
        }

        public virtual void FixedUpdate()
        {
            // Skips inactive or non-spinning obstacles and any zero time step.
            if (activeFlag == true &&
                rotateSpeed != 0f &&
                Time.deltaTime > 0f)
            {
                if (rotateType == rotateTypeEnum.Rotate)
                {
                    Vector3 planePos = PlaneController.Instance.transform.position;
                    // While farther ahead than rotateFollowDistance, the obstacle moves toward the
                    // plane's X and Y and keeps its own Z.
                    if (transform.position.z - planePos.z > rotateFollowDistance)
                    {
                        planePos.z = transform.position.z;
                        transform.position = Vector3.Lerp(transform.position, planePos, _followDamp);
                    }
                    else if (rotateFollowDamp && !_followDampChangeFlag)
                    {
                        // Once inside that distance, the damp is tweened to 0 over the time the
                        // plane needs to cover it, so following fades out. The flag limits this to
                        // once per activation.
                        DOTween.To(() => _followDamp, x
                            => _followDamp = x, 0f, rotateFollowDistance / PlaneController.CurrSpeed)
                            .SetEase(Ease.InQuad);
                        _followDampChangeFlag = true;
                    }
                }
                if (rotateType != rotateTypeEnum.Stay)
                {
                    if (rotateTrans != null)
                    {
                        rotateTrans.Rotate(rotateAnchor, rotateSpeed * Time.deltaTime);
                    }
                    else
                    {
                        transform.Rotate(rotateAnchor, rotateSpeed * Time.deltaTime);
                    }
                }
            }
        }
    }
}
