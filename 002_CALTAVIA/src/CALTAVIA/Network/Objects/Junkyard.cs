/*
 * Describes a junkyard at X,Y whose influence covers a square, not a circle, of half-width Radius.
 */
using System;

namespace CALTAVIA.Network.Objects
{
    public class Junkyard
    {
        public long Id;
        public string Type;
        public int Level;
        public int X;
        public int Y;
        public int Radius;

        /// <summary>
        /// Edges count as inside: with Radius 2 at (10,10), (12,8) is influenced and (13,10) is
        /// not.
        /// </summary>
        public bool IsInfluenced(int x, int y)
        {
            return Math.Abs(x - X) <= Radius && Math.Abs(y - Y) <= Radius;
        }
    }
}
