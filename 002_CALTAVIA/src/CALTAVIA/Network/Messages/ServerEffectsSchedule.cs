/*
 * Carries an array of scheduled effect entries, each mapping modifier types to values over a time
 * window. Execute raises the static OnEvent with the whole message when subscribers exist. Each
 * entry's IsValid and DisplayTitle let receivers check whether the entry is active and pick a
 * label for it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using CALTAVIA.Network.Objects;
using I2.Loc;

namespace CALTAVIA.Network.Messages
{
    public class ServerEffectsSchedule : GameEventMessage
    {
        public EventData[] Data;

        public delegate void EventHandler(ServerEffectsSchedule data);
        public static event EventHandler OnEvent;

        public class EventData
        {
            public string _id;
            public Dictionary<string, string> TitleI18n;
            public Dictionary<ModifierType, double> Effects;
            public long Start;
            public long End;

            public bool IsValid(long now)
            {
                // The window is half-open: with Start 100 and End 200, now 100 is valid and now
                // 200 is not.
                return Start <= now && End > now;
            }

            public string DisplayTitle
            {
                get
                {
                    string lang = LocalizationManager.CurrentLanguageCode;
                    // Looks up the title for the active language code; an entry with no
                    // translation for that code shows its _id instead.
                    if (TitleI18n.ContainsKey(lang))
                    {
                        return TitleI18n[lang];
                    }
                    return _id;
                }
            }
        }
        public override string Key
        {
            get { return "ServerEffectsSchedule"; }
        }

        public override void Execute()
        {
            if (OnEvent != null)
            {
                OnEvent(this);
            }
        }
    }
}
