/*
 * Entry scene for "SampleScene". It logs a message, finds a Text by registry ID, sets its text
 * after 2, and switches its color every 0.5.
 */
using ILRuntime.Redstone;
using ILRuntime.Redstone.Bridging;
using UnityEngine;
using UnityEngine.UI;
using Text = UnityEngine.UI.Text;

namespace Main
{
    [SceneEntrance("SampleScene")]
    public class TestScene : SScene
    {
        protected override void Awake()
        {
            Debug.Log("SampleScene加载成功！");

            
            Text label = ILRSObjectRegistry.GetByID("label").GetComponent<Text>();

            Time.AddTimeout(this, () => label.text = "ILRuntime.Redstone赛高！", 2, true);
            // The tick count i picks the color: black on even ticks, red on odd ones.
            Time.AddInterval(this, (i) => label.color = i%2==0?Color.black:Color.red, 0.5f, true);
            
            
        }
    }
}
