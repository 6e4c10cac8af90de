// The start: does the host's part (what Unity's player and the scene file would do) for a small scene
// made of the game's own scripts, runs frames and prints what they computed.
using System;
using System.IO;
using UnityEngine;

static class Program
{
    static int ActiveChildren(Transform t)
    {
        int n = 0;
        for (int i = 0; i < t.childCount; i++)
            if (t.GetChild(i).gameObject.activeSelf) n++;
        return n;
    }

    static void Main()
    {
        Engine.Reset();
        Engine.SetPersistentDataPath(Path.Combine(Path.GetTempPath(), "game-example"));

        // A prefab (blank art): a pooled spark that hands itself back to its pool after one second.
        var spark = Engine.Asset(new GameObject("Spark"));
        spark.AddComponent<InactiveAfter>().inactiveAfter = 1f;

        PoolManager pool = null;
        scaleLoop ground = null;
        Engine.Build(() =>
        {
            pool = new GameObject("Pool").AddComponent<PoolManager>();
            pool.prefab = new PoolObject[] { spark.GetComponent<InactiveAfter>() };
            pool.startingObjects = 3;
            pool.initializeOnStart = true;
            ground = new GameObject("Ground").AddComponent<scaleLoop>();
        });

        Engine.Frame();
        Console.WriteLine("Pool made " + pool.transform.childCount + " sparks, " + ActiveChildren(pool.transform) + " in use");
        pool.GetObject();
        pool.GetObject();
        Engine.Frame();
        Console.WriteLine("Two taken: " + ActiveChildren(pool.transform) + " in use");
        Engine.Run(1.5f);
        Console.WriteLine("After 1.5 s: " + ActiveChildren(pool.transform) + " in use (they went back to the pool)");
        Console.WriteLine("Ground after " + Time.frameCount + " frames: value " + ground.value + ", scale " + ground.transform.localScale);
    }
}
