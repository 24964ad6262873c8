using System;

namespace AndroidExpireMeNotApp
{
    public static class Helpers
    {
        /// <summary>
        /// ARGB colour of a purchase's row: green when fresh (0), yellow half way, and red at
        /// expiry (1) and past it.
        /// </summary>
        public static uint GetColorGradient(double pctExpired)
        {
            double pct = Math.Max(0, Math.Min(1, pctExpired));
            uint red = (uint)Math.Round(255 * Math.Min(1, 2 * pct));
            uint green = (uint)Math.Round(255 * Math.Min(1, 2 * (1 - pct)));
            return 0xFF000000 | (red << 16) | (green << 8);
        }
    }
}
