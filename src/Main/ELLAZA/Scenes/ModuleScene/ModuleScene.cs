/*
 * Shows a grid of module buttons: each press plays the button's scale animation and then loads a
 * scene chosen from the button's name. The back button is registered with Global so it navigates
 * back.
 */
using System.Runtime.CompilerServices;
using ILRuntime.Redstone;
using Talmenix.CodingTools;
using Talmenix.Uno;
using UnityEngine;
using UnityEngine.UI;

namespace Main.ELLAZA.Scenes.ModuleScene
{
    [ SceneEntrance( "模块" ) ]
    public class ModuleScene : SScene
    {
        protected override void Awake()
        {
            var root = ILRSObjectRegistry.GetByID( "Root" );
            var sceneData = root.GetComponent<SceneData>();
            var returnButton = sceneData.GetGameObject( "返回" );
            //注册后退按钮
            Global.Ins.AddBackButtonEvent( returnButton );
            var array = root.GetComponent<SceneDataArray>().GetGameObject( "模块" );
            foreach ( var module in array )
            {
                module.OnDown( argument =>
                {
                    // The button that raised the event is passed in, so one handler serves every
                    // module in the array.
                    argument.gameObject.PlayScale( () => { ClickModuleButton(argument.gameObject); } ); 
                } );
            }
        }

        /// <summary>
        /// Routes by name. "喂食-X" sets FoodType to X and loads 喂食, "玩玩具-X" sets ToyType to X and
        /// loads 玩玩具, and a name without "-" is used as the scene name itself. Enum.Parse throws
        /// when X is not a member name.
        /// </summary>
        void ClickModuleButton( GameObject gameObject )
        {
            var gameObjectName = gameObject.name;

            // A name that contains "-" but matches neither prefix does nothing.
            if ( gameObject.name.Contains( "-" ) )
            {
                if ( gameObjectName.Contains( "喂食" ) )
                {
                    Global.Ins.FoodType = (FoodType)System.Enum.Parse( typeof(FoodType), gameObjectName.Replace("喂食-","") );
                    Global.Ins.LoadScene( "喂食" , "Loading" , true , true );
                    return;
                }

                if ( gameObjectName.Contains( "玩玩具" ) )
                {
                    Global.Ins.ToyType = (ToyType)System.Enum.Parse( typeof(ToyType), gameObjectName.Replace("玩玩具-","") );
                    Global.Ins.LoadScene( "玩玩具" , "Loading" , true , true );
                    return;
                }
            }
            else
            {
                Global.Ins.LoadScene( gameObjectName , "Loading" , true , true );
            }
        }
        
    }
}
