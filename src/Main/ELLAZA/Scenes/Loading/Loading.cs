/*
 * Drives the loading screen: it shows the banner ad and uses the first blend shape weight of a
 * skinned mesh as a progress bar, which it updates from each progress value that LoadSceneManager
 * reports.
 */
using Talmenix.CodingTools;
using Talmenix.Uno;
using ILRuntime.Redstone;
using UnityEngine;

namespace Main.ELLAZA.Scenes.Loading
{
    [ SceneEntrance( "Loading" ) ]
    public class Loading : SScene
    {
        protected override void Awake()
        {
            UNI.Ads.BannerADShow();
            var root = ILRSObjectRegistry.GetByID( "照顾JOJO-loding-进度条" );
            SkinnedMeshRenderer progressBar = root.GetComponent<SkinnedMeshRenderer>();
            // Starts the bar at a small non-zero weight before any progress has been reported.
            progressBar.SetBlendShapeWeight(0 , 1.5f);
            
            LoadSceneManager.OnProgress( f =>
            {
                // Progress is scaled by 110 and capped at 100, so the bar fills before loading
                // ends: f = 0.5 gives 55, and every f from about 0.91 up gives 100.
                float value = f * 110;
                if( value > 100)
                {
                    value = 100;
                }
                progressBar.SetBlendShapeWeight(0 , value);
            } );
        }
    }
}
