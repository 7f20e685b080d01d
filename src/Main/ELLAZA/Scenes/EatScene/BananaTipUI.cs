/*
 * Shows one of four arrow hints and loops its arrow animation, keeping the others hidden. OnAwake
 * looks up the four tip roots in the shared UI data. ShowBananaTip calls StopBananaTip first, so
 * only the requested tip is visible and animating. It then slides that tip's Arrow child from its
 * Start child's anchored position to its End child's, restarting every second forever.
 */
using Talmenix.CodingTools;
using DG.Tweening;
using ILRuntime.Redstone;
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    public class BananaTipUI : CommonSComp
    {
        public RectTransform Tip1;
        public RectTransform Tip2;
        public RectTransform Tip3;
        public RectTransform Tip4;

        protected override void OnAwake(object[] args)
        {
            SceneData sceneData = SSingleton<EatCommon>.Ins.UIData;
            Tip1 = sceneData.GetRectTransform("剥香蕉箭头提示", "Tip1");
            Tip2 = sceneData.GetRectTransform("剥香蕉箭头提示", "Tip2");
            Tip3 = sceneData.GetRectTransform("剥香蕉箭头提示", "Tip3");
            Tip4 = sceneData.GetRectTransform("剥香蕉箭头提示", "Tip4");
        }

        public void ShowBananaTip(int tipIndex)
        {
            // Kills every arrow tween and hides all four tips, so an earlier tip never keeps
            // running beside the new one.
            StopBananaTip();
            RectTransform rectTransform = null;
            // Values 1 to 4 pick Tip1 to Tip4.
            switch (tipIndex)
            {
                case 1:
                    rectTransform = Tip1;
                    break;
                case 2:
                    rectTransform = Tip2;
                    break;
                case 3:
                    rectTransform = Tip3;
                    break;
                case 4:
                    rectTransform = Tip4;
                    break;

            }

            // The arrow is placed on Start before the tween is created, so the tween records Start
            // as its start value and each restarted loop begins there.
            rectTransform.Find("Arrow").GetComponent<RectTransform>().anchoredPosition = rectTransform.Find("Start").GetComponent<RectTransform>().anchoredPosition;
            // DOAnchorPos makes the Arrow's RectTransform the tween target, which is the same
            // object StopBananaTip passes to DOTween.Kill; SetLoops(-1) repeats until then.
            rectTransform.Find("Arrow").GetComponent<RectTransform>().DOAnchorPos(rectTransform.Find("End").GetComponent<RectTransform>().anchoredPosition, 1f).SetLoops(-1, LoopType.Restart).OnStepComplete(() =>
            {
            });
            rectTransform.gameObject.SetActive(true);
        }

        public void StopBananaTip()
        {
            DOTween.Kill(Tip1.Find("Arrow"));
            DOTween.Kill(Tip2.Find("Arrow"));
            DOTween.Kill(Tip3.Find("Arrow"));
            DOTween.Kill(Tip4.Find("Arrow"));
            Tip1.gameObject.SetActive(false);
            Tip2.gameObject.SetActive(false);
            Tip3.gameObject.SetActive(false);
            Tip4.gameObject.SetActive(false);
        }
    }
}
