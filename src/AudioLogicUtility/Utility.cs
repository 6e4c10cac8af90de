/*
 * Builds a multi-line text report of Unity Profiler memory figures, one "name: value" line each
 * for the Mono heap size, Mono used size, and the total allocated, total reserved and unused
 * reserved memory, for logging or display.
 */
using UnityEngine;

using System.Text;

namespace AudioLogicUtility
{
    public class Utility
    {
        public static string Profile()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MonoHeapSize: ");
            sb.Append(Profiler.GetMonoHeapSize());
            sb.Append("\nMonoUsedSize: ");
            sb.Append(Profiler.GetMonoUsedSize());
            sb.Append("\nTotalAllocatedMemory: ");
            sb.Append(Profiler.GetTotalAllocatedMemory());
            sb.Append("\nTotalReservedMemory: ");
            sb.Append(Profiler.GetTotalReservedMemory());
            sb.Append("\nTotalUnusedReservedMemory: ");
            sb.Append(Profiler.GetTotalUnusedReservedMemory());
            return sb.ToString();
        }
    }
}
