// Stands in for Unity's Profiler memory figures, taken from .NET's garbage collector and this process.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Profiler
    {
        public static long GetMonoUsedSize() { return GC.GetTotalMemory(false); }
        public static long GetMonoHeapSize() { return Math.Max(GC.GetGCMemoryInfo().TotalCommittedBytes, GetMonoUsedSize()); }
        public static long GetTotalAllocatedMemory() { using (var p = Process.GetCurrentProcess()) return p.PrivateMemorySize64; }
        public static long GetTotalReservedMemory() { using (var p = Process.GetCurrentProcess()) return p.VirtualMemorySize64; }
        public static long GetTotalUnusedReservedMemory() { return Math.Max(0, GetTotalReservedMemory() - GetTotalAllocatedMemory()); }
    }
}
