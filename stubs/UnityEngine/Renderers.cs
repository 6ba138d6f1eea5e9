// Stand-in for the Unity engine: renderers, lights, particles and text meshes; nothing is drawn, their state is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Behaviour
    {
        Material shared;
        bool instanced;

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
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        Dictionary<int, float> weights = new Dictionary<int, float>();
        internal override void AfterClone(Component source) { weights = new Dictionary<int, float>(((SkinnedMeshRenderer)source).weights); }
        public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
    }

    /// <summary>
    /// Keeps no mesh, unlike Unity's MeshFilter, which has mesh and sharedMesh properties.
    /// </summary>
    public sealed class MeshFilter : Component { }

    public sealed class Projector : Behaviour { }

    /// <summary>
    /// Keeps no settings, unlike Unity's Light, which carries color, intensity, range and type.
    /// </summary>
    public sealed class Light : Behaviour { }

    public class ParticleSystem : Component
    {
        bool playing;
        public bool playOnAwake { get; set; } = true;
        public bool enableEmission { get; set; } = true;
        public bool loop { get; set; } = true;
        public float duration { get; set; } = 5f;
        public float time { get; set; }

        IEnumerable<ParticleSystem> Tree(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Tree(withChildren)) { p.playing = true; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in Tree(withChildren)) p.playing = false; }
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

    public class ParticleEmitter : Component { }

    public sealed class TextMesh : Component
    {
        public string text { get; set; } = "";
    }
}
