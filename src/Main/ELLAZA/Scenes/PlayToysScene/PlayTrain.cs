/*
 * Train variant of PlayToy: it supplies the start voice, a squash-and-bounce on the train each
 * time a piece is placed, and the completion sequence. On completion it sends the statistics and
 * then runs a chain of timers. At 0.45 s it shows JOJO, the effects and the animated train in
 * place of the static model. 4.5 s later it enables the animator, shows the track and moves the
 * camera. Three seconds after the camera move ends it calls NextStep, so the whole sequence takes
 * at least about 10 s.
 */
using System;
using Talmenix.CodingTools;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Main.ELLAZA.Scenes.PlayToysScene
{
    public class PlayTrain : PlayToy
    {
        protected override void PlayStartVoice()
        {
            AudioManager.Ins.PlayVoice( "vYX1903006" );
        }

        protected override void PutAnimation( GameObject dragObject )
        {
            Transform train = _sceneData.GetGameObject( "火车" ).transform;

            // Killing the running tweens first means a quick second drop starts a fresh squash
            // instead of stacking on the previous one.
            DOTween.Kill( train );
            
            // Pieces are squashed to 1.1 × 0.88; the head and the tail get a milder 0.95 height.
            // Either way the train bounces back to scale 1 in 0.35 s.
            Vector3 localScale = new Vector3( 1.1f , 0.88f , 1f );
            
            if ( dragObject.name.Contains( "火车头" ) || dragObject.name.Contains( "尾部" ) )
            {
                localScale = new Vector3( 1.1f , 0.95f , 1f );
            }

            train.DOScale( localScale , 0.15f ).OnComplete( () =>
            {
                train.DOScale( Vector3.one , 0.35f ).SetEase( Ease.OutBounce );
            } );
        }

        protected override void CombineComplete()
        {
            //模块完成数
            Global.CollectSendAiolo( "0811169E-25DC-6237-0A49-C6F7BEB4DEBF" , "玩玩具场景" , "拼火车" , "私有统计-模块完成数" );
            //模块时长
            Global.CollectSendAioloEnd( "2DC0AAC0-CAFF-A39A-B628-47F66BE922AF" , "私有统计-模块时长" );
            //玩玩具场景拼火车完成数 
            Global.CollectSendUA( "JOJO019" , "玩玩具场景拼火车完成数" );

            MyCoroutine.Ins.InvokeWaitForSeconds( () =>
            {
                JOJOShow( 6f , "火车终点" );
                GameObject showEffect = _sceneData.GetGameObject( "火车展示特效" );
                GameObject effect = _sceneData.GetGameObject( "庆祝特效" );
                showEffect.SetActive( true );
                effect.SetActive( true );
                AudioManager.Ins.PlaySound( "YX1903013" , AudioPlayMode.DontDestroy );
                AudioManager.Ins.PlaySound( "YX1903002" , AudioPlayMode.DontDestroy );
                MyCoroutine.Ins.InvokeWaitForSeconds( () => { AudioManager.Ins.PlayVoice( "vYX1903002" ); } , 1.5f );
                this._sceneData.GetGameObject( "火车模型" ).Hide();
                GameObject trainAnimationObject = this._sceneData.GetGameObject( "火车动画" );

                // The drive-off sound is tied to the clip start and is registered before the
                // animator is enabled at the 4.5 s mark.
                trainAnimationObject.GetComponent<Animator>().AddAnimationStartEvent( "玩具屋_火车_开动" , () =>
                {
                    AudioManager.Ins.PlaySound( "YX1903003" , AudioPlayMode.AutoStopWhenSwap );
                } );

                trainAnimationObject.Show();
                Animator trainAnimator = trainAnimationObject.GetComponent<Animator>();

                MyCoroutine.Ins.InvokeWaitForSeconds( () =>
                {
                    trainAnimator.enabled = true;
                    _sceneData.GetGameObject( "轨道" ).Show();
                    // NextStep is chained to the camera move's completion, so it runs 3 s after
                    // the 2 s move, not from a fixed start time.
                    Global.CameraMove( _mainCamera , "火车展示镜头" , 2f , () =>
                    {
                        MyCoroutine.Ins.InvokeWaitForSeconds( () =>
                        {
                            NextStep();
                        } , 3f );
                    } , Ease.Unset );

                    // The show effect is turned off as soon as the camera starts moving, not when
                    // the move ends.
                    showEffect.SetActive( false );
                } , 4.5f );
            } , 0.45f );
        }
    }
}
