/*
 * Detects swipes of the primary mouse button or touch while listening is on, and raises up, down,
 * left or right notifications. Update polls the button each frame: a press records the screen
 * position, and the release compares the release position against it on each axis with a 60-pixel
 * threshold. Listening starts off and is switched by BeginListen and StopListen; ClearAllNotify
 * drops every subscriber.
 */
using System;
using Talmenix.CodingTools;
using Talmenix.Uno;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class FingerDirection : CommonSComp
    {
        /// <summary>
        /// 手指上移的通知事件，y上移至少60
        /// </summary>
        public Action FingerMoveUpNotify;
        /// <summary>
        /// 手指下移的通知事件,y下移至少60
        /// </summary>
        public Action FingerMoveDownNotify;
        /// <summary>
        /// 手指左移的通知事件,x左移至少60
        /// </summary>
        public Action FingerMoveLeftNotify;
        /// <summary>
        /// 手指右移的通知事件,x右移至少60
        /// </summary>
        public Action FingerMoveRightNotify;
        /// <summary>
        /// Checked first in Update; while it is false, presses and releases are ignored.
        /// </summary>
        private bool _BeginListen;
        protected override void OnAwake(object[] args)
        {
            _BeginListen = false;
            EnableUpdate();
        }
        public void BeginListen()
        {
            _BeginListen = true;
        }
        public void StopListen()
        {
            _BeginListen = false;
        }
        /// <summary>
        /// 是否在监听
        /// </summary>
        /// <returns></returns>
        public bool IsListen()
        {
            return _BeginListen;
        }
        public void ClearAllNotify()
        {
            FingerMoveUpNotify = null;
            FingerMoveDownNotify = null;
            FingerMoveLeftNotify = null;
            FingerMoveRightNotify = null;
        }

        /// <summary>
        /// Screen positions, in pixels, of the last press and the last release.
        /// </summary>
        private Vector3 startEnterPos;
        private Vector3 endExitPos;

        public override void Update(float t)
        {
            if (!_BeginListen)
            {
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {

                startEnterPos = Input.mousePosition;
                // Returning here keeps the press frame from also being read as a release.
                return;
            }

            if (Input.GetMouseButtonUp(0))
            {
                endExitPos = Input.mousePosition;
                // A negative start-minus-end y means the pointer moved up. Each axis is checked on
                // its own, so a diagonal swipe can raise two events: press at (100, 100) and
                // release at (170, 180) fires up (80) and right (70).
                if (((startEnterPos.y - endExitPos.y) <= -60f) )
                {
                    FingerMoveUpNotify?.Invoke();
                }
                if ((startEnterPos.y - endExitPos.y) >= 60f)
                {
                    FingerMoveDownNotify?.Invoke();
                }
                // A positive start-minus-end x means a move left; a move under 60 pixels on an
                // axis raises nothing for that axis.
                if ((startEnterPos.x - endExitPos.x) >= 60f)
                {
                    FingerMoveLeftNotify?.Invoke();                    
                }
                if ((startEnterPos.x - endExitPos.x) <= -60f )
                {
                    FingerMoveRightNotify?.Invoke();
                }
            }
        }

    }
}
