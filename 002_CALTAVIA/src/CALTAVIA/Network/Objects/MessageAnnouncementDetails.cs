/*
 * Extends an announcement with a present id, a reward list, an optional link action and image
 * data. It adds two checks on RewardsAvailable: zero means claimed, and a value at or before the
 * server time means expired.
 */
using System;
using Newtonsoft.Json;

namespace CALTAVIA.Network.Objects
{
    public class MessageAnnouncementDetails : MessageAnnouncement
    {
        public string PresentId;
        public long RewardsAvailable;
        public RewardData[] Rewards;
        public ActionData Action;
        public ImageData Image;

        public class ActionData
        {
            public CALTAVIA.Network.Objects.MessageAnnouncementDetails.ActionData.ActionType Type;
            public string Url;
            public string Text;

            public enum ActionType
            {
                LINK
            }
        }

        public class ImageData
        {
            private string Url;
            private int Width;
            private int Height;

            private float AspectRatio
            {
                get
                {
                    return (float)Width / (float)Height;
                }
            }
        }

        public bool IsExpired
        {
            get
            {
                // Compares against the server clock from GameApi, so a claimed value of 0 also
                // reads as expired whenever the server time is zero or positive.
                return RewardsAvailable <= GameApi.Instance.GetServerTime();
            }
        }

        public bool Claimed
        {
            get
            {
                return RewardsAvailable == 0;
            }
        }
    }
}
