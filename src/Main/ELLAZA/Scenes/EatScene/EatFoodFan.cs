/*
 * Runs a fan prop that the player holds to blow on the food. Init stores the callbacks, plays a
 * sound and moves the fan to a named position; when it arrives, it adds 3D drag handlers and
 * starts a repeating tip. Pressing the fan starts the particles, the spin animation and the loop
 * sounds, and sets _draging, so Update adds up the held time. Releasing stops all of these. If the
 * total time exceeds _needTime, complete runs and the fan is hidden; otherwise the fan returns to
 * its position for another try.
 */
using Talmenix.CodingTools;
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class EatFoodFan : CommonSComp
    {
        private float _needTime = 5f;
        private Camera _mainCamera;
        Coroutine _tipCoroutine;
        Transform _target;
        Animator _animator;
        GameObject _effect;
        bool _draging;
        /// <summary>
        /// Only Init resets this, so the time adds up across several presses. For example, a
        /// 3-second hold followed by a 2.5-second hold gives 5.5, which is more than 5.
        /// </summary>
        float _time;
        System.Action _complete;
        System.Action _timeOut;
        string _posName;
        ParticleSystem _waterVapour1;
        ParticleSystem[] _particleSystems;

        protected override void OnAwake(params object[] args)
        {
            ILRuntime.Redstone.SSingleton<EatCommon>.Ins.EatFoodFan = this;
            var  mainData = ILRuntime.Redstone.SSingleton<EatCommon>.Ins.MainData;
            _mainCamera = mainData.GetCamera("喂食主相机");
            _animator = mainData.GetAnimator("风扇", "Animator");
            _effect = mainData.GetGameObject("风扇", "Effect");
            EnableUpdate();
        }

        public void Init(string posName, Transform target, System.Action timeOut, System.Action complete)
        {
            if (_particleSystems == null)
            {
                _particleSystems = _effect.GetComponentsInChildren<ParticleSystem>();
            }

            _target = target;
            _complete = complete;
            _timeOut = timeOut;
            _time = 0f;
            _posName = posName;
            // Precondition: a scene object named "热气特效" with a ParticleSystem must exist.
            _waterVapour1 = GameObject.Find("热气特效").GetComponent<ParticleSystem>();
            _waterVapour1.gameObject.SetLayer(GameLayer.道具);
            AudioManager.Ins.PlaySound("YX1904010");
            transform.GOPMove(_posName).OnComplete(() =>
            {
                // 添加拖拽事件
                transform.OnDrag3D(_mainCamera, OnDown, OnDrag, OnEndDrag).SetUpdatePositionState(false);

                if (_tipCoroutine != null)
                {
                    MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
                }

                // Any running tip is stopped first, so only one tip loop exists at a time.
                _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));
            });
        }

        /// <summary>
        /// Waits startWait seconds, then repeats every reStartWait seconds until stopped from
        /// outside. Four yoyo loops, an even count, bring the scale back to where it started.
        /// </summary>
        System.Collections.IEnumerator Tip(float startWait, float reStartWait)
        {
            yield return  Yielders.GetWaitForSeconds(startWait);

            while (true)
            {
                AudioManager.Ins.PlaySound("YX1904017");
                transform.DOScale(0.65f, 0.125f).SetLoops(4, LoopType.Yoyo);
                yield return  Yielders.GetWaitForSeconds(reStartWait);
            }
        }

        void OnDown(DragEvent3D eventData)
        {
            PlayEffect();
            // Finishes any pulse tween first, so the 1.2 scale-up is applied to the settled scale.
            transform.DOComplete();
            _animator.Play("转动");
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }

            transform.localScale *= 1.2f;
            _draging = true;
            _waterVapour1.Stop();
            gameObject.SetLayer(GameLayer.道具);
            AudioManager.Ins.PlaySound("YX190203334");
            Global.PlayLoopSound("YX190203335");
        }

        void OnDrag(DragEvent3D eventData)
        {
        }


        void OnEndDrag(DragEvent3D eventData)
        {
            PlayEffect(false);
            AudioManager.Ins.DestroyAudio("YX190203334");
            AudioManager.Ins.DestroyAudio("YX190203335");
            gameObject.SetLayer(GameLayer.Default);
            // Disables dragging while the fan moves; the move's OnComplete turns it back on.
            eventData.enabled = false;
            _animator.Play("停下");
            _draging = false;
            if (_time > _needTime)
            {
                // Destroying the drag component ends any further dragging once the fan has been
                // held long enough.
                Object.Destroy(eventData);
                AudioManager.Ins.PlaySound("YX1902061");
                transform.GOPMove("初始").OnComplete(() =>
                {
                    _complete.Invoke();
                    transform.gameObject.SetActive(false);
                });

                return;
            }

            _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f, 5f));

            _waterVapour1.Play();
            transform.GOPMove(_posName).OnComplete(() => eventData.enabled = true);
        }

        /// <summary>
        /// Precondition: Init must have run first, because it fills _particleSystems.
        /// </summary>
        private void PlayEffect(bool play = true)
        {
            var effectsLength = _particleSystems.Length;
            for (var i = 0; i < effectsLength; i++)
            {
                if (play)
                {
                    _particleSystems[i].Play();
                }
                else
                {
                    _particleSystems[i].Stop();
                }
            }
        }

        public override void Update(float t)
        {
            if (_draging)
            {
                // While the fan is held, t is added on every update. timeOut fires once when the
                // total first passes 5, and is then set to null.
                _time += t;

                if (_timeOut != null)
                {
                    if (_time > _needTime)
                    {
                        _timeOut();
                        _timeOut = null;
                    }
                }
            }
        }
    }
}
