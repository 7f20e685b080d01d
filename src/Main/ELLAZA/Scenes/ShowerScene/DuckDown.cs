/*
 * Moves an object down when it is pressed, with a one-shot effect and a sound, while it otherwise
 * bobs through an ItemFloating component. InitDuck must run before any press: it records the
 * curve, time and effect, adds and starts the floating component, and registers DownDuck for press
 * events. A press pauses floating, detaches the effect so it stays in place while the object
 * moves, and tweens the object down. When the tween completes, floating resumes and the effect is
 * stopped and returned under the object at its saved local position.
 */
using Talmenix.CodingTools;
using DG.Tweening;
using UnityEngine;

namespace Main.ELLAZA.Scenes.ShowerScene
{
    public class DuckDown : CommonSComp
    {
        public AnimationCurve DownCurve;
        public float DownTime;
        public GameObject DownEffect;
        private Vector3 _effectLocalPos;
        private Vector3 _startPos;
        private Quaternion _startRot;
        private ItemFloating _curFloating;
        private Tweener _downDuck;
        protected override void OnAwake(params object[] args)
        {
            EnableUpdate();
        }

        public void InitDuck(AnimationCurve downCurve,ItemFloatingData floatingData, float downTime,float floatY)
        {
            DownCurve = downCurve;
            _startPos = transform.localPosition;
            _startRot = transform.localRotation;
            DownTime = downTime;
            // The effect is taken from child 0, so the object needs at least one child before this
            // runs.
            DownEffect = transform.GetChild(0).gameObject;
            _effectLocalPos = DownEffect.transform.localPosition;
            _curFloating = AddComp<ItemFloating>();
            _curFloating._xMoveDis = floatingData.xMoveDis;
            _curFloating._xMoveRadian = floatingData.xMoveRadion;
            _curFloating._yMoveDis = floatingData.yMoveDis;
            _curFloating._yMoveRadian = floatingData.yMoveRadion;
            _curFloating._zMoveDis = floatingData.zMoveDis;
            _curFloating._zMoveRadian = floatingData.zMoveRadion;
            _curFloating.Init(true);
            StartDuckFloat();
            gameObject.OnDown(DownDuck);
        }

        private void StartDuckFloat()
        {
            _curFloating.EnableUpdate();
        }

        private void DownDuck(DownEvent downEvent)
        {
            // Presses that arrive while the previous tween is still playing are ignored, so tweens
            // never stack.
            if (_downDuck != null && _downDuck.IsPlaying())
            {
                return;
            }
            if (_curFloating.updateEnabled)
            {
                _curFloating.updateEnabled = false;
            }
            DownEffect.transform.SetParent(null);
            DownEffect.PlayEffect();
            AudioManager.Ins.PlaySound("YX1904015");
            // The tween targets 0.3 below the current local Y, and the curve shapes the motion.
            // For example, a curve that ends at 0 leaves the object back at its starting height.
            _downDuck = transform.DOLocalMoveY(transform.localPosition.y - 0.3f, DownTime).SetEase(DownCurve).OnComplete(() =>
            {
                StartDuckFloat();
                DownEffect.StopEffect(false);
                DownEffect.transform.SetParent(transform);
                DownEffect.transform.localPosition = _effectLocalPos;
            });
            
        }
    }
}
