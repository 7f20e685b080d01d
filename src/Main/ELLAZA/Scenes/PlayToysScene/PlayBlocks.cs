/*
 * Runs the block-building toy by overriding three PlayToy hooks: a squash-and-stretch when a piece
 * is dropped, the start voice, and the completion sequence. Completion sends statistics, then runs
 * chained delayed callbacks that switch on effects and sounds, move the camera and end with
 * NextStep.
 */
using Talmenix;
using Talmenix.CodingTools;
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.PlayToysScene
{
    public class PlayBlocks : PlayToy
    {
        protected override void PutAnimation(GameObject dragObject)
        {
            var blocks = _sceneData.GetGameObject("积木").transform;
            // Killing the transform's tweens first makes a drop during the bounce restart from the
            // current scale rather than stack scale tweens.
            DOTween.Kill(blocks);
            Vector3 scale=new Vector3(1.1f,0.9f,1f);
            // Squash to 1.1 by 0.9 in 0.15 s, then bounce back to unit scale in 0.35 s.
            blocks.DOScale(scale, 0.15f).OnComplete(() =>
            {
                blocks.DOScale(Vector3.one,0.35f).SetEase(Ease.OutBounce);
            });
        }

        protected override void CombineComplete()
        {
            Global.CollectSendAiolo("0811169E-25DC-6237-0A49-C6F7BEB4DEBF", "玩玩具场景", "搭积木房子", "私有统计-模块完成数");
            Global.CollectSendAioloEnd("2DC0AAC0-CAFF-A39A-B628-47F66BE922AF", "私有统计-模块时长");
            Global.CollectSendUA("JOJO022", "玩玩具场景搭积木房子完成数");
            // Measured from this call, the effects start at 0.45 s, the camera move at 3.95 s and
            // the house effect at 6.95 s.
            MyCoroutine.Ins.InvokeWaitForSeconds(() =>
            {
                JOJOShow(4, "积木终点");
                // The callback is attached 6.5 s before the house effect is switched on, so its
                // looping sound follows that animation.
                _sceneData.GetGameObject("积木房子特效").GetComponent<Animator>().AddAnimationStartEvent("积木房子特效",
                    () => AudioManager.Ins.PlaySound("YX1903005",AudioPlayMode.Repeat));
                MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                {
                    _sceneData.GetGameObject("积木房子特效").SetActive(true);
                },6.5f);
                var showEffect = _sceneData.GetGameObject("积木展示特效");
                var effect = _sceneData.GetGameObject("庆祝特效");
                showEffect.SetActive(true);
                effect.SetActive(true);
                AudioManager.Ins.PlaySound("YX1903013",AudioPlayMode.Repeat);
                AudioManager.Ins.PlaySound("YX1903004",AudioPlayMode.Repeat);
                AudioManager.Ins.PlayVoice("vYX1903003");
                MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                {
                    Global.CameraMove(_mainCamera,"积木展示镜头",1.5f,() =>
                    {
                        MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                        {
                            NextStep();
                        },3);
                    });
                    // This runs as soon as the camera move starts, not when it ends.
                    showEffect.SetActive(false);
                }, 3.5f);
            }, 0.45f);
        }

        protected override void PlayStartVoice()
        {
            AudioManager.Ins.PlayVoice("vYX1903007");
        }
    }
}
