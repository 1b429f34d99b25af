// Stand-in for UnityEngine's ParticleSystemRenderer (values only: the Renderer part of a particle system's object).
namespace UnityEngine
{
    public sealed class ParticleSystemRenderer : Renderer
    {
        internal override string DefaultMaterialName { get { return "Default-Particle"; } }
    }
}
