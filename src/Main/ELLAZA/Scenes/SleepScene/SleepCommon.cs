/*
 * Singleton that holds the sleep scene's shared references: its UI, the finger-direction
 * component, the camera and the scene data tables. Components read these in OnAwake.
 */
using Talmenix.CodingTools;
using ILRuntime.Redstone;
using UnityEngine;

namespace Main.ELLAZA.Scenes.SleepScene
{
    public class SleepCommon : SSingleton<SleepCommon>
    {
        public BabySleepUI BabySleepUI;
        public SleepFingerDirection SleepFingerDirection;
        public Camera MainCamera;
        public SceneData MainData;
        public SceneDataArray MainArray;
        public SceneData UIData;
        
        protected override void Awake()
        {

        }
        
        /// <summary>
        /// Only the camera and data tables are cleared; BabySleepUI and SleepFingerDirection keep
        /// their values.
        /// </summary>
        protected override void OnDispose()
        {
            MainCamera = null;
            MainData = null;
            MainArray = null;
            UIData = null;
        }
    }
}
