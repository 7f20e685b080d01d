/*
 * Runs the microwave step. Init plays the open animation, and after 0.5 s it enables dragging of
 * the item toward the microwave's collision area. On a successful drop, the item follows a
 * three-point path inside. At the middle point it switches layer and scales and rotates to its
 * inside transform, then it is parented to the rotation node and the door closes. The door's
 * button then accepts one press. That press starts a 3 s colour fade on the finished model. It
 * ends by releasing the item back to the microwave's parent and advancing the shared egg-soup
 * stage by one.
 */
using System.Collections;
using ILRuntime.Redstone;
using Talmenix.CodingTools;
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class MicroWave : CommonSComp
    {
        private MakeEggSoup _makeEggSoup;

        /// <summary>
        /// The item dragged into the microwave. Its DraggedItem component is enabled only while a
        /// drop is expected.
        /// </summary>
        private DraggedItem _boliwanDragToMicroWave;

        /// <summary>
        ///  当前拖拽目标的位置
        /// </summary>

        private Transform _dragTarget;

        /// <summary>
        ///  当前的旋转节点
        /// </summary>
        private Transform _rotPoint;

        private BoxCollider _curCollider;
        public Animator _waveAnimator;

        public Color _color;
        /// <summary>
        /// True only between the door closing and the first press, so the start button reacts once
        /// per cycle.
        /// </summary>
        private bool canListenClick;

        protected override void OnAwake(object[] args)
        {
            SceneData sceneData = args[0] as SceneData;
            _boliwanDragToMicroWave = args[1] as DraggedItem;
            _makeEggSoup = SSingleton<EatCommon>.Ins.MakeEggSoup;
            _waveAnimator = sceneData.GetAnimator("微波炉", "WaveAnimator");

            _color = sceneData.GetColor("微波炉", "Color");

            _dragTarget = sceneData.GetTransform("碰撞区域", "微波炉碰撞区域");
            _rotPoint = sceneData.GetTransform("微波炉", "旋转节点");
            _curCollider = Entity.UnityObject.GetComponent<BoxCollider>();
            // The collider stays off until the door has closed, so earlier presses never reach
            // OnPointerDown.
            _curCollider.enabled = false;
            transform.OnDown(OnPointerDown);
        }

        public void Init()
        {
            if (_curCollider == null)
                _curCollider = Entity.UnityObject.GetComponent<BoxCollider>();
            _curCollider.enabled = false;
            _waveAnimator.CrossFade("打开", 0);
            MonoSingleton<MyCoroutine>.Ins.StartCoroutine(OpenMicroWaveOver());
        }

        private IEnumerator OpenMicroWaveOver()
        {
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1902010");
            // The 0.5 s wait lets the opening animation play before dragging is allowed.
            yield return new WaitForSeconds(0.5f);
            _boliwanDragToMicroWave.enabled = true;
            // The callback runs on a successful drop and takes over the item's motion from the
            // drag.
            _boliwanDragToMicroWave.InitDrag(_dragTarget, 1.1f,
                () =>
                {
                    _boliwanDragToMicroWave.transform.DOKill(transform);
                    Vector3[] v3Array =
                    {
                        _boliwanDragToMicroWave.transform.localPosition,
                        _boliwanDragToMicroWave.transform.GetLocalTransformInformation("移到微波炉过度位置").localPosition,
                        _boliwanDragToMicroWave.transform.GetLocalTransformInformation("微波炉里的位置").localPosition,
                    };
                    // Over 1.6 s the path runs from the current local position through the
                    // transition point to the inside point. Reaching waypoint index 1 starts a 0.8
                    // s scale and rotation toward the inside transform while the path continues.
                    _boliwanDragToMicroWave.transform.DOLocalPath(v3Array, 1.6f, PathType.CatmullRom).OnWaypointChange(count =>
                    {
                        if (count == 1)
                        {
                            MonoSingleton<AudioManager>.Ins.PlaySound("YX1902006");
                            _boliwanDragToMicroWave.gameObject.SetLayer(GameLayer.Default);
                            LocalTransformInfo.Information 
                                endInfo = _boliwanDragToMicroWave.transform.GetLocalTransformInformation("微波炉里的位置");
                            _boliwanDragToMicroWave.transform.DOScale(endInfo.localScale, 0.8f).SetEase(Ease.Linear);
                            _boliwanDragToMicroWave.transform
                                .DOLocalRotate(endInfo.localEulerAngles, 0.8f, RotateMode.Fast)
                                .SetEase(Ease.Linear)
                                .OnComplete(() =>
                                {
                                    // Parenting to the rotation node after the rotation finishes
                                    // makes the item follow that node. It goes back under the
                                    // microwave's parent when cooking ends.
                                    _boliwanDragToMicroWave.transform.SetParent(_rotPoint);
                                    TowelToWaveComplete();
                                });
                        }
                    }).SetEase(Ease.Linear);
                });
        }

        public void TowelToWaveComplete()
        {
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1902007");
            // Disabling the drag component stops further dragging of the item now inside.
            _boliwanDragToMicroWave.enabled = false;
            _waveAnimator.CrossFade("关闭", 0);
            MonoSingleton<MyCoroutine>.Ins.StartCoroutine(AfterCloseAnimator());
        }

        IEnumerator AfterCloseAnimator()
        {
            transform.GOPMove("微波炉关上位置", 0.3f);
            yield return new WaitForSeconds(0.5f);
            // The button becomes usable only after the door move and a 0.5 s wait. At that point
            // the prompt sound and the button effect start.
            _curCollider.enabled = true;
            canListenClick = true;
            SSingleton<Global>.Ins.PlayTwiceSound("YX1902008", 3.44f);
            transform.Find("微波炉按钮特效").gameObject.SetActive(true);
        }


        public void OnPointerDown(DownEvent downEvent)
        {
            if (!canListenClick)
                return;

            // The flag and the collider are cleared first, so any later press during the run
            // returns immediately.
            canListenClick = false;
            SSingleton<Global>.Ins.StopTwiceSound("YX1902008");
            MonoSingleton<AudioManager>.Ins.PlaySound("YX1902034");
            transform.Find("微波炉按钮特效").gameObject.SetActive(false);
            _waveAnimator.CrossFade("按钮", 0.1f);
            transform.Find("蒸蛋器按钮发光").gameObject.SetActive(true);
            _curCollider.enabled = false;
            // duration sets both the length of the scale tween and the rate of the colour progress
            // below.
            var duration = 3f;
            Global.PlayLoopSound("YX1902009");
           
            // The run effect and the fade start 0.567 s after the press.
            MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds( () =>
            {
                transform.Find("微波炉运行特效").gameObject.SetActive(true);
                var progress = 0f;
                var endModel = _makeEggSoup.Towl.Find("成品");
                endModel.DOScaleX(1, duration).OnStart(() =>
                {
                }).OnUpdate(() =>
                {
                    //渐变色
                    progress += 1 / duration * Time.DeltaTime;
                    // progress is accumulated separately from the tween's own time, so it is
                    // clamped to keep the colour within [0, 1].
                    progress = Mathf.Clamp(progress, 0, 1);
                    var r = Mathf.Lerp(0.99215686f, 1, progress);
                    var g = Mathf.Lerp(0.8039216f, 1, progress);
                    var b = Mathf.Lerp(0.5058824f, 1, progress);
                    var a = Mathf.Lerp(1, 1, progress);
                    var mixValue = Mathf.Lerp(1, 0, progress);
                    endModel.GetComponent<MeshRenderer>().materials[0].SetColor("_Color", new Color(r, g, b, a));
                    endModel.GetComponent<MeshRenderer>().materials[0].SetFloat("_MixValue", mixValue);
                }).OnComplete(() =>
                {
                    //关闭指示道具
                    transform.Find("蒸蛋器按钮发光").gameObject.SetActive(false);

                    //开启热气特效
                    _makeEggSoup.Towl.Find("热气特效").gameObject.SetActive(true);
                    // 0.3 s after the scale tween ends, the loop sound stops, the button pops out
                    // and the run effect is hidden.
                    MonoSingleton<MyCoroutine>.Ins.InvokeWaitForSeconds(() =>
                    {
                        MonoSingleton<AudioManager>.Ins.DestroyAudio("YX1902009");
                        _waveAnimator.CrossFade("按钮弹出", 0.1f);
                        MonoSingleton<AudioManager>.Ins.PlaySound("YX1902010");
                        transform.Find("微波炉运行特效").gameObject.SetActive(false);
           
                        _boliwanDragToMicroWave.transform.SetParent(transform.parent);
                        //打开蒸蛋器完成
                        _makeEggSoup.CurrentEggSoupType = _makeEggSoup.CurrentEggSoupType + 1;
                    },0.3f);
                });
            },0.567f);
        }
    }
}
