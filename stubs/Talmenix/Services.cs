// Stand-in for the maker's Talmenix runtime library: the services of the host app (analytics, ads, native bridge); each call prints one line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Talmenix.Uno
{
    public static class EventCollect
    {
        private static void Print(string name, params object[] args) => Debug.Log("[event] " + name + " " + string.Join(" ", args));

        public static void SendAiolo(string id, string desc1, string desc2) => Print(nameof(SendAiolo), id, desc1, desc2);

        public static void Append(string message, bool flush) => Print(nameof(Append), message);

        public static void AiolosEventBegin(string id, string desc1) => Print(nameof(AiolosEventBegin), id, desc1);

        public static void AiolosEventBegin(string id, string desc1, string desc2) => Print(nameof(AiolosEventBegin), id, desc1, desc2);

        public static void AiolosEventEnd(string id) => Print(nameof(AiolosEventEnd), id);

        public static void Sends(string id) => Print(nameof(Sends), id);

        public static void SendEvent(string id) => Print(nameof(SendEvent), id);

        public static void PagePath(string sceneName, string elementName) => Print(nameof(PagePath), sceneName, elementName);

        public static void PageBegin(string pageName) => Print(nameof(PageBegin), pageName);

        public static void PageEnd(string pageName) => Print(nameof(PageEnd), pageName);
    }

    public static class GameEvent
    {
        public static void GameBack() => Debug.Log("[native] GameBack");
    }
}

namespace Talmenix.CodingTools
{
    public static class UNI
    {
        public static class Ads
        {
            public static void BannerADShow() => Debug.Log("[ads] BannerADShow");

            public static void BannerADHide() => Debug.Log("[ads] BannerADHide");
        }

        public static class Native
        {
            public static void OpenProtocolForSuccess(string protocol, Dictionary<string, string> args = null)
            {
                string data = args == null ? "" : " " + string.Join(" ", args.Select(a => a.Key + "=" + a.Value));
                Debug.Log("[native] OpenProtocolForSuccess " + protocol + data);
            }

            public static void PlayMv() => Debug.Log("[native] PlayMv");
        }

        public static class Welcome
        {
            public static void Enter() => Debug.Log("[native] Welcome.Enter");

            public static void Leave() => Debug.Log("[native] Welcome.Leave");
        }
    }
}
