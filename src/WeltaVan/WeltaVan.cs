/*
 * BepInEx plugin entry point, which needs LineOfSight loaded. On enable it hooks OnModsInit with
 * the once-only wrapper around the empty LoadResources, then installs the character hooks.
 */
using BepInEx;
using ObjectType = AbstractPhysicalObject.AbstractObjectType;

namespace WeltaVan
{
    [BepInPlugin("fenvivia.polecat", "Polecat", "0.1.0")]
    [BepInDependency("LineOfSight", BepInDependency.DependencyFlags.HardDependency)]

    public class WeltaVan : BaseUnityPlugin
    {
        public void OnEnable()
        {
            On.RainWorld.OnModsInit += Extras.WrapInit(LoadResources);
            FENVIVIAPoleSlugStats.Init();
            Deshitify.Init();
        }

        private void LoadResources(RainWorld rainWorld)
        {
        }
    }
}
