/*
 * Names Unity layer indices as int constants; they are indices, not masks, so a mask for 道具 is 1
 * << 10 = 1024.
 */
using Talmenix.CareBaby;
using UnityEngine;

namespace Main.ELLAZA.Scenes
{
    public static class GameLayer
    {
        public const int Default = 0;
        public const int TransparentFX = 1;
        public const int Water = 4;
        public const int UI = 5;
        public const int 特效 = 9;
        public const int 道具 = 10;
        public const int 影子 = 11;
    }
}
