/*
 * Runs the stirring step. Init reparents the bowl contents and the spoon under this object, resets
 * the angle counter, opens the progress UI and registers a counter-clockwise Z-axis turn gesture.
 * Each turn update adds its absolute angle toward 2160°. It updates the fill, and only when making
 * 鸡蛋羹 does it also shrink the yolk, tint the water and raise the white's cutoff. At the target the
 * step disables input and hides the effect, UI and contents. It advances the soup stage for 鸡蛋羹.
 * OnDown and OnEndDrag show and hide the stirring effect.
 */
using Talmenix.CodingTools;
using ILRuntime.Redstone;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    /// <summary>
    ///  搅拌鸡蛋的配置
    /// </summary>
    public class RotationTrigger : CommonSComp
    {
        private CareBabyEat _careBabyEat;
        private MakeEggSoup _makeEggSoup;
        private MixProgressUI _mixProgressUI;
        private TurnEvent _turnEvent;

        public Camera mainCamera;
        public GameObject towlContent;
        public GameObject mushaozi;
        /// <summary>
        /// 2160 degrees equals six full turns.
        /// </summary>
        private float maxAngle = 2160; // 要求总角度

        private bool _isRotationComplete;
        float Anglecount;

        /// <summary>
        ///  蒸蛋进度的渐变色
        /// </summary>
        private Color _color;

        protected override void OnAwake(object[] args)
        {
            SceneData sceneData = args[0] as SceneData;
            _careBabyEat = SSingleton<EatCommon>.Ins.CareBabyEat;
            _makeEggSoup = SSingleton<EatCommon>.Ins.MakeEggSoup;
            _mixProgressUI = SSingleton<EatCommon>.Ins.MixProgressUI;
            mainCamera = _careBabyEat.MAINCAM;

            towlContent = sceneData.GetGameObject("搅拌", "碗内物体父节点");
            mushaozi = sceneData.GetGameObject("搅拌", "搅拌木勺子");
        }

        public void Init()
        {
            // Reparenting the bowl contents and the spoon under this object makes them rotate
            // together with the turn gesture.
            towlContent.transform.SetParent(transform);
            mushaozi.transform.SetParent(transform);
            transform.parent.Find("MESHCOLLIDER").gameObject.SetActive(false);
            _color = Color.HSVToRGB(0.09315068f, 0.47058824f, 0.9490196f);
            _isRotationComplete = false;
            Anglecount = 0;
            transform.GetComponent<BoxCollider>().enabled = true;
            //生成Progress UI
            _mixProgressUI.Init();
            _turnEvent =
                transform.OnTurn(_careBabyEat.MAINCAM, OnDown, OnUpdate,OnEndDrag)
                    .SetShaft(TurnEvent.TurnShaftType.Z)
                    .SetTurnDirection(TurnEvent.TurnDirectionType.逆时针)
                    .DirectionRectify()
                ;
        }

        void OnUpdate(float angle)
        {
            if (_isRotationComplete)
                return;
            // The stirring sound starts only when it is not already playing, so updates don't
            // restart it every frame.
            if (!MonoSingleton<AudioManager>.Ins.IsPlaying("YX1902036"))
                MonoSingleton<AudioManager>.Ins.PlaySound("YX1902036");

            // The absolute value makes every turn update add to the total. The clamp keeps the
            // fill ratio at 1 or below.
            Anglecount += Mathf.Abs(angle);
            if (Anglecount >= maxAngle)
                Anglecount = maxAngle;
            _mixProgressUI.AddProgressFill(Anglecount / maxAngle);
            // The divisor is 1.2 times the target, so the yolk never reaches zero. At 1080° its
            // scale is 1 - 1080/2592 ≈ 0.58, and at 2160° it is about 0.17.
            var progress = 1 - Anglecount / (maxAngle * 1.2f);
            if (progress <= 0)
                progress = 0;
            if (_careBabyEat.CurrentMake == NowMakeType.鸡蛋羹)
            {
                towlContent.transform.Find("碗内鸡蛋/蛋黄").localScale = new Vector3(progress, 1, progress);
                //蒸蛋进度液体渐变色
                var r = Mathf.Lerp(0.627451f, _color.r, Anglecount / maxAngle);
                var g = Mathf.Lerp(0.8901961f, _color.g, Anglecount / maxAngle);
                var b = Mathf.Lerp(0.9254902f, _color.b, Anglecount / maxAngle);
                var a = Mathf.Lerp(0.8f, 1, Anglecount / maxAngle);
                _makeEggSoup.Towl_Water.GetComponent<MeshRenderer>().material.SetColor("_Color",
                    new Color(r, g, b, a));
                towlContent.transform.Find("碗内鸡蛋/蛋清").GetComponent<MeshRenderer>().materials[0]
                    .SetFloat("_Cutoff", Anglecount / maxAngle);
            }

            // Disabling the collider and the turn event ends further progress. _isRotationComplete
            // also makes any late update return early.
            if (Anglecount >= maxAngle)
            {
                transform.GetComponent<BoxCollider>().enabled = false;
                _turnEvent.enabled = false;
                _makeEggSoup.Towl.Find("搅拌鸡蛋特效").gameObject.SetActive(false);
                Anglecount = maxAngle;
                _isRotationComplete = true;
                _mixProgressUI.Close();
                towlContent.gameObject.SetActive(false);

                if (_careBabyEat.CurrentMake == NowMakeType.鸡蛋羹)
                    _makeEggSoup.CurrentEggSoupType = _makeEggSoup.CurrentEggSoupType + 1;
            }
        }

        /// <summary>
        /// The stirring effect appears on press only before completion, and any release hides it.
        /// </summary>
        private void OnDown()
        {
            if (_isRotationComplete)
                return;
            _makeEggSoup.Towl.Find("搅拌鸡蛋特效").gameObject.SetActive(true);
        }
        void OnEndDrag()
        {
            _makeEggSoup.Towl.Find("搅拌鸡蛋特效").gameObject.SetActive(false);
        }
    }
}
