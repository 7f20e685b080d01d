/*
 * Keeps spawning tinted copies of a prefab under the prefab's parent, each with a random texture
 * from the list and a random z rotation, and reschedules itself until Stop cancels the pending
 * spawn.
 */
using Talmenix.CodingTools;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class Splash : CommonSComp
    {
        private Coroutine _tipCoroutine;
        public GameObject _prefab;
        public Color _color;
        public List<Texture> _textureList;

        public void InitObject(GameObject prefab, Color color, List<Texture> textureList)
        {
            _prefab = prefab;
            _color = color;
            _textureList = textureList;
        }

        public void Init()
        {
            Create();
        }

        private void Create()
        {
            // InitObject must run before Init, since _prefab, _color and _textureList are used
            // here unchecked.
            GameObject go = Object.Instantiate(_prefab, _prefab.transform.parent);
            go.SetActive(true);
            var mat = go.GetComponent<MeshRenderer>().material;
            mat.color = _color;
            mat.mainTexture = _textureList.GetRandom();
            Vector3 eulerAngle = go.transform.localEulerAngles;
            eulerAngle.z = Random.value * 360;
            go.transform.localEulerAngles = eulerAngle;
            Color c = _color;
            // The alpha is animated through NumberChange, which writes each value back into this
            // copy's material color.
            c.a.NumberChange(0.12f, 1f, (n) => { c.a = n; mat.color = c; }, () => { }, Ease.Linear);
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
            // The next spawn comes after 0.1–0.4 s, for example 0.25 s when Random.value is 0.5.
            _tipCoroutine = MyCoroutine.Ins.InvokeWaitForSeconds(Create, 0.1f + 0.3f * Random.value);
        }

        public void Stop()
        {
            if (_tipCoroutine != null)
            {
                MyCoroutine.Ins.StopCoroutine(_tipCoroutine);
            }
        }
    }
}
