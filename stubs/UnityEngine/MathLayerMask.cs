// Stand-in for Unity: LayerMask and the table of layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Mask;

        // Layer names as set in the project's Tags and Layers; a test or example may fill in the user layers.
        public static string[] layerNames = NewLayerNames();

        static string[] NewLayerNames()
        {
            string[] names = new string[32];
            names[0] = "Default"; names[1] = "TransparentFX"; names[2] = "Ignore Raycast"; names[4] = "Water"; names[5] = "UI";
            return names;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Mask = intVal; return m; }

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (!string.IsNullOrEmpty(layerNames[i]) && layerNames[i] == layerName) return i;
            return -1;
        }
    }
}
