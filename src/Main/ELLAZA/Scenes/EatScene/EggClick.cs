/*
 * Runs the egg-cracking step. OnAwake finds the two shell halves and the content object, reads the
 * knock position and keeps the collider off. Init, which must follow OnAwake, resets the halves,
 * turns the collider on, restarts a shake hint and registers the click handler. Each accepted
 * click tweens the egg to the knock position and back. On the down stroke it plays a sound and
 * advances the crack stage by click count. The third impact runs ClickEggComplete, which stops the
 * hint, opens the halves, locks input and sets the shared egg-soup stage.
 */
using ILRuntime.Redstone;
using System.Collections;
using Talmenix.CodingTools;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class EggClick : CommonSComp
    {
        private Coroutine _tipCoroutine;
        public GameObject LeftEgg;
        public GameObject RightEgg;
        public GameObject EggContent;
        /// <summary>
        /// Counts accepted clicks since Init. The values 1, 2 and 3 select the crack stages in
        /// ChangeStateByClickCount.
        /// </summary>
        private int clickCount;
        private bool canClick;
        private bool isClickOver;

        private Vector3 _eggEndPos;

        /// <summary>
        ///  控制鸡蛋下落动画
        /// </summary>
        private bool _isDown;

        protected override void OnAwake(object[] args)
        {
            transform.GetComponent<BoxCollider>().enabled = false;
            SceneData sceneData = args[0] as SceneData;
            LeftEgg = sceneData.GetGameObject("点击的鸡蛋", "LeftEgg");
            RightEgg = sceneData.GetGameObject("点击的鸡蛋", "RightEgg");
            EggContent = sceneData.GetGameObject("点击的鸡蛋", "EggContent");
            // The knock target is read once here, and every click tween moves the egg to this
            // position and back.
            _eggEndPos = transform.GetLocalTransformInformation("鸡蛋敲的位置").localPosition;
        }

        public void Init()
        {
            LeftEgg.transform.localPosition = Vector3.zero;
            RightEgg.transform.localPosition = Vector3.zero;
            LeftEgg.transform.localEulerAngles = Vector3.zero;
            RightEgg.transform.localEulerAngles = Vector3.zero;

            EggContent.SetActive(true);
            canClick = true;
            isClickOver = false;
            clickCount = 0;
            transform.GetComponent<BoxCollider>().enabled = true;
            // Stopping the previous hint coroutine before starting a new one keeps repeated Init
            // calls from running several shake loops at once.
            if (_tipCoroutine != null)
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_tipCoroutine);
            _tipCoroutine =
                MonoSingleton<MyCoroutine>.Ins.StartCoroutine(Tip(startWait: 5f, reStartWait: 5f));
            transform.OnClick(OnPointerClick);
        }


        /// <summary>
        /// Waits startWait seconds, then shakes the egg every reStartWait seconds, but only while
        /// it is still clickable. The loop never ends on its own and runs until StopCoroutine is
        /// called from Init or ClickEggComplete.
        /// </summary>
        private IEnumerator Tip(float startWait, float reStartWait)
        {
            yield return Yielders.GetWaitForSeconds(startWait);
            do
            {
                if (canClick && !isClickOver) transform.DOShakeRotation(0.5f, 35);

                yield return Yielders.GetWaitForSeconds(reStartWait);
            } while (true);
        }

        public void OnPointerClick(ClickEvent clickEvent)
        {
            // Clicks whose raycast hit no object are ignored.
            if (clickEvent.PointerEventData.pointerCurrentRaycast.gameObject == null)
                return;
            if (!canClick || isClickOver)
                return;
            // _isDown blocks new clicks while a knock tween is running, so each click finishes its
            // down-and-back motion before the next one counts.
            if (_isDown)
                return;
            _isDown = true;
            clickCount++;
            //进行裂开之类操作
            var tweener = transform.DOLocalMove(_eggEndPos, 0.08f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InCubic);
            tweener.OnStepComplete(() =>
                {
                    //检测动画是否播放完成一次
                    if (tweener.CompletedLoops() == 1)
                    {
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902002");
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1902002");
                        // The stage changes at the moment of impact, after the first loop, not at
                        // the moment of the click.
                        ChangeStateByClickCount();
                    }
                }
            );
            tweener.OnComplete(() => { _isDown = false; });
        }


        /// <summary>
        /// Example: the first impact spreads the halves to ±0.003. The second spreads them to ±0.01
        /// and tilts them ±5°. The third starts the completion coroutine. Higher counts fall to
        /// default and change nothing.
        /// </summary>
        private void ChangeStateByClickCount()
        {
            switch (clickCount)
            {
                case 1:
                    LeftEgg.transform.localPosition = new Vector3(-0.003f, 0, 0);
                    RightEgg.transform.localPosition = new Vector3(+0.003f, 0, 0);

                    break;
                case 2:
                    LeftEgg.transform.localPosition = new Vector3(-0.01f, 0, 0);
                    RightEgg.transform.localPosition = new Vector3(+0.01f, 0, 0);
                    LeftEgg.transform.localEulerAngles = new Vector3(0, 0, -5);
                    RightEgg.transform.localEulerAngles = new Vector3(0, 0, +5);
                    break;
                case 3:
                    MonoSingleton<MyCoroutine>.Ins.StartCoroutine(ClickEggComplete());

                    break;
                default:
                    break;
            }
        }

        private IEnumerator ClickEggComplete()
        {
            // Killing the tweens stops the running knock before its return leg, so the egg stays
            // at the knock position until the final move.
            transform.DOKill();
            if (_tipCoroutine != null)
                MonoSingleton<MyCoroutine>.Ins.StopCoroutine(_tipCoroutine);
            transform.GetComponent<BoxCollider>().enabled = false;
            EggContent.SetActive(false);
            LeftEgg.transform.localPosition = new Vector3(-0.01f, 0, 0);
            RightEgg.transform.localPosition = new Vector3(+0.01f, 0, 0);
            LeftEgg.transform.localEulerAngles = new Vector3(0, 0, -30);
            RightEgg.transform.localEulerAngles = new Vector3(0, 0, +30);
            canClick = false;
            isClickOver = true;
            // The flags and this stage change come before the first yield. They tell the rest of
            // the egg-soup flow that cracking is finished.
            SSingleton<EatCommon>.Ins.MakeEggSoup.CurrentEggSoupType = MakeEggSoupType.点击鸡蛋结束;
            yield return new WaitForSeconds(0.5f);
            // After a 0.5 s pause, the egg rises to world Y = 1 over 0.5 s.
            transform.DOMoveY(1, 0.5f).OnComplete(() => { });
        }
    }
}
