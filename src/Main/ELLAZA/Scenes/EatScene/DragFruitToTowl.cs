/*
 * Lets the player drag this object onto the Target transform; a valid drop reveals a matching
 * child under Target and advances the shared salad stage. OnAwake takes Target from its first
 * argument and keeps the collider off. Init records the scale and position to return to, turns the
 * collider on, starts a repeating hint and a delayed step that freezes child rigidbodies, and
 * registers the drag callbacks. OnDown stops both coroutines, and OnEndDrag either accepts the
 * drop or tweens the object home and restarts the hint. The component's enabled flag gates every
 * callback and turns false once a drop succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    /// <summary>
    /// 切香蕉，切苹果
    /// </summary>
    public class DragFruitToTowl : CommonSComp
    {
        private CareBabyEat _careBabyEat;
        private MakeSaLad _makeSaLad;

        /// <summary>
        /// Handle of the repeating hint from Tip, kept so an old loop can be stopped before a new
        /// one starts.
        /// </summary>
        private Coroutine _tipCoroutine;
        /// <summary>
        /// Handle of the delayed call from Init that makes child rigidbodies kinematic after 2
        /// seconds.
        /// </summary>
        private Coroutine _plateShakeCoroutine;
        public Transform Target;
        /// <summary>
        /// Captured in Init: OnDown enlarges from this scale, and a missed drop tweens back to this
        /// world position.
        /// </summary>
        private Vector3 _origiScale;
        private Vector3 _origiPos;
        protected override void OnAwake(System.Object[] args)
        {
            _careBabyEat =SSingleton<EatCommon>.Ins.CareBabyEat;           
            _makeSaLad = SSingleton<EatCommon>.Ins.MakeSaLad;
            Target = args[0] as Transform;
            transform.GetComponent<BoxCollider>().enabled = false;
            enabled = true;
        }
        public void Init(Vector3 originalPos)
        {
            _origiScale = transform.localScale;
            _origiPos = transform.position;
            transform.GetComponent<BoxCollider>().enabled = true;
            Entity.UnityObject.SetLayer(GameLayer.Default);
            // Stopping any earlier hint first keeps repeated Init calls from running two hint
            // loops at once.
            if (_tipCoroutine != null)
            {
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_tipCoroutine);
            }
            _tipCoroutine = MonoSingleton<MyCoroutine>.Ins.StartCoroutine(Tip(3f, 5f));
            // After 2 seconds each child with a Rigidbody is made kinematic, so physics no longer
            // moves it; children without one are skipped.
            _plateShakeCoroutine = MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
            {
                for (int i = 0; i < transform.childCount; i++)
                {
                    if (transform.GetChild(i).GetComponent<Rigidbody>() != null)
                    {
                        transform.GetChild(i).GetComponent<Rigidbody>().isKinematic = true;
                    }
                }
            }, 2f);

            gameObject.SetLayer(GameLayer.道具);
            transform.OnDrag3D(_careBabyEat.MAINCAM, OnDown, OnDrag, OnEndDrag);

        }

        List<float> _appleLocalPositionList = new List<float>() { -0.02f, -0.06f, 0.02f, 0.06f };
        List<float> _strawBerryLocalPositionList = new List<float>() { -0.03f, 0.03f };


        /// <summary>
        /// Waits startWait seconds, then plays the hint sound and shakes Target every reStartWait
        /// seconds; with 3 and 5 that is at 3, 8, 13 seconds and so on. The enabled check keeps the
        /// loop silent once a drop has succeeded.
        /// </summary>
        private IEnumerator Tip(float startWait, float reStartWait)
        {
            yield return Yielders.GetWaitForSeconds(startWait);
            while (true)
            {
                if (enabled)
                {
                    MonoSingleton<AudioManager>.Ins.PlaySound("YX1902068", AudioPlayMode.SE);
                    Target.DOShakeRotation(0.5f, 20f, 10, 90f);
                }
                yield return Yielders.GetWaitForSeconds(reStartWait);
            }
        }

        #region 拖拽
        private void OnDown(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }
            transform.localScale = _origiScale * 1.1f;
            // Finishes any running hint shake on Target at once, so it is not mid-rotation during
            // the drag.
            Target.DOComplete();

            if (_tipCoroutine != null)
            {
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_tipCoroutine);
            }
            // This also cancels the pending kinematic step, which is why the loop below makes the
            // children kinematic right away.
            StopAllCoroutine();
            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).GetComponent<Rigidbody>() != null)
                {
                    transform.GetChild(i).GetComponent<Rigidbody>().isKinematic = true;
                }
            }
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1902069", AudioPlayMode.SE);

        }

        private void OnDrag(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }
        }

        private void OnEndDrag(DragEvent3D dragEvent3D)
        {
            if (!enabled)
            {
                return;
            }
            // Drag input stays off while the drop is judged; only the missed-drop path turns it
            // back on, after the return tween.
            dragEvent3D.enabled = false;
            transform.localScale = _origiScale;
            // A drop counts when the object is closer than distance to Target and at least
            // upOffset above Target's y. For example, 0.3 away and 0.05 above fails the default
            // check (0.05 < 0.1) but passes in the 切香蕉结束 stage, which uses 1 and 0.
            float distance = 0.4f;
            float upOffset = 0.1f;
            if (_makeSaLad.CurrentSaladType == MakeSaLadType.切香蕉结束)
            {
                distance = 1f;
                upOffset = 0f;
            }
            if (Vector3.Distance(transform.position, Target.position) < distance && transform.position.y >= Target.position.y + upOffset)
            {
                gameObject.SetActive(false);
                MonoSingleton<AudioManager>.Ins.PlaySound("YX1902024", AudioPlayMode.SE);
                transform.GetComponent<BoxCollider>().enabled = false;
                // The current stage chooses which child under Target's parent node to show; other
                // stages show nothing but still advance.
                Transform fatherSalad = Target.Find("父节点");
                switch (_makeSaLad.CurrentSaladType)
                {
                    case MakeSaLadType.切香蕉结束:
                        fatherSalad.Find("香蕉").gameObject.SetActive(true);
                        break;
                    case MakeSaLadType.切苹果结束:
                        fatherSalad.Find("苹果").gameObject.SetActive(true);
                        break;
                    case MakeSaLadType.切草莓A结束:
                        fatherSalad.Find("草莓A").gameObject.SetActive(true);
                        break;
                    case MakeSaLadType.切草莓B结束:
                        fatherSalad.Find("草莓B").gameObject.SetActive(true);
                        break;
                }
                // Advances to the next enum value, so the stage order follows the order of the
                // MakeSaLadType members.
                _makeSaLad.CurrentSaladType++;
                // Turning the component off makes every later drag callback return at once.
                enabled = false;
            }
            else
            {
                // On a missed drop the object slides back over 0.3 seconds, and drag input and the
                // hint loop are restored only after it arrives.
                transform.DOMove(_origiPos, 0.3f).OnComplete(() =>
                {
                    dragEvent3D.enabled = true;

                    if (_tipCoroutine != null)
                    {
                        MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_tipCoroutine);
                    }
                    _tipCoroutine = MonoSingleton<MyCoroutine>.Ins.StartCoroutine(Tip(3f, 5f));
                });
            }
        }

        #endregion

        /// <summary>
        /// Stops whichever of the two coroutines was started; the handles keep their values.
        /// </summary>
        private void StopAllCoroutine()
        {
            if (_plateShakeCoroutine != null)
            {
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_plateShakeCoroutine);
            }
            if (_tipCoroutine != null)
            {
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_tipCoroutine);
            }
        }
    }
}
