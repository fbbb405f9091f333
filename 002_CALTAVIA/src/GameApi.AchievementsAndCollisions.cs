/*
 * Keeps two kinds of player state on GameApi: achievement lists grouped by category, and a live
 * view of troops moving toward map tiles. IncomingCollisionsData subscribes to the CollisionAdded,
 * CollisionUpdated and CollisionRemoved message events and to GameApi.OnTeleportStatus. It files
 * each troop group into a Bucket keyed by the message key and calls Refresh after every change.
 * Refresh recomputes that bucket's collision, merges the incoming and guest troops of all buckets,
 * derives an alert level and raises the matching events. Buckets compare their tile with the
 * player city position from GameApi to decide whether it is the home city.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using CALTAVIA.Network;
using CALTAVIA.Network.Messages;
using CALTAVIA.Network.Objects;
using Newtonsoft.Json;

public partial class GameApi : MonoBehaviour
{

    /// <summary>
    /// فعالیتی به فعالیت‌های در انتظار بازیکن اضافه شده است
    /// </summary>
    public event PlayerTaskHandler OnTaskUpdated;
    /// <summary>
    /// فعالیتی از فعالیت‌های در انتظار حذف شده است
    /// </summary>
    public event PlayerTaskHandler OnTaskRemoved;
    /// <summary>
    /// درجات بازیکن تغییر کرده است
    /// </summary>
    public event TitlePropertyChangedHandler OnAssignedTitlesChanged;
    /// <summary>
    /// درجات جدید بازیکن محاسبه شده است
    /// </summary>
    public event TitlePropertyChangedHandler OnTitlesUpdated;
    public event TitlePropertyChangedHandler OnTheDonIdUpdated;
    /// <summary>
    /// امتیاز وی‌آی‌پی(VIP) بازیکن تغییر کرده است
    /// </summary>
    public event VipStreakHandler OnVipPointsUpdated;
    /// <summary>
    /// سطح وی‌آی‌پی(VIP) بازیکن تغییر کرده است
    /// </summary>
    public event VipStreakHandler OnVipLevelUpdated;
    /// <summary>
    /// زمان سطح وی‌آی‌پی(VIP) بازیکن تغییر کرده است
    /// </summary>
    public event VipValueHandler OnVipTimeUpdated;
    public event PropertyChangeHandler OnUnitsChange;
    /// <summary>
    /// تغییر در میزان وفاداری
    /// </summary>
    public event PropertyChangeHandler OnLoyaltyChange;
    public event PropertyChangeHandler OnEquipmentPropertyChange;
    public event StringPropertyChangedHandler OnAppsflyerEvent;

    /// <summary>
    /// Holds achievements in category lists; LastUpdate keeps the timestamp passed to the
    /// constructor.
    /// </summary>
    public class AchievementsData
    {
        public long LastUpdate;
        public List<PlayerAchievement> Buildings;
        public List<PlayerAchievement> Research;
        public List<PlayerAchievement> Units;
        public List<PlayerAchievement> Defense;
        public List<PlayerAchievement> Other;
        public List<PlayerAchievement> Completed;
        public PlayerAchievement Suggestion;
        /// <summary>
        /// Every list starts empty and Suggestion starts null, so SuggestedId reads 0 and
        /// Candidates yields nothing until the lists are filled.
        /// </summary>
        public AchievementsData(long lastUpdate)
        {
            LastUpdate = lastUpdate;
            Buildings = new List<PlayerAchievement>();
            Research = new List<PlayerAchievement>();
            Units = new List<PlayerAchievement>();
            Defense = new List<PlayerAchievement>();
            Other = new List<PlayerAchievement>();
            Completed = new List<PlayerAchievement>();
            Suggestion = null;
        }

        /// <summary>
        /// Returns 0 when there is no suggestion, so callers can test against 0 instead of null.
        /// </summary>
        public int SuggestedId
        {
            get { return Suggestion != null ? Suggestion.Id : 0; }
        }

        /// <summary>
        /// Lazily yields the first entry of each non-empty category in the fixed order Buildings,
        /// Research, Units, Defense, Other, and never includes Completed. With Buildings empty and
        /// Research and Other holding two entries each, it yields Research[0] and then Other[0].
        /// </summary>
        public IEnumerable<PlayerAchievement> Candidates()
        {
            if (Buildings.Count > 0)
                yield return Buildings[0];
            if (Research.Count > 0)
                yield return Research[0];
            if (Units.Count > 0)
                yield return Units[0];
            if (Defense.Count > 0)
                yield return Defense[0];
            if (Other.Count > 0)
                yield return Other[0];
        }
    }

    public partial class IncomingCollisionsData
    {
        public event CollidingTroopsHandler OnTroopsCollisionBegin;
        public event CollidingTroopsHandler OnTroopsCollisionEnd;
        public event IncomingTroopsHandler OnIncomingTroops;
        public event IncomingTroopsHandler OnGuestTroops;
        public event AlertLevelHandler OnAlertLevel;
        /// <summary>
        /// Merged lists from all buckets, replaced as a whole on each Refresh; Incoming stays null
        /// until the first Refresh runs.
        /// </summary>
        public List<IncomingTroops> Incoming { get; private set; }
        public List<IncomingTroops> Guests { get; private set; }
        public int AlertLevel { get; private set; }

        /// <summary>
        /// One bucket per collision key, each holding the troops headed for one tile.
        /// </summary>
        private Dictionary<string, Bucket> Buckets;
        private GameApi Api;

        private partial class Bucket
        {
            /// <summary>
            /// Incoming, Guests and Collision hold this tile's latest Refresh result, while Troops
            /// stores the groups by troop id.
            /// </summary>
            public List<IncomingTroops> Incoming, Guests;
            public IncomingTroops Collision;
            public int X;
            public int Y;
            private Dictionary<string, IncomingTroops> Troops;
            /// <summary>
            /// CITY when X and Y matched the player city at creation or at the last recheck.
            /// </summary>
            private BucketRole Role;

            public Bucket(int x, int y, bool home)
            {
                X = x;
                Y = y;
                if (home) Role = BucketRole.CITY;
                else Role = BucketRole.OTHER;
                Troops = new Dictionary<string, IncomingTroops>();
            }

            /// <summary>
            /// Returns true only when the role actually flips, so callers refresh just the buckets
            /// that changed. For a bucket at (5,7), moving the city to (5,7) returns true once, and
            /// a second call returns false.
            /// </summary>
            public bool UpdateHome(int x, int y)
            {
                if (X == x && Y == y)
                {
                    if (Role != BucketRole.CITY)
                    {
                        Role = BucketRole.CITY;
                        return true;
                    }
                }
                else
                {
                    if (Role == BucketRole.CITY)
                    {
                        Role = BucketRole.OTHER;
                        return true;
                    }
                }
                return false;
            }

            public bool Empty
            {
                get { return Troops.Count == 0; }
            }

            /// <summary>
            /// Stamps the bucket's coordinates onto the troops and stores them by Id, so a repeated
            /// Id replaces the earlier entry.
            /// </summary>
            public void AddTroops(IncomingTroops troops)
            {
                troops.X = X;
                troops.Y = Y;
                Troops[troops.Id] = troops;
            }

            /// <summary>
            /// Overwrites the movement fields of a known group in place; an unknown id is ignored.
            /// </summary>
            public void UpdateTroops(string id, ActionType action, long end, long allianceId, long progressTime, double progress)
            {
                IncomingTroops troops;
                if (Troops.TryGetValue(id, out troops))
                {
                    troops.Action = action;
                    troops.End = end;
                    troops.AllianceId = allianceId;
                    troops.Progress = progress;
                    troops.ProgressTime = progressTime;
                }
            }

            public void RemoveTroops(string id)
            {
                Troops.Remove(id);
            }
        }

        /// <summary>
        /// The subscriptions are made here, so the instance starts tracking messages as soon as it
        /// is built.
        /// </summary>
        public IncomingCollisionsData(GameApi api)
        {
            Api = api;
            Buckets = new Dictionary<string, Bucket>();
            Guests = new List<IncomingTroops>();
            AlertLevel = 0;
            CollisionAdded.OnEvent += OnCollisionAdded;
            CollisionUpdated.OnEvent += OnCollisionUpdated;
            CollisionRemoved.OnEvent += OnCollisionRemoved;
            api.OnTeleportStatus += OnTeleportStatus;
        }

        /// <summary>
        /// Only status 1 triggers a recheck. Each bucket's home role is compared with the current
        /// city position, and only buckets whose role changed are refreshed.
        /// </summary>
        private void OnTeleportStatus(int status, TeleportStatus data = null)
        {
            if (status == 1)
            {
                foreach (KeyValuePair<string, Bucket> item in Buckets)
                {
                    if (item.Value.UpdateHome(Api.PlayerCity.X, Api.PlayerCity.Y))
                    {
                        Refresh(item.Value, item.Key);
                    }
                }
            }
        }

        /// <summary>
        /// A bucket is created the first time a key is seen and is marked as home if its tile
        /// matches the player city; then every listed group is added and the bucket is refreshed.
        /// </summary>
        private void OnCollisionAdded(CollisionAdded data)
        {
            string key = data.Data.Key;
            Bucket bucket;
            if (!Buckets.TryGetValue(key, out bucket))
            {
                bucket = new Bucket(data.Data.X, data.Data.Y, (Api.PlayerCity.X == data.Data.X && Api.PlayerCity.Y == data.Data.Y));
                Buckets[key] = bucket;
            }
            foreach (IncomingTroops troop in data.Data.IncomingTroops)
            {
                bucket.AddTroops(troop);
            }
            Refresh(bucket, key);
        }

        /// <summary>
        /// Updates for a key with no bucket are dropped.
        /// </summary>
        private void OnCollisionUpdated(CollisionUpdated data)
        {
            string key = data.Data.Key;
            Bucket bucket;
            if (Buckets.TryGetValue(key, out bucket))
            {
                bucket.UpdateTroops(data.Data.Id, data.Data.Action, data.Data.End, data.Data.AllianceId, data.Data.ProgressTime, data.Data.Progress);
                Refresh(bucket, key);
            }
        }

        private void OnCollisionRemoved(CollisionRemoved data)
        {
            string key = data.Data.Key;
            Bucket bucket;
            if (Buckets.TryGetValue(key, out bucket))
            {
                foreach (string troopId in data.Data.Ids)
                {
                    bucket.RemoveTroops(troopId);
                }
                // Refresh runs while the bucket is still registered, so a collision that has ended
                // raises OnTroopsCollisionEnd. The bucket is discarded afterwards only when no
                // troops remain.
                Refresh(bucket, key);
                if (bucket.Empty)
                {
                    Buckets.Remove(key);
                }
            }
        }

        private void Refresh(Bucket bucket, string key)
        {
            List<IncomingTroops> incoming = new List<IncomingTroops>();
            List<IncomingTroops> guests = new List<IncomingTroops>();
            // Evaluate receives fresh lists plus the player and alliance ids, with 0 when there is
            // no alliance. It returns the current collision or null, and the lists it was given
            // become the bucket's Incoming and Guests below.
            IncomingTroops collision = bucket.Evaluate(Api.PlayerId, Api.Alliance != null ? Api.Alliance.Id : 0, incoming, guests);
            if (collision != null)
            {
                // A collision counts as new when its Id differs from the stored one; the old
                // collision's end event fires before the new one's begin event.
                if (bucket.Collision == null || bucket.Collision.Id != collision.Id)
                {
                    if (bucket.Collision != null && OnTroopsCollisionEnd != null)
                        OnTroopsCollisionEnd(bucket.Collision);
                    if (OnTroopsCollisionBegin != null)
                        OnTroopsCollisionBegin(collision);

                    bucket.Collision = collision;
                }
            }
            else if (bucket.Collision != null)
            {
                if (OnTroopsCollisionEnd != null)
                    OnTroopsCollisionEnd(bucket.Collision);
                bucket.Collision = null;
            }
            bucket.Incoming = incoming;
            bucket.Guests = guests;
            int alert = 0;
            List<IncomingTroops> allIncoming = new List<IncomingTroops>();
            List<IncomingTroops> allGuests = new List<IncomingTroops>();
            // Every bucket is merged, not only the refreshed one, so the published lists cover all
            // tiles; buckets with no stored result are skipped.
            foreach (Bucket item in Buckets.Values)
            {
                if (item.Incoming != null)
                    allIncoming.AddRange(item.Incoming);
                if (item.Guests != null)
                    allGuests.AddRange(item.Guests);
            }

            // Sorts by End in descending order and compares the sign of the difference instead of
            // casting it to int. With x.End 100 and y.End 200, diff is 100 and the comparer
            // returns 1, so 200 comes first.
            allIncoming.Sort((IncomingTroops x, IncomingTroops y) => {
                long diff = y.End - x.End;
                if (diff > 0) return 1;
                else if (diff < 0) return -1;
                else return 0;
            });

            // Yields 2 if any Type 0 group has an intention starting with ATTACK_ or equal to
            // OCCUPY, otherwise 1 if any group is SPY, otherwise 0. A SPY seen earlier only sets
            // 1, which such an attack then raises, and the break ends the scan.
            foreach (IncomingTroops troops in allIncoming)
            {
                if(troops.Type == TroopsType.SPY)
                {
                    alert = 1;
                    continue;
                }
                // Non-zero types other than SPY never affect the alert.
                if (troops.Type != 0) continue;
                if (troops.Intention.StartsWith("ATTACK_") || troops.Intention == "OCCUPY")
                {
                    alert = 2;
                    break;
                }
            }
            // OnAlertLevel receives the new level first and the old one second, and fires only on
            // a change.
            if (AlertLevel != alert)
            {
                int oldAlert = AlertLevel;
                AlertLevel = alert;
                if (OnAlertLevel != null)
                    OnAlertLevel(alert, oldAlert);
            }

            // The incoming and guest events fire on every Refresh, even when the lists did not
            // change.
            Incoming = allIncoming;
            if (OnIncomingTroops != null)
            {
                OnIncomingTroops(allIncoming);
            }
            Guests = allGuests;
            if (OnGuestTroops != null)
            {
                OnGuestTroops(allGuests);
            }
        }

        /// <summary>
        /// Each bucket is cleared and refreshed so that ending collisions and the new alert level
        /// are published before all buckets are dropped.
        /// </summary>
        public void Reset()
        {
            foreach (KeyValuePair<string, Bucket> item in Buckets)
            {
                item.Value.Clear();
                Refresh(item.Value, item.Key);
            }
            Buckets.Clear();
        }
    }
}
