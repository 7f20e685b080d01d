/*
 * Spawns coloured fruit juice marks from a set of template objects and fades their material alpha.
 * InitFruitJuiceManager must run first to supply the templates and the three colours. Each
 * CreateFruitJuice call then picks a colour by fruit name and clones a randomly chosen template
 * under that template's parent. It then drives the clone's alpha through a number tween.
 */
using System.Collections.Generic;
using Talmenix.CodingTools;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    /// <summary>
    /// 水果汁的数量管理
    /// </summary>
    public class FruitJuiceManager : CommonSComp
    {
        private int _lastIndex = -1;
        public List<GameObject> _fruitJuice;
        public Color _bananaColor;
        public Color _appleColor;
        public Color _strawberryColor;
        protected override void OnAwake(object[] args)
        {

        }

        public void InitFruitJuiceManager(List<GameObject> fruitJuice, Color bananaColor, Color appleColor, Color strawberryColor)
        {
            _fruitJuice = fruitJuice;
            _bananaColor = bananaColor;
            _appleColor = appleColor;
            _strawberryColor = strawberryColor;
        }

        /// <summary>
        /// 创建一个水果汁轨迹
        /// </summary>
        /// <param name="fruit"></param>
        public void CreateFruitJuice(string fruit)
        {
            // Names other than the three cases below leave this default colour in place.
            Color color = new Color();
            switch (fruit)
            {
                case "香蕉":
                    color = _bananaColor;
                    break;
                case "苹果":
                    color = _appleColor;
                    break;
                case "草莓":
                    color = _strawberryColor;
                    break;

            }
            int randIndex = 0;
            // Rerolls until the index differs from the previous pick, so with two or more
            // templates none comes twice in a row; with three and a last pick of 1, only 0 or 2 is
            // taken. With one template a repeat is allowed so the loop can end.
            while (true)
            {
                randIndex = Random.Range(0, _fruitJuice.Count);
                if (_lastIndex != randIndex || _fruitJuice.Count <= 1)
                {
                    break;
                }
            }
            _lastIndex = randIndex;
            GameObject fruitJuicePrefab = _fruitJuice[randIndex];
            GameObject go = GameObject.Instantiate(fruitJuicePrefab, fruitJuicePrefab.transform.parent);
            go.SetActive(true);
            // Renderer.material gives this clone its own material instance, so recolouring it
            // leaves the template and other clones unchanged.
            Material material = go.GetComponent<MeshRenderer>().material;
            // Color is a struct, so each tweened value goes into the captured local and the whole
            // colour is assigned back to the material.
            DoTweenExtension.NumberChange(color.a, 0.12f, 4f, (n) =>
            {
                color.a = n;
                material.color = color;
            }, () =>
            {

            });
        }
    }
}
