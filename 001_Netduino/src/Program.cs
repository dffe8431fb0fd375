/*
 * Main waits about fifty seconds in total, then returns.
 */
using System.Threading;

namespace Netduino
{
    public class Program
    {
        public static void Main()
        {
            for (int i = 0; i < 100; i++)
            {
                // 100 sleeps × 500 ms = 50 s.
                Thread.Sleep(500);
            }
        }
    }
}
