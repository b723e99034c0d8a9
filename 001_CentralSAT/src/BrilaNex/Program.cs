using System;

namespace BrilaNex
{
    /// <summary>
    /// Entry point with an empty body: the process starts and exits without running any polling
    /// loop.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
        }
    }
}
