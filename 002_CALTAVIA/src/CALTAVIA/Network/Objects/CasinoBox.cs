/*
 * Describes one casino box by type, index and high-stakes flag; the nested BoxType enum is also
 * used by the CasinoBox event data.
 */
using System;
using CALTAVIA.Network.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Xml.Serialization;

namespace CALTAVIA.Network.Objects
{
    public class CasinoBox
    {
        public enum BoxType { random, same, envelope };

        public CasinoBox.BoxType Type;

        /// <summary>
        /// index:Index
        /// </summary>
        public int Index;

        public bool Highstakes;
    }
}
