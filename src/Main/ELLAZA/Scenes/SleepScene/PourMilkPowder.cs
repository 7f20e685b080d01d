/*
 * Runs a drag-to-pour interaction in which this object is dragged onto a target to move milk
 * powder into a bottle, three times in a row. Init registers OnDown, OnDrag and OnUp as drag
 * handlers. When a drag reaches DragTarget, PourRotate animates the pour and calls GetOut, which
 * brings the object back. GetOut then either readies another pour or, after the last one, moves
 * the parent back and invokes DragEndAction. The flags _isInPour, _canMove and _isComplete keep
 * the drag handlers in step with these delayed tweens. OnAwake needs three transforms in its
 * arguments, and Init must run before dragging because it enables the collider.
 */
using System.Collections;
using Talmenix;
using Talmenix.CodingTools;
using Talmenix.Uno;
using Talmenix.Uno.Lib;
using DG.Tweening;
using ILRuntime.Redstone;
using TinyIoC;
using UnityEngine;

namespace Main.ELLAZA.Scenes.SleepScene
{
    // ReSharper disable once InconsistentNaming
    public class PourMilkPowder : CommonSComp
    {
        /// <summary>
        /// A pour starts when this object's position is over DragTarget on screen; the target is
        /// hidden during a pour and shown again between pours.
        /// </summary>
        public GameObject DragTarget;
        public GameObject PourEffect;

        /// <summary>
        /// Invoked 0.2 s after the third pour's return animation finishes.
        /// </summary>
        public System.Action DragEndAction;

        private Camera _mainCamera;
        private Coroutine _tipCoroutine;
        private BoxCollider _boxCollider;
        
        private DragEvent3D _dragEvent3D;
        private Transform _milkPowerInBottle;
        private Transform _milkPowderInSpoon;//勺子里的奶粉
        private Transform _milkPowderInBox;//盒子里的奶粉

        private Vector3 _originalPos;
        private Vector3 _originalScale;
        private Vector3 _originalEulerAngles;
        private bool _isInPour;
        /// <summary>
        /// Set to 3 by Init and decremented once per pour; its value picks the bottle pose and
        /// decides whether GetOut ends the sequence.
        /// </summary>
        private int _pourCount;
        /// <summary>
        /// A release without a pour tweens to the original position raised 0.12 on y, then snaps
        /// down to it.
        /// </summary>
        private Vector3 _originOffset = new Vector3(0, 0.12f, 0);
        private Transform _parent;
        /// <summary>
        /// The resting pose is captured only on the first press, so later return tweens always aim
        /// at it rather than at a mid-drag pose.
        /// </summary>
        private bool _isFirstDown;
        /// <summary>
        /// Set by GetOut after a non-final pour and cleared by OnUp once dragging is allowed again.
        /// </summary>
        private bool _isComplete;

        /// <summary>
        /// False from the start of a pour until the release that follows its completion.
        /// </summary>
        private bool _canMove;
        private ILRuntime.Redstone.TimeSystem.ITimeHandler _completeCheck;

        protected override void OnAwake(params object[] args)
        {
            _parent = transform.parent;
            _mainCamera = SSingleton<SleepCommon>.Ins.MainCamera;
            _boxCollider = gameObject.GetComponent<BoxCollider>();
            _boxCollider.enabled = false;
            // Arguments are expected in the order spoon powder, box powder, bottle powder; `as`
            // yields null for any other type.
            _milkPowderInSpoon = args[0] as Transform;
            _milkPowderInBox = args[1] as Transform;
            _milkPowerInBottle = args[2] as Transform;
        }

        public void Init()
        {
            _pourCount = 3;
            PourEffect.SetActive(false);
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            // Shakes the object after 3 s, then every 5 s, until a press stops it.
            _tipCoroutine = MyCoroutine.Ins.StartCoroutine(Tip(3f,5f));
            _boxCollider.enabled = true;
            _canMove = true;
            _dragEvent3D = transform.OnDrag3D(_mainCamera, OnDown, OnDrag, OnUp);
        }

        private void OnDown(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            if (_isInPour) return;
            if (_isComplete) return;
            if (!_canMove) return;
            if (!_isFirstDown)
            {
                _originalScale = transform.localScale;
                _originalEulerAngles = transform.eulerAngles;
                _originalPos = transform.position;
                _isFirstDown = true;
            }

            float localPositionY = _milkPowderInBox.localPosition.y;
            // Each press lowers the box powder by 0.01. Only a release without a pour raises it
            // back, so each scoop leaves the box lower.
            _milkPowderInBox.DOLocalMoveY(localPositionY - 0.01f, 0.2f);
            // Finishes running tweens so the new scale and rotation start from their end values.
            transform.DOComplete();
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            transform.DOScale(1, 0.2f);
            transform.DORotate(Vector3.zero, 0.1f).OnComplete(() =>
            {
                gameObject.SetLayer(GameLayer.道具);
            });
            AudioManager.Ins.PlaySound("YX1905004");
        }

        private void OnDrag(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            if (_isInPour) return;
            // Hit-tests DragTarget with a ray from the camera through the object's current
            // position.
            bool isRayHit = DragTarget.IsRayHit(_mainCamera, transform.position);
            if (isRayHit)
            {
                _isInPour = true;
                DragTarget.SetActive(false);
                // Stops the drag from moving the object so the pour tweens fully control the
                // transform.
                dragEvent3D.SetUpdatePositionState(false);
                _canMove = false;
                PourRotate(isRayHit);
            }
        
        }
        //抬起
        private void OnUp(DragEvent3D dragEvent3D)
        {
            if (!enabled) return;
            if (_isComplete)
            {
                // The pour already finished before the release, so dragging resumes at once.
                _dragEvent3D.SetUpdatePositionState(true);
                _isComplete = false;
                _canMove = true;
                return;
            }
            // During a pour the release arrives before the pour finishes; the check is retried
            // every 0.2 s until the pour has completed, then dragging is re-enabled and the check
            // removed.
            if (!_canMove)
            {
                Time.Remove(_completeCheck);
                _completeCheck = Time.AddInterval(this, () =>
                {
                    if (_isComplete)
                    {
                        _dragEvent3D.SetUpdatePositionState(true);
                        _isComplete = false;
                        _canMove = true;
                        Time.Remove(_completeCheck);
                    }
                }, 0.2f);
                return;
            }
            if (_isInPour) return;
            // Drag events stay off until the return tween ends, which blocks a new press
            // mid-return.
            dragEvent3D.enabled = false;
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            
            transform.DOComplete();
            _milkPowderInBox.DOComplete();
            // Read after DOComplete so the lowering tween has ended. For example, 0.50 lowered to
            // 0.49 is restored to 0.50 below.
            float curY = _milkPowderInBox.localPosition.y;
            transform.DOScale(_originalScale, 0.2f);
            transform.DORotate(_originalEulerAngles, 0.2f);
            gameObject.Move(_originalPos + _originOffset, 0.2f, () =>
            {
                gameObject.SetLayer();
                _milkPowderInBox.SetLocalY(curY + 0.01f);
                dragEvent3D.enabled = true;
                transform.position = _originalPos;
            }, 0.5f, null, false, false);
        }

        private IEnumerator Tip(float startWait, float reStartWait)
        {
            yield return Yielders.GetWaitForSeconds(startWait);
            // Runs until stopped by Init, OnDown or OnUp.
            while (true)
            {
                transform.DOShakeRotation(0.5f, 20, 10);
                yield return Yielders.GetWaitForSeconds(reStartWait);
            }
        }

        private void GetOut()
        {
            // The 1.3 s delay lets the pour effect and the bottle fill play before the object
            // returns.
            MyCoroutine.Ins.InvokeWaitForSeconds(() =>
            {
                AudioManager.Ins.DestroyAudio("YX1905005");
                PourEffect.SetActive(false);
                transform.DOScale(_originalScale, 0.4f);
                transform.DORotate(_originalEulerAngles, 0.4f);
                gameObject.Move(_originalPos, 0.4f, () =>
                {
                    transform.position = _originalPos;
                    // Zero only after the third pour. The object is reparented, the parent tweens
                    // to its "初始" pose and the sequence ends.
                    if (_pourCount == 0)
                    {
                        transform.SetParent(_parent);
                        Time.AddTimeout(this, () =>
                        {
                            AudioManager.Ins.PlaySound("YX1905017");
                            _parent.GOPMove("初始", 1, Ease.Unset, false);
                            DragEndAction();
                        }, 0.2f);                        
                    }
                    else
                    {
                        DragTarget.SetActive(true);
                        _isInPour = false;
                        _isComplete = true;
                        // Refills the spoon powder that the pour halved on y, ready for the next
                        // scoop.
                        _milkPowderInSpoon.localScale = Vector3.one;
                    }
                }, 0.5f, null, true, false);
            }, 1.3f);
        }

        private float PourRotate(bool isPour  , float duration = 0.7f)
        {
            // Kills shake or return tweens still on the transform so they don't fight the pour
            // animation.
            DOTween.Kill(transform);
            if (isPour)
            {
                var info = transform.GetTransformInformation("倾倒");
                transform.DOMove(info.position, 0.2f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    transform.DORotate(info.eulerAngles, duration).OnStart(() =>
                    {
                        gameObject.SetLayer();
                    }).OnComplete(() =>
                    {
                        PourEffect.SetActive(true);
                        AudioManager.Ins.PlaySound("YX1905005");
                        Vector3 localScale = Vector3.zero;
                        // For example, with _pourCount at 3 the bottle scales to the "第一勺" pose
                        // and the count becomes 2. Any value outside 1 to 3 leaves the target
                        // scale at zero.
                        switch (_pourCount)
                        {
                            case 3:
                                localScale = _milkPowerInBottle.GetLocalTransformInformation("第一勺").localScale;
                                break;
                            case 2:
                                localScale = _milkPowerInBottle.GetLocalTransformInformation("第二勺").localScale;
                                break;
                            case 1:
                                localScale = _milkPowerInBottle.GetLocalTransformInformation("第三勺").localScale;
                                break;
                        }
                        _pourCount--;
                        _milkPowerInBottle.DOScale(localScale, 1.2f).SetEase(Ease.Linear);
                        _milkPowderInSpoon.DOScaleY(0.5f, 1.2f).SetEase(Ease.Linear);
                        GetOut();
                    });
                });
            }
            // Returns only the rotation time, not the 0.2 s move or the later effects.
            return duration;
        }
    }
}
