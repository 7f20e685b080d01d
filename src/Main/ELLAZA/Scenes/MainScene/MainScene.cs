/*
 * Builds the welcome screen. Awake starts the analytics calls, plays the music and looks up the
 * title, the decorations and the buttons by registry ID. It places them at their stored start
 * positions, wires each button's press and then starts PlayAnimation to move everything into view.
 * The field _buttonState is a shared busy flag: presses are ignored while it is true, and it stays
 * true until the intro has shown the entry buttons. DownButton sets it again for as long as a
 * pressed button's scale animation runs. OnDispose closes the module-time statistic that Awake
 * opened and leaves the welcome state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using Talmenix.CodingTools;
using Talmenix.Uno;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Main.ELLAZA.Scenes.MainScene
{
    [SceneEntrance( "主场景" )]
    public class MainScene : SScene
    {
        /// <summary>
        /// True means presses are ignored. It starts true, so nothing responds until PlayAnimation
        /// clears it about 1.35 s after the intro starts.
        /// </summary>
        private bool _buttonState = true;
        private GameObject _title;
        private GameObject _lemon;
        private GameObject _cheese;
        private GameObject _enterGameButton;
        private GameObject _playVideoButton;

        private GameObject _parentCenterButton;
        private GameObject _privatePolicyButton;
        
        protected override void Awake()
        {
            //初始化Global
            Global.Ins.Initialize();
            UNI.Ads.BannerADHide();
            //欢迎页面模块时长
            Global.CollectSendAioloBegin( "2DC0AAC0-CAFF-A39A-B628-47F66BE922AF" , "欢迎页面" , null , "私有统计-模块时长" );
            //欢迎页面进入数
            Global.CollectSendUmeng( "JOJO001" , "欢迎页面进入数" );
            //进入页面
            Global.CollectSendAioloPagePath( "欢迎页面" );
            Global.Ins.ResetGravity();
            Global.Ins.HideAdvertising();
            UNI.Welcome.Enter();
            
            AudioManager.Ins.PlayBgm( "bgm5" , default( AudioPlayMode ) );
            
            _title = ILRSObjectRegistry.GetByID( "标题" );
            // Each animated object is parked at its stored "初始" position here, and PlayAnimation
            // later moves it to its "目地" position.
            _title.transform.SetLocalPosition( "初始" );
            _lemon = ILRSObjectRegistry.GetByID( "柠檬" );
            _lemon.transform.SetLocalPosition( "初始" );
            _lemon.Hide();
            _cheese = ILRSObjectRegistry.GetByID( "奶酪" );
            _cheese.transform.SetLocalPosition( "初始" );
            _cheese.Hide();
            
            _parentCenterButton = ILRSObjectRegistry.GetByID("家长中心");

            // Goes through DownButton, so the feedback page opens only after the press animation
            // has finished and only if no other press is in progress.
            _parentCenterButton.OnDown(()=>{
                DownButton(_parentCenterButton, Global.OpenFeedback);
            } );
            
            _privatePolicyButton = ILRSObjectRegistry.GetByID("隐私政策");

            _privatePolicyButton.OnDown(() =>
            {
                // Uses the shared flag directly instead of DownButton, so the protocol opens at
                // once with no press animation, and the flag is released straight afterwards.
                if ( _buttonState ) return;
                _buttonState = true;
                UNI.Native.OpenProtocolForSuccess( "account/showPrivacyAgreement" );
                _buttonState = false;
            } );
            
            _enterGameButton = ILRSObjectRegistry.GetByID( "进入游戏" );
            // Zero scale hides the button until PlayAnimation grows it. The video button below
            // starts the same way.
            _enterGameButton.transform.localScale = Vector3.zero;
            
            _enterGameButton.OnDown( () =>
            {
                //start按钮模块进入数
                Global.CollectSendAiolo( "96B8D082-0017-CBB4-82B6-1ADB8DD76DD2" , "欢迎页面" , "play按钮进入" , "私有统计-模块进入数" );
                //欢迎界面play按钮进入数
                Global.CollectSendUmeng( "JOJO002" , "欢迎界面play按钮进入数" );
                //点击事件
                Global.CollectSendAioloPagePath( "欢迎页面" , "开始按钮" );
                AudioManager.Ins.PlaySound( "YX1902037" , AudioPlayMode.DontDestroy );
                // The scene load runs as DownButton's completion callback, so it starts only once
                // the press scale animation is done.
                DownButton(_enterGameButton, () =>
                {
                    Global.Ins.LoadScene( "开始场景" , "Loading" , true , true );
                });
            } );
            
            _playVideoButton = ILRSObjectRegistry.GetByID( "播放视频" );
            _playVideoButton.transform.localScale = Vector3.zero;
            
            _playVideoButton.OnDown( () =>
            {
                //视频按钮模块进入数
                Global.CollectSendAiolo( "96B8D082-0017-CBB4-82B6-1ADB8DD76DD2" , "欢迎页面" , "视频按钮进入" , "私有统计-模块进入数" );
                //欢迎界面视频按钮进入数
                Global.CollectSendUmeng( "JOJO003" , "欢迎界面视频按钮进入数" );
                //点击事件
                Global.CollectSendAioloPagePath( "欢迎页面" , "视频按钮" );
                AudioManager.Ins.PlaySound( "YX1902037" , AudioPlayMode.DontDestroy );
                DownButton(_playVideoButton, UNI.Native.PlayMv);
            } );
            
            GameObject backButton = ILRSObjectRegistry.GetByID( "返回" );
            // Both debug buttons get their visibility set here, and it is set again after the
            // intro starts.
            backButton.SetActive( Global.IsDebug );
            
            backButton.OnDown( () =>
            {
                AudioManager.Ins.PlaySound( "YX1902037" , AudioPlayMode.DontDestroy );
                DownButton(backButton, GameEvent.GameBack);
            } );
            
            GameObject moduleButton = ILRSObjectRegistry.GetByID( "模块" );
            moduleButton.SetActive( Global.IsDebug );
            
            moduleButton.OnDown( () =>
            {
                AudioManager.Ins.PlaySound( "YX1902037" , AudioPlayMode.DontDestroy );
                DownButton(moduleButton, () =>
                {
                    Global.Ins.LoadScene( "模块" , "Loading" , true , true );
                });
            } );
            
            MyCoroutine.Ins.StartCoroutine( PlayAnimation() );
            
            // These calls run after the SetActive(Global.IsDebug) calls above, so the build check
            // is what decides the final visibility of both debug buttons.
            backButton.SetActive( BasicEntry.Ins.IsDebugBuild() );
            moduleButton.SetActive( BasicEntry.Ins.IsDebugBuild() );
        }

        /// <summary>
        /// Intro timeline: at 0 s the title bounces in over 1 s, at 1 s the enter button pops up,
        /// at 1.35 s presses are enabled and the video button grows, and at 1.85 s the lemon and
        /// the cheese slide in.
        /// </summary>
        private IEnumerator PlayAnimation()
        {
            AudioManager.Ins.PlaySound( "YX1900001" , AudioPlayMode.DontDestroy );
            // When the drop finishes, the bubble effect's first child is turned on and the title
            // bobs forever between its destination and 0.1 below it.
            _title.transform.DOLocalMove( _title.transform.GetLocalPosition( "目地" ) , 1 ).SetEase( Ease.OutBounce ).OnComplete( () =>
            {
                GameObject go=  ILRSObjectRegistry.GetByID("泡泡特效");
                if ( go != null ) go.transform.GetChild(0).gameObject.SetActive( true );
                
                _title.transform.DOLocalMoveY( _title.transform.GetLocalPosition( "目地" ).y - 0.1f , 1 )
                    .SetLoops( -1 , LoopType.Yoyo ).SetEase( Ease.Linear );
            } );

            yield return Yielders.GetWaitForSeconds( 1 );
            
            AudioManager.Ins.PlaySound( "YX1900002" , AudioPlayMode.DontDestroy );
            // The button overshoots to 1.1 in 0.3 s and then pulses forever between 1 and 1.1.
            _enterGameButton.transform.DOScale( Vector3.one * 1.1f , 0.3f ).SetEase( Ease.Linear ).OnComplete( () =>
            {
                _enterGameButton.transform.DOScale( Vector3.one , 0.5f )
                    .SetLoops( -1 , LoopType.Yoyo ).SetEase( Ease.Linear );
            } );

            yield return Yielders.GetWaitForSeconds( 0.35f );
            // Presses are enabled 0.35 s after the enter button starts appearing, before the video
            // button shows up.
            _buttonState = false;
            
            AudioManager.Ins.PlaySound( "YX1900003" , AudioPlayMode.DontDestroy );
            // This tween has no loop, so the video button stays at scale 1.1.
            _playVideoButton.transform.DOScale( Vector3.one * 1.1f , 0.5f ).SetEase( Ease.OutBack );
            
            yield return Yielders.GetWaitForSeconds( 0.5f );
            _lemon.Show();
            _lemon.transform.DOLocalMove( _lemon.transform.GetLocalPosition( "目地" ) , 0.5f ).SetEase( Ease.OutBack );
            _cheese.Show();
            _cheese.transform.DOLocalMove( _cheese.transform.GetLocalPosition( "目地" ) , 0.5f ).SetEase( Ease.OutBack );
        }
        
        /// <summary>
        /// Ignores the press while another one is in progress. Otherwise it marks the scene busy
        /// and kills the button's tweens so PlayScale does not fight the idle pulse. When the press
        /// animation ends it clears the flag and invokes complete, which may be null.
        /// </summary>
        private void DownButton( GameObject button ,System.Action complete )
        {
            if ( _buttonState )
            {
                return;
            }

            _buttonState = true;
            
            // This also stops the enter button's endless pulse, and nothing here restarts it after
            // the press.
            button.transform.DOKill();
            
            button.PlayScale( () =>
            {
                _buttonState = false;
                complete?.Invoke();
            } );
        }
        
        protected override void OnDispose()
        {
            base.OnDispose();
            // Uses the same ID as the begin call in Awake, which closes the time measurement for
            // the welcome page.
            Global.CollectSendAioloEnd( "2DC0AAC0-CAFF-A39A-B628-47F66BE922AF" , "私有统计-模块时长" );
            UNI.Welcome.Leave();
        }
    }
}
