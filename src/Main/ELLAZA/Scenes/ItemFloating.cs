/*
 * Floats an object around a fixed origin. Each axis gets an offset of cos(phase) × distance, and
 * its phase advances by a per-axis rate times t on every Update. Init must run after OnAwake,
 * because it reads _transform to record the origin in local or world space.
 */
using UnityEngine;

namespace Main.ELLAZA.Scenes
{
    public class ItemFloating : CommonSComp
    {
        public float _xMoveDis;
        public float _xMoveRadian;
        private float _xRadian;
        public float _yMoveDis;
        public float _yMoveRadian;
        private float _yRadian;
        public float _zMoveDis;
        public float _zMoveRadian;
        public bool IsLocalPosition;
        private float _zRadian;

        private Vector3 _originPosition;
        private Transform _transform;
        private float _x;
        private float _y;
        private float _z;


        protected override void OnAwake(params object[] args)
        {
            _transform = transform;
        }

        public void Init(bool isLocalPosition)
        {
            IsLocalPosition = isLocalPosition;
            if (IsLocalPosition)
            {
                _originPosition = _transform.localPosition;
            }
            else
            {
                _originPosition = _transform.position;
            }
        }

        public override void Update(float t)
        {
            if (!enabled) return;
            // An axis with zero distance keeps its last offset, which is zero unless its distance
            // was set earlier. Example: _yMoveDis 0.5 and _yMoveRadian π give one full swing
            // between +0.5 and −0.5 every 2 units of t, starting at +0.5.
            if (_xMoveDis != 0)
            {
                _xRadian += _xMoveRadian * t;
                _x = Mathf.Cos(_xRadian) * _xMoveDis;
            }

            if (_yMoveDis != 0)
            {
                _yRadian += _yMoveRadian * t;
                _y = Mathf.Cos(_yRadian) * _yMoveDis;
            }

            if (_zMoveDis != 0)
            {
                _zRadian += _zMoveRadian * t;
                _z = Mathf.Cos(_zRadian) * _zMoveDis;
            }

            if (IsLocalPosition)
            {
                _transform.localPosition = _originPosition + new Vector3(_x, _y, _z);
            }
            else
            {
                _transform.position = _originPosition + new Vector3(_x, _y, _z);
            }
        }
    }
}
