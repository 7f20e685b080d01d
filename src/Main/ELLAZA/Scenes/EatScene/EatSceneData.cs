/*
 * Declares enums that track which dish is being made and, for each dish, the ordered steps of
 * making it; no member has an explicit value, so each number is its position counting from 0.
 */
using UnityEngine;

namespace Main.ELLAZA.Scenes.EatScene
{
    public enum NowMakeType
    {
        无,
        鸡蛋羹,
        米糊,
        水果沙拉,
        果汁,
        鸡蛋羹结束,
        米糊结束,
    }
    /// <summary>
    /// Each step enum puts 无 first, so it is value 0 and the default; inserting a member shifts
    /// every later number, which changes the meaning of any value Unity has already saved as an
    /// int.
    /// </summary>
    public enum MakeEggSoupType
    {
        无,
        初始化,
        点击鸡蛋开始,
        点击鸡蛋结束,
        倒水开始,
        倒水结束,
        撒盐开始,
        撒盐结束,
        搅拌开始,
        搅拌结束,
        微波炉任务开始,
        微波炉任务结束,
        风扇吹凉,
        喂食开始,
        喂食结束,
        结束,
    }
    public enum MakeFruitJuiceType
    {
        无,
        初始化,
        倒苹果开始,
        苹果到达瓶口,
        倒苹果结束,
        倒猕猴桃开始,
        猕猴桃到达瓶口,
        倒猕猴桃结束,
        倒柠檬开始,
        柠檬到达瓶口,
        倒柠檬结束,
        榨汁机按下,
        榨汁机运行,
        榨汁机运行结束,
        榨汁机出水,
        榨汁机出水结束,
        喂食开始,
        喂食结束,
        结束,
    }
    public enum MakeRicePasteType
    {
        无,
        初始化,
        加米开始,
        加米结束,
        加红豆开始,
        加红豆到达位置,
        加红豆结束,
        加水开始,
        加水结束,
        豆浆机按钮开始监听,
        豆浆机按钮按下,
        豆浆机开始运行,
        豆浆机运行结束,
        盛米糊开始,
        盛米糊结束,
        风扇吹凉,
        胃食开始,
        胃食结束,
        结束,
    }
    public enum MakeSaLadType
    {
        无,
        初始化,
        剥香蕉开始,
        剥香蕉结束,
        切香蕉开始,
        切香蕉结束,
        切苹果开始,
        切苹果结束,
        切草莓A开始,
        切草莓A结束,
        切草莓B开始,
        切草莓B结束,
        所有切割结束,
        加酸奶开始,
        加酸奶结束,
        摇晃沙拉开始,
        摇晃沙拉结束,
        喂食开始,
        喂食结束,
        结束,
    }
}
