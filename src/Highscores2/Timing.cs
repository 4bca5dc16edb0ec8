/*
 * Gives a clock in 100-nanosecond DateTime ticks: the wall time captured at Init plus scaled
 * Stopwatch time. Init must run before NowTicks; AdjustRate and JumpTime bend the clock.
 */
using System.Diagnostics;
using System;

namespace Highscores2
{
    public class Timing
    {
        private static Stopwatch timer;
        private static long baseTicks;
        private static double tickScale;

        public static void Init()
        {
            baseTicks = DateTime.Now.Ticks;
            timer = Stopwatch.StartNew();
            // Converts Stopwatch ticks to DateTime ticks; with a 10 MHz Stopwatch frequency the
            // scale is 1.0.
            tickScale = 10000000.0 / Stopwatch.Frequency;
        }

        public static long NowTicks
        {
            get
            {
                return baseTicks + (long)(timer.ElapsedTicks * tickScale);
            }
        }

        public static void AdjustRate(double mul)
        {
            tickScale *= mul;
        }

        public static void JumpTime(long ticks)
        {
            baseTicks += ticks;
        }
    }
}
