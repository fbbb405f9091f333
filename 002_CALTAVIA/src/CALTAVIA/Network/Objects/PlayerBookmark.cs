/*
 * Describes a saved map bookmark with a type, name, X/Y position and W, as carried by the
 * BookmarksAdded and BookmarksRemoved events.
 */
using System;
using CALTAVIA.Network.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace CALTAVIA.Network.Objects
{
    public class PlayerBookmark
    {
        /// <summary>
        /// id:Id
        /// </summary>
        public long _id;

        public enum BookmarkType { USER, STORY, GOAL, JUNKYARD };

        public PlayerBookmark.BookmarkType Type;

        public string Name;

        public long E;

        public int X;

        public int Y;

        public int W;

        /// <summary>
        /// Id reads and writes the public _id field, so setting either one changes the same value.
        /// </summary>
        public long Id
        {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
            }
        }
    }
}
