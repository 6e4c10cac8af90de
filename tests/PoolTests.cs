using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Object pools (the fighters' footsteps, hits and splats) and the small utilities: pooled objects that
// release themselves, particle scaling, the skinned mesh combiner, hash ids, the memory profile and ButtonConfig.
public class PoolTests : EngineTest
{
    // A hash table as a game script fills it in Init.
    class StateHashIDs : AbstractHashIDs
    {
        public override void Init() { hashes.Add("Attack", Animator.StringToHash("Attack")); }
    }

    // A scene script holding a ButtonConfig and ticking it, as its owner would.
    class ButtonHolder : MonoBehaviour
    {
        public ButtonConfig config;
        void Update() { config.Update(); }
    }

    // A pooled prefab (an asset: made inside a builder, never woken); a child holds the particles.
    static T Prefab<T>(string name) where T : PoolObject
    {
        GameObject go = Engine.Asset(new GameObject(name));
        GameObject dust = new GameObject("Dust");
        dust.transform.parent = go.transform;
        dust.AddComponent<ParticleSystem>().startSize = 0.3f;
        return go.AddComponent<T>();
    }

    static PoolManager Pool(int starting, params PoolObject[] prefabs)
    {
        PoolManager pool = new GameObject("Pool").AddComponent<PoolManager>();
        pool.prefab = prefabs;
        pool.startingObjects = starting;
        pool.initializeOnStart = true;
        return pool;
    }

    [Fact]
    public void PoolFillsHandsOutTakesBackAndClears()
    {
        PoolManager pool = null;
        Engine.Build(() =>
        {
            pool = Pool(5, Prefab<PoolObject>("A"), Prefab<PoolObject>("B"), Prefab<PoolObject>("C"));
            pool.hardLimit = true;
            pool.maxObjectsHardLimits = 4;
        });
        Engine.Frame();

        PoolObject[] made = pool.GetComponentsInChildren<PoolObject>(true);
        Assert.Equal(new[] { "A(Clone)", "B(Clone)", "C(Clone)", "B(Clone)", "C(Clone)" }, made.Select(o => o.name));
        Assert.All(made, o => Assert.False(o.gameObject.activeSelf));

        PoolObject first = pool.GetObject();
        Assert.Same(made[0], first);
        Assert.True(first.gameObject.activeSelf);
        Assert.True(pool.ReleaseObject(first));
        Assert.False(pool.ReleaseObject(first));

        // The free list holds each of the five once: five gets hand out all of them, the sixth makes a new one
        // and, over the hard limit of 4 in use, destroys the oldest one in use.
        List<PoolObject> got = Enumerable.Range(0, 5).Select(i => pool.GetObject()).ToList();
        Assert.Equal(new[] { made[1], made[2], made[3], made[4], made[0] }, got);
        GameObject oldest = got[0].gameObject;
        PoolObject extra = pool.GetObject();
        Engine.Frame();
        Assert.True(oldest == null);
        Assert.DoesNotContain(extra, made);
        Assert.True(extra.gameObject.activeSelf);
        Assert.True(got[0] == null);
        Assert.All(got.Skip(1), o => Assert.True(o != null));
        // Each later get past the limit destroys one more in use: five stay alive.
        pool.GetObject();
        pool.GetObject();
        Engine.Frame();
        GameObject[] all = pool.GetComponentsInChildren<PoolObject>(true).Select(o => o.gameObject).ToArray();
        Assert.Equal(5, all.Length);

        pool.ClearPool();
        Engine.Frame();
        Assert.All(all, o => Assert.True(o == null));
    }

    [Fact]
    public void PooledFootstepsScaleThenReleaseOrDestroyThemselves()
    {
        PoolManager pool = null;
        InactiveAfter splat = null;
        Engine.Build(() =>
        {
            ParticleScale step = Prefab<ParticleScale>("FootStep");
            step.inactiveAfter = 1f;
            pool = Pool(1, step);
            splat = new GameObject("Splat").AddComponent<InactiveAfter>();
            splat.inactiveAfter = 0.5f;
            splat.destroyGameObject = true;
        });
        Engine.Frame();

        // As CharacterBehaviour does on a step: take one, scale it, detach it at the root.
        ParticleScale p = (ParticleScale)pool.GetObject();
        ParticleSystem dust = p.GetComponentInChildren<ParticleSystem>();
        p.Scale(2f);
        p.Scale(3f);
        Assert.Equal(1.8f, dust.startSize, 5);
        p.Reset();
        Assert.Equal(0.3f, dust.startSize);
        p.Scale(2.5f);
        p.transform.parent = null;

        Engine.Run(0.6f);
        Assert.True(splat == null);
        Assert.True(p.gameObject.activeSelf);
        Engine.Run(0.5f);
        // Released to its pool (back under it, free again), deactivated, the scale undone on disable.
        Assert.False(p.gameObject.activeSelf);
        Assert.Same(pool.transform, p.transform.parent);
        Assert.Equal(0.3f, dust.startSize);
        Assert.Same(p, pool.GetObject());

        // A disable cancels the timer: re-enabled half way, it lives a full inactiveAfter from then on.
        Engine.Run(0.5f);
        p.gameObject.SetActive(false);
        p.gameObject.SetActive(true);
        Engine.Run(0.7f);
        Assert.True(p.gameObject.activeSelf);
        Engine.Run(0.4f);
        Assert.False(p.gameObject.activeSelf);
    }

    [Fact]
    public void SkinnedMeshCombinerMergesChildrenIntoOneAtlasedRenderer()
    {
        GameObject body = null, head = null;
        Transform[] bones = null;
        Texture2D bodyTex = new Texture2D(64, 64), headTex = new Texture2D(32, 32);
        headTex.SetPixel(0, 0, Color.red);
        headTex.Apply();
        Engine.Build(() =>
        {
            GameObject root = new GameObject("Pony");
            bones = Enumerable.Range(0, 3).Select(i => new GameObject("Bone" + i).transform).ToArray();
            body = Part(root, "Body", bodyTex, new[] { bones[0], bones[1] }, new Vector2(0.5f, 0.5f), 1);
            head = Part(root, "Head", headTex, new[] { bones[2] }, new Vector2(1f, 1f), 0);
            root.AddComponent<SkinnedMeshCombiner>();
        });
        Engine.Frame();

        SkinnedMeshRenderer r = Object.FindObjectOfType<SkinnedMeshCombiner>().GetComponent<SkinnedMeshRenderer>();
        Assert.True(body == null && head == null);
        Assert.Equal(bones, r.bones);
        Mesh mesh = r.sharedMesh;
        Assert.Equal(2, mesh.vertexCount);
        Assert.Equal(new[] { 1, 2 }, mesh.boneWeights.Select(w => w.boneIndex0));
        Texture2D atlas = (Texture2D)r.sharedMaterial.mainTexture;
        Assert.Equal(128, atlas.width);
        Assert.Equal(new Vector2(0.25f, 0.5f), mesh.uv[0]);
        Assert.Equal(new Vector2(0.75f, 0.5f), mesh.uv[1]);
        Assert.Equal(Color.red, atlas.GetPixel(64, 0));
        Assert.Equal(3, mesh.bindposes.Length);

        // On a moved root each vertex keeps its place in the bind pose; a part without a texture keeps the others' rects.
        Engine.Build(() =>
        {
            GameObject root = new GameObject("Moved");
            root.transform.position = new Vector3(0f, 0f, 5f);
            Part(root, "Bare", null, new[] { bones[0] }, Vector2.zero, 0);
            Part(root, "Tail", headTex, new[] { bones[1] }, Vector2.zero, 0);
            root.AddComponent<SkinnedMeshCombiner>();
        });
        Engine.Frame();
        r = GameObject.Find("Moved").GetComponent<SkinnedMeshRenderer>();
        mesh = r.sharedMesh;
        Assert.True(Vector3.one == bones[1].localToWorldMatrix.MultiplyPoint(mesh.bindposes[1].MultiplyPoint(mesh.vertices[1])));
        atlas = (Texture2D)r.sharedMaterial.mainTexture;
        Assert.Equal(Color.red, atlas.GetPixel((int)(mesh.uv[1].x * atlas.width), (int)(mesh.uv[1].y * atlas.height)));
    }

    static GameObject Part(GameObject root, string name, Texture2D tex, Transform[] bones, Vector2 uv, int bone)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = root.transform;
        SkinnedMeshRenderer smr = go.AddComponent<SkinnedMeshRenderer>();
        smr.sharedMesh = new Mesh { vertices = new[] { Vector3.one }, uv = new[] { uv } };
        smr.sharedMesh.boneWeights = new[] { new BoneWeight { boneIndex0 = bone, weight0 = 1f } };
        smr.bones = bones;
        smr.sharedMaterial = new Material(Shader.Find("Diffuse")) { mainTexture = tex };
        return go;
    }

    [Fact]
    public void HashIdsAndMemoryProfile()
    {
        StateHashIDs ids = null;
        Engine.Build(() => ids = new GameObject("HashIDs").AddComponent<StateHashIDs>());
        Assert.Equal(Animator.StringToHash("Attack"), ids.GetHashID("Attack"));
        Assert.Equal(0, ids.GetHashID("Fly"));
        Assert.Contains(Engine.Logs, l => l.Contains("The key Fly is not present"));

        string[] lines = AudioLogicUtility.Utility.Profile().Split('\n');
        Assert.Equal(new[] { "MonoHeapSize", "MonoUsedSize", "TotalAllocatedMemory", "TotalReservedMemory", "TotalUnusedReservedMemory" },
            lines.Select(l => l.Split(": ")[0]));
        long[] sizes = lines.Select(l => long.Parse(l.Split(": ")[1])).ToArray();
        Assert.All(sizes.Take(4), s => Assert.True(s > 0));
    }

    [Fact]
    public void ButtonConfigClickCoolDownAndUse()
    {
        ButtonConfig config = new ButtonConfig { name = "Fire", timeBeforeNextButton = 2f };
        Engine.Build(() =>
        {
            GameObject go = new GameObject("Fire");
            go.AddComponent<BoxCollider>();
            config.button = go.AddComponent<UIButton>();
            config.button.onClick.Add(new EventDelegate(config.OnClick));
            go.AddComponent<ButtonHolder>().config = config;
        });
        Engine.Frame();
        GameObject button = config.button.gameObject;

        // Without subscribers the click waits for UseButton; the button cools down for 2 seconds.
        UICamera.Notify(button, "OnClick", null);
        Assert.Contains("OnClick Fire", Engine.Logs);
        Assert.True(config.isClicked);
        Assert.False(config.button.isEnabled);
        Assert.True(config.UseButton());
        Assert.False(config.UseButton());
        UICamera.Notify(button, "OnClick", null);
        Assert.False(config.isClicked);
        Engine.Run(1.9f);
        Assert.False(config.button.isEnabled);
        Engine.Run(0.2f);
        Assert.True(config.button.isEnabled);

        // With a subscriber the click is used at once.
        int fired = 0;
        config.onClick += () => fired++;
        UICamera.Notify(button, "OnClick", null);
        Assert.Equal(1, fired);
        Assert.False(config.isClicked);
        Assert.False(config.button.isEnabled);
    }
}
