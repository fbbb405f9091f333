/*
 * Holds a three-state consent value for each term and mirrors each explicit choice into platform
 * storage under "term_" plus the term name. Set writes both places. IsAccepted reads memory first,
 * then storage, then a per-term default, so a choice saved earlier still counts after the
 * in-memory state is back to UNSET.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace CALTAVIA.Network.Objects
{
    public class TermsData
    {
        public enum State { UNSET, TRUE, FALSE }
        public enum TermsType { Garnetec, Facebook, Analytics }

        public State Garnetec;
        public State Facebook;
        public State Analytics;

        public State Get(TermsType key)
        {
            switch(key)
            {
                case TermsType.Analytics:
                    return this.Analytics;
                case TermsType.Garnetec:
                    return this.Garnetec;
                case TermsType.Facebook:
                    return this.Facebook;
                default:
                    return State.UNSET;
            }
        }
        public State Set(TermsType key, bool value)
        {
            State newValue = value ? State.TRUE : State.FALSE;
            switch (key)
            {
                case TermsType.Analytics:
                    this.Analytics = newValue;
                    break;
                case TermsType.Garnetec:
                    this.Garnetec = newValue;
                    break;
                case TermsType.Facebook:
                    this.Facebook = newValue;
                    break;
                default:
                    break;
            }
            // Concatenating the enum gives its name, so TermsType.Facebook is stored as
            // "term_Facebook". This write happens even for a key outside the switch.
            ClientPlatform.StorageSet("term_" + key, value);
            return (newValue);
        }

        private bool GetStateOrDefault(TermsType term, bool defaultValue)
        {
            State value = Get(term);
            // Storage is consulted only while memory is UNSET; an in-memory TRUE or FALSE always
            // wins.
            if (value == State.UNSET)
            {
                string key = "term_" + term;
                if (ClientPlatform.StorageHasKey(key))
                {
                    return ClientPlatform.StorageGetBool("term_" + term);
                }
            }
            // For example, Analytics UNSET with no stored key returns the default true, while a
            // Facebook value stored as false returns false from the storage branch above.
            return (value == State.UNSET) ? defaultValue : (value == State.TRUE);
        }

        /// <summary>
        /// Analytics counts as accepted unless the player has declined it; Garnetec and Facebook
        /// need an explicit acceptance.
        /// </summary>
        public bool IsAccepted(TermsType key)
        {
            switch(key)
            {
                case TermsType.Analytics:
                    return GetStateOrDefault(TermsType.Analytics, true);
                case TermsType.Garnetec:
                    return GetStateOrDefault(TermsType.Garnetec, false);
                case TermsType.Facebook:
                    return GetStateOrDefault(TermsType.Facebook, false);
                default:
                    return false;
            }
        }
    }
}
