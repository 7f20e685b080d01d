/*
 * Windmill variant of PlayToy: it supplies the start voice, a squash-and-bounce on the windmill
 * when a piece is placed, and the completion sequence. On completion it sends the statistics, and
 * after 0.45 s it shows JOJO and the effects, plays the sounds and swaps the static model for the
 * animated one. After a further 3.5 s it turns the windmill, moves the camera and later turns on
 * the spin effect. Three seconds after the camera move ends it calls NextStep.
 */
using Talmenix.CodingTools;
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.PlayToysScene
{
    public class PlayWindmill : PlayToy
    {
        protected override void PlayStartVoice()
        {
            AudioManager.Ins.PlayVoice( "vYX1903008" );
        }
        
        protected override void PutAnimation( GameObject dragObject )
        {
            Transform windmill = _sceneData.GetGameObject( "风车" ).transform;

            // Killing the running tweens first lets a quick second drop restart the squash from
            // the current scale.
            DOTween.Kill( windmill );
            
            // Unlike the train, every piece gives the same 1.1 × 0.9 squash before the bounce back
            // to scale 1.
            Vector3 localScale = new Vector3( 1.1f , 0.9f , 1f );

            windmill.DOScale( localScale , 0.15f ).OnComplete( () =>
            {
                windmill.DOScale( Vector3.one , 0.35f ).SetEase( Ease.OutBounce );
            } );
        }

        protected override void CombineComplete()
        {
            //模块完成数
            Global.CollectSendAiolo( "0811169E-25DC-6237-0A49-C6F7BEB4DEBF" , "玩玩具场景" , "荷兰风车" , "私有统计-模块完成数" );
            //模块时长
            Global.CollectSendAioloEnd( "2DC0AAC0-CAFF-A39A-B628-47F66BE922AF" , "私有统计-模块时长" );
            //玩玩具场景荷兰风车完成数 
            Global.CollectSendUA( "JOJO025" , "玩玩具场景荷兰风车完成数" );
            
            MyCoroutine.Ins.InvokeWaitForSeconds( () =>
            {
                JOJOShow( 3f , "终点" );
                GameObject showEffect = _sceneData.GetGameObject( "风车展示特效" );
                _sceneData.GetGameObject( "庆祝特效" ).SetActive( true );
                showEffect.SetActive( true );
                AudioManager.Ins.PlaySound( "YX1903013" , AudioPlayMode.DontDestroy );
                AudioManager.Ins.PlaySound( "YX1903006" , AudioPlayMode.DontDestroy );
                AudioManager.Ins.PlayVoice( "vYX1903004" );
                _sceneData.GetGameObject( "风车模型" ).Hide();
                GameObject windmillAnimationObject = _sceneData.GetGameObject( "风车动画" );
                
                // The closure captures this counter, so it keeps counting across clip starts. The
                // sound plays on the 1st, 3rd, 5th and later odd starts: 0 plays, 1 skips, and 2
                // resets to 0 and plays again.
                int playCount = 0;
                
                windmillAnimationObject.GetComponent<Animator>().AddAnimationStartEvent( "玩具屋_风车_转动_2转动" , () =>
                {
                    if ( playCount == 2 )
                    {
                        playCount = 0;
                    }

                    if ( playCount == 0 )
                    {
                        AudioManager.Ins.PlaySound( "YX1903007" , AudioPlayMode.DontDestroyAndConflict );
                    }
                    
                    playCount++;
                } );

                windmillAnimationObject.Show();

                MyCoroutine.Ins.InvokeWaitForSeconds( () =>
                {
                    // The turn to the stored "转" orientation waits 2 s and lasts 0.5 s, so it ends
                    // 2.5 s into this step.
                    windmillAnimationObject.transform.DORotate(
                        windmillAnimationObject.transform.GetTransformInformation( "转" ).eulerAngles ,
                        0.5f , RotateMode.Fast ).SetDelay( 2f );
                    // NextStep follows 3 s after the 1.5 s camera move completes.
                    Global.CameraMove( _mainCamera , "风车展示镜头" , 1.5f , () =>
                    {
                        MyCoroutine.Ins.InvokeWaitForSeconds( () =>
                        {
                            NextStep();
                        } , 3f );
                    } , Ease.Unset );

                    showEffect.SetActive( false );
                    
                    // Turns the spin effect on at 2.5 s, just as the delayed rotation above
                    // finishes.
                    MyCoroutine.Ins.InvokeWaitForSeconds(() =>
                    {
                        _sceneData.GetGameObject( "风车转动特效" ).SetActive( true );
                    } , 2.5f );
                } , 3.5f );
            } , 0.45f );
        }
    }
}
