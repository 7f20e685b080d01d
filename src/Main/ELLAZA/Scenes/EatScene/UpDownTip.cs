/*
 * Keeps a bobbing tip over the salad bowl. Each frame, Update projects the bowl's world position
 * to the screen with Camera.main and moves this UI object to the matching point on the tip's rect
 * plane through the UI camera, while a looping tween moves TipUI up and down inside it. BeginTip
 * must run before Update has any effect, because it resolves the bowl and the rect transform that
 * Update needs.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using Talmenix.CodingTools;
using DG.Tweening;
using Talmenix;
using Talmenix.Uno;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using ILRuntime.Redstone;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class UpDownTip : CommonSComp
    {
        MakeSaLad _makeSaLad;
        public Transform TipUI;
        Transform _target;
        RectTransform _rectTransform;
        public Camera _uiCamera;

        protected override void OnAwake(object[] args)
        {
            _makeSaLad = SSingleton<EatCommon>.Ins.MakeSaLad;
            var CSceneData = SSingleton<EatCommon>.Ins.UIData;
            TipUI = CSceneData.GetTransform("上下提示UI", "TipUI");
            _uiCamera = CSceneData.GetCamera("上下提示UI", "UICamera");

            EnableUpdate();
        }
        public void BeginTip()
        {
            if (_makeSaLad == null)
            {
                _makeSaLad = SSingleton<EatCommon>.Ins.MakeSaLad;
            }
            if (_target==null)
            {
                _target = _makeSaLad.Entity.UnityObject.transform.Find("碗");
            }
            if (_rectTransform == null)
            {
                _rectTransform = TipUI.GetComponent<RectTransform>();
            }
            // Resets TipUI to y -10 and places the UI at once, then moves it between -10 and 70,
            // one second each way, until StopTip kills the tween.
            TipUI.localPosition=new Vector3(0,-10,0);
            Update(0);
            TipUI.DOLocalMoveY(70, 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            TipUI.gameObject.SetActive(true);
        }
        public void StopTip()
        {
            TipUI.DOKill();
            Entity.UnityObject.SetActive(false);
        }
        //2D对象跟随3d对象
        public override void Update(float t)
        {
            //UI跟随对象位置
            if (_target == null)
            {
                return;
            }
            //锁定3D对象在屏幕上的坐标
            Vector3 screenPos = Camera.main.WorldToScreenPoint(_target.position);
            Vector3 point;
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(_rectTransform, screenPos, _uiCamera, out point))
            {
                transform.position = point;
            }
        }
    }
}
