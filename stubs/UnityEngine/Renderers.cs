// Stand-in for the Unity engine: renderers, lights, particles and text meshes; nothing is drawn, their state is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        Material shared;
        bool instanced;

        public Material sharedMaterial { get { return shared; } set { shared = value; instanced = false; } }
        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!instanced) { shared = shared == null ? new Material() : new Material(shared); instanced = true; }
                return shared;
            }
            set { shared = value; instanced = true; }
        }
        public Material[] sharedMaterials { get { return shared == null ? new Material[0] : new[] { shared }; } set { sharedMaterial = value.Length > 0 ? value[0] : null; } }
        public Material[] materials { get { return new[] { material }; } set { material = value.Length > 0 ? value[0] : null; } }
        public Bounds bounds { get { return Physics.WorldBox(transform, new Bounds(Vector3.zero, Vector3.one)); } }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public float time { get; set; } = 5f; }

    public class SkinnedMeshRenderer : Renderer
    {
        Dictionary<int, float> weights = new Dictionary<int, float>();
        internal override void AfterClone(Component source) { weights = new Dictionary<int, float>(((SkinnedMeshRenderer)source).weights); }
        public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
        public float GetBlendShapeWeight(int index) { float w; return weights.TryGetValue(index, out w) ? w : 0f; }
    }

    public sealed class MeshFilter : Component { }

    public sealed class Projector : Behaviour { public Material material { get; set; } }

    public sealed class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool playOnAwake { get; set; } = true;
        public bool enableEmission { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float time { get; set; }
        public bool isPlaying { get { return playing; } }
        public bool isStopped { get { return !playing; } }

        IEnumerable<ParticleSystem> Tree(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { p.playing = true; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in Tree(withChildren)) p.playing = false; }
        public void Pause() { playing = false; }
        public void Clear() { }
        public void Emit(int count) { }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart)
        {
            foreach (var p in Tree(withChildren)) { p.time = restart ? t : p.time + t; p.playing = false; }
        }

        internal override void EngineEnable() { }
        internal override void EngineUpdate()
        {
            if (!awokenPlay) { awokenPlay = true; if (playOnAwake) playing = true; }
            if (!playing) return;
            time += Time.deltaTime;
            if (time >= duration) { if (loop) time %= duration; else { time = 0; playing = false; } }
        }
        bool awokenPlay;
    }

    public class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
        public void Emit() { }
        public void Emit(int count) { }
        public void ClearParticles() { }
    }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public TextAnchor anchor { get; set; }
    }
}
