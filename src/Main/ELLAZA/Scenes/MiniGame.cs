/*
 * Declares toy and food kinds plus a struct of per-axis float pairs.
 */
using UnityEngine;

namespace Main.ELLAZA.Scenes
{
    /// <summary>
    /// Null comes last, so ToyType.Null is 3 and FoodType.Null is 4, not the default 0.
    /// </summary>
    public enum ToyType
    {
        火车,
        积木,
        风车,
        Null,
    }

    public enum FoodType
    {
        鸡蛋羹,
        米糊,
        水果沙拉,
        果汁,
        Null,
    }

    public struct ItemFloatingData
    {
        public float xMoveDis;
        public float xMoveRadion;
        public float yMoveDis;
        public float yMoveRadion;
        public float zMoveDis;
        public float zMoveRadion;
    }
}
