/*
 * Drives the baby's animator, sounds and effects in the eating scene. OnAwake registers the
 * component on the EatCommon singleton, fetches the scene transforms from its MainData, and hooks
 * seven animator states so that each state start calls AnimationEvent with its own name. Callers
 * drive playback through PlayEat, PlayDrink, PlayHappy, PlayName and PlayIdle. They also set
 * CurStateOver, EatOver and EatOverAction, which later state-start events read. EatOverAction runs
 * at most once in the component's life, because the private _isPlayOnce flag is only ever set to
 * true.
 */
using System;
using Talmenix;
using Talmenix.CodingTools;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class EatFoodAni : CommonSComp
    {
        /// <summary>
        /// Its CurrentMake value names the child of _eatEffectTF that PlayEat shows.
        /// </summary>
        private CareBabyEat _careBabyEat;
        public Transform Baby_Idle_Trans;

        public Transform Cup_Trans;

        public Transform _eatEffectTF;
        /// <summary>
        /// Cached by the first PlayEat. PlayHappy clears it after 3 seconds, so the next PlayEat
        /// looks it up again from the CurrentMake value at that time.
        /// </summary>
        GameObject _eatEffect;


        private Animator _babyIdleAnimator;
        Transform _happyEatEffect;
        /// <summary>
        /// Set only by PlayDrink and never cleared. Once a drink has played, every later
        /// "餐厅_宝宝_吃完开心反馈" start also shows the happy effect.
        /// </summary>
        private bool _isDrinkOver;
        /// <summary>
        /// Set by callers. The next start of either "小开心" state plays the extra sound and effect,
        /// then clears the flag, so each set pays off once.
        /// </summary>
        public bool CurStateOver;
        /// <summary>
        /// Written to the animator int "eatOver" when the "餐厅_宝宝_吃完开心反馈" state starts.
        /// </summary>
        public int EatOver;
        public Action EatOverAction;

        private bool _isPlayOnce;


        protected override void OnAwake(params object[] args)
        {
            ILRuntime.Redstone.SSingleton<EatCommon>.Ins.EatFoodAni = this;
            _careBabyEat = ILRuntime.Redstone.SSingleton<EatCommon>.Ins.CareBabyEat;
            var mainData = ILRuntime.Redstone.SSingleton<EatCommon>.Ins.MainData;
            Baby_Idle_Trans = mainData.GetTransform("动作", "Idle类动画物体");
            Cup_Trans = mainData.GetTransform("动作", "杯子动画物体");

            _eatEffectTF = mainData.GetTransform("动作", "吃特效集");
            _happyEatEffect = mainData.GetTransform("动作", "开心氛围特效");


            if (_babyIdleAnimator == null)
            {
                _babyIdleAnimator = Baby_Idle_Trans.GetComponent<Animator>();
            }
            AddAnimationEvent();

            // Shows the idle baby and hides the cup. Init repeats this to reset the scene.
            Start();
        }

        private void Start()
        {
            Baby_Idle_Trans.gameObject.SetActive(true);
            Cup_Trans.gameObject.SetActive(false);
        }

        /// <summary>
        /// Both idle sounds are stopped first, and the sound is restarted only if it is not already
        /// playing, so re-entering the state does not stack copies.
        /// </summary>
        void PlayStaySound()
        {
            StopBabyIdleSound();
            if (!AudioManager.Ins.IsPlaying("YX1902001"))
            {
                AudioManager.Ins.PlaySound("YX1902001");
            }
        }

        private void PlayHappySound()
        {
            StopBabyIdleSound();
            if (!AudioManager.Ins.IsPlaying("YX1902091"))
            {
                AudioManager.Ins.PlaySound("YX1902091");
            }
        }
        public void StopBabyIdleSound()
        {
            AudioManager.Ins.DestroyAudio("YX1902001");
            AudioManager.Ins.DestroyAudio("YX1902091");
        }

        private void AddAnimationEvent()
        {
            // Every hook passes its own state name as the parameter, so the single AnimationEvent
            // switch can tell the states apart.
            _babyIdleAnimator.AddAnimationStartEvent("餐厅_宝宝_待机", AnimationEvent,
                "餐厅_宝宝_待机");
            _babyIdleAnimator.AddAnimationStartEvent("餐厅_宝宝_期待", AnimationEvent,
                "餐厅_宝宝_期待");
            _babyIdleAnimator.AddAnimationStartEvent("餐厅_宝宝_小开心1", AnimationEvent,
                "餐厅_宝宝_小开心1");
            _babyIdleAnimator.AddAnimationStartEvent("餐厅_宝宝_小开心2", AnimationEvent,
                "餐厅_宝宝_小开心2");
            _babyIdleAnimator.AddAnimationStartEvent("餐厅_宝宝_吃完开心反馈", AnimationEvent,
                "餐厅_宝宝_吃完开心反馈");
            _babyIdleAnimator.AddAnimationStartEvent("餐厅_宝宝_闹腾", AnimationEvent,
                "餐厅_宝宝_闹腾");
            _babyIdleAnimator.AddAnimationStartEvent("餐厅_宝宝_无聊", AnimationEvent,
                "餐厅_宝宝_无聊");
        }

        private void AnimationEvent(string param)
        {
            switch (param)
            {
                case "餐厅_宝宝_待机":
                    //播放baba Staysound
                    PlayStaySound();
                    break;
                case "餐厅_宝宝_期待":
                    PlayHappySound();
                    break;
                case "餐厅_宝宝_小开心1":
                    AudioManager.Ins.PlaySound("YX1902098");
                    if (CurStateOver)
                    {
                        AudioManager.Ins.PlaySound("YX1902057");
                        // The timeout cuts the sound off, so it cannot run on past the effect.
                        Time.AddTimeout(this, () => { AudioManager.Ins.DestroyAudio("YX1902057"); }, 3);
                        _happyEatEffect.gameObject.SetActive(true);
                        CurStateOver = false;
                    }

                    break;
                case "餐厅_宝宝_小开心2":
                    AudioManager.Ins.PlaySound("YX1902040");
                    if (CurStateOver)
                    {
                        AudioManager.Ins.PlaySound("YX1902057");
                        Time.AddTimeout(this, () => { AudioManager.Ins.DestroyAudio("YX1902057"); }, 3);
                        _happyEatEffect.gameObject.SetActive(true);
                        CurStateOver = false;
                    }

                    break;
                case "餐厅_宝宝_吃完开心反馈":
                    if (_isDrinkOver)
                    {
                        AudioManager.Ins.PlaySound("YX1902057");
                        Time.AddTimeout(this, () => { AudioManager.Ins.DestroyAudio("YX1902057"); }, 3);
                        _happyEatEffect.gameObject.SetActive(true);
                    }

                    // bgm1 is stopped while "YX1902041" plays, and the callback restarts it when
                    // that sound ends.
                    AudioManager.Ins.DestroyAudio("bgm1");
                    // Clears "happy" so the animator leaves the happy branch, and pushes the
                    // caller's EatOver value.
                    _babyIdleAnimator.SetBool("happy", false);
                    _babyIdleAnimator.SetInteger("eatOver", EatOver);
                    Global.PlaySound("YX1902041", () =>
                    {
                        AudioManager.Ins.PlayBgm("bgm1", AudioPlayMode.Next, true);
                    });

                    // Hides the happy effect after 5 seconds, whichever branch switched it on.
                    MyCoroutine.Ins.InvokeWaitForSeconds(() => { _happyEatEffect.gameObject.SetActive(false); },
                        5.0f);
                    break;
                case "餐厅_宝宝_闹腾":
                    // "闹腾" and "无聊" share this flag, so whichever of the two starts first runs the
                    // callback and the other does nothing.
                    if (_isPlayOnce)
                    {
                        break;
                    }

                    StopBabyIdleSound();
                    EatOverAction?.Invoke();

                    // The callback is cleared after it runs, so any EatOverAction the callback
                    // itself assigns is also dropped.
                    if (EatOverAction != null)
                    {
                        EatOverAction = null;
                    }

                    _isPlayOnce = true;

                    break;
                case "餐厅_宝宝_无聊":
                    if (_isPlayOnce)
                    {
                        break;
                    }

                    StopBabyIdleSound();
                    EatOverAction?.Invoke();

                    if (EatOverAction != null)
                    {
                        EatOverAction = null;
                    }

                    _isPlayOnce = true;

                    break;
            }
        }

        public void Init()
        {
            Start();
        }

        public bool IsPlaying(string clipName)
        {
            // Checks layer 0's current state only; a state that is still the target of a crossfade
            // is not matched.
            return _babyIdleAnimator.GetCurrentAnimatorStateInfo(0).IsName(clipName);
        }


        /// <summary>
        /// Sets "happy". After 3 seconds it hides and forgets the eat effect.
        /// </summary>
        public void PlayHappy()
        {
            StopBabyIdleSound();
            _babyIdleAnimator.SetBool("happy", true);
            MyCoroutine.Ins.InvokeWaitForSeconds(() =>
            {
                if(_eatEffect!= null)
                    _eatEffect.SetActive(false);
                _eatEffect = null;
            }, 3.0f);
        }

        public readonly float WaitTime = 7.8f;

        public void PlayName(string aniName, float transitionDuration = 0.1f)
        {
            StopBabyIdleSound();
            _babyIdleAnimator.CrossFade(aniName, transitionDuration);
        }

        /// <summary>
        /// Precondition: _eatEffect must be set, meaning PlayEat has run and PlayHappy's 3-second
        /// clear has not yet fired.
        /// </summary>
        public void PlayIdle()
        {
            Baby_Idle_Trans.gameObject.SetActive(true);
            _eatEffect.SetActive(false);
            _babyIdleAnimator.CrossFade("Idle", 0.0f);
        }

        public void PlayEat()
        {           
            StopBabyIdleSound();
            // Playing from normalized time 0 and then calling Update(0) applies the state at once,
            // restarting the clip even if it is already playing.
            _babyIdleAnimator.Play("餐厅_宝宝_吃东西", 0, 0);
            _babyIdleAnimator.Update(0);

            AudioManager.Ins.DestroyAudio("YX1902098");
            AudioManager.Ins.DestroyAudio("YX1902040");
            AudioManager.Ins.DestroyAudio("YX1902038");
            AudioManager.Ins.PlaySound("YX1902038");
            
            if(_eatEffect==null)
                _eatEffect = _eatEffectTF.Find(_careBabyEat.CurrentMake.ToString()).gameObject;
            // Turning the effect off and then on restarts it even when it is already active.
            _eatEffect.SetActive(false);
            _eatEffect.SetActive(true);
            // There is a 50% chance of each branch: Random.value < 0.5 sets "eat" to true.
            bool happy = Random.value < 0.5f;

            _babyIdleAnimator.SetBool("eat", happy);
        }

        
        /// <summary>
        /// Marks a drink as done and shows the cup. The second sound starts 3.14 after the drink
        /// sound.
        /// </summary>
        public void PlayDrink()
        {
            _isDrinkOver = true;
            StopBabyIdleSound();
            _babyIdleAnimator.CrossFade("Drink", 0.0f);
            AudioManager.Ins.PlaySound("YX1902083");
            Time.AddTimeout(this, () =>
            {
                AudioManager.Ins.PlaySound("YX1902079");
            }, 3.14f);
            Cup_Trans.gameObject.SetActive(true);
        }
    }
}
