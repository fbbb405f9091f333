/*
 * Describes a store offer with its price data, display style and rewards, and works out how long
 * it has left: repeating offers count down to the end of the current interval measured from
 * validFrom, others count down to validThrough.
 */
using System.Collections.Generic;

namespace CALTAVIA.Network.Objects
{
    public enum PaymentProductStyleBorder
    {
        None,
        Gold,
        Silver
    }

    public class PaymentProductStyle
    {
        public string Title;
        public string SubTitle;
        public string ImageLeft;
        public float ImageLeftAspectRatio;
        public string ImageRight;
        public float ImageRightAspectRatio;
        public PaymentProductStyleBorder BorderStyle;
    }

    public class PaymentProduct
    {
        public class DisplayData
        {
            public int slot;
            public int intervalHours;
        }

        public string key;
        public int credits;
        public Dictionary<string, int> currencies;
        public DisplayData display;
        public int displayBonus;
        public string displayKey;
        public long validFrom;
        public long validThrough;

        public bool IsSpecialOffer;
        public string LocaKey;
        public PaymentProductStyle DisplayStyle;
        public RewardData[] Rewards;

        public int SecondsLeft
        {
            get
            {
                long now = GameApi.Instance.GetServerTime();
                if (display != null && display.intervalHours > 0)
                {
                    // Interval length in milliseconds; e.g. 24 hours gives 86,400,000.
                    long duration = display.intervalHours * 3600000L;
                    // Time left in the current cycle: validFrom 0, now 90,000,000 and a 24 hour
                    // interval leave 3,600,000 elapsed, so 82,800 seconds remain.
                    return (int)((duration - ((now - validFrom) % duration)) / 1000L);
                }
                if (validThrough > 0)
                {
                    return (int)((validThrough - now) / 1000L);
                }
                // With no interval and no positive validThrough, zero seconds are reported.
                return 0;
            }
        }
    }
}
