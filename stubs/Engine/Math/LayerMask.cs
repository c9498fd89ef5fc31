// Stands in for the engine's LayerMask and Space: layer names from a fixed layer table, and the two
// coordinate spaces of Transform.Rotate.
namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "FieldCollider" };

        public int value;

        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        public static int NameToLayer(string name)
        {
            if (string.IsNullOrEmpty(name)) return -1;
            return System.Array.IndexOf(names, name);
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int l = NameToLayer(n);
                if (l >= 0) mask |= 1 << l;
            }
            return mask;
        }
    }
}
